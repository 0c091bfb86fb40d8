/*
 * FSM action that mirrors a character's unit transform on every update to match its MoveDirection.
 * Player-owned units and all other units use opposite flip conventions. OnEnter caches the
 * character, its unit transform and that transform's child named "Colliders". OnUpdate applies the
 * flip, and OnExit can restore a fixed facing when resetOnExit is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory (ActionCategory.GameLogic)]
    [Tooltip ("Check if a character need move and send an event.")]
    public class RefreshCharacterDirection : FsmStateAction
    {
	    #region Fields

        [RequiredField]
        [CheckForComponent (typeof(Character))]
        [Tooltip ("Character to check.")]
        public FsmOwnerDefault gameObject;

        [Tooltip ("Reset on exit?")]
        public bool resetOnExit;

        /// <summary>
        /// Cached in OnEnter; OnUpdate does nothing while either this or transform is null.
        /// </summary>
        private Character character;
        private Transform  transform;

        private Transform colliderTransform;

	    #endregion

        public override void Reset() {
            gameObject   = null;
            resetOnExit  = false;
            character    = null;
            transform    = null;
            colliderTransform = null;
        }

        public override void OnEnter() {
            var go = Fsm.GetOwnerDefaultTarget (gameObject);
            character = go.GetComponent<Character> ();
            transform = character.UnitTransform;
            colliderTransform = transform.Find ("Colliders");
        }

        public override void OnUpdate() {
            if (character != null && transform != null) {
                RefreshDirection();
            }
        }

        public void RefreshDirection() {
            // Player units are flipped to x scale -1 when moving right, and other units when
            // moving left; every other case uses scale one. Example: an enemy moving left gets
            // (-1, 1, 1).
            switch (character.MoveDirection) {
            case Character.Direction.Left:
                if (character.UnitOwner != UnitOwner.Player) {
                    transform.localScale = new Vector3 (-1, 1, 1);
                } else {
                    transform.localScale = Vector3.one;
                }
                break;
            case Character.Direction.Right:
                if (character.UnitOwner == UnitOwner.Player) {
                    transform.localScale = new Vector3 (-1, 1, 1);
                } else {
                    transform.localScale = Vector3.one;
                }
                break;

            case Character.Direction.None:
                transform.localScale = Vector3.one;
                break;
            }

            // Refresh shadow.
            transform.position = transform.position;
        }

        /// <summary>
        /// Restores a default facing by flipping only when the sign is wrong. Player units end with
        /// a positive x scale and other units with a negative one.
        /// </summary>
        public override void OnExit() {
            if (resetOnExit && transform != null) {
                if (character.UnitOwner == UnitOwner.Player) {
                    if (transform.localScale.x < 0) {
                        transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    }
                } else {
                    if (transform.localScale.x > 0) {
                        transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                    }
                    // Gives the "Colliders" child the opposite sign of the parent's x scale, so a
                    // parent at -1 leaves the child at 1.
                    colliderTransform.localScale = new Vector3((transform.localScale.x < 0 ? 1 : -1), 1, 1);
                }

                // Refresh shadow.
                transform.position = transform.position;
            }
        }
    }
}
