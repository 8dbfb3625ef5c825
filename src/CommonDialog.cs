using System.Collections;
using UnityEngine;

// 一度にひとつのダイアログ (確認と進行中の表示) を GUI で描く
public class CommonDialog : MonoBehaviour
{
	private static CommonDialog s_instance;

	private string title;
	private string message;
	private string[] buttons;
	private bool active;
	private int result;

	// 最初のボタンで 0、二つ目で 1 を GetResult に残して終わる
	public static IEnumerator LaunchAlertAndWait( string title, string message, string ok, string cancel )
	{
		Launch( title, message, ok, cancel );
		while ( s_instance.active ) yield return null;
	}

	public static int GetResult() { return s_instance.result; }

	// Dismiss かキャンセルボタンまで表示し続ける
	public static void LaunchProgress( string message, string cancel )
	{
		Launch( null, message, cancel, null );
	}

	public static void Dismiss() { s_instance.active = false; }
	public static bool IsActive() { return s_instance.active; }

	private static void Launch( string title, string message, string first, string second )
	{
		s_instance.title = title;
		s_instance.message = message;
		s_instance.buttons = second == null ? new string[] { first } : new string[] { first, second };
		s_instance.result = -1;
		s_instance.active = true;
	}

	public void Awake()
	{
		s_instance = this;
	}

	public void OnGUI()
	{
		if ( !active ) return;
		SystemConfig.ResetGUIContext();
		float w = Screen.width;
		float h = Screen.height;
		if ( title != null ) GUI.Label( new Rect( 0, 0.3f * h, w, 0.1f * h ), title, "CenterLabel" );
		GUI.Label( new Rect( 0, 0.4f * h, w, 0.2f * h ), message, "CenterLabel" );
		for ( int i = 0; i < buttons.Length; i++ ) {
			float left = buttons.Length == 1 ? 0.3f * w : ( 0.1f + 0.45f * i ) * w;
			if ( GUI.Button( new Rect( left, 0.65f * h, 0.4f * w, 0.1f * h ), buttons[i] ) && active ) {
				result = i;
				active = false;
			}
		}
	}
}
