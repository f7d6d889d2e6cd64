using System.Collections;
using System.Collections.Generic;
using Spire.Windows.Data;

/// <summary>
/// Walks group nodes in order, starting at the first child group that has content and skipping
/// empty ones via a navigator built with true.
/// </summary>
internal class GroupNodeEnumerator : IEnumerator<NodeEntry>
{
    public GroupNodeEnumerator(Group list)
    {
        this.SetSource(list);
        _altcollection = new NodeNavigator(true);

        if (list.ak() != 0)
        {
            Group first = list.Groups[0];
            // A bottom-level group is counted by one measure and other groups by another; a zero
            // count means the first group is skipped.
            int count = first.IsBottomLevel ? first.v() : first.ak();
            if (count != 0)
            {
                this._current = first;
            }
            else
            {
                this._current = this._altcollection.GetNextNode(first);
            }
        }
        else
        {
            // No child groups means MoveNext returns false at once.
            this._current = null;
        }
    }

    public Group GetSource()
    {
        return this._list;
    }

    private void SetSource(Group value)
    {
        this._list = value;
    }

    public NodeEntry Current
    {
        get
        {
            return ((IEnumerator)this).Current as NodeEntry;
        }
    }

    public void Dispose()
    {
        this._nextRecord = null;
        this.SetSource(null);
    }

    object IEnumerator.Current
    {
        get
        {
            return this._nextRecord;
        }
    }

    public bool MoveNext()
    {
        if (this._current == null)
        {
            return false;
        }

        // Current reports the node taken on the last MoveNext, while the next node is already
        // looked up.
        this._nextRecord = this._current;
        this._current = this._altcollection.GetNextNode(this._current);
        return true;
    }

    public void Reset()
    {
        // Reset restarts at the first child group even if it is empty, unlike the constructor.
        this._current = this.GetSource().ak() != 0 ? this.GetSource().Groups[0] : null;
        this._nextRecord = null;
    }

    private Group _list;
    private NodeEntry _current;
    private NodeEntry _nextRecord;
    private NodeNavigator _altcollection;
}
