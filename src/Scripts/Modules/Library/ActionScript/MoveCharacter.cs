/*
 * Moves a game object sideways on every physics step, in the direction stored on a separate
 * Character object, then keeps it inside the map. OnEnter resolves both targets and makes non-hero
 * units walk left when the player owns them and right otherwise. It also finds EnvManager on the
 * GameCore object. OnFixedUpdate calls Move with the character's current direction. Move shifts
 * the local x by speed × fixed timestep × 100, writes it back, and asks EnvManager to bound the
 * object.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Move a given character game object.
	/// </summary>
	[ActionCategory(ActionCategory.Game)]
  [Tooltip("Check if a character need move and send an event.")]
	public class MoveCharacter : FsmStateAction
	{
    [RequiredField]
    [Tooltip("GameObject to move.")]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    [CheckForComponent(typeof(Character))]
    public FsmOwnerDefault characterObject;

    private Transform transform;
    private Character character;
    EnvManager envManager;

		public override void Reset()
		{
			gameObject = null;
      characterObject = null;
		}

    public override void Awake()
    {
      Fsm.HandleFixedUpdate = true;
    }

		public override void OnEnter()
		{
      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      transform = go.transform;
      var characterGo = Fsm.GetOwnerDefaultTarget(characterObject);
      character = characterGo.GetComponent<Character>();

      // set correct move derection
      if (character.UnitType != UnitType.Hero)
      {
        if (character.UnitOwner == UnitOwner.Player)
        {
          character.MoveDirection = Character.Direction.Left;
        }
        else
        {
          character.MoveDirection = Character.Direction.Right;
        }
      }

      // to bound in map
      var gameCore = GameObject.Find("GameCore");
      if (gameCore != null)
      {
        envManager = gameCore.GetComponent<EnvManager>();
      }
		}

    public override void OnFixedUpdate()
    {
      if (transform != null && character != null)
      {
        Move(character.MoveDirection, character);
      }
    }

    public void Move(Character.Direction moveDirection, Character character)
    {
      var pos = transform.localPosition;
      switch(moveDirection)
      {

      case Character.Direction.Left:
        // Example: MoveSpeed 2 with a 0.02 s step moves 2 × 0.02 × 100 = 4 units left per step.
        pos.x += -character.MoveSpeed * Time.fixedDeltaTime * 100f;
  		  break;

      case Character.Direction.Right:
        pos.x += character.MoveSpeed * Time.fixedDeltaTime * 100f;
  		  break;
      }

      // the local position should be changed after envManager is called
      transform.localPosition = pos;
      if (envManager != null)
      {
        // Player units, and computer units during an active tutorial, pass -1 and 0; other
        // computer units use BoundInMap's defaults.
        if (character.UnitOwner == UnitOwner.Player)
        {
          envManager.BoundInMap(transform.gameObject, -1, 0);
        }
        // when it is computer's unit, only friend in tutorial mode will bounded
        else
        {
          if (Manager.UserProfileManager.ActiveTutorial)
          {
            envManager.BoundInMap(transform.gameObject, -1, 0);
          }
          else
          {
            envManager.BoundInMap(transform.gameObject);
          }
        }
      }
    }
	}
}
