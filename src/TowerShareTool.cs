/*
 * Builds a share message from the newest solo result and the tower score, formatted to one decimal
 * with a cm suffix. It posts the message through the Twitter share plugin or the Facebook plugin,
 * then records the share.
 */
using UnityEngine;

[System.Serializable]
public class TowerShareTool : MonoBehaviour {

	// Private methods

	static string MakeResultText () {
		string history = PlayerPrefs.GetString("SoloPlayHistory");
		// Reads the last history character, so the history must not be empty.
		char c = history[history.Length-1];
		return
			c == 'a' ? "Easy Lose" :
			c == 'b' ? "Normal Lose" :
			c == 'c' ? "Hard Lose" :
			c == 'd' ? "Expert Lose" :
			c == 'A' ? "Easy Win" :
			c == 'B' ? "Normal Win" :
			c == 'C' ? "Hard Win" :
			c == 'D' ? "Expert Win" :
			string.Empty;
	}


	// Static methods

	public static void Share (string siteName) {
		// A history character outside a–d and A–D produces an empty result label.
		string text = MakeResultText() + " : [CubeSieger Tower] ";
		text += TowerBuilder.GetTowerHeightAsScore().ToString("F1") + " cm";

		if (siteName == "Twitter") {
	    	AndroidJavaObject sharePlugin = AndroidBridge.GetPluginClass("ShareTool");
	    	sharePlugin.CallStatic("shareMessage", "I played CubeSieger", text+" : http://link.example/tower #CubeSieger");
		} else {
	        AndroidJavaObject facebook = AndroidBridge.GetPluginClass("Facebook");
	        facebook.CallStatic("postMessage",
	        	"http://page.example/game",
	        	"http://images.example/icon180.png",
	        	"I just played CubeSieger",
	        	"Abstract Board Game",
	        	text
	        );
		}

		// The share is recorded under whatever site name was passed in, including names other than
		// Twitter that were routed to Facebook.
		AchievementRecorder.RecordSharing(siteName);
	}
}
