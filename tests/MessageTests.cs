/*
 * Checks that the messenger keeps listeners of different arities apart under one event name, so
 * each Invoke reaches only handlers of its own signature. It also checks that removed handlers are
 * not called again. Finally, a GameListener is expected to log a string event it receives.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MessageTests : GameTest
{
	[Fact]
	public void J11_Messenger_calls_listeners_of_each_arity_until_removed()
	{
		var calls = new List<string>();
		Callback none = () => calls.Add("none");
		Callback<int> one = a => calls.Add("one " + a);
		Callback<int, string> two = (a, b) => calls.Add("two " + a + b);
		Messenger.AddListener("E", none);
		Messenger<int>.AddListener("E", one);
		Messenger<int, string>.AddListener("E", two);
		Messenger.Invoke("E"); Messenger<int>.Invoke("E", 1); Messenger<int, string>.Invoke("E", 2, "x");
		Messenger.RemoveListener("E", none);
		Messenger<int>.RemoveListener("E", one);
		Messenger<int, string>.RemoveListener("E", two);
		Messenger.Invoke("E"); Messenger<int>.Invoke("E", 1); Messenger<int, string>.Invoke("E", 2, "x");
		Assert.Equal(new[] { "none", "one 1", "two 2x" }, calls);

		Obj("Listener").AddComponent<GameListener>();
		Messenger<string>.Invoke("SimpleEvent", "SimpleEvent");
		Assert.Contains("Game Listener: SimpleEvent", Engine.log);
	}
}
