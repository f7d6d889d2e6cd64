using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

using Spire.Windows.Data;

internal class GroupRecordsEntry : NodeEntry
{
    #region Private Fields

    private TopLevelGroup grouping;

    #endregion

    #region Ctor

    public GroupRecordsEntry(NodeEntry value, int level)
        : base(value,level)
    {
        Entries = new RecordCollection();
        SummaryRecords = new List<SummaryRecordEntry>();
        IsRecords = true;

        grouping = GroupingExtensions.AsTopLevelGroup(Parent);
    }

    public GroupRecordsEntry(NodeEntry value, int level, IEnumerable items,Predicate<object> filter)
        : this(value,level)
    {
        SourceRecords = items;
        FillEntries(items,filter);
    }

    protected override void DisposeCore(bool disposing)
    {
        base.DisposeCore(disposing);
        if (disposing)
        {
            grouping = null;

            Entries.Clear();
            SourceRecords = null;
            SummaryRecords.Clear();
        }
    }
    #endregion

    #region Methods

    public virtual void FillEntries(IEnumerable items, Predicate<object> filter)
    {
        Entries.BeginRecordUpdate();

        Entries.Clear();

        foreach (var record in items)
        {
            var ok = filter != null ? filter(record) : true;
            if (ok)
            {
                var entry = GetRecordEntry(record);
                Entries.Add(entry);
            }
        }

        Entries.EndRecordUpdate();
    }

    public virtual void FilterEntries(IEnumerable items, Predicate<object> filter, bool exclusive)
    {
        List<object> currentItems = new List<object>();

        foreach (RecordEntry item in Entries)
            currentItems.Add(item.Data);

        Entries.BeginRecordUpdate();

        Entries.Clear();

        foreach (var record in items)
        {
            var ok = filter != null ? filter(record) : true;
            if (ok)
            {
                var entry = GetRecordEntry(record);
                if (currentItems.Contains(entry.Data))
                    Entries.Add(entry);
            }
        }

        Entries.EndRecordUpdate();
    }
    protected virtual RecordEntry GetRecordEntry(object record)
    {
        RecordEntry recordEntry = grouping.CollectionView.GetItemAt(record);

        if (recordEntry == null)
            recordEntry = new RecordEntry(Parent, -1, record);

        // Preserve RecordEntry parent value
        recordEntry.Parent = this.Parent;
        recordEntry.Level = this.Level;
        return recordEntry;
    }

    #endregion

    #region Properties

    #region SourceRecords

    public IEnumerable SourceRecords { get; private set; }

    #endregion

    #region Entries

    public IRecordEntryList Entries { get; private set; }

    #endregion

    #region GetDisplayedCount

    public virtual int GetDisplayedCount()
    {
        int relationsCount = GetRelationsCount();
        return relationsCount != 0 ? Entries.Count * (relationsCount + 1) : Entries.Count;
    }

    #endregion

    #region GetRelationsCount

    public virtual int GetRelationsCount()
    {
        return grouping.RelationsCount;
    }

    #endregion

    #region GetDataValues

    public object[] GetDataValues()
    {
        IEnumerable<RecordEntry> items = Entries;
        return items.Select(entry => entry.Data).ToArray();
    }

    #endregion

    #region SummaryRecords

    public List<SummaryRecordEntry> SummaryRecords { get; private set; }

    #endregion

    #endregion
}

internal class DrawingVisualHost : FrameworkElement
{
    public DrawingVisualHost(DrawingVisual visual)
    {
        HostedVisual = visual;
    }

    public DrawingVisual HostedVisual { get; private set; }

    #region Overrides of Visual

    /// <summary>
    /// When overridden in a derived class, gets the number of children visuals.
    /// </summary>
    ///
    /// <returns>
    /// An <see cref="T:System.Int32"/> that contains the number of children visuals.
    /// </returns>
    protected override int VisualChildrenCount
    {
        get { return 1; }
    }

    /// <summary>
    /// When overridden in a derived class, returns a child at the specified index from a collection of child elements.
    /// </summary>
    ///
    /// <returns>
    /// The requested child element. This should not return null; if the provided index is out of range, an exception is thrown.
    /// </returns>
    ///
    /// <param name="index">The zero-based index of the requested child element in the collection.</param>
    protected override System.Windows.Media.Visual GetVisualChild(int index)
    {
        if (index < 0 || index >= 1)
            throw new ArgumentException("index");

        return HostedVisual;
    }

    /// <summary>
    /// Returns the automation peer for this element.
    /// </summary>
    /// <returns>
    /// The class-specific subclass of <see cref="T:System.Windows.Automation.Peers.AutomationPeer"/>.
    /// </returns>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new VisualAutomationPeer(this);
    }

    #endregion
}
