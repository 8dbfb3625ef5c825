/*
 * Statistics overlay. Start tallies the saved solo history and problem records into strings that
 * line up with a fixed label list. The table fades in after Show is called and fades out on input
 * once it is fully visible.
 */
using UnityEngine;

[System.Serializable]
public class LocalAchievementView : MonoBehaviour {

	public Texture2D background;

	// Mutable variables

	bool display;
	float alpha;
	/// <summary>
	/// labels and numbers are matched by index, so Start must fill numbers in this same order.
	/// </summary>
	string[] labels = { "TOTAL PLAY", "TOTAL WINS", "TOTAL LOSSES", "EASY W/L", "NORMAL W/L", "HARD W/L", "EXPERT W/L", "ONLINE", "CHALLENGES", "BUILDING BLOCKS" };
	string[] numbers;

	public LocalAchievementView () {
		numbers = new string[labels.Length];
	}

	public void Show () {
		display = true;
	}

	public bool IsHidden () {
		return !display;
	}

	void Start () {
		string history = PlayerPrefs.GetString("SoloPlayHistory");

		int[] wins = new int[4];
		int[] loses = new int[4];
		// Each history character is one game: lowercase a–d is a loss and uppercase A–D is a win,
		// for difficulty index 0–3. Any other character counts only toward the total play count.
		foreach (char c in history.ToCharArray()) {
			if (c == 'a') loses[0]++;
			if (c == 'b') loses[1]++;
			if (c == 'c') loses[2]++;
			if (c == 'd') loses[3]++;
			if (c == 'A') wins[0]++;
			if (c == 'B') wins[1]++;
			if (c == 'C') wins[2]++;
			if (c == 'D') wins[3]++;
		}

		int pTotal = ProblemCollection.Count();
		string history2 = AchievementRecorder.GetProblemRecordString();
		int pCleared = 0;
		foreach (char c in history2) {
			if (c == 'C') pCleared++;
		}

		// Total play is the full history length, so it includes characters that are neither a win
		// nor a loss.
		numbers[0] = history.Length.ToString();
		numbers[1] = (wins[0] + wins[1] + wins[2] + wins[3]).ToString();
		numbers[2] = (loses[0] + loses[1] + loses[2] + loses[3]).ToString();
		numbers[3] = wins[0]+"/"+loses[0];
		numbers[4] = wins[1]+"/"+loses[1];
		numbers[5] = wins[2]+"/"+loses[2];
		numbers[6] = wins[3]+"/"+loses[3];
		numbers[7] = PlayerPrefs.GetInt("OnlinePlayCount").ToString();
		// This is the integer percentage of problems whose record character is 'C', rounded down.
		// For example, 7 cleared out of 30 gives 700/30 = 23%.
		numbers[8] = (100*pCleared/pTotal)+"%";
		numbers[9] = PlayerPrefs.GetInt("TsumikiPlayCount").ToString();
	}

	void Update () {
		// Hiding only at exactly alpha 1 ignores input during the fade-in; Clamp01 makes that
		// exact value reachable. At 9 per second, a full fade takes about 0.11 s.
		if (alpha == 1 && InputHandler.any) display = false;
		alpha = Mathf.Clamp01(alpha + (display ? 9*Time.deltaTime : -9*Time.deltaTime));
	}

	void OnGUI () {
		if (alpha == 0) return;

		SystemConfig.ResetGUIContext();

		int w = Screen.width;
		int h = Screen.height;
		GUIStyle style = new GUIStyle("label");
		style.alignment = TextAnchor.MiddleLeft;

		GUI.color = new Color(1, 1, 1, 0.5f*alpha);
		GUI.DrawTexture(new Rect(0, 0, w, h), background);
		
		GUI.color = new Color(1, 1, 1, alpha);
		GUILayout.BeginArea(new Rect(0.05f * w, 0.05f * h, 0.9f * w, 0.9f * h));
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		foreach (string item in labels) GUILayout.Label(item, style);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		foreach (string item in numbers) GUILayout.Label(item);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
