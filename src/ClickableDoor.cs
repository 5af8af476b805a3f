/*
 * Toggles the object's animation between open and close each time the mouse is released over it.
 */
using UnityEngine;

public class ClickableDoor : MonoBehaviour
{
	private bool opened;

	void OnMouseUp()
	{
	    if (!opened)
		{
			animation.Play("open");
			opened = true;
		}
		else
		{
			animation.Play("close");
			opened = false;
		}
	}
}
