/// <summary>
/// Found by name through UnityBehaviour.FindObjectsOfInterface and paused or resumed.
/// </summary>
public interface IPausable
{
	void Pause(bool pause);
}
