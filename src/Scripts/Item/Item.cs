/*
 * Base behaviour for pickable items driven by a PlayMaker state machine. When a hero's collider
 * enters or stays in the item's trigger, TriggerEffect(Collider) runs; by default it freezes the
 * rigidbody, disables the collider and sends Item/HERO_PICKED to the state machine. Subclasses
 * override that method for pickup and TriggerEffect(GameEventType, Hashtable) for effects fired by
 * game events, returning whether an effect applied. DestroyItem fades the skeleton alpha while
 * floating the item up, then destroys it through an iTween callback.
 */
using UnityEngine;
using System.Collections;
using System;



[RequireComponent(typeof(SkeletonComponent))]
public abstract class Item : MonoBehaviour
{
	#region Item Event Handling
	/// <summary>
	/// Raised by AddToUserProfile with this item; nothing happens when no handler is attached.
	/// </summary>
	public event ItemPickHandler itemPickEvent;
	#endregion

	#region define constant 
	protected const string RESOURCE_MP_EFFECT = "Prefabs/Effects/Energy";
	protected const string RESOURCE_HEALING = "Prefabs/Effects/Healing";
	protected const string RESOURCE_HEALING_CAST = "Effect/Item/healing/healing_casting";
	#endregion
	
	#region define member
	protected PlayMakerFSM fsm;
	/// <summary>
	/// Numeric effect strength; LuckyPotion overwrites it from its definition before use.
	/// </summary>
	public float affectedValue=1;
	
	protected SkeletonComponent sprite;
	protected exSprite getItemSprite;
	protected exSpriteFont font;

	private bool autoCollect = false;
	/// <summary>
	/// Lowest y the item may rest at; Update clamps the position to it.
	/// </summary>
	float floorHeight = 0.11f;
	public float FloorHeight {
		get {
			return floorHeight;
		}
		set {
			floorHeight = value;
		}
	}

	protected Definition itemDef;
	public Definition ItemDef {
		get {
			return itemDef;
		}
		set {
			itemDef = value;
		}
	}
	
	public GameObject getItemEffectPref;
	protected GameObject getItemEffect;
	
	public GameObject itemGlowEffect;
	
	#endregion

	MeshRenderer[] meshRenders;

	#region unity common
	/// <summary>
	/// Subclasses that override Awake call this first, so fsm, sprite and font are set before their
	/// own code and later pickups use them.
	/// </summary>
	protected virtual void Awake(){
		
		fsm = GetComponentInChildren<PlayMakerFSM>();
		sprite = GetComponent<SkeletonComponent>();
		font = gameObject.GetComponentInChildren<exSpriteFont>();
        meshRenders = gameObject.GetComponentsInChildren<MeshRenderer>();
	}

	public virtual void OnTriggerEnter(Collider otherCollider){

		if(IsPickedByHero(otherCollider)){
			TriggerEffect(otherCollider);
		}
	}
	
	/// <summary>
	/// The base TriggerEffect disables the collider, which ends further enter and stay callbacks
	/// after the first pickup.
	/// </summary>
	public virtual void OnTriggerStay(Collider otherCollider){

		if(IsPickedByHero(otherCollider)){
			TriggerEffect(otherCollider);
		}
	}
	#endregion

	#region Public
	public void SetAppearTime(float appearTime){
		
		// Looks up the state machine here in case Awake has not yet set fsm.
		if(fsm == null) fsm = GetComponentInChildren<PlayMakerFSM>();
		fsm.FsmVariables.GetFsmFloat("appearDuration").Value= appearTime;
		
	}
	
	public void SentAutoCollect(Hero hero, bool autoCollect){
		TriggerEffect(hero.collider);
		// The effect runs first, then the state machine's autoCollect flag is set.
		fsm.FsmVariables.GetFsmBool("autoCollect").Value = autoCollect;
	}	
	#endregion

	#region private
	public void Update(){
		// Keeps a falling item above floorHeight: at y 0.05 with a floor of 0.11 it is moved back
		// to 0.11 and its rigidbody is put to sleep.
		if(rigidbody!=null) {
			if(transform.position.y<floorHeight){
				Vector3 currentPos = transform.position;
				currentPos.y = floorHeight;
				transform.position = currentPos;
				rigidbody.Sleep();
			}
		}
	}
	
	bool IsPickedByHero(Collider collider)
	{
		// Expects the touching collider to have an attached rigidbody; the Hero is looked up on
		// that body's object.
		Hero hero = collider.attachedRigidbody.GetComponent<Hero>();

		if(hero!=null) {
			// A Hero component alone is not enough; the unit must also report UnitType.Hero.
			return hero.UnitType==UnitType.Hero;
		}
		else{
			return false;
		}
	}
	
	
	public void DestroyItem()
	{
		// if the item has an attached rigidbody, unset gravity, and
		//  freeze it.
		if(rigidbody != null) {
			rigidbody.useGravity = false;
			rigidbody.Sleep();
		}

		// The fade and the upward move both last one second, so the item is fully transparent when
		// DestroySelf runs.
		FadeOut();
		
		// move the item up by 0.5 units over 1 second, then invoke the
		//  DestroySelf method.
		iTween.MoveAdd(gameObject, iTween.Hash("y", 0.5,
		                                       "time", 1.0f, 
		                                       "LoopType", iTween.LoopType.none,
		                                       "easetype", iTween.EaseType.linear,
		                                       "oncomplete", "DestroySelf"));
	}
	
	public void FadeOut()
	{
		// iTween calls SetSpriteAlpha every frame with a value that falls linearly from 1 to 0
		// over one second.
		iTween.ValueTo(gameObject, iTween.Hash ("from", 1, "to",0,"time", 1.0f,"easetype",iTween.EaseType.linear, "onupdate", "SetSpriteAlpha"));
	}

    private void SetSpriteAlpha(float value)
	{
		// Items without a skeleton sprite skip the fade.
		if(sprite !=null)
			sprite.skeleton.A = value;
		
	}	

	public virtual void PlaySfx(){
	}

	protected virtual void PlayGetItemEffect(){
		
		
	}

	/// <summary>
	/// Spawns the effect prefab at the world centre of the collider's box on x and y, keeps the z
	/// of the parent of the hero's rigidbody, and parents the effect to the collider so it follows.
	/// Any exception, such as a missing resource or a collider that is not a box, is logged with
	/// the path instead of propagating.
	/// </summary>
	public void PlaySpecifictHealEffect(string resourcePath, Collider collider){
		
		try{
			GameObject go;
			go = (GameObject)Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
			
			Vector3 heroPos = collider.attachedRigidbody.transform.parent.position;
			
			BoxCollider box = (BoxCollider)collider;
			Transform t = box.transform;
			Vector2 center = t.TransformPoint(box.center);		
			
			heroPos.x = center.x;
			heroPos.y = center.y;
			
			go.transform.position = heroPos;
			
			
			
			go.transform.parent = collider.transform;
		}catch(Exception e){
			Debug.LogWarning(e.Message+"\n" +resourcePath);
		}
		
		
	}
	
	protected void DestroySelf()
	{
		Destroy(gameObject);
	}

	protected void SentDestoryEvent(){
		
		// if the item has an attached rigidbody, unset gravity, and
		//  freeze it.
		if(rigidbody != null) {
			rigidbody.useGravity = false;
			rigidbody.Sleep();
		}
		
		// Disabling the collider before the state machine event stops further trigger callbacks
		// during the pickup sequence.
		collider.enabled = false;
		fsm.SendEvent("Item/HERO_PICKED");
		
	}
	#endregion
	
	#region virtual
	public virtual void TriggerEffect(Collider collider){
		
		Debug.Log(name+" add to item inventory");
		
		SentDestoryEvent();
		
	}
	
	/// <summary>
	/// By default no event effect applies, and false tells the caller so.
	/// </summary>
	public virtual bool TriggerEffect(GameEventType eventType, Hashtable args){
		Debug.Log(name + " have not trigger any effect");
		return false;
	}
	
	
	/// <summary>
	/// If the hero already has this buff type, the data stacks onto it; otherwise a new component
	/// is added and the data becomes its first buff.
	/// </summary>
	protected void AddBuff<TBuff>(Hero hero, BuffData buffData) where TBuff: Buff
	{
		TBuff buff=hero.GetComponent<TBuff>();
		
		if(buff==null ){
			hero.gameObject.AddComponent<TBuff>().AddBuff(buffData);
		}else{
			buff.AddStack(buffData);
		}
		
		
	}

	public virtual void AddToUserProfile(int qty){
		
		if(itemPickEvent != null)
		{
			itemPickEvent(this);
		}
	}
	#endregion
	
	/// <summary>
	/// This name is not a Unity message, so the button is drawn only when the method is called
	/// directly; pressing it turns the item into a gravity body thrown up and to the left.
	/// </summary>
	public void OnGUI2(){
		if(GUI.Button(new Rect(10, 280, 140, 90), "up"))
		{
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			rigidbody.WakeUp();
			rigidbody.velocity = new Vector3(-200, 200, 0);
		}
	}
}
