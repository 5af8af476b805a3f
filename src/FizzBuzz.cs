using UnityEngine;

public class FizzBuzz : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Runs 0 to 99; 0 is divisible by both 3 and 5, so the first line logs FizzBuzz.
		for(int i = 0;i < 100;i++)
		{
			if
			(
				i % 3 == 0
			)
			{
				if
				(
					i % 5 == 0
				)
				{
					Debug.Log("i: " + i + " FizzBuzz");
				}
				else
				{
					Debug.Log("i: " + i + " Fizz");
				}
			}
			else if
			(
				i % 5 == 0
			)
			{
				print("i: " + i + " Buzz");
			}
			else
			{
				print(i);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
