/*
 * PlayMaker action that finds the Item component on the target object on entering and calls its
 * DestroyItem.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Item")]
	[Tooltip("Destory Item")]
    public class DestoryItem : FsmStateAction
    {
		[RequiredField]
        [CheckForComponent(typeof(Item))]
        [Tooltip("Item that need to destory")]
		public FsmOwnerDefault gameObject;
        public override void Reset()
        {
            gameObject = null;
        }
        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // Nothing here checks for null; the editor's CheckForComponent is what asks for an
            // Item on the target.
            Item item = go.GetComponent<Item>();
            item.DestroyItem();
        }
    }
}
