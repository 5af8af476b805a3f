/*
 * Resizes a GUITexture every frame to cover the screen, either stretched or scaled to full width
 * or full height while keeping the texture's aspect ratio.
 */
using UnityEngine;

public class ResizeToScreen : MonoBehaviour 
{
	public enum Mode
	{
		Stretch,
		FitWidth,
		FitHeight
	}
	
	public Mode mode = Mode.Stretch;
	
	void Awake () 
	{
		Resize();
	}
	
	void Update () 
	{
		Resize();
	}
	
	public void Resize()
	{
		guiTexture.enabled = true;
		
		transform.position = new Vector3(0.5f, 0.5f, transform.position.z);
		// Zero x and y scale let pixelInset alone size the texture, and each inset below is
		// centered on the middle of the viewport.
		transform.localScale = new Vector3(0, 0, 1);

		float ratio = 0.0f;
		ratio = (float)guiTexture.texture.width / guiTexture.texture.height;
		float width = 0.0f;
		float height = 0.0f;
		
		int w = 0;
		int h = 0;
		
		if (Screen.fullScreen)
		{
			w = Screen.currentResolution.width;
			h = Screen.currentResolution.height;
		}
		else
		{
			w = Screen.width;
			h = Screen.height;
		}


		switch (mode)
		{
		case Mode.Stretch:
			width = (float)w + 2;
			height = (float)h + 2;
			guiTexture.pixelInset = new Rect(-width/2, -height/2, width, height);
			break;
		case Mode.FitWidth:
			width = (float)w + 2;
			// A 1024x512 texture (ratio 2) on a 1280-wide screen gives 1282 by 641; the extra 2 px
			// reach one pixel past each edge.
			height = (float)(w + 2)/ratio;
			guiTexture.pixelInset = new Rect(-width/2, -height/2, width, height);
			break;
		case Mode.FitHeight:				
			width = ((float)h + 2) * ratio;
			height = (float)h + 2;
			guiTexture.pixelInset = new Rect(-width/2, -height/2, width, height);
			break;
		}
	}
}
