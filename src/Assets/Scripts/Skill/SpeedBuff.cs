/*
 * Multiplies the move speed of every character in the spawn list for the buffed character's side
 * by the buff value, and restores those speeds on Reset. resetSpawnList stores each character's
 * speed from before the buff. Awake fills it for the characters present then, and UpdateValue adds
 * characters that appear later. Because every update scales from the stored speed, repeated
 * updates do not compound. AddBuff also places an item effect under that side's life display.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedBuff : Buff {

	protected const string RESOURCE_EFFECT = "Prefabs/Effects/Item/ItemEffect";
	
	private Character character;
	
	private float originalSpeed;
	
	private UnitManager unitManager;
	private Dictionary<string, Character> currentSpawnList;
	/// <summary>
	/// Keyed like the spawn list. Entries are never removed, so Reset restores only characters
	/// whose key is still in the current list.
	/// </summary>
	private Dictionary<string, float> resetSpawnList;
	protected exSpriteAnimation effectAnimation;
	private ItemEffect itemEffect;
	private InGamePanel inGamePanel;
	
	override protected void Awake() {
		base.Awake();
		character = this.GetComponent<Character>();
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		inGamePanel = GameObject.Find("InGamePanel").GetComponent<InGamePanel>();
		resetSpawnList = new Dictionary<string, float>();
		// A player-owned character uses the player spawn list, and any other owner uses the enemy
		// list.
		if(character.UnitOwner == UnitOwner.Player) {
			currentSpawnList = unitManager.UnitCounter.PlayerSpawnList;
		} else {
			currentSpawnList = unitManager.UnitCounter.EnemySpawnList;
		}
		foreach(KeyValuePair<string, Character> pair in currentSpawnList) {
			// The keys come from a dictionary and are therefore unique, so Add cannot meet a
			// duplicate here.
			resetSpawnList.Add(pair.Key, pair.Value.MoveSpeed);
		}
	}
	
	public override void AddBuff (BuffData buff)
	{
		base.AddBuff (buff);
		
		try {
			GameObject effectObject = (GameObject)Instantiate (Resources.Load(RESOURCE_EFFECT ,typeof(GameObject)));
			itemEffect = effectObject.GetComponent<ItemEffect>();
			itemEffect.SetupEffect("CI_25");
			if(character.UnitOwner == UnitOwner.Player) {
				// The effect follows the owning side: it goes under the hero life display for the
				// player and under the enemy life display otherwise.
				effectObject.transform.parent = inGamePanel.HeroLife.transform;
			} else {
				effectObject.transform.parent = inGamePanel.EnemyLife.transform;
			}
			effectObject.transform.localPosition = new Vector3(260f, -120f, 1f);
			effectObject.transform.localScale = Vector3.one;
		} catch(System.Exception e) {
			// A failure leaves itemEffect unset or only partly set up, and Reset still calls
			// EndBuff on it.
			Debug.LogWarning(e.Message);
		}
	}
	
	override protected void Reset() {

		Dictionary<string, Character> currentSpawnList;
		if(character.UnitOwner == UnitOwner.Player) {
			currentSpawnList = unitManager.UnitCounter.PlayerSpawnList;
		} else {
			currentSpawnList = unitManager.UnitCounter.EnemySpawnList;
		}
		foreach(KeyValuePair<string, Character> pair in currentSpawnList) {
			// Characters that spawned after the last update have no stored speed and keep their
			// current speed.
			if(resetSpawnList.ContainsKey(pair.Key)) {
				pair.Value.MoveSpeed = resetSpawnList[pair.Key];
				Debug.Log (pair.Key + " " + pair.Value.MoveSpeed + ":" + resetSpawnList[pair.Key]);
			}
		}
		
		itemEffect.EndBuff();
		if(effectAnimation != null) {
			GameObject.Destroy(effectAnimation.gameObject);
		}
		Debug.Log ("Reset SpeedBuff " + Time.renderedFrameCount);
	}
	
	override protected void UpdateValue(float value) {
		
		Dictionary<string, Character> currentSpawnList;
		if(character.UnitOwner == UnitOwner.Player) {
			currentSpawnList = unitManager.UnitCounter.PlayerSpawnList;
		} else {
			currentSpawnList = unitManager.UnitCounter.EnemySpawnList;
		}
		foreach(KeyValuePair<string, Character> pair in currentSpawnList) {
			// A character seen for the first time has its current speed stored before it is
			// scaled.
			if(!resetSpawnList.ContainsKey(pair.Key)) {
				resetSpawnList.Add(pair.Key, pair.Value.MoveSpeed);
			}
			// For example, a stored speed of 3 with value 1.5 gives 4.5. Calling again with 1.5
			// still gives 4.5, because the stored speed is the base.
			pair.Value.MoveSpeed = resetSpawnList[pair.Key] * value;
		}
	}
}
