using System;
using UnityEngine;

// マウスまたは最初のタッチをひとつのポインタとして、開始・更新・終了をコールバックで通知する
public class InputHandler
{
	// 割り込みを始めた時刻 (負なら割り込みなし)。その後にレベルを読み込めば解ける
	private static float s_interruptTime = -1;

	private Action<InputHandler> onBegin;
	private Action<InputHandler> onUpdate;
	private Action<InputHandler> onEnd;
	private bool pressing;
	private Vector3 pressPosition;

	public Vector3 position;
	public Vector3 previous;

	public InputHandler( Action<InputHandler> onBegin, Action<InputHandler> onUpdate, Action<InputHandler> onEnd )
	{
		this.onBegin = onBegin;
		this.onUpdate = onUpdate;
		this.onEnd = onEnd;
	}

	public InputHandler( Action onBegin, Action onUpdate, Action onEnd )
		: this( Wrap( onBegin ), Wrap( onUpdate ), Wrap( onEnd ) ) { }

	private static Action<InputHandler> Wrap( Action action )
	{
		if ( action == null ) return null;
		return handler => action();
	}

	private static bool interrupted
	{
		get { return s_interruptTime >= 0 && Time.time - Time.timeSinceLevelLoad <= s_interruptTime + 0.001f; }
	}

	public static bool any { get { return !interrupted && Input.GetMouseButton( 0 ); } }
	public static void Interrupt() { s_interruptTime = Time.time; }
	public static void Uninterrupt() { s_interruptTime = -1; }

	private static Vector2 Normalize( Vector3 v ) { return new Vector2( v.x / Screen.width, v.y / Screen.height ); }
	public Vector2 normalizedPosition { get { return Normalize( position ); } }
	public Vector2 normalizedDelta { get { return Normalize( position - previous ); } }
	public Vector2 normalizedDifference { get { return Normalize( position - pressPosition ); } }

	public void Update()
	{
		if ( interrupted ) {
			pressing = false;
			return;
		}
		bool down = Input.GetMouseButton( 0 );
		previous = position;
		position = Input.mousePosition;
		if ( down && !pressing ) {
			pressing = true;
			previous = pressPosition = position;
			if ( onBegin != null ) onBegin( this );
		} else if ( down ) {
			if ( onUpdate != null ) onUpdate( this );
		} else if ( pressing ) {
			pressing = false;
			if ( onEnd != null ) onEnd( this );
		}
	}
}
