/*
 * Scrolls one texture property of one shared material by speed units per second. Because the
 * material is shared, every renderer using it scrolls too.
 */
using UnityEngine;

public class TextureScroll : MonoBehaviour 
{

	public int index = 0;
	public string texture = "_MainTex";
	public Vector2 speed = Vector2.zero;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
		Vector2 offset = renderer.sharedMaterials[index].GetTextureOffset(texture);
		
		renderer.sharedMaterials[index].SetTextureOffset(texture, offset + speed * Time.deltaTime);
	}
}
