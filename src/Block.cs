/*
 * Tints a block by how high it stands, and moves it to the "No Shadow" layer while it is held.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
	public Material[] materials;	// 壁の高さによってマテリアルを分ける
	private int level = 0;			// 現在の高さ

	// 読み込み時点での状態に応じたブロックの色に設定する
	public void Awake ()
	{
		Update();
	}
	
	// 壁の高さを調べて色を調整
	public void Update ()
	{
		int height = (int)transform.position.y;
		// Y is truncated and then clamped to the material table, so y 2.9 gives material 2; the
		// renderer's material is swapped only when that level changes.
		height = Mathf.Clamp( height, 0, materials.Length - 1 );
		if ( level != height ) {
			level = height;
			renderer.material = materials[level];
		}
	}
	
	// ブロックがつかまれたときに反応しないようにレイヤーを変更する
	public void OnBeginPicking()
	{
		gameObject.layer = LayerMask.NameToLayer( "No Shadow" );
	}
	
	public void OnEndPicking()
	{
		gameObject.layer = 0;
	}
}
