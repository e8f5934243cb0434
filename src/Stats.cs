/*
 * Tracks the current game's score, move count and play clock. The clock is the seconds banked in
 * timeElapse plus, while not paused, the span since startTime as read from Utils.GetUnixTime.
 * Pause adds that running span to timeElapse, and StartCounting opens a new span from now.
 * ToJsonString and FromJsonString carry score, moves and total seconds through the nested
 * StatsData record.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Stats : Singleton<Stats>
{
    public int score { get; private set; }
    public int moves { get; private set; }
    public string time 
    {
        get{
            // Before the first StartCounting (startTime 0), or while paused, the last formatted
            // string is returned unchanged. Reset and FromJsonString keep that string current.
            if (startTime == 0)
            {
                return lastFormatTime;
            }
            if(pause)
            {
                return lastFormatTime;
            }

            UpdateTime ();

            return lastFormatTime;
        }
    }
    public int timeElapse{ get; private set; }
    private string lastFormatTime;
    public bool pause { get; private set; }
    public string saveDataName
    {
        get { return "Stats"; }
    }
    private int startTime;

    private void Awake()
    {
        Reset();
    }

    private void Debug()
    {
        score = 608;
        moves = 349;
        startTime = Utils.GetUnixTime();
        timeElapse = 333;
    }

    private void UpdateTime()
    {
        int total = Utils.GetUnixTime();
        total = total - startTime;
        total = total + timeElapse;

        // Example: 3725 total seconds gives h 1, remainder 125, m 2 and s 5, so "01:02:05". Under
        // an hour, 125 seconds gives "02:05".
        int h = total/ 3600;
        int remainder = total % 3600;//余数
        int m = remainder / 60;
        int s = total % 60;
        if (h == 0)
        {
            lastFormatTime = string.Format("{0:D2}:{1:D2}", m, s);
        }
        else
        {
            lastFormatTime = string.Format("{0:D2}:{1:D2}:{2:D2}",h,m, s);
        }
    }

    /// <summary>
    /// The saved time includes the running clock, which keeps running.
    /// </summary>
    public string ToJsonString()
    {
        StatsData data = new StatsData();
        data.moves = moves;
        data.score = score;
        data.timeElapse = pause ? timeElapse : timeElapse + Utils.GetUnixTime() - startTime;

        return JsonConvert.SerializeObject(data);
    }

    public void FromJsonString(string data)
    {
        StatsData t = JsonConvert.DeserializeObject<StatsData>(data);


        lastFormatTime = "00:00";
        moves = t.moves;
        score = t.score;
        // Only the banked seconds are restored, and startTime and pause keep their values. The
        // shown time stays at the loaded value until StartCounting runs.
        timeElapse = t.timeElapse;


        int total = timeElapse;

        int h = total / 3600;
        int remainder = total % 3600;//余数
        int m = remainder / 60;
        int s = total % 60;
        if (h == 0)
        {
            lastFormatTime = string.Format("{0:D2}:{1:D2}", m, s);
        }
        else
        {
            lastFormatTime = string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
        }
    }

    public void AddMoves()
    {
        // The first move after a Reset or a Pause restarts the clock, so timing runs only once
        // moves are made.
        if (pause)
        {
            StartCounting();
        }

        moves += 1;
    }

    public int Move2Site()
    {
        score += 10;
        return 10;
    }

    public void MinusScore(int s)
    {
        score-=s;
        if(score<0)
        {
            score = 0;
        }
    }

    /// <summary>
    /// The return value is the nominal -10 even when clamping removes less, e.g. a score of 4
    /// simply becomes 0.
    /// </summary>
    public int MoveOutSite()
    {
        score -= 10;
        if(score<0)
        {
            score = 0;
        }
        return -10;
    }

    public int FlipCard()
    {
        score += 5;
        return 5;
    }

    public int DrawCard()
    {
        score += 5;
        return 5;
    }

    public void StartCounting()
    {
        // startTime moves to now, so the span that Pause already banked into timeElapse is not
        // counted a second time.
        startTime = Utils.GetUnixTime();
        pause = false;
    }

    public void SetWin()
    {
        // Integer division: the time bonus is 0 once timeElapse exceeds 300 and the move bonus is
        // 0 past 52 moves; a win inside the first second counts as one second.
        this.score = this.score + (300 / System.Math.Max(this.timeElapse, 1)) * 80 + (52 / this.moves) * 300;
    }

    public void Pause()
    {
        // With startTime 0, or when already paused, there is no running period to bank, so only
        // the flag changes.
        if(startTime != 0 && !pause)
        {
            timeElapse += Utils.GetUnixTime() - startTime;
            
        }

        pause = true;
    }

    public void Reset()
    {
        pause = true;
        score = 0;
        moves = 0;
        // startTime 0 marks the clock as never started; the time getter and Pause both check for
        // it.
        startTime = 0;
        timeElapse = 0;
        lastFormatTime = "00:00";
    }

    public class StatsData
    {
        public int score;
        public int moves;
        public int timeElapse;
    }
}
