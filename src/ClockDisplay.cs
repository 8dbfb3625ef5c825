/*
 * Shows one color's remaining clock as MM:SS using digit textures, and it removes itself unless a
 * timed duel is being played. Start looks up the child quads, and Update rewrites them only when
 * the whole-second value changes.
 */
using UnityEngine;

public class ClockDisplay : MonoBehaviour {

	public int	color	= 0;

	public	Texture2D[]	textures;

	private	int	time;

	private	GameObject	refIcon;
	private	GameObject	refMin10;
	private	GameObject	refMin1;
	private	GameObject	refColon;
	private	GameObject	refSec10;
	private	GameObject	refSec1;

	private	void SetTexture(GameObject go, int index)
	{
	    go.renderer.material.mainTexture	= textures[index];
	}
	
	public virtual	void	Awake()
	{
		// A duelTime of 0 means the duel has no time limit, so the display is not needed.
		if (Config.gameMode != "Duel" || Config.duelTime == 0)
			Destroy(gameObject);
	}

	public virtual	void	Start () {
		refIcon	= transform.Find("Icon").gameObject;
		refMin10	= transform.Find("Min10").gameObject;
		refMin1	= transform.Find("Min1").gameObject;
		refColon	= transform.Find("Colon").gameObject;
		refSec10	= transform.Find("Sec10").gameObject;
		refSec1	= transform.Find("Sec1").gameObject;
	        // Index 11 is used for the icon and index 10 for the colon, while digits use indices 0
	        // to 9.
	        SetTexture(refIcon, 11);
	        SetTexture(refColon, 10);
	}
	
	// Update is called once per frame
	public virtual	void Update ()
	{
		int clock	= Clock.GetTimeInt(color);
		if (time == clock)
			return;

		// For example, 754 seconds gives 1, 2, 3 and 4, which is shown as "12:34".
		SetTexture(refMin10, (clock / 10 / 60));
		SetTexture(refMin1, (clock / 60 % 10));
		SetTexture(refSec10, (clock % 60 / 10));
		SetTexture(refSec1, (clock % 60 % 10));
		time	= clock;
	}
}
