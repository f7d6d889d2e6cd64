/*
 * Keeps the summary aggregates of a collection view current at three levels: top summary rows for
 * the whole table, bottom summary rows for each group, and detail summaries per group. When one
 * item's property changes, the three Update methods adjust only the summary columns mapped to that
 * property. Aggregates that implement IPropertyAccessor are adjusted from their stored values,
 * while the table update recomputes any other aggregate over all records. RefreshTableSummaries
 * rebuilds every table summary and creates any missing summary entries. All four methods return at
 * once while SummaryDirty is set, which z8 does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Spire.Windows.Data;

internal abstract partial class CollectionViewBase : ICollectionViewAdv, IUnboundExpressionFunc
{
    /// <summary>
    /// Top summary rows are matched to Records().TableSummaries by position, and a row past the
    /// stored count is skipped rather than created, since only RefreshTableSummaries appends
    /// entries. For example, with three top rows and two stored entries, the third row is ignored.
    /// </summary>
    internal void UpdateTableSummaryValue(object item, string propertyName)
    {
        if (SummaryDirty)
        {
            return;
        }
        if (GetTopSummaryRows().Count == 0)
        {
            return;
        }
        // An empty pending table dictionary means there is nothing to adjust, so no summary is
        // touched.
        if (PendingTableAggregates.Count == 0)
        {
            return;
        }
        int num = 0;
        foreach (ISummaryRow row in GetTopSummaryRows())
        {
            if (num < Records().TableSummaries.Count)
            {
                SummaryRecordEntry summaryRecordEntry = Records().TableSummaries[num];
                foreach (ISummaryColumnDescriptor summaryColumn in row.SummaryColumns)
                {
                    // A column with an empty Name or MappingName, or one mapped to a different
                    // property, keeps its current values.
                    if (summaryColumn.Name == string.Empty || summaryColumn.MappingName == string.Empty || summaryColumn.MappingName != propertyName)
                    {
                        continue;
                    }
                    // The stored state is looked up by the summary column's Name and is null until
                    // that column has been evaluated once.
                    AggregateState aggregateState = summaryRecordEntry.SummaryValues.FirstOrDefault((AggregateState state) => state.Name == summaryColumn.Name);
                    ISummaryAggregate summaryAggregate = SummaryFormatter.GetSummaryAggregate(summaryColumn, this);
                    // For each stored key, the accessor is loaded with the stored value, then
                    // given the pending value for propertyName and the item's current comparable
                    // value, and its result replaces the stored value under the same key.
                    if (summaryAggregate is IPropertyAccessor)
                    {
                        // Without a stored state there are no values to adjust, so this column
                        // waits for a full evaluation.
                        if (aggregateState == null)
                        {
                            continue;
                        }
                        IPropertyAccessor accessor = summaryAggregate as IPropertyAccessor;
                        // The keys are copied to an array so the loop walks a fixed key list while
                        // values in the same dictionary are reassigned.
                        string[] array = aggregateState.AggregateValues.Keys.ToArray();
                        for (int i = 0; i < array.Length; i++)
                        {
                            string text = array[i];
                            object currentValue = aggregateState.AggregateValues[text];
                            accessor.SetPropertyValue(currentValue, text);
                            object objectValue = null;
                            // When no pending entry exists for propertyName, objectValue stays
                            // null and null is what ClearPropertyValue receives.
                            PendingTableAggregates.TryGetValue(propertyName, out objectValue);
                            accessor.ClearPropertyValue(objectValue, text);
                            object objectValue2 = Adapter.GetComparableValue(item, propertyName);
                            accessor.ValidatePropertyValue(objectValue2, text);
                            object obj2 = accessor.GetPropertyValue(text);
                            aggregateState.AggregateValues[text] = obj2;
                            PendingTableAggregates.Remove(text);
                        }
                    }
                    else if (summaryAggregate != null)
                    {
                        // Aggregates without an accessor are recomputed over every record, and
                        // EvaluateSummaryAggregate writes its results into options by key.
                        Dictionary<string, object> options = new Dictionary<string, object>();
                        // The selector delegate is created once and reused on later calls.
                        if (RecordValueSelector == null)
                        {
                            RecordValueSelector = new Func<RecordEntry, object>(GetRecordData);
                        }
                        IEnumerable records = Spire.Linq.QueryableExtensions.a(Records().Select<RecordEntry, object>(RecordValueSelector).ToArray());
                        SummaryFormatter.EvaluateSummaryAggregate(records, summaryColumn, options, this);
                        // A new state is added to the entry on first evaluation so that later
                        // updates find it by Name.
                        if (aggregateState == null)
                        {
                            AggregateState newState = new AggregateState();
                            newState.Name = summaryColumn.Name;
                            aggregateState = newState;
                            summaryRecordEntry.SummaryValues.Add(aggregateState);
                        }
                        // Each result key overwrites or adds a value, and keys already in the
                        // state but absent from options keep their old values.
                        foreach (KeyValuePair<string, object> current in options)
                        {
                            object objectValue = null;
                            if (aggregateState.AggregateValues.TryGetValue(current.Key, out objectValue))
                            {
                                aggregateState.AggregateValues[current.Key] = current.Value;
                            }
                            else
                            {
                                aggregateState.AggregateValues.Add(current.Key, current.Value);
                            }
                        }
                    }
                }
            }
            num++;
        }
    }

    /// <summary>
    /// Applies the same accessor-based adjustment to a group's bottom summary rows, which are
    /// matched by position to the group's SummaryRecords(). Unlike the table update, aggregates
    /// without an accessor are left unchanged here.
    /// </summary>
    internal void UpdateGroupSummaryValue(Group group, object item, string propertyName)
    {
        if (SummaryDirty)
        {
            return;
        }
        if (GetBottomSummaryRows().Count == 0)
        {
            return;
        }
        if (PendingGroupAggregates.Count == 0)
        {
            return;
        }
        int num = 0;
        // The group's Details are read as a GroupRecordsEntry to reach its summary records.
        GroupRecordsEntry groupEntry = group.Details as GroupRecordsEntry;
        foreach (ISummaryRow row in GetBottomSummaryRows())
        {
            if (num < groupEntry.SummaryRecords().Count)
            {
                SummaryRecordEntry summaryRecordEntry = groupEntry.SummaryRecords()[num];
                foreach (ISummaryColumnDescriptor summaryColumn in row.SummaryColumns)
                {
                    // As in the table update, only the summary columns mapped to the changed
                    // property are adjusted for a group.
                    if (summaryColumn.Name != string.Empty && summaryColumn.MappingName != string.Empty && summaryColumn.MappingName == propertyName)
                    {
                        // The state is found by column Name, as in the table update.
                        AggregateState aggregateState = summaryRecordEntry.SummaryValues.FirstOrDefault((AggregateState state) => state.Name == summaryColumn.Name);
                        ISummaryAggregate summaryAggregate = SummaryFormatter.GetSummaryAggregate(summaryColumn, this);
                        if (summaryAggregate is IPropertyAccessor)
                        {
                            IPropertyAccessor accessor = summaryAggregate as IPropertyAccessor;
                            string[] array = aggregateState.AggregateValues.Keys.ToArray();
                            for (int i = 0; i < array.Length; i++)
                            {
                                string text = array[i];
                                object currentValue = aggregateState.AggregateValues[text];
                                accessor.SetPropertyValue(currentValue, text);
                                object objectValue = null;
                                PendingGroupAggregates.TryGetValue(propertyName, out objectValue);
                                accessor.ClearPropertyValue(objectValue, text);
                                object objectValue2 = Adapter.GetComparableValue(item, propertyName);
                                accessor.ValidatePropertyValue(objectValue2, text);
                                object obj2 = accessor.GetPropertyValue(text);
                                aggregateState.AggregateValues[text] = obj2;
                                PendingGroupAggregates.Remove(text);
                            }
                        }
                    }
                }
            }
            num++;
        }
    }

    /// <summary>
    /// Starts at a bottom-level group and climbs through Parent until it reaches null. At each
    /// level it applies the accessor-based adjustment to that group's SummaryDetails, so every
    /// ancestor's detail summary reflects the item's change.
    /// </summary>
    internal void UpdateDetailSummaryValue(Group group, object item, string propertyName)
    {
        if (SummaryDirty)
        {
            return;
        }
        if (PendingDetailAggregates.Count == 0)
        {
            return;
        }
        // The columns come from summaryRow, so nothing is done when GetSummaryRow() returns null.
        if (GetSummaryRow() == null)
        {
            return;
        }
        // Only a change that starts at a bottom-level group is propagated upward.
        if (!group.IsBottomLevel)
        {
            return;
        }
        while (group != null)
        {
            SummaryRecordEntry summaryDetails = group.SummaryDetails;
            foreach (ISummaryColumnDescriptor summaryColumn in summaryRow.SummaryColumns)
            {
                // Unlike the table and group updates, only MappingName is checked here and not
                // Name.
                if (summaryColumn.MappingName != string.Empty && summaryColumn.MappingName == propertyName)
                {
                    AggregateState aggregateState = summaryDetails.SummaryValues.FirstOrDefault((AggregateState state) => state.Name == summaryColumn.Name);
                    ISummaryAggregate summaryAggregate = SummaryFormatter.GetSummaryAggregate(summaryColumn, this);
                    if (summaryAggregate is IPropertyAccessor)
                    {
                        IPropertyAccessor accessor = summaryAggregate as IPropertyAccessor;
                        string[] array = aggregateState.AggregateValues.Keys.ToArray();
                        for (int i = 0; i < array.Length; i++)
                        {
                            string text = array[i];
                            object currentValue = aggregateState.AggregateValues[text];
                            accessor.SetPropertyValue(currentValue, text);
                            object objectValue = null;
                            PendingDetailAggregates.TryGetValue(propertyName, out objectValue);
                            accessor.ClearPropertyValue(objectValue, text);
                            object objectValue2 = Adapter.GetComparableValue(item, propertyName);
                            accessor.ValidatePropertyValue(objectValue2, text);
                            object obj2 = accessor.GetPropertyValue(text);
                            aggregateState.AggregateValues[text] = obj2;
                        }
                    }
                }
            }
            // The detail entry is assigned back to the group before moving to its parent.
            group.SummaryDetails = summaryDetails;
            group = group.Parent;
        }
    }

    /// <summary>
    /// Rebuilds table summaries in full. For each top row at index num, it reuses
    /// TableSummaries[num] or appends a new entry bound to that row, so afterwards there is an
    /// entry for every top row. Every column with a non-empty Name and MappingName is evaluated
    /// into a fresh options dictionary, and the results are merged into that column's state.
    /// </summary>
    internal void RefreshTableSummaries()
    {
        if (SummaryDirty)
        {
            return;
        }
        // The null check has to come before Count is read.
        if (GetTopSummaryRows() == null)
        {
            return;
        }
        if (GetTopSummaryRows().Count == 0)
        {
            return;
        }
        int num = 0;
        SummaryRecordEntry summaryRecordEntry = null;
        foreach (ISummaryRow row in GetTopSummaryRows())
        {
            if (num < Records().TableSummaries.Count)
            {
                summaryRecordEntry = Records().TableSummaries[num];
            }
            else
            {
                // A new entry is created with a null first argument and -2, then tied to the
                // current row.
                SummaryRecordEntry summaryRecordEntry2 = new SummaryRecordEntry(null, -2);
                summaryRecordEntry2.SummaryRow = row;
                summaryRecordEntry = summaryRecordEntry2;
                Records().TableSummaries.Add(summaryRecordEntry);
            }
            // This path projects records through GetEntryData, cached in its own field, not
            // through the GetRecordData selector used by UpdateTableSummaryValue.
            if (RecordValueSelectorCache == null)
            {
                RecordValueSelectorCache = new Func<RecordEntry, object>(GetEntryData);
            }
            // The record projection is rebuilt for each top row and shared by all of that row's
            // columns.
            IEnumerable records = Spire.Linq.QueryableExtensions.a(Records().Select<RecordEntry, object>(RecordValueSelectorCache).ToArray());
            foreach (ISummaryColumnDescriptor summaryColumn in row.SummaryColumns)
            {
                if (summaryColumn.Name == string.Empty || summaryColumn.MappingName == string.Empty)
                {
                    continue;
                }
                Dictionary<string, object> options = new Dictionary<string, object>();
                SummaryFormatter.EvaluateSummaryAggregate(records, summaryColumn, options, this);
                AggregateState aggregateState = summaryRecordEntry.SummaryValues.FirstOrDefault((AggregateState state) => state.Name == summaryColumn.Name);
                if (aggregateState == null)
                {
                    AggregateState newState = new AggregateState();
                    newState.Name = summaryColumn.Name;
                    aggregateState = newState;
                    summaryRecordEntry.SummaryValues.Add(aggregateState);
                }
                // Merging by key keeps any values already stored under keys that this evaluation
                // did not produce.
                foreach (KeyValuePair<string, object> current in options)
                {
                    object objectValue = null;
                    if (aggregateState.AggregateValues.TryGetValue(current.Key, out objectValue))
                    {
                        aggregateState.AggregateValues[current.Key] = current.Value;
                    }
                    else
                    {
                        aggregateState.AggregateValues.Add(current.Key, current.Value);
                    }
                }
            }
            num++;
        }
    }

    /// <summary>
    /// Sets SummaryDirty, after which the update and refresh methods above return without touching
    /// any summary.
    /// </summary>
    public void z8()
    {
        SummaryDirty = true;
    }
}
