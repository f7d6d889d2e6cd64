/*
 * Runs a subclass's Execute method on a new thread. Each Start call replaces the stored thread, so
 * IsRunning and Join only track the latest one.
 */
using System.Threading;

internal abstract class ThreadHost
{
  private Thread thread;

  protected ThreadHost()
  {
  }

  protected abstract void Execute();

  public bool IsRunning()
  {
    return this.thread != null && this.thread.IsAlive;
  }

  public void Start()
  {
    this.thread = new Thread(new ThreadStart(this.Execute));
    this.thread.Start();
  }

  public void Join()
  {
    if (this.thread == null)
      return;
    this.thread.Join();
  }
}
