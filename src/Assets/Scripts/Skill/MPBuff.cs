/*
 * Replaces the GameCore MPGenerator's generation rate with the buff value while this unit is
 * player-owned, and Reset restores a tracked original rate. Awake reads the starting rate from the
 * mpGeneratorLevel definition at the generator's current level. It also subscribes to the
 * generator's rate-change event, so later changes for this unit's owner update the value that
 * Reset restores. OnDestroy removes that subscription. A buff value of 0 also starts the
 * generator's debuff effect.
 */
using UnityEngine;

public class MPBuff : Buff {

	protected const string RESOURCE_EFFECT = "Effect/Item/mind/mind_effect";
	
	private double orginialGenMPRate;
	
	private MPGenerator mpGenerator;
	
	private UISprite debuffIcon;
	
	override protected void Awake() {
		base.Awake();
		this.cc = this.GetComponent<Unit>();
		this.mpGenerator = GameObject.Find("GameCore").GetComponent<MPGenerator>();
		this.mpGenerator.genMPRateChangeEvent += HandleOriginalValueChange;
		Definition mpDefinition = Manager.GameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
		ObjectLevelDefinition levelDefinition = (ObjectLevelDefinition)mpDefinition.LevelArray[mpGenerator.CurrentMPLevel];
		// double.Parse uses the current culture and throws if genRateInSecond is not a number.
		this.orginialGenMPRate = double.Parse(levelDefinition.GetAttributeValue("genRateInSecond"));
	}
	
	public override void AddBuff(BuffData buff)
	{
		base.AddBuff (buff);
		// UpdateValue sets the rate to the value itself, so a value of 0 stops MP generation. That
		// is the case in which the debuff effect is shown.
		if(buff.value == 0 && this.cc.UnitOwner == UnitOwner.Player) {
			mpGenerator.PlayDebuffEffect(true);
		}
	}
	
	public override void AddStack(BuffData buff)
	{
		base.AddBuff (buff);
		if(buff.value == 0 && this.cc.UnitOwner == UnitOwner.Player) {
			mpGenerator.PlayDebuffEffect(true);
		}
	}
	
	override protected void Reset() {
		if(this.cc.UnitOwner == UnitOwner.Player) {
			mpGenerator.GenMPRate = this.orginialGenMPRate;
		}
		if(this.cc.UnitOwner == UnitOwner.Player) {
			mpGenerator.PlayDebuffEffect(false);
		}
		
		Debug.Log ("Reset MPBuff " + Time.realtimeSinceStartup);
	}
	
	override protected void UpdateValue(float value) {
		if(this.cc.UnitOwner == UnitOwner.Player) {
			// The value replaces the rate rather than offsetting it: a value of 0.5 sets the rate
			// to 0.5 whatever the original was.
			mpGenerator.GenMPRate = value;
		}
	}
	
	void OnDestroy() {
		// Without this, the generator would keep invoking the handler of a destroyed buff.
		this.mpGenerator.genMPRateChangeEvent -= HandleOriginalValueChange;
	}
	
	public void HandleOriginalValueChange(UnitOwner unitOwner, float genMPRate)
	{
		// Only events for this unit's owner change the rate restored on Reset.
		if(this.cc.UnitOwner == unitOwner) {
			this.orginialGenMPRate = genMPRate;
		}
	}
	
	public void PlayBuffEffect() {
		try {
			GameObject effectObject = (GameObject)Instantiate (Resources.Load(RESOURCE_EFFECT ,typeof(GameObject)));
			// The effect is parented to this object's collider at local z 1. Failures such as a
			// missing resource or collider are logged as warnings.
			effectObject.transform.parent = collider.transform;
			effectObject.transform.localPosition = new Vector3(0, 0, 1);
		} catch(System.Exception e) {
			Debug.LogWarning("MPBuff PlayBuffEffect " + e.Message);
		}		

	}
}
