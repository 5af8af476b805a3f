/*
 * Applies the saved screen size, fullscreen flag and quality level from PlayerPrefs on Awake,
 * falling back to fixed defaults, and can write the current values back. It uses the same keys as
 * Settings, so values saved by one are read by the other.
 */
using UnityEngine;

public class ReadSettings : MonoBehaviour {
	private int defaultFullscreen = 0;
	private int defaultScreenWidth = 1280;
	private int defaultScreenHeight = 720;
	private int defaultQualityLevel = 3;
	
	private void Awake() {
		Read();
	}

	public void Read() {
		int screenWidth = PlayerPrefs.GetInt("ScreenWidth", defaultScreenWidth);
		int screenHeight = PlayerPrefs.GetInt("ScreenHeight", defaultScreenHeight);
		// Stored as an int; any value other than 1 counts as windowed.
		bool fullscreen = PlayerPrefs.GetInt("Fullscreen", defaultFullscreen) == 1;

		// SetResolution is only requested when size or fullscreen actually differs from the
		// current screen.
		if (ResolutionChanged(screenWidth, screenHeight, fullscreen))
			Screen.SetResolution(screenWidth, screenHeight, fullscreen);
	
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", defaultQualityLevel));
	}

	public static void Save() {
		PlayerPrefs.SetInt("ScreenWidth", Screen.width);
		PlayerPrefs.SetInt("ScreenHeight", Screen.height);
		PlayerPrefs.SetInt("Fullscreen", Screen.fullScreen ? 1 : 0);
		PlayerPrefs.SetInt("Quality", QualitySettings.GetQualityLevel());
	}

	private bool ResolutionChanged(int width, int height, bool fullscreen) {
		return Screen.width != width || Screen.height != height || !(Screen.fullScreen == fullscreen);
	}
}
