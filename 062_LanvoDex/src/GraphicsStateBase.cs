/*
 * Wraps a replaceable IClonableSegment inner node and forwards IsClosed, IsEmpty, Next, Previous
 * and Dispose to it. It also keeps a change handler that subclasses fire through RaiseChanged.
 * Next and Previous swap the stored node for its neighbor and return this wrapper, so one wrapper
 * walks the chain in place.
 */
using System;
using System.Threading;
using LanvoDex.Actions;

internal abstract partial class GraphicsStateBase : IClonableSegment
{
	private IClonableSegment innerNode;
	private MessageHandler changedHandler;

	public abstract object Clone();

	public GraphicsStateBase(IClonableSegment A_0)
	{
		int key = 10;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", key));
		}
		this.innerNode = A_0;
	}

	#region Event
	/// <summary>
	/// If another thread changes the handler between the read and the swap, CompareExchange returns
	/// that newer value and the combine is retried on it. This way no concurrent add or remove is
	/// lost.
	/// </summary>
	public void AddChangedHandler(MessageHandler A_0)
	{
		MessageHandler current = this.changedHandler;
		MessageHandler previous;
		do
		{
			previous = current;
			MessageHandler combined = (MessageHandler)Delegate.Combine(previous, A_0);
			current = Interlocked.CompareExchange<MessageHandler>(ref this.changedHandler, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	public void RemoveChangedHandler(MessageHandler A_0)
	{
		MessageHandler current = this.changedHandler;
		MessageHandler previous;
		do
		{
			previous = current;
			MessageHandler remaining = (MessageHandler)Delegate.Remove(previous, A_0);
			current = Interlocked.CompareExchange<MessageHandler>(ref this.changedHandler, remaining, previous);
		}
		while ((object)current != (object)previous);
	}

	public bool IsClosed
	{
		get
		{
			if (this.innerNode != null)
			{
				return this.innerNode.IsClosed;
			}
			return false;
		}
	}

	public bool IsEmpty
	{
		get
		{
			if (this.innerNode != null)
			{
				return this.innerNode.IsEmpty;
			}
			return false;
		}
	}

	public IClonableSegment Next()
	{
		this.innerNode = this.innerNode.Next();
		return this;
	}

	public IClonableSegment Previous()
	{
		// Moves back only when the current node reports IsEmpty. Otherwise it returns null and
		// leaves the inner node unchanged.
		if (!this.innerNode.IsEmpty)
		{
			return null;
		}
		this.innerNode = this.innerNode.Previous();
		return this;
	}

	internal IClonableSegment GetInnerNode()
	{
		return this.innerNode;
	}

	/// <summary>
	/// 触发事件。
	/// </summary>
	protected void RaiseChanged(string A_0)
	{
		if (this.changedHandler != null)
		{
			this.changedHandler(A_0);
		}
	}
	#endregion Event

	#region IDisposable Members
	public void Dispose()
	{
		if (this.GetInnerNode() != null)
		{
			this.GetInnerNode().Dispose();
		}
	}
	#endregion
}
