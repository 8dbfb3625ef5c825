/*
 * Retires picked blocks into a fixed stack under a singleton, so the most recent ones can later be
 * destroyed in reverse order. Awake must run before either static method is used.
 */
using UnityEngine;
using System;

public class Cementer : MonoBehaviour
{
  private	static Cementer	s_instance;

  private	UnityScript.Lang.Array	blockStack;

  public virtual	void	Awake()
  {
    s_instance	= this;
    blockStack	= new UnityScript.Lang.Array();
  }

  public static	void	AddBlock(Pickable block)
  {
    s_instance.blockStack.Push(block.gameObject);
    
    block.transform.parent	= s_instance.transform;

    // This destroys only the Pickable component, so the GameObject stays in place and is tracked
    // by blockStack.
    Destroy(block);

    // animation
    Destroy(block.GetComponent(typeof(Animation)));

    // collider
    Destroy(block.GetComponent(typeof(Collider)));

    foreach (Transform child in block.transform)
      Destroy(child.GetComponent(typeof(Block)));
  }

  public static	void	RemoveRecentBlocks(int number)
  {
    // Pop returns the newest block first, so this undoes the last number additions.
    for (int i = 0; i < number; ++i)
      Destroy(s_instance.blockStack.Pop() as GameObject);
  }
}
