/*
 * Draws a vignette texture with its material, on repaint events only, over a centred square as
 * large as the longer screen side, so the overlay keeps its proportions at any aspect ratio.
 */
using UnityEngine;

public class Vignetting : MonoBehaviour
{
	public Texture2D texture;
	public Material material;
	private Rect rect;

	// 描画領域の正方形化
	public void Start()
	{
	    if ( Screen.width > Screen.height ) rect = new Rect( 0, -0.5f * (Screen.width - Screen.height), Screen.width, Screen.width );
	    else rect = new Rect( -0.5f * (Screen.height - Screen.width) , 0, Screen.height, Screen.height );
	}
	
	// レンダーエフェクト
	public void OnGUI() {
		if ( Event.current.type != EventType.Repaint ) return;
		Graphics.DrawTexture( rect, texture, material );
	}
}
