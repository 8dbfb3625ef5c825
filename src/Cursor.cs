/*
 * While a cursor is held it leaves the shadow layer, optionally hides the status bar and shows the
 * cell balloon; release undoes all three.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{
	public bool linkStatusBar = false;

	// 操作開始の際のレイヤー変更や UI 表示
	public void OnBeginPicking()
	{
		gameObject.layer = LayerMask.NameToLayer( "No Shadow" );
		if ( linkStatusBar ) StatusBar.Hide();
		UICellBalloon.EnableDisplay();
	}
	
	public void OnEndPicking()
	{
		gameObject.layer = 0;
		if ( linkStatusBar ) StatusBar.Show();
		UICellBalloon.DisableDisplay();
	}
}
