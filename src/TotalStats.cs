/*
 * Keeps lifetime statistics for two modes, draw1 and draw3, each in a nested Stats record, plus a
 * separate historyPlayed counter. Awake loads each record as JSON through GameSaveData, and
 * creates and saves a fresh record when nothing is stored. SetGameStats updates the chosen mode
 * after a game, then writes that record and historyPlayed back. GetTotalStats merges both modes
 * into a new record for display. In every method that takes a mode, 1 selects draw1 and any other
 * value selects draw3.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class TotalStats : Singleton<TotalStats> 
{
    /// <summary>
    /// 单局统计
    /// </summary>
    public class Stats
    {
        public int gamePlayed;                      //完成的游戏局数
        public int gameWon;                         //胜利次数
        public int winningStreak;                   //当前胜利次数累计
        public bool lastGameResult;                 //胜利还是失败
        public int bestMoves;                       //所有赢得这些比赛的最佳移动次数
        public int bestScore;                       //分数
        public int bestTime;                        //时间
        public int cumulativeScore;                 //累计的分数
        public int historyPlayed;                   //历史总局数
        /// <summary>
        /// 构造
        /// </summary>
        public Stats()
        {
            // bestTime and historyPlayed are not set here and keep the int default 0. In every
            // best field, 0 means no record yet.
            gamePlayed = 0;
            gameWon = 0;
            winningStreak = 0;
            lastGameResult = false;
            bestMoves = 0;
            bestScore = 0;
            cumulativeScore = 0;
        }

        /// <summary>
        /// 字符串化
        /// </summary>
        /// <returns></returns>
        new public string ToString()
        {
            // Because it is declared with new, this hides object.ToString, so it runs only when
            // called through a Stats reference. The text leaves out historyPlayed.
            return "Stats_spider gamePlayed = " + gamePlayed + ",gameWon = " + gameWon + ",winningStreak = " + winningStreak + ",lastGameResult = "
                + lastGameResult + ",bestMoves = " + bestMoves + ",bestScore = " + bestScore + ",bestTime = " + bestTime + ",cumulativeScore = " + cumulativeScore;
        }

        /// <summary>
        /// 输赢百分比
        /// </summary>
        /// <returns></returns>
        public string WinPercentage()
        {
            // gameWon 0 short-circuits to "0%"; otherwise 3 of 7 prints as 42.86%.
            if(gamePlayed == 0 || gameWon == 0)
            {
                return "0%";
            }
            else
            {
                return System.Math.Round((float)gameWon / gamePlayed * 100, 2) + "%";
            }
        }

        /// <summary>
        /// 最佳时间
        /// </summary>
        /// <returns></returns>
        public string BestTime()
        {
            // bestTime 0 means no won game has set it, and a dash placeholder is shown in its
            // place.
            if(bestTime == 0)
            {
                return "--:--";
            }
            else
            {
                return Utils.FormatTime(bestTime);
            }
        }
    }

    public Stats draw1ModelStats;
    public Stats draw3ModelStats;
    /// <summary>
    /// Saved under its own key, apart from the two mode records. GetTotalStats raises it to at
    /// least the sum of both modes' gamePlayed.
    /// </summary>
    private int historyPlayed;
    private void Awake()
    {
        // An empty or missing value resets the mode and saves a new record; otherwise the stored
        // JSON is deserialized as it is.
        string draw1 = Singleton<GameSaveData>.Instance.Load("draw1ModelStats");
        if (string.IsNullOrEmpty(draw1))
        {
            ResetDraw1Data();
        }
        else
        {
            draw1ModelStats = JsonConvert.DeserializeObject<Stats>(draw1);

        }

        string draw3 = Singleton<GameSaveData>.Instance.Load("draw3ModelStats");     //单局3张的统计
        if (string.IsNullOrEmpty(draw3))
        {
            ResetDraw3Data();
        }
        else
        {
            draw3ModelStats = JsonConvert.DeserializeObject<Stats>(draw3);

        }

        string history = Singleton<GameSaveData>.Instance.Load("historyPlayed");
        if (string.IsNullOrEmpty(history))
        {
            historyPlayed = 0;
        }
        else
        {
            // int.Parse throws if the stored text is not an integer.
            historyPlayed = int.Parse(history);
        }
    }

    /// <summary>
    /// 获取总的游戏统计
    /// </summary>
    /// <returns></returns>
    public Stats GetTotalStats()
    {
        // Builds a fresh record on each call and only reads the two mode records, apart from
        // raising the historyPlayed field in memory.
        Stats s = new Stats();

        s.gamePlayed = this.draw1ModelStats.gamePlayed + this.draw3ModelStats.gamePlayed;
        // Example: modes with 5 and 7 games against a stored 10 give 12. The field keeps 12 too,
        // though nothing is saved here.
        s.historyPlayed = s.gamePlayed > historyPlayed ? s.gamePlayed : historyPlayed;
        historyPlayed = s.historyPlayed;
        s.gameWon = this.draw1ModelStats.gameWon + this.draw3ModelStats.gameWon;
        // The combined streak is the larger of the two modes' streaks, not their sum.
        s.winningStreak = draw1ModelStats.winningStreak > draw3ModelStats.winningStreak ? draw1ModelStats.winningStreak : draw3ModelStats.winningStreak;

        //最佳步数
        if (this.draw3ModelStats.bestMoves == 0 && this.draw1ModelStats.bestMoves != 0)
        {
            // Because 0 means unset, a plain minimum would pick it. The branches instead take the
            // only nonzero value or the smaller of two. For example, 0 and 90 give 90, and 85 and
            // 90 give 85.
            s.bestMoves = this.draw1ModelStats.bestMoves;
        }
        else if (this.draw3ModelStats.bestMoves != 0 && this.draw1ModelStats.bestMoves == 0)
        {
            s.bestMoves = this.draw3ModelStats.bestMoves;
        }
        else if (this.draw3ModelStats.bestMoves != 0 && this.draw1ModelStats.bestMoves != 0)
        {
            s.bestMoves = this.draw1ModelStats.bestMoves < this.draw3ModelStats.bestMoves ? this.draw1ModelStats.bestMoves :this.draw3ModelStats.bestMoves;
        }
        else
        {
            s.bestMoves = 0;
        }

        //最佳得分
        s.bestScore = this.draw1ModelStats.bestScore > this.draw3ModelStats.bestScore ? this.draw1ModelStats.bestScore : this.draw3ModelStats.bestScore;

        //最佳用时
        if (this.draw1ModelStats.bestTime == 0&& this.draw3ModelStats.bestTime != 0)
        {
            // Best time follows the same zero-as-unset rule as best moves.
            s.bestTime = this.draw3ModelStats.bestTime;
        }
        else if (this.draw1ModelStats.bestTime != 0 && this.draw3ModelStats.bestTime == 0)
        {
            s.bestTime = this.draw1ModelStats.bestTime;
        }
        else if (this.draw1ModelStats.bestTime != 0 && this.draw3ModelStats.bestTime != 0)
        {
            s.bestTime = this.draw1ModelStats.bestTime < this.draw3ModelStats.bestTime ? this.draw1ModelStats.bestTime :this.draw3ModelStats.bestTime;
        }
        else
        {
            s.bestTime = 0;
        }
        //累计得分
        s.cumulativeScore = this.draw1ModelStats.cumulativeScore + this.draw3ModelStats.cumulativeScore;

        return s;
    }

    /// <summary>
    /// 重置1张统计数据
    /// </summary>
    private void ResetDraw1Data()
    {
        // Replaces the in-memory record and at once overwrites the saved copy with the zeroed
        // JSON.
        draw1ModelStats = new Stats();
        string dataJson = JsonConvert.SerializeObject(draw1ModelStats);
        Singleton<GameSaveData>.Instance.Save("draw1ModelStats", dataJson);
    }

    /// <summary>
    /// 重置3张统计数据
    /// </summary>
    private void ResetDraw3Data()
    {
        draw3ModelStats = new Stats();
        string dataJson = JsonConvert.SerializeObject(draw3ModelStats);
        Singleton<GameSaveData>.Instance.Save("draw3ModelStats", dataJson);
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public void ResetData()
    {
        // historyPlayed is left untouched, so the lifetime game count survives a reset.
        ResetDraw1Data();
        ResetDraw3Data();
    }

    /// <summary>
    /// 获取1张统计
    /// </summary>
    /// <returns></returns>
    public Stats GetDraw1Stats()
    {
        // Returns the live record, so changes made by the caller alter what SetGameStats later
        // saves.
        return draw1ModelStats;
    }


    /// <summary>
    ///  获取3张统计
    /// </summary>
    /// <returns></returns>
    public Stats GetDraw3Stats()
    {
        return draw3ModelStats;
    }


    /// <summary>
    /// 是否是最佳得分
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="score"></param>
    /// <returns></returns>
    public bool IsNewBestScore(int mode, int score)
    {
        Stats stats;
        if (mode == 1)
            stats = draw1ModelStats;
        else
            stats = draw3ModelStats;

        // A tie is not new. With bestScore 0, any positive score is.
        return score > stats.bestScore;
    }


    /// <summary>
    /// 是否是最佳步数
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="moves"></param>
    /// <returns></returns>
    public bool IsNewBestMoves(int mode, int moves)
    {
        Stats stats;
        if (mode == 1)
            stats = draw1ModelStats;
        else
            stats = draw3ModelStats;

        // 0 means no recorded win, so any value counts as new, even 0.
        if (stats.bestMoves == 0)
        {
            return true;
        }

        return moves < stats.bestMoves;
    }


    /// <summary>
    /// 是否是最佳用时
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    public bool IsNewBestTime(int mode, int time)
    {
        Stats stats;
        if (mode == 1)
            stats = draw1ModelStats;
        else
            stats = draw3ModelStats;

        if (stats.bestTime == 0)
        {
            return true;
        }

        // As with moves, an unset best time of 0 makes any time new.
        return time < stats.bestTime;
    }



    /// <summary>
    /// 设置游戏状态
    /// </summary>
    /// <param name="mode"></param>
    /// <param name="result"></param>
    /// <param name="score"></param>
    /// <param name="moves"></param>
    /// <param name="time"></param>
    public void SetGameStats(int mode,bool result,int score,int moves,int time)
    {
        Stats stats;
        if (mode == 1)
            stats = draw1ModelStats;
        else
            stats = draw3ModelStats;

        // historyPlayed rises for every game, won or lost, and is saved at the end along with the
        // mode record.
        historyPlayed++;
        stats.gamePlayed += 1;
        if (result)
        {
            stats.gameWon += 1;
        }

        // The streak grows while wins follow wins; a first win after a loss starts it at 1 and a
        // loss clears it.
        if (result)
        {
            stats.winningStreak = stats.lastGameResult ? stats.winningStreak + 1 : 1;
        }
        else
        {
            stats.winningStreak = 0;
        }

        stats.lastGameResult = result;

        // The first game seeds the best score even if it was lost; best moves and time come from
        // won games only. Later games then have to beat them.
        if (result && stats.bestMoves == 0)
        {
            stats.bestMoves = moves;
        }

        // A win with fewer moves replaces the record, and a moves value of 0 is skipped by this
        // check.
        if (result && moves != 0 && stats.bestMoves > moves)
        {
            stats.bestMoves = moves;
        }

        if (stats.bestScore == 0)
        {
            stats.bestScore = score;
        }

        // Example: with a stored 0, a lost game scoring 120 seeds 120, and a later 150 then
        // replaces it.
        if (score > stats.bestScore)
        {
            stats.bestScore = score;
        }

        if (result && stats.bestTime == 0)
        {
            stats.bestTime = time;
        }

        if (result && time != 0 && stats.bestTime > time)
        {
            stats.bestTime = time;
        }

        // Every game's score is added to the cumulative total, lost games included.
        stats.cumulativeScore += score;

        string dataJson = JsonConvert.SerializeObject(stats);

        // Only the updated mode's record is rewritten; the other mode's saved JSON stays as it
        // was.
        if (mode == 1)
            Singleton<GameSaveData>.Instance.Save("draw1ModelStats", dataJson);
        else
            Singleton<GameSaveData>.Instance.Save("draw3ModelStats", dataJson);

        Singleton<GameSaveData>.Instance.Save<int>("historyPlayed", historyPlayed);
    }
}
