using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Helpers for plain arrays. Add and Remove replace the array with a new one, so a loop over the
/// old array is not disturbed.
/// </summary>
public static class ArrayOps
{
	public static void Add<T>(ref T[] array, T item)
	{
		System.Array.Resize(ref array, array.Length + 1);
		array[array.Length - 1] = item;
	}

	/// <summary>
	/// Removes the first element equal to item; an array without it is left as it was.
	/// </summary>
	public static void Remove<T>(ref T[] array, T item)
	{
		List<T> list = new List<T>(array);
		list.Remove(item);
		array = list.ToArray();
	}

	public static bool Contains<T>(T[] array, T item)
	{
		return System.Array.IndexOf(array, item) >= 0;
	}

	/// <summary>
	/// An element picked at random; the array must not be empty.
	/// </summary>
	public static T RandomSelect<T>(T[] array)
	{
		return array[Random.Range(0, array.Length)];
	}
}
