using System.Collections;
using UnityEngine;
using Piyo;

// 棋譜の一覧。タッチされるまで表示する
public class RecordView : MonoBehaviour
{
	private bool display;

	public Coroutine ShowAndWait()
	{
		return StartCoroutine( ShowAndWaitCoroutine() );
	}

	private IEnumerator ShowAndWaitCoroutine()
	{
		display = true;
		yield return null;
		while ( !Input.GetMouseButtonDown( 0 ) ) yield return null;
		display = false;
	}

	private static string CellName( Coord coord )
	{
		return "" + (char)( 'a' + coord.x ) + ( coord.y + 1 );
	}

	public void OnGUI()
	{
		if ( !display ) return;
		SystemConfig.ResetGUIContext();
		GUILayout.BeginArea( new Rect( 0.05f * Screen.width, 0.05f * Screen.height, 0.9f * Screen.width, 0.9f * Screen.height ) );
		GUILayout.BeginVertical();
		for ( int i = 0; i < GameRecorder.CountPlies(); i++ ) {
			PlyRecord ply = GameRecorder.GetPlyAt( i );
			string side = i % 2 == Side.White ? "White" : "Black";
			GUILayout.Label( ( i + 1 ) + ". " + side + " " + CellName( ply.move ) + " " + CellName( ply.place ) );
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
