/*
 * An Action with no behaviour beyond the base sight, cooldown and combo handling.
 */
using UnityEngine;

public class IdleAction : Action
{

}
