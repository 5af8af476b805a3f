/*
 * Switch flips the material's colorName property between the value recorded in Start and
 * targetColor; any value other than the original is set back to it.
 */
using UnityEngine;

public class SwitchColor : MonoBehaviour {

	private Color origColor;
	public Color targetColor;

	public string colorName = "_Color";

	private void Start(){
		origColor = renderer.material.GetColor (colorName);
	}

	private void Switch(){
		Debug.Log ( "Switch" );
		if(renderer.material.GetColor (colorName) == origColor){
			renderer.material.SetColor (colorName, targetColor);
		}else{
			renderer.material.SetColor (colorName, origColor);
		}
	}

}
