/*
 * Keeps player preferences in PlayerPrefs and applies them at startup. Read pushes the stored
 * screen size, fullscreen flag, quality, mute and volume into Screen, QualitySettings and Sound,
 * using the constants below when a key is missing. Save writes the current live values back under
 * the same keys and runs on application quit. Reset overwrites the stored keys with the defaults
 * and then calls Read so they take effect at once.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
	
	private const int defaultScreenWidth = 1280;
	private const int defaultScreenHeight = 720;
	private const int defaultFullscreen = 0;
	private const int defaultQualityLevel = 3;
	private const float defaultSoundVolume = 1f;
	private const int defaultMuteSound = 0;
	private const float defaultMouseSensitivity = 0.3f;
	private const int defaultDifficultyLevel = 2;
	
	/// <summary>
	/// Applies stored screen, quality and sound, then survives scene loads so OnApplicationQuit can save.
	/// </summary>
	private void Awake() {
		Read();
		DontDestroyOnLoad(gameObject);
	}
	
	private void OnApplicationQuit() {
		Save();
	}
	
	public static void Read() {
		int screenWidth = PlayerPrefs.GetInt("ScreenWidth", defaultScreenWidth);
		int screenHeight = PlayerPrefs.GetInt("ScreenHeight", defaultScreenHeight);
		
		// Fullscreen is stored as 1 or 0; anything else reads as windowed.
		bool fullscreen = PlayerPrefs.GetInt("Fullscreen", defaultFullscreen) == 1;
		if (ResolutionChanged(screenWidth, screenHeight, fullscreen))
			Screen.SetResolution(screenWidth, screenHeight, fullscreen);
		
		
		// Quality is set unconditionally, even when it already matches.
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", defaultQualityLevel));
		
		// Mute is set before volume, so while muted Sound keeps the stored volume as the level to
		// restore on unmute.
		Sound.mute = PlayerPrefs.GetInt("Mute", defaultMuteSound) == 1;
		Sound.volume = PlayerPrefs.GetFloat("Volume", defaultSoundVolume);
		float sensitivity = PlayerPrefs.GetFloat("sensitivity", defaultMouseSensitivity);
		int difficulty = PlayerPrefs.GetInt("difficulty", defaultDifficultyLevel);
	}
	
	public static void Save() {
		PlayerPrefs.SetInt("ScreenWidth", Screen.width);
		PlayerPrefs.SetInt("ScreenHeight", Screen.height);
		PlayerPrefs.SetInt("Fullscreen", Screen.fullScreen ? 1 : 0);
		PlayerPrefs.SetInt("Quality", QualitySettings.GetQualityLevel());
		
		PlayerPrefs.SetFloat("Volume", Sound.volume);
		PlayerPrefs.SetInt("Mute", Sound.mute ? 1 : 0);
	}
	
	public static void Reset() {
		PlayerPrefs.SetInt("ScreenWidth", defaultScreenWidth);
		PlayerPrefs.SetInt("ScreenHeight", defaultScreenHeight);
		PlayerPrefs.SetInt("Fullscreen", defaultFullscreen);
		PlayerPrefs.SetInt("Quality", defaultQualityLevel);
		
		PlayerPrefs.SetFloat("Volume", defaultSoundVolume);
		PlayerPrefs.SetInt("Mute", defaultMuteSound);
		
		Read();
	}
	
	private static bool ResolutionChanged(int width, int height, bool fullscreen) {
		// True when either dimension or the fullscreen flag differs, so Read skips a redundant
		// SetResolution.
		return Screen.width != width || Screen.height != height || !(Screen.fullScreen == fullscreen);
	}
}
