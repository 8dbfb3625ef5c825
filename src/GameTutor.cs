/*
 * Shows picture hints during a board match. The start coroutine polls the board every ten frames.
 * On the player's first and second turns it holds a hint until the piece moves or the turn passes.
 * After that it shows one-off hints as the piece level sum or the highest cell level grows. A
 * final hint, shown after the opponent piece reaches level 2, ends the coroutine. ShowMessage sets
 * the texture and show flag; Update fades the hint and clears the texture once hidden, which
 * HideAndWaitMessage waits for.
 */
using UnityEngine;
using System.Collections;

public class GameTutor : MonoBehaviour {
	public Texture2D[] jpTextures;
	public Texture2D[] enTextures;

	private Texture2D currentTexture;
	private Rect rect;
	private float alpha;
	private bool show;
	
	private void ShowMessage (int index) {
		if (Config.language == "Japanese") currentTexture = jpTextures[index];
		else currentTexture = enTextures[index];

		var w = Screen.width;
		var ratio = 1.0f / currentTexture.width * currentTexture.height;
		// Full width, height w·ratio, centred on 0.1125w; e.g. w=800 and a 1024×256 texture give
		// ratio 0.25, y=-10, height 200.
		rect = new Rect(0, w * (0.1125f - 0.5f * ratio), w, w * ratio);
		show = true;
	}
	
	private Coroutine HideAndWaitMessage (float delay) {
		return StartCoroutine(coHideAndWaitMessage(delay));
	}
	
	private IEnumerator coHideAndWaitMessage (float delay) {
		if (delay > 0) yield return new WaitForSeconds(delay);
		show = false;
		while (currentTexture) yield return null;
	}
	
	private bool IsMyTurn () {
		return Board.current.currentSide == Config.myColor;
	}
	
	private bool IsFirstTurn () {
		return Board.current.currentTurn == 0;
	}

	private bool IsSecondTurn () {
		return Board.current.currentTurn == 1;
	}

	private int GetOpponentPieceLevel () {
		// Flipping the low bit of myColor gives the opponent's side.
		return Board.current.GetCell(Board.current.GetPiece(Config.myColor ^ 1));
	}

	private int GetPieceLevelSum () {
		return Board.current.GetCell(Board.current.currentPiece) + Board.current.GetCell(Board.current.oppositePiece);
	}
	
	private int GetMaxBlockLevel () {
		var res = 0;
		// Scans the 6×6 grid for the highest cell level.
		for (var y = 0; y < Board.kSize; ++y) {
			for (var x = 0; x < Board.kSize; ++x) {
				var lv = Board.current.GetCellUnsafe(new Coord(x, y));
				res = Mathf.Max(lv, res);
			}
		}
		return res;
	}

	public IEnumerator Start () {
		yield return new WaitForSeconds(1.0f);

		var pieceLevelSum = 0;
		// Starts at 1, so the max-level hint first appears when any cell exceeds level 1.
		var maxBlockLevel = 1;
		
		while (true) {
			if (IsMyTurn()) {
				if (IsFirstTurn()) {
					ShowMessage(0); // サイコロの使い方を書く
					var co = Board.current.currentPiece;
					while (co == Board.current.currentPiece) yield return null;
					yield return HideAndWaitMessage(0);

					ShowMessage(1); // マスを動かす方法を説明する
					while (IsMyTurn()) yield return null;
					yield return HideAndWaitMessage(0);
				} else if (IsSecondTurn()) {
					ShowMessage(2); // 上の数字が出る
					while (IsMyTurn()) yield return null;
					yield return HideAndWaitMessage(0);
				}
			}
				
			if (pieceLevelSum < GetPieceLevelSum()) {
				// Each counter rises by one per hint, so a jump of two shows the hint on two
				// passes.
				pieceLevelSum += 1;
				ShowMessage(3); // +1のタイミングで
				yield return HideAndWaitMessage(4);
			} else if (maxBlockLevel < GetMaxBlockLevel()) {
				maxBlockLevel += 1;
				ShowMessage(4); // MAX LEVELのタイミングで
				yield return HideAndWaitMessage(4);
			} else if (GetOpponentPieceLevel() == 2) {
				while (true) {
					// 相手のターン、もう一度相手のターン
					while (IsMyTurn()) yield return null;
					while (!IsMyTurn()) yield return null;
					
					// Each round waits through an opponent turn and back; the 50% chance to stop
					// gives the last hint after two rounds on average.
					if (Random.value < 0.5f) break;
				}
				ShowMessage(5); // それでも相手は逃げたりするー
				yield return HideAndWaitMessage(4);
				break;
			}
			
			for (var i = 0; i < 10; ++i) yield return null;
		}
	}
	
	public void Update () {
		if (!currentTexture) return;
			
		// While the clock is paused the hint fades out even though show stays true. It fades in at
		// 6/s (about 0.17 s) and out at 3/s.
		if (show && !Clock.IsPaused()) alpha = Mathf.Min(alpha + Time.deltaTime * 6, 1.0f);
		else {
			alpha = Mathf.Max(alpha - Time.deltaTime * 3, 0.0f);
			if (!show && alpha == 0) currentTexture = null;
		}
	}
	
	public void OnGUI () {
		if (!currentTexture) return;
		
		GUI.color = new Color(1, 1, 1, alpha);
		GUI.DrawTexture(rect, currentTexture);
	}

}
