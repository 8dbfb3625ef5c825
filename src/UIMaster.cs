/*
 * A static access point for the UI: Awake stores the instance, and the static methods use it to
 * create cells from prefabs, forward messages to one registered receiver, and track one active
 * child menu. Every static call needs a UIMaster whose Awake has already run.
 */
using UnityEngine;

public class UIMaster : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake wins.
    /// </summary>
    static UIMaster s_instance;
    
    public Transform cellBottomPrefab;
    public Transform cellTopPrefab;
    public Transform cellBalloonPrefab;
    
    Component receiver;
    GameObject activeMenu;

    public void Awake()
    {
        s_instance = this;
    }

    public static Transform MakeUICellBottom()
    {
        return (Instantiate(s_instance.cellBottomPrefab)
            as Transform);
    }

    public static Transform MakeUICellTop()
    {
        return (Instantiate(s_instance.cellTopPrefab)
            as Transform);
    }

    public static Transform MakeUICellBalloon()
    {
        return (Instantiate(s_instance.cellBalloonPrefab)
            as Transform);
    }
    
    /// <summary>
    /// Only one receiver is kept, and each call replaces the previous one.
    /// </summary>
    public static void SetReceiver(Component receiver)
    {
        s_instance.receiver = receiver;
    }

    public static void ResetReceiver()
    {
        s_instance.receiver = null;
    }
    
    public static void NotifyMessage(string message, object sender)
    {
        // With no receiver set, or a destroyed one, the message is dropped without error.
        if (s_instance.receiver)
            s_instance.receiver
                .SendMessage(message, sender);
    }

    /// <summary>
    /// menuName must name a child of this object; otherwise Find returns null and the .gameObject
    /// access throws.
    /// </summary>
    public static void ActivateMenu(string menuName)
    {
        // 現在のメニューを消す
        if (s_instance.activeMenu)
            s_instance.activeMenu
                .SetActiveRecursively(false);

        // 指定のメニューだけ表示する
        s_instance.activeMenu =
            s_instance.transform.Find(menuName).gameObject;

        s_instance.activeMenu
            .SetActiveRecursively(true);
    }

    public static void DeactivateMenu()
    {
        if (s_instance.activeMenu) {
            s_instance.activeMenu
                .SetActiveRecursively(false);

            // Clearing the field makes a repeated call do nothing.
            s_instance.activeMenu = null;
        }
    }
}
