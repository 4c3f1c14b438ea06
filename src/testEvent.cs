/*
 * Declares no members, so it behaves exactly as UIEventTrigger.
 */
using UnityEngine;

public class testEvent : UIEventTrigger {
}
