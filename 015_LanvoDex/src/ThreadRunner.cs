/*
 * Runs the subclass's ThreadMethod on a new thread for each Start call; Wait joins that thread and
 * returns at once if Start was never called.
 */
using System.Threading;

internal abstract class ThreadRunner
{
	private Thread thread;

	protected abstract void ThreadMethod();

	public bool IsRunning()
	{
		return thread.IsAlive;
	}

	public void Start()
	{
		thread = new Thread(ThreadMethod);
		thread.Start();
	}

	public void Wait()
	{
		if (thread != null)
		{
			thread.Join();
		}
	}
}
