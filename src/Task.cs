/*
 * Wraps a TaskManager.TaskState built from an enumerator, forwarding start, stop, pause and
 * unpause and re-raising its Finished event. The one-argument constructor starts the task at once.
 */
using System.Collections;

public class Task {

	public delegate void FinishedHandler(bool manual);

	private TaskManager.TaskState task;
	
	public event FinishedHandler Finished;
		
	public bool Running { get { return task.Running; } }
	public bool Paused { get { return task.Paused; } }
	
	public Task(IEnumerator c, bool autoStart) {
		task = TaskManager.CreateTask(c);
		// Subscribed before any start, so a finish is never missed.
		task.Finished += TaskFinished;

		if (autoStart) Start();
	}
	
	public Task(IEnumerator c) : this(c, true) {
	}
	
	public void Start() {
		task.Start();
	}
	
	public void Stop() {
		task.Stop();
	}
	
	public void Pause() {
		task.Pause();
	}
	
	public void Unpause() {
		task.Unpause();
	}
	
	private void TaskFinished(bool manual) {
		// Copying the event to a local before the null check keeps a handler removed in between
		// from causing a null call.
		FinishedHandler handler = Finished;
		if (handler != null)
			handler(manual);
	}
}
