/*
 * Makes a brick grow from near zero to full size after it spawns, and hands it back to
 * BrickFactory's stock once it drops below y = -2 or leaves the 20-unit square around the origin.
 * It also plays a collision sound graded by how hard it was hit.
 */
using UnityEngine;
using System;

[Serializable]
public class Brick : MonoBehaviour
{
  [NonSerialized]
  public bool moved;
  [NonSerialized]
  public int brickTypeIndex;
  
  float scale;
  
  public void Start()
  {
    scale = 0.01f;
    transform.localScale = new Vector3(scale, scale, scale);
  }
  
  public void Update()
  {
    if ( scale < 0.99f )
    {
      ExpEase.Out2(ref scale, 1, -20);
      transform.localScale = new Vector3(scale, scale, scale);
    }
    Vector3 pos = transform.position;
    if ( pos.y < -2 || Mathf.Abs(pos.x) > 20 || Mathf.Abs(pos.z) > 20 )
    {
      BrickFactory.ReturnBrickToStock(this);
    }
  }
  
  public void OnCollisionEnter(Collision collision)
  {
    // This is squared speed, so the thresholds 100 and 20 mean about 10 and 4.5 units per second.
    float impact = collision.relativeVelocity.sqrMagnitude;
    if ( impact > 100 ) SoundEffect.BrickCollision(1);
    else if ( impact > 20 ) SoundEffect.BrickCollision(0);
  }
}
