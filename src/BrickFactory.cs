/*
 * Creates and recycles bricks while keeping a per-type count of how many remain, seeded in Awake
 * from BrickStore.CountBrick for each texture index. SpawnBrick lowers the count, and
 * ReturnBrickToStock raises it and destroys the object, so the two calls must stay paired for the
 * counts to hold. GetBrickTypeIndicesInStock lists the types whose count is above zero.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class BrickFactory : MonoBehaviour
{
  static BrickFactory s_instance;
  public Brick brickPrefab;
  public Texture2D[] brickTextures;
  int[] brickStocks;

  public static Texture2D[] GetBrickTextures()
  {
    return s_instance.brickTextures;
  }
  
  public static Brick SpawnBrick(int brickTypeIndex)
  {
    Brick brick = Instantiate(s_instance.brickPrefab) as Brick;
    brick.brickTypeIndex = brickTypeIndex;
    brick.renderer.material.mainTexture = s_instance.brickTextures[brickTypeIndex];
    --s_instance.brickStocks[brickTypeIndex];
    return brick;
  }
  
  public static void ReturnBrickToStock(Brick brick)
  {
    ++s_instance.brickStocks[brick.brickTypeIndex];
    Destroy(brick.gameObject);
  }
  
  public static int[] GetBrickTypeIndicesInStock()
  {
    Queue store = new Queue();
    for ( int i = 0; i < s_instance.brickStocks.Length; ++i )
    {
      // Indices come out in ascending order, e.g. counts {2,0,1} give {0,2}.
      if ( s_instance.brickStocks[i] > 0 ) store.Enqueue(i);
    }
    int[] array = new int[store.Count];
    store.CopyTo(array, 0);
    return array;
  }

  public void Awake()
  {
    s_instance = this;
    brickStocks = new int[brickTextures.Length];
    for ( int i = 0; i < brickTextures.Length; ++i ) brickStocks[i] = BrickStore.CountBrick(i);
  }
}
