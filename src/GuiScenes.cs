/// <summary>
/// Indexes of GUIMainObject.guiScenes.
/// </summary>
public enum GuiScenes
{
	GuiIngameIntro,
	GuiMessage
}
