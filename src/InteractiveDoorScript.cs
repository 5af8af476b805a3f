/*
 * A door that uses the two-state use behaviour of InteractiveObjectToggle unchanged.
 */
using UnityEngine;

public class InteractiveDoorScript : InteractiveObjectToggle {}
