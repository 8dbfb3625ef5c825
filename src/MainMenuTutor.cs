/*
 * Draws one full-width hint image near the top of the main menu, fading it out while something is
 * picked and back in otherwise.
 */
using UnityEngine;

public class MainMenuTutor : MonoBehaviour {
	public Texture2D texture;

	private Rect rect;
	private float alpha;

	public void Start () {
		var w = Screen.width;
		var ratio = 1.0f / texture.width * texture.height;
		rect = new Rect(0, w * (0.1125f - 0.5f * ratio), w, w * ratio);

		// At 2/s the hint first appears after 3 s. The floor of -2 while picking delays its return
		// by 1 s.
		alpha = -6;
	}
	
	public void Update () {
		if (Picker.GetPicked())
			alpha = Mathf.Max(alpha - Time.deltaTime * 6, -2.0f);
		else alpha = Mathf.Min(alpha + Time.deltaTime * 2, 1.0f);
	}
	
	public void OnGUI () {
		if (alpha <= 0) return;

		GUI.color = new Color(1, 1, 1, alpha);
		GUI.DrawTexture(rect, texture);
	}
	
}
