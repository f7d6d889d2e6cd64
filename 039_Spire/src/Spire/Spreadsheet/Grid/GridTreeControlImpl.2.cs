/*
 * Keeps a grid's flat list of visible tree nodes and its rows in step as nodes expand and
 * collapse, and holds the sort settings that decide how root nodes reload. Public expand and
 * collapse calls set the Expanded flags and then either insert rows (UpdateRowHeights) or remove
 * them (RemoveChildRows). Both set IsUpdatingNodes while they work. When deferUpdates is set, they
 * save the current cell by node and column name first and move back to it afterwards. A node's
 * grid row is its index in Nodes plus Model.HeaderRows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
  internal partial class GridTreeControlImpl : GridControl, ISupportsRecordSelection<GridTreeNode>,
    ISupportsSortStates
  {
    /// <summary>
    /// Each root goes through CollapseNode, so the root list is reloaded and the model resized once
    /// per root.
    /// </summary>
    public void ProcessRootNodes()
    {
      foreach (GridTreeNode node in RootNodes)
      {
        CollapseNode(node);
      }
    }

    /// <summary>
    /// When expanding, the flag is set and the child list requested before recursing, so the walk
    /// covers the freshly supplied children. When collapsing, the flag is cleared only after all
    /// descendants, so the order is children first.
    /// </summary>
    private void SetExpandedRecursive(bool expanded, GridTreeNode node)
    {
      if (expanded)
      {
        node.Expanded = true;
        var args = new GridTreeRequestChildListEventArgs(node, node.Item, false);
        OnRequestChildList(args);
        node.HasChildNodes = args.ParentNode.ChildNodes != null && (args.ParentNode.ChildNodes.Count > 0);
      }

      if (node.ChildNodes != null)
      {
        foreach (GridTreeNode child in node.ChildNodes)
          SetExpandedRecursive(expanded, child);
      }

      if (!expanded)
        node.Expanded = expanded;
    }

    /// <summary>
    /// Collapses the whole subtree, then reloads the roots and recomputes the model size.
    /// </summary>
    public void CollapseNode(GridTreeNode node)
    {
      SetExpandedRecursive(false, node);
      ReloadRootNodes();
      RefreshModelSize();
      dj();
      ak(true);
    }

    /// <summary>
    /// Expands every root that reports children. If none does, it returns after only resizing the
    /// model.
    /// </summary>
    public void RefreshNodeStates()
    {
      var anyExpanded = false;
      foreach (GridTreeNode node in RootNodes)
      {
        if (node.HasChildNodes)
        {
          ExpandNode(node);
          anyExpanded = true;
        }
        else
        {
          RefreshModelSize();
        }
      }

      if (!anyExpanded)
        return;

      abh();
      dj();
      ak(true);
    }

    /// <summary>
    /// After the recursive expand, the node is Expanded, so ExpandNodeRows removes its descendant
    /// rows and clears the flag. CollapseNodeRows then sees it unexpanded and reinserts the rows
    /// now visible. A node missing from Nodes gets neither step.
    /// </summary>
    public void ExpandNode(GridTreeNode node)
    {
      SetExpandedRecursive(true, node);
      RefreshModelSize();
      ExpandNodeRows(node);
      CollapseNodeRows(node);
    }

    public void CollapseNodeRows(GridTreeNode node)
    {
      if (node.Expanded)
        return;

      int index = Nodes.IndexOf(node);
      if (index <= -1)
        return;
      UpdateRowHeights(index + Model.HeaderRows, node);
    }

    public void ExpandNodeRows(GridTreeNode node)
    {
      if (!node.Expanded)
        return;

      int index = Nodes.IndexOf(node);
      if (index <= -1)
        return;
      RemoveChildRows(index + Model.HeaderRows, node);
    }

    /// <summary>
    /// A node that is already expanded raises no event. Rows are inserted only for caption and node
    /// rows, yet the selection is updated for any row type.
    /// </summary>
    public void ExpandRow(int rowIndex)
    {
      GridTreeNode node;
      GridTreeRowType rowType = GetRowTypeAndNode(rowIndex, out node);
      if (node.Expanded)
        return;

      RaiseNodeChanging(node, GridTreeNodeActions.Expanding);
      if (rowType == GridTreeRowType.Caption || rowType == GridTreeRowType.Node)
        UpdateRowHeights(rowIndex, node);

      UpdateNodeSelection(node, GridTreeNodeActions.Expanded);
    }

    public void CollapseRow(int rowIndex)
    {
      GridTreeNode node;
      GridTreeRowType rowType = GetRowTypeAndNode(rowIndex, out node);
      if (!node.Expanded)
        return;

      RaiseNodeChanging(node, GridTreeNodeActions.Collapsing);
      if (rowType == GridTreeRowType.Caption || rowType == GridTreeRowType.Node)
        RemoveChildRows(rowIndex, node);

      UpdateNodeSelection(node, GridTreeNodeActions.Collapsed);
    }

    /// <summary>
    /// Keeps the node and column name rather than indexes, since inserting or removing rows shifts
    /// indexes before ScrollToFocusedRow runs.
    /// </summary>
    internal void SaveCurrentCell()
    {
      if (CurrentCell.HasCurrentCell)
      {
        focusedNode = GetNodeByRowIndex(CurrentCell.RowIndex);
        focusedColumn = GetColumnName(CurrentCell.ColumnIndex);
        CurrentCell.bf();
      }
      else
      {
        focusedNode = null;
      }
    }

    internal void ScrollToFocusedRow()
    {
      if (focusedNode == null)
        return;

      // The +1 turns a missing node (IndexOf gives -1) into 0, which the next check rejects.
      var rowIndex = Nodes.IndexOf(focusedNode) + 1;
      if (rowIndex <= 0)
        return;

      var columnIndex = GetColumnIndexByName(focusedColumn) + 1;
      base.c(GridRangeInfo.d(rowIndex, columnIndex));
      var topRow = TopRowIndex;
      CurrentCell.c(rowIndex, columnIndex);

      // If moving the current cell scrolled the grid, the earlier top row is put back, but only
      // when it lay between 1 and Nodes.Count - 1.
      if (TopRowIndex != topRow && topRow > 0 && topRow < Nodes.Count)
        ((ScrollAxisControl)this).TopRowIndex = topRow;
    }

    private void UpdateRowHeights(int rowIndex, GridTreeNode node)
    {
      IsUpdatingNodes = true;
      if (deferUpdates)
      {
        SaveCurrentCell();
      }

      var startRow = rowIndex;
      node.Expanded = true;
      var args = new GridTreeRequestChildListEventArgs(node, node.Item, false);
      OnRequestChildList(args);
      // A node already marked as having children keeps that mark whatever the request returns.
      if (!node.HasChildNodes)
        node.HasChildNodes = args.ParentNode.ChildNodes != null && (args.ParentNode.ChildNodes.Count > 0);

      var nodeIndex = Nodes.IndexOf(node);
      var insertIndex = nodeIndex;
      var addedNodes = new List<GridTreeNode>();
      foreach (GridTreeNode child in node.ChildNodes)
      {
        nodeIndex++;
        addedNodes.Add(child);
        if (HideEmptyChildGlyphs && !ParentTreeControl.EnableRenderCheckIfGlyphNeeded)
        {
          args = new GridTreeRequestChildListEventArgs(child, child.Item, false);
          OnRequestChildList(args);
        }

        // args holds the latest request, which is the child's own only when the branch above ran.
        // Otherwise it is still the parent's request.
        if (!child.HasChildNodes)
          child.HasChildNodes = args.ParentNode.ChildNodes != null && (args.ParentNode.ChildNodes.Count > 0);

        rowIndex++;
        // Example: a node at row 3 with two children, the first expanded with one child. rowIndex
        // goes 3, 4, 5 (collected), 6, so 3 rows are inserted from row 4.
        if (child.Expanded && (HideEmptyChildGlyphs || child.ChildNodes.Count > 0))
          CollectVisibleChildren(child, ref nodeIndex, ref rowIndex, ref addedNodes);
      }

      // Only widens the node column, never narrows it. Level + 1 measures the depth of the
      // children.
      if (node.HasChildNodes && AllowAutoSizingNodeColumn
        && (PercentSizingBehavior == 0 || Columns[0].PercentWidth == GridTreeColumnWidthSizer.UnsetPercent))
      {
        var width = MeasureNodeColumnWidth(node.Level + 1);
        if (width > Model.ColumnWidths[ColumnOffset])
          ((IEditableLineSizeHost)Model.ColumnWidths)[ColumnOffset] = width;
      }

      if (rowIndex > startRow)
      {
        Model.g(startRow + 1, rowIndex - startRow);
        Nodes.InsertRange(insertIndex + 1, addedNodes);

        if (SupportRowSizing)
        {
          // Walks the new rows again from the first inserted one. A NaN NodeHeight leaves that
          // row's height untouched.
          rowIndex = startRow + 1;
          foreach (var added in addedNodes)
          {
            if (!double.IsNaN(added.NodeHeight))
              RowHeights[rowIndex] = added.NodeHeight;
            rowIndex++;
          }
        }
      }

      if (deferUpdates)
        ScrollToFocusedRow();

      IsUpdatingNodes = false;
    }

    private void CollectVisibleChildren(GridTreeNode parent, ref int nodeIndex, ref int rowIndex, ref List<GridTreeNode> nodes)
    {
      foreach (GridTreeNode child in parent.ChildNodes)
      {
        nodeIndex++;
        nodes.Add(child);
        rowIndex++;

        if (!child.Expanded)
          continue;

        if (parent.HasChildNodes && AllowAutoSizingNodeColumn
          && (PercentSizingBehavior == 0 || Columns[0].PercentWidth == GridTreeColumnWidthSizer.UnsetPercent))
        {
          var width = MeasureNodeColumnWidth(parent.Level + 1);
          if (width > Model.ColumnWidths[ColumnOffset])
            ((IEditableLineSizeHost)Model.ColumnWidths)[ColumnOffset] = width;
        }

        CollectVisibleChildren(child, ref nodeIndex, ref rowIndex, ref nodes);
      }
    }

    private void RemoveChildRows(int rowIndex, GridTreeNode node)
    {
      IsUpdatingNodes = true;
      if (deferUpdates)
      {
        SaveCurrentCell();
      }

      node.Expanded = false;
      rowIndex++;
      var startRow = rowIndex;
      var count = 0;

      // Only scans when the row after the node lies before the footer rows.
      if (rowIndex < Model.RowCount - Model.FooterRows)
      {
        GridTreeNode current;
        GetRowTypeAndNode(rowIndex, out current);
        if (current != null)
        {
          var startIndex = Nodes.IndexOf(current);
          // Descendants follow their ancestor in Nodes with a greater Level. Example: a level-0
          // node followed by levels 1, 2, 1, 0 gives count 3, and the scan also stops at the end
          // of the list.
          while (current != null && current.Level > node.Level && startIndex + count < Nodes.Count)
          {
            count++;
            current = startIndex + count < Nodes.Count ? Nodes[startIndex + count] : null;
          }

          Nodes.RemoveRange(startIndex, count);
        }
      }

      UpdateGridModel(startRow);
      if (deferUpdates)
        ScrollToFocusedRow();

      IsUpdatingNodes = false;
    }

    public bool SortingEnabled
    {
      get { return (bool)GetValue(SortingEnabledProperty); }
      set
      {
        // An unchanged value returns early, so the sort is not reset.
        if (SortingEnabled == value)
          return;

        SetValue(SortingEnabledProperty, value);
        // Assigning an empty string clears the sort, rebuilds the tree and collapses every root.
        SortProperty = "";
        if (HasDataSource)
        {
          ReloadRootNodes();
        }
      }
    }

    public string SortProperty
    {
      get
      {
        // The sort states are parsed lazily on the first read.
        if (SortStates2 == null)
          SortStates2 = SortState.ParseSortStates(sortProperty);

        return sortProperty;
      }
      set
      {
        if (SortStates2 != null)
          SortStates2.Clear();
        sortProperty = value;
        // An empty value leaves the states cleared, or null if there were none, instead of
        // parsing.
        if (value == "")
        {
          RebuildTreeKeepingSizes(true);
          ProcessRootNodes();
          return;
        }
        SortStates2 = SortState.ParseSortStates(sortProperty);
      }
    }

    public List<SortState> SortStates
    {
      get
      {
        // Creates an empty list on first access, so callers never receive null.
        if (SortStates2 == null)
          SortStates2 = new List<SortState>();

        return SortStates2;
      }
      set { SortStates2 = value; }
    }

    public string GetColumnMappingName(int columnIndex)
    {
      // Column indexes here are 1-based: index 1 maps to Columns[0]. Index 0 or past the end gives
      // "".
      if (columnIndex > 0 && columnIndex <= Columns.Count)
        return Columns[columnIndex - 1].MappingName;

      return "";
    }
  }
}
