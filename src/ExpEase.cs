using UnityEngine;

// 目標値へ指数関数的に近づける (rate は毎秒の減衰率、負の値)
public class ExpEase
{
	private static float Remain( float rate ) { return Mathf.Exp( rate * Time.deltaTime ); }

	public static float Out( float current, float target, float rate )
	{
		return target + ( current - target ) * Remain( rate );
	}

	public static Vector3 Out( Vector3 current, Vector3 target, float rate )
	{
		return target + ( current - target ) * Remain( rate );
	}

	public static Quaternion Out( Quaternion current, Quaternion target, float rate )
	{
		return Quaternion.Lerp( target, current, Remain( rate ) );
	}

	public static void Out2( ref float value, float target, float rate )
	{
		value = Out( value, target, rate );
	}

	public static void OutAngle2( ref float value, float target, float rate )
	{
		value += Mathf.DeltaAngle( value, target ) * ( 1 - Remain( rate ) );
	}

	public static void OutLocalTransform( Transform transform, Vector3 position, Quaternion rotation, float rate )
	{
		transform.localPosition = Out( transform.localPosition, position, rate );
		transform.localRotation = Out( transform.localRotation, rotation, rate );
	}
}
