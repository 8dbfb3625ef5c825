using UnityEngine;

// つかめるものを照らすスポットライト。TurnOff でフェードアウトして消える
public class Spotlight : MonoBehaviour
{
	[HideInInspector]
	public float intensity;
	private bool off;

	public void TurnOff()
	{
		off = true;
	}

	public void Update()
	{
		ExpEase.Out2( ref intensity, off ? 0 : 1, -10 );
		if ( off && intensity < 0.01f ) Destroy( gameObject );
	}
}
