/*
 * Shows target while any collider is inside the trigger and hides it when any collider leaves.
 */
using UnityEngine;

using ExtensionMethods;

public class ShowHideTrigger : MonoBehaviour
{
	public GameObject target;

	void OnTriggerEnter()
	{
		target.Show(true);
	}

	void OnTriggerExit()
	{
		target.Show(false);
	}
}
