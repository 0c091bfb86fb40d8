/*
 * Describes one wave as two parallel lists, holding one Definition and one unit level per spawned
 * army unit. A cursor walks them through HasNextArmy, CurrentArmyDef, CurrentArmyLv and
 * MoveToNextArmy.
 */
using UnityEngine ;
using System;
using System.Collections;

public class WaveDefinition
{
	/// <summary>
	/// Marks a unit whose setting string gave no level.
	/// </summary>
	private const int UNDEFINED_LV	= -10;
	private int criticalWave;	// critical wave flag
	private int waveInterval;
	private ArrayList armyList;	// 敵軍細節
	private ArrayList armyLvList;
	private int cursor;

	private bool storyWave;
	private int shotID;

	public WaveDefinition()
	{
		// -1 marks the interval as unset; LevelDefinition.MoveToNextWave replaces it on first use.
		this.waveInterval = -1;
		this.criticalWave = 0;
		this.armyList = new ArrayList();
		this.armyLvList = new ArrayList();
	}

	public int WaveInterval
	{
		get
		{
			return waveInterval;
		}
		set
		{
			waveInterval = value;
		}
	}

	public int CriticalWave
	{
		get
		{
			return criticalWave;
		}
		set
		{
			criticalWave = value;
		}
	}

	public ArrayList ArmyList
	{
		get { return armyList;}
		set { armyList = value;	}
	}

	public ArrayList ArmyLvList {
		get { return armyLvList; }
		set { armyLvList = value; }
	}

	public bool StoryWave
	{
		get { return storyWave;	}
		set { storyWave = value; }
	}

	public int ShotID
	{
		get { return shotID; }
		set { shotID=value;	}
	}

	public void AddArmy(Definition army, string armySetting)
	{
		// Example: "3,2" adds the definition three times at level 2, while "4" adds it four times
		// at UNDEFINED_LV. Both lists always grow together, so one index addresses a unit's
		// definition and its level.
		string []setting = armySetting.Split (','); // [cnt,Lv]
		int cnt = int.Parse (setting [0]); 			// unit count
		int Lv = UNDEFINED_LV; 						// set as default unit lv
		if (setting.Length > 1) {
			Lv = int.Parse (setting [1]);			// get defined unit lv
		}

		for (int i = 0; i < cnt; i++)
		{
			armyList.Add (army);
			armyLvList.Add (Lv);
		}
	}

	public bool HasNextArmy()
	{
		return cursor < armyList.Count;
	}

	public Definition CurrentArmyDef()
	{
		return (Definition) armyList[cursor];
	}

	public int CurrentArmyLv()
	{
		return (int)armyLvList [cursor];
	}

	public void MoveToNextArmy()
	{
		this.cursor++;
	}

	public void ResetIteration()
	{
		this.cursor = 0;
	}

	public int GetCursor()
	{
		return cursor;
	}

	public int ArmyCount()
	{
		return armyList.Count;
	}
}
