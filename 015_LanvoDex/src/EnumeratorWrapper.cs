/*
 * Wraps a non-generic IEnumerator behind method calls; Advance moves to the next item and returns
 * false at the end, and Current reads the item Advance reached.
 */
using System.Collections;

internal class EnumeratorWrapper
{
    private readonly IEnumerator _enumerator;

    public EnumeratorWrapper(IEnumerator enumerator)
    {
        _enumerator = enumerator;
    }

    public object Current()
    {
        return _enumerator.Current;
    }

    protected IEnumerator Enumerator()
    {
        return _enumerator;
    }

    public bool Advance()
    {
        return _enumerator.MoveNext();
    }

    public void Restart()
    {
        _enumerator.Reset();
    }
}
