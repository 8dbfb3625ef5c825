/*
 * Shows the end-of-game result by spawning win and/or lose models beside the board, playing a
 * result sound, lowering the music and repositioning the camera. After a two-second wait and any
 * input, it restores camera control and fades in an OK button. In a duel both models appear, one
 * at each end of the board. Otherwise only the model for the local player's outcome is spawned.
 * Update draws the models toward the origin and raises the button alpha, and pressing the button
 * calls Terminate, which leaves according to the game mode.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EndScreen : MonoBehaviour {

	public GameObject winModelPrefab;
	public GameObject loseModelPrefab;
	public Texture2D buttonTexture;

	// Mutable variables

	GameObject winObject;
	GameObject loseObject;
	float buttonAlpha;
	bool isDuel;
	bool displayButton;


	// Methods

	bool IsWhitesWinAtDuel () {
		// While the clock is not over, the side left to move is treated as the loser, so White
		// wins when it is not White's turn. On a timeout, White wins when the clock reports the
		// expired side is not White.
		if (!Clock.IsOver()) {
			return Board.current.currentSide != Side.White;
		}
		return !Clock.IsWhite();
	}

	void MakeWinLoseObjects () {
		if (isDuel) {
			winObject = Instantiate(winModelPrefab) as GameObject;
			loseObject = Instantiate(loseModelPrefab) as GameObject;
			Quaternion rotation = Quaternion.AngleAxis(180, Vector3.up);
			// When White wins the lose model is turned 180 degrees, and otherwise the win model
			// is. Each model starts 5 units out on its side and Update pulls it in to the origin.
			if (IsWhitesWinAtDuel()) {
				loseObject.transform.localRotation *= rotation;
				winObject.transform.localPosition = new Vector3(0, 0, -5);
				loseObject.transform.localPosition = new Vector3(0, 0, 5);
			} else {
				winObject.transform.localRotation *= rotation;
				winObject.transform.localPosition = new Vector3(0, 0, 5);
				loseObject.transform.localPosition = new Vector3(0, 0, -5);
			}
	        SoundEffect.GameResult();
		} else if (Board.current.currentSide != Config.myColor) {
			winObject = Instantiate(winModelPrefab) as GameObject;
			winObject.transform.localPosition = new Vector3(0, 0, -5);
	        SoundEffect.GameWin();
		} else {
			loseObject = Instantiate(loseModelPrefab) as GameObject;
			loseObject.transform.localPosition = new Vector3(0, 0, -5);
	        SoundEffect.GameFailure();
		}
	}

	void Terminate () {
		SoundEffect.OkButton();
		// Disabling the component stops Update and OnGUI, so the button cannot fire Terminate a
		// second time.
		enabled = false;
		if (isDuel) TiltCamera.DisableInput(); else DollyCamera.DisableInput();

		if (Config.gameMode == "Solo") {
			TowerScreen.SetRewardMode();
			Transition.CloseAndLoadLevel("Tower Screen");
		} else if (Config.gameMode == "Online") {
			// Online games are handed to a ResignOnlineGame handler on this GameObject instead of
			// loading a level here.
			SendMessage("ResignOnlineGame");
		} else {
			Transition.CloseAndLoadLevel(Config.mainMenuLevelName);
		}
	}


	// Implement MonoBehaviour's methods

	IEnumerator Start () {
		isDuel = Config.gameMode == "Duel";

		MakeWinLoseObjects();
		Lamp.SetBright();
		BGMPlayer.DownVolume();

		if (isDuel) {
			TiltCamera.DisableInput();
			TiltCamera.SetTopView();
			TiltCamera.SetDistanceScale(1.5f);
		} else {
			DollyCamera.DisableInput();
			DollyCamera.SetVelocityScale(0.5f);
			DollyCamera.ResetYawPitch();
			DollyCamera.SetDistanceScale(1.2f);
			DollyCamera.SetMove(new Vector3(0, 0, -3));	// go away from board
		}

		// With a problem loaded the coroutine stops here, so camera input stays disabled and the
		// button never appears.
		if (ProblemEditor.HasProblem()) yield break;

		// wait until input starts
		yield return new WaitForSeconds(2);
		while (!InputHandler.any) yield return null;

		if (isDuel) {
			TiltCamera.EnableInput();
			TiltCamera.ResetDistance();
		} else {
			DollyCamera.EnableInput();
			DollyCamera.ResetVelocity();
			DollyCamera.ResetDistance();
			DollyCamera.ResetMove();
		}

		BGMPlayer.UpVolume();
		displayButton = true;
	}

	void Update () {
		// One easing step runs per elapsed 1/60 s, so the speed does not depend on frame rate. A
		// 0.05 s frame runs 3 steps (t = 0, 1/60, 2/60), scaling positions by 0.8^3 ≈ 0.51. Any
		// frame with a nonzero delta runs at least one step.
		for (float t = 0; t < Time.deltaTime; t += 1/60f) {
			if (winObject) winObject.transform.localPosition = winObject.transform.localPosition * 0.8f;
			if (loseObject) loseObject.transform.localPosition = loseObject.transform.localPosition * 0.8f;
			if (displayButton) buttonAlpha = Mathf.Lerp(buttonAlpha, 1, 0.1f);
		}
	}

	void OnGUI () {
		SystemConfig.ResetGUIContext();
		if (!displayButton) return;

		GUI.color = new Color(1, 1, 1, buttonAlpha);
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, 0.85f * Screen.height));
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();

		if (GUILayout.Button(buttonTexture, "OkButton")) Terminate();

		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
