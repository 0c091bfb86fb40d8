/*
 * Walks a story actor horizontally from a start point to an end point read from an action
 * definition. OnEnter resolves the actor's Transform and Character, reads the "startPoint",
 * "endPoint", "speed" and "Direction" attributes, snaps the actor to the start x and chooses a
 * facing. OnUpdate then shifts x by speed each frame, keeps the mirrored scale in step with the
 * direction, and fires sendEvent once the actor is on the end row and has reached or passed the
 * end x. Point attributes are "x,floor" pairs whose floor number EnvManager turns into a y value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{    
    [ActionCategory(ActionCategory.ScriptControl)]
	public class MoveActor : FsmStateAction
	{
		[Tooltip("GameObject to move.")]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmOwnerDefault characterObject;
        public FsmInt actionID;

        /// <summary>
        /// float.MinValue means no start x was read; OnEnter only snaps the actor to startPointX
        /// when this has changed.
        /// </summary>
        private float startPointX = float.MinValue;
        private float startPointY;
        /// <summary>
        /// endPointX uses the same marker; endPointY keeps 0 until an end point is read, and
        /// arrival is tested against it.
        /// </summary>
        private float endPointX = float.MinValue;
        private float endPointY;
        /// <summary>
        /// Local units per frame, not scaled by Time.deltaTime, so the walk speed depends on frame
        /// rate; it stays 0 when the definition has no "speed".
        /// </summary>
        private float speed;
		
		public FsmEvent sendEvent;

        private Transform actorTransform;
        private EnvManager envManager;

        private Character character;
        private Character.Direction direction;

		public override void OnEnter()
		{
            GameObject target = Fsm.GetOwnerDefaultTarget(gameObject);
            this.actorTransform = target.transform;

            character = Fsm.GetOwnerDefaultTarget(characterObject).GetComponent<Character>();

			// EnvManager sits on the object named "GameCore"; it is used only to turn the floor
			// numbers in startPoint and endPoint into y values.
			GameObject gameCore = GameObject.Find("GameCore");

            if (gameCore != null)
            {
                this.envManager = gameCore.GetComponent<EnvManager>();
            }
			
            Definition actionDefine = Manager.DramaDirector.getActionDefinition(this.actionID.Value);

            // The indexer result is tested for null to detect a missing attribute; with no
            // "startPoint" the actor's current local position becomes the start.
            if (actionDefine.AttributeMap["startPoint"] != null)
            {
                string[] pointDef = actionDefine.GetAttributeValue("startPoint").Split(',');
                // Only a two-part value is used: "120,2" gives x 120 and the y of floor 2 at the
                // actor's current position. Any other count leaves the start values as they were.
                if (pointDef.Length == 2)
                {
                    this.startPointY = this.envManager.GetPositionOnTargetFloor(this.actorTransform.localPosition, int.Parse(pointDef[1])).y;
                    this.startPointX = float.Parse(pointDef[0]);
                }
            }
            else
            {
                this.startPointY = actorTransform.localPosition.y;
                this.startPointX = actorTransform.localPosition.x;
            }

            if (actionDefine.AttributeMap["endPoint"] != null)
            {
                string[] pointDef = actionDefine.GetAttributeValue("endPoint").Split(',');
                if (pointDef.Length == 2)
                {
                    // The end row's y is also computed from the actor's position at entry, before
                    // any movement.
                    this.endPointY = this.envManager.GetPositionOnTargetFloor(this.actorTransform.localPosition, int.Parse(pointDef[1])).y;
                    this.endPointX = float.Parse(pointDef[0]);
                }
            }

            if(actionDefine.AttributeMap["speed"] != null)
            {
                this.speed = float.Parse(actionDefine.GetAttributeValue("speed"));
            }
			
            // Only x is snapped; y is left as it is, so startPointY is used only to choose the
            // facing below.
            if (startPointX != float.MinValue)
            {
                actorTransform.localPosition = new Vector3(this.startPointX, actorTransform.localPosition.y, actorTransform.localPosition.z);
            }

            // An explicit "Direction" attribute wins. Otherwise a y difference decides first, then
            // an x difference: start (0,0) and end (100,0) give Right. If both points are equal,
            // direction keeps the value it already had.
            if (actionDefine.AttributeMap["Direction"] != null)
            {
                this.direction = (Character.Direction) System.Enum.Parse(typeof(Character.Direction), actionDefine.GetAttributeValue("Direction"), true);
            }
            else if(endPointY > startPointY)
            {
                this.direction = Character.Direction.Left;
            }
            else if (endPointY < startPointY)
            {
                this.direction = Character.Direction.Right;
            }
            else if (endPointX < startPointX)
            {
                this.direction = Character.Direction.Left;
            }
            else if (endPointX > startPointX)
            {
                this.direction = Character.Direction.Right; 
            }

            RefreshDirection(this.direction);
		}
	
		public override void OnUpdate()
		{
            // Nothing moves or arrives while timeScale is 0 or less, so a paused game freezes the
            // walk.
            if (Time.timeScale <= 0)
            {
                return;
            }

			base.OnUpdate();
            if (actorTransform != null && character != null)
            {
                // A speed of 0 or less fires sendEvent, but the update goes on to Move and the
                // arrival check in the same frame.
                if (this.speed <= 0)
                {
                    base.Fsm.Event(this.sendEvent);
                }

                RefreshDirection(this.direction);
                Move(this.direction, character);

                // Move only changes x, so arrival needs the actor's y to equal the end row's y
                // exactly.
                if (actorTransform.localPosition.y == this.endPointY)
                {
                    // Overshoot counts as arrival: moving Left at speed 7 toward 100, x goes 105
                    // to 98 and 98 is at most 100.
                    if ((this.direction == Character.Direction.Left && actorTransform.localPosition.x <= this.endPointX) ||
                        (this.direction == Character.Direction.Right && actorTransform.localPosition.x >= this.endPointX))
                    {
                        // MoveDirection is reset to None before the event so the Character is not
                        // left marked as walking.
                        character.MoveDirection = Character.Direction.None;
                        base.Fsm.Event(this.sendEvent);
                    }
                }
            }
		}

        /// <summary>
        /// Sets the Character's MoveDirection on every call and shifts x by speed; for None neither
        /// the flag nor the position changes.
        /// </summary>
        public void Move(Character.Direction moveDirection, Character character)
        {
            Vector3 position = this.actorTransform.localPosition;

            if (moveDirection == Character.Direction.Left)
            {
                character.MoveDirection = Character.Direction.Left;
                position.x -= this.speed;
            }
            else if (moveDirection == Character.Direction.Right)
            {
                character.MoveDirection = Character.Direction.Right;
                position.x += this.speed;
            }

            actorTransform.localPosition = position;
        } 

        /// <summary>
        /// Facing is shown by mirroring the whole local scale to x -1; player units are mirrored
        /// when going Right and all other units when going Left. Each case overwrites the full
        /// scale with unit values, so any other scale on this transform is lost.
        /// </summary>
        public void RefreshDirection(Character.Direction dire)
        {
            switch (dire)
            {
                case Character.Direction.Left:
                    if (character.UnitOwner != UnitOwner.Player)
                    {
                        actorTransform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                    else
                    {
                        actorTransform.localScale = Vector3.one;
                    }
                    break;
                case Character.Direction.Right:
                    if (character.UnitOwner == UnitOwner.Player)
                    {
                        actorTransform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                    else
                    {
                        actorTransform.localScale = Vector3.one;
                    }
                    break;
                case Character.Direction.None:
                    actorTransform.localScale = Vector3.one;
                    break;
            }
        }
	}
}
