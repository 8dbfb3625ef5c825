/*
 * Draws end-of-round overlays with immediate-mode GUI: a result or reward window with title and
 * block image, a row of OK, share and ranking buttons, and a tower height label. Static methods
 * choose textures and start coroutines the caller can yield on. Those coroutines only set display
 * flags and wait; Update fades each overlay's alpha toward its flag, and OnGUI draws whatever has
 * alpha above zero. The OK buttons and height label fade in only while the local achievement view
 * is hidden.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class TowerWindow : MonoBehaviour
{
  static TowerWindow s_instance;
  LocalAchievementView localAchievementView;
  
  // Internal resources.
  public Texture2D resultWindowTexture;
  public Texture2D resultTitleWinTexture;
  public Texture2D resultTitleLoseTexture;
  public Texture2D rewardWindowTexture;
  public Texture2D rewardTitleTexture;
  public Texture2D okButtonTexture;
  public Texture2D leaderboardButtonTexture;
  public Texture2D achievementButtonTexture;
  public Texture2D altAchievementButtonTexture;
  public Texture2D facebookButtonTexture;
  public Texture2D twitterButtonTexture;
  
  // Reward textures.
  public Texture2D loseBlockTexture;
  public Texture2D[] easyBlockTextures;
  public Texture2D[] normalBlockTextures;
  public Texture2D[] hardBlockTextures;
  public Texture2D[] expertBlockTextures;
  public Texture2D[] brickTextures;
  
  Texture2D windowTexture;
  Texture2D titleTexture;
  Texture2D contentTexture;
  /// <summary>
  /// Each alpha runs from 0 to 1 and trails its display flag, so an overlay keeps drawing while it
  /// fades out after its flag is cleared.
  /// </summary>
  float windowAlpha;
  bool windowDisplay;
  float okButtonAlpha;
  bool okButtonDisplay;
  bool shareEnabled;
  float heightAlpha;
  bool heightDisplay;

  /// <summary>
  /// Any result other than lose, easy, normal and hard uses the expert images. When initial is
  /// true, image 0 is used. Otherwise easy uses image 1 and the others use multiply + 1, e.g.
  /// multiply 2 gives index 3, so multiply must fit the array.
  /// </summary>
  public static Coroutine ShowResultWindowAndWait(string result, int multiply, bool initial)
  {
    s_instance.windowTexture = s_instance.resultWindowTexture;
    if ( result == "lose" )
    {
      s_instance.titleTexture = s_instance.resultTitleLoseTexture;
      s_instance.contentTexture = s_instance.loseBlockTexture;
    }
    else
    {
      s_instance.titleTexture = s_instance.resultTitleWinTexture;
      if ( result == "easy" ) s_instance.contentTexture = s_instance.easyBlockTextures[ initial ? 0 : 1 ];
      else if ( result == "normal" ) s_instance.contentTexture = s_instance.normalBlockTextures[ initial ? 0 : ( multiply + 1 ) ];
      else if ( result == "hard" ) s_instance.contentTexture = s_instance.hardBlockTextures[ initial ? 0 : ( multiply + 1 ) ];
      else s_instance.contentTexture = s_instance.expertBlockTextures[ initial ? 0 : ( multiply + 1 ) ];
    }
    SoundEffect.GetReward();
    return s_instance.StartCoroutine(_ShowResultWindowAndWait());
  }
  
  /// <summary>
  /// For the four difficulty names, index only chooses between image 0 and image 1; any other brick
  /// value indexes brickTextures directly and must be a valid index there.
  /// </summary>
  public static Coroutine ShowBrickRewardWindowAndWait(string brick, int index)
  {
    s_instance.windowTexture = s_instance.rewardWindowTexture;
    s_instance.titleTexture = s_instance.rewardTitleTexture;
    if ( brick == "easy" ) s_instance.contentTexture = s_instance.easyBlockTextures[ index == 0 ? 0 : 1 ];
    else if ( brick == "normal" ) s_instance.contentTexture = s_instance.normalBlockTextures[ index == 0 ? 0 : 1 ];
    else if ( brick == "hard" ) s_instance.contentTexture = s_instance.hardBlockTextures[ index == 0 ? 0 : 1 ];
    else if ( brick == "expert" ) s_instance.contentTexture = s_instance.expertBlockTextures[ index == 0 ? 0 : 1 ];
    else s_instance.contentTexture = s_instance.brickTextures[ index ];
    SoundEffect.GetReward();
    return s_instance.StartCoroutine(_ShowBrickRewardWindowAndWait());
  }
  
  public static Coroutine ShowOkButtonAndWait(bool enableShare)
  {
    s_instance.shareEnabled = enableShare;
    return s_instance.StartCoroutine(_ShowOkButtonAndWait());
  }
  
  public static void ShowHeight()
  {
    s_instance.heightDisplay = true;
  }
  
  public static void HideHeight()
  {
    s_instance.heightDisplay = false;
  }

  public void Awake()
  {
    s_instance = this;
    localAchievementView = GetComponent("LocalAchievementView") as LocalAchievementView;
  }

  /// <summary>
  /// After the fixed 0.75-second wait and the CommonUI wait, the loop holds until windowAlpha
  /// reaches 0, so a caller yielding on this resumes only after the fade-out ends.
  /// </summary>
  static IEnumerator _ShowResultWindowAndWait()
  {
    s_instance.windowDisplay = true;
    yield return new WaitForSeconds(0.75f);
    yield return CommonUI.WaitForSecondsOrTouch(1.75f);
    s_instance.windowDisplay = false;
    while ( s_instance.windowAlpha > 0 ) yield return null;
  }
  
  static IEnumerator _ShowBrickRewardWindowAndWait()
  {
    s_instance.windowDisplay = true;
    yield return new WaitForSeconds(0.75f);
    yield return CommonUI.WaitForSecondsOrTouch(1.75f);
    s_instance.windowDisplay = false;
    while ( s_instance.windowAlpha > 0 ) yield return null;
  }
  
  /// <summary>
  /// Finishes only after OnGUI clears okButtonDisplay on an OK press and the buttons have fully
  /// faded.
  /// </summary>
  static IEnumerator _ShowOkButtonAndWait()
  {
    s_instance.okButtonDisplay = true;
    while ( s_instance.okButtonDisplay || s_instance.okButtonAlpha > 0 ) yield return null;
  }
  
  public void Update()
  {
    if ( windowDisplay ) windowAlpha = Mathf.Min(windowAlpha + Time.deltaTime * 9, 1);
    else if ( windowAlpha > 0 ) windowAlpha = Mathf.Max(windowAlpha - Time.deltaTime * 9, 0);
    
    // While the achievement view is open, the buttons fade out even with okButtonDisplay set, and
    // they fade back in when it closes.
    if ( okButtonDisplay && localAchievementView.IsHidden() ) okButtonAlpha = Mathf.Min(okButtonAlpha + Time.deltaTime * 9, 1);
    else if ( okButtonAlpha > 0 ) okButtonAlpha = Mathf.Max(okButtonAlpha - Time.deltaTime * 20, 0);
    
    if ( heightDisplay && localAchievementView.IsHidden() ) heightAlpha = Mathf.Min(heightAlpha + Time.deltaTime * 9, 1);
    else if ( heightAlpha > 0 ) heightAlpha = Mathf.Max(heightAlpha - Time.deltaTime * 9, 0);
  }

  public void OnGUI()
  {
    int w = Screen.width;
    int h = Screen.height;
    SystemConfig.ResetGUIContext();
    
    if ( windowAlpha > 0 )
    {
      GUI.color = new Color(1, 1, 1, windowAlpha);
      int cx = w / 2;
      int cy = h / 2;
      // The layout depends on which window texture is set: the result window is a w by w/2 band
      // and the reward window a w by w square, both centered. Sizes use screen width only, e.g. w
      // = 480 gives a 480 by 240 result window.
      if ( windowTexture == resultWindowTexture )
      {
        GUI.DrawTexture(new Rect(cx - w / 2, cy - w / 4, w, w / 2), windowTexture);
        GUI.DrawTexture(new Rect(cx - w / 4, cy - w / 8, w / 2, w / 8), titleTexture);
        GUI.DrawTexture(new Rect(cx - w / 8, cy + w / 64, w / 4, w / 8), contentTexture);
      }
      else
      {
        GUI.DrawTexture(new Rect(cx - w / 2, cy - w / 2, w, w), windowTexture);
        GUI.DrawTexture(new Rect(cx - w / 4, cy - w / 10, w / 2, w / 8), titleTexture);
        GUI.DrawTexture(new Rect(cx - w / 8, cy + w / 16, w / 4, w / 8), contentTexture);
      }
    }
    
    if ( okButtonAlpha > 0 )
    {
      GUI.color = new Color(1, 1, 1, okButtonAlpha);
      // Buttons sit in an area inset 5 percent from the left and top edges; flexible space pushes
      // the top row up and the OK row down.
      GUILayout.BeginArea(new Rect(0.05f * w, 0.05f * h, 0.9f * w, 0.8f * h));
      GUILayout.BeginVertical();
      GUILayout.BeginHorizontal();
      // The plugin is queried every frame. If it reports a logged-in user, the top row shows two
      // buttons that launch its screens; otherwise a single button opens the local achievement
      // view.
      AndroidJavaClass openFeint = AndroidBridge.GetPluginClass("OpenFeint");
      if ( openFeint.CallStatic<bool>("isUserLoggedIn") )
      {
        if ( GUILayout.Button(leaderboardButtonTexture, "OkButton") ) openFeint.CallStatic("launchLeaderboards");
        GUILayout.FlexibleSpace();
        if ( GUILayout.Button(achievementButtonTexture, "OkButton") ) openFeint.CallStatic("launchAchievements");
      }
      else
      {
        GUILayout.FlexibleSpace();
        if ( GUILayout.Button(altAchievementButtonTexture, "OkButton") )
        {
          SoundEffect.OpenWindow();
          localAchievementView.Show();
        }
      }
      GUILayout.EndHorizontal();
      GUILayout.FlexibleSpace();
      GUILayout.BeginHorizontal();
      if ( shareEnabled )
      {
        if ( GUILayout.Button(twitterButtonTexture, "OkButton") ) TowerShareTool.Share("Twitter");
      }
      else GUILayout.Space(GUI.skin.GetStyle("OkButton").fixedWidth);
      GUILayout.FlexibleSpace();
      if ( GUILayout.Button(okButtonTexture, "OkButton") )
      {
        SoundEffect.OkButton();
        okButtonDisplay = false;
      }
      GUILayout.FlexibleSpace();
      if ( shareEnabled )
      {
        if ( GUILayout.Button(facebookButtonTexture, "OkButton") ) TowerShareTool.Share("Facebook");
      }
      else GUILayout.Space(GUI.skin.GetStyle("OkButton").fixedWidth);
      GUILayout.EndHorizontal();
      GUILayout.EndVertical();
      GUILayout.EndArea();
    }
    
    if ( heightAlpha > 0 )
    {
      // Drawn at up to 80 percent opacity in a strip as tall as the OkButton style; the height
      // shows one decimal, e.g. 12.34 becomes "12.3 cm".
      GUI.color = new Color(1, 1, 1, 0.8f * heightAlpha);
      GUILayout.BeginArea(new Rect(0, 0.05f * h, w, new GUIStyle("OkButton").fixedHeight));
      GUILayout.BeginHorizontal();
      GUILayout.FlexibleSpace();
      GUILayout.Label(TowerBuilder.GetTowerHeightAsScore().ToString("F1") + " cm");
      GUILayout.FlexibleSpace();
      GUILayout.EndHorizontal();
      GUILayout.EndArea();
    }
  }
}
