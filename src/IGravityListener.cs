/// <summary>
/// Told when the gravity direction has changed.
/// </summary>
public interface IGravityListener
{
	void OnGravityChanged();
}
