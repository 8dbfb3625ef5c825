/*
 * Shows OK and NG buttons and stores the player's choice in result. ShowButtonsAndWait returns a
 * coroutine that hides PauseMenu's button until the buttons have faded below 0.02 alpha. When the
 * clock runs out, the choice is forced to false.
 */
using UnityEngine;
using System.Collections;

public class MoveConfirmation : MonoBehaviour
{
  public	Texture2D[]	okTextures;
  public	Texture2D[]	ngTextures;

  [HideInInspector]
  public	bool result;

  private	bool	buttonFlip;
  private	float	buttonAlpha;
  private	bool	displayButton;

  public	virtual Coroutine	ShowButtonsAndWait(bool flip)
  {
    buttonFlip	= flip;
    displayButton	= true;

    PauseMenu	menu	= GetComponent(typeof(PauseMenu)) as PauseMenu;
    return StartCoroutine(_Wait(menu));
  }

  private	IEnumerator	_Wait(PauseMenu menu)
  {
    menu.HideButton();
    
    // Waiting for the fade as well as the choice keeps the pause button hidden until the buttons
    // are practically invisible.
    while (displayButton || buttonAlpha > 0.02f)
      yield return null;

    menu.ShowButton();
  }

  public	virtual void	Update()
  {
    if (Clock.IsOver())
    {
      result	= false;
      displayButton	= false;
    }

    // buttonAlpha is driven through ExpEase.Out2, with a target of 1 while the buttons are
    // displayed and 0 otherwise.
    ExpEase.Out2(ref buttonAlpha, displayButton ? 1f : 0f, -16.0f);
  }

  public	virtual void	OnGUI()
  {
    SystemConfig.ResetGUIContext();

    if (buttonAlpha <= 0.02f)
      return;

    // ボタンを表示する
    GUI.color	= new Color(1, 1, 1, buttonAlpha);

    int screenW	= Screen.width;
    int screenH	= Screen.height;
    float	buttonSize	= GUI.skin.GetStyle("OkButton").fixedWidth;
    // flip moves the buttons near the top and selects texture index 1. With a screen height of 800
    // and a button size of 100, top is 60 when flipped and 640 otherwise.
    float	buttonTop	= buttonFlip ? (0.2f * screenH - buttonSize) : 0.8f * screenH;
    Rect rectOk	= new Rect(0.5f * (screenW - buttonSize),
                             buttonTop,
                             buttonSize, buttonSize);
    // OK is centred horizontally, and NG sits 0.3 of a button from the left edge, or 1.3 from the
    // right edge when flipped.
    Rect rectNg	= new Rect(buttonFlip ? (screenW - 1.3f * buttonSize) : (0.3f * buttonSize),
                             buttonTop,
                             buttonSize, buttonSize);

    if (GUI.Button(rectOk, okTextures[buttonFlip ? 1 : 0], "OkButton"))
    {
      SoundEffect.SwitchPlayer();
      displayButton	= false;
      result	= true;
    }

    if (GUI.Button(rectNg, ngTextures[buttonFlip ? 1 : 0], "OkButton"))
    {
      displayButton	= false;
      result	= false;
    }	
  }
}
