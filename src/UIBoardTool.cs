/*
 * Finds the UI cell marker under a board cell with a small sphere overlap on the UI layer. It also
 * runs an endless pick loop that, after each finished move, sends that marker's message, prefixed
 * with "UI_", to UIMaster.
 */
using System.Collections;
using UnityEngine;

public class UIBoardTool : MonoBehaviour
{
	// 操作を常に受け付けるコルーチン
	static public IEnumerator MakeWranglerCoroutine( Pickable pickable )
	{
		// The loop stops once the Pickable is destroyed, such as by a clock time-out.
		while( pickable ) {
			yield return pickable.SetPickableAndWaitForMove();
			string message = GetCellMessage( pickable.coordinate );
			if ( !string.IsNullOrEmpty( message ) ) UIMaster.NotifyMessage( "UI_" + message, pickable );
		}
	}
	
	// ブロックと重なっているセルのメッセージを取得する
	static public string GetCellMessage( Coord coordinate )
	{
		UICellBottom cell = GetUICellBottom( coordinate );
		return cell ? cell.message : null;
	}

	static public int GetCellOptionIndex( Coord coordinate )
	{
		UICellBottom cell = GetUICellBottom( coordinate );
		return cell ? cell.optionIndex : 0;
	}
	
	static private UICellBottom GetUICellBottom( Coord coordinate )
	{
		int mask = 1 << LayerMask.NameToLayer("UI");
		Vector3 position = Pickable.BoardToWorldCoordinate( coordinate );
		// The probe is a 0.2-radius sphere at ground height under the cell centre. The first
		// collider with a UICellBottom wins; with none, callers get a null message or option index
		// 0.
		position.y = 0;
		
		// View 上のセル周辺のコライダに反応させる
		Collider[] cols = Physics.OverlapSphere( position, 0.2f, mask );
		for ( int i = 0; i < cols.Length; i++ ) {
			UICellBottom uiCell = cols[i].GetComponent( typeof(UICellBottom) ) as UICellBottom;
			if( uiCell ) return uiCell;
		}
		return null;
	}
}
