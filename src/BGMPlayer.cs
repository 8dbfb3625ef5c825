/*
 * Drives background music on the attached AudioSource through static calls that act on the last
 * instance to run Awake, and do nothing if none exists. The static calls only set a play flag or a
 * target volume. Update does the work each frame: it starts the clip and eases the volume toward
 * the target, or fades out and stops when play is off or Config.mute is set.
 */
using UnityEngine;
using System;

[Serializable]
public class BGMPlayer : MonoBehaviour
{
  static BGMPlayer s_instance;
  bool play;
  float globalVolume;
  float targetVolume;

  public static void Play(float volume)
  {
    if ( s_instance )
    {
      // The volume jumps here and Update then eases from it, e.g. volume 0.5 with global 0.8
      // starts at 0.4.
      s_instance.audio.volume = volume * s_instance.globalVolume;
      s_instance.play = true;
    }
  }
  
  public static void Stop()
  {
    if ( s_instance ) s_instance.play = false;
  }
  
  public static void FadeOut()
  {
    if ( s_instance ) s_instance.targetVolume = 0;
  }
  
  public static void UpVolume()
  {
    if ( s_instance ) s_instance.targetVolume = s_instance.globalVolume;
  }
  
  public static void DownVolume()
  {
    if ( s_instance ) s_instance.targetVolume = 0.33f * s_instance.globalVolume;
  }

  public void Awake()
  {
    s_instance = this;
    play = audio.playOnAwake;
    targetVolume = globalVolume = audio.volume;
    if ( Config.mute )
    {
      audio.playOnAwake = false;
      audio.volume = 0;
    }
  }
  
  public void Update()
  {
    if ( play && !Config.mute )
    {
      if ( !audio.isPlaying ) audio.Play();
      // Rises at 0.2 per second and falls at 0.8, clamped so it never passes the target.
      if ( audio.volume < targetVolume ) audio.volume = Mathf.Min(audio.volume + Time.deltaTime * 0.2f, targetVolume);
      else if ( audio.volume > targetVolume ) audio.volume = Mathf.Max(audio.volume - Time.deltaTime * 0.8f, targetVolume);
    }
    else if ( audio.isPlaying )
    {
      audio.volume = Mathf.Max(audio.volume - Time.deltaTime * 2, 0);
      if ( audio.volume == 0 ) audio.Stop();
    }
  }
}
