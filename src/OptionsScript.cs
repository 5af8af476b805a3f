/*
 * IMGUI options window that lists the display's resolutions and quality levels, and edits
 * fullscreen, volume and mute in local fields. Values are read from the engine on enable, stepped
 * with arrow buttons, and written back only when ok is pressed. Cancel disables the component,
 * which stops the window from drawing.
 */
using UnityEngine;

public class OptionsScript : MonoBehaviour 
{
	public  GUISkin skin;
	[SerializeField] private string[] resolutions = new string[0];
	[SerializeField] private string[] qualities = new string[0];
	
	public Texture arrowLeft;
	public Texture arrowRight;
	
	int resolutionIndex;
	int qualityIndex;
	int volume = 100;
	bool bFullscreen = true;
	bool bMute;
	
	public GUIStyle style = new GUIStyle();
	public Rect resolutionRect = new Rect();
	public Rect qualityRect = new Rect();
	public Rect fullscreenRect = new Rect();
	public Rect soundRect = new Rect();
	public Rect muteRect = new Rect();
	public Rect windowRect = new Rect();
	public Rect okRect = new Rect();
	
	
	void Awake()
	{
		Resolution[] rsl = Screen.resolutions;
		resolutions = new string[rsl.Length];
		for (int i = 0; i < resolutions.Length; i++)
		{
			resolutions[i] = rsl[i].width + " x " + rsl[i].height;
		}     
		qualities = QualitySettings.names;
	}
	
	void OnEnable()
	{
		GetSettings();
	}
	
	/// <summary>
	/// When several entries match the current size, such as one size at two refresh rates, the last
	/// match wins. Volume is scaled from Sound's 0..1 to a whole percent, so 0.75 gives 75.
	/// </summary>
	void GetSettings()
	{
		Resolution[] rsl = Screen.resolutions;
		Resolution cur = Screen.currentResolution;     
		for(int i = 0; i < rsl.Length; i++)
		{
			if (rsl[i].width == cur.width && rsl[i].height == cur.height)
			{
				resolutionIndex = i;         
			}         
		}           
		bFullscreen = Screen.fullScreen;
		qualityIndex = QualitySettings.GetQualityLevel();
		volume = Mathf.RoundToInt(Sound.volume * 100);
		bMute = Sound.mute;
	}
	
	void OnGUI()
	{
		GUI.skin = skin;
		GUI.color = new Color(1, 1, 1, 1);
		
		// Centered horizontally and placed 24 px above the bottom edge.
		windowRect.x = (Screen.width - windowRect.width) / 2;
		windowRect.y = Screen.height - windowRect.height - 24;
		GUI.Window(0, windowRect, DoWindow, string.Empty);
	}
	
	void DoWindow (int id)
	{
		// RESOLUTIONS
		GUI.BeginGroup(resolutionRect);
		GUI.Box(new Rect(0, 0, 540, 72), "Resolution");
		
		if (GUI.Button(new Rect(280, 20, 40, 40), arrowLeft))
			resolutionIndex = Mathf.Clamp(resolutionIndex - 1, 0, resolutions.Length-1);
		
		GUI.Label(new Rect(320, 20, 160, 40), resolutions[resolutionIndex]);
		
		if (GUI.Button(new Rect(480, 20, 40, 40), arrowRight))
			resolutionIndex = Mathf.Clamp(resolutionIndex + 1, 0, resolutions.Length-1);
		
		GUI.EndGroup();
		
		// QUALITY
		GUI.BeginGroup(qualityRect);
		GUI.Box(new Rect(0, 0, 540, 72), "Quality");
		
		if (GUI.Button(new Rect(280, 20, 40, 40), arrowLeft))
			qualityIndex = Mathf.Clamp(qualityIndex - 1, 0, qualities.Length-1);
		
		GUI.Label(new Rect(320, 20, 160, 40), qualities[qualityIndex]);
		
		if (GUI.Button(new Rect(480, 20, 40, 40), arrowRight))
			qualityIndex = Mathf.Clamp(qualityIndex + 1, 0, qualities.Length-1);
		
		GUI.EndGroup();
		
		// FULLSCREEN
		GUI.BeginGroup(fullscreenRect);
		GUI.Box(new Rect(0, 0, 540, 72), "Fullscreen");
		
		bFullscreen = GUI.Toggle(new Rect(360, 18, 40, 40), bFullscreen, string.Empty);
		
		GUI.EndGroup();
		
		// VOLUME
		GUI.BeginGroup(soundRect);
		GUI.Box(new Rect(0, 0, 540, 72), "Sound volume");
		
		// Volume moves in steps of 10 within 0..100 and is shown as three digits, so 50 appears as
		// 050.
		if (GUI.Button(new Rect(360, 20, 40, 40), arrowLeft))
			volume = Mathf.Clamp(volume - 10, 0, 100);
		
		GUI.Label(new Rect(410, 20, 60, 40), volume.ToString("000"));
		
		if (GUI.Button(new Rect(480, 20, 40, 40), arrowRight))
			volume = Mathf.Clamp(volume + 10, 0, 100);
		
		GUI.EndGroup();
		
		// MUTE
		GUI.BeginGroup(muteRect);
		GUI.Box(new Rect(0, 0, 540, 72), "Mute");
		
		bMute = GUI.Toggle(new Rect(360, 18, 40, 40), bMute, string.Empty);
		
		GUI.EndGroup();
		
		if (GUI.Button(new Rect(58, 385, 180, 42), "ok", style))
		{
			ApplySettings();
		}

		if (GUI.Button(new Rect(253, 385, 180, 42), "cancel", style))
		{
			enabled = false;
		}
	}
	
	void ApplySettings()
	{
		// In the editor, nothing is applied.
		if (Application.isEditor)
			return;
		
		// Splitting "1920 x 1080" on 'x' and space yields "1920", two empty strings and "1080", so
		// the height is s[3].
		string[] s = resolutions[resolutionIndex].Split(new char[]{'x', ' '});
		Screen.SetResolution(int.Parse(s[0]), int.Parse(s[3]), bFullscreen);
		// Passing false asks Unity not to apply the expensive parts of the quality change.
		QualitySettings.SetQualityLevel(qualityIndex, false);
		Sound.mute = bMute;
		// Converts the percent back to 0..1, so 70 becomes 0.7.
		Sound.volume = volume / 100f;
	}
	
	public void Show()
	{
		enabled = true;
	}
	
	public void Hide()
	{
		enabled = false;
	}
}
