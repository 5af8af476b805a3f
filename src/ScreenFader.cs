/*
 * Fades this GUITexture's alpha to 0.6 on keypad 4, or to 0 on keypad 6, over TimeToFade seconds.
 */
using UnityEngine;

public class ScreenFader : MonoBehaviour {

	bool fading = false;
	float timeElapsed = 0;
	
	public float TimeToFade = 1;
	
	Color targetColor = Color.black;	
	
	private void Update () {
		
		
		if (Input.GetKeyUp(KeyCode.Keypad4) ){
			FadeIn();
		}else if (Input.GetKeyUp(KeyCode.Keypad6) ) {
			FadeOut();
		}
		
		
		if(timeElapsed >= TimeToFade){
			fading = false;
		}
		
		if(fading){
			// Lerps from the current colour by elapsed/TimeToFade, so each frame closes a growing
			// share of the remaining gap.
			guiTexture.color = Color.Lerp(guiTexture.color, targetColor, timeElapsed / TimeToFade);
			timeElapsed += Time.deltaTime;
		}
		
	}
	
	private void FadeIn () {
		timeElapsed = 0;

		targetColor = guiTexture.color;
		targetColor.a = 0.6f;
		fading = true;		
	}
	
	private void FadeOut () {
		timeElapsed = 0;

		targetColor = guiTexture.color;
		targetColor.a = 0;
		fading = true;		
	}
	
	
}
