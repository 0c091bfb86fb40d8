/*
 * Holds one level's wave script plus its setting, item, enemy-display and background dictionaries.
 * It walks the waves with a cursor: HasNextWave guards MoveToNextWave, which returns the wave at
 * the cursor and then advances it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelDefinition
{
	private const string KEY_WAVE_TIME_INTERVAL = "waveTimeInterval";

	private int level;
	private IList waveList; // 敵人劇本
	private int waveCursor;
	private Dictionary<string, string> levelSetting; // 關卡設定
	private Dictionary<string, string> limitedItem; // 限制道具
	/// <summary>
	/// Unlike the other dictionaries, awardItem is not created by the constructor and stays null
	/// until AwardItem is assigned.
	/// </summary>
	private Dictionary<string, string> awardItem; // 獎勵
	private Dictionary<string, string> displayEnemy;
	private Dictionary<string, string> stageBackgrounds;

	public LevelDefinition()
	{
		levelSetting = new Dictionary<string, string>();
		limitedItem = new Dictionary<string, string>();
		displayEnemy = new Dictionary<string, string>();
		stageBackgrounds = new Dictionary<string, string>();
		waveList = new ArrayList();
		ResetIterator();
	}

	public int Level
	{
		get { return level;}
		set { level = value;}
	}

	public IList WaveList
	{
		get { return waveList;}
		set { waveList=value;}
	}

	public Dictionary<string, string> LevelSetting
	{
		get { return levelSetting;}
		set { levelSetting=value;}
	}

	public Dictionary<string, string> LimitedItem
	{
		get { return limitedItem;}
		set { limitedItem = value;}
	}

	public Dictionary<string, string> AwardItem
	{
		get { return awardItem;}
		set { awardItem = value;}
	}

	public Dictionary<string, string> DisplayEnemy
	{
		get { return displayEnemy;}
		set { displayEnemy = value;}
	}

	public Dictionary<string, string> StageBackgrounds
	{
		get { return stageBackgrounds;}
		set { stageBackgrounds=value;}
	}

	public void AddWave(WaveDefinition wave)
	{
		waveList.Add(wave);
	}

	public void AddWaveList(ArrayList waveList)
	{
		for (int i = 0; i < waveList.Count; i++)
		{
			AddWave((WaveDefinition) waveList[i]);
		}
	}

	public bool HasNextWave()
	{
		return waveCursor < waveList.Count;
	}

	public WaveDefinition MoveToNextWave()
	{
		Debug.Log("LevelDefinition - MoveToNextWave : " + waveCursor);
		WaveDefinition wave = (WaveDefinition) waveList[this.waveCursor];
		// Rewinds the wave's own army cursor so the wave starts again from its first unit.
		wave.ResetIteration();
		// check wave interval
		if (wave.WaveInterval == -1) {
			// A wave still at -1 gets 0 if it is the first wave, and otherwise the level's
			// waveTimeInterval setting, which must exist or the dictionary indexer throws
			// KeyNotFoundException. The value is stored on the wave, so replays keep it.
			wave.WaveInterval = waveCursor != 0 ? int.Parse (levelSetting [KEY_WAVE_TIME_INTERVAL]) : 0; // set default interval
		}

		waveCursor++;
		return wave;
	}

	public WaveDefinition GetCurrentWave()
	{
		// After MoveToNextWave the cursor already points past the returned wave, so this gives the
		// following wave, not the one just returned.
		return (WaveDefinition) waveList[this.waveCursor];
	}

	public int GetCursor()
	{
		return waveCursor;
	}

	public void ResetIterator()
	{
		waveCursor = 0;
	}
}
