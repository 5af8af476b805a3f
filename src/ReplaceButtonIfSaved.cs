/*
 * Shows the continue button instead of start when the saved level index exceeds 3, the default
 * Game uses when nothing is saved, or when test is set.
 */
using UnityEngine;

public class ReplaceButtonIfSaved : MonoBehaviour {

	public Transform startButton;
	public Transform continueButton;
	
	public bool test = false;

	void Start () {

		if( PlayerPrefs.GetInt ("SavedLevel", 3) > 3 ||  test == true ){
			startButton.gameObject.SetActiveRecursively( false );
			continueButton.gameObject.SetActiveRecursively (true);
		}else{
			startButton.gameObject.SetActiveRecursively( true );
			continueButton.gameObject.SetActiveRecursively (false);
		}

	}

}
