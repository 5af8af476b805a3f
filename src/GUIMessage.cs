/*
 * Fading message box driven by a four-state machine. Show fades every renderer in over one second,
 * OnShow then schedules Hide after showFor seconds, and Hide fades out and deactivates through
 * OnHide. Text goes to the TextMesh, or to a GUIText when there is no mesh.
 */
using UnityEngine;

public class GUIMessage : MonoBehaviour, IShowable
{
	public enum States
	{
		Visible,
		Hidden,
		FadingIn,
		FadingOut
	}
	
	public TextMesh mesh;
	public States state = States.Hidden;
	public float fadeTime = 1;
	public float showFor = 5;
	
	public void Show()
	{
		if (state == States.Hidden)
		{
			// Alpha is set to 0 before activation, so the box does not flash at full opacity.
			SetColor(transform, new Color(1, 1, 1, 0));
			gameObject.SetActiveRecursively(true);
			
			iTween.ColorTo(gameObject, iTween.Hash("color", new Color(1, 1, 1, 1),
				                                        "time",  1f,
				                                        "oncomplete", "OnShow"));
		}
		else if (state == States.FadingOut || state == States.FadingIn)
		{
			if (gameObject.active == false)
				gameObject.SetActiveRecursively(true);
			
			iTween.ColorTo(gameObject, iTween.Hash("color", new Color(1, 1, 1, 1),
				                                        "time",  1f,
				                                        "oncomplete", "OnShow"));
		}
		else if (state == States.Visible)
		{
			// If the message is already visible, this cancels the pending Hide and restarts the
			// showFor countdown, so repeated popups extend how long it stays up.
			CancelInvoke();
			OnShow();
			return;
		}
		// OnShow sets Visible once the fade-in ends.
		state = States.FadingIn;
	}
	
	public void Hide()
	{
		if (state == States.Visible || state == States.FadingIn)
		{
			iTween.ColorTo(gameObject, iTween.Hash(
				"color", new Color(1, 1, 1, 0),
				"time",  1f,
				"oncomplete", "OnHide"));
		}
		state = States.FadingOut;
	}
	
	private void OnShow()
	{
		Invoke("Hide", showFor);
		state = States.Visible;
	}

	private void OnHide()
	{
		// Full alpha is restored before deactivating; the next Show from the Hidden state sets it
		// back to 0.
		SetColor(transform, new Color(1, 1, 1, 1));
		gameObject.SetActiveRecursively(false);
		state = States.Hidden;
	}
	
	public void SetText(string text)
	{
		if (mesh != null)
		{
			mesh.text = text;
		}
		else if (guiText != null)
		{
			guiText.text = text;
		}
	}
	
	public string GetText()
	{
		if (mesh != null)
		{
			return mesh.text;
		}
		else if (guiText != null)
		{
			return guiText.text;
		}
		return string.Empty;
	}
	
	private void SetColor(Transform go, Color color)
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
}
