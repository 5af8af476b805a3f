/*
 * Keeps one shared full-screen fade object, made lazily by iTween's CameraFadeAdd on the Gui
 * layer, plus black and white 2×2 textures built on first use. Every static screen fade calls
 * GetFader first, so none of them needs Init to have run. The GameObject overloads instead tween
 * the target's own colour alpha through iTween.
 */
using UnityEngine;

public class Fader : MonoBehaviour {
	
	private static GameObject fader;
	
	private static Texture black;
	
	private static Texture white;
	
	public static void Init () {
		GetFader();
	}
	
	public static void FadeIn () {
		GetFader();
		
		// Already fully clear at alpha 0 or below, so there is nothing to fade in from.
		if(fader.guiTexture.color.a <= 0)
			return;
		
		fader.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0);
		fader.guiTexture.texture = black;
		    iTween.CameraFadeFrom(1.0f,1f);
	}
	
	public static void FadeOut () {
		GetFader();
		// A call while the overlay is already at alpha 0.5 or more does nothing, so repeated level
		// loads don't restart the fade.
		if(fader.guiTexture.color.a >= 0.5f)
			return;
		
		fader.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0);
		fader.guiTexture.texture = black;
		    iTween.CameraFadeTo(0.5f,1f);
	}
	
	public static void FadeFromTo ( Color from, Color to, float time){
		GetFader();
		fader.guiTexture.color = from;
		fader.guiTexture.texture = white;
		iTween.ColorTo( fader, to, time );
	}
	
	public static void FadeIn (GameObject target) {
		FadeIn(target, 1);
	}
	
	public static void FadeIn (GameObject target, float time) {
		Color c = GetColor(target);
		// Alpha 0 here and 1 in FadeOut(target), so this overload makes the target transparent.
		c.a = 0;
		iTween.ColorTo(target, c, time);
	}
	
	public void FadeIn (float time) {
		FadeIn(gameObject, time);
	}
	
	public static void FadeOut (GameObject target) {
		FadeOut(target, 1);
	}
	
	public static void FadeOut (GameObject target, float time){
		Color c = GetColor(target);
		c.a = 1;
		iTween.ColorTo(target, c, time);
	}
	
	public void FadeOut (float time) {
		FadeOut(gameObject, time);
	}
	
	public static void FadeTo (GameObject target, Color color, float time) {
		// Running tweens are stopped first so the new colour tween does not compete with one in
		// progress.
		if(iTween.Count(target) != 0)
			iTween.Stop(target);
			
		iTween.ColorTo(target, color, time);
	}
	
	private static void GetFader () {
		if(fader == null){
			fader = iTween.CameraFadeAdd();
			fader.layer = Layers.Gui;
		}
		if(black == null){
			black = CameraTexture(Color.black);
		}
		if(white == null){
			white = CameraTexture(Color.white);
		}
	}
	
	private static Color GetColor(GameObject target){
		if(target.guiTexture != null)
			return target.guiTexture.color;
		else if(target.renderer != null)
			return target.renderer.material.color;
			
		// With neither component this is (0,0,0,0), so callers tween toward black with only the
		// alpha they set.
		return new Color();
	}
	
	
	public static Texture2D CameraTexture(Color color){
		
		Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		
		Color[] cols = new Color[4];
		for(int i = 0; i < cols.Length; i++){
			cols[i] = color;
		}
		
		texture.SetPixels(cols);
		
		texture.Apply();
	
		return texture;
	}
	
	
}
