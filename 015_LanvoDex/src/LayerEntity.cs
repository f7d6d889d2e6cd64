/*
 * Base for layer entities of a fixed LayerType that keep a multicast Handler2 list and link to
 * clones of themselves. CloneShallow makes a clone through the abstract Clone and links the pair
 * both ways, and Next and CloneDeep then follow that link. Handler changes use compare-and-swap
 * loops, so concurrent adds and removes are not lost.
 */
using System;
using System.Threading;
using LanvoDex.General.Render.ViewLayer;

internal abstract class LayerEntity : ICloneableDisposable
{
	private ICloneableDisposable next;

	private ICloneableDisposable previous;

	private readonly LayerType layerType;

	private Handler2 changeHandler;

	public ICloneableDisposable Next => next;

	public ICloneableDisposable Previous => previous;

	protected LayerType LayerType => layerType;

	public bool HasNext => next != null;

	public bool IsDisposed => previous != null;

	public abstract object Clone();

	public abstract void Dispose();

	protected LayerEntity(LayerType layerType)
	{
		next = null;
		previous = null;
		this.layerType = layerType;
	}

	public ICloneableDisposable CloneShallow()
	{
		// Each call replaces any earlier clone link. The cast throws if Clone returns something
		// other than a LayerEntity.
		next = (LayerEntity)Clone();
		((LayerEntity)next).previous = this;
		return Next;
	}

	public ICloneableDisposable CloneDeep()
	{
		// Returns the entity this one was cloned from by CloneShallow, or null for an entity that
		// was not made that way.
		return Previous;
	}

	public void AddChangeHandler(Handler2 handler)
	{
		Handler2 expected;
		Handler2 current = changeHandler;
		while (true)
		{
			expected = current;
			Handler2 combined = (Handler2)Delegate.Combine(expected, handler);
			// Retries when another thread changed the delegate after it was read.
			current = Interlocked.CompareExchange(ref changeHandler, combined, expected);
			if ((object)current == (object)expected)
			{
				break;
			}
		}
	}

	public void RemoveChangeHandler(Handler2 handler)
	{
		Handler2 expected;
		Handler2 current = changeHandler;
		while (true)
		{
			expected = current;
			Handler2 remaining = (Handler2)Delegate.Remove(expected, handler);
			current = Interlocked.CompareExchange(ref changeHandler, remaining, expected);
			if ((object)current == (object)expected)
			{
				break;
			}
		}
	}
}
