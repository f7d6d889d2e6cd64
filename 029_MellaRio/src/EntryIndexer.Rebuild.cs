internal partial class EntryIndexer : System.IDisposable
{
    /// <summary>
    /// Collects the formula entries that belong to each chart group, ranks them, sorts them, and
    /// writes each one as an item in the page list view.
    /// </summary>
    private void Rebuild()
    {
        ChartOptions chart;
        CellEntry entry;
        int index;
        SortOrder order;
        CellItem item;
        System.Collections.IEnumerator entryEnumerator;
        int rank;
        System.Collections.ArrayList orders;
        SortOrder newOrder;
        PatternKind2 kind;
        System.Collections.IEnumerator chartEnumerator;

        // Reset runs first so that the rebuild starts from a cleared state.
        Reset();
        // The rank keeps counting across all chart groups. With two entries in the first chart and
        // one in the second, the ranks are 0, 1 and 2.
        rank = 0;
        orders = new System.Collections.ArrayList();
        chartEnumerator = Sheet.ChartGroups().GetEnumerator();
        try
        {
            while (chartEnumerator.MoveNext())
            {
                chart = (ChartOptions)chartEnumerator.Current;
                entryEnumerator = Sheet.GetEntries().GetEnumerator();
                try
                {
                    while (entryEnumerator.MoveNext())
                    {
                        entry = (CellEntry)entryEnumerator.Current;
                        // Keeps only entries that have a formula value and whose current record is
                        // this same chart object, compared by reference.
                        if (!entry.HasFormulaValue || (object)entry.CurrentRecord() != (object)chart)
                        {
                            continue;
                        }

                        newOrder = new SortOrder(entry);
                        newOrder.SetRank(rank);
                        rank++;
                        orders.Add(newOrder);
                    }
                }
                finally
                {
                    // Each enumerator is disposed in a finally block, so it is released even if a
                    // cast or call throws.
                    System.IDisposable entryDisposable = entryEnumerator as System.IDisposable;
                    if (entryDisposable != null)
                    {
                        entryDisposable.Dispose();
                    }
                }
            }
        }
        finally
        {
            System.IDisposable chartDisposable = chartEnumerator as System.IDisposable;
            if (chartDisposable != null)
            {
                chartDisposable.Dispose();
            }
        }

        // Sorting uses SortOrder's own comparison, so the final order can differ from rank order.
        // The rank still goes with each order into SeriesNumber.
        orders.Sort();
        for (index = 0; index < orders.Count; index++)
        {
            order = (SortOrder)orders[index];
            kind = Formatter.ToColorCode(order.GetSourceItem().ValueKind());
            item = Output.PageListView().GetItem(kind);
            item.SeriesNumber(order.GetRank());
            WriteRecord(order.GetSourceItem(), item);
            // If an item received no points, the last element of the page list view is removed and
            // no style table is written.
            if (item.PointsRef().Count == 0)
            {
                Output.PageListView().RemoveAt(Output.PageListView().Count - 1);
                continue;
            }

            // A style table is written only when the source item's style list is non-null and
            // non-empty.
            if (order.GetSourceItem().StyleList() != null && order.GetSourceItem().StyleList().Count > 0)
            {
                WriteRecordTable(item, order.GetSourceItem());
            }
        }
    }
}
