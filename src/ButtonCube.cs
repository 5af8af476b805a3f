using UnityEngine;

/// <summary>
/// Level-selection button: LevelSelectionManager sets locked and calls Init; a locked button
/// ignores presses and clicks.
/// </summary>
public class ButtonCube : GUIButtonBase
{
	public bool locked;

	/// <summary>
	/// Shows the material the manager has just given the button in the resting button colour.
	/// </summary>
	public void Init()
	{
		GUIObject.OnButtonExit(gameObject);
	}

	public void OnMouseDown()
	{
		if (!locked) base.OnMouseDown();
	}

	public void OnMouseUpAsButton()
	{
		if (!locked) base.OnMouseUpAsButton();
	}
}
