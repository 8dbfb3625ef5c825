/*
 * Provides a waitable coroutine that ends after a given time or on any input, whichever comes
 * first. The coroutine runs on the singleton that Awake sets.
 */
using UnityEngine;
using System.Collections;

public class CommonUI : MonoBehaviour
{
  private	static CommonUI	s_instance;

  public static	Coroutine	WaitForSecondsOrTouch(float seconds)
  {
    return s_instance.StartCoroutine(_WaitForSecondsOrTouch(seconds));
  }

  public	virtual void	Awake()
  {
    s_instance	= this;
  }

  private static	IEnumerator	_WaitForSecondsOrTouch(float seconds)
  {
    float	time	= 0;

    while (time < seconds && !InputHandler.any)
    {
      time	+= Time.deltaTime;
      // The loop checks input once per frame, so a touch ends the wait on the next frame.
      yield return null;
    }
  }
}
