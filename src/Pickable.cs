/*
 * Drives a board object the player can drag, told apart by entityType as a block, a cursor or a
 * piece. Callers start a wait coroutine with SetPickableAndWaitForMove or MoveToCoordinateAndWait.
 * The picking callbacks then move targetPosition, Update eases the transform toward it, and on
 * release the board decides whether the move is submitted or sent back to returnPosition. The wait
 * ends when a submitted object settles within 0.1 of its target, when an interrupter returns true,
 * or when the clock runs out.
 */
using System.Collections;
using UnityEngine;

public class Pickable : MonoBehaviour
{
	public string entityType;

	public int optionIndex;
	[HideInInspector]
	public Coord coordinate;

	static public float kGridHalfWidth = 0.62f;
	static private float kLiftUp = 0.3f;

	// 移動先座標
	bool checkFinish;
	float idletime;
	Vector3 returnPosition;
	Vector3 inputPosition;
	Vector3 targetPosition;
	Quaternion targetRotation;
	Spotlight spotlight;
	
	static public Coord WorldToBoardCoordinate( Vector3 position )
	{
		// Cells are 2*kGridHalfWidth wide and centred on the origin. The +1 then -1 makes
		// truncation floor just left of the board, giving -1 there instead of 0. Example: x 0.7
		// gives 0.565+4 = 4.565, truncated to 4, so column 3.
		int w = (int)(position.x / kGridHalfWidth * 0.5f + 3 + 1);
		int d = (int)(position.z / kGridHalfWidth * 0.5f + 3 + 1); 
		return new Coord( w - 1, d - 1 );
	}

	static public Vector3 BoardToWorldCoordinate( Coord coordinate, int level )
	{
		// Column c is centred at kGridHalfWidth*(2c-5), so columns 0..5 sit at -5..+5 half-widths;
		// the height puts the object's centre 0.5 above that many blocks.
		float w = kGridHalfWidth * (coordinate.x * 2 - 5);
		float h = 0.5f + level;
		float d = kGridHalfWidth * (coordinate.y * 2 - 5);
		return new Vector3 ( w, h, d ) ;
	}
	/// <summary>
	/// Uses the cell's current height on the board as the level.
	/// </summary>
	static public Vector3 BoardToWorldCoordinate( Coord coordinate )
	{ return BoardToWorldCoordinate( coordinate, Board.current.GetCell( coordinate ) ); }
	
	static public Vector3 RandomShift()
	{ return new Vector3 ( Random.Range( -0.08f, 0.08f ), 0, Random.Range( -0.08f, 0.08f ) ); }

	static public Quaternion RandomTilt()
	{ return Quaternion.AngleAxis( Random.Range( -9.0f, 9.0f ), Vector3.up ); }
	
	public Coroutine MoveToCoordinateAndWait( Coord moveTo )
	{
		enabled = true;
		// A programmatic move sets checkFinish at once, so the wait ends when the object eases
		// into the new cell.
		checkFinish = true;
		coordinate = moveTo;
		SetTargetToCurrentCoordinate();
		SoundEffect.Place( entityType );
		return StartCoroutine( WaitForFinish( null ) );
	}

	public Coroutine SetPickableAndWaitForMove()
	{
		return SetPickableAndWaitForMoveWithInterrupter( null );
	}

	public Coroutine SetPickableAndWaitForMoveWithInterrupter( System.Func<bool> interrupter )
	{
		enabled = true;
		// checkFinish stays false until SubmitMove, so an unsubmitted drag cannot end the wait;
		// returnPosition is where a cancelled move goes back to.
		checkFinish = false;
		returnPosition = targetPosition;
		gameObject.layer = LayerMask.NameToLayer( "Pickable" );
		// Only the option-0 object gets a spotlight, and OnDisable turns it off once the wait
		// disables the component.
		if ( optionIndex == 0 ) spotlight = Lamp.NewSpotlight( returnPosition );
		animation.Play("notify");
		return StartCoroutine( WaitForFinish( interrupter ) );
	}

	private IEnumerator WaitForFinish( System.Func<bool> interrupter )
	{
		while( true ) {
			// An interrupter ends the wait without snapping the transform to its target.
			if ( interrupter != null && interrupter() ) {
				enabled = false;
				break;
			}
			if( checkFinish && (transform.localPosition - targetPosition).magnitude < 0.1f ) {
				transform.localPosition = targetPosition;
				transform.localRotation = targetRotation;
				animation.Play("place");
				enabled = false;
				break;
			}
			if ( Clock.IsOver() ) {
				// On time-out the component itself is removed, so the object can no longer be
				// dragged.
				Destroy( this );
				break;
			}
			yield return null;
		}
	}
	
	// 終了位置の座標をリセットする
	void SetTargetToCurrentCoordinate()
	{
		targetPosition = BoardToWorldCoordinate( coordinate );
		targetRotation = Quaternion.identity;
		// A block dropped on a cell that already holds blocks gets a random offset of up to 0.08
		// and a yaw of up to 9 degrees. The height is read here, before RaiseCell in OnEndPicking
		// adds to it.
		if ( entityType == "block" && Board.current.GetCell( coordinate ) > 0 ) {
			targetPosition += RandomShift();
			targetRotation = targetRotation * RandomTilt();
		}
	}
	
	// 外からのブロックの移動命令を確定へ
	void SubmitMove()
	{
		checkFinish = true;
		gameObject.layer = 0;
		SoundEffect.Place( entityType );
	}
	
	// ブロックの移動をキャンセルして戻す
	void CancelMove()
	{
		// Goes back to the saved position unrotated and replays the notify cue; checkFinish stays
		// false, so the wait continues for another try.
		targetPosition = returnPosition;
		targetRotation = Quaternion.identity;
		if ( optionIndex == 0 ) spotlight = Lamp.NewSpotlight( returnPosition );
		animation.Play("notify");
	}
	
	// 目線と画面が垂直になるようにカメラから入力位置を画面にシフトさせる
	static private Vector3 GetOffsetToInput()
	{
		float offset = kGridHalfWidth * 0.66f;
		// The offset is 0.66 half-widths along the orbit camera's yaw. Without a DollyCamera, the
		// TiltCamera flip state picks its sign.
		if ( DollyCamera.IsPresent() ) return Quaternion.AngleAxis( DollyCamera.GetYaw(), Vector3.up ) * Vector3.forward * offset;
		return Vector3.forward * offset * ( TiltCamera.IsFlipped() ? -1 : 1 );
	}
	
	// コマを移動する
	private void MovePieceWithInput()
	{
		// 基本位置ベクトルを算出
		Vector3 delta = inputPosition - returnPosition;
		float magnitude = delta.magnitude;
		// A piece drag is capped at 2.8 half-widths (about 1.74 units) from returnPosition.
		if ( magnitude > kGridHalfWidth * (2.0f + 0.8f) ) delta = delta * kGridHalfWidth * (2.0f + 0.8f) / magnitude;

		Vector3 target = returnPosition + delta;
		Coord targetCoord = WorldToBoardCoordinate( target );
		// If the reached cell is not a legal move, the offset is clamped to under one half-width
		// on each axis, keeping the target in the cell whose centre is returnPosition.
		if ( !Board.current.CheckMovable( targetCoord ) ) {
			delta.x = Mathf.Clamp( delta.x, -kGridHalfWidth*0.99f, kGridHalfWidth*0.99f );
			delta.z = Mathf.Clamp( delta.z, -kGridHalfWidth*0.99f, kGridHalfWidth*0.99f );
			target = returnPosition + delta;
			targetCoord = WorldToBoardCoordinate( target );
		}
		targetPosition = target;
		coordinate = targetCoord;
	}

	// ゲーム開始時点での位置と向きを記録
	public void Awake ()
	{
		targetPosition = transform.localPosition;
		targetRotation = transform.localRotation;
		// Disabled until a wait call enables it, so Update does not run beforehand.
		enabled = false;
	}
	
	// スポットライト管理
	public void OnDisable()
	{
		if ( spotlight ) spotlight.TurnOff();
	}

	// ブロック移動
	public void Update ()
	{
		ExpEase.OutLocalTransform( transform, targetPosition, targetRotation, -16 );
		idletime += Time.deltaTime;
		// 8 秒操作がなければ通知アニメーションを再生
		if ( idletime > 8.0f ) {
			animation.Play("notify");
			idletime = 0;
		}
	}
	
	// ブロックにマウスカーソル(もしくは指)が置かれた
	public void OnBeginPicking()
	{
		idletime = 0;
		// カメラからの視線に垂直になるようにシフトさせる
		targetPosition = targetPosition + GetOffsetToInput() + new Vector3 ( 0.0f, kLiftUp, 0.0f );
		inputPosition = targetPosition;
		coordinate = WorldToBoardCoordinate( targetPosition );
		if( spotlight ) spotlight.TurnOff();
		Shadow.instance.Attach( gameObject, entityType == "piece" );
	}
	
	// ブロックを動かせ場合
	public void OnMovePicking ( Vector3 delta )
	{
		idletime = 0;
		// 移動量と現状が反映されるようにする
		inputPosition += delta;
		// 入力位置(inputPosition)に基づいて配置を決定する
		if ( entityType == "piece" ) MovePieceWithInput();
		else {
			// Blocks and cursors follow the input freely in X and Z, and their transform is pushed
			// harder (rate -30) than by the regular easing in Update.
			targetPosition.x = inputPosition.x;
			targetPosition.z = inputPosition.z;
			// 移動先のブロックの座標を取得
			coordinate = WorldToBoardCoordinate( targetPosition );
			ExpEase.OutLocalTransform( transform, targetPosition, targetRotation, -30 );
		}
		// targetPosition はオブジェクトの中心位置なので高さはセル座標より算出する 
		targetPosition.y = 0.5f + kLiftUp + Mathf.Min( Board.current.GetCell( coordinate ), 2 );
	}

	// 操作が終了した
	public void OnEndPicking ()
	{
		idletime = 0;
		targetPosition.y -= kLiftUp;
		SetTargetToCurrentCoordinate();
		Shadow.instance.Detach();
		// ブロックの場合は壁状態を調整
		if ( entityType == "block" ) {
			// Each type asks a different check: a block needs RaiseCell to succeed, a cursor needs
			// an inside cell whose UI option matches optionIndex, and a piece needs MovePiece.
			if ( Board.current.RaiseCell( coordinate ) ) SubmitMove();
			else CancelMove();
		} else if ( entityType == "cursor" ) {
			if ( Board.current.CheckInside( coordinate ) && UIBoardTool.GetCellOptionIndex( coordinate ) == optionIndex ) SubmitMove();
			else CancelMove();
		} else {
			if ( Board.current.MovePiece( coordinate ) ) SubmitMove();
			else CancelMove();
		}
	}
}
