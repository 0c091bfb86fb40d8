/*
 * Drives enemy wave spawning in PVE from the level's wave list, timed by the scene's GameTimer.
 * Start loads the level and its first wave only in PVE, and nothing spawns until StartWave sets
 * startedWave. Each Update spawns at most one army, more than a second after the previous one,
 * once the wave interval has passed since the last wave finished, then advances to the next wave
 * or marks all waves finished. Critical waves stay blocked by pendingSpwan until UnitDead sees two
 * or fewer enemies and a two-second coroutine clears it; story waves pause spawning while a drama
 * shot plays and EndStoryHandler moves past them.
 */
using UnityEngine;
using System.Collections;

public class WaveResolver : MonoBehaviour
{
    public event CriticalWaveEvent criticalWaveHandler;
    private UnitManager unitManager;
    private LevelConfiguration levelConfig;
    private GameTimer wavetimer;
    private int currentLevel;
    private float lastWaveTime;
    private float lastSpawnTime;
    /// <summary>
    /// Minimum gap in seconds between army spawns within a wave.
    /// </summary>
    private const float SPAWN_TIME_UNIT = 1f;
    private LevelDefinition levelDefinition;
    private WaveDefinition nextWave;

    private bool isFinishWave;
    /// <summary>
    /// Set when a critical wave becomes current; blocks spawning until the PendingSpwan coroutine
    /// clears it.
    /// </summary>
    private bool pendingSpwan;
    /// <summary>
    /// True while a drama shot plays; blocks both spawning and a second shot.
    /// </summary>
    private bool pendingStoryEvent;
    private bool startedWave = false;

    // properties
    public bool IsFinishWave
    {
        get { return isFinishWave; }
        set { isFinishWave = value; }
    }

    // function

    public void Start()
    {
        unitManager = GetComponent<UnitManager>();
        wavetimer = GameObject.Find("Timer").GetComponent<GameTimer>();
        levelConfig = Manager.LevelConfig;
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        currentLevel = Manager.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);
        if (profile.GameMode == GamePlayMode.PVE)
        {
            SetupWaveResolver(currentLevel);
        }
    }

    public void Update()
    {
        CheckWaveSpawn();
    }

    public void StartWave()
    {
        startedWave = true;
    }

    public void UnitDead(object sender)
    {
        if (nextWave == null)
        {
            Debug.Log("UnitDead - nextWave == null");
            return;
        }
        // Only reacts while the current wave is critical or a story wave and two or fewer enemies
        // remain.
        if (!isFinishWave && (nextWave.CriticalWave != 0 || nextWave.StoryWave) && unitManager.UnitCounter.EnemySpawnList.Count <= 2)
        {
            if (nextWave.CriticalWave != 0)
            {
                criticalWaveHandler(nextWave.CriticalWave);

                // Stopping first restarts the two-second delay instead of running two at once; the
                // string form stops only coroutines started by name.
                StopCoroutine("PendingSpwan");
                StartCoroutine("PendingSpwan");
            }
            else
            {
                Debug.Log("UnitDead - SetupStoryEvent");
                SetupStoryEvent();
            }
        }
        Debug.Log("UnitDead - 哇哈哈哈哈");
    }

    // private function

    private void CheckWaveSpawn()
    {
        // Story waves skip the interval check, e.g. with interval 10 and the last wave ending at
        // 25 s, the next wave starts once the timer passes 35 s.
        if (startedWave && (!isFinishWave) && (wavetimer.GetTimeBaseOnSecond() - lastWaveTime > nextWave.WaveInterval
            || nextWave.StoryWave))
        {
            if (pendingSpwan || pendingStoryEvent)
            {
                return;
            }

            if (nextWave.StoryWave)
            {
                SetupStoryEvent();
                return;
            }

            // With lastSpawnTime 40.0, the next army spawns once the timer passes 41.0.
            if (nextWave.HasNextArmy() && (wavetimer.GetTimeBaseOnSecond() - lastSpawnTime > SPAWN_TIME_UNIT))
            {
                Definition armyDef = nextWave.CurrentArmyDef();
                int currentArmyLv = nextWave.CurrentArmyLv();
                // The army's definition and level are read before the cursor moves, and the spawn
                // name is built afterwards from the moved cursor.
                nextWave.MoveToNextArmy();

                string spawnEnemyName = GetSpawnEnemyName(levelDefinition.GetCursor(), nextWave.GetCursor(), armyDef.Key);
                unitManager.UnitSpawn(spawnEnemyName, armyDef, unitManager.GetNextSpawnPosition(armyDef, UnitOwner.Enemy), UnitOwner.Enemy, currentArmyLv, true);
                lastSpawnTime = wavetimer.GetTimeBaseOnSecond();
            }

            // Runs in the same call as the final spawn, so lastWaveTime is the moment the wave's
            // last army appeared.
            if (!nextWave.HasNextArmy())
            {
                lastWaveTime = wavetimer.GetTimeBaseOnSecond();

                if (levelDefinition.HasNextWave())
                {
                    nextWave = levelDefinition.MoveToNextWave();
                    // A new critical wave stays blocked until UnitDead restarts the coroutine that
                    // clears this flag.
                    pendingSpwan = (nextWave.CriticalWave != 0) ? true : false;

                    if (nextWave.StoryWave)
                    {
                        Debug.Log("CheckWaveSpawn - nextWave.StoryWave : " + nextWave.ShotID);
                    }

                    Debug.Log("Last Wave Time : " + lastWaveTime);
                    Debug.Log("wave : " + levelDefinition.GetCursor() + ", Army count : " + nextWave.ArmyCount());
                }
                else
                {
                    isFinishWave = true;
                    Debug.Log("Finish all Wave, Time : " + lastWaveTime);
                }
            }
        }
    }

    IEnumerator PendingSpwan()
    {
        yield return new WaitForSeconds(2);
        pendingSpwan = false;
    }

    private void SetupWaveResolver(int level)
    {
        lastWaveTime = 0;
        levelDefinition = levelConfig.GetLevel(level);
        levelDefinition.ResetIterator();
        nextWave = levelDefinition.MoveToNextWave();
        Debug.Log("Last Wave Time : " + lastWaveTime);
    }

    private void SetupStoryEvent()
    {
        if (pendingStoryEvent)
        {
            return;
        }
        Debug.Log("SetupStoryEvent " + nextWave.ShotID);
        // Setting lastSpawnTime below makes the next spawn wait more than a second from when the
        // shot began.
        pendingStoryEvent = true;
        Manager.DramaDirector.StartShot(nextWave.ShotID, EndStoryHandler);
        lastSpawnTime = wavetimer.GetTimeBaseOnSecond();
    }

    private void EndStoryHandler()
    {
        Debug.Log("Manager.DramaDirector.EndStoryHandler -" + nextWave.ShotID);
        // Removing the handler keeps it from running again on a later cut.
        Manager.DramaDirector.RemoveOnCutHandler(EndStoryHandler);
        pendingStoryEvent = false;
        if (levelDefinition.HasNextWave())
        {
            nextWave = levelDefinition.MoveToNextWave();
            pendingSpwan = (nextWave.CriticalWave != 0) ? true : false;
        }
        else
        {
            // Only this path calls ProcessFinishAllWave; finishing in CheckWaveSpawn just sets
            // isFinishWave.
            isFinishWave = true;
            unitManager.ProcessFinishAllWave(false);
        }
    }

    private string GetSpawnEnemyName(int waveNo, int count, string unitKey)
    {
        // Wave 3, army 7 and key "Orc" give "Wave03_07_Orc".
        return "Wave" + waveNo.ToString("00") + "_" + count.ToString("00") + "_" + unitKey;
    }

    /// <summary>
    /// Writes timer, last spawn time and wave progress into ScreenDebug.screenMessage under the
    /// "WaveResolver" key, replacing the previous entry.
    /// </summary>
    public void OnGUI2()
    {
        string text = wavetimer.FormatTime + "\n";
        text += "Unit Spawn Time : " + lastSpawnTime.ToString(".00");
        text += "\nwave : " + levelDefinition.GetCursor() + ", Army count : " + nextWave.ArmyCount();

        string tag = "WaveResolver";
        if (ScreenDebug.screenMessage.ContainsKey(tag))
        {
            ScreenDebug.screenMessage[tag] = text;
        }
        else
        {
            ScreenDebug.screenMessage.Add(tag, text);
        }
    }
}
