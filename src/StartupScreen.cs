/*
 * Fills the screen with a texture that darkens from full color to black over half a second, then
 * loads the title screen.
 */
using UnityEngine;

[System.Serializable]
public class StartupScreen : MonoBehaviour {

	public Texture2D textureToFill;

	// Mutable variables

	float opacity;


	// Implement MonoBehaviour's methods

	void Awake () {
		opacity = 1;
	}

	void OnGUI () {
		GUI.color = new Color(opacity, opacity, opacity, 1);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), textureToFill, ScaleMode.StretchToFill);
	}

	void Update () {
		// Opacity starts at 1 and falls 2 per second, reaching 0 after 0.5 s. Clamping at 0 lets
		// the equality test match exactly.
		opacity = Mathf.Max(opacity - 2 * Time.deltaTime, 0);
		if (opacity == 0) Application.LoadLevel("Title Screen");
	}
}
