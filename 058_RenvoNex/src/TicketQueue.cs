/*
 * Issues IMAP command tags and holds a FIFO of pending tags. NextTicketNumber formats a
 * process-wide counter under a static lock. Enqueue, Dequeue and Peek each lock the queue's
 * SyncRoot.
 */
using System.Collections;
using System.Threading;

internal class TicketQueue
{
	private Queue queue;

	/// <summary>
	/// The counter is static, so every queue shares one tag sequence; the first queue starts it at 1.
	/// </summary>
	private static int counter;

	private char tagPrefix;

	private static object counterLock;

	public TicketQueue()
	{
		queue = new Queue();
		lock (counterLock)
		{
			if (counter == 0)
			{
				counter = 1;
			}
		}
		tagPrefix = 'A';
	}

	static TicketQueue()
	{
		counter = 0;
		counterLock = new object();
	}

	internal string NextTicketNumber()
	{
		string result;
		Monitor.Enter(counterLock);
		try
		{
			// Counter 998 yields "998". The next call sees 999 and resets to 1, so "999" is never
			// issued and the next tag is "001".
			if (counter == 999)
			{
				counter = 1;
			}
			result = string.Format("{0:000}", counter++);
		}
		finally
		{
			Monitor.Exit(counterLock);
		}
		return result;
	}

	internal string Dequeue()
	{
		string result;
		Monitor.Enter(queue.SyncRoot);
		try
		{
			// Dequeue and Peek on an empty queue throw InvalidOperationException.
			result = (string)queue.Dequeue();
		}
		finally
		{
			Monitor.Exit(queue.SyncRoot);
		}
		return result;
	}

	internal void Enqueue(string ticket)
	{
		Monitor.Enter(queue.SyncRoot);
		try
		{
			queue.Enqueue(ticket);
		}
		finally
		{
			Monitor.Exit(queue.SyncRoot);
		}
	}

	internal string Peek()
	{
		string result;
		Monitor.Enter(queue.SyncRoot);
		try
		{
			result = (string)queue.Peek();
		}
		finally
		{
			Monitor.Exit(queue.SyncRoot);
		}
		return result;
	}
}
