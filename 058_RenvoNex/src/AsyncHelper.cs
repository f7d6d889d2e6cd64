using System;
using System.Threading;

internal class AsyncHelper
{
    internal AsyncHelper()
    {
    }

    /// <summary>
    /// Two pending steps are added, readiness then the command; each is completed either inline
    /// here when it finished synchronously, or by its callback otherwise. FinishStarting runs last
    /// so completion cannot be reported while steps are still being started.
    /// </summary>
    internal static IAsyncResult BeginExecute(MailAuthSession session, string command, AsyncCallback callback, object state)
    {
        AsyncOperation2 operation = new AsyncOperation2(session, callback, state);
        operation.AddPending();
        IAsyncResult asyncResult = session.BeginEnsureReady(AsyncHelper.readyCallback, operation);
        bool flag = asyncResult.CompletedSynchronously;
        if (flag)
        {
            ((ClientBase)session).EndEnsureReady(asyncResult);
            operation.CompletePending();
        }
        // The command is created and started without waiting for readiness to finish when that
        // step runs asynchronously.
        QueryCommand query = session.ActiveConnection.CreateCommand(command);
        operation.AddPending();
        IAsyncResult asyncResult2 = query.BeginExecute(AsyncHelper.commandCallback, operation);
        bool flag2 = asyncResult2.CompletedSynchronously;
        if (flag2)
        {
            ServerResponse[] responses = session.ActiveConnection.CurrentCommand.EndFetch(asyncResult2);
            // A failure already recorded by the readiness step is kept rather than overwritten by
            // the responses.
            if (!(operation.Result is Exception))
            {
                operation.Result = responses;
            }
            operation.CompletePending();
        }
        operation.FinishStarting();
        return operation;
    }

    /// <summary>
    /// Blocks until the operation completes and rethrows a stored failure in place of returning
    /// responses.
    /// </summary>
    internal static ServerResponse[] EndExecute(IAsyncResult asyncResult)
    {
        object obj = AsyncOperation2.WaitForResult(asyncResult);
        Exception ex = obj as Exception;
        bool flag = ex != null;
        if (flag)
        {
            throw ex;
        }
        return (ServerResponse[])obj;
    }

    /// <summary>
    /// Synchronous completions are handled in BeginExecute, so the callback ignores them to avoid
    /// completing the same step twice.
    /// </summary>
    private static void OnCommandCompleted(IAsyncResult asyncResult)
    {
        bool flag = !asyncResult.CompletedSynchronously;
        if (flag)
        {
            AsyncOperation2 operation = (AsyncOperation2)asyncResult.AsyncState;
            try
            {
                MailAuthSession session = (MailAuthSession)operation.Owner;
                ServerResponse[] responses = session.ActiveConnection.CurrentCommand.EndFetch(asyncResult);
                if (!(operation.Result is Exception))
                {
                    operation.Result = responses;
                }
                operation.CompletePending();
            }
            catch (Exception e)
            {
                operation.SetFailure(e);
            }
        }
    }

    private static void OnReadyCompleted(IAsyncResult asyncResult)
    {
        bool flag = !asyncResult.CompletedSynchronously;
        if (flag)
        {
            AsyncOperation2 operation = (AsyncOperation2)asyncResult.AsyncState;
            try
            {
                MailAuthSession session = (MailAuthSession)operation.Owner;
                ((ClientBase)session).EndEnsureReady(asyncResult);
                operation.CompletePending();
            }
            catch (Exception e)
            {
                operation.SetFailure(e);
            }
        }
    }

    internal ServerResponse[] Execute(MailAuthSession session, string command)
    {
        QueryCommand query = session.ActiveConnection.CreateCommand(command);
        return query.Execute();
    }

    internal ServerResponse[] ExecuteWithTimeout(MailAuthSession session, string command, int timeout)
    {
        AsyncHelper.CommandRunner runner = new AsyncHelper.CommandRunner();
        string text = string.Format("An imap command couldn't be processed within {0} ms", timeout);
        // A zero or negative timeout means no limit: readiness and the command run on the calling
        // thread.
        bool flag = timeout <= 0;
        if (flag)
        {
            session.EnsureReady();
        }
        else
        {
            DateTime now = DateTime.UtcNow;
            Exception readyError = null;
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    session.EnsureReady();
                }
                catch (Exception e)
                {
                    readyError = e;
                }
            }));
            thread.Start();
            bool flag2 = !thread.Join(timeout);
            if (flag2)
            {
                thread.Abort();
                throw new ImapTimeoutException(text);
            }
            if (readyError != null)
            {
                throw readyError;
            }
            // The time spent waiting for readiness is taken from the budget, so both steps
            // together share one timeout; 1000 ms with 300 used leaves 700 for the command.
            timeout -= (int)(DateTime.UtcNow - now).TotalMilliseconds;
            bool flag3 = timeout <= 0;
            if (flag3)
            {
                throw new ImapTimeoutException(text);
            }
        }
        runner.Response = session.ActiveConnection.CreateCommand(command);
        ServerResponse[] result;
        bool flag4 = timeout <= 0;
        if (flag4)
        {
            result = runner.Response.Execute();
        }
        else
        {
            ThreadStart threadStart = new ThreadStart(runner.RunCommand);
            Thread thread2 = new Thread(threadStart);
            thread2.Start();
            bool flag5 = !thread2.Join(timeout);
            if (flag5)
            {
                thread2.Abort();
                // Waits a bounded time for the aborted thread to end so Results is read only after
                // the worker has stopped writing it; the partial responses then go onto the exception.
                bool stopped = thread2.Join(timeout);
                ImapTimeoutException ex = new ImapTimeoutException(text);
                if (stopped)
                {
                    ex.SetResponses(runner.Response.Results);
                }
                throw ex;
            }
            if (runner.Error != null)
            {
                throw runner.Error;
            }
            result = runner.Response.Results;
        }
        return result;
    }

    private static AsyncCallback commandCallback = new AsyncCallback(AsyncHelper.OnCommandCompleted);

    private static AsyncCallback readyCallback = new AsyncCallback(AsyncHelper.OnReadyCompleted);

    /// <summary>
    /// Holds the command so the worker thread runs it and the caller can read its Results
    /// afterwards.
    /// </summary>
    private sealed class CommandRunner
    {
        public CommandRunner()
        {
        }

        public void RunCommand()
        {
            try
            {
                this.Response.Execute();
            }
            catch (Exception e)
            {
                this.Error = e;
            }
        }

        public QueryCommand Response;

        public Exception Error;
    }
}
