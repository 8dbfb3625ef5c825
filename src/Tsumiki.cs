/*
 * Runs the stacking mini-game's intro, prize and on-screen indicator. The startup coroutine shows
 * one dialog image, plus a second when the stored play count is zero, each waiting for any input
 * and then for the fade-out to finish, before it enables brick spawning and unpauses the clock.
 * Update fades the dialog toward its show flag, watches the peak stack height for a one-time prize
 * dialog, and eases the indicator while a brick is picked. OnGUI draws both from these shared
 * fields.
 */
using UnityEngine;
using System.Collections;

public class Tsumiki : MonoBehaviour {
	public Texture2D[] startupEnglishTexture;
	public Texture2D[] startupJapaneseTexture;
	public Texture2D prizeTexture;
	public Texture2D verticalIconTexture;
	public Texture2D horizontalIconTexture;

	private bool showDialog;
	private Texture2D dialogTexture;
	private float dialogAlpha;
	/// <summary>
	/// Signed blend: the sign picks the vertical or horizontal icon and label, and the magnitude is
	/// their opacity, so 0 draws nothing visible.
	/// </summary>
	private float indicatorSwitch;
	private float brickHeight;
	private bool checkPrize;
	
	public void Awake () {
		Physics.gravity = new Vector3(0, -23, 0);

		indicatorSwitch = 0.0f;
	}
	
	public IEnumerator Start () {
		yield return new WaitForSeconds(0.7f);

		if (Config.language == "Japanese") dialogTexture = startupJapaneseTexture[0];
		else dialogTexture = startupEnglishTexture[0];
		showDialog = true;

		while (!InputHandler.any) yield return null;
		showDialog = false;
		while (dialogAlpha > 0.05f) yield return null;

		if (PlayerPrefs.GetInt("TsumikiPlayCount") == 0) {
			if (Config.language == "Japanese") dialogTexture = startupJapaneseTexture[1];
			else dialogTexture = startupEnglishTexture[1];

			showDialog = true;
			while (!InputHandler.any) yield return null;
			showDialog = false;
			while (dialogAlpha > 0.05f) yield return null;
		}

		(GetComponent(typeof(BrickSpawner)) as BrickSpawner).enabled = true;
		Clock.Unpause();

		AchievementRecorder.RecordTsumikiPlay();
		// Set last, so the prize cannot fire during the intro dialogs, and only when the extra
		// board is still locked.
		checkPrize = PlayerPrefs.GetInt("ExtraBoard") == 0;
	}
	
	public void Update() {
		if (checkPrize && BrickScaler.GetPeakHeight() > 4.0f) {
			checkPrize = false;
			
			// checkPrize is cleared first, so the prize coroutine starts once per session.
			StartCoroutine(PrizeCoroutine());
		}
		
		ExpEase.Out2(ref dialogAlpha, (showDialog ? 1.0f : 0.0f), -10);
		
		if (BrickPicker.GetPicked()) {
			ExpEase.Out2(ref indicatorSwitch, (TsumikiCamera.IsInVertical() ? 1.0f : -1.0f), -20);
			
			// The label shows twice the picked brick's y, e.g. y = 1.5 is shown as "3.0 cm".
			brickHeight = BrickPicker.GetPicked().rigidbody.position.y * 2.0f;
		} else ExpEase.Out2(ref indicatorSwitch, 0.0f, -20);
	}
	
	private IEnumerator PrizeCoroutine () {
		dialogTexture = prizeTexture;
		showDialog = true;
		SoundEffect.GetReward();
		
		// Input stays interrupted for 0.4 s before the loop below polls InputHandler.any, so the
		// prize dialog stays up at least that long.
		InputHandler.Interrupt();
		yield return new WaitForSeconds(0.4f);		
		InputHandler.Uninterrupt();
		
		while (!InputHandler.any) yield return null;
		showDialog = false;
		
		// The unlock is stored only after the player dismisses the prize dialog.
		PlayerPrefs.SetInt("ExtraBoard", 1);
	}

	private void DrawIndicator () {
		var alpha = Mathf.Abs(indicatorSwitch);
		var w = Screen.width;

		GUILayout.BeginArea(new Rect(0, w * 0.02f, w, w * 0.1f));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUI.color = new Color(1, 1, 1, alpha);
		// Zero counts as vertical, but at zero the alpha is also zero, so the icon is invisible.
		var texture = (indicatorSwitch >= 0) ? verticalIconTexture : horizontalIconTexture;
		GUILayout.Label(texture, "Indicator");
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();

		GUI.color = new Color(1, 1, 1, 0.6f * alpha);
		if (indicatorSwitch >= 0) GUILayout.Label(brickHeight.ToString("F1") + " cm", "CenterLabel");
		else GUILayout.Label("POSITION", "CenterLabel");

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	private void DrawDialog () {
		var w = Screen.width;
		var h = Screen.height;

		if (dialogAlpha > 0.05f) {
			GUI.color = new Color(1, 1, 1, dialogAlpha);

			Rect rect;
			// The prize fills a full-width square and other dialogs an 80% square, both centred;
			// e.g. w=1000, h=1600 gives (0,300,1000,1000) or (100,400,800,800).
			if (dialogTexture == prizeTexture) rect = new Rect(0, (h - w) / 2, w, w);
			else {
				var size = w * 0.8f;
				rect = new Rect((w - size) / 2, (h - size) / 2, size, size);
			}

			GUI.DrawTexture(rect, dialogTexture);
		}
	}

	public void OnGUI () {
		SystemConfig.ResetGUIContext();

		DrawIndicator();
		DrawDialog();
	}
	
}
