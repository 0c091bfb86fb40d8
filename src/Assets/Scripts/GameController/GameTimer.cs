/*
 * Measures elapsed play time against TimeLimit and keeps it as "m:ss:cc" text. timerTrigger starts
 * false, so Update refreshes nothing until PauseTimer first turns it on. PauseTimer and StopTimer
 * refresh the values at once. ResetTimer moves the start point but leaves FormatTime unchanged
 * until the next refresh.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour {
    #region Member

    private float startTime;
    private string formatTime;
    private bool timerTrigger;
    private float ellapsedTime;
    private float timeLimit;

    public float TimeLimit
    {
        get { return timeLimit; }
        set { timeLimit = value; }
    }

    public float EllapsedTime
    {
        get { return ellapsedTime; }
        set { ellapsedTime = value; }
    }

    #endregion

    #region  Event

    // Use this for initialization
    void Awake()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (timerTrigger)
        {
            UpdateTimer();
        }
    }

    /// <summary>
    /// Splits the seconds since startTime into minutes, seconds and hundredths. For example, 75.456
    /// s gives 1, 15 and 45, shown as "1:15:45". Minutes are unpadded and keep growing past 59.
    /// </summary>
    private void UpdateTimer()
    {
        ellapsedTime = Time.time - startTime;
        int min = ((int)(ellapsedTime)) / 60;
        int sec = ((int)(ellapsedTime)) % 60;
        int cs = ((int)(ellapsedTime * 100)) % 100;
        formatTime = min.ToString() + ":" + sec.ToString("00") + ":" + cs.ToString("00");
    }

    #endregion

    #region Action

    public string FormatTime
    {
        get
        {
            return this.formatTime;
        }
    }

    public float GetTimeBaseOnSecond()
    {
        return ellapsedTime;
    }

    public bool IsTimeUp()
    {
        // The check is strictly greater, so reaching the limit exactly is not yet time up.
        // TimeLimit is 0 until set.
        return ellapsedTime > timeLimit;
    }

    public void ResetTimer()
    {
        startTime = Time.time;
        ellapsedTime = 0;
    }

    public void PauseTimer()
    {
        timerTrigger = !timerTrigger;
        if (timerTrigger)
        {
            // resumed: the paused span is not counted
            startTime = Time.time - ellapsedTime;
        }
        UpdateTimer();
    }

    public void StopTimer()
    {
        timerTrigger = false;
        UpdateTimer();
    }

    #endregion
}
