/*
 * Shows the move guide and leaves the shadow layer while a piece is held, restoring both on
 * release.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
	// ガイドの表示
	public void OnBeginPicking()
	{
		gameObject.layer = LayerMask.NameToLayer( "No Shadow" );
		MoveGuide.Show();
	}
	
	public void OnEndPicking()
	{
		gameObject.layer = 0;
		MoveGuide.Hide();
	}
}
