//--------------- Message System --------------------
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1, U arg2);

// Non-Argument Messenger
public static class Messenger {
	
	/// <summary>
	/// Maps each event name to the multicast delegate of its listeners; a key exists only while at
	/// least one handler is registered.
	/// </summary>
	static System.Collections.Generic.Dictionary<string, System.Delegate> eventTable = new System.Collections.Generic.Dictionary<string, System.Delegate>();
	
	public static void AddListener(string eventType, Callback handler) {
		lock(eventTable) {
            // A null entry is inserted first so the + combines null with the handler, which yields
            // just the handler; adding the same handler twice registers it twice.
            if(!eventTable.ContainsKey(eventType)) eventTable.Add(eventType, null);
            eventTable[eventType] = (Callback)eventTable[eventType] + handler;
        }
	}
	
	public static void RemoveListener(string eventType, Callback handler) {
		lock(eventTable) {
			if (eventTable.ContainsKey(eventType)) {
                eventTable[eventType] = (Callback)eventTable[eventType] - handler;
                // Subtraction removes the last matching registration; once none remain the value
                // is null and the key is dropped. Removing an unknown handler leaves the entry
                // unchanged.
                if (eventTable[eventType] == null) eventTable.Remove(eventType);
            }
        }
	}
	
	public static void Invoke(string eventType) {
		System.Delegate d;
        if(eventTable.TryGetValue(eventType, out d)) {
            Callback callback = d as Callback;
            // Handlers run in the order they were added; an exception in one skips those after it,
            // and an unknown event name does nothing.
            if(callback != null) callback();
        }
	}
	
}

// One-Argument Messenger
public static class Messenger<T> {

    /// <summary>
    /// Static fields are separate for each type argument, so Messenger&lt;int&gt; and
    /// Messenger&lt;string&gt; keep distinct tables, and Invoke reaches only listeners added with
    /// the same type arguments.
    /// </summary>
    static System.Collections.Generic.Dictionary<string, System.Delegate> eventTable = new System.Collections.Generic.Dictionary<string, System.Delegate>();

    public static void AddListener(string eventType, Callback<T> handler)
    {
        lock (eventTable)
        {
            if (!eventTable.ContainsKey(eventType)) eventTable.Add(eventType, null);
            eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
        }
    }

    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        lock (eventTable)
        {
            if (eventTable.ContainsKey(eventType))
            {
                eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
                if (eventTable[eventType] == null) eventTable.Remove(eventType);
            }
        }
    }

    public static void Invoke(string eventType, T arg1)
    {
        System.Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            Callback<T> callback = d as Callback<T>;
            if (callback != null) callback(arg1);
        }

    }
}

// Two-Argument Messenger
public static class Messenger<T, U> {
	
	/// <summary>
	/// Likewise, there is one table per pair of type arguments, so Messenger&lt;int, string&gt; and
	/// Messenger&lt;string, int&gt; do not share listeners.
	/// </summary>
	static System.Collections.Generic.Dictionary<string, System.Delegate> eventTable = new System.Collections.Generic.Dictionary<string, System.Delegate>();
	
	public static void AddListener(string eventType, Callback<T, U> handler) {
		lock(eventTable) {
            if (!eventTable.ContainsKey(eventType)) eventTable.Add(eventType, null);
            eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
        }
	}
	
	public static void RemoveListener(string eventType, Callback<T, U> handler) {
		lock(eventTable) {
			if(eventTable.ContainsKey(eventType)) {
                eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
                if (eventTable[eventType] == null) eventTable.Remove(eventType);
            }
        }
	}
	
	public static void Invoke(string eventType, T arg1, U arg2) {
		System.Delegate d;
		if(eventTable.TryGetValue(eventType, out d)) {
            Callback<T, U> callback = d as Callback<T, U>;
            if (callback != null) callback(arg1, arg2);
        }
        
	}
}
