using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.Net.Mail;

/// <summary>
/// Sends mail messages in the background using the Smtp client.
/// </summary> 
internal class MailDispatcher : IDisposable
{
    #region field declarations

    private EventHandler backgroundSendingCompleted;
    private EventHandler backgroundProcessFinished;
    private EventHandler backgroundMessageSending;
    private EventHandler backgroundQueueEmptied;
    private ArrayList failedList;
    private MessageCollection messageQueue;
    private MessageCollection backupQueue;
    private SmtpMailClient smtp;
    private int threads;
    private int pollInterval = 10;

    private bool quitThread;
    private object backgroundLock = new object();

    private int finishedThreads;
    private int runningThreads;
    private int eventsTriggering;
    private int succeeded;
    private int failed;
    private int attempted;

    #endregion

    #region custom events

    /// <summary>Adds a handler notifying the completion of sending a message.</summary>
    public void AddMessageFailedHandler(EventHandler value)
    {
        // Handler lists are changed while locking the instance. The On... methods read the fields
        // without this lock and check them again on the pool thread, so a handler removed in
        // between is not called.
        lock (this)
        {
            this.backgroundSendingCompleted = (EventHandler)Delegate.Combine(this.backgroundSendingCompleted, value);
        }
    }

    /// <summary>Removes a handler notifying the completion of sending a message.</summary>
    public void RemoveMessageFailedHandler(EventHandler value)
    {
        lock (this)
        {
            this.backgroundSendingCompleted = (EventHandler)Delegate.Remove(this.backgroundSendingCompleted, value);
        }
    }

    /// <summary>Adds a handler notifying that all background threads have finished.</summary>
    public void AddCompletedHandler(EventHandler value)
    {
        lock (this)
        {
            this.backgroundProcessFinished = (EventHandler)Delegate.Combine(this.backgroundProcessFinished, value);
        }
    }

    /// <summary>Removes a handler notifying that all background threads have finished.</summary>
    public void RemoveCompletedHandler(EventHandler value)
    {
        lock (this)
        {
            this.backgroundProcessFinished = (EventHandler)Delegate.Remove(this.backgroundProcessFinished, value);
        }
    }

    /// <summary>Adds a handler notifying that a message is about to be sent.</summary>
    public void AddMessageSentHandler(EventHandler value)
    {
        lock (this)
        {
            this.backgroundMessageSending = (EventHandler)Delegate.Combine(this.backgroundMessageSending, value);
        }
    }

    /// <summary>Removes a handler notifying that a message is about to be sent.</summary>
    public void RemoveMessageSentHandler(EventHandler value)
    {
        lock (this)
        {
            this.backgroundMessageSending = (EventHandler)Delegate.Remove(this.backgroundMessageSending, value);
        }
    }

    /// <summary>Adds a handler notifying the InQueue is empty but a background loop is still on.</summary>
    public void AddDrainedHandler(EventHandler value)
    {
        lock (this)
        {
            this.backgroundQueueEmptied = (EventHandler)Delegate.Combine(this.backgroundQueueEmptied, value);
        }
    }

    /// <summary>Removes a handler notifying the InQueue is empty but a background loop is still on.</summary>
    public void RemoveDrainedHandler(EventHandler value)
    {
        lock (this)
        {
            this.backgroundQueueEmptied = (EventHandler)Delegate.Remove(this.backgroundQueueEmptied, value);
        }
    }

    #endregion

    #region constructors and destructors

    /// <summary>
    /// Creates a MailDispatcher element with a default thread count.
    /// </summary>
    /// <param name="smtp">The smtp client which will send the message</param>
    public MailDispatcher(SmtpMailClient smtp) : this(smtp, 5) { }

    /// <summary>
    /// Creates a MailDispatcher element.
    /// </summary>
    /// <param name="smtp">The smtp client which will send the message</param>
    /// <param name="threads">Number of threads to use if sending message in the background.</param>
    public MailDispatcher(SmtpMailClient smtp, int threads)
    {
        messageQueue = new MessageCollection();
        backupQueue = new MessageCollection();
        this.smtp = smtp;
        this.threads = threads;
        this.failedList = new ArrayList();
        // Only the public constructors call Clear here; the internal one relies on the field
        // defaults, which are also zero.
        Clear();
    }

    /// <summary>
    /// Creates a MailDispatcher element working on the given queue.
    /// </summary>
    /// <param name="smtp">The smtp client which will send the message</param>
    /// <param name="messages">The queue of messages to deliver.</param>
    /// <param name="threads">Number of threads to use if sending message in the background.</param>
    internal MailDispatcher(SmtpMailClient smtp, MessageCollection messages, int threads)
    {
        messageQueue = messages;
        backupQueue = new MessageCollection();
        this.smtp = smtp;
        // A negative count falls back to 5, but zero is kept, so Start then launches no workers
        // and no finished event is raised.
        this.threads = (threads >= 0) ? threads : 5;
        this.failedList = new ArrayList();
    }

    #endregion

    #region element properties

    /// <summary>
    /// Returns the collection of messages that are to be delivered soon.
    /// </summary>
    public MessageCollection PendingMessages
    {
        get { return this.messageQueue; }
    }

    /// <summary>
    /// Returns the collection of messages that were not delivered due to an error.
    /// </summary>
    public MessageCollection FailedMessages
    {
        get { return this.backupQueue; }
    }

    /// <summary>
    /// Returns the list of exceptions that were caught during an attempt to send mail.
    /// </summary>
    public ArrayList Errors
    {
        get { return this.failedList; }
    }

    /// <summary>
    /// Returns the number of threads that have not finished yet.
    /// </summary>
    public int RemainingWorkers
    {
        // Between Start and the last worker's exit this counts workers not yet done; it can go
        // negative when Start runs again without Reset.
        get { return this.threads - this.finishedThreads; }
    }

    /// <summary>
    /// Returns amount of messages currently being sent.
    /// </summary>
    public int ActiveCount
    {
        get { return this.eventsTriggering; }
    }

    /// <summary>
    /// Returns amount of messages successfully delivered since the last call to Reset().
    /// </summary>
    public int SentCount
    {
        get { return this.succeeded; }
    }

    /// <summary>
    /// Returns amount of messages that have failed to be delivered since the last call to Reset().
    /// </summary>
    public int FailedCount
    {
        get { return this.failed; }
    }

    /// <summary>
    /// Returns amount of attempted deliveries since the last call to Reset().
    /// </summary>
    public int ProcessedCount
    {
        get { return this.attempted; }
    }

    /// <summary>
    /// Gets the SMTP client.
    /// </summary>
    public SmtpMailClient Transport
    {
        get { return this.smtp; }
    }

    /// <summary>
    /// Gets or sets the pause in milliseconds between two messages sent by a background thread.
    /// </summary>
    public int PollInterval
    {
        get { return this.pollInterval; }
        // Zero or a negative value falls back to the default of 10 ms, so Thread.Sleep never gets
        // a value that would block forever.
        set { this.pollInterval = (value > 0) ? value : 10; }
    }

    /// <summary>
    /// Blocks until all background threads have finished.
    /// </summary>
    public void WaitForWorkers()
    {
        // This polls every 10 ms against the configured thread count; with zero threads it returns
        // at once.
        while (this.finishedThreads < this.threads)
        {
            Thread.Sleep(10);
        }
    }

    #endregion

    #region methods

    /// <summary>
    /// Adds new messages to deliver
    /// </summary>
    public void EnqueueRange(MessageCollection messages)
    {
        // first check the inputs
        if (messages == null)
            throw new ArgumentNullException("messages");
        // An empty batch is rejected rather than ignored, so callers must check for it first.
        if (messages.Count == 0)
            throw new ArgumentException("messageImpl should not be empty.");
        lock (this.messageQueue.SyncRoot)
        {
            // add messages to the list
            this.messageQueue.AddRange(messages);
        }
    }

    /// <summary>
    /// Adds a new message to deliver
    /// </summary>
    public void Enqueue(MailMessage2 messages)
    {
        // first check the inputs
        if (messages == null)
            throw new ArgumentNullException("messages");
        lock (this.messageQueue.SyncRoot)
        {
            // add messages to the list
            this.messageQueue.Add(messages);
        }
    }

    /// <summary>
    /// Starts processing messages in the background
    /// </summary>
    public void Start()
    {
        // Start resets the stop flag and finished count but not the sent, failed or attempted
        // counters; those are reset only by Reset or the public constructors.
        this.quitThread = false;

        // start threads.
        int count = this.threads;
        lock (this.backgroundLock)
        {
            this.finishedThreads = 0;
            this.runningThreads = count;
        }
        for (int i = 0; i < count; i++)
        {
            // ask the thread pool to process background thread
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessQueue));
        }
    }

    /// <summary>
    /// <para>This method attempts to stop as many background threads as possible so they stops sending messages.</para>
    /// <para>The threads will stop as soon as they finish with the current message.</para>
    /// </summary>
    public void RequestStop()
    {
        // lock so only one thread will set the variable.
        lock (this.backgroundLock)
        {
            // set the shouldAbort variable letting the threads know they should stop
            this.quitThread = true;
        }
    }

    /// <summary>
    /// <para>This method attempts to clear all queues.</para>
    /// </summary>
    public void Reset()
    {
        lock (this.messageQueue.SyncRoot)
        {
            messageQueue.Clear();
        }
        lock (this.backupQueue.SyncRoot)
        {
            backupQueue.Clear();
            failedList.Clear();
        }
        // reset all variables
        this.Clear();
    }

    #region disposing methods

    /// <summary>
    /// Implementation of the IDisposable Interface
    /// </summary>
    public void Dispose()
    {
        // dispose of this object
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #endregion

    #region events

    internal void RaiseFailures()
    {
        MessageCollection mailQueue;
        ArrayList failedList;
        lock (this.backgroundLock)
        lock (this.backupQueue.SyncRoot)
        {
            // With failures present, they are swapped out under the lock and thrown as one
            // exception. Later failures go to the new lists, so each failure is reported once.
            if (this.backupQueue.Count > 0)
            {
                // take the failed messages and errors off the queue
                mailQueue = this.backupQueue;
                this.backupQueue = new MessageCollection();
                failedList = this.failedList;
                this.failedList = new ArrayList();

                // The throw leaves the lock, and the caller gets the failed messages and their
                // errors in matching order.
                throw new BatchSendException("At least one Email failed to deliver.", mailQueue, failedList);
            }
        }
    }

    internal void DoNothing(int value)
    {
    }

    /// <summary>
    /// Resets all variables
    /// </summary>
    private void Clear()
    {
        // synchronized since we don't want another thread starting to dispatch a message
        // if a new message came in.
        lock (this.backgroundLock)
        {
            // reset all flags
            this.quitThread = false;
            // reset all variables
            this.finishedThreads = 0;
            this.runningThreads = 0;
            this.failed = 0;
            this.succeeded = 0;
            this.eventsTriggering = 0;
            this.attempted = 0;
        }
    }

    #region helper functions

    #region dispatching mail and helper events
    /// <summary>
    /// when called will send all messages as they come in
    /// should be called by Thread
    /// </summary>
    protected virtual void ProcessQueue(object state)
    {
        // this is main processing function .
        MailMessage2 mail = null;
        int finishedNow = 0;
        try
        {
            try
            {
                // each thread uses its own session, closed when the thread is done
                SmtpMailClient socketToUse = smtp.CloneSession();
                using (socketToUse)
                {
                    // The flag is read without the lock, so a worker can start one more message
                    // after RequestStop; it stops only between messages, never during a Send.
                    while (!this.quitThread)
                    {
                        mail = null;
                        // The unlocked Count check skips taking the lock when the queue looks
                        // empty; the count is checked again under the lock because another worker
                        // may have taken the last message in between.
                        if (this.messageQueue.Count > 0)
                        {
                            lock (this.messageQueue.SyncRoot)
                            {
                                if (this.messageQueue.Count > 0)
                                {
                                    mail = this.messageQueue[0];
                                    this.messageQueue.RemoveAt(0);
                                }
                                // Only the worker that removes the last message queues the
                                // drained event, so it is queued once per emptying. The
                                // handler itself runs later on a pool thread and may see messages
                                // added after that.
                                if (mail != null && this.messageQueue.Count == 0)
                                {
                                    OnQueueEmptied();
                                }
                            }
                        }

                        // An empty queue ends this worker instead of waiting, so messages enqueued
                        // after every worker has exited stay pending until Start is called again.
                        if (mail == null)
                        {
                            break;
                        }

                        // if we got here that means we really do have something to process
                        try
                        {
                            // The counter goes up before the sending event is queued and comes
                            // down on every outcome, so ActiveCount counts only messages between
                            // dequeue and the end of Send.
                            Interlocked.Increment(ref this.eventsTriggering);
                            OnSending(mail);

                            // A failure here leaves the message counted as failed and never as
                            // succeeded; the message and its exception are stored side by side, so
                            // FailedMessages[i] pairs with Errors[i].
                            socketToUse.Send(mail);
                            Interlocked.Decrement(ref this.eventsTriggering);
                            Interlocked.Increment(ref this.succeeded);
                            OnEmailSent(mail);
                        }
                        catch (ProtocolException e)
                        {
                            Interlocked.Decrement(ref this.eventsTriggering);
                            Interlocked.Increment(ref this.failed);
                            // Both lists are changed under the same locks RaiseFailures takes, so it
                            // sees a message and its error together or not at all.
                            lock (this.backgroundLock)
                            lock (this.backupQueue.SyncRoot)
                            {
                                this.backupQueue.Add(mail);
                                this.failedList.Add(e);
                            }
                        }
                        catch (Exception e)
                        {
                            Interlocked.Decrement(ref this.eventsTriggering);
                            Interlocked.Increment(ref this.failed);
                            lock (this.backgroundLock)
                            lock (this.backupQueue.SyncRoot)
                            {
                                this.backupQueue.Add(mail);
                                this.failedList.Add(e);
                            }
                        }
                        finally
                        {
                            // This runs for success and failure alike, so ProcessedCount equals
                            // SentCount plus FailedCount once no send is in flight.
                            Interlocked.Increment(ref this.attempted);
                        }

                        // The pause runs after each message whatever its outcome, which limits how
                        // fast each worker sends; PollInterval is always at least 1 ms.
                        Thread.Sleep(this.pollInterval);
                    }
                }
            }
            catch
            {
            }
        }
        finally
        {
            // The count goes up even when cloning the session or disposing it throws, so
            // WaitForWorkers and the finish check cannot wait forever on a worker that failed
            // early.
            finishedNow = Interlocked.Increment(ref this.finishedThreads);
        }
        lock (this.backgroundLock)
        {
            // only dispatch if it is the last thread to finish.
            if (finishedNow == this.runningThreads)
            {
                OnProcessFinished();
            }
        }
    }

    /// <summary>
    /// Invokes the queue emptied callback.
    /// </summary>
    private void OnQueueEmptied()
    {
        if (this.backgroundQueueEmptied != null)
        {
            // Each notification runs on a pool thread, so handlers run out of order and at the
            // same time as sending; they must not expect a message's sent event to follow its
            // sending event.
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                if (this.backgroundQueueEmptied != null)
                {
                    this.backgroundQueueEmptied(this, EventArgs.Empty);
                }
            }));
        }
    }

    /// <summary>
    /// Invokes the callback for the end of background processing.
    /// </summary>
    private void OnProcessFinished()
    {
        if (this.backgroundProcessFinished != null)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                if (this.backgroundProcessFinished != null)
                {
                    this.backgroundProcessFinished(this, EventArgs.Empty);
                }
            }));
        }
    }

    /// <summary>
    /// Invokes the sending completed callback.
    /// </summary>
    private void OnEmailSent(MailMessage2 mail)
    {
        if (this.backgroundSendingCompleted != null)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                // The message goes through the work item's state instead of the loop variable,
                // because the worker sets its mail variable to null before its next dequeue.
                MailMessage2 emailMessage = state as MailMessage2;
                if (this.backgroundSendingCompleted != null)
                {
                    backgroundSendingCompleted(this, new ResponseEventArgs(emailMessage));
                }
            }), mail);
        }
    }

    /// <summary>
    /// Invokes the callback for a message about to be sent.
    /// </summary>
    private void OnSending(MailMessage2 msg)
    {
        if (this.backgroundMessageSending != null)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object state)
            {
                if (this.backgroundMessageSending != null)
                {
                    backgroundMessageSending(this, new ResponseEventArgs(state as MailMessage2));
                }
            }), msg);
        }
    }

    #endregion

    /// <summary>
    /// Internal dispose method to be overridden by derived classes.
    /// </summary>
    /// <param name="disposing">True if all managed resources should be disposed; otherwise, false.</param>
    protected virtual void ReleaseResources(bool disposing)
    {
        // Because nothing special is in this element, we don't have to implement the dispose method
    }

    #endregion

    #endregion
}
