/*
 * PlayMaker action that shares one cooldown among the in-game item slot buttons. OnEnter links
 * every SlotItemButton under "ItemControl" to itself and gives each a 3-second maximum. Each fixed
 * update counts the shared cooldown down and enables or disables each button. Buttons call
 * PressedItemButton, which uses the item through ItemManager when ValidToUseItem passes and then
 * restarts the cooldown.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions {
	
    [ActionCategory(ActionCategory.Input)]
	[Tooltip("Control a character.")]
    public class ItemControl : FsmStateAction {
		[RequiredField]
        [CheckForComponent(typeof(ItemManager))]
        [Tooltip("Item Manager")]
        public FsmOwnerDefault itemMgrObject;

        private UserProfile userProfile;
        private ItemManager itemManager;
        /// <summary>
        /// Seconds left on the cooldown shared by all slots; 0 means items may be used.
        /// </summary>
        private float itemCoolDown;
        private float itemCoolDownLimit;
        private SlotItemButton[] itemButtons;
        private bool waitingResponse = false;

        #region Property

        public float ItemCoolDown
        {
            get { return itemCoolDown; }
            set { itemCoolDown = value; }
        }

        #endregion

        public override void Reset()
		{
            itemMgrObject = null;
            itemCoolDown = 0;
		}

        public override void OnFixedUpdate()
        {
            // Clamped at 0; for example, 0.01 left minus a 0.02 frame gives 0.
            itemCoolDown = Math.Max(itemCoolDown - Time.deltaTime, 0);
            UpdateItemButton();
        }

        private void UpdateItemButton()
        {
            List<SlotItemButton> buttonList = new List<SlotItemButton>(itemButtons);
            for (int i = 0; i < buttonList.Count; i++)
            {
                // Each button's state comes from its item quantity and the shared cooldown, and
                // every button shows the same cooldown layer.
                if (ValidToUseItem(itemButtons[i].ItemKey))
                {
                    buttonList[i].DisableButton(false);
                }
                else
                {
                    buttonList[i].DisableButton(true);
                }
                buttonList[i].UpdateCoolDownLayer(itemCoolDown);
            }
        }
        
        public override void OnEnter()
		{
            GameObject go = Fsm.GetOwnerDefaultTarget(itemMgrObject);
            itemManager = go.GetComponent<ItemManager>();
            userProfile = Manager.UserProfileManager.GetSelectedProfile();
            itemCoolDownLimit = 3;
            itemButtons = GameObject.Find("ItemControl").GetComponentsInChildren<SlotItemButton>();
            System.Array.Sort(itemButtons);
            for (int i = 0; i < itemButtons.Length; i++)
            {
                itemButtons[i].ItemControl = this;
                itemButtons[i].MaxCDTime = itemCoolDownLimit;
            }
        }

        public override void OnExit()
        {
            for (int i = 0; i < itemButtons.Length; i++)
            {
                itemButtons[i].ItemControl = null;
            }
        }

        public bool ValidToUseItem(string itemKey)
        {
            // itemKey is read through InGameItemQty's indexer, so it has to be present there.
            if (itemCoolDown <= 0 && userProfile.InGameItemQty[itemKey] > 0)
            {
                return true;
            }
            return false;
        }

        public bool PressedItemButton(string itemKey)
        {
            if (ValidToUseItem(itemKey))
            {
				// Tags the sender as "Host" in the arguments that are passed on to ItemManager.
				UseSlotItem(itemKey, Utils.Hash(
                        ItemArgsKey.EventSender, "Host"
                        ));
                return true;
            }
            return false;
        }

        public bool UseSlotItem(string itemKey)
        {
			// Overload that passes an empty argument table.
			return UseSlotItem(itemKey, new Hashtable());
        }

		public bool UseSlotItem(string itemKey, Hashtable hashTable)
		{
			// The cooldown restarts only when ItemManager reports that the item was used.
			if (itemManager.UseSlotItem(itemKey, hashTable))
			{
				itemCoolDown = itemCoolDownLimit;
				userProfile.InGameItemQty[itemKey] = Mathf.Max(0, userProfile.InGameItemQty[itemKey]--);
				return true;
			}
			return false;
		}
    }
}
