using UnityEngine;

/// <summary>
/// 3D menu button clicked with the mouse: the scene's GUIMainObject colours and sounds it, and a
/// click sends onClick.
/// </summary>
public class GUIButtonBase : MonoBehaviour
{
	public Sender onClick = new Sender();

	protected GUIMainObject GUIObject;

	protected void Start()
	{
		GUIObject = Singleton<GUIMainObject>.Instance;
	}

	public void OnMouseEnter()
	{
		GUIObject.OnButtonOver(gameObject);
	}

	public void OnMouseExit()
	{
		GUIObject.OnButtonExit(gameObject);
	}

	public void OnMouseDown()
	{
		GUIObject.OnButtonDown(gameObject);
	}

	public void OnMouseUpAsButton()
	{
		GUIObject.OnButtonUp(gameObject);
		onClick.Send(this);
	}
}
