/*
 * Runs the subclass's Run on a new thread for each Start call, and IsRunning and WaitForCompletion
 * refer only to the thread started last.
 */
using System.Threading;

internal abstract class ThreadRunner
{
	protected abstract void Run();
	public bool IsRunning
	{
		get
		{
			return this.thread != null && this.thread.IsAlive;
		}
	}
	public void Start()
	{
		this.thread = new Thread(new ThreadStart(this.Run));
		this.thread.Start();
	}
	public void WaitForCompletion()
	{
		if (this.thread != null)
		{
			this.thread.Join();
		}
	}
	private Thread thread;
}
