/*
 * Abstract base for a chain of layer segments linked forward and back. Next() clones the current
 * layer, links the clone back to it, and returns it, while Previous() returns that back link.
 * Subclasses supply Clone and Dispose, and Clone must return a ViewLayer2 for the cast in Next to
 * succeed. A multicast MessageHandler is updated with lock-free compare-exchange loops.
 */
using LanvoDex.General.Render.ViewLayer;
using System;
using System.Threading;

internal abstract class ViewLayer2 : IClonableSegment
{
	private IClonableSegment next;

	private IClonableSegment previous;

	private readonly LayerType layerType;

	private MessageHandler handler;

	/// <summary>
	/// True once Next has created a following layer.
	/// </summary>
	public bool IsClosed
	{
		get
		{
			return this.next != null;
		}
	}

	/// <summary>
	/// True when this layer has a back link, which only Next sets on the clone it creates.
	/// </summary>
	public bool IsEmpty
	{
		get
		{
			return this.previous != null;
		}
	}

	protected ViewLayer2(LayerType layerType)
	{
		this.next = null;
		this.previous = null;
		this.layerType = layerType;
	}

	public abstract object Clone();

	public abstract void Dispose();

	public IClonableSegment GetNext()
	{
		return this.next;
	}

	public IClonableSegment GetPreviousLayer()
	{
		return this.previous;
	}

	protected LayerType GetKind()
	{
		return this.layerType;
	}

	public IClonableSegment Next()
	{
		// Each call replaces any earlier forward link with a new clone.
		this.next = (ViewLayer2)this.Clone();
		((ViewLayer2)this.next).previous = this;
		return this.GetNext();
	}

	public IClonableSegment Previous()
	{
		return this.GetPreviousLayer();
	}

	/// <summary>
	/// Retries when another thread changed the handler between the read and the exchange; combining
	/// with a null handler yields just the new one.
	/// </summary>
	public void OnAdded(MessageHandler value)
	{
		MessageHandler current = this.handler;
		MessageHandler original;
		do
		{
			original = current;
			MessageHandler combined = (MessageHandler)Delegate.Combine(original, value);
			current = Interlocked.CompareExchange<MessageHandler>(ref this.handler, combined, original);
		}
		while (!object.ReferenceEquals(current, original));
	}

	/// <summary>
	/// Delegate.Remove drops the last matching entry, and removing a handler that is not present
	/// leaves the delegate unchanged.
	/// </summary>
	public void OnRemoved(MessageHandler value)
	{
		MessageHandler current = this.handler;
		MessageHandler original;
		do
		{
			original = current;
			MessageHandler reduced = (MessageHandler)Delegate.Remove(original, value);
			current = Interlocked.CompareExchange<MessageHandler>(ref this.handler, reduced, original);
		}
		while (!object.ReferenceEquals(current, original));
	}
}
