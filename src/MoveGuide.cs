/*
 * Marks the current piece's reachable neighbouring squares with dots and fades them in and out.
 * Show repositions the guide and enables only the dots whose squares are movable, and Hide only
 * starts the fade-out. All eight dots share one copied material, so a single alpha and texture
 * apply to every dot.
 */
using UnityEngine;
using Piyo;

public class MoveGuide : MonoBehaviour
{
  public	static MoveGuide	s_instance;

  public	Material	sharedMaterial;
  public	Texture2D[]	textures;
  private	GameObject[]	dots;

  private	float	alpha;
  private	bool	display;

  public static	void	Show()
  {
    s_instance.Reset();
    s_instance.display	= true;
  }

  public static	void	Hide()
  {
    s_instance.display	= false;
  }

  private	void	Reset()
  {
    // set position
    Vector3 pos	= Pickable.BoardToWorldCoordinate(Board.current.currentPiece);
    // The guide root sits at ground level, and each dot's height comes from its own cell.
    pos.y	= 0;
    transform.localPosition	= pos;

    // set sign
    sharedMaterial.mainTexture	= textures[Board.current.currentSide];

    // set guide dots
    for (int dir = 0; dir < 8; ++dir)
    {
      // Index dir of dots matches Direction.deltas[dir], so dot i must be the object named "Dot"+i
      // placed in that direction.
      Coord coord	= Board.current.currentPiece + Direction.deltas[dir];
      if (Board.current.CheckMovable(coord))
      {
        Vector3 dotPos	= dots[dir].transform.localPosition;
        dotPos.y	= Board.current.GetCell(coord);
        dots[dir].transform.localPosition	= dotPos;
        dots[dir].active	= true;
      }
      else
        dots[dir].active	= false;
    }
  }

  public virtual	void	Awake()
  {
    s_instance	= this;

    // Copying the material keeps alpha and texture changes off the shared asset.
    sharedMaterial	= new Material(sharedMaterial);
    dots	= new GameObject[8];
    for (int i = 0; i < 8; ++i)
    {
      dots[i]	= GameObject.Find("Dot" + i);
      dots[i].renderer.material	= sharedMaterial;
    }
  }

  public virtual	void	Update()
  {
    // The fade advances in fixed sixtieths of a second, so its speed barely depends on frame rate.
    // A 1/30 s frame runs about two steps, and a zero delta runs none.
    for (float dt = 0.0f; dt < Time.deltaTime; dt += 1.0f/60.0f)
      if (display)
        alpha	= Mathf.Lerp(alpha, 1.0f, 0.18f);
      else
        alpha	*= 0.94f;
    Color color	= sharedMaterial.color;
    color.a	= alpha;
    sharedMaterial.color	= color;
  }
}
