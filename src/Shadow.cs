/*
 * A single projector shadow that Attach parents to a held object and Detach unparents and switches
 * off. Attach places it at the projector's far-clip distance above the object, and FixedUpdate
 * shrinks that local offset by 20% each physics step, pulling it in toward the object.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	public static Shadow instance;
	
	public Material	defaultShadow;
	public Material	pieceShadow;
	private Projector projector;
	private Vector3 initOffs;
	
	// 初期化処理
	public void Awake()
	{
		instance = this;
		projector = GetComponent( typeof(Projector) ) as Projector;
		initOffs = new Vector3( 0, projector.farClipPlane, 0 );
	}
	
	// ブロックにアタッチ
	public void Attach( GameObject target, bool pieceMode )
	{
		projector.enabled = true;
		if ( pieceMode ) projector.material = pieceShadow; else projector.material = defaultShadow;
		transform.parent = target.transform;
		transform.localPosition = initOffs;
	}
	public void Detach()
	{
		transform.parent = null;
		projector.enabled = false;
	}
	
	// 引っ張られている感を出すためのメソッド
	public void FixedUpdate()
	{
		transform.localPosition = transform.localPosition * 0.8f;
	}
}
