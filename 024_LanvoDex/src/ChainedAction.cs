/*
 * Wraps a required successor element and forwards chain queries, advancement and disposal to it,
 * always handing itself back as the head. Handlers live in one multicast delegate that is updated
 * without locks, and subclasses raise messages to them.
 */
using System;
using System.Threading;

internal abstract class ChainedAction : IChainElement
{
	private IChainElement next;
	private NotificationHandler notified;

	public abstract object Clone();

	public ChainedAction(IChainElement next)
	{
		if (next == null)
		{
			throw new ArgumentNullException("next");
		}
		this.next = next;
	}

	/// <summary>
	/// Retries the compare-and-swap until no other thread changed the delegate between the read and
	/// the swap, so concurrent adds or removes are not lost.
	/// </summary>
	public void AddNotifiedHandler(NotificationHandler handler)
	{
		NotificationHandler current = notified;
		NotificationHandler original;
		do
		{
			original = current;
			NotificationHandler combined = (NotificationHandler)Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange(ref notified, combined, original);
		}
		while (current != original);
	}

	public void RemoveNotifiedHandler(NotificationHandler handler)
	{
		NotificationHandler current = notified;
		NotificationHandler original;
		do
		{
			original = current;
			NotificationHandler remaining = (NotificationHandler)Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange(ref notified, remaining, original);
		}
		while (current != original);
	}

	public bool HasPrevious()
	{
		if (next != null)
		{
			return next.HasPrevious();
		}
		return false;
	}

	public bool HasNext()
	{
		if (next != null)
		{
			return next.HasNext();
		}
		return false;
	}

	public IChainElement Advance()
	{
		next = next.Advance();
		return this;
	}

	/// <summary>
	/// Returns null without moving when the successor reports no next element; otherwise the
	/// successor is replaced by its advanced result.
	/// </summary>
	public IChainElement AdvanceIfPossible()
	{
		if (!next.HasNext())
		{
			return null;
		}
		next = next.AdvanceIfPossible();
		return this;
	}

	internal IChainElement GetSuccessor()
	{
		return next;
	}

	protected void RaiseNotification(string message)
	{
		if (notified != null)
		{
			notified(message);
		}
	}

	public void Dispose()
	{
		if (GetSuccessor() != null)
		{
			GetSuccessor().Dispose();
		}
	}
}
