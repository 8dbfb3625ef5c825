/*
 * Tracks the highest y of any brick tagged Brick that moves slower than 0.3. While a brick is
 * picked, the peak is reset to zero and a one-second delay is armed, so scanning resumes only
 * after a released brick has had time to settle.
 */
using UnityEngine;
using System;

[Serializable]
public class BrickScaler : MonoBehaviour
{
  public static float s_peakHeight;
  public static float kVelocityThreshold = 0.3f;
  
  float delay;
  
  public static float GetPeakHeight()
  {
    return s_peakHeight;
  }
  
  public void Update()
  {
    if ( BrickPicker.GetPicked() )
    {
      s_peakHeight = 0;
      delay = 1;
      return;
    }
    if ( delay > 0 ) delay -= Time.deltaTime;
    else
    {
      Rigidbody body;
      GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
      for ( int i = 0, l = bricks.Length; i < l; ++i )
      {
        body = bricks[i].rigidbody;
        if ( body.velocity.magnitude < kVelocityThreshold ) s_peakHeight = Mathf.Max(s_peakHeight, body.position.y);
      }
    }
  }
}
