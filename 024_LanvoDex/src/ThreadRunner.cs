/*
 * Runs the subclass's Run method on a new thread made on each Start call. IsRunning needs Start
 * first, because the thread field is null until then. WaitForCompletion returns at once if Start
 * was never called.
 */
using System.Linq;
using System.Threading;

internal abstract class ThreadRunner
{
    private Thread thread;

    protected abstract void Run();

    public bool IsRunning
    {
        get { return thread.IsAlive; }
    }

    public void Start()
    {
        thread = new Thread(Run);
        thread.Start();
    }

    public void WaitForCompletion()
    {
        if (thread != null)
        {
            thread.Join();
        }
    }
}
