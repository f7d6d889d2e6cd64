/*
 * Exposes Current, MoveNext and Reset of a wrapped IEnumerator as methods; subclasses reach the
 * enumerator through Enumerator().
 */
using System.Collections;

internal class EnumeratorWrapper
{
	private readonly IEnumerator enumerator;

	public EnumeratorWrapper(IEnumerator enumerator)
	{
		this.enumerator = enumerator;
	}

	public object Current()
	{
		return enumerator.Current;
	}

	protected IEnumerator Enumerator()
	{
		return enumerator;
	}

	public bool MoveNext()
	{
		return enumerator.MoveNext();
	}

	public void Reset()
	{
		enumerator.Reset();
	}
}
