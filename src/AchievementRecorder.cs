/*
 * Records game results in PlayerPrefs and pushes derived progress to leaderboards and achievements
 * through a Java plugin class. Solo results are kept as a history string with one character per
 * game, and each append rescans the whole string for counts and streaks. Online and tsumiki plays
 * keep simple counters, and problem clears are stored as a per-problem string of 'C' marks.
 */
using UnityEngine;

public class AchievementRecorder : MonoBehaviour
{
  private static string	kHistoryKey	= "SoloPlayHistory";
  /// <summary>
  /// Every call passes a numeric identifier, and progress values are capped at 100 with Mathf.Min.
  /// </summary>
  private static AndroidJavaClass	openFeint	= AndroidBridge.GetPluginClass("OpenFeint");

  public static void	RecordGame()
  {
    // A game counts as the player's win when the side to move differs from Config.myColor.
    if (Config.gameMode == "Solo")
      AppendHistoryInternal(Board.current.currentSide != Config.myColor, Config.soloLevel);
  }

  public static void	AppendHistory(bool withMyWin, int level)
  {
    AppendHistoryInternal(withMyWin, level);
  }

  public static void	RecordOnlinePlay()
  {
    int count	= PlayerPrefs.GetInt("OnlinePlayCount") + 1;

    // With a factor of 10 the achievement completes at 10 plays, and with a factor of 1 it
    // completes at 100.
    openFeint.CallStatic("updateAchievement", 1279312, Mathf.Min(10.0f * count, 100f), true);
    openFeint.CallStatic("updateAchievement", 1279322, Mathf.Min( 1.0f * count, 100f), true);

    openFeint.CallStatic("submitScore", 937276, count);

    PlayerPrefs.SetInt("OnlinePlayCount", count);
  }

  public static void	RecordTsumikiPlay()
  {
    int count	= PlayerPrefs.GetInt("TsumikiPlayCount") + 1;
    openFeint.CallStatic("updateAchievement", 1279632, Mathf.Min(1.0f * count, 100f), true);
    PlayerPrefs.SetInt("TsumikiPlayCount", count);
  }

  public static void	RecordSharing(string siteName)
  {
    if (siteName == "Twitter")
      openFeint.CallStatic("unlockAchievement", 1279642);
    else
      openFeint.CallStatic("unlockAchievement", 1279652);
  }

  public static void	RecordProblemClear(int index)
  {
    int max	= ProblemCollection.Count();
    string record	= GetProblemRecordString();

    // Padding with spaces lets the Substring calls address any index below max even when fewer
    // problems were stored before; for example, an empty record with max 5 and index 2 becomes "
    // C  ".
    if (record.Length < max)
      record	= record.PadRight(max, ' ');

    string next	= record.Substring(0, index) + "C";
    next	+= record.Substring(index + 1);
    PlayerPrefs.SetString("ProblemRecord", next);

    int clears	= 0;
    foreach (char ch in next)
      if (ch == 'C') clears++;

    openFeint.CallStatic("submitScore", 905527, clears);
    // The value is the percentage of problems cleared; for example, 3 clears out of 12 gives 25.
    openFeint.CallStatic("updateAchievement", 1279622, 100f * clears / max, true);
  }

  public static string	GetProblemRecordString()
  {
    return	PlayerPrefs.GetString("ProblemRecord");
  }

  private static char	ResultToChar(bool isMyWin, int level)
  {
    char[]	winChars	= { 'A', 'B', 'C', 'D' };
    char[]	lossChars	= { 'a', 'b', 'c', 'd' };

    // Wins are stored in upper case and losses in lower case, so level must be between 0 and 3.
    return	isMyWin ? winChars[level] : lossChars[level];
  }

  /// <summary>
  /// Lower-case loss characters map to -1, so only wins add to scores and streaks.
  /// </summary>
  private static int	CharToLevel(char ch)
  {
    if (ch == 'A') return 0;
    if (ch == 'B') return 1;
    if (ch == 'C') return 2;
    if (ch == 'D') return 3;
    return	-1;
  }

  private static void	AppendHistoryInternal(bool withMyWin, int level)
  {
    string	history	= PlayerPrefs.GetString(kHistoryKey);
    history	+= ResultToChar(withMyWin, level);
    PlayerPrefs.SetString(kHistoryKey, history);

    CheckLeaderboardsAndAchievements(history);

    if (withMyWin)
      PlayerPrefs.SetInt("TutorDone", 1);
  }

  private static void	CheckLeaderboardsAndAchievements(string history)
  {
    int[]	scores	= new int[4];
    int[]	maxScores	= new int[4];

    int	current	= 0;
    char	prevChar	= '*';
    int	level	= 0;

    // current counts consecutive identical win characters, and a loss resets it to 0. For example,
    // "BBaB" gives scores[1]=3 and maxScores[1]=2.
    foreach (char ch in history.ToCharArray())
    {
      level	= CharToLevel(ch);

      if (level >= 0)
      {
        scores[level]++;

        if (ch == prevChar)
        {
          current++;
          maxScores[level]	= Mathf.Max(current, maxScores[level]);
        }
        else
          current	= 1;
      }
      else
        current	= 0;

      prevChar	= ch;
    }

    int totalPlay	= history.Length;
    openFeint.CallStatic("updateAchievement", 1227562, Mathf.Min(10.0f * totalPlay, 100f), true);
    openFeint.CallStatic("updateAchievement", 1227572, Mathf.Min( 1.0f * totalPlay, 100f), true);
    openFeint.CallStatic("updateAchievement", 1227582, Mathf.Min( 0.1f * totalPlay, 100f), true);

    // level now belongs to the newest entry, so when the latest game was a loss, only the
    // total-play achievements are updated.
    if (level < 0) return;

    int	win	= scores[0] + scores[1] + scores[2] + scores[3];
    openFeint.CallStatic("updateAchievement", 1279072, Mathf.Min(10.0f * win, 100f), true);
    openFeint.CallStatic("updateAchievement", 1279082, Mathf.Min( 1.0f * win, 100f), true);
    openFeint.CallStatic("updateAchievement", 1279092, Mathf.Min( 0.1f * win, 100f), true);

    int leader_score	= scores[level];

    // Leaderboard and achievement identifiers step by 10 per level, so level 2 uses the base
    // identifier plus 20.
    openFeint.CallStatic("submitScore", 905487 + level * 10, leader_score);

    openFeint.CallStatic("updateAchievement", 1279182 + level * 10, Mathf.Min(10.0f * leader_score, 100f), true);
    openFeint.CallStatic("updateAchievement", 1279222 + level * 10, Mathf.Min( 1.0f * leader_score, 100f), true);
    openFeint.CallStatic("updateAchievement", 1279272 + level * 10, Mathf.Min( 0.1f * leader_score, 100f), true);

    if (current > 0)
    {
      // maxScores holds the longest run anywhere in the history for this level, so the unlock is
      // re-sent after any later win at that level.
      if (maxScores[level] >= 2) openFeint.CallStatic("unlockAchievement", 1279102 + level * 10);
      if (maxScores[level] >= 3) openFeint.CallStatic("unlockAchievement", 1279142 + level * 10);
    }
  }
}
