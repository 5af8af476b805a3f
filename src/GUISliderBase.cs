using UnityEngine;

/// <summary>
/// Drag slider: while pressed it takes mouse deltas from GUIMainObject and maps position to a 0..1
/// value.
/// </summary>
public class GUISliderBase : GUIButtonBase
{
	public Transform startPosition;
	public Transform endPosition;
	public Sender onMouse;
	public Vector3 constrain = Vector3.right;
	public float value;
	private Vector3 range;
	public float scale = 1;
	
	bool inUse;
	
	protected void Start()
	{
		base.Start();
		// Cached once; the end points must not move after Start or value stops matching position.
		range = endPosition.position - startPosition.position;
	}

	void OnMouse(Vector3 delta)
	{
		if (value < 1 || value > 0)
		{
			// constrain drops the axes the slider doesn't follow; only the length along the
			// start-to-end line sets value.
			Vector3 mouseDelta = Vector3.Scale(delta, constrain) * scale;
			Vector3 pos = Vector3.Lerp(startPosition.position, endPosition.position, value);
			pos += mouseDelta;
			// Distance from start along the track over total length; with a range of 200 and pos 50
			// from start, value is 0.25, and before start it is negative. Clamped so it stays in 0..1,
			// and the handle is put at the clamped value, on the track.
			value = Vector3.Dot(pos - startPosition.position, range) / range.sqrMagnitude;
			Value = Mathf.Clamp01(value);
		}
		onMouse.Send(this);
	}
		
	public void OnMouseEnter()
	{
		if (!inUse)
		{
			base.OnMouseEnter();
		}
	}

	public void OnMouseDown()
	{
		base.OnMouseDown();
		// Registers this slider as the drag receiver until release.
		GUIObject.SetMouseListener(gameObject);
		inUse = true;
	}
	
	public void OnMouseUp()
	{
		GUIObject.RemoveMouseListener();
		inUse = false;
	}
	
	public float Value
	{
		get
		{
			return value;
		}
		
		set
		{
			// Moves the handle using the incoming value before storing it.
			transform.position = Vector3.Lerp(startPosition.position, endPosition.position, value);
			this.value = value;
		}
	}	
}
