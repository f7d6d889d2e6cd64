/*
 * Keeps a list of cells that subscribes to the deleted event of each cell it adds or inserts, so a
 * cell that reports deletion is removed from the list. Adding goes through the base IndexOf, which
 * forwards to AddRecord, and insertion goes through the base Insert. Both paths reset the
 * suppress-events flag. OnItemAdded and OnItemRemoved are empty virtual hooks for subclasses to
 * override.
 */
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;
using MellaRio.File;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class ObservableRecordList : RecordList2
{
    private bool suppressEvents;

    public ObservableRecordList(WorkbookWriter writer) : base(writer)
    {
    }

    private void OnCellDeleted(object sender, EventArgs e)
    {
        BiffCell cell;
        if (sender is BiffCell)
        {
            // Finds the sender by reference and removes only its first occurrence, returning at
            // once so the enumerator is not advanced after the list changes.
            IEnumerator enumerator = this.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    cell = (BiffCell) enumerator.Current;
                    if ((object) cell == sender)
                    {
                        this.RemoveReturningIndex(cell);
                        return;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }

    protected virtual void OnItemAdded(BiffCell cell)
    {
    }

    protected virtual void OnItemRemoved(BiffCell cell)
    {
    }

    public int AddItem(BiffCell cell)
    {
        this.suppressEvents = false;
        // The result of the base IndexOf is what AddItem returns to its caller.
        int num = base.IndexOf(cell);
        ((BiffRecord) cell).AddDeletedHandler(new EventHandler(this.OnCellDeleted));
        this.OnItemAdded(cell);
        if (this.GetCount() == 1)
        {
            this.OnItemRemoved(cell);
        }
        return num;
    }

    public void InsertItem(int index, BiffCell cell)
    {
        this.suppressEvents = false;
        base.Insert(index, cell);
        ((BiffRecord) cell).AddDeletedHandler(new EventHandler(this.OnCellDeleted));
    }

    [SpecialName]
    protected bool GetSuppressEvents()
    {
        return this.suppressEvents;
    }

    [SpecialName]
    protected void SetSuppressEvents(bool value)
    {
        this.suppressEvents = value;
    }

    /// <summary>
    /// Returns null when the stored record is not a BiffCell.
    /// </summary>
    [SpecialName]
    public BiffCell GetTypedItem(int index)
    {
        return base.GetItemAt(index) as BiffCell;
    }

    [SpecialName]
    public void SetTypedItem(int index, BiffCell cell)
    {
        base.SetItemAt(index, cell);
    }
}
