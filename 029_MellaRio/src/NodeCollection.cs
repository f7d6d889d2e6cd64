/*
 * Keeps an ordered list of RangeValue nodes for one SheetContext, where each node owns a list of
 * CellRange7 rectangles and may carry encoded byte data. Nodes are added whole, carved down by
 * excluding rectangles, or built by copying row slices, column slices or offset regions out of
 * another collection or out of this one. When cells shift, UpdateRegion moves each node's
 * rectangles, may split a node in two, and has ShiftNodeData rewrite its encoded data against the
 * new anchor. The selectedIndex field is shared by CopyFrom, IsCovered and RestoreState.
 */
using System;
using System.Collections;

internal class NodeCollection : CollectionBase {
  private SheetContext owner;
  internal SheetContext Owner {
    get { return owner; }
  }
  private int selectedIndex = -1;
  internal NodeCollection(SheetContext owner) {
    this.owner = owner;
  }
  internal int Append(RangeValue node) {
    InnerList.Add(node);
    return Count - 1;
  }
  public int AddNewNode() {
    RangeValue node = new RangeValue(this);
    InnerList.Add(node);
    return Count - 1;
  }
  /// <summary>
  /// Before the node is appended, each of its rectangles is cut out of every node already in the
  /// list, and any node left with no rectangles is removed.
  /// </summary>
  public int AddFlattened(RangeValue node) {
    for (int i = 0; i < node.Rectangles.Count; ++i) {
      CellRange7 range = ((CellRange7)(node.Rectangles[i]));
      ExcludeRect(range);
    }
    InnerList.Add(node);
    return Count - 1;
  }

  public RangeValue this[ int index ] {
    get { return ((RangeValue)(InnerList[index])); }
  }

  /// <summary>
  /// Calls AddPoint(row, column) on every node in list order.
  /// </summary>
  public void TranslateAll(int row, int column) {
    for (IEnumerator enumerator = GetEnumerator();enumerator.MoveNext();) {
      RangeValue node = ((RangeValue)(enumerator.Current));
      node.AddPoint(row, column);
    }
  }
  public void ExcludeRect(CellRange7 range) {
    for (int i = 0;i < Count;i ++) {
      RangeValue node = this[i];
      node.RemoveRegion(range);
      if (node.Rectangles.Count == 0) {
        // The post-decrement keeps i on the element that slides into the removed slot, so it is
        // still checked.
        RemoveAt(i--);
      }
    }
  }
  /// <summary>
  /// Same as ExcludeRect, except that the keep node is still trimmed but is never removed, even if
  /// it ends up with no rectangles.
  /// </summary>
  internal void ExcludeRectFromNode(CellRange7 range, RangeValue keep) {
    for (int i = 0;i < Count;i ++) {
      RangeValue node = this[i];
      node.RemoveRegion(range);
      if (node == keep) {
        continue;
      }
      if (node.Rectangles.Count == 0) {
        RemoveAt(i--);
      }
    }
  }
  /// <summary>
  /// The containment test below reads StartRow..StartColumn as the row span and EndRow..EndColumn
  /// as the column span. A match on a one-cell rectangle returns that node itself. A match on a
  /// larger rectangle returns a new node copied from it for the one cell. With no match, a new
  /// one-cell node is returned. In all three cases the result is not added to the list.
  /// </summary>
  public RangeValue FindOrCreate(int row, int column) {
    CellRange7 cell = default(CellRange7);
    cell.StartRow = row;
    cell.StartColumn = row;
    cell.EndRow = column;
    cell.EndColumn = column;
    for (int i = 0;i < Count;i ++) {
      RangeValue node = this[i];
      for (int j = 0;j < node.Rectangles.Count;j ++) {
        CellRange7 range = ((CellRange7)(node.Rectangles[j]));
        if ((row > range.StartColumn) || (row < range.StartRow) || (column < range.EndRow) || (column > range.EndColumn)) {
          continue;
        }
        if (range.StartRow != range.StartColumn || range.EndRow != range.EndColumn) {
          RangeValue split = new RangeValue(this);
          split.CopyRegion(node, cell, Owner, null);
          return split;
        }
        return node;
      }
    }
    RangeValue created = new RangeValue(this);
    created.Rectangles.Add(cell);
    return created;
  }
  /// <summary>
  /// Each node is cloned into a new RangeValue owned by this collection, so the two collections
  /// hold separate node objects.
  /// </summary>
  internal void CopyFrom(NodeCollection source) {
    for (int i = 0;i < source.Count;i ++) {
      RangeValue original = source[i];
      RangeValue copy = new RangeValue(this);
      copy.CloneFrom(original);
      Append(copy);
    }
    selectedIndex = source.selectedIndex;
  }
  /// <summary>
  /// Runs GetAnchor on every node before a copy pass and discards the out values, so any effect
  /// comes from GetAnchor itself.
  /// </summary>
  private void RefreshAnchors() {
    int row;
    int column;
    for (IEnumerator enumerator = GetEnumerator();enumerator.MoveNext();) {
      RangeValue node = ((RangeValue)(enumerator.Current));
      node.GetAnchor(out row, out column);
    }
  }
  /// <summary>
  /// Takes the rows start..start+count-1 of every source rectangle and places each slice so that it
  /// begins at row target.
  /// </summary>
  internal void InsertSegments(NodeCollection source, int start, int target, int count, CopyOptions options) {
    RefreshAnchors();
    for (int i = 0;i < source.Count;i ++) {
      RangeValue node = source[i];
      // The count is read once, so rectangles merged into the same node below are not sliced again
      // in this pass.
      int rangeCount = node.Rectangles.Count;
      for (int j = 0;j < rangeCount;j ++) {
        CellRange7 range = ((CellRange7)(node.Rectangles[j]));
        object slice = RangeListOperations.SliceRows(range, start, count);
        if (slice == null) {
          continue;
        }
        CellRange7 sliced = ((CellRange7)(slice));
        CellRange7 moved = default(CellRange7);
        moved.StartRow = target;
        moved.EndRow = sliced.EndRow;
        // Keeps the slice's row height. For example, a slice spanning rows 4..6 with target 10
        // becomes rows 10..12.
        moved.StartColumn = (sliced.StartColumn - sliced.StartRow) + moved.StartRow;
        moved.EndColumn = sliced.EndColumn;
        // A slice from another collection becomes a new node here. A slice from this collection is
        // merged into its own node's rectangle list instead.
        if (source != this) {
          RangeValue copy = new RangeValue(this);
          copy.CopyRegion(node, moved, owner, options);
          InnerList.Add(copy);
        } else {
          RangeListOperations.MergeIntoList(node.Rectangles, moved);
        }
      }
    }
  }
  /// <summary>
  /// This is the column counterpart of InsertSegments. Columns start..start+count-1 are sliced and
  /// moved to begin at column target, and the column width is preserved.
  /// </summary>
  internal void InsertSegmentsVertical(NodeCollection source, int start, int target, int count, CopyOptions options) {
    RefreshAnchors();
    for (int i = 0;i < source.Count;i ++) {
      RangeValue node = source[i];
      int rangeCount = node.Rectangles.Count;
      for (int j = 0;j < rangeCount;j ++) {
        CellRange7 range = ((CellRange7)(node.Rectangles[j]));
        object slice = RangeListOperations.SliceColumns(range, start, count);
        if (slice == null) {
          continue;
        }
        CellRange7 sliced = ((CellRange7)(slice));
        CellRange7 moved = default(CellRange7);
        moved.StartRow = sliced.StartRow;
        moved.StartColumn = sliced.StartColumn;
        moved.EndRow = target;
        moved.EndColumn = (sliced.EndColumn - sliced.EndRow) + target;
        if (source != this) {
          RangeValue copy = new RangeValue(this);
          copy.CopyRegion(node, moved, owner, options);
          InnerList.Add(copy);
        } else {
          RangeListOperations.MergeIntoList(node.Rectangles, moved);
        }
      }
    }
  }
  /// <summary>
  /// Moves the part of each source rectangle that overlaps from by the offset between from and to,
  /// and keeps the overlap's size. When skip is true, nothing happens.
  /// </summary>
  internal void ApplyDelta(NodeCollection source, CellRange7 from, CellRange7 to, CopyOptions options, bool skip) {
    if (skip) {
      return;
    }
    RefreshAnchors();
    for (int i = 0;i < source.Count;i ++) {
      RangeValue node = source[i];
      int rangeCount = node.Rectangles.Count;
      for (int j = 0;j < rangeCount;j ++) {
        CellRange7 range = ((CellRange7)(node.Rectangles[j]));
        object overlap = RangeListOperations.GetOverlapRange(range, from);
        if (overlap == null) {
          continue;
        }
        CellRange7 common = ((CellRange7)(overlap));
        CellRange7 moved = default(CellRange7);
        // For example, with from.StartRow 5, to.StartRow 10 and an overlap over rows 7..9, the
        // result starts at row 12 and ends at row 14.
        moved.StartRow = (common.StartRow - from.StartRow) + to.StartRow;
        moved.EndRow = (common.EndRow - from.EndRow) + to.EndRow;
        moved.StartColumn = (common.StartColumn - common.StartRow) + moved.StartRow;
        moved.EndColumn = (common.EndColumn - common.EndRow) + moved.EndRow;
        if (source != this) {
          RangeValue copy = new RangeValue(this);
          copy.CopyRegion(node, moved, owner, options);
          InnerList.Add(copy);
        } else {
          RangeListOperations.MergeIntoList(node.Rectangles, moved);
        }
      }
    }
  }
  /// <summary>
  /// For each node, the rectangles are split into a moved list and a remaining list by the shift
  /// routine that anchor selects.
  /// </summary>
  internal void UpdateRegion(CellRange7 range, int delta, Anchor4 anchor, SheetContext context, bool flag) {
    Workbook2 workbook = owner.GetWorkbook();
    for (int i = 0;i < Count;i ++) {
      RangeValue node = this[i];
      if (node.Rectangles == null || node.Rectangles.Count == 0) {
        continue;
      }
      int row;
      int column;
      node.GetAnchor(out row, out column);
      bool hasData = node.HasValidData();
      ArrayList moved = new ArrayList();
      ArrayList remaining = new ArrayList();
      switch (anchor) {
        case Anchor4.Up:
          RangeListOperations.ShiftRangeList(node.Rectangles, workbook.GetSettings().IsCompatible(), range, delta, moved, remaining);
          break;
        case Anchor4.Right:
          RangeListOperations.ShiftRangeListAll(node.Rectangles, workbook.GetSettings().IsCompatible(), range, delta, moved, remaining);
          break;
        case Anchor4.Left:
          RangeListOperations.ShiftRangeListBlocks(node.Rectangles, workbook.GetSettings().IsCompatible(), range, delta, moved, remaining);
          break;
        case Anchor4.Down:
          RangeListOperations.ShiftRangeListInverse(node.Rectangles, workbook.GetSettings().IsCompatible(), range, delta, moved, remaining);
          break;
      }
      // A node without valid data keeps all of its rectangles and is rewritten once, with its
      // original anchor.
      if (!hasData) {
        node.Rectangles.Clear();
        node.Rectangles.AddRange(moved);
        node.Rectangles.AddRange(remaining);
        ShiftNodeData(false, node, range, delta, anchor, context, flag, row, column);
        continue;
      }
      node.Rectangles.Clear();
      if (moved.Count != 0) {
        node.Rectangles.AddRange(moved);
        ShiftNodeData(false, node, range, delta, anchor, context, flag, row, column);
      }
      if (remaining.Count != 0) {
        // When a node has both moved and remaining parts, it is split. The original node keeps the
        // moved rectangles, and a copy inserted before it takes the remaining ones. The i++ steps
        // past the original so neither node is processed again.
        if (moved.Count != 0) {
          RangeValue copy = new RangeValue(this);
          copy.CopyFrom(node);
          node = copy;
          InnerList.Insert(i, node);
          i ++;
        }
        node.Rectangles.AddRange(remaining);
        // The remaining part gets its anchor from GetOrigin, and ShiftNodeData offsets that anchor
        // by delta.
        int[] origin = node.GetOrigin();
        row = origin[0];
        column = origin[1];
        ShiftNodeData(true, node, range, delta, anchor, context, flag, row, column);
      }
    }
  }
  /// <summary>
  /// When moveOrigin is true, the anchor is offset by delta in the anchor's direction. For example,
  /// an anchor at row 10 with Up and delta 2 becomes row 8, and with Down it becomes row 12. Both
  /// the new and the original anchor are passed to the codec together with the whole array, indexes
  /// 0 to Length-1.
  /// </summary>
  private void ShiftNodeData(bool moveOrigin, RangeValue node, CellRange7 range, int delta, Anchor4 anchor, SheetContext context, bool flag, int originalRow, int originalColumn) {
    int row = originalRow;
    int column = originalColumn;
    if (moveOrigin) {
      switch (anchor) {
        case Anchor4.Up:
          row -= delta;
          break;
        case Anchor4.Right:
          column += delta;
          break;
        case Anchor4.Left:
          column -= delta;
          break;
        case Anchor4.Down:
          row += delta;
          break;
      }
    }
    if (node.RawData != null) {
      byte[] data = node.RawData;
      BinaryFieldCodec.DispatchWrite(range, delta, anchor, context, flag, data, 0, data.Length - 1, row, column, originalRow, originalColumn);
      node.RawData = data;
    }
    // The alternate data is rewritten only for Between and NotBetween nodes.
    if ((node.Kind == MellaRio.ValidationComparisonOperator.Between || node.Kind == MellaRio.ValidationComparisonOperator.NotBetween) && node.RawAltData != null) {
      byte[] altData = node.RawAltData;
      BinaryFieldCodec.DispatchWrite(range, delta, anchor, context, flag, altData, 0, altData.Length - 1, row, column, originalRow, originalColumn);
      node.RawAltData = altData;
    }
  }
  /// <summary>
  /// Does nothing when count is 0. Otherwise it calls RefreshText on each node.
  /// </summary>
  internal void PropagateRange(int start, int count) {
    if (count != 0) {
      for (IEnumerator enumerator = GetEnumerator();enumerator.MoveNext();) {
        RangeValue node = ((RangeValue)(enumerator.Current));
        node.RefreshText(start, count, owner);
      }
    }
  }
  /// <summary>
  /// Does nothing when count is 0. Otherwise it calls RefreshTextRange on each node.
  /// </summary>
  internal void ClearRange(int start, int count) {
    if (count != 0) {
      for (IEnumerator enumerator = GetEnumerator();enumerator.MoveNext();) {
        RangeValue node = ((RangeValue)(enumerator.Current));
        node.RefreshTextRange(start, count, owner);
      }
    }
  }
  internal int SelectedIndex {
    get { return selectedIndex; }
    set { selectedIndex = value; }
  }
  /// <summary>
  /// Returns true as soon as a selection index is set. Otherwise it looks for a calculated
  /// Image-format node with a rectangle that contains the active cell, using the same row and
  /// column spans as FindOrCreate.
  /// </summary>
  internal bool IsCovered {
    get {
      if (selectedIndex != -1) {
        return true;
      }
      if (Count == 0) {
        return false;
      }
      string cellName = owner.GetActiveCellName();
      int row = 0;
      int column = 0;
      DateConverter.ParseCellName(cellName, out row, out column);
      for (IEnumerator enumerator = GetEnumerator();enumerator.MoveNext();) {
        RangeValue node = ((RangeValue)(enumerator.Current));
        if (node.Format != CellDataType2.Image || !node.IsCalculated || node.Rectangles == null) {
          continue;
        }
        ArrayList ranges = node.Rectangles;
        if (ranges.Count == 0) {
          continue;
        }
        for (IEnumerator rangeEnumerator = ranges.GetEnumerator();rangeEnumerator.MoveNext();) {
          CellRange7 range = ((CellRange7)(rangeEnumerator.Current));
          if (row <= range.StartColumn && row >= range.StartRow && column >= range.EndRow && column <= range.EndColumn) {
            return true;
          }
        }
      }
      return false;
    }
  }
  internal void RestoreState(byte[] data) {
    // The index is read as an Int32 from byte offset 10, so data must hold at least 14 bytes or
    // BitConverter throws. A value of -1 leaves everything unchanged.
    int index = System.BitConverter.ToInt32(data, 10);
    if (index != -1) {
      // A stored index goes to the owner's selection, and the local selectedIndex is reset to -1.
      owner.GetSelection().SetIndex(index);
      selectedIndex = -1;
    }
  }
  /// <summary>
  /// Calls GetAnchor on each node before testing it, and stops at the first node whose IsValidBytes
  /// returns true. An empty list returns false.
  /// </summary>
  internal bool CheckAllNodes() {
    int row;
    int column;
    for (int i = 0;i < Count;i ++) {
      this[i].GetAnchor(out row, out column);
      if (this[i].IsValidBytes()) {
        return true;
      }
    }
    return false;
  }
}
