/*
 * Holds items and weapons in arrays that start empty, so lookups never meet a null array. The
 * arrays are passed by ref to ArrayOps, so those helpers can replace them. Adding a weapon makes
 * it current, and removing any weapon clears current. The string overloads match items by name,
 * and the two-argument Contains matches by type as well.
 */
using UnityEngine;
using System;

[Serializable]
public class Inventory
{
	Item[] items;
	Weapon[] weapons;
	Weapon current;

	public Inventory ()
	{
		items = new Item[0];
		weapons = new Weapon[0];
	}

	public void Add (Item item)
	{
		ArrayOps.Add<Item>(ref items, item);
	}

	public void Add (string item)
	{
		Item newItem = new Item(item, "none");
		Add(newItem);
	}

	public void Add (Weapon weapon)
	{
		ArrayOps.Add<Weapon>(ref weapons, weapon);
		current = weapon;
	}

	public void Remove (Item item)
	{
		ArrayOps.Remove<Item>(ref items, item);
	}

	public void Remove (string name)
	{
		// foreach reads the items array once, so Remove swapping the field does not disturb the
		// loop, and every item with this name is removed.
		foreach (Item item in items)
		{
			if (item.name == name)
				Remove(item);
		}
	}

	public void Remove (Weapon weapon)
	{
		ArrayOps.Remove<Weapon>(ref weapons, weapon);
		current = null;
	}

	public bool Contains (Item item)
	{
		return ArrayOps.Contains<Item>(items, item);
	}

	public bool Contains (string name)
	{
		foreach (Item item in items)
		{
			if (item.name == name)
				return true;
		}
		return false;
	}

	public bool Contains (string name, string type)
	{
		foreach (Item item in items)
		{
			if (item.name == name && item.type == type)
				return true;
		}
		return false;
	}
}
