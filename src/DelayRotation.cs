/*
 * Makes the object's rotation trail its parent's: each frame it eases toward the parent rotation
 * combined with the local rotation captured at Start.
 */
using UnityEngine;

public class DelayRotation : MonoBehaviour
{
	public float delay = 15f;
	private Quaternion currentRotation = Quaternion.identity;
	private Quaternion localRotation = Quaternion.identity;

	private void Start()
	{
		localRotation = transform.localRotation;
		currentRotation = transform.rotation;
	}

	private void Update()
	{
		Quaternion targetRot = transform.parent.rotation * localRotation;
		currentRotation = Quaternion.Lerp(currentRotation, targetRot, Time.deltaTime * delay);
		transform.rotation = currentRotation;
	}
}
