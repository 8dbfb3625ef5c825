/*
 * Runs an online match through HTTP form posts to Config.serverURL. Start picks a random UID,
 * polls "match" and "getmatch" until an opponent UID arrives, derives this side's colour from the
 * two UIDs, starts the game on OnlineGameMaster and launches the background sender. Moves travel
 * as slash-separated strings: UpdateMove sets the outgoing one, SendMoveCoroutine posts it,
 * WaitForMove polls "getmove" for a new opponent string, and GetPieceMove/GetBlockPosition parse
 * it. The shared error field gates everything: once it is non-empty the network loops stall and
 * Start aborts to the main menu.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class OnlineStateMachine : MonoBehaviour
{
    private string error;
    private string myUID;
    private string myMove;
    private string hisUID;
    private string hisMove;

    public virtual void UpdateMove(Coord piece, Coord block) {
        // The random prefix makes every move string distinct, so two moves with the same
        // coordinates still differ from the last one received, which WaitForMove relies on.
        // Example: piece (2,3) and block (4,5) give "N/2/3/4/5/", which splits into N, 2, 3, 4, 5
        // and a trailing empty entry.
        myMove = "" + Random.Range(0, int.MaxValue) + "/" + piece.x + "/" + piece.y + "/" + block.x + "/" + block.y + "/";
    }

    public virtual Coord GetPieceMove() {
        // hisMove must already be set by WaitForMove; index 0 is the random prefix, so the piece
        // is at indexes 1 and 2.
        string[] buf = hisMove.Split('/');
        return new Coord(int.Parse(buf[1]), int.Parse(buf[2]));
    }

    public virtual Coord GetBlockPosition() {
        string[] buf = hisMove.Split('/');
        return new Coord(int.Parse(buf[3]), int.Parse(buf[4]));
    }

    public virtual Coroutine WaitForMove() {
        return StartCoroutine(WaitForMoveCoroutine());
    }

    private IEnumerator WaitForMoveCoroutine() {
        WWWForm form = new WWWForm();
        form.AddField("uid", hisUID);

        for(;;) {
            while (!string.IsNullOrEmpty(error)) yield return null;
            // The request is created before the wait, so the delay both throttles polling and
            // overlaps the request.
            WWW www = new WWW(Config.serverURL + "getmove", form);
            yield return new WaitForSeconds(Config.networkDefaultInterval);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) {
                Debug.Log(www.error);
                continue;
            }
            // Setting error makes the next pass stall at the check above.
            if (www.text == "invalid") {
                error = "disconnected";
                continue;
            }
            // An empty reply, "none" or a repeat of the last move means no new move yet, so
            // polling continues.
            if (www.text == null ||
                www.text == "" ||
                www.text == "none" ||
                www.text == hisMove) continue;       
            hisMove = www.text;
            break;
        }

        Debug.Log("Receive: " + hisMove);
    }

    private WWW SendQuit() {
        WWWForm form = new WWWForm();
        form.AddField("uid", myUID);
        return new WWW(Config.serverURL + "quit", form);
    }

    public virtual void ResignOnlineGame() {
        error = "resign";
    }

    private IEnumerator SendMoveCoroutine() {
        // Starting from the current move means the first post happens once the interval passes or
        // UpdateMove changes myMove.
        string sentMove = myMove;

        for (;;) {
            float waitUntil = Time.time + Config.networkUpdateInterval;
            while (myMove == sentMove && Time.time < waitUntil) yield return null;

            // Sampled before sending, so the final move is posted before the quit request.
            bool endFlag = GetComponent<OnlineGameMaster>().isOver;
            WWWForm form = new WWWForm();
            form.AddField("uid", myUID);
            form.AddField("data", string.IsNullOrEmpty(myMove) ? "none" : myMove);
            sentMove = myMove;

            for (;;) {
                while (!string.IsNullOrEmpty(error)) yield return null;
                WWW www = new WWW(Config.serverURL + "move", form);
                yield return www;
                if (!string.IsNullOrEmpty(www.error)) {
                    Debug.Log(www.error);
                    // Transport errors retry the same form after a delay; an "invalid" reply parks
                    // on the error check.
                    yield return new WaitForSeconds(Config.networkDefaultInterval);
                    continue;
                }
                if (www.text == "invalid") {
                    error = "disconnected";
                    continue;
                }
                break;
            }
            Debug.Log("Sent: " + sentMove);
            // After the last post of a finished game, "quit" is sent and the sender ends.
            if (endFlag) {
                yield return SendQuit();
                break;
            }
        }
    }

    public virtual IEnumerator Start() {
        BGMPlayer.DownVolume();

        // The UID must stay numeric because it is parsed again to choose colours.
        myUID = "" + Random.Range(0, int.MaxValue);
        Coroutine matching = WaitForMatch();
        // Matching runs during this delay; the progress dialog only appears afterwards.
        yield return new WaitForSeconds(1.2f);

        CommonDialog.LaunchProgress("Connecting to the server...", "Cancel");

        yield return matching;
        CommonDialog.Dismiss();
        // AbortCoroutine never finishes, so this wait never returns and the game does not start.
        if (!string.IsNullOrEmpty(error)) yield return Abort();
        // The larger UID plays White, so both clients reach complementary colours from the same
        // pair.
        Config.myColor = int.Parse(myUID) > int.Parse(hisUID) ? Side.White : Side.Black;
        GetComponent<OnlineGameMaster>().StartCoroutine_Auto(GetComponent<OnlineGameMaster>().StartGame());

        BGMPlayer.UpVolume();
        StartCoroutine(SendMoveCoroutine());

        while (string.IsNullOrEmpty(error)) yield return null;
        Abort();
    }

    public virtual Coroutine WaitForMatch() {
        return StartCoroutine(WaitForMatchCoroutine());
    }

    private IEnumerator WaitForMatchCoroutine() {
        Debug.Log("Start matching (UID:" + myUID + ")");
        WWWForm form = new WWWForm();
        form.AddField("uid", myUID);
        // Backdating by two intervals makes the first pass post "match" immediately.
        float lastUpdate = Time.time - Config.networkUpdateInterval * 2;
        while (string.IsNullOrEmpty(error)) {
            // lastUpdate advances only on success, so a failed "match" post is retried on the next
            // pass.
            if (Time.time - lastUpdate >= Config.networkUpdateInterval) {
                WWW www = new WWW(Config.serverURL + "match", form);
                yield return www;
                if ( string.IsNullOrEmpty(www.error) )
                    lastUpdate = Time.time;
                else
                    Debug.Log(www.error);
            }
            // Leaving before the next request lets Start dismiss the dialog without another
            // network wait.
            if (!string.IsNullOrEmpty(error)) break; // Required to unfreeze the dialog.

            WWW matchWWW = new WWW(Config.serverURL + "getmatch", form);
            yield return new WaitForSeconds(Config.networkDefaultInterval);
            yield return matchWWW;
            if (!string.IsNullOrEmpty(matchWWW.error))
                Debug.Log(matchWWW.error);
            else if (matchWWW.text == "invalid")
                error = "disconnected";
            else if (matchWWW.text != "none") {
                hisUID = matchWWW.text;
                Debug.Log("His UID: " + hisUID);
                break;
            }

            // Closing the progress dialog through Cancel counts as a resign and ends matching.
            if (!CommonDialog.IsActive()) error = "resign";
        }
    }

    private Coroutine Abort() {
        return StartCoroutine(AbortCoroutine());
    }

    private IEnumerator AbortCoroutine() {
        Clock.Pause();
        // The quit request is started before the alert so it proceeds while the player reads the
        // message.
        WWW www = SendQuit();
        if (error == "disconnected") {
            yield return StartCoroutine(CommonDialog.LaunchAlertAndWait(
                StringTable.disconnected,
                StringTable.disconnectMessage,
                StringTable.ok,
                null
            ));
        }
        yield return www;
        Transition.CloseAndLoadLevel(Config.mainMenuLevelName);
        // Never completes, so anything yielding on this coroutine stays suspended while the level
        // loads.
        for(;;) yield return null;
    }
}
