/*
 * Orbits the camera around the board outside duel mode. Swipes change yaw and pitch, and each
 * frame the parent is eased toward the yaw/pitch rotation and the move point while the camera's
 * local Z is eased toward minus the distance. A single static instance backs the static setters,
 * so every call except IsPresent and GetYawSafe needs the component to exist. The setters change
 * only targets; MoveImmediately snaps the transforms to them without easing.
 */
using UnityEngine;

public class DollyCamera : MonoBehaviour
{
	private static DollyCamera s_instance;			// シングルトン参照	
	
	public bool disableWhenDuel = false;			// 対戦時にこのコンポーネントを使用しない

	private InputHandler input;
	private float yaw, pitch, distance;
	private Vector3 move;
	
	private float initialPitch;						// loadレベルでのカメラのピッチ
	private float initialDistance;					// loadレベルでのカメラの距離
	
	private bool inputMask;							// 入力マスク
	private float velocityScale;					// 遷移速度係数

	// インスタンスへの参照取得      
	public static bool IsPresent()
	{
		return s_instance != null;
	}
	
	// 各種操作メソッド
	public static void EnableInput()	{ s_instance.inputMask = false; }
	public static void DisableInput()	{ s_instance.inputMask = true; }
	public static void SetVelocityScale( float scale ){ s_instance.velocityScale = scale; }
	public static void ResetVelocity()	{ s_instance.velocityScale = 1.0f; }
	public static void SetYawPitch( float yaw, float pitch ) { s_instance.yaw = yaw; s_instance.pitch = pitch; }
	public static void AddYawPitch( float yaw, float pitch ) { s_instance.yaw += yaw; s_instance.pitch += pitch; }
	public static void ResetYawPitch() { s_instance.yaw = 0.0f; s_instance.pitch = s_instance.initialPitch; }
	public static float GetYaw() { return s_instance.yaw; }
	public static float GetYawSafe() { return s_instance ? s_instance.yaw : 0.0f; }
	public static void SetDistanceScale( float scale ) { s_instance.distance = s_instance.initialDistance * scale; }
	public static void ResetDistance() { s_instance.distance = s_instance.initialDistance; }
	public static void SetMove ( Vector3 pos ) { s_instance.move = pos; }
	public static void ResetMove ( ) { s_instance.move = Vector3.zero; }

	// 内部ターゲットを同期させるメソッド
	public static void MoveImmediately()
	{
		// Moves and rotates the parent; the camera itself only slides along its local Z.
		s_instance.transform.parent.localPosition = s_instance.move;
		s_instance.transform.parent.localRotation = s_instance.GetTargetRotation();
		Vector3 position = s_instance.transform.localPosition;
		position.z = -s_instance.distance;
		s_instance.transform.localPosition = position;
	}
	
	private Quaternion GetTargetRotation()
	{
		return Quaternion.AngleAxis( yaw, Vector3.up ) * Quaternion.AngleAxis( pitch, Vector3.right );
	}
	
	// スワイプ取得
	public void OnUpdateInput( InputHandler input )
	{
		if ( inputMask || Picker.GetPicked() ) return;
		Vector2 diff = input.normalizedDelta;
		// The horizontal direction is reversed when the touch is in the upper half of the screen;
		// a drag of 0.1 normalized units turns the yaw 10 degrees.
		if ( input.normalizedPosition.y > 0.5f ) yaw -= diff.x * 100.0f;
		else yaw += diff.x * 100.0f;
		pitch = Mathf.Clamp( pitch - diff.y * 75.0f, 0.0f, 90.0f );
		// Any swipe cancels a focus set through SetMove or SetDistanceScale and returns to the
		// origin and the default distance.
		move = Vector3.zero;
		distance = initialDistance;
	}
	
	// 入力が終わった時 90 度区切りに吸着
	public void OnEndInput( InputHandler input )
	{
		if ( inputMask ) return;
		// Yaw snaps only when it rounds to a multiple of 90: yaw 95 gives 3 and becomes 90, yaw 70
		// rounds to 2 and is left as is, and yaw 365 gives 12 % 12 = 0 and becomes 0.
		int rounded = Mathf.RoundToInt ( yaw / 30.0f ) % 12;
		if ( Mathf.Abs(rounded) % 3 == 0 ) yaw = 30.0f * rounded;
	}
	
	// スタート時の初期化
	public void Awake()
	{
		if ( s_instance ) Debug.LogError( "Singleton initialized twice." );
		// 対戦では使わない
		if ( disableWhenDuel && ( Config.gameMode == "Duel") )
		{
			Destroy(this);
			return;
		}
		
		s_instance = this;
		// Initial pitch is the parent's rotation angle from identity, the value ResetYawPitch
		// restores.
		initialPitch = Quaternion.Angle( Quaternion.identity , transform.parent.localRotation );
		initialDistance = Mathf.Abs( transform.localPosition.z );
		// Only the update and end callbacks are given, and the handler is polled from Update.
		input = new InputHandler( null, OnUpdateInput, OnEndInput );
		pitch = initialPitch;
		distance = initialDistance;
		velocityScale = 1.0f;
	}
	
	// 終了時の後始末
	public void OnDestroy()
	{
		s_instance = null;
	}
	
	// 毎フレーム処理
	public void Update()
	{
		input.Update();
		Transform myParent = transform.parent;
		Quaternion target = GetTargetRotation();
		// velocityScale multiplies every easing rate; ResetVelocity returns it to 1.
		myParent.localPosition = ExpEase.Out( myParent.localPosition, move, -6.0f * velocityScale );
		myParent.localRotation = ExpEase.Out( myParent.localRotation, target, -8.0f * velocityScale );
		Vector3 position = transform.localPosition;
		position.z = ExpEase.Out( position.z, -distance, -6.0f * velocityScale );
		transform.localPosition = position;
	}
}
