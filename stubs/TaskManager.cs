// Stand-in for the TaskManager coroutine helper that src/Task.cs wraps: tasks run as coroutines on one hidden, kept behaviour.
using System.Collections;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
	static TaskManager runner;

	public class TaskState
	{
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;

		readonly IEnumerator routine;
		bool running, paused, ended;
		int run;   // bumped on Stop, so a stopped run's wrapper ends quietly when next resumed

		public bool Running { get { return running; } }
		public bool Paused { get { return paused; } }

		public TaskState(IEnumerator routine) { this.routine = routine; }

		public void Start()
		{
			if (running) return;
			running = true;
			Runner().StartCoroutine(Drive(run));
		}

		// Ends the task at once and reports Finished(true).
		public void Stop()
		{
			if (!running) return;
			run++;
			running = false;
			paused = false;
			Raise(true);
		}

		public void Pause() { paused = true; }
		public void Unpause() { paused = false; }

		IEnumerator Drive(int mine)
		{
			while (mine == run)
			{
				if (paused) { yield return null; continue; }
				if (ended || !routine.MoveNext()) break;
				yield return routine.Current;
			}
			if (mine != run) yield break;
			ended = true;
			running = false;
			Raise(false);
		}

		void Raise(bool manual)
		{
			FinishedHandler handler = Finished;
			if (handler != null) handler(manual);
		}
	}

	public static TaskState CreateTask(IEnumerator coroutine)
	{
		Runner();
		return new TaskState(coroutine);
	}

	static TaskManager Runner()
	{
		if (runner == null)
		{
			var go = new GameObject("TaskManager");
			go.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave;
			DontDestroyOnLoad(go);
			runner = go.AddComponent<TaskManager>();
		}
		return runner;
	}
}
