/*
 * Plain name and type pair; the parameterless constructor gives name "item" and type "type".
 */
using UnityEngine;

public class Item
{
	public string name = "item";
	public string type = "type";

	public Item ()
	{
		name = "item";
		type = "type";
	}

	public Item (string itemName, string itemType)
	{
		name = itemName;
		type = itemType;
	}
}
