/*
 * Runs one Android plugin action chosen by the static mode set before this scene loads: the
 * OpenFeint dashboard, Facebook sign-in, or the local manual page for the current language. It
 * then waits a few frames and loads the main menu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PluginScreen : MonoBehaviour {

	// Static variables
	public static string mode;


	// Implement MonoBehaviour's methods

	IEnumerator Start () {
		if (mode == "OpenFeint") {
			AndroidJavaObject openFeint = AndroidBridge.GetPluginClass("OpenFeint");
			openFeint.CallStatic("launchDashboard");
		} else if (mode == "Facebook") {
			AndroidJavaObject facebook = AndroidBridge.GetPluginClass("Facebook");
			facebook.CallStatic("signIn");
			// Only Facebook sign-in gets an extra half-second before the frame waits.
			yield return new WaitForSeconds(0.5f);
		} else {
			AndroidJavaObject assetBrowser = AndroidBridge.GetPluginClass("LocalAssetBrowser");
			assetBrowser.CallStatic("open", "manual/"+Config.language+".html", false);
		}

		yield return null;
		yield return null;
		yield return null;

		Application.LoadLevel(Config.mainMenuLevelName);
	}
}
