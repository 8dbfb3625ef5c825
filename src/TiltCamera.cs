/*
 * Duel-mode camera that removes itself unless the game is a duel and enableWhenDuel is set. Swipes
 * tilt the parent by up to 70 degrees of roll and 60 of pitch and snap back on release. Pitch
 * eases toward a target chosen from top view, flip state and whether something is held. Update
 * runs fixed-size lerp steps, about one for each 1/60 second of frame time and at least one, so
 * the easing speed hardly depends on frame rate.
 */
using UnityEngine;

public class TiltCamera : MonoBehaviour
{
	private static TiltCamera s_instance;			// シングルトン参照	
	
	public bool enableWhenDuel = false;				// 対戦時のみ有効にする

	private InputHandler input;
	private Vector2 tilt;							// スワイプによって傾く範囲
	private float pitch, distance;
	
	private float initialDistance;					// loadレベルでのカメラの距離

	private bool flip;
	private bool topView;
	private bool inputMask;							// 入力マスク
	
	// 各種操作メソッド
	public static void Flip()								{ s_instance.flip = !s_instance.flip; }
	public static bool IsFlipped()							{ return s_instance.flip; }
	public static void SetDistanceScale( float scale )		{ s_instance.distance = s_instance.initialDistance * scale; }
	public static void ResetDistance()						{ s_instance.distance = s_instance.initialDistance; }
	public static void SetTopView()							{ s_instance.topView = true; }
	public static void EnableInput()	{ s_instance.inputMask = false; }
	public static void DisableInput()	{ s_instance.inputMask = true; }

	private Quaternion GetRotationTarget()
	{
		return Quaternion.AngleAxis( tilt.x, Vector3.forward ) * Quaternion.AngleAxis( tilt.y + pitch, Vector3.right );
	}
	
	// カメラの角度を調整する
	private float GetPitchTarget()
	{
		// Pitch is 65 normally or 115 when flipped. While something is held with input in the
		// upper half (lower half when flipped), it is 85 or 95 instead. Example: unflipped, held,
		// y 0.7 gives 85.
		return topView ? 90 :
			Picker.GetPicked() ? ( input.normalizedPosition.y > 0.5f ^ flip ? ( !flip ? 85.0f : 95.0f ) : ( flip ? 115.0f : 65.0f ) )
			: ( flip ? 115.0f : 65.0f );
	}
	
	// スワイプ取得
	public void OnUpdateInput()
	{
		if ( !inputMask && !Picker.GetPicked() )
		{
			// Tilt is set from normalizedDifference scaled by 70 and -60, not accumulated frame by
			// frame.
			tilt.x = input.normalizedDifference.x * 70;
			tilt.y = input.normalizedDifference.y * -60;
			distance = initialDistance;
		}
	}
	
	// 入力が終わったら摩擦で戻す
	public void OnEndInput()
	{
		if ( !inputMask ) tilt = new Vector2 { x=0, y=0 };
	}
	
	// スタート時の初期化
	public void Awake()
	{
		if ( !enableWhenDuel || Config.gameMode != "Duel" ) Destroy(this);
		else {
			s_instance = this;
			input = new InputHandler( null, handler => OnUpdateInput(), handler => OnEndInput() );
			initialDistance = Mathf.Abs( transform.localPosition.z );
			distance = initialDistance;
			pitch = GetPitchTarget();
		}
	}
	
	// 毎フレーム処理
	public void Update()
	{
		input.Update();
		Transform myParent = transform.parent;
		float pitchTarget = GetPitchTarget();
		for( float i=0; i <= Time.deltaTime; i+=1.0f/60.0f ) {
			// Each step closes 8% of the pitch gap, 13.3% of the rotation gap and 10% of the
			// distance gap.
			pitch = Mathf.Lerp( pitch, pitchTarget, 0.08f );
			myParent.localRotation = Quaternion.Lerp( myParent.localRotation, GetRotationTarget(), 0.133f );
			Vector3 position = transform.localPosition;
			position.z = Mathf.Lerp( position.z, -distance, 0.1f );
			transform.localPosition = position;
		}
	}
}
