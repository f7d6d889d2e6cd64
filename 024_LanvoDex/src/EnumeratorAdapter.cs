/*
 * Forwards Current, Advance and Rewind straight to the wrapped IEnumerator, holding no state of
 * its own beyond that reference.
 */
using System.Collections;

/// <summary>
/// Wraps an enumerator.
/// </summary>
internal class EnumeratorAdapter
{
    readonly IEnumerator _enumerator;
    public EnumeratorAdapter(IEnumerator enumerator)
    {
        _enumerator = enumerator;
    }

    public object Current { get { return _enumerator.Current; } }

    protected IEnumerator InnerEnumerator { get { return _enumerator; } }

    public bool Advance()
    {
        return _enumerator.MoveNext();
    }

    public void Rewind()
    {
        _enumerator.Reset();
    }
}
