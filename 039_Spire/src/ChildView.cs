/*
 * A node entry that keeps an index and an optional collection view, and returns that view's
 * records, or null while no view is set.
 */
using System.Collections.Generic;
using Spire.Windows.Data;

internal class ChildView : NodeEntry
{
    private ICollectionViewAdv collectionView;
    /// <summary>
    /// Stored and returned as given, with no range check.
    /// </summary>
    private int index;

    public ChildView(NodeEntry parent, int level)
      : base(parent, level)
    {
    }

    public int Index
    {
      get
      {
        return this.index;
      }
      set
      {
        this.index = value;
      }
    }

    public ICollectionViewAdv CollectionView
    {
      get
      {
        return this.collectionView;
      }
      set
      {
        this.collectionView = value;
      }
    }

    public IList<RecordEntry> GetRecords()
    {
      if (this.collectionView != null)
        return this.collectionView.Records;
      // Callers must handle null here, not an empty list.
      return (IList<RecordEntry>) null;
    }
}
