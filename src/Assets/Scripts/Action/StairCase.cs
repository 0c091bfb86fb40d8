/*
 * Links floors through pairs of staircases. When a character enters the staircase trigger while
 * walking toward it, the character is forwarded to exitStaircase and placed beside that
 * staircase's door. The door trigger tracks whether the hero and other units are inside and shows
 * or hides the matching icons. When isBlock is set, the door instead acts as a wall that pushes
 * characters out.
 */
using UnityEngine;

public class Staircase : MonoBehaviour
{
    public Transform enterSight;
    public Transform doorSight;
    public Staircase exitStaircase;
    /// <summary>
    /// Picks which side characters leave from: a left staircase expects movement to the left and
    /// drops arrivals to the right of the exit door, and the reverse when false.
    /// </summary>
    public bool isLeft;

    public StaircaseIcon heroIcon;
    public StaircaseIcon unitIcon;
    
    private float floorHeight;
    public float FloorHeight
    {
        get { return floorHeight; }
        set { floorHeight = value; }
    }

    private float floorWidth;
    public float FloorWidth
    {
        get { return floorWidth; }
        set { floorWidth = value; }
    }

    /// <summary>
    /// Kept alongside unitsInside and never lets it go below zero; the unit icon is shown while it
    /// is above zero.
    /// </summary>
    private int numOfUnitInside;
    private System.Collections.Generic.List<Character> unitsInside = new System.Collections.Generic.List<Character>();
    private bool isHeroInside;
    
    [SerializeField]
    private bool isBlock = false;

    /// <summary>
    /// Handlers are attached here and detached in OnDisable; removing a new delegate works because
    /// delegates compare equal on the same target and method.
    /// </summary>
    protected virtual void OnEnable()
    {
        if(enterSight && enterSight.GetComponent<PhysicsEventDispatcher>() != null)
        {
            enterSight.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler += new PhysicsEventDispatcher.TriggerHandler(HandleUnitEnterStaircase);
        }
        if(doorSight && doorSight.GetComponent<PhysicsEventDispatcher>() != null)
        {
            doorSight.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler += new PhysicsEventDispatcher.TriggerHandler(HandleUnitEnterDoor);
            doorSight.GetComponent<PhysicsEventDispatcher>().TriggerExitHandler += new PhysicsEventDispatcher.TriggerHandler(HandleUnitExitDoor);
            doorSight.GetComponent<PhysicsEventDispatcher>().TriggerStayHandler += new PhysicsEventDispatcher.TriggerHandler(HandleUnitStayDoor);
        }
    }

    protected virtual void OnDisable()
    {
        if(enterSight && enterSight.GetComponent<PhysicsEventDispatcher>() != null)
        {
            enterSight.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler -= new PhysicsEventDispatcher.TriggerHandler(HandleUnitEnterStaircase);
        }
        if(doorSight && doorSight.GetComponent<PhysicsEventDispatcher>() != null)
        {
            doorSight.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler -= new PhysicsEventDispatcher.TriggerHandler(HandleUnitEnterDoor);
            doorSight.GetComponent<PhysicsEventDispatcher>().TriggerExitHandler -= new PhysicsEventDispatcher.TriggerHandler(HandleUnitExitDoor);
            doorSight.GetComponent<PhysicsEventDispatcher>().TriggerStayHandler -= new PhysicsEventDispatcher.TriggerHandler(HandleUnitStayDoor);
        }
    }


    /// <summary>
    /// The other Staircase call it for forwarding coming Character.
    /// </summary>
    /// <param name="target">coming Character.</param>
    public void HandleCharacterComing(Character target)
    {
        // A blocked staircase accepts nobody.
        if(isBlock)
            return;

        if(target.GetType() == typeof(Hero))
        {
            isHeroInside = true;
            heroIcon.SetEnable(true);
        }
        else
        {
            // Dead units are tracked so they can be dropped from the count when they die inside.
            target.beforeDeadEvent += new UnitEventHandler(HandleUnitDeadInStaircase);

            unitsInside.Add(target);
            numOfUnitInside++;
            unitIcon.SetEnable(true);
        }
    }

    /// <summary>
    /// forward unit to other Staircase.
    /// </summary>
    /// <param name="other"></param>
    protected void HandleUnitEnterStaircase(Collider other)
    {
        if(isBlock)
            return;

        var characterController = other.attachedRigidbody.GetComponent<Character>();
        if(characterController == null)
            return;

        // Arrivals are offset by the collider's width plus 20: a 40-wide collider lands 60 to the
        // right of the exit door for a left staircase, or 60 to the left otherwise.
        float posX = isLeft ? (other.bounds.size.x + 20) : -(other.bounds.size.x + 20);
        Transform characterTranform = characterController.transform.parent.transform;

        if (exitStaircase != null)
        {
            var moveDir = characterController.MoveDirection;
            // Only characters walking toward this staircase's side are forwarded.
            if((moveDir==Character.Direction.Left && isLeft) ||
			   (moveDir==Character.Direction.Right && !isLeft))
            {
                // Repositioning happens only when the character stands above this trigger, and its
                // height above it is kept relative to the exit door; the handoff below happens
                // either way.
                if (characterTranform.position.y - enterSight.position.y > 0)
                {
                    characterTranform.position = new Vector3(exitStaircase.doorSight.position.x + posX, 
					           exitStaircase.doorSight.position.y + (characterTranform.position.y - enterSight.position.y),
					           characterTranform.position.z);
                }
                exitStaircase.HandleCharacterComing(characterController);
                
                if(characterController.GetType() == typeof(Hero))
                {
                    isHeroInside = false;
                    heroIcon.SetEnable(false);
                }
            }
        }
    }


    protected void HandleUnitExitDoor(Collider other)
    {
        if(isBlock)
            return;

        var characterController = other.attachedRigidbody.GetComponent<Character>();
        if(characterController == null)
            return;

        if(characterController.GetType() == typeof(Hero))
        {
            // The hero counts as having left only when it exits toward the far side: to the right
            // of a left staircase's door, or to the left of a right one.
            if((doorSight.position.x < other.transform.position.x && isLeft) ||
               (doorSight.position.x > other.transform.position.x && !isLeft))
            {
                isHeroInside = false;
                heroIcon.SetEnable(false);
            }
        }
        else if(unitsInside.Remove(characterController))
        {
            characterController.beforeDeadEvent -= new UnitEventHandler(HandleUnitDeadInStaircase);

            numOfUnitInside = Mathf.Max(0, numOfUnitInside - 1);
            unitIcon.SetEnable(numOfUnitInside > 0);
        }
    }


    protected void HandleUnitEnterDoor(Collider other)
    {

        var hero = other.attachedRigidbody.GetComponent<Hero>();
        // Normally only a Hero entering the door marks the staircase occupied; while blocking, an
        // active hero is pushed back instead.
        if(isBlock == false)
        {
            if(hero == null)
                return;

            isHeroInside = true;
            heroIcon.SetEnable(true);
        }
        else
        {
            if(hero && hero.Fsm.enabled)
            {
                BlockUnit(hero);
            }
        }
    }


    /// <summary>
    /// While blocking, any character with an enabled Fsm is pushed out on every frame it stays in
    /// the door.
    /// </summary>
    protected void HandleUnitStayDoor(Collider other)
    {
        if(isBlock == false)
            return;

        var otherUnit = other.attachedRigidbody.GetComponent<Character>();
        if(otherUnit && otherUnit.Fsm.enabled)
        {
            BlockUnit(otherUnit);
        }
    }


    private void BlockUnit(Character otherUnit)
    {
        if(isBlock == false)
            return;

        Transform parentTransform = otherUnit.transform.parent.transform;
        float offsetX = 0;
        if(parentTransform.position.x > doorSight.gameObject.transform.position.x)
        {
            // Example: door right edge at 110 and body left edge at 105 gives an offset of 6,
            // moving the parent so the body sits 1 unit past the door.
            offsetX = doorSight.collider.bounds.max.x - otherUnit.BodyCollider.bounds.min.x + 1.0f;
        }
        else
        {
            offsetX = doorSight.collider.bounds.min.x - otherUnit.BodyCollider.bounds.max.x - 1.0f;
        }
        Vector3 pos = parentTransform.localPosition;
        pos.x = parentTransform.localPosition.x + offsetX;
        parentTransform.localPosition = pos;
    }


    public void SetStaircaseIcon(StaircaseIcon icon)
    {
        // The icon tracks the door in screen space with x following disabled; the hero icon sits
        // 150 above and the unit icon 50 above, and both start hidden.
        UIFollowTargetAdv followTarget = icon.GetComponent<UIFollowTargetAdv>();
        followTarget.target = doorSight;
        followTarget.gameCamera = Camera.mainCamera;
        followTarget.uiCamera = Manager.PopupManager.UICollector.mainUICamera;
        followTarget.followX = false;

        if(icon.type == UnitType.Hero)
        {
            followTarget.offset = new Vector3(0, 150, 0);

            heroIcon = icon;
            heroIcon.SetEnable(false);
        }
        else
        {
            followTarget.offset = new Vector3(0, 50, 0);

            unitIcon = icon;
            unitIcon.SetEnable(false);
        }
        followTarget.enabled = true;
    }


    private void HandleUnitDeadInStaircase(System.Object sender)
    {
        var deadUnit = (Character)sender;
        deadUnit.beforeDeadEvent -= new UnitEventHandler(HandleUnitDeadInStaircase);
        unitsInside.Remove(deadUnit);

        // Counts down even if the unit was already removed, held at zero by Mathf.Max.
        numOfUnitInside = Mathf.Max(0, numOfUnitInside - 1);
        unitIcon.SetEnable(numOfUnitInside > 0);
    }
}
