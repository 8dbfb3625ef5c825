/*
 * Draws the in-game pause button and pause menu with IMGUI, fading both through alpha values that
 * Update advances each frame. buttonTimer drives the button: it starts negative so the button
 * shows at first, then each input hides it until a second passes without input. The menu opens
 * from the button or the Menu key, and its buttons depend on Config.gameMode. OpenMenu pauses the
 * clock, interrupts input and lowers music; each action coroutine asks for confirmation, then
 * either leaves the level or restores those three. Escape with no menu open asks to exit the
 * application.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PauseMenu : MonoBehaviour
{
    public  Texture2D initialPauseTexture;
    public  Texture2D pauseTexture;
    public  Texture2D cancelTexture;
    public  Texture2D restartTexture;
    public  Texture2D undoTexture;
    public  Texture2D recordTexture;
    public  Texture2D quitTexture;
    public  Texture2D disconnectTexture;
    
    private float         buttonTimer;
    private float         buttonAlpha;
    private bool          hideButton;
    private bool          menuActive;
    private float         menuAlpha;
    /// <summary>
    /// Pop delay is the idle time in seconds before the button reappears; hide delay is also the
    /// length of the initial visible phase.
    /// </summary>
    private static float  kButtonPopDelay  = 1.0f;
    private static float  kButtonHideDelay = 5.0f;

    public virtual void HideButton() {
        hideButton = true;
    }
    
    public virtual void ShowButton() {
        hideButton = false;
    }

    public virtual void Awake() {
        // For the first five seconds the timer is negative, so the button is visible and uses
        // initialPauseTexture.
        buttonTimer = -kButtonHideDelay;
    }

    public virtual void Update() {
        // Requiring a positive timer lets the initial phase run its full length regardless of
        // input.
        if (buttonTimer > 0 && InputHandler.any) buttonTimer = 0;

        if (!Clock.IsPaused() && !hideButton) {
            buttonTimer += Time.deltaTime;
            // Example: input resets the timer to 0, alpha falls at 12 per second until the timer
            // passes 1.0, then rises at 3 per second, reaching full after about a third of a
            // second.
            if (buttonTimer < 0 || buttonTimer > kButtonPopDelay) {
                buttonAlpha = Mathf.Min(buttonAlpha + 3.0f * Time.deltaTime, 1);
            } else {
                buttonAlpha = Mathf.Max(buttonAlpha - 12.0f * Time.deltaTime, 0);
            }
        } else {
            buttonAlpha = Mathf.Max(buttonAlpha - 8.0f * Time.deltaTime, 0);
        }

        // The menu fades in or out at 10 per second, about a tenth of a second end to end.
        menuAlpha = Mathf.Clamp01(menuAlpha + (menuActive ? 10.0f : -10.0f) * Time.deltaTime);

        if (!menuActive) {
            // Escape asks to quit only when the menu has fully faded and the clock is not paused,
            // so no dialog is already showing.
            if (menuAlpha == 0 && !Clock.IsPaused() && Input.GetKeyDown(KeyCode.Escape)) {
                StartCoroutine(TerminateCoroutine());
            } else {
            if (!hideButton && !Clock.IsPaused() && Input.GetKeyDown(KeyCode.Menu)) { OpenMenu(); }
            }
        } else if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape)) {
            CloseMenu();
        }
    }

    public virtual void OnGUI() {
        SystemConfig.ResetGUIContext();
        // The button is hidden while the menu is open, but the menu keeps drawing during its
        // fade-out.
        if (!menuActive)     ButtonOnGUI();
        if (menuAlpha > 0) MenuOnGUI();
    }

    private void ButtonOnGUI() {
        Rect pos = new Rect(0 , 0, 0.2f * Screen.width, 0.1f * Screen.width);
        Texture2D icon = buttonTimer < 0 ? initialPauseTexture : pauseTexture;
        // While hidden or paused, the button is drawn as a plain label so it cannot be clicked.
        if (hideButton || Clock.IsPaused()) {
            if (buttonAlpha > 0) {
                GUI.color = new Color(1, 1, 1, buttonAlpha);
                GUI.Label(pos, icon);
            }
        } else {
            // When faded out, the button is drawn without its icon at full opacity and stays
            // clickable.
            GUI.color = new Color(1, 1, 1, buttonAlpha <= 0 ? 1 : buttonAlpha);
            if (GUI.Button(pos, buttonAlpha <= 0 ? null : icon)) OpenMenu();
        }
    }

    private void MenuOnGUI() {
        GUI.color = new Color(1, 1, 1, menuAlpha);
        float w = 1.0f * Screen.width; // width
        float hw = w * 0.5f; // half width
        // The icon row rises 24 pixels into place as menuAlpha goes from 0 to 1.
        float cy = 0.5f * Screen.height - (1 - menuAlpha) * 24; // y-coordinate of the icon center
        // Icons are capped at half the screen width or the texture's own width, whichever is
        // smaller.
        float s = Mathf.Min(0.5f * Screen.width, quitTexture.width); // icon size

        // GUI.Button is evaluated first so the button still draws during fade-out; the menuActive
        // check discards clicks once the menu is closing.
        if (GUI.Button(new Rect(0, 0, 0.2f * w, 0.1f * w), cancelTexture) && menuActive) CloseMenu();
        if (Config.gameMode == "Online") {
            // Online games offer only the resign-and-disconnect action.
            if (GUI.Button(new Rect(hw - 0.5f * s, cy - 0.5f * s, s, s), disconnectTexture) && menuActive) StartCoroutine(DisconnectorCoroutine());
        } else if (Config.gameMode == "Tsumiki") {
            if (GUI.Button(new Rect(hw - 0.5f * s, cy - 0.5f * s, s, s), quitTexture) && menuActive) StartCoroutine(QuitterCoroutine());
        } else if (Config.gameMode == "Problem") {
            if (GUI.Button(new Rect(hw - s, cy - 0.5f * s, s, s), restartTexture) && menuActive) StartCoroutine(RestarterCoroutine());
            if (GUI.Button(new Rect(hw    , cy - 0.5f * s, s, s), quitTexture) && menuActive) StartCoroutine(QuitterCoroutine());
        } else {
            if (GUI.Button(new Rect(hw - s, cy - s, s, s), restartTexture) && menuActive) StartCoroutine(RestarterCoroutine());
            if (GUI.Button(new Rect(hw - s, cy    , s, s), recordTexture) && menuActive) StartCoroutine(RecordViewCoroutine());
            if (GUI.Button(new Rect(hw    , cy    , s, s), quitTexture) && menuActive) StartCoroutine(QuitterCoroutine());
            // The short-circuit means this button exists only in debug builds in Solo mode; it
            // appends a history entry for Config.soloLevel and loads the tower screen in reward
            // mode.
            if (Debug.isDebugBuild && Config.gameMode == "Solo" && GUI.Button(new Rect(hw-s, cy + s, s*2, s/3), "CHEAT") && menuActive) {
                menuActive = false;
                AchievementRecorder.AppendHistory(true, Config.soloLevel);
                TowerScreen.SetRewardMode();
                Transition.CloseAndLoadLevel("Tower Screen");
            }
            // Undo is greyed out as a non-clickable box outside Solo mode, or in the move phase of
            // turn 0.
            if (Config.gameMode != "Solo" || (Board.current.currentTurn == 0 && Board.current.isMovePhase)) {
                GUI.color = new Color(1, 1, 1, 0.3f * menuAlpha);
                GUI.Box(new Rect(hw, cy - s, s, s), undoTexture, "button");
            } else {
                // Undo restores the same state as CloseMenu, then asks components on this
                // GameObject to handle UndoRequested.
                if (GUI.Button(new Rect(hw, cy - s, s, s), undoTexture, "button") && menuActive) {
                    menuActive = false;
                    Clock.Unpause();
                    InputHandler.Uninterrupt();
                    SoundEffect.CancelButton();
                    BGMPlayer.UpVolume();
                    SendMessage("UndoRequested");
                }
            }
        }
    }

    private void OpenMenu() {
        menuActive = true;
        // Resetting the timer keeps the button hidden for a second after the menu closes.
        buttonTimer = 0;
        Clock.Pause();
        InputHandler.Interrupt();
        SoundEffect.OpenWindow();
        BGMPlayer.DownVolume();
    }

    private void CloseMenu() {
        menuActive = false;
        Clock.Unpause();
        InputHandler.Uninterrupt();
        SoundEffect.CancelButton();
        BGMPlayer.UpVolume();
    }

    /// <summary>
    /// Each action coroutine clears menuActive first so the menu fades out behind the dialog while
    /// the clock stays paused.
    /// </summary>
    private IEnumerator RestarterCoroutine() {
        SoundEffect.OkButton();
        menuActive = false;
        yield return StartCoroutine(CommonDialog.LaunchAlertAndWait(
            StringTable.restartGame,
            StringTable.restartGameConfirmation,
            StringTable.yesQuit,
            StringTable.cancel
        ));
        // A result of 0 is treated as confirmation; any other result undoes the pause, interrupt
        // and volume change from OpenMenu.
        if (CommonDialog.GetResult() == 0) {
            // Recorded moves are cleared before reloading, so the restarted game begins with an
            // empty record.
            GameRecorder.ClearAll();
            Transition.CloseAndLoadLevel(Config.gameLevelName);
            SoundEffect.CancelGame();
        } else {
            Clock.Unpause();
            InputHandler.Uninterrupt();
            BGMPlayer.UpVolume();
        }
    }

    private IEnumerator QuitterCoroutine() {
        SoundEffect.OkButton();
        menuActive = false;
        yield return StartCoroutine(CommonDialog.LaunchAlertAndWait(
            StringTable.quitGame,
            StringTable.quitToMenuConfirmation,
            StringTable.yesQuit,
            StringTable.cancel
        ));
        if (CommonDialog.GetResult() == 0) {
            Transition.CloseAndLoadLevel(Config.mainMenuLevelName);
            SoundEffect.CancelGame();
        } else {
            Clock.Unpause();
            InputHandler.Uninterrupt();
            BGMPlayer.UpVolume();
        }
    }

    private IEnumerator RecordViewCoroutine() {
        SoundEffect.OkButton();
        menuActive = false;
        // The short wait lets the menu finish fading before the record view appears.
        yield return new WaitForSeconds(0.3f);
        yield return (GetComponent(typeof(RecordView)) as RecordView).ShowAndWait();
        Clock.Unpause();
        InputHandler.Uninterrupt();
        BGMPlayer.UpVolume();
    }

    private IEnumerator DisconnectorCoroutine() {
        SoundEffect.OkButton();
        menuActive = false;
        yield return StartCoroutine(CommonDialog.LaunchAlertAndWait(
            StringTable.resignGame,
            StringTable.quitToMenuConfirmation,
            StringTable.yesQuit,
            StringTable.cancel
        ));
        if (CommonDialog.GetResult() == 0) {
            // Components on this GameObject that define ResignOnlineGame handle the resign; the
            // clock stays paused while the scene is left.
            SendMessage("ResignOnlineGame");
            SoundEffect.CancelGame();
        } else {
            Clock.Unpause();
            InputHandler.Uninterrupt();
            BGMPlayer.UpVolume();
        }
    }

    /// <summary>
    /// Unlike OpenMenu this leaves the music volume alone, so the cancel branch restores only the
    /// clock and input.
    /// </summary>
    private IEnumerator TerminateCoroutine() {
        Clock.Pause();
        InputHandler.Interrupt();
        SoundEffect.OpenWindow();
        yield return StartCoroutine(CommonDialog.LaunchAlertAndWait(
            StringTable.exitApplication,
            StringTable.exitApplicationConfirmation,
            StringTable.yesExit,
            StringTable.cancel
        ));
        if (CommonDialog.GetResult() == 0) {
            SoundEffect.Transition(false);
            Transition.CloseAndLoadLevel("Quit");
        } else {
            Clock.Unpause();
            InputHandler.Uninterrupt();
        }
    }
}
