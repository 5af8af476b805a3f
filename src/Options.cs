/*
 * Drives an options menu that keeps chosen indices for resolution, quality and difficulty, plus
 * slider and toggle widgets for volume, fullscreen, mute and sensitivity. On start and on
 * GetSettings it reads the live state from Screen, QualitySettings, Sound, PlayerPrefs and Game
 * into these fields and redraws the labels. Applying pushes the choices back out; a change of
 * screen size or fullscreen opens a confirmation window with a countdown that reverts the screen
 * unless AcceptSettings runs first. Accepting saves through Settings.Save and raises onAccept,
 * while reverting re-reads settings, reopens the options window and raises onRestore.
 */
using UnityEngine;
using System.Collections;

public class Options : MonoBehaviour {
	
	public GameObject windowOptions;
	public GameObject windowAccept;
	public TextMesh resolutionText;
	
	/// <summary>
	/// Index into resolutions; GetScreenSettings moves it to the entry matching the current screen
	/// size.
	/// </summary>
	[SerializeField]
	private int resolutionIndex;

	public string[] resolutions = new string[0];
	private Resolution[] res = new Resolution[0];
	
	/// <summary>
	/// Screen size and fullscreen state that RestoreScreenSettings reverts to; StoreScreenSettings
	/// refreshes it at the start of every GetSettings.
	/// </summary>
	private Resolution oldResolution = new Resolution();
	private bool oldFullscreen;

	public TextMesh qualityText;

	[SerializeField]
	private int qualityIndex;

	public string[] qualities = new string[0];

	public TextMesh difficultyText;
	public string[] difficulties = new string[]{"Easy", "Normal", "Hard"};
	/// <summary>
	/// NextDifficulty and PreviousDifficulty wrap over 0 to 2, matching the three names in
	/// difficulties.
	/// </summary>
	public int difficultyIndex = 2;

	public GUISliderBase volumeSlider;
	public GUIToggleBase fullscreenToggle;
	public GUIToggleBase muteToggle;
	public GUISliderBase sensitivitySlider;
	
	private float oldVolume = 1;

	public TextMesh countdown;
	/// <summary>
	/// Seconds left in the confirmation countdown; AcceptSettings, RestoreScreenSettings and
	/// ApplyScreenSettings set it back to 10.
	/// </summary>
	public float waitFor = 10;

	public Sender onRestore = new Sender();
	public Sender onAccept = new Sender();

	/// <summary>
	/// These properties read and write the widgets directly, so the widget value is the only stored
	/// copy of each setting.
	/// </summary>
	public float volume {
		get { return volumeSlider.Value; }
		set { volumeSlider.Value = value; }
	}
	
	public bool fullscreen {
		get { return fullscreenToggle.Value; }
		set { fullscreenToggle.Value = value; }
	}
	
	public bool mute {
		get { return muteToggle.Value; }
		set { muteToggle.Value = value; }
	}
	
	public float sensitivity {
		get { return sensitivitySlider.Value; }
		set { sensitivitySlider.Value = value; }
	}
	
	private void Start() {

		Resolution[] res = Screen.resolutions;
		resolutions = new string[res.Length];
		for (int i = 0; i < resolutions.Length; i++) {
			// Each entry is width, a dot, then height, for example "1280.720"; the apply methods
			// split on the dot and parse both halves back to integers.
			resolutions[i] = res[i].width+"."+res[i].height;
		}

		qualities = QualitySettings.names;
		
		// The returned value is used directly as an index into difficulties, so it must lie in 0
		// to 2.
		difficultyIndex = Game.GetDifficulty();
		difficultyText.text = difficulties[difficultyIndex];

		GetSettings();

		float dt = Game.deltaTime;
	}

	public void GetSettings() {
		// The revert target is captured before anything else so it reflects the screen as it is
		// right now; the screen fields are read last, at the end of the frame.
		StoreScreenSettings();
		RedrawSettings();
		GetMiscSettings();
		StartCoroutine(GetScreenSettings());
	}
	
	private void StoreScreenSettings() {
		oldResolution.width = Screen.width;
		oldResolution.height = Screen.height;
		oldFullscreen = Screen.fullScreen;
	}
	
	private IEnumerator GetScreenSettings() {
		// Screen is read only after the current frame ends, and the labels are drawn a second time
		// once the index is known.
		yield return new WaitForEndOfFrame();
		
		Resolution[] res = Screen.resolutions;
		Resolution currentRes = new Resolution();
		currentRes.width = Screen.width;
		currentRes.height = Screen.height;
		// When several entries share the current size the last one wins; when none matches,
		// resolutionIndex keeps its previous value.
		for (int i = 0;  i < res.Length; i++) {
			if (res[i].width == currentRes.width 
			    && res[i].height == currentRes.height) {
				resolutionIndex = i;	
			}
		}
		fullscreen = Screen.fullScreen;
		
		RedrawSettings();
	}

	private void GetMiscSettings() {
		qualityIndex = QualitySettings.GetQualityLevel();
		mute = Sound.mute;
		volume = Sound.volume;
		sensitivity = GetSensitivity();
	}
	
	private void RedrawSettings() {
		resolutionText.text = resolutions[resolutionIndex];
		qualityText.text = qualities[qualityIndex];
		difficultyText.text = difficulties[difficultyIndex];
		fullscreenToggle.Value = fullscreen;
		muteToggle.Value = mute;
		volumeSlider.Value = volume;
	}
	
	private void ApplySettings() {	
		if (QualitySettings.GetQualityLevel() != qualityIndex)
			QualitySettings.SetQualityLevel(qualityIndex, false);
		
		Sound.mute = mute;
		Sound.volume = volume;

		SetSensitivity(sensitivity);

		Game.SetDifficulty(difficultyIndex);
		
		string[] resolution = resolutions[resolutionIndex].Split('.');
		
		// The screen is only reset when fullscreen or either dimension differs; otherwise the
		// settings are accepted straight away with no countdown.
		if (Screen.fullScreen != fullscreen
		    || int.Parse(resolution[0]) != Screen.width
		    || int.Parse(resolution[1]) != Screen.height) {
			
			fullscreen = fullscreenToggle.Value;
			
			Screen.SetResolution(int.Parse(resolution[0]), int.Parse(resolution[1]), fullscreen);
			// Started by name so that StopCoroutine with the same string in AcceptSettings and
			// RestoreScreenSettings can stop it.
			StartCoroutine("ApplyScreenSettingsCoroutine");
		} else {
			AcceptSettings ();
		}
	}

	private void ApplyMiscSettings() {	
		if (QualitySettings.GetQualityLevel() != qualityIndex)
			QualitySettings.SetQualityLevel(qualityIndex, false);
		
		Sound.mute = mute;
		Sound.volume = volume;
		
		SetSensitivity(sensitivity);
		Game.SetDifficulty(difficultyIndex);
	}
	
	private void ApplyScreenSettings() {
		string[] resolution = resolutions[resolutionIndex].Split('.');

		int width = int.Parse(resolution[0]);
		int height = int.Parse(resolution[1]);

		if (Screen.fullScreen != fullscreen || width != Screen.width || height != Screen.height) {
			Screen.SetResolution(width, height, fullscreen);
			waitFor = 10;
			StartCoroutine("ApplyScreenSettingsCoroutine");
		} else {
			AcceptSettings ();
		}
	}
	
	/// <summary>
	/// Waits two frames after the resolution request, shows the accept window, then counts waitFor
	/// down by Game.deltaTime once per frame; reaching zero reverts the screen.
	/// </summary>
	private IEnumerator ApplyScreenSettingsCoroutine() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		windowAccept.SetActiveRecursively(true);
		while (waitFor > 0) {
			// Shows whole seconds, so with waitFor at 9.7 the label reads 10.
			countdown.text = Mathf.Round(waitFor).ToString();
			waitFor -= Game.deltaTime;
			yield return null;
		}
		RestoreScreenSettings();
	}
	
	private void AcceptSettings() {
		// Closing the window and stopping the countdown keep the pending revert from running after
		// the user accepts.
		windowAccept.SetActiveRecursively(false);
		StopCoroutine("ApplyScreenSettingsCoroutine");
		waitFor = 10;
		// The accepted screen becomes the revert target.
		StoreScreenSettings();
		Settings.Save();
		onAccept.Send(this);
	}
	
	private void RestoreScreenSettings() {
		waitFor = 10;
		// Puts back the size and fullscreen state captured by the last StoreScreenSettings.
		Screen.SetResolution(oldResolution.width, oldResolution.height, oldFullscreen);
		StopCoroutine("ApplyScreenSettingsCoroutine");
		StartCoroutine("RestoreOptionsWindow");
	}
	
	private IEnumerator RestoreOptionsWindow() {
		windowAccept.SetActiveRecursively(false);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// Re-reads settings once the revert is in place, which also captures the reverted screen
		// as the new revert target.
		GetSettings();
		windowOptions.SetActiveRecursively(true);

		onRestore.Send(this);
	}
	
	private void SetSensitivity(float value) {
		PlayerPrefs.SetFloat("sensitivity", value);
		
		if (Camera.main != null) {
			// DontRequireReceiver lets a camera without an UpdateSensitivity handler ignore the
			// message without error.
			Camera.main.gameObject.SendMessage("UpdateSensitivity", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private float GetSensitivity() {
		// The key and the 0.3 default are the same ones Settings.Read uses.
		return PlayerPrefs.GetFloat("sensitivity", 0.3f);
	}
	
	private void NextResolution() {
		// Wraps around, so from the last index it goes to 0, and PreviousResolution goes from 0 to
		// the last.
		if (resolutionIndex < Screen.resolutions.Length-1) {
			resolutionIndex++;
		} else {
			resolutionIndex = 0;
		}
		resolutionText.text = resolutions[resolutionIndex];
	}
	
	private void PreviousResolution() {
		if (resolutionIndex > 0) {
			resolutionIndex--;
		} else {
			resolutionIndex = Screen.resolutions.Length-1;
		}
		resolutionText.text = resolutions[resolutionIndex];
	}

	private void NextQuality() {
		qualityIndex = Next(qualityIndex, 0, qualities.Length-1);
		qualityText.text = qualities[qualityIndex];
	}
	
	private void PreviousQuality() {
		qualityIndex = Previous(qualityIndex, 0, qualities.Length-1);
		qualityText.text = qualities[qualityIndex];
	}

	private void NextDifficulty() {
		difficultyIndex = Next(difficultyIndex, 0, 2);
		difficultyText.text = difficulties[difficultyIndex];
	}
	
	private void PreviousDifficulty() {
		difficultyIndex = Previous(difficultyIndex, 0, 2);
		difficultyText.text = difficulties[difficultyIndex];
	}

	/// <summary>
	/// Wraps within min to max inclusive: Next(2, 0, 2) returns 0 and Previous(0, 0, 2) returns 2.
	/// </summary>
	public static int Next(int number, int min, int max) {
		number++;
		if (number > max) number = min;
		return number;
	}

	public static int Previous(int number, int min, int max) {
		number--;
		if (number < min) number = max;
		return number;
	}
}
