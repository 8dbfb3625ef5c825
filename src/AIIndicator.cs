/*
 * Shows a camera-facing balloon above its parent that fades in while cycling through
 * balloonTextures, then fades out and destroys itself once Hide is called. Update drives both the
 * fade and the texture cycle, and Start must first locate the "info_you" child used for rendering.
 */
using UnityEngine;

public class AIIndicator : MonoBehaviour
{
  public	Texture2D[]	balloonTextures;

  private	Transform	balloon;
  private float	alpha;
  private bool	toHide;

  public	virtual void	Hide()
  {
    toHide	= true;
  }

	// Use this for initialization
  public	virtual void	Start()
  {
    balloon	= transform.Find("info_you");
    transform.localPosition	+= new Vector3(0,1.75f,0);
    // Starting at -1 with a rate of 4 per second takes 0.25 s to reach 0, so nothing is tinted or
    // rotated during that delay, and full opacity comes after 0.5 s.
    alpha	= -1;
  }
	
	// Update is called once per frame
  public	virtual void	Update()
  {
    if (!toHide)
    {
      alpha	= Mathf.Min(alpha + Time.deltaTime * 4, 1);
      var id	= Mathf.RoundToInt(Time.time * 3) % balloonTextures.Length;
      balloon.renderer.material.mainTexture	= balloonTextures[id];
    }
    else
    {
      alpha	-= Time.deltaTime * 5;
      if (alpha <= 0) Object.Destroy(gameObject);
    }
    
    if (alpha > 0)
    {
      Color color	= balloon.renderer.material.color;
      color.a	= alpha;
      balloon.renderer.material.color	= color;
      // Multiplying the camera rotation by a half turn about Y makes the balloon quad face the
      // camera.
      transform.localRotation	= Camera.main.transform.rotation * Quaternion.AngleAxis(180, Vector3.up);
    }
  }
}
