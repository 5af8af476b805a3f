using UnityEngine;

public class SpriteAnimator : MonoBehaviour {

    public int columns = 4;
    public int rows = 4;
    public float fps = 5;

    private int rowNumber;
    private int columnNumber;

    private Vector2 offset = Vector2.zero;
	
	// Update is called once per frame
	void Update () {
        SetAnimationSprite(columns, rows, rowNumber, columnNumber, columns * rows, (int)(Time.time * fps));
	}

    /// <summary>
    /// The caller passes all tiles and the index reached at fps tiles a second.
    /// </summary>
    void SetAnimationSprite(int columns, int rows, int rowNumber, int columnNum, int tileCount, int tileIndex) {
        int index = tileIndex;

        index %= tileCount;

        //Size of every tile
        Vector2 size = new Vector2(1.0f / columns, 1.0f / rows);

        //split into horizontal and vertical index
        int uIndex = index % columns;
        int vIndex = index / columns;

        //build offset
        offset = new Vector2((uIndex + columnNum) * size.x, 1.0f - size.y - (vIndex + rowNumber) * size.y);

        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
