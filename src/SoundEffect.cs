/*
 * Plays one-shot sound effects from a single AudioSource through static methods that use the last
 * instance to run Awake. Most methods play their clip at once. Win and failure sounds wait 0.66
 * seconds in a coroutine. Brick collisions are throttled per strength level by a timer that Update
 * counts down to zero.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class SoundEffect : MonoBehaviour
{
  public static SoundEffect s_instance;
  
  public AudioClip clipPlaceBlock;
  public AudioClip clipPlacePiece;
  public AudioClip clipStartGame;
  public AudioClip clipCancelGame;
  public AudioClip clipSwitchPlayer;
  public AudioClip clipOpenWindow;
  public AudioClip clipOkButton;
  public AudioClip clipCancelButton;
  public AudioClip clipGameWin;
  public AudioClip clipGameFailure;
  public AudioClip clipGameResult;
  public AudioClip clipReward;
  public AudioClip clipScreenOpen;
  public AudioClip clipScreenClose;
  public AudioClip[] clipsCollision;
  /// <summary>
  /// One cooldown per collision strength, indexed like clipsCollision; 0 means that strength may
  /// play.
  /// </summary>
  float[] collisionIntervals = new float[2];
  
  
  public static void ApplyMuteSetting()
  {
    s_instance.audio.mute = Config.mute;
  }

  public static void Place(string entityType)
  {
    // Only the exact string "piece" picks the piece clip; any other value, including null, plays
    // the block clip.
    if ( entityType == "piece" ) s_instance.audio.PlayOneShot(s_instance.clipPlacePiece);
    else s_instance.audio.PlayOneShot(s_instance.clipPlaceBlock);
  }
  
  public static void SwitchPlayer()
  {
    s_instance.audio.PlayOneShot(s_instance.clipSwitchPlayer);
  }

  public static void OpenWindow()
  {
    s_instance.audio.PlayOneShot(s_instance.clipOpenWindow);
  }

  public static void OkButton()
  {
    s_instance.audio.PlayOneShot(s_instance.clipOkButton);
  }
  
  public static void CancelButton()
  {
    s_instance.audio.PlayOneShot(s_instance.clipCancelButton);
  }
  
  public static void StartGame()
  {
    s_instance.audio.PlayOneShot(s_instance.clipStartGame);
  }
  
  public static void CancelGame()
  {
    s_instance.audio.PlayOneShot(s_instance.clipCancelGame);
  }

  public static void GameWin()
  {
    s_instance.StartCoroutine(_GameWin());
  }
  
  public static void GameFailure()
  {
    s_instance.StartCoroutine(_GameFailure());
  }

  public static void GameResult()
  {
    s_instance.audio.PlayOneShot(s_instance.clipGameResult);
  }
  
  public static void GetReward()
  {
    s_instance.audio.PlayOneShot(s_instance.clipReward);
  }
  
  public static void Transition(bool open)
  {
    s_instance.audio.PlayOneShot(open ? s_instance.clipScreenOpen : s_instance.clipScreenClose);
  }
  
  public static void BrickCollision(int strength)
  {
    // Each strength plays at most about once per 0.05 seconds, so many bricks landing together
    // give one clip per level. Strength must be 0 or 1, since the array holds two entries.
    if ( s_instance.collisionIntervals[strength] == 0 )
    {
      s_instance.audio.PlayOneShot(s_instance.clipsCollision[strength]);
      s_instance.collisionIntervals[strength] = 0.05f;
    }
  }
  
  public void Awake()
  {
    s_instance = this;
    ApplyMuteSetting();
  }
  
  static IEnumerator _GameWin()
  {
    yield return new WaitForSeconds(0.66f);
    s_instance.audio.PlayOneShot(s_instance.clipGameWin);
  }
  
  static IEnumerator _GameFailure()
  {
    yield return new WaitForSeconds(0.66f);
    s_instance.audio.PlayOneShot(s_instance.clipGameFailure);
  }
  
  public void Update()
  {
    // Clamping at 0 lets the exact zero test in BrickCollision succeed.
    for ( int i = 0; i < collisionIntervals.Length; ++i ) collisionIntervals[i] = Mathf.Max(collisionIntervals[i] - Time.deltaTime, 0);
  }
}
