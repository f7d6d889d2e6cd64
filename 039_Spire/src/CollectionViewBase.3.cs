/*
 * Keeps the view's records, groups, sort order, filter results, summaries and current item in step
 * with changes coming from the source. ProcessSourceChange handles a property change on one item:
 * it re-posts itself when called off the thread of ae(), works out whether sort, group or summary
 * definitions use the changed property, then either raises remove/add notifications (grouped
 * views) or moves and removes entries in Records directly (ungrouped views). It then reports
 * changes on dotted binding paths, updates top summaries, raises the item's property change and
 * clears the three pending aggregate dictionaries. Collection changes set isCurrentChanging and,
 * only when deferRefreshCount is -1 or below, sync the current position and refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Spire.Windows.Data;

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    /// <summary>
    /// The handled flag is set to true only when an item is being edited or the view is a data
    /// view; every other path leaves it as the caller passed it.
    /// </summary>
    private void ProcessSourceChange(object sender, EventArgs e, ref bool handled)
    {
        PropertyChangeMatcher matcher = new PropertyChangeMatcher();
        // When ae() belongs to another thread, the change is queued to OnItemPropertyChanged
        // through BeginInvoke and this call returns at once, so nothing below runs and the pending
        // aggregates are not cleared on this pass.
        if (this.ae() != null && this.ae().Thread != Thread.CurrentThread)
        {
            this.ae().BeginInvoke(new PropertyChangedEventHandler(this.OnItemPropertyChanged), new object[] { sender, e });
            return;
        }

        // Every later sort, group and summary match reads the property name from changedArgs, so
        // this is the one value the matcher compares against.
        matcher.changedArgs = e as PropertyChangedEventArgs;
        // A null or empty name is replaced with a concrete column name. The checks overwrite each
        // other in order, so the last one that applies wins: with a sort on "Price" and a bottom
        // summary mapped to "Qty", the name becomes "Qty".
        if (matcher.changedArgs.PropertyName == null || matcher.changedArgs.PropertyName == string.Empty)
        {
            if (this.SortDescriptions.Count > 0)
                matcher.changedArgs = new PropertyChangedEventArgs(this.SortDescriptions[0].PropertyName);
            if (this.GetTopSummaryRows().Count > 0)
                matcher.changedArgs = new PropertyChangedEventArgs(this.GetTopSummaryRows()[0].SummaryColumns[0].MappingName.ToString());
            if (this.GetBottomSummaryRows().Count > 0)
                matcher.changedArgs = new PropertyChangedEventArgs(this.GetBottomSummaryRows()[0].SummaryColumns[0].MappingName);
        }

        // sortAffected reads the sortDescriptions field and treats default(SortDescription) as "no
        // match"; groupAffected considers only PropertyGroupDescription entries.
        bool sortAffected = this.sortDescriptions.Count > 0 && this.sortDescriptions.FirstOrDefault(matcher.MatchesSortChange) != default(SortDescription);
        bool groupAffected = this.GroupDescriptions.Count > 0 && this.GroupDescriptions.OfType<PropertyGroupDescription>().FirstOrDefault(matcher.MatchesGroupChange) != null;
        bool sortAndGroupAffected = sortAffected && groupAffected;

        // In edit mode or for a data view the item is not moved, but control still falls through
        // to the top summary update, the property change and the clearing of the pending
        // aggregates.
        if (this.IsEditingItem || this.IsDataView())
        {
            handled = true;
        }
        else
        {
            if (this.HasGroupDescriptions())
            {
                if (groupAffected)
                {
                    List<object> changedItems = new List<object>();
                    changedItems.Add(sender);
                    // groupIndex stays -1 when the sender is not in Records or its entry has no
                    // Group parent, and that -1 is what the later Add notification carries.
                    int groupIndex = -1;
                    int recordIndex = this.Records.sd(sender);
                    if (recordIndex > -1 && recordIndex < this.Records.Count)
                    {
                        RecordEntry recordEntry = this.Records[recordIndex];
                        Group parentGroup = recordEntry.Parent as Group;
                        if (parentGroup != null)
                            groupIndex = parentGroup.Records.IndexOf(recordEntry);
                    }

                    // The current item is cleared before the remove/add notifications and restored
                    // afterwards with MoveCurrentTo.
                    bool wasCurrentItem = false;
                    if (this.CurrentItem == sender)
                    {
                        this.currentItem = null;
                        wasCurrentItem = true;
                    }

                    // isFiltered is false whenever there is no filter or the sender is null, so
                    // such items are never dropped for failing the filter.
                    bool isFiltered = this.Filter != null && sender != null;
                    bool passesFilter = true;
                    if (isFiltered && !this.PassesFilter(sender))
                        passesFilter = false;

                    // The remove/add pair is wrapped between SetDeferringRefresh(true) and
                    // SetDeferringRefresh(false).
                    this.SetDeferringRefresh(true);
                    // The item is removed when the property drives both sorting and grouping, or
                    // when it no longer passes the filter; the index passed is -1.
                    if (sortAndGroupAffected || (isFiltered && !passesFilter))
                        this.a(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, changedItems, -1), matcher.changedArgs.PropertyName);

                    object changedItem = sender;
                    bool isInRootGroup = false;
                    // isInRootGroup is looked up only for RecordEntry or Group instances; for
                    // plain data items it stays false.
                    if (changedItem is RecordEntry || changedItem is Group)
                        isInRootGroup = this.EnsureRootGroup().zd(changedItem) > -1;

                    // With no filter, the item is re-added only when sort and group are both
                    // affected and it is not already contained. When only grouping is affected and
                    // there is no filter, neither a remove nor an add is raised.
                    if (sortAndGroupAffected && !isFiltered)
                    {
                        if (!this.Contains(changedItem))
                            this.a(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItem, groupIndex), matcher.changedArgs.PropertyName);
                    }
                    else if (isFiltered && passesFilter && !isInRootGroup && !this.Contains(changedItem))
                    {
                        this.a(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItem, groupIndex), matcher.changedArgs.PropertyName);
                    }

                    this.SetDeferringRefresh(false);
                    if (wasCurrentItem)
                        this.MoveCurrentTo(changedItem);
                }

                // The summary delegates are created on first use and reused on later calls.
                if (ActiveSummarySelector == null)
                    ActiveSummarySelector = new Func<ISummaryRow, IEnumerable<ISummaryColumnDescriptor>>(GetSummaryColumns);
                if (ActiveSummaryResultSelector == null)
                    ActiveSummaryResultSelector = new Func<ISummaryRow, ISummaryColumnDescriptor, ISummaryColumnDescriptor>(SelectSummaryColumn);
                // Bottom summaries count as affected when any summary column in any bottom summary
                // row matches the changed property.
                bool bottomSummaryAffected = this.GetBottomSummaryRows().SelectMany(ActiveSummarySelector, ActiveSummaryResultSelector).FirstOrDefault(matcher.MatchesColumn) != null;

                bool summaryRowAffected = false;
                if (this.summaryRow != null)
                {
                    if (SummaryColumnMapper == null)
                        SummaryColumnMapper = new Func<ISummaryColumnDescriptor, ISummaryColumnDescriptor>(IdentityColumn);
                    summaryRowAffected = this.summaryRow.SummaryColumns.Select(SummaryColumnMapper).FirstOrDefault(matcher.MatchesColumnMapping) != null;
                }

                if (bottomSummaryAffected || summaryRowAffected)
                {
                    // The sender is looked up again to find the parent group whose bottom summary
                    // or summary row needs updating.
                    int summaryIndex = this.Records.sd(sender);
                    if (summaryIndex > -1 && summaryIndex < this.Records.Count)
                    {
                        RecordEntry summaryEntry = this.Records[summaryIndex];
                        Group summaryGroup = summaryEntry.Parent as Group;
                        if (summaryGroup != null)
                        {
                            if (bottomSummaryAffected)
                            {
                                // A data view, or a sender without INotifyPropertyChanging, goes
                                // through EnsureRootGroup().c on the whole group; otherwise a(...)
                                // receives the group, the sender and the property name.
                                if (this.IsDataView() || !(sender is INotifyPropertyChanging))
                                    this.EnsureRootGroup().c(summaryGroup);
                                else
                                    this.a(summaryGroup, sender, matcher.changedArgs.PropertyName);
                            }

                            if (summaryRowAffected)
                            {
                                if (this.IsDataView() || !(sender is INotifyPropertyChanging))
                                    this.EnsureRootGroup().j();
                                else
                                    this.b(summaryGroup, sender, matcher.changedArgs.PropertyName);
                            }
                        }
                    }
                }
            }
            else
            {
                // For an ungrouped view the entry is moved only when deferDepth is 0.
                if (sortAffected && this.deferDepth == 0)
                {
                    List<object> removedItems = new List<object>();
                    removedItems.Add(sender);
                    bool wasCurrent = false;
                    object movedItem = sender;
                    int oldIndex = this.Records.sd(sender);
                    if (oldIndex > -1 && oldIndex < this.Records.Count)
                    {
                        RecordEntry oldEntry = this.Records[oldIndex];
                        // The expansion state is saved before RemoveAt and applied to the entry at
                        // newIndex after the Add notification.
                        bool isExpanded = oldEntry.IsExpanded;
                        this.Records.RemoveAt(oldIndex);
                        wasCurrent = false;
                        if (this.CurrentItem == sender)
                        {
                            this.currentItem = null;
                            wasCurrent = true;
                        }

                        this.OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, oldIndex));
                        RecordEntry newEntry = this.Records.sb(movedItem);
                        // An insert index outside 0..Count-1 appends instead. Example: 5 records,
                        // one removed leaves 4; if GetInsertIndex returns 4, the entry is appended
                        // and newIndex becomes 4.
                        int newIndex = this.GetInsertIndex(movedItem, 0);
                        if (newIndex > -1 && newIndex < this.Records.Count)
                            this.Records.Insert(newIndex, newEntry);
                        else
                        {
                            this.Records.Add(newEntry);
                            newIndex = this.Records.Count - 1;
                        }

                        this.OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newEntry.Data, newIndex));
                        RecordEntry insertedEntry = this.Records[newIndex];
                        insertedEntry.IsExpanded = isExpanded;
                    }

                    if (wasCurrent)
                        this.MoveCurrentTo(movedItem);
                }

                // The filter is re-evaluated after any move, so a sorted item can be moved and
                // then removed in the same call.
                if (this.Filter != null && sender != null)
                {
                    if (!this.PassesFilter(sender))
                    {
                        List<object> filteredItems = new List<object>();
                        filteredItems.Add(sender);
                        // filteredIndex may be -1 when the sender is not in Records; nothing is
                        // removed, but the Remove notification is still raised with -1.
                        int filteredIndex = this.Records.sd(sender);
                        if (filteredIndex > -1 && filteredIndex < this.Records.Count)
                            this.Records.RemoveAt(filteredIndex);

                        this.OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, filteredItems, filteredIndex));
                    }
                    else
                    {
                        List<object> addedItems = new List<object>();
                        addedItems.Add(sender);
                        // A passing item is added only when the view does not already contain it
                        // and FindRecordEntry returns an entry. It is appended at the end, with
                        // the old count as its index.
                        RecordEntry addedEntry = this.Contains(sender) ? null : this.FindRecordEntry(sender);
                        if (addedEntry != null)
                        {
                            int addedIndex = this.Records.Count;
                            if (addedIndex > -1 && addedIndex <= this.Records.Count)
                                this.Records.Add(addedEntry);

                            this.OnSourceCollectionChanged2(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedItems, addedIndex));
                        }
                    }
                }
            }

            // Nested paths are checked unless the view is grouped and both sort and group were
            // affected.
            if (!this.HasGroupDescriptions() || !sortAndGroupAffected)
            {
                if (this.aj() != null)
                {
                    foreach (string path in this.ax())
                    {
                        // Only dotted paths without indexers are checked. Example: for
                        // "Customer.Name" with changed property "Name", every record whose
                        // Customer value equals the sender gets a property change. The loop stops
                        // after the first path whose segments contain the property name.
                        if (!path.Contains('.') || path.Contains('['))
                            continue;

                        string[] pathParts = path.Split(new char[] { '.' });
                        if (!pathParts.Contains(matcher.changedArgs.PropertyName))
                            continue;

                        PropertyDescriptorCollection descriptors = this.GetItemPropertyDescriptors();
                        foreach (RecordEntry entry in this.Records)
                        {
                            KeyValuePair<PropertyDescriptor, object> found = PropertyDescriptorExtensions.FindPropertyEntry(descriptors, entry.Data, path);
                            if (found.Value != null && found.Value.Equals(sender))
                                this.OnPropertyChanged(entry.Data, matcher.changedArgs);
                        }

                        break;
                    }
                }
            }
        }

        // Top summaries are considered only when Records holds at least one entry.
        if (this.Records != null && this.Records.Count > 0)
        {
            if (SummaryRowsSelector == null)
                SummaryRowsSelector = new Func<ISummaryRow, IEnumerable<ISummaryColumnDescriptor>>(EnumerateSummaryColumns);
            if (SummaryRowsResultSelector == null)
                SummaryRowsResultSelector = new Func<ISummaryRow, ISummaryColumnDescriptor, ISummaryColumnDescriptor>(ChooseSummaryColumn);
            bool topSummaryAffected = this.GetTopSummaryRows().SelectMany(SummaryRowsSelector, SummaryRowsResultSelector).FirstOrDefault(matcher.MatchesColumnField) != null;
            if (topSummaryAffected)
            {
                // The update is incremental through b(sender, name) only when the view is not a
                // data view, the sender implements INotifyPropertyChanging and
                // PendingTableAggregates has an entry for the property; otherwise x() runs.
                if (!this.IsDataView() && sender is INotifyPropertyChanging && this.PendingTableAggregates.ContainsKey(matcher.changedArgs.PropertyName))
                    this.b(sender, matcher.changedArgs.PropertyName);
                else
                    this.x();
            }
        }

        // Listeners receive changedArgs, which may carry the substituted column name rather than
        // the empty name that came in.
        this.OnPropertyChanged(sender, matcher.changedArgs);

        // All three pending aggregate dictionaries are emptied at the end of each pass that runs
        // to completion.
        this.PendingTableAggregates.Clear();
        this.PendingGroupAggregates.Clear();
        this.PendingDetailAggregates.Clear();
    }

    private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // isCurrentChanging is set even when the refresh below is skipped.
        this.isCurrentChanging = true;
        // Any deferRefreshCount of 0 or more skips the refresh entirely; only -1 or below lets the
        // change apply.
        if (this.deferRefreshCount > -1)
            return;

        this.ApplyCollectionChange(e);
    }

    /// <summary>
    /// The default implementation syncs the current position first, then rebuilds the view with
    /// Refresh; overrides replace both steps.
    /// </summary>
    protected virtual void ApplyCollectionChange(NotifyCollectionChangedEventArgs e)
    {
        this.SyncCurrentPosition();
        this.Refresh();
    }
}
