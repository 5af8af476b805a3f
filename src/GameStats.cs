/*
 * Holds one static menu id shared across the game, set through SetMenu.
 */
using UnityEngine;

public class GameStats : MonoBehaviour {
	
	public static int menuId = 0;

	public static void SetMenu(int id) {
		menuId = id;
	}
}
