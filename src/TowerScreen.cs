/*
 * Tower scene. BuildTower replays the solo history from oldest to newest and adds blocks for each
 * game, using a multiplier based on difficulty and win streak. Start then raises the camera and
 * shows the height. In reward mode the newest game is held back: it is shown in a result window,
 * added as falling physics blocks and submitted as a score. Brick rewards are then granted for
 * first wins, every 10th win per difficulty and play-count milestones. Showcase mode only waits
 * for OK.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TowerScreen : MonoBehaviour {

	// Static variables

	static bool isRewardMode;

	const int kTowerLeaderboardId = 0;

	// Static methods

	public static void SetRewardMode () {
		isRewardMode = true;
	}

	public static void SetShowcaseMode () {
		isRewardMode = false;
	}

	// Mutable variables

	int lastBlockIndex;
	bool lastIsInitial;
	int progress;

	// For reward
	int totalPlay;
	int[] levelWins;

	// Private methods

	int CharToBlockIndex (char c) {
		return
			c == 'A' ? 0 :
			c == 'B' ? 1 :
			c == 'C' ? 2 :
			c == 'D' ? 3 :
			-1;
	}

	string BlockIndexToString (int index) {
		string[] blockNames = { "lose", "easy", "normal", "hard", "expert" };
		// The index is shifted by one, so -1 maps to "lose" and 0–3 to the difficulties.
		return blockNames[index+1];
	}

	/// <summary>
	/// Easy and losses always give 1 block. Normal, hard and expert give 1 at progress 0, 3–5 at
	/// progress 1 and 6–8 at progress 2.
	/// </summary>
	int GetMultiplier (int index, int progress) {
		if (index == 1 && progress == 1) return 3;
		if (index == 2 && progress == 1) return 4;
		if (index == 3 && progress == 1) return 5;
		if (index == 1 && progress > 1) return 6;
		if (index == 2 && progress > 1) return 7;
		if (index == 3 && progress > 1) return 8;
		return 1;
	}

	void BuildTower () {
		string history = PlayerPrefs.GetString("SoloPlayHistory");
		totalPlay = history.Length;

		int lastIndex = -1;

		// basic member initialization (just in case)
		levelWins = new int[4];
		progress = 0;

		// Iterate from oldest
		while (!string.IsNullOrEmpty(history)) {
			lastBlockIndex = CharToBlockIndex(history[0]);
			history = history.Remove(0, 1); 	// dequeue

			if (lastBlockIndex >= 0) {
				// The pre-increment makes lastIsInitial true only for the first win at this
				// difficulty.
				lastIsInitial = ++levelWins[lastBlockIndex] == 1;

				// update progress
				if (lastBlockIndex == lastIndex) {
					// Consecutive wins at the same difficulty raise progress up to 2. For example,
					// "BBB" gives progress 0, 1, 2, which adds 1, 3 and 6 blocks. A loss or a
					// change of difficulty resets progress to 0.
					progress = Mathf.Min(progress+1, 2);
				} else {
					progress = 0;
				}
			} else {
				lastIsInitial = false;
				progress = 0;
			}
			lastIndex = lastBlockIndex;

			// break for reward mode if this is the latest result
			if (isRewardMode && string.IsNullOrEmpty(history)) return;

			// create block
			for (int i = GetMultiplier(lastBlockIndex, progress); i > 0; i--) {
				TowerBuilder.AddBlock(false, lastBlockIndex, lastIsInitial);
			}
		}
	}


	// Implement MonoBehaviour's methods

	IEnumerator Start () {
		BuildTower();
		yield return new WaitForSeconds(0.2f);
		TowerCamera.SetLevel((int)TowerBuilder.GetTowerHeight());
		yield return new WaitForSeconds(0.3f);

		TowerWindow.ShowHeight();

		// wait until camera is ready
		while (!TowerCamera.IsReady()) yield return null;

		if (isRewardMode) {
			// last build
			string lastBlockName = BlockIndexToString(lastBlockIndex);
			yield return TowerWindow.ShowResultWindowAndWait(lastBlockName, progress, lastIsInitial);

			for (int i = GetMultiplier(lastBlockIndex, progress); i > 0; i--) {
				TowerBuilder.AddBlock(true, lastBlockIndex, lastIsInitial);
				TowerCamera.SetLevel((int)TowerBuilder.GetTowerHeight());
				SoundEffect.Place("brick");
				yield return new WaitForSeconds(0.35f);
			}

			while(!TowerCamera.IsReady()) yield return null;

			// Plugin routine
			AndroidJavaClass openFeint = AndroidBridge.GetPluginClass("OpenFeint");
			// The score sent is the tower score rounded to the nearest integer.
			openFeint.CallStatic("submitScore", kTowerLeaderboardId, Mathf.RoundToInt(TowerBuilder.GetTowerHeightAsScore()));

			TowerCamera.EnableInput();
			yield return TowerWindow.ShowOkButtonAndWait(true);
			TowerCamera.DisableInput();

			TowerWindow.HideHeight();

			// Get brick according to this play
			if (lastBlockIndex >= 0) {
				if (lastIsInitial) {
					// Gain brick from this block.
					yield return new WaitForSeconds(0.1f);
					yield return TowerWindow.ShowBrickRewardWindowAndWait(lastBlockName, 0);
					BrickStore.IncrementBrickNumber(lastBlockName, 0);
				} else if (levelWins[lastBlockIndex] % 10 == 0) {
					// Gain brick in every 10th play.
					yield return new WaitForSeconds(0.1f);
					yield return TowerWindow.ShowBrickRewardWindowAndWait(lastBlockName, 1);
					BrickStore.IncrementBrickNumber(lastBlockName, 1);
				}
			}
			if (totalPlay == 1) {
				yield return new WaitForSeconds(0.1f);
				yield return TowerWindow.ShowBrickRewardWindowAndWait("tsumiki", 0);
				BrickStore.IncrementBrickNumber("tsumiki", 0);
			} else if (totalPlay % 10 == 0) {
				// Play-count milestones cycle through colors 1–10: the 10th play gives 1, the
				// 100th gives 10 and the 110th gives 1 again.
				int colorIndex = ((totalPlay/10 - 1) % 10) + 1;
				yield return new WaitForSeconds(0.1f);
				yield return TowerWindow.ShowBrickRewardWindowAndWait("tsumiki", colorIndex);
				BrickStore.IncrementBrickNumber("tsumiki", colorIndex);
			}
		} else {
			TowerCamera.EnableInput();
			yield return TowerWindow.ShowOkButtonAndWait(false);

			TowerWindow.HideHeight();
		}
		Transition.CloseAndLoadLevel(Config.mainMenuLevelName);
	}
}
