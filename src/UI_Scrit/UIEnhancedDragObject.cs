/*
 * Lets the user drag along one axis to swap two panels: target follows the finger and switchTarget
 * moves the same distance the other way. On release, a drag shorter than minDragFactor springs
 * both back to their start positions. A longer drag springs each into the other's position, and
 * the finish callback then swaps the target and switchTarget references, flips swapped and raises
 * onPanelSwapped. A press that doesn't become a drag is passed on as OnPress or OnClick to the
 * collider under the touch. The springing flag blocks presses and drags until the spring that
 * reports completion finishes.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UIEnhancedDragObject : IgnoreTimeScale {
    public enum Direction {
        Horizontal,
        Vertical,
    }

    public enum DragEffect {
        None,
        Momentum,
        MomentumAndSpring,
    }

    public Transform target;
    public Transform switchTarget;
    public Direction direction = Direction.Vertical;//0:Horizontal, 1: Vertical
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public float momentumAmount = 35f;
    public float maxDragFactor = 60f;
    /// <summary>
    /// Measured in screen pixels from the press point along the drag axis. Below minClickFactor
    /// nothing moves, a release below minDragFactor springs back, and beyond maxDragFactor the
    /// panels stop following.
    /// </summary>
    public float minDragFactor = 50;
    public float minClickFactor = 10;

    public bool immediate = false;
    /// <summary>
    /// Flipped in the switch-finished callback, not when the switch starts.
    /// </summary>
    public bool swapped = false;

    /// <summary>
    /// Never changed here, so the offset scaling in OnDrag leaves offsets as they are.
    /// </summary>
    private Vector3 scale = Vector3.one;
    private Vector3 mMomentum = Vector3.zero;
    private Plane mPlane;
    private Vector3 mLastPos;
    private bool mPressed = false;
    private Bounds mBounds;
    /// <summary>
    /// Local positions taken in Start. The references swap after each switch, so at rest target
    /// sits at mOrigShowPos and switchTarget at mOrigHidePos.
    /// </summary>
    private Vector3 mOrigShowPos;
    private Vector3 mOrigHidePos;
    private Vector2 mStartPos = Vector2.zero;
    private bool disableDrag = false;
    private bool startDrag = false;
    /// <summary>
    /// Straight-line distance from the press point on the drag axis, not the length of the path,
    /// e.g. a press at y=300 now at y=240 gives 60.
    /// </summary>
    private float totalDrag = 0f;
    private bool springing = false;
    /// <summary>
    /// Object that got the forwarded press; a release on the same object also gets OnClick.
    /// </summary>
    private GameObject pressedTarget = null;
   
	// Use this for initialization   
	void Start () {
        // Only switchTarget's collider is enabled at rest; onSwitchPostionFinished reapplies this
        // after each swap.
        if (target != null) {
            this.mOrigShowPos = target.localPosition;
            target.collider.enabled = false;
        }

        if (switchTarget != null) {
            this.mOrigHidePos = switchTarget.localPosition;
            switchTarget.collider.enabled = true;
        }
	}

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset.
    /// </summary>
    void Reset() {
        totalDrag = 0f;
        startDrag = false;
    }

    void OnPress(bool pressed) {

        // Presses are ignored while a spring runs, so a press or release during the animation does
        // nothing.
        if (enabled && NGUITools.GetActive(gameObject) && target != null  && !springing) {
    
            disableDrag = false;
            mPressed = pressed;
            RaycastHit hit;
            hit = new RaycastHit();

            BoxCollider boxCollider = (BoxCollider)collider;

            Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            Vector3 p = transform.TransformPoint(collider.transform.localPosition.x,
                collider.transform.localPosition.y, 
                (collider.transform.localPosition.z + boxCollider.center.z));


            // Start point with the touch ray's x and y and the depth of this object's collider; a
            // 100-unit cast along +Z from it finds the collider under the touch.
            Vector3 o = new Vector3(ray.origin.x, ray.origin.y, p.z);
           
            if (pressed) {
                Reset();

                mMomentum = Vector3.zero;

                SpringPosition sp = target.GetComponent<SpringPosition>();
                // Stops any spring still moving the target so the drag starts from where the panel
                // is now.
                if (sp != null) sp.enabled = false;

                mStartPos = UICamera.currentTouch.pos;
                mLastPos = UICamera.lastHit.point;

                Transform trans = UICamera.currentCamera.transform;
                // 建立一個通過點選點的平面
                mPlane = new Plane(trans.rotation * Vector3.back, mLastPos);

                if (Physics.Raycast(o, Vector3.forward, out hit, 100f)) {
                    pressedTarget = hit.collider.gameObject;

                    // Passes the press to the object under the touch, so buttons under the drag
                    // area still react.
                    pressedTarget.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                }

            } else if (startDrag == false) {

                // A release that never became a drag is passed on as OnPress(false) to the
                // collider under the touch.
                if (Physics.Raycast(o, Vector3.forward, out hit, 100f)) {

                    // 若按上去OnPress和放開OnPress的物件為同一個物件
                    if (pressedTarget != null && pressedTarget == hit.collider.gameObject) {
                        hit.collider.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                        hit.collider.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);

                    } else {
                        hit.collider.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    }
                }
            } else {

                // Example: with minDragFactor 50, a 40-pixel drag springs back and a 60-pixel drag
                // switches the panels.
                if (totalDrag < minDragFactor) {
                    SpringToOrgPostion();
                } else {
                    SwitchPostion();
                }
                Reset();
            }

        }
    }

    /// <summary>
    /// Both panels spring at strength 20 in local space, ignoring time scale. Only the target's
    /// spring has a receiver, and its callback clears springing. disableDrag stays set until the
    /// next press.
    /// </summary>
    private void SpringToOrgPostion() {
        if (springing) return;
        disableDrag = true;
        springing = true;

        SpringPosition sp = SpringPosition.Begin(target.gameObject, mOrigShowPos, 20f);
        sp.ignoreTimeScale = true;
        sp.worldSpace = false;
        sp.eventReceiver = this.gameObject;
        sp.callWhenFinished = "onSpringToOrgPostionFinished";

        SpringPosition spSub = SpringPosition.Begin(switchTarget.gameObject, mOrigHidePos, 20f);
        spSub.ignoreTimeScale = true;
        spSub.worldSpace = false;
        spSub.eventReceiver = null;
        
    }

    /// <summary>
    /// Same as SpringToOrgPostion with the destinations exchanged; the finish callback then swaps
    /// the target and switchTarget references.
    /// </summary>
    private void SwitchPostion() {
        if (springing) return;
        disableDrag = true;
        springing = true;

        SpringPosition sp = SpringPosition.Begin(target.gameObject, mOrigHidePos, 20f);
        sp.eventReceiver = this.gameObject;
        sp.callWhenFinished = "onSwitchPostionFinished";
        sp.ignoreTimeScale = true;
        sp.worldSpace = false;

        SpringPosition spSub = SpringPosition.Begin(switchTarget.gameObject, mOrigShowPos, 20f);
        spSub.ignoreTimeScale = true;
        spSub.worldSpace = false;
        spSub.eventReceiver = null;
    }

    /// <summary>
    /// Switches only when the requested state differs from swapped. SwitchPostion's guard ignores
    /// the call while a spring runs.
    /// </summary>
    public void ChangePanel(bool swap) {
        if (swapped != swap) {
            SwitchPostion();
        }
    }

    private void onSpringToOrgPostionFinished() {
        Debug.Log("onSpringToOrgPostionFinished");
        springing = false;
    }

    private void onSwitchPostionFinished() {
        swapped = !swapped;
        Debug.Log("onSwitchPostionFinished");
        springing = false;

        Transform temp = target;
        target = switchTarget;
        switchTarget = temp;

        // After the swap, the new target's collider is off and the new switchTarget's is on,
        // matching Start.
        this.target.collider.enabled = false;
        this.switchTarget.collider.enabled = true;

        if (onPanelSwapped != null) {
            onPanelSwapped(gameObject, swapped);
        }
    }

    void OnDrag(Vector2 delta) {

        if (enabled && NGUITools.GetActive(gameObject) && target != null && !disableDrag  && !springing) {

            // Tells NGUI to decide this touch's click by how far it has moved.
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;


            // 產生一個投射自攝影機並通過目標點的射線
            Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);

            // 根據上述設定的平面取得交錯點
            float dist = 0f;
            if (mPlane.Raycast(ray, out dist)) {
                if (pressedTarget) {

                    // Larger of the x and y movement since the press. Beyond minClickFactor the
                    // pressed object gets onStartDrag on every such drag event, not only the
                    // first.
                    float d = Mathf.Max(Mathf.Abs(mStartPos.y - UICamera.currentTouch.pos.y),
                                                        Mathf.Abs(mStartPos.x - UICamera.currentTouch.pos.x));

                    if (d > minClickFactor) {
                        pressedTarget.SendMessage("onStartDrag", SendMessageOptions.DontRequireReceiver);
                    }
                }

                if (direction == Direction.Vertical) {
                    totalDrag = Mathf.Abs(mStartPos.y - UICamera.currentTouch.pos.y);
                } else {
                    totalDrag = Mathf.Abs(mStartPos.x - UICamera.currentTouch.pos.x);
                }

                // Under minClickFactor nothing moves and startDrag stays false, so the release is
                // handled as a tap.
                if (totalDrag < minClickFactor) {
                    return;
                }

                // Beyond maxDragFactor the panels stop following. With immediate set they switch
                // at once; otherwise the release decides.
                if (totalDrag > maxDragFactor) {
                    if (immediate) {
                        SwitchPostion();
                        Reset();
                    }
                    return;
                }

                // 若遊戲物件物理上可通過此交錯點
                Vector3 currentPos = ray.GetPoint(dist);

                // 取得目前交錯點和最後存取點的差距
                Vector3 offset = currentPos - mLastPos;

                // 將最後存取值更改為當前目前交錯點
                mLastPos = currentPos;

                // 若差距不為零(產生移動)
                if (offset.x != 0f || offset.y != 0f) {
                    // 將世界座標轉換為區域座標
                    offset = target.InverseTransformDirection(offset);

                    // Apply the scaling
                    offset.Scale(scale);

                    // 再將區域座標轉為世界座標
                    offset = target.TransformDirection(offset);
                }
                // Marks this press as a drag, so the release springs the panels instead of passing
                // on a click.
                startDrag = true;
                if (dragEffect != DragEffect.None) {
                    // With momentumAmount 35, each event adds 0.67 × 0.35, about 0.23, of the
                    // offset to mMomentum.
                    mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
                }


                // The panels move in opposite directions in world space: 10 units up for target
                // means 10 units down for switchTarget.
                if (direction == Direction.Vertical) {
                    target.position = new Vector3(target.position.x, target.position.y + (offset.y), target.position.z);
                    switchTarget.position = new Vector3(switchTarget.position.x, switchTarget.position.y - (offset.y), switchTarget.position.z);
                } else {
                    target.position = new Vector3(target.position.x + (offset.x), target.position.y, target.position.z);
                    switchTarget.position = new Vector3(switchTarget.position.x - (offset.x), switchTarget.position.y, switchTarget.position.z);
                }
                
            }
        }
    }

    /// <summary>
    /// Raised after each completed switch with this GameObject and the new swapped value.
    /// </summary>
    public event UIEventListener.BoolDelegate onPanelSwapped;
}
