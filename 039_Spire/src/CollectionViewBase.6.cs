/*
 * Keeps the view's record list, its new-item slot and its current-item state in step with changes
 * to the source collection, and reports those changes. OnCollectionChanged works out where the
 * changed item sits in the view before and after the change, then passes both indices to
 * ProcessCollectionChange. That method turns the pair into an effective action through
 * AdjustChangeArgs and writes the change to the source list through ApplyChangeToSource. It then
 * raises property-change notices for any currency state that moved, all while the deferRefresh
 * flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Spire.Windows.Data;
using XamlGeneratedNamespace;

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    /// <summary>
    /// Throws ArgumentNullException on null args. Only the first entry of NewItems and OldItems is
    /// ever read, so multi-item events are handled as if they changed one item.
    /// </summary>
    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (e == null)
        {
            throw new ArgumentNullException(GeneratedInternalTypeHelper.DecryptString("ܠ", 6));
        }

        int oldIndex;
        int newIndex;
        // The base handler runs before any index is computed or any pending edit or add is
        // touched.
        this.OnSourceCollectionChanged(e);
        oldIndex = -1;
        newIndex = -1;
        // A reset drops any item in edit. It ends a pending add only when no record still matches
        // its data, then rebuilds the whole view through ProcessRefresh.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            if (this.IsEditingItem)
            {
                this.ClearEditItem();
            }

            if (this.IsAddingNew)
            {
                IRecordsList records = this.Records();
                RecordEntry entry = ((IEnumerable<RecordEntry>)records).FirstOrDefault(this.IsMatchingData);
                if (entry == null)
                {
                    this.FinishPendingItem(true);
                }
            }

            this.ProcessRefresh();
            return;
        }

        // While newItemIndex holds the sentinel -2, an Add is only recorded through TrackAddedItem
        // and goes no further.
        if (e.Action == NotifyCollectionChangedAction.Add && this.newItemIndex == -2)
        {
            this.TrackAddedItem(e.NewItems[0], e.NewStartingIndex);
            return;
        }

        // Add, Replace and Move get a view index for the item's new place; Remove keeps newIndex
        // at -1.
        if (e.Action != NotifyCollectionChangedAction.Remove)
        {
            newIndex = this.ComputeChangedIndex(NotifyCollectionChangedAction.Add, e.NewItems[0], e.NewStartingIndex);
        }

        if (e.Action != NotifyCollectionChangedAction.Add)
        {
            oldIndex = this.ComputeChangedIndex(NotifyCollectionChangedAction.Remove, e.OldItems[0], e.OldStartingIndex);
            // Taking the old slot out shifts every later slot down by one. For example, moving an
            // item from 2 to 5 gives oldIndex 2 and newIndex 4.
            if (oldIndex >= 0 && oldIndex < newIndex)
            {
                newIndex--;
            }
        }

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                // Keeps newItemIndex on the same item: an insert at or before it pushes it one
                // slot later.
                if (e.NewStartingIndex <= this.newItemIndex)
                {
                    this.newItemIndex++;
                }

                break;
            }

            case NotifyCollectionChangedAction.Remove:
            {
                if (e.OldStartingIndex < this.newItemIndex)
                {
                    this.newItemIndex--;
                }

                // Removing the item being edited cancels the edit; removing the item being added
                // ends that add with true.
                object removedItem = e.OldItems[0];
                if (removedItem == this.CurrentEditItem)
                {
                    this.ClearEditItem();
                }
                else if (removedItem == this.CurrentAddItem)
                {
                    this.FinishPendingItem(true);
                }

                break;
            }

            case NotifyCollectionChangedAction.Replace:
            {
                break;
            }

            case NotifyCollectionChangedAction.Move:
            {
                // For example, with newItemIndex 3, a move from 1 to 5 gives 2, and a move from 5
                // to 1 gives 4.
                if (e.OldStartingIndex < this.newItemIndex && this.newItemIndex < e.NewStartingIndex)
                {
                    this.newItemIndex--;
                }
                else if (e.NewStartingIndex <= this.newItemIndex && this.newItemIndex < e.OldStartingIndex)
                {
                    this.newItemIndex++;
                }

                break;
            }
        }

        // There is no second set of args here, so ProcessCollectionChange always goes on to
        // ApplyChangeToSource.
        this.ProcessCollectionChange(e, null, oldIndex, newIndex);
    }

    private void ProcessCollectionChange(NotifyCollectionChangedEventArgs e, NotifyCollectionChangedEventArgs secondArgs, int oldIndex, int newIndex)
    {
        // Snapshot of currency state, so that only what actually changed is reported at the end.
        int oldPosition = this.CurrentPosition;
        object oldItem = this.CurrentItem;
        bool oldAfterLast = this.IsCurrentAfterLast;
        bool oldBeforeFirst = this.IsCurrentBeforeFirst;
        this.SetDeferringRefresh(true);
        bool sameIndex = oldIndex == newIndex;
        // A null result means the change is not shown in this view, and the method leaves with
        // deferRefresh still set.
        e = this.AdjustChangeArgs(e, oldIndex, newIndex);
        if (e == null)
        {
            return;
        }

        // A second set of args is adjusted only when the two indices differ.
        if (secondArgs != null && !sameIndex)
        {
            secondArgs = this.AdjustChangeArgs(secondArgs, oldIndex, newIndex);
            if (secondArgs == null)
            {
                return;
            }
        }

        // These flags record currency changes caused by AdjustChangeArgs. The snapshot is then
        // taken again as the baseline for the next step.
        bool afterLastChanged = this.IsCurrentAfterLast != oldAfterLast;
        bool beforeFirstChanged = this.IsCurrentBeforeFirst != oldBeforeFirst;
        bool positionChanged = this.CurrentPosition != oldPosition;
        bool itemChanged = this.CurrentItem != oldItem;
        oldAfterLast = this.IsCurrentAfterLast;
        oldBeforeFirst = this.IsCurrentBeforeFirst;
        oldPosition = this.CurrentPosition;
        oldItem = this.CurrentItem;
        // Without grouping, the change is passed to OnSourceCollectionChanged2. Any currency
        // change that call makes clears the matching flag, becomes the new baseline, and is not
        // raised again below.
        if (!this.HasGroupDescriptions())
        {
            this.OnSourceCollectionChanged2(e);
            if (secondArgs != null && !sameIndex)
            {
                this.OnSourceCollectionChanged2(secondArgs);
            }

            if (this.IsCurrentAfterLast != oldAfterLast)
            {
                afterLastChanged = false;
                oldAfterLast = this.IsCurrentAfterLast;
            }

            if (this.IsCurrentBeforeFirst != oldBeforeFirst)
            {
                beforeFirstChanged = false;
                oldBeforeFirst = this.IsCurrentBeforeFirst;
            }

            if (this.CurrentPosition != oldPosition)
            {
                positionChanged = false;
                oldPosition = this.CurrentPosition;
            }

            if (this.CurrentItem != oldItem)
            {
                itemChanged = false;
                oldItem = this.CurrentItem;
            }
        }

        if (secondArgs == null)
        {
            this.ApplyChangeToSource(e, oldIndex, newIndex);
        }

        // When a refresh is pending, changes made since the last baseline are also reported.
        if (this.needsRefresh)
        {
            afterLastChanged = afterLastChanged || this.IsCurrentAfterLast != oldAfterLast;
            beforeFirstChanged = beforeFirstChanged || this.IsCurrentBeforeFirst != oldBeforeFirst;
            positionChanged = positionChanged || this.CurrentPosition != oldPosition;
            itemChanged = itemChanged || this.CurrentItem != oldItem;
        }

        // Each flag raises one notice, with the property name passed to RaisePropertyChanged.
        if (afterLastChanged)
        {
            this.RaisePropertyChanged(GeneratedInternalTypeHelper.DecryptString("׆", 5));
        }

        if (beforeFirstChanged)
        {
            this.RaisePropertyChanged(GeneratedInternalTypeHelper.DecryptString("ה", 5));
        }

        if (positionChanged)
        {
            this.RaisePropertyChanged(GeneratedInternalTypeHelper.DecryptString("ן", 5));
        }

        if (itemChanged)
        {
            this.RaisePropertyChanged(GeneratedInternalTypeHelper.DecryptString("ן", 5));
        }

        // Cleared only on this path; the early returns above leave the flag set.
        this.SetDeferringRefresh(false);
    }

    /// <summary>
    /// Maps the pair of view indices to an effective action. Equal non-negative indices become
    /// Replace. With oldIndex -1, a negative newIndex returns null for an Add and becomes Remove
    /// otherwise. Below -1, a negative newIndex returns null and otherwise becomes Add. A
    /// non-negative oldIndex with a negative newIndex becomes Remove. Any other pair keeps
    /// e.Action.
    /// </summary>
    private NotifyCollectionChangedEventArgs AdjustChangeArgs(NotifyCollectionChangedEventArgs e, int oldIndex, int newIndex)
    {
        NotifyCollectionChangedEventArgs result = e;
        NotifyCollectionChangedAction action = e.Action;
        if (oldIndex == newIndex && oldIndex >= 0)
        {
            action = NotifyCollectionChangedAction.Replace;
        }
        else if (oldIndex == -1)
        {
            if (newIndex < 0)
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    return null;
                }

                action = NotifyCollectionChangedAction.Remove;
            }
        }
        else if (oldIndex < -1)
        {
            if (newIndex < 0)
            {
                return null;
            }

            action = NotifyCollectionChangedAction.Add;
        }
        else if (newIndex < 0)
        {
            action = NotifyCollectionChangedAction.Remove;
        }

        // The offset counts view slots ahead of the records: one for a placeholder at the
        // beginning, plus one more while an add is pending.
        int offset;
        if (this.NewItemPlaceholderPosition != NewItemPlaceholderPosition.AtBeginning)
        {
            offset = 0;
        }
        else
        {
            offset = this.IsAddingNew ? 2 : 1;
        }

        switch (action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                if (!this.CanAddNew)
                {
                    return null;
                }

                if (this.HasGroupDescriptions())
                {
                    this.GetRootIfGrouped().AddItem(e.NewItems[0]);
                    break;
                }

                // For a non-grouped add, new args are built at the view index. A record is
                // inserted at newIndex - offset - 1 unless the item is the stored current item or
                // the pending new item; with newIndex 4 and offset 1, that is slot 2.
                this.AdjustCurrentAfterRemoval(newIndex);
                result = new NotifyCollectionChangedEventArgs(action, e.NewItems[0], newIndex);
                if (this.CurrentItemStore() != e.NewItems[0] && (!this.IsAddingNew || !object.Equals(this.addingNewItem, e.NewItems[0])))
                {
                    RecordEntry recordEntry = this.Records().CreateRecord(e.NewItems[0]);
                    this.Records().Insert(newIndex - offset - 1, recordEntry);
                }

                break;
            }

            case NotifyCollectionChangedAction.Remove:
            {
                if (!this.CanRemove)
                {
                    return null;
                }

                // The view index is turned into a record index, such as 3 - 1 = 2. Out-of-range
                // results skip the removal but still mark the refresh and build new args.
                int removeIndex = oldIndex - offset;
                if (removeIndex > -1 && removeIndex < this.Records().Count)
                {
                    if (this.HasGroupDescriptions())
                    {
                        this.GetRootIfGrouped().RemoveItem(e.OldItems[0]);
                    }
                    else
                    {
                        this.Records().RemoveAt(removeIndex);
                        this.MoveCurrentToPosition(removeIndex);
                    }
                }

                if (!this.HasGroupDescriptions())
                {
                    this.SetRefreshPending(oldIndex);
                    result = new NotifyCollectionChangedEventArgs(action, e.OldItems[0], oldIndex);
                }

                break;
            }

            // The item comes from NewItems when the source raised Add, and from OldItems
            // otherwise. Grouped views re-place it by removing and inserting it at newIndex;
            // others report it as replaced by itself at oldIndex.
            case NotifyCollectionChangedAction.Replace:
            {
                object item = e.Action == NotifyCollectionChangedAction.Add ? e.NewItems[0] : e.OldItems[0];
                if (this.HasGroupDescriptions())
                {
                    this.GetRootIfGrouped().RemoveItem(item);
                    this.GetRootIfGrouped().InsertItem(item, newIndex);
                }
                else
                {
                    this.FlagPendingIfCurrent(oldIndex);
                    result = new NotifyCollectionChangedEventArgs(action, item, item, oldIndex);
                }

                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Writes the adjusted change into the list returned by GetSourceList, using the same offset
    /// rule as AdjustChangeArgs. Grouped views never get inserts here.
    /// </summary>
    private void ApplyChangeToSource(NotifyCollectionChangedEventArgs e, int oldIndex, int newIndex)
    {
        NotifyCollectionChangedAction action = e.Action;
        int offset;
        if (this.NewItemPlaceholderPosition == NewItemPlaceholderPosition.AtBeginning)
        {
            offset = this.IsAddingNew ? 2 : 1;
        }
        else
        {
            offset = 0;
        }

        switch (action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                if (!this.CanAddNew)
                {
                    return;
                }

                IList list = this.GetSourceList();
                if (this.HasGroupDescriptions())
                {
                    return;
                }

                // The stored current item and the pending new item are not inserted again.
                if (this.CurrentItemStore() == e.NewItems[0])
                {
                    return;
                }

                if (this.IsAddingNew && object.Equals(this.addingNewItem, e.NewItems[0]))
                {
                    return;
                }

                // Unlike the record insert, which subtracts one more, this uses newIndex - offset.
                list.Insert(newIndex - offset, e.NewItems[0]);
                return;
            }

            case NotifyCollectionChangedAction.Remove:
            {
                if (!this.CanRemove)
                {
                    return;
                }

                IList list = this.GetSourceList();
                int removeIndex = oldIndex - offset;
                // The bound is checked with the computed index, but the item is removed where
                // FindItemIndex finds it in the list.
                if (removeIndex < list.Count)
                {
                    int index = this.FindItemIndex(list, e.OldItems[0]);
                    list.RemoveAt(index);
                }

                if (this.HasGroupDescriptions())
                {
                    this.GetRootIfGrouped().RemoveItem(e.OldItems[0]);
                }

                return;
            }

            // A move needs both add and remove rights. It is written as removing the item and
            // appending it at the end of the list, and the append is skipped if the item is the
            // stored current item.
            case NotifyCollectionChangedAction.Move:
            {
                if (!this.CanAddNew || !this.CanRemove)
                {
                    return;
                }

                IList list = this.GetSourceList();
                int index = this.FindItemIndex(list, e.OldItems[0]);
                if (index > -1 && index < list.Count)
                {
                    list.RemoveAt(index);
                }

                if (this.CurrentItemStore() != e.NewItems[0])
                {
                    list.Add(e.NewItems[0]);
                }

                return;
            }
        }
    }

    /// <summary>
    /// True while ProcessCollectionChange is working through a change.
    /// </summary>
    [SpecialName]
    public bool IsDeferringRefresh()
    {
        return this.deferRefresh;
    }

    [SpecialName]
    protected void SetDeferringRefresh(bool value)
    {
        this.deferRefresh = value;
    }
}
