/*
 * Draws an iris wipe over the screen. param rises from 0 to 1 while opening after a load and falls
 * back to 0 while closing. CloseAndLoadLevel starts the close and a coroutine that waits for param
 * to reach 0 and one more frame, then loads the named level or quits on "Quit". Update feeds param
 * into the material's alpha and opacity, and OnGUI scales the texture UVs from it.
 */
using System.Collections;
using UnityEngine;

public class Transition : MonoBehaviour
{
	private static Transition s_instance;			// シングルトン参照

	public Material irisMaterial;
	public Texture2D irisTexture;
	public bool mute = false;

	private float param;
	private bool opening, closing;
	private Rect rect;
	
	public static void CloseAndLoadLevel( string levelName )
	{
		InputHandler.Interrupt();
		// 閉じる
		s_instance.param = 1.0f;
		s_instance.opening = false;
		s_instance.closing = true;
		s_instance.enabled = true;
		BGMPlayer.Stop();		
		s_instance.StartCoroutine( Load( levelName ) );
	}
    
	private static IEnumerator Load( string levelName )
	{
		while ( s_instance.param > 0 ) yield return null;
		yield return null;
		if ( levelName == "Quit" ) Application.Quit();
		else Application.LoadLevel( levelName );
	}

	public void Awake()
	{
		s_instance = this;
		// The material is copied so that setting its floats leaves the assigned asset unchanged.
		irisMaterial = new Material(irisMaterial);
	}
	
	public IEnumerator  Start()
	{
	    param = 0.0f;
	    int sw = Screen.width;
	    int sh = Screen.height;
	    // A centred square as wide as the longer side; at 800x480 the rect is y -160, 800 by 800.
	    if ( sw > sh ) rect = new Rect( 0, -0.5f * (sw - sh), sw, sw );
	    else rect = new Rect( -0.5f * (sh - sw) , 0, sh, sh );
		// Start 関数同時に実行されるタイマー関連と呼応しないように少し待つ
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if ( !mute ) SoundEffect.Transition( true );
		opening = true;
	}
	
	public void Update()
	{
		if ( opening ) {
			param += 1.8f * Time.deltaTime;
			if ( param >= 1.0f ) {
				opening = false;
				enabled = false;
				return;
			}
		} else if ( closing ) {
			param = Mathf.Max( param - 1.8f * Time.deltaTime, 0.0f );
		}
		irisMaterial.SetFloat("_Alpha", Mathf.Min( (1.0f - param) * 10.0f, 1.0f ));
		irisMaterial.SetFloat("_Opacity", Mathf.Max( 1.0f - param * 3.0f, 0.0f ));
	}

	// レンダーエフェクト
	public void OnGUI() {
		if ( Event.current.type != EventType.Repaint ) return;
		// The UV window shrinks as param rises: it spans 16 texture widths at 0 and about 0.72 at
		// 1 (exp(-3.1)*16).
		float scaler = Mathf.Exp( -3.1f * param ) * 8; 
		Rect uv = new Rect ( 0.5f - scaler , 0.5f - scaler, scaler * 2, scaler * 2 );
		Graphics.DrawTexture( rect, irisTexture, uv, 0, 0, 0, 0, irisMaterial );
	}
}
