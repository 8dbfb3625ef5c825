/*
 * Sets the vertical field of view once, from the screen aspect ratio and targetWidth.
 */
using UnityEngine;

public class FovAdjuster : MonoBehaviour
{
	public float targetWidth = 3.88f;

	// 起動時に FOV を調整する
	public void Start () {
	    camera.fieldOfView = Mathf.Atan2( targetWidth * 2 / Screen.width * Screen.height, 50.0f ) * Mathf.Rad2Deg;
	}
}
