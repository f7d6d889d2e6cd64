/*
 * Sends queued email messages in parallel on thread-pool workers and collects the ones that fail.
 * Callers fill the shared queue with Enqueue or EnqueueRange. StartWorkers then posts a fixed
 * number of SendLoop callbacks, and each one takes messages from the front of the queue over its
 * own transport connection until the queue is empty or the stop flag set by RequestSend is seen.
 * Failed messages and their exceptions go into two parallel lists, which ThrowIfFailed hands out
 * inside an EmailBatchException. Counters are updated either with Interlocked or under
 * m_parentWorkItemsObject, and every event is raised on a thread-pool thread.
 */
using System;

using System.Collections;

using System.Threading;

internal  class BatchMailSender : IDisposable
{
	#region Events Utilized By This Type

	
	public event EventHandler Drained;

	
	public event EventHandler Flushed;

	
	public event EventHandler MessageSent;

	
	public event EventHandler MessageFailed;

	#endregion

	#region Fields

	
	EntryCollection m_messageImpl;

	
	EntryCollection m_failedMessages;

	
	/// <summary>
	/// Holds one exception for each entry in m_failedMessages, at the same index, because both are
	/// added together under the same locks.
	/// </summary>
	private ArrayList m_messageFailingReasons;

	
	/// <summary>
	/// Stop flag that workers read before taking each message; RequestSend sets it and StartWorkers
	/// or ResetCounters clear it.
	/// </summary>
	bool m_processingMessagesAfterFailure;			
	
	private int m_postedWorkItems = 0;
	
	private int m_completedWorkItems;

	private int m_failedMessagesCount;

	private int m_successfulMessagesCount;

	private int m_messagesCurrentlyBeingProcessed;

	private int m_messagesProcessed;

	private MailTransport m_emailServer;

	/// <summary>
	/// Lock that guards the posted/completed comparison and, together with the failed queue's sync
	/// root, the failed-message pair.
	/// </summary>
	private object m_parentWorkItemsObject = new object();

	private int m_threadPoolMaxThreads;

	private int m_retryDelay = 10;

	#endregion Fields

	#region  Construction 

	public BatchMailSender(MailTransport emailServer)
        : this(emailServer, 5)
    {
    }

    public BatchMailSender(MailTransport emailServer, int threadPoolMaxThreads)
    {
		m_messageImpl = new EntryCollection();
		m_failedMessages = new EntryCollection();
		m_emailServer = emailServer;
		m_threadPoolMaxThreads = threadPoolMaxThreads;
		m_messageFailingReasons = new ArrayList();
		ResetCounters();
	}

	#endregion

	#region Properties

	public EntryCollection Queue
	{
		get
		{
			return m_messageImpl;
		}
	}

	public EntryCollection FailedQueue
	{
		get
		{
			return m_failedMessages;
		}
	}

	
	public int Failed
	{
		get
		{
			return m_failedMessagesCount;
		}
	}

	
	
	public int Sent
	{
		get
		{
			return m_successfulMessagesCount;
		}
	}

	public int Remaining
	{
		get
		{
			// Counts workers of the current round not yet finished, not messages: with 5 workers
			// of which 2 have completed, it returns 3.
			return m_threadPoolMaxThreads - m_completedWorkItems;
		}
	}

	public int InFlight
	{
		get
		{
			return m_messagesCurrentlyBeingProcessed;
		}
	}

	public int Finished
	{
		get
		{
			return m_messagesProcessed;
		}
	}

    public MailTransport Transport
    {
		get
		{
			return m_emailServer;
		}
	}

	public ArrayList Failures
	{
		get
		{
			return m_messageFailingReasons;
		}
	}

	public int RetryDelay
	{
		get
		{
			return m_retryDelay;
		}
		set
		{
			// Zero or negative values fall back to 10 ms, so setting 0 gives a delay of 10.
			m_retryDelay = (value > 0) ? value : 10;
		}
	}

	#endregion

	#region Methods

	#region Public Methods

	public void WaitForCapacity()
	{
		// Polls every 10 ms until every posted worker has completed; with zero workers it returns
		// at once.
		while (m_completedWorkItems < m_threadPoolMaxThreads)
		{
			Thread.Sleep(10);
		}
	}

	public void EnqueueRange(EntryCollection messages)
	{
		if (messages == null)
		{
			throw (new ArgumentNullException("messages"));
		}
		if (messages.Count <= 0)
		{
			throw (new ArgumentException("messageImpl should not be empty."));
		}
		lock (this.m_messageImpl.GetSyncRoot())
		{
			m_messageImpl.AddRange(messages);
		}
	}

	public void Enqueue(EmailMessage message)
	{
		if (message == null)
		{
			throw (new ArgumentNullException("messages"));
		}
		lock (m_messageImpl.GetSyncRoot())
		{
			m_messageImpl.Add(message);
		}
	}

	public void StartWorkers()
	{
		// Clears the stop flag and the completed count so a new round can run. The posted count is
		// set here before any worker is posted, and Flushed compares against it.
		m_processingMessagesAfterFailure = false;
		int threadPoolMaxThreads = m_threadPoolMaxThreads;
		lock (m_parentWorkItemsObject)
		{
			m_completedWorkItems = 0;
			m_postedWorkItems = threadPoolMaxThreads;
		}
		int postedWorkItems = 0;
		// Posts exactly threadPoolMaxThreads callbacks; with 0, no worker runs, so Flushed is
		// never raised.
		while (postedWorkItems < threadPoolMaxThreads)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(SendLoop));
			postedWorkItems++;
		}
	}

	public void RequestSend()
	{
		lock (m_parentWorkItemsObject)
		{
			// Workers finish the message they hold and exit before taking another one.
			m_processingMessagesAfterFailure = true;
		}
	}

	public void Reset()
	{
		lock (m_messageImpl.GetSyncRoot())
		{
			m_messageImpl.Clear();
		}
		lock (m_failedMessages.GetSyncRoot())
		{
			m_failedMessages.Clear();
			m_messageFailingReasons.Clear();
		}
		ResetCounters();
	}

    public void Dispose()
    {
        // The base ReleaseResources body is empty; subclasses can override it to free their own
        // resources.
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    #endregion Public Methods

    #region Internal

    internal void ThrowIfFailed()
    {
		EntryCollection messages;
		ArrayList exceptions;

		// Takes the two locks in the same order as SendLoop, so the two paths cannot deadlock on
		// each other.
		lock (m_parentWorkItemsObject)
		lock (m_failedMessages.GetSyncRoot())
		{
			if (m_failedMessages.Count > 0)
			{
				// Save in temporal variable.
				messages = m_failedMessages;
				//Clear failed message now
				m_failedMessages = new EntryCollection();

				exceptions = m_messageFailingReasons;
				m_messageFailingReasons = new ArrayList();
				throw (new EmailBatchException("At least one Email failed to deliver.", 
					messages, exceptions));	
			}
		}
	}
	#endregion Internal

	#region BatchMailSender

	internal BatchMailSender(MailTransport emailServer, 
		EntryCollection messages,
			int threadPoolMaxThreads)
    {
		m_messageImpl = messages;
		m_failedMessages = new EntryCollection();
		m_messageFailingReasons = new ArrayList();
		m_emailServer = emailServer;
		// Only negative counts fall back to 5; zero is kept. Unlike the public constructors, this
		// one adopts the caller's collection as the queue instead of copying it.
		m_threadPoolMaxThreads = (threadPoolMaxThreads >= 0) ? threadPoolMaxThreads : 5;
	}
	#endregion BatchMailSender

	internal void Throttle(int delay)
	{
	}
	
	#region Protected Methods

	protected virtual void SendLoop(object threadPoolState)
	{
		try
		{
			try
			{
				EmailMessage message;
				// Each worker opens its own connection and disposes it when its loop ends.
				using (MailTransport currentEmailServer = m_emailServer.AcquireEmailServerConnection())
				{
					while (!m_processingMessagesAfterFailure)
					{
						message = null;
						// The unlocked Count check skips taking the lock when the queue looks
						// empty, and the check is repeated inside the lock because another worker
						// may have taken the last item in between.
						if (m_messageImpl.Count > 0)
						{
							lock (m_messageImpl.GetSyncRoot())
							{
								if (m_messageImpl.Count > 0)
								{
									message = m_messageImpl[0];
									m_messageImpl.RemoveAt(0);
								}
								// Only the worker that removes the last message raises Drained.
								if (message != null && m_messageImpl.Count == 0)
								{
									RaiseDrainedEvent();
								}
							}
						}
						// An empty queue ends this worker's loop.
						if (message == null)
						{
							break;
						}
						try
						{
							try
							{
								Interlocked.Increment(ref m_messagesCurrentlyBeingProcessed);
								RaiseMessageSentEvent(message);
								currentEmailServer.Send(message);
								Interlocked.Decrement(ref m_messagesCurrentlyBeingProcessed);
								Interlocked.Increment(ref m_successfulMessagesCount);
								RaiseMessageFailedEvent(message);
							}
							catch (EmailSendException sendException)
							{
								Interlocked.Decrement(ref m_messagesCurrentlyBeingProcessed);
								Interlocked.Increment(ref m_failedMessagesCount);
								lock (m_parentWorkItemsObject)
								lock (m_failedMessages.GetSyncRoot())
								{
									// Message and exception are added under the same locks so
									// their indices stay paired for ThrowIfFailed.
									m_failedMessages.Add(message);
									m_messageFailingReasons.Add(sendException);
								}
							}
							catch (Exception exception)
							{
								Interlocked.Decrement(ref m_messagesCurrentlyBeingProcessed);
								Interlocked.Increment(ref m_failedMessagesCount);
								lock (m_parentWorkItemsObject)
								lock (m_failedMessages.GetSyncRoot())
								{
									m_failedMessages.Add(message);
									m_messageFailingReasons.Add(exception);
								}
							}
						}
						finally
						{
							// Counts every message taken, whether the send succeeded or failed.
							Interlocked.Increment(ref m_messagesProcessed);
						}
						Thread.Sleep(m_retryDelay);
					}
				}
			}
			catch {}
		}
		finally
		{
			Interlocked.Increment(ref m_completedWorkItems);
		}
		lock (m_parentWorkItemsObject)
		{
			// The worker that sees the completed count reach the posted count queues Flushed.
			if (m_completedWorkItems >= m_postedWorkItems)
			{
				RaiseFlushedEvent();
			}
		}
	}

    protected virtual void ReleaseResources(bool disposing)
    {
	}

	#endregion Protected Methods

	#region Private

	/// <summary>
	/// Checks for subscribers before queuing a pool item; the queued overload checks again because
	/// handlers may be removed in between.
	/// </summary>
	private void RaiseDrainedEvent()
	{
		if (this.Drained != null)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseDrainedEvent));
		}
	}

	private void RaiseDrainedEvent(object state)
	{
		if (this.Drained != null)
		{
			this.Drained(this, EventArgs.Empty);
		}
	}

	private void RaiseFlushedEvent()
	{
		if (this.Flushed != null)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseFlushedEvent));
		}
	}

	private void RaiseFlushedEvent(object state)
	{
		if (this.Flushed != null)
		{
			this.Flushed(this, EventArgs.Empty);
		}
	}

    private void RaiseMessageFailedEvent(EmailMessage message)
    {
		if (this.MessageFailed != null)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseMessageFailedEvent), message);
		}
	}

    private void RaiseMessageFailedEvent(object state)
    {
		if (this.MessageFailed != null)
		{
			// The message travels as the pool item's state and is cast back here before being
			// wrapped in ResultEventArgs.
			this.MessageFailed(this, new ResultEventArgs((state as EmailMessage)));
		}
	}

    private void RaiseMessageSentEvent(EmailMessage message)
    {
		if (this.MessageSent != null)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(RaiseMessageSentEvent), message);
		}
	}

    private void RaiseMessageSentEvent(object state)
    {
		if (this.MessageSent != null)
		{
			this.MessageSent(this, new ResultEventArgs((state as EmailMessage)));
		}
	}

    private void ResetCounters()
    {
		lock (m_parentWorkItemsObject)
		{
            // Clears the stop flag and every counter under the same lock that SendLoop uses to
            // compare the completed and posted counts.
            m_processingMessagesAfterFailure = false;
			m_completedWorkItems = 0;
			m_postedWorkItems = 0;
			m_failedMessagesCount = 0;
			m_successfulMessagesCount = 0;
			m_messagesCurrentlyBeingProcessed = 0;
			m_messagesProcessed = 0;
        }
    }

	#endregion Private

	#endregion Methods
}
