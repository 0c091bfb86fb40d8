/*
 * Base for effects that keep timed buffs by id on a unit, add up their values and pass the sum to
 * a subclass through UpdateValue. Each frame, Update ages every buff and drops the expired ones
 * along with their visual effects. When none remain, it calls Reset and removes the component.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Buff : MonoBehaviour {

	protected Unit cc;
	
	/// <summary>
	/// Active buffs by id; their values add up into UpdateValue
	/// </summary>
	public Dictionary<string, BuffData> buffs = new Dictionary<string, BuffData>();
	
	public Dictionary<string, GameObject> visualEffects = new Dictionary<string, GameObject>();
	
	virtual protected void Awake() {
		cc = this.GetComponent<Unit>();
	}
	
	public virtual void AddBuff(BuffData buff) {
		// Replaces any buff with the same id and restarts its timer; an effect prefab is added
		// only if that id has none yet.
		buff.time = 0;
		buffs[buff.id] = buff;
		AddVisualEffect(buff);
		UpdateValue(CombinedValue());
	}
	
	/// <summary>
	/// Example: stacking value 2 onto an active 3 gives 5, takes the new length and restarts the
	/// time.
	/// </summary>
	public virtual void AddStack(BuffData buff) {
		BuffData current;
		if(!buffs.TryGetValue(buff.id, out current)) {
			AddBuff(buff);
			return;
		}
		current.value += buff.value;
		current.length = buff.length;
		current.time = 0;
		UpdateValue(CombinedValue());
	}
	
	public void RemoveVisualEffects(string id) {
		Destroy(visualEffects[id]);
		visualEffects.Remove(id);
	}
	
	public void ForceReset() {
		Reset();
	}
	
	protected void Update() {
		List<string> ended = new List<string>();
		foreach(BuffData buff in buffs.Values) {
			buff.time += Time.deltaTime;
			// A negative length never expires.
			if(buff.length >= 0 && buff.time >= buff.length) {
				ended.Add(buff.id);
			}
		}
		foreach(string id in ended) {
			buffs.Remove(id);
			if(visualEffects.ContainsKey(id)) {
				RemoveVisualEffects(id);
			}
		}
		if(ended.Count == 0) {
			return;
		}
		if(buffs.Count > 0) {
			UpdateValue(CombinedValue());
		} else {
			Reset();
			// Destroy(this) removes only this component, not the unit.
			Destroy(this);
		}
	}
	
	private float CombinedValue() {
		float value = 0;
		foreach(BuffData buff in buffs.Values) {
			value += buff.value;
		}
		return value;
	}
	
	private void AddVisualEffect(BuffData buff) {
		if(string.IsNullOrEmpty(buff.visualEffectName) || visualEffects.ContainsKey(buff.id)) {
			return;
		}
		GameObject prefab = BuffManager.GetVisualEffect(buff.visualEffectName);
		if(prefab == null) {
			return;
		}
		Transform anchor = string.IsNullOrEmpty(buff.visualEffectAnchor) ? null : transform.Find(buff.visualEffectAnchor);
		GameObject effect = (GameObject)Instantiate(prefab);
		effect.transform.parent = anchor != null ? anchor : transform;
		effect.transform.localPosition = prefab.transform.localPosition;
		visualEffects.Add(buff.id, effect);
	}
	
	abstract protected void Reset();
	
	abstract protected void UpdateValue(float value);
}
