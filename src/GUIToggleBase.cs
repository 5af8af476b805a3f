/*
 * Toggle button whose value is mirrored by the visibility of the checker's renderer; a click flips
 * it, and the Value setter updates both.
 */
using UnityEngine;

public class GUIToggleBase : GUIButtonBase 
{
	public Transform checker;
	public bool value;

	protected void Start () 
	{
		base.Start();
		checker.renderer.enabled = value;
	}

	public void OnMouseUpAsButton()
	{
		base.OnMouseUpAsButton();
		value = !value;
		checker.renderer.enabled = value;
	}
	
	public bool Value
	{
		get
		{
			return value;
		}
		
		set
		{
			this.value = value;
			checker.renderer.enabled = value;
		}
	}	
}
