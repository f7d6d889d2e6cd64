/*
 * Wraps a non-generic IEnumerator, forwarding advance, reset and current-item calls straight to
 * it, and lets subclasses reach it through Inner.
 */
using System.Collections;
using System.Collections.Generic;

internal class EnumeratorWrapper
{
	private readonly IEnumerator inner;

	protected IEnumerator Inner
	{
		get { return inner; }
	}

	public bool Advance()
	{
		return inner.MoveNext();
	}

	public void Rewind()
	{
		inner.Reset();
	}

	public EnumeratorWrapper(IEnumerator inner)
	{
		this.inner = inner;
	}

	public object CurrentItem
	{
		get { return inner.Current; }
	}
}
