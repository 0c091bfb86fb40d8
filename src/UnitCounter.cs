/*
 * Tracks units summoned and killed in a match for both sides, and enforces per-key summon limits
 * for the player. AddSummonCounter records each spawn by SummonName in a side's spawn list and,
 * for the player, increments a count per SummonKey. ReduceSummonCounter moves dead units into a
 * kill list and decrements that count. IsValidSpwan compares the player's per-key count with the
 * limit table built at construction, and CalculatePVPAward turns the two kill lists into a
 * non-negative score difference. Every collection has a public setter, so replacing one changes
 * the state all methods read.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitCounter
{
    /// <summary>
    /// Keys copied into restrictSummonDict with a limit of one each; null after the parameterless
    /// constructor.
    /// </summary>
    private string[] summonHeroKey;
    /// <summary>
    /// Maps a summon key to the most live player units allowed for it; a key absent here has no
    /// limit.
    /// </summary>
    private Dictionary<string, int> restrictSummonDict;
    /// <summary>
    /// Live player units per summon key; an entry is removed when it reaches zero, so a missing key
    /// means none alive.
    /// </summary>
    private Dictionary<string, int> playerSummonDict;
    private Dictionary<string, Character> playerSpawnList;
    private Dictionary<string, Character> enemySpawnList;
    private Dictionary<string, Character> playerKillList;
    private Dictionary<string, Character> enemyKillList;
    private int playerSummonCount;
    private int enemySummonCount;

    /// <summary>
    /// Leaves summonHeroKey null and restrictSummonDict empty, so IsValidSpwan accepts every key
    /// until limits are supplied through the properties.
    /// </summary>
    public UnitCounter()
    {
        restrictSummonDict = new Dictionary<string, int>();
        playerSummonDict = new Dictionary<string, int>();
        playerSpawnList = new Dictionary<string, Character>();
        enemySpawnList = new Dictionary<string, Character>();
        playerKillList = new Dictionary<string, Character>();
        enemyKillList = new Dictionary<string, Character>();
        playerSummonCount = 0;
        enemySummonCount = 0;
    }

    public UnitCounter(string[] summonHeroKey)
    {
        restrictSummonDict = new Dictionary<string, int>();
        playerSummonDict = new Dictionary<string, int>();
        playerSpawnList = new Dictionary<string, Character>();
        enemySpawnList = new Dictionary<string, Character>();
        playerKillList = new Dictionary<string, Character>();
        enemyKillList = new Dictionary<string, Character>();
        playerSummonCount = 0;
        enemySummonCount = 0;

        this.summonHeroKey = summonHeroKey;
        // Runs after the collections exist; throws if summonHeroKey is null or repeats a key
        // (including one of the three fixed keys), since Dictionary.Add rejects duplicates.
        SetupRestrictSummonDict();
    }

    public Dictionary<string, Character> EnemyKillList
    {
        get
        {
            return enemyKillList;
        }
        set
        {
            enemyKillList = value;
        }
    }

    public Dictionary<string, Character> PlayerKillList
    {
        get
        {
            return playerKillList;
        }
        set
        {
            playerKillList = value;
        }
    }

    public int EnemySummonCount
    {
        get
        {
            return enemySummonCount;
        }
        set
        {
            enemySummonCount = value;
        }
    }

    public int PlayerSummonCount
    {
        get
        {
            return playerSummonCount;
        }
        set
        {
            playerSummonCount = value;
        }
    }

    public string[] SummonHeroKey
    {
        get
        {
            return summonHeroKey;
        }
        set
        {
            summonHeroKey = value;
        }
    }

    public Dictionary<string, Character> EnemySpawnList
    {
        get
        {
            return enemySpawnList;
        }
        set
        {
            enemySpawnList = value;
        }
    }

    public Dictionary<string, Character> PlayerSpawnList
    {
        get
        {
            return playerSpawnList;
        }
        set
        {
            playerSpawnList = value;
        }
    }


    public Dictionary<string, int> PlayerSummonDict
    {
        get
        {
            return playerSummonDict;
        }
        set
        {
            playerSummonDict = value;
        }
    }

    public Dictionary<string, int> RestictSummonDict
    {
        get
        {
            return restrictSummonDict;
        }
        set
        {
            restrictSummonDict = value;
        }
    }

    /// <summary>
    /// Every listed key and the three fixed keys get a limit of one.
    /// </summary>
    private void SetupRestrictSummonDict()
    {
        foreach(var key in summonHeroKey)
        {
            restrictSummonDict.Add(key, 1);
        }

        restrictSummonDict.Add("G07", 1);
        restrictSummonDict.Add("G08", 1);
        restrictSummonDict.Add("G09", 1);
    }

    /// <summary>
    /// A key passes when it has no limit or the player has none alive; with a limit of 1 and one
    /// live unit, 1 &lt;= 1 makes the spawn invalid. Only the player's counts are consulted, so
    /// enemy summons are never refused here.
    /// </summary>
    public bool IsValidSpwan(string summonKey)
    {
        bool bValidSpawn = true;

        if(restrictSummonDict.ContainsKey(summonKey))
        {
            if(playerSummonDict.ContainsKey(summonKey))
            {
                if (restrictSummonDict[summonKey] <= playerSummonDict[summonKey])
                {
                    bValidSpawn = false;
                }
            }
        }

        return bValidSpawn;
    }

    /// <summary>
    /// SummonName keys the spawn list, so adding a second live unit with the same name throws;
    /// SummonKey groups units for the limit check. Enemy spawns touch only the enemy list and
    /// count. The two summon totals only grow; ReduceSummonCounter leaves them unchanged.
    /// </summary>
    public bool AddSummonCounter(Character character)
    {
        if(character.UnitOwner == UnitOwner.Player)
        {
            playerSpawnList.Add(character.SummonName, character);

            if (playerSummonDict.ContainsKey(character.SummonKey))
            {
                playerSummonDict[character.SummonKey]++;
            }
            else
            {
                playerSummonDict.Add(character.SummonKey, 1);
            }

            playerSummonCount++;
        }
        else
        {
            enemySpawnList.Add(character.SummonName, character);

            enemySummonCount++;
        }

        return true;
    }

    /// <summary>
    /// A player-owned unit's death is recorded in enemyKillList and an enemy-owned one in
    /// playerKillList; either Add throws if that name was already recorded. The per-key count drops
    /// only for player units still in the spawn list, which frees the slot IsValidSpwan checks.
    /// </summary>
    public bool ReduceSummonCounter(Character character)
    {
        if(character.UnitOwner == UnitOwner.Player)
        {
            enemyKillList.Add(character.SummonName, character);

            if(playerSpawnList.ContainsKey(character.SummonName))
            {
                playerSpawnList.Remove(character.SummonName);

                if(playerSummonDict.ContainsKey(character.SummonKey))
                {
                    playerSummonDict[character.SummonKey]--;

                    if(playerSummonDict[character.SummonKey] == 0)
                    {
                        playerSummonDict.Remove(character.SummonKey);
                    }
                }
                else
                {
                    // Reached when the unit was in the spawn list but its key had no count.
                    Assertion.Assert(false, "Dead Unit " + character.SummonName + " cant find in Summon Dict");
                }
            }
        }
        else
        {
            playerKillList.Add(character.SummonName, character);

            if (enemySpawnList.ContainsKey(character.SummonName))
            {
                enemySpawnList.Remove(character.SummonName);
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the owner's side kills minus the other side's, floored at zero: with 5 entries in
    /// playerKillList and 3 in enemyKillList, Player gets 2 and any other owner gets 0.
    /// </summary>
    public int CalculatePVPAward(UnitOwner unitOwner)
    {
        List<int> killNumberList = new List<int>();

        int killNumber = 0;
        // The loop yields the same value as Count.
        foreach(var kill in playerKillList)
        {
            killNumber++;
        }
        killNumberList.Add(killNumber);


        killNumber = 0;
        foreach(var kill in enemyKillList)
        {
            killNumber++;
        }
        killNumberList.Add(killNumber);

        if(unitOwner == UnitOwner.Player)
        {
            return System.Math.Max(0, (killNumberList[0] - killNumberList[1]));
        }

        return System.Math.Max(0, (killNumberList[1] - killNumberList[0]));
    }
}
