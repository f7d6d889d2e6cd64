/*
 * Runs the subclass's Run on a new thread for each Start; Wait joins that thread and returns at
 * once if Start was never called.
 */
using System.Threading;

abstract class ThreadWorker
{
	private Thread thread;

	protected abstract void Run();

	public bool IsRunning
	{
		get
		{
			return thread.IsAlive;
		}
	}

	public void Start()
	{
		this.thread = new Thread(new ThreadStart(Run));
		this.thread.Start();
	}

	public void Wait()
	{
		if (thread != null)
		{
			thread.Join();
		}
	}
}
