/*
 * Title scene. Awake scatters random block stacks over the board, and Update slowly orbits the
 * camera while easing the UI alpha. Start waits one second, shows the logo and a pulsing prompt,
 * then polls for a tap (main menu) or a confirmed Escape (quit). Before the transition it fades
 * out the music and UI.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TitleScreen : MonoBehaviour {

	public Texture2D texture;
	public Texture2D texture2;
	public GameObject[] blockPrefab;

	// Mutable variables

	float alpha;
	bool showUI;

	#region Configuration

	const float kCameraPitch = 70;
	const float kCameraYawDelta = 6;
	const float kCameraYawInit = 90;

	#endregion Configuration

	// Implement MonoBehaviour's methods

	void Awake () {
		for (int y = 0; y < Board.kSize; y++) {
			for (int x = 0; x < Board.kSize; x++) {
				// Random.Range(0, 9) returns 0–8, so a cell gets no blocks for results 0–5 and 1–3
				// blocks for 6–8. blockPrefab therefore needs at least 3 entries.
				int z = Mathf.Max(0, Random.Range(0, 9) - 5);
				for (int i = 0; i < z; i++) {
					Vector3 position = Pickable.BoardToWorldCoordinate(new Coord(x, y), i);
					Quaternion rotation = Quaternion.identity;
					// Only blocks above the base layer get a random offset and tilt, so the bottom
					// layer stays aligned to the grid.
					if (i > 0) {
						position += Pickable.RandomShift();
						rotation *= Pickable.RandomTilt();
					}
					GameObject go = Instantiate(blockPrefab[i], position, rotation) as GameObject;
					go.transform.parent = transform;
				}
			}
		}
	}

	IEnumerator Start () {
		DollyCamera.DisableInput();
		DollyCamera.SetYawPitch(kCameraYawInit, kCameraPitch);
		DollyCamera.MoveImmediately();

		yield return new WaitForSeconds(1);

		showUI = true;
		BGMPlayer.Play(1);

		string nextLevel;
		while (true) {
			if (Input.GetButtonDown("Fire1")) {
				SoundEffect.OkButton();
				nextLevel = Config.mainMenuLevelName;
				break;
			}
			if (Input.GetKeyDown(KeyCode.Escape)) {
				yield return StartCoroutine(CommonDialog.LaunchAlertAndWait(StringTable.exitApplication, StringTable.exitApplicationConfirmation, StringTable.yesExit, StringTable.cancel));
				// A result of 0 is treated as confirming the exit. Any other answer returns to
				// polling.
				if (CommonDialog.GetResult() == 0) {
					nextLevel = "Quit";
					break;
				}
			} else {
				yield return null;
			}
		}

		BGMPlayer.FadeOut();
		showUI = false;
		yield return new WaitForSeconds(0.6f);
		Transition.CloseAndLoadLevel(nextLevel);
        SoundEffect.Transition(false);
	}

	void Update () {
		ExpEase.Out2(ref alpha, showUI ? 1 : 0, -8);
		DollyCamera.AddYawPitch(kCameraYawDelta * Time.deltaTime, 0);
		DollyCamera.MoveImmediately();
	}

	void OnGUI () {
		SystemConfig.ResetGUIContext();

		int w = Screen.width;
		int h = Screen.height;
		float logoW = w * 0.8f;
		float logoMargin = w * 0.025f;

		GUI.color = new Color(1, 1, 1, alpha);
		GUI.DrawTexture(new Rect(0, logoMargin, w, w), texture);
		GUI.DrawTexture(new Rect((w-logoW)/2, h-logoMargin*3, logoW, logoMargin), texture2);

		// alert
		float wave = Mathf.Sin(Time.time * 3.5f) * 0.4f + 0.6f;
		GUI.color = new Color(1, 1, 1, alpha*wave);
		GUI.Label(new Rect(0, h/5, w, h*4/5), "TAP TO START", "CenterLabel");
	}
}
