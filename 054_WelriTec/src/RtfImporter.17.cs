internal partial class RtfImporter : System.IDisposable
{
    /// <summary>
    /// Builds the importer's table state for the current point in the input. The transition works
    /// out whether content lies inside a table and whether a nesting level is entered or left; this
    /// method first makes sure a cell exists to receive content, then opens or closes nesting
    /// levels.
    /// </summary>
    private void BuildTable()
    {
        // In the first section a zero pending count is raised to one before the transition is
        // computed, so the transition never receives zero there.
        if (isFirstSection && pendingItemCount == 0)
        {
            pendingItemCount = 1;
        }

        TableStateTransition transition = new TableStateTransition(isFirstSection, pendingItemCount, pendingDepth);
        // The body is captured before any cell is created below. On entering a table from outside,
        // this is the body pushed onto BodyStack, and CloseTables at depth zero pops it back.
        WelriTec.Body body = currentBody != null ? currentBody : jhr().Body;

        if (transition.InTable && transition.State != DocumentWriterBase.PrepareTableState.LeaveTable)
        {
            if (currentRow != null)
            {
                // When a row is already open, a new-table request appends a cell to the table's
                // last row, if a table exists, and routes further content into CurrentCell.
                if (needsNewTable)
                {
                    if (currentTable != null)
                    {
                        CurrentCell = currentTable.LastRow.AddCell();
                    }

                    currentBody = CurrentCell;
                }
            }
            else
            {
                // With no open row, the table is created lazily. Preferred width is set only for
                // Percentage or Twip width types; any other type leaves it unset, and the width is
                // narrowed to short.
                if (currentTable == null)
                {
                    currentTable = new WelriTec.Table(document);
                    if (jic().TableWidthType == WelriTec.WidthType.Percentage || jic().TableWidthType == WelriTec.WidthType.Twip)
                    {
                        ((object)currentTable as WelriTec.Table).PreferredWidth = new WelriTec.PreferredWidth(jic().TableWidthType, (short)jic().TableWidth);
                    }
                }

                currentRow = currentTable.AddRow(false, false);
                CurrentCell = currentRow.AddCell(false);
                currentBody = CurrentCell;
            }
        }

        // The flag is cleared whether or not a cell was added, so one request yields at most one
        // new cell.
        if (needsNewTable)
        {
            needsNewTable = false;
        }

        switch (transition.State)
        {
            case DocumentWriterBase.PrepareTableState.EnterTable:
                // A target position of zero means entering from outside any table, so only then is
                // the outer body saved for the later restore.
                if (transition.TargetPosition == 0)
                {
                    BodyStack.Push(body);
                }

                OpenNestedTable(transition.CurrentPosition);
                return;
            case DocumentWriterBase.PrepareTableState.LeaveTable:
                CloseTables(transition.CurrentPosition);
                return;
        }
    }

    /// <summary>
    /// Same flow as BuildTable, except newSection is passed to the transition and a lazily created
    /// table gets no preferred width.
    /// </summary>
    private void BeginSection(bool newSection)
    {
        if (isFirstSection && pendingItemCount == 0)
        {
            pendingItemCount = 1;
        }

        TableStateTransition transition = new TableStateTransition(isFirstSection, pendingItemCount, pendingDepth, newSection);
        WelriTec.Body body = currentBody != null ? currentBody : jhr().Body;

        if (transition.InTable && transition.State != DocumentWriterBase.PrepareTableState.LeaveTable)
        {
            if (currentRow != null)
            {
                if (needsNewTable)
                {
                    if (currentTable != null)
                    {
                        CurrentCell = currentTable.LastRow.AddCell();
                    }

                    currentBody = CurrentCell;
                }
            }
            else
            {
                if (currentTable == null)
                {
                    currentTable = new WelriTec.Table(document);
                }

                currentRow = currentTable.AddRow(false, false);
                CurrentCell = currentRow.AddCell(false);
                currentBody = CurrentCell;
            }
        }

        if (needsNewTable)
        {
            needsNewTable = false;
        }

        switch (transition.State)
        {
            case DocumentWriterBase.PrepareTableState.EnterTable:
                if (transition.TargetPosition == 0)
                {
                    BodyStack.Push(body);
                }

                OpenNestedTable(transition.CurrentPosition);
                return;
            case DocumentWriterBase.PrepareTableState.LeaveTable:
                CloseTables(transition.CurrentPosition);
                return;
        }
    }

    private void CloseTables(int depth)
    {
        while (TableStack.Count > depth)
        {
            TableStack.Pop();
        }

        if (depth != 0)
        {
            // For a nonzero depth, the current table becomes an item in the parent's last cell,
            // and the parent becomes current again.
            WelriTec.Table nestedTable = (object)currentTable as WelriTec.Table;
            currentTable = TableStack.Pop();
            currentRow = currentTable.LastRow;
            currentBody = currentTable.LastCell;
            currentBody.Items.Add(nestedTable);
            if (nestedTable != null)
            {
                nestedTable.big();
            }

            return;
        }

        // At depth zero the saved outer body is restored, which needs an earlier push on
        // EnterTable. The finished table is added to that body and the table and row are cleared.
        // Only this path updates pendingDepth.
        currentBody = BodyStack.Pop();
        if (currentTable != null)
        {
            currentBody.Items.Add(currentTable);
            ((object)currentTable as WelriTec.Table).big();
        }

        currentTable = null;
        currentRow = null;
        pendingDepth = depth;
    }

    /// <summary>
    /// Pushes the current table and starts a fresh one until the stack holds depth minus one
    /// tables. With depth 3, an empty stack and table T: T is pushed and T1 created, then T1 is
    /// pushed and T2 created. Each new table gets one row and one cell, which becomes currentBody.
    /// Depth 1 or less does nothing.
    /// </summary>
    private void OpenNestedTable(int depth)
    {
        while (TableStack.Count < depth - 1)
        {
            if (currentTable != null)
            {
                TableStack.Push((object)currentTable as WelriTec.Table);
            }

            currentTable = new WelriTec.Table(document);
            if (jic().TableWidthType == WelriTec.WidthType.Percentage || jic().TableWidthType == WelriTec.WidthType.Twip)
            {
                ((object)currentTable as WelriTec.Table).PreferredWidth = new WelriTec.PreferredWidth(jic().TableWidthType, (short)jic().TableWidth);
            }

            currentBody = currentTable.AddRow(false, false).AddCell(false);
        }
    }

    /// <summary>
    /// Scans ListStyleNames for an exact key match. The first match applies its value, resets the
    /// level to zero, and takes an LFO style name from jif() if one is present. With no match,
    /// listFormat is left untouched.
    /// </summary>
    private void ApplyListStyle(string styleName, string listId, string levelId, WelriTec.Formatting.ListFormat listFormat)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, string> entry in ListStyleNames)
        {
            if (entry.Key == styleName)
            {
                listFormat.ApplyStyle(entry.Value);
                listFormat.ListLevelNumber = 0;
                if (jif().ContainsKey(styleName))
                {
                    listFormat.LFOStyleName = jif()[styleName];
                }

                return;
            }
        }
    }

    private void ApplyPageSetup()
    {
        // Margins are copied only when present and non-negative, and page size only when both
        // dimensions are positive.
        if (ListContext.jlc().HasValue && ListContext.jlc().Value >= 0f)
        {
            jhr().PageSetup.Margins.Bottom = ListContext.jlc().Value;
        }

        if (ListContext.jkz().HasValue && ListContext.jkz().Value >= 0f)
        {
            jhr().PageSetup.Margins.Left = ListContext.jkz().Value;
        }

        if (ListContext.jla().HasValue && ListContext.jla().Value >= 0f)
        {
            jhr().PageSetup.Margins.Right = ListContext.jla().Value;
        }

        if (ListContext.jlb().HasValue && ListContext.jlb().Value >= 0f)
        {
            jhr().PageSetup.Margins.Top = ListContext.jlb().Value;
        }

        if (ListContext.PageSize.Width > 0f && ListContext.PageSize.Height > 0f)
        {
            jhr().PageSetup.PageSize = ListContext.PageSize;
        }

        // These four values are copied unconditionally. DefaultTabWidth comes from GutterWidth.
        jhr().PageSetup.HeaderDistance = ListContext.HeaderDistance;
        jhr().PageSetup.FooterDistance = ListContext.FooterDistance;
        jhr().PageSetup.DefaultTabWidth = ListContext.GutterWidth;
        jhr().PageSetup.VerticalAlignment = ListContext.Alignment;

        // Landscape is applied only when the width exceeds the height. For example, 842 by 595 is
        // set, while 595 by 842 leaves the orientation unchanged.
        if (ListContext.Orientation == WelriTec.Documents.PageOrientation.Landscape
            && ListContext.PageSize.Width > ListContext.PageSize.Height)
        {
            jhr().PageSetup.Orientation = ListContext.Orientation;
        }
    }
}
