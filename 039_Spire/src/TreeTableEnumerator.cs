/*
 * Enumerates the items of a TreeTableList by moving a TreeTableCursor over the list's core. Reset,
 * MoveNext and Dispose go straight to the cursor.
 */
using System.Collections;
using System.Collections.Generic;
using Spire.Windows.Collections;

internal class TreeTableEnumerator<TItem, TMatrix> : IEnumerator<TItem> where TItem : IIndexedItems, ITreeTableCounterSource where TMatrix : IMatrixAccessor
{
    private TreeTableCursor<TItem, TMatrix> _ihead;

    public TreeTableEnumerator(TreeTableList<TItem, TMatrix> list)
    {
        _ihead = new TreeTableCursor<TItem, TMatrix>(list.GetCore());
    }

    public virtual void Reset()
    {
        _ihead.Reset();
    }

    object IEnumerator.Current { get { return Current; } }

    /// <summary>
    /// Turns the cursor's current entry back into its item through GetCounterSource.
    /// </summary>
    public TItem Current { get { return _ihead.Current.GetCounterSource(); } }

    public bool MoveNext()
    {
        return _ihead.MoveNext();
    }

    public void Dispose()
    {
        _ihead.Dispose();
    }
}
