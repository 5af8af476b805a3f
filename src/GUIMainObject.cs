/*
 * Central in-game GUI controller, reached as a singleton. Each frame it either handles the restart
 * prompt on its own, or it moves the custom cursor, toggles pause on Escape and the FPS counter on
 * F3, and feeds the frame's mouse movement to one registered listener. Pausing is gated by
 * canPause and switches the ingame menu scene, vignette, cursor and Game.pause together. Messages
 * fade in and out by tweening every renderer's _Color alpha with iTween. Static helpers let other
 * code reach the shared instance for crosshair text, popups and the restart prompt.
 */
using UnityEngine;
using System.Collections;


public class GUIMainObject : Singleton<GUIMainObject> 
{
	
	public AudioClip overSound;
	public AudioClip downSound;
	
	/// <summary>
	/// Start fills these slots by child path, and they are indexed through GuiScenes casts.
	/// ShowGUIScene and HideGUIScene throw if given an index outside the array.
	/// </summary>
	public Transform[] guiScenes = new Transform[2];
	public Transform tempscene;
	public Transform mouseRestart;
	public Options options;
	public GUIMessage message;
	public Transform crosshairMessage;
	public Transform fpsCounter;
	public GameObject cursor;
	public GameObject vignette;
	public bool canPause = false;
	
	public static bool paused = false;
	private GameObject mouseListener;
	public Color ButtonColorDefault = Color.white;
	public Color ButtonColorOver = Color.white;
	public Color ButtonColorDown = Color.white;

	public CursorSettings Cursor = new CursorSettings();
	/// <summary>
	/// Mouse position in pixels from the end of the previous Update; GetMouseDelta subtracts it
	/// from the current position.
	/// </summary>
	private Vector3 mouseOldPosition = Vector3.zero;
	[SerializeField] private float messageTime = -100;
	private bool isHidden = true;
	private bool isFadingIn, isFadingOut;
	// Set by the first click on the restart prompt, so a click during its hide delay does nothing.
	private bool restartChosen;
	
	[System.Serializable]
	public class CursorSettings
	{
		public bool useCustomCursor;
		public Texture2D texture;
		public Transform cursor;
		public bool hideOnStart;
		public bool showOnPause;
		
		/// <summary>
		/// Builds a cursor object on the Gui layer only when useCustomCursor is set. Otherwise
		/// cursor keeps whatever was assigned, and Show and UpdatePosition skip it if it is null.
		/// </summary>
		public void Create(int size)
		{
			if (useCustomCursor)
			{
				cursor = new GameObject("Cursor").transform;
				cursor.gameObject.layer = Layers.Gui;
				
				// With zero x and y scale, pixelInset alone sets the GUITexture's size. The inset
				// (0, -size, size, size) hangs the texture below and to the right of its position,
				// so with size 24 its top-left corner sits on the mouse point.
				cursor.localScale = Vector3.forward;
				cursor.gameObject.AddComponent<GUITexture>();
				cursor.guiTexture.texture = texture;
				cursor.guiTexture.pixelInset = new Rect(0, -size, size, size);
				if (hideOnStart) Show(false);
			}
		}
		
		public void Show(bool show)
		{
			if (cursor != null) cursor.gameObject.active = show;
		}
		
		public void UpdatePosition()
		{
			if (cursor != null && cursor.gameObject.active)
			{
				Vector3 pos = Input.mousePosition;
				// Pixels become viewport fractions; for example, x 640 on a 1280-wide screen gives
				// 0.5. The large z draws the cursor above other GUITextures.
				cursor.position = new Vector3(pos.x / Screen.width, pos.y / Screen.height, 10000);
			}
		}
		
		/// <summary>
		/// Center, Switch and Default use cursor without checking it, so they need Create to have
		/// built one first.
		/// </summary>
		public void Center()
		{
			Vector3 center = new Vector3(0.5f, 0.5f, 0);
			if (cursor.position != center)
			{
				cursor.position = center;
			}
		}
		
		public void Switch(Texture newTexture)
		{
			cursor.guiTexture.texture = newTexture;
		}
		
		public void Default()
		{
			cursor.guiTexture.texture = texture;
		}
	}
	
	public class SoundInfo
	{
		public AudioSource audio;
		public float currentTime;
	}
	
	// Use this for initialization
	void Start () {
		// 24 is the cursor size in pixels. The system cursor is hidden only when a custom cursor
		// object exists, and hideOnStart also locks it.
		Cursor.Create(24);
		if (Cursor.useCustomCursor)
		{
			if (Cursor.cursor != null)
			{	// hide the mouse cursor, when using custom cursor
				Screen.showCursor = false;
			}
			else
			{
				Screen.showCursor = true;
			}
			Screen.lockCursor = Cursor.hideOnStart;
		}
		
		guiScenes[(int)GuiScenes.GuiIngameIntro] = transform.Find("HUDCamera/IngameMenu");
		guiScenes[(int)GuiScenes.GuiMessage] = transform.Find("HUDCamera/MessageWindow");
	}
	
	void Update()
	{
        // Cleared every frame, so crosshair text stays on screen only while some code sets it
        // again each frame.
        SetCrosshairText(string.Empty);
        // While the restart prompt is up, it owns the mouse: a left click restarts from the
        // checkpoint and a right click ends the game. The early return skips cursor, pause, F3 and
        // listener handling.
        if (mouseRestart != null && mouseRestart.gameObject.active)
        {
            if (!restartChosen && Input.GetMouseButtonUp(0))
            {
                restartChosen = true;
                StartCoroutine(HideMouseRestart());
                Game.RestartCheckpoint();
            }
            if (!restartChosen && Input.GetMouseButtonUp(1))
            {
                restartChosen = true;
                StartCoroutine(HideMouseRestart());
                Game.GameOver();
            }
            return;
        }

		Cursor.UpdatePosition();
		
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape closes an open options window and then toggles pause; PauseGame(bool) does
			// nothing when canPause is false.
			if (options.windowOptions.active) HideOptions();
			PauseGame(!Game.pause);
		}
		
		if (Input.GetKeyUp(KeyCode.F3) && fpsCounter != null)
		{
			fpsCounter.gameObject.active = !fpsCounter.gameObject.active;
		}

		if (mouseListener != null)
		{
			// The registered object receives OnMouse with this frame's pixel movement; a move from
			// (100,200) to (110,195) sends (10,-5,0).
			mouseListener.SendMessage("OnMouse", GetMouseDelta());
		}
		mouseOldPosition = Input.mousePosition;
	}
	
	
	/// <summary>
	/// Only one listener is kept, and setting another replaces the previous one.
	/// </summary>
	public void SetMouseListener(GameObject go)
	{
		mouseListener = go;
	}	
	
	public void RemoveMouseListener()
	{
		mouseListener = null;
	}

    public static void ShowMouseRestart()
    {
        Singleton<GUIMainObject>.Instance.mouseRestart.gameObject.SetActiveRecursively(true);
        GameObject background = Singleton<GUIMainObject>.Instance.mouseRestart.Find("Background").gameObject;
        // Fades the prompt background to a translucent red over one second.
        Fader.FadeTo(background, new Color(1.0f, 0.1f, 0.0f, 0.58f), 1f);
    }

    /// <summary>
    /// Hides the prompt one second after a choice and resets the background alpha to 0, so the next
    /// ShowMouseRestart fades in from transparent. Only after that does it allow another choice.
    /// </summary>
    IEnumerator HideMouseRestart()
    {
        yield return new WaitForSeconds(1f);
        mouseRestart.gameObject.SetActiveRecursively(false);
        mouseRestart.Find("Background").renderer.material.color = new Color(1.0f, 0.1f, 0.0f, 0.0f);
        restartChosen = false;
    }

	private Vector3 GetMouseDelta()
	{
		return Input.mousePosition - mouseOldPosition;
	}

	private void ShowOptions()
	{
		options.GetSettings();
		options.windowOptions.SetActiveRecursively(true);
	}
	
	private void HideOptions()
	{
		options.windowOptions.SetActiveRecursively(false);
	}
	
	public void SetMessage(Transform messageObject, string text)
	{
        message.SetText(text);
	}
	
	public static void SetCrosshairText(string text)
	{
		if (Singleton<GUIMainObject>.Instance.crosshairMessage != null)
		{
			Singleton<GUIMainObject>.Instance.SetText(Singleton<GUIMainObject>.Instance.crosshairMessage, text);
		}
	}

	/// <summary>
	/// Writes to a GUIText if there is one, otherwise to a TextMesh; if neither exists, nothing
	/// happens.
	/// </summary>
	public void SetText(Transform messageObject, string text)
	{
		if (messageObject.guiText != null)
			messageObject.guiText.text = text;
		else if (messageObject.GetComponent<TextMesh>() != null)
			messageObject.GetComponent<TextMesh>().text = text;
	}
	
	public void PopupMessage(Transform _message)
	{
        message.Show();
	}

    /// <summary>
    /// Static entry point: it sets the text on the shared GUIMessage and leaves the fade in, hold
    /// and fade out to that component's state machine.
    /// </summary>
    public static void PopupMessage(string message)
    {
        Singleton<GUIMainObject>.Instance.message.SetText(message);
        Singleton<GUIMainObject>.Instance.message.Show();
    }
	
	public void PopupMessage(Transform message, string text)
	{
		PopupMessage(message);
		SetMessage(message, text);
	}
	
	/// <summary>
	/// The coroutines are started by name, and only when the object is in the opposite active
	/// state.
	/// </summary>
	public void ShowMessage(Transform message)
	{
		if (message.gameObject.active == false)
		{
			StartCoroutine("ShowMessageCoroutine", message);
		}
	}
	
	public void ShowMessage(GameObject message)
	{
		if (message.active == false)
		{
			StartCoroutine("ShowMessageCoroutine", message.transform);
		}
	}
	
	public void HideMessage(Transform message)
	{
		if (message.gameObject.active)
			StartCoroutine("HideMessageCoroutine", message);
	}

	public void HideMessage(GameObject message)
	{
		if (message.active)
			StartCoroutine("HideMessageCoroutine", message.transform);
	}
	
	void ShowMessageImmediate(Transform message)
	{
		if (message.gameObject.active == false) message.gameObject.SetActiveRecursively(true);
	}

	void HideMessageImmediate(Transform message)
	{
		if (message.gameObject.active) message.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Fades the message in, keeps it up for six seconds, then fades it out.
	/// </summary>
	IEnumerator PopupMessageCoroutine(Transform message)
	{
		StartCoroutine("ShowMessageCoroutine", message);
		yield return new WaitForSeconds(6);
		StartCoroutine("HideMessageCoroutine", message);
	}
	
	/// <summary>
	/// Fades every color to transparent over one second. It then restores full alpha before
	/// deactivating, so a later direct activation shows the object opaque.
	/// </summary>
	IEnumerator HideMessageCoroutine(Transform message)
	{
		isFadingOut = true;
		
		GameObject target = message.gameObject;
		iTween.ColorTo(target, new Color(1, 1, 1, 0), 1);
		
		yield return new WaitForSeconds(1);
		
		SetColor(message, new Color(1, 1, 1, 1));
		target.SetActiveRecursively(false);
		isFadingOut = false;
		isHidden = true;
	}

	/// <summary>
	/// Alpha is set to 0 before activation so the message never appears at full strength before the
	/// tween starts. isFadingIn is cleared after one frame, not when the one-second fade ends.
	/// </summary>
	IEnumerator ShowMessageCoroutine(Transform message)
	{		
		isHidden = false;
		isFadingIn = true;
		
		GameObject target = message.gameObject;
		SetColor(message, new Color(1, 1, 1, 0));
		target.SetActiveRecursively(true);
		iTween.ColorTo(target, new Color(1, 1, 1, 1), 1);
		yield return null;
		
		isFadingIn = false;
	}
	
	/// <summary>
	/// Recurses through every descendant and sets _Color on each renderer's material, the root's
	/// included.
	/// </summary>
	void SetColor(Transform go, Color color)
	{
		if (go.renderer != null)
		{
			go.renderer.material.SetColor("_Color", color);
		}
		
		foreach (Transform child in go.transform)
		{
			if (child != go)
			{
				SetColor(child, color);
			}
		}
	}
	
	public void StartGame()
	{
		
		
	}
	
	/// <summary>
	/// Opens the ingame menu scene, vignette and cursor, then sets Game.pause; UnpauseGame reverses
	/// each step. Both do nothing unless canPause is true.
	/// </summary>
	public void PauseGame()
	{
		if (canPause)
		{
			ShowGUIScene((int)GuiScenes.GuiIngameIntro);
			vignette.active = true;
			Cursor.Show(true);
			Game.pause = true;
		}
	}
	
	public void PauseGame(bool pause)
	{
		if (canPause)
		{
			if (pause)
				PauseGame();
			else
				UnpauseGame();
		}
	}

	public void UnpauseGame()
	{
		if (canPause)
		{
			HideGUIScene((int)GuiScenes.GuiIngameIntro);
			vignette.active = false;
			Cursor.Show(false);
			Game.pause = false;
		}
	}
	
	/// <summary>
	/// Hovering plays overSound through Sound and tints the button; OnButtonExit and OnButtonUp
	/// restore ButtonColorDefault.
	/// </summary>
	public void OnButtonOver(GameObject button)
	{
		Sound.PlaySound(Sound.Hash("target", gameObject, "clip", overSound, "oneshot", true, "skip", true));
		button.renderer.material.color = ButtonColorOver;
	}

	public void OnButtonDown(GameObject button)
	{
		Sound.PlaySound(gameObject, downSound, true);
		button.renderer.material.color = ButtonColorDown;
	}
	
	public void OnButtonExit(GameObject button)
	{
		button.renderer.material.color = ButtonColorDefault;
	}
	
	public void OnButtonUp(GameObject button)
	{
		button.renderer.material.color = ButtonColorDefault;
	}

	public static void Show(GameObject sceneObject)
	{
		sceneObject.SetActiveRecursively(true);
	}

	public static void Hide(GameObject sceneObject)
	{
		sceneObject.SetActiveRecursively(false);
	}

	public void ShowGUIScene(int sceneId)
	{
		Transform scene = guiScenes[sceneId].transform;
		scene.gameObject.SetActiveRecursively(true);
	}

	public void ShowGUIScene(GameObject sceneObject)
	{
		sceneObject.SetActiveRecursively(true);
	}

	public void HideGUIScene(int sceneId)
	{
		Transform scene = guiScenes[sceneId].transform;
		scene.gameObject.SetActiveRecursively(false);
	}

	public void HideGUIScene(GameObject sceneObject)
	{
		sceneObject.SetActiveRecursively(false);
	}
			
	// SCENES
	public void InitStartMenu()
	{
		ShowMainMenu();
		HideStartMenu();
		HideOptionsMenu();
		HideExitMenu();
	}
	
	public void ShowMainMenu()
	{
		if (PlayerPrefs.GetInt("SavedLevel", 3) > 3)
		{
		}
	}
	
	public void HideMainMenu()
	{
	}
	
	public void ShowStartMenu()
	{
		if (PlayerPrefs.GetInt("SavedLevel", 3) > 3)
		{
		}
	}
	
	public void HideStartMenu()
	{
	}
	
	public void ShowOptionsMenu()
	{
	}
	
	public void HideOptionsMenu()
	{
	}
	
	public void ShowExitMenu()
	{
	}
	
	public void HideExitMenu()
	{
	}
	
	/// <summary>
	/// Showing the menu unlocks the system cursor, and hiding it locks the cursor again. The custom
	/// cursor follows only when showOnPause is set and a cursor object exists.
	/// </summary>
	public void ShowIngameMenu(bool show)
	{
		Screen.lockCursor = !show;
		if (Cursor.showOnPause == true && Cursor.cursor != null)
			Cursor.Show(show);
	}
	
	public void ShowIngameMenu()
	{
		ShowIngameMenu(true);
	}
	
	public void HideIngameMenu()
	{
		ShowIngameMenu(false);
	}
	
	public void ShowGameOverMenu()
	{
	}
	
	public void HideGameOverMenu()
	{
	}
	
	public void Dummy()
	{
		
	}
}
