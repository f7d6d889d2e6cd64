using System;
using System.Collections;
using System.Threading;

/// <summary>
///  Sends queued messages over a number of worker threads.
/// </summary>
internal class EmailDispatcher : IDisposable
{
    private const int DefaultConnectionLimit = 5;
    private const int DefaultRetryDelay = 10;

    private ArrayList sendErrorMessages;
    private LockedCollection poolNormalMessages;
    private LockedCollection poolExceptionMessages;
    private MailTransport senderFactory;
    private int maximumConnectionsCount;
    private bool stopPoolWorking;
    private int finishedWorkerCount;
    private int startedWorkerCount;
    private int retryDelay = DefaultRetryDelay;
    private int failedCount;
    private int sentCount;
    private int sendingCount;
    private int completedCount;
    private object syncRoot = new object();
    private EventHandler drainedHandler;
    private EventHandler sendingHandler;
    private EventHandler sentHandler;
    private EventHandler idleHandler;

    /// <summary>
    ///  Adds a handler that is called when the pending queue runs empty.
    /// </summary>
    public void SubscribeDrained(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        // The loop retries until no other thread has changed the handler between the read and the
        // swap, so adding handlers from several threads at once never loses one.
        do
        {
            oldHandler = this.drainedHandler;
            newHandler = (EventHandler) Delegate.Combine(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.drainedHandler, newHandler, oldHandler));
    }

    public void UnsubscribeDrained(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        do
        {
            oldHandler = this.drainedHandler;
            newHandler = (EventHandler) Delegate.Remove(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.drainedHandler, newHandler, oldHandler));
    }

    /// <summary>
    ///  Adds a handler that is called before a message is sent.
    /// </summary>
    public void SubscribeSending(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        do
        {
            oldHandler = this.sendingHandler;
            newHandler = (EventHandler) Delegate.Combine(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.sendingHandler, newHandler, oldHandler));
    }

    public void UnsubscribeSending(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        do
        {
            oldHandler = this.sendingHandler;
            newHandler = (EventHandler) Delegate.Remove(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.sendingHandler, newHandler, oldHandler));
    }

    /// <summary>
    ///  Adds a handler that is called when one message has been sent successfully.
    /// </summary>
    public void SubscribeSent(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        do
        {
            oldHandler = this.sentHandler;
            newHandler = (EventHandler) Delegate.Combine(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.sentHandler, newHandler, oldHandler));
    }

    public void UnsubscribeSent(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        do
        {
            oldHandler = this.sentHandler;
            newHandler = (EventHandler) Delegate.Remove(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.sentHandler, newHandler, oldHandler));
    }

    /// <summary>
    ///  Adds a handler that is called when all worker threads have finished.
    /// </summary>
    public void SubscribeIdle(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        do
        {
            oldHandler = this.idleHandler;
            newHandler = (EventHandler) Delegate.Combine(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.idleHandler, newHandler, oldHandler));
    }

    public void UnsubscribeIdle(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler newHandler;

        do
        {
            oldHandler = this.idleHandler;
            newHandler = (EventHandler) Delegate.Remove(oldHandler, value);
        }
        while ((object) oldHandler != (object) Interlocked.CompareExchange<EventHandler>(ref this.idleHandler, newHandler, oldHandler));
    }

    ///  Class ctor.
    /// <param name="senderFactory">  Sending factory.</param>
    public EmailDispatcher(MailTransport senderFactory) : this(senderFactory, DefaultConnectionLimit)
    {
    }

    ///  Class ctor.
    /// <param name="senderFactory">  Sending factory.</param>
    /// <param name="maximumConnectionsCount">  Maximum connections when sending
    ///  emails.</param>
    public EmailDispatcher(MailTransport senderFactory, int maximumConnectionsCount)
    {
        // Both queues are created before Reset, and every lock in this class is taken on a queue's
        // own lock object.
        this.poolNormalMessages = new LockedCollection();
        this.poolExceptionMessages = new LockedCollection();
        this.senderFactory = senderFactory;
        this.maximumConnectionsCount = maximumConnectionsCount;
        this.sendErrorMessages = new ArrayList();
        this.Reset();
    }

    internal EmailDispatcher(MailTransport senderFactory, LockedCollection messages, int maximumConnectionsCount)
    {
        this.poolNormalMessages = messages;
        this.poolExceptionMessages = new LockedCollection();
        this.senderFactory = senderFactory;
        this.sendErrorMessages = new ArrayList();
        // Unlike the public constructor, this one does not call Reset and replaces a negative
        // limit with the default. The counters keep their default of zero.
        this.maximumConnectionsCount = maximumConnectionsCount >= 0 ? maximumConnectionsCount : DefaultConnectionLimit;
    }

    public LockedCollection GetFailedQueue()
    {
        return this.poolExceptionMessages;
    }

    public LockedCollection GetPendingQueue()
    {
        return this.poolNormalMessages;
    }

    ///  Get the count of connections that are still free.
    public int GetAvailableSlots()
    {
        // The result subtracts the workers that have started but not yet finished from the
        // limit, so it equals the full limit before StartWorkers runs and once every worker ends.
        return this.maximumConnectionsCount - (this.startedWorkerCount - this.finishedWorkerCount);
    }

    public int GetSentCount()
    {
        return this.sentCount;
    }

    public int GetFailedCount()
    {
        return this.failedCount;
    }

    public int GetSendingCount()
    {
        return this.sendingCount;
    }

    public int GetCompletedCount()
    {
        return this.completedCount;
    }

    public MailTransport GetTransport()
    {
        return this.senderFactory;
    }

    public ArrayList GetErrors()
    {
        return this.sendErrorMessages;
    }

    public int GetRetryDelay()
    {
        return this.retryDelay;
    }

    /// <param name="value">  Delay in milliseconds; values of zero or less reset it to the default.</param>
    public void SetRetryDelay(int value)
    {
        this.retryDelay = value > 0 ? value : DefaultRetryDelay;
    }

    ///  Wait until the worker threads have finished.
    public void WaitForIdle()
    {
        // This waits until maximumConnectionsCount workers have finished. If StartWorkers was
        // never called, or the limit is zero, it returns at once or never returns.
        while (this.finishedWorkerCount < this.maximumConnectionsCount)
        {
            Thread.Sleep(10);
        }
    }

    ///  Add messages to the sending queue.
    /// <param name="messages">  List contain message.</param>
    public void ReplaceQueue(LockedCollection messages)
    {
        if (messages == null)
        {
            throw new ArgumentNullException("messages");
        }

        if (messages.Count <= 0)
        {
            throw new ArgumentException("messageImpl should not be empty.");
        }

        // Messages are appended to the existing pending queue rather than replacing it.
        lock (this.poolNormalMessages.LockObject())
        {
            this.poolNormalMessages.AddRange(messages);
        }
    }

    ///  Add message to the sending queue.
    /// <param name="messageImpl">  Message.</param>
    public void Enqueue(MailMessage2 messageImpl)
    {
        if (messageImpl == null)
        {
            throw new ArgumentNullException("messages");
        }

        lock (this.poolNormalMessages.LockObject())
        {
            this.poolNormalMessages.Add(messageImpl);
        }
    }

    ///  Start the worker threads that send the emails.
    public void StartWorkers()
    {
        // Both counters are set here before any worker is queued, so the idle check compares
        // against the workers of this batch only.
        int count = this.maximumConnectionsCount;
        lock (this.syncRoot)
        {
            this.stopPoolWorking = false;
            this.finishedWorkerCount = 0;
            this.startedWorkerCount = count;
        }

        for (int i = 0; i < count; i++)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.ProcessQueue));
        }
    }

    ///  Make the worker threads exit soon.
    public void Start()
    {
        lock (this.syncRoot)
        {
            // Setting this flag makes each worker exit after it finishes its current message.
            // Messages still queued stay in the pending queue.
            this.stopPoolWorking = true;
        }
    }

    ///  Clear the queues and reset the counters.
    public void ClearAll()
    {
        lock (this.poolNormalMessages.LockObject())
        {
            this.poolNormalMessages.Clear();
        }

        lock (this.poolExceptionMessages.LockObject())
        {
            this.poolExceptionMessages.Clear();
            this.sendErrorMessages.Clear();
        }

        this.Reset();
    }

    ///  Release the pool.
    public void Dispose()
    {
        this.Dispose5(true);
        GC.SuppressFinalize(this);
    }

    ///  Throw when at least one message failed, handing over the failed messages and their errors.
    internal void ThrowIfFailed()
    {
        lock (this.syncRoot)
        lock (this.poolExceptionMessages.LockObject())
        {
            if (this.poolExceptionMessages.Count > 0)
            {
                // Both lists are swapped for new empty ones before the throw, so the exception
                // owns the failed messages and errors and the next batch starts clean.
                LockedCollection tempMessages = this.poolExceptionMessages;
                this.poolExceptionMessages = new LockedCollection();
                ArrayList tempResults = this.sendErrorMessages;
                this.sendErrorMessages = new ArrayList();
                throw new MailBatchException("At least one Email failed to deliver.", tempMessages, tempResults);
            }
        }
    }

    internal void ReserveSlots(int count)
    {
    }

    ///  Worker process of send emails.
    /// <param name="state"> Not use.</param>
    protected virtual void ProcessQueue(object state)
    {
        try
        {
            try
            {
                // Each worker takes its own transport from the shared factory, and the finally
                // block below disposes it when the worker ends, even if a send throws.
                MailTransport transport = this.senderFactory.snb();

                try
                {
                    while (!this.stopPoolWorking)
                    {
                        MailMessage2 messageForSend = null;

                        // The count is read once without the lock as a cheap check and then again
                        // inside the lock, because another worker may take the last message in
                        // between.
                        if (this.poolNormalMessages.Count > 0)
                        {
                            lock (this.poolNormalMessages.LockObject())
                            {
                                if (this.poolNormalMessages.Count > 0)
                                {
                                    messageForSend = this.poolNormalMessages[0];
                                    this.poolNormalMessages.RemoveAt(0);
                                }

                                // Only the worker that takes the last message queues the drained
                                // handlers, so they run once for each emptied queue.
                                if (messageForSend != null && this.poolNormalMessages.Count == 0)
                                {
                                    this.RaiseDrained();
                                }
                            }
                        }

                        // An empty queue ends this worker for good. Messages added afterwards are
                        // only picked up by workers started later.
                        if (messageForSend == null)
                        {
                            break;
                        }

                        try
                        {
                            try
                            {
                                // sendingCount goes up before the sending event is raised and
                                // comes down on both the success and the failure path, so it only
                                // counts messages that are in flight right now.
                                Interlocked.Increment(ref this.sendingCount);
                                this.RaiseSending(messageForSend);
                                transport.sml(messageForSend);
                                Interlocked.Decrement(ref this.sendingCount);
                                Interlocked.Increment(ref this.sentCount);
                                this.RaiseSent(messageForSend);
                            }
                            catch (Exception ex)
                            {
                                // A failure keeps the message and its exception at matching
                                // positions in the two lists, so the nth error belongs to the nth
                                // failed message.
                                Interlocked.Decrement(ref this.sendingCount);
                                Interlocked.Increment(ref this.failedCount);

                                // The error list is guarded by syncRoot and the failed queue's
                                // lock, the same locks ThrowIfFailed takes when it swaps both
                                // lists out together.
                                lock (this.syncRoot)
                                lock (this.poolExceptionMessages.LockObject())
                                {
                                    this.poolExceptionMessages.Add(messageForSend);
                                    this.sendErrorMessages.Add(ex);
                                }
                            }
                        }
                        finally
                        {
                            // completedCount rises once per message taken off the queue, sent or
                            // failed, so it always equals sentCount plus failedCount once no sends
                            // are in flight.
                            Interlocked.Increment(ref this.completedCount);
                        }

                        // The pause runs after every message, whether it was sent or failed, and
                        // not only after failures.
                        Thread.Sleep(this.retryDelay);
                    }
                }
                finally
                {
                    if (transport != null)
                    {
                        ((IDisposable) transport).Dispose();
                    }
                }
            }
            catch
            {
            }
        }
        finally
        {
            // WaitForIdle and the idle check below both depend on each worker incrementing this
            // exactly once.
            Interlocked.Increment(ref this.finishedWorkerCount);
        }

        lock (this.syncRoot)
        {
            // The comparison runs under syncRoot, and StartWorkers sets startedWorkerCount under
            // the same lock before any worker is queued.
            if (this.finishedWorkerCount >= this.startedWorkerCount)
            {
                this.RaiseIdle();
            }
        }
    }

    ///  Dispose a boolean.
    /// <param name="disposing"> If set to <c>true</c> [disposing].</param>
    protected virtual void Dispose5(bool disposing)
    {
    }

    private void RaiseDrained()
    {
        if (this.drainedHandler != null)
        {
            // Every handler runs on a thread-pool thread, so a worker does not wait for it, and
            // events may arrive out of order relative to the sends.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.TriggerDrainedHandler));
        }
    }

    /// <param name="state"> Not use.</param>
    private void TriggerDrainedHandler(object state)
    {
        // The field is read once into a local so that a concurrent unsubscribe cannot leave it
        // null between the check and the call.
        EventHandler handler = this.drainedHandler;

        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    private void RaiseIdle()
    {
        if (this.idleHandler != null)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.TriggerIdleHandler));
        }
    }

    /// <param name="state"> Not use.</param>
    private void TriggerIdleHandler(object state)
    {
        EventHandler handler = this.idleHandler;

        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    private void RaiseSent(MailMessage2 emailMessage)
    {
        if (this.sentHandler != null)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.TriggerSentHandler), emailMessage);
        }
    }

    private void TriggerSentHandler(object emailMessage)
    {
        EventHandler handler = this.sentHandler;

        if (handler != null)
        {
            // This handler is called with DataEventArgs that carry the message passed to
            // RaiseSent.
            handler(this, new DataEventArgs(emailMessage as MailMessage2));
        }
    }

    private void RaiseSending(MailMessage2 emailMessage)
    {
        if (this.sendingHandler != null)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.TriggerSendingHandler), emailMessage);
        }
    }

    private void TriggerSendingHandler(object emailMessage)
    {
        EventHandler handler = this.sendingHandler;

        if (handler != null)
        {
            handler(this, new DataEventArgs(emailMessage as MailMessage2));
        }
    }

    ///  Reset all count member variable.
    private void Reset()
    {
        // Only syncRoot is taken here, so a Reset while workers run can still race with their
        // lock-free Interlocked updates.
        lock (this.syncRoot)
        {
            this.stopPoolWorking = false;
            this.finishedWorkerCount = 0;
            this.startedWorkerCount = 0;
            this.failedCount = 0;
            this.sentCount = 0;
            this.sendingCount = 0;
            this.completedCount = 0;
        }
    }
}
