/*
 * Runs the abstract work method on a new thread. Each Start call replaces the stored thread, so
 * IsRunning and WaitForCompletion only track the most recent one.
 */
using System.Threading;

abstract class ThreadRunner
{
    private Thread worker;
    protected abstract void __n4e07408562bedb8b60ce05c1();
    public bool IsRunning()
    {
        return worker != null && worker.IsAlive;
    }
    public void Start()
    {
        worker = new Thread(__n4e07408562bedb8b60ce05c1);
        worker.Start();
    }
    /// <summary>
    /// Blocks until the latest thread ends, and returns at once if Start was never called.
    /// </summary>
    public void WaitForCompletion()
    {
        if (worker != null)
        {
            worker.Join();
        }
    }
}
