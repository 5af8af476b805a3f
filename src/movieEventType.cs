/// <summary>
/// What a MovieEvent does when CameraManager reaches its start time.
/// </summary>
public enum movieEventType
{
	cameraSwitch,
	callScript,
	fadeIn,
	fadeOut,
	fadeInOut
}
