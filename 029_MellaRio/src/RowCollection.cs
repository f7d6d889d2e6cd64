/*
 * Keeps a list of RecordTable objects, each pairing a list of RangeBounds with FormulaCell3
 * records, and rewrites those ranges and records when regions are copied, shifted, inserted,
 * deleted or extended. Copies either merge shifted bounds into a table's own range list or append
 * new tables built from a source table. Insert, delete and extend steps call FlushRecords before
 * checking IsValid. They often split a table with several ranges into one table per range, and
 * then pass each record's formula and value bytes to SerializerDispatch with the old and new
 * top-left. Owner.Zoom is shared state: copies take it from the source owner, and each record
 * copied into a split-off table takes its current value as Position and then increments it.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal partial class RowCollection : System.Collections.CollectionBase
{
  /// <summary>
  /// Worksheet that owns the tables; its Zoom is read, copied and post-incremented by the copy and
  /// split methods, and the owner itself is passed to SerializerDispatch by ExtendColumns and
  /// ExtendRows.
  /// </summary>
  internal Worksheet2 Owner;

  internal RowCollection(Worksheet2 owner)
  {
    Owner = owner;
  }

  // Remove every table that the rectangle excludes completely
  public void RemoveMatching(int left, int top, int right, int bottom)
  {
    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      // RemoveAt(i --) moves the index back so the next pass reads the table that slid into slot
      // i; without it the table after each removed one would be skipped.
      if (table.ExcludeRect(left, top, right, bottom))
        InnerList.RemoveAt(i --);
    }
  }

  // Copy from the other collection (deep copy)
  public void CopyFrom(RowCollection rowCollection)
  {
    // Existing tables are kept; the copies are appended after them.
    Owner.Zoom = rowCollection.Owner.Zoom;
    for (int i = 0; i < rowCollection.Count; i ++)
    {
      RecordTable newTable = new RecordTable(this);
      // Passing null gives a copy without a property bag; CloneWith is the same loop but forwards
      // its PropertyBag.
      newTable.CopyWithStyle(rowCollection[i], null);
      InnerList.Add(newTable);
    }
  }

  // Copy from the other collection (deep copy with properties)
  internal void CloneWith(RowCollection rowCollection, PropertyBag properties)
  {
    Owner.Zoom = rowCollection.Owner.Zoom;
    for (int i = 0; i < rowCollection.Count; i ++)
    {
      RecordTable newTable = new RecordTable(this);
      newTable.CopyWithStyle(rowCollection[i], properties);
      InnerList.Add(newTable);
    }
  }

  // Copy the parts of the source ranges lying in "from" to the place given by "to"
  internal void ShiftRegions(RowCollection source, RangeBounds from, RangeBounds to, PropertyBag properties, bool skip)
  {
    // When skip is true nothing is copied and the collection is left as it was.
    if (skip)
      return;

    for (int i = 0; i < source.Count; i ++)
    {
      RecordTable table = source[i];
      // The range count is read once per table, so ranges that MergeRange appends to the same list
      // during the loop are not visited again in this pass.
      int count = table.Ranges.Count;
      for (int j = 0; j < count; j ++)
      {
        RangeBounds range = (RangeBounds)table.Ranges[j];
        object intersection = RangeUtilities.IntersectRanges(range, from);
        if (intersection == null)
          continue;

        range = (RangeBounds)intersection;
        RangeBounds target = new RangeBounds();
        // The intersection keeps its offset from from's top-left and its size. Example:
        // from.FirstX 2, to.FirstX 10, intersection X 4..6 gives target X 12..14.
        target.FirstX = range.FirstX - from.FirstX + to.FirstX;
        target.FirstY = range.FirstY - from.FirstY + to.FirstY;
        target.LastX = range.LastX - range.FirstX + target.FirstX;
        target.LastY = range.LastY - range.FirstY + target.FirstY;

        // Shifting within the same collection merges the moved bounds into the source table's own
        // range list. A different source instead gives one new table here per intersecting range.
        if (source == this)
        {
          RangeUtilities.MergeRange(table.Ranges, target);
        }
        else
        {
          RecordTable newTable = new RecordTable(this);
          newTable.CopyFromWithRange(table, target);
          InnerList.Add(newTable);
        }
      }
    }
  }

  [IndexerName("Item")]
  public RecordTable this[int i]
  {
    get { return (RecordTable)InnerList[i]; }
  }

  /// <summary>
  /// Appends an empty table owned by this collection and returns its index, which AssignSpans and
  /// CopyRow use to reach the new table.
  /// </summary>
  public int AppendRow()
  {
    InnerList.Add(new RecordTable(this));
    return Count - 1;
  }

  // Add a new table
  internal int AppendRow(RecordTable table)
  {
    InnerList.Add(table);
    return Count - 1;
  }

  // Grow a range next to the cell (x, y) so that it takes in the cell (newX, newY)
  internal void IncludeCell(int x, int y, int newX, int newY)
  {
    // Only the first table that has a range containing (x, y) is changed. Its ranges are scanned
    // from last to first, and the scan stops at a range that already holds the new cell or that is
    // extended by one cell toward it. If no range qualifies, a one-cell range is inserted at the
    // front. Every change is followed by a return, so the foreach enumerator is never advanced
    // after the list is modified.
    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      foreach (RangeBounds bounds in table.Ranges)
      {
        if (x < bounds.FirstX || x > bounds.LastX || y < bounds.FirstY || y > bounds.LastY)
          continue;

        for (int j = table.RangeCount - 1; j >= 0; j --)
        {
          RangeBounds range = (RangeBounds)table.Ranges[j];
          if (newX >= range.FirstX && newX <= range.LastX)
          {
            if (newY >= range.FirstY && newY <= range.LastY)
              return;

            // Only a single-column range grows vertically. Example: column 5, rows 3..7, new cell
            // (5, 8) gives rows 3..8.
            if (range.FirstX == range.LastX)
            {
              if (newY == range.FirstY - 1)
              {
                range.FirstY = range.FirstY - 1;
                table.Ranges[j] = range;
                return;
              }
              if (newY == range.LastY + 1)
              {
                range.LastY = range.LastY + 1;
                table.Ranges[j] = range;
                return;
              }
            }
          }

          // Only a single-row range lying on row newY grows sideways, by one cell at either end.
          if (range.FirstY == range.LastY && newY == range.FirstY)
          {
            if (newX == range.FirstX - 1)
            {
              range.FirstX = range.FirstX - 1;
              table.Ranges[j] = range;
              return;
            }
            if (newX == range.LastX + 1)
            {
              range.LastX = range.LastX + 1;
              table.Ranges[j] = range;
              return;
            }
          }
        }

        RangeBounds cell = new RangeBounds();
        cell.FirstX = newX;
        cell.FirstY = newY;
        cell.LastX = newX;
        cell.LastY = newY;
        table.Ranges.Insert(0, cell);
        return;
      }
    }
  }

  /// <summary>
  /// There are three modes. Another source makes this collection receive new tables holding shifted
  /// copies of the source ranges. The same collection with count 1 grows each table's ranges to
  /// cover column to. Otherwise each table's ranges are shifted in place.
  /// </summary>
  internal void ApplyRegionChange(RowCollection source, int from, int to, int count)
  {
    if (source != this)
    {
      for (int i = 0; i < source.Count; i ++)
      {
        RecordTable table = source[i];
        CopyShiftedRanges(table, from, to, count);
      }
      return;
    }

    if (count == 1)
    {
      for (int i = 0; i < Count; i ++)
      {
        RecordTable table = this[i];
        ExtendRanges(table.Ranges, from, to);
      }
      return;
    }

    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      ShiftRanges(table.Ranges, from, to, count);
    }
  }

  /// <summary>
  /// Each range's slice from CutRowSlice is moved so that it starts at to plus the range's distance
  /// past from, clamped at zero, keeping the slice width and the range's Y span. Example: range
  /// FirstX 5, from 3, to 20 and slice width 2 gives X 22..23. Only a source with at least one
  /// slice produces a table, built by CopyFromRanges from the source table.
  /// </summary>
  private void CopyShiftedRanges(RecordTable source, int from, int to, int count)
  {
    ArrayList ranges = source.Ranges;
    ArrayList newRanges = new ArrayList();

    for (int i = ranges.Count - 1; i >= 0; i --)
    {
      RangeBounds range = (RangeBounds)ranges[i];
      object slice = RangeUtilities.CutRowSlice(range, from, count);
      if (slice == null)
        continue;

      RangeBounds part = (RangeBounds)slice;
      int offset = range.FirstX - from;
      if (offset < 0)
        offset = 0;

      int start = to + offset;
      int width = part.LastX - part.FirstX + 1;
      RangeBounds newRange = new RangeBounds();
      newRange.FirstX = start;
      newRange.LastX = start + width - 1;
      newRange.FirstY = range.FirstY;
      newRange.LastY = range.LastY;
      newRanges.Add(newRange);
    }

    if (newRanges.Count == 0)
      return;

    RecordTable newTable = new RecordTable(this);
    newTable.CopyFromRanges(source, newRanges);
    InnerList.Add(newTable);
  }

  /// <summary>
  /// Ranges are scanned from last to first, but every branch returns. Only the last range with a
  /// non-null slice is handled.
  /// </summary>
  private void ShiftRanges(ArrayList ranges, int from, int to, int count)
  {
    for (int i = ranges.Count - 1; i >= 0; i --)
    {
      RangeBounds range = (RangeBounds)ranges[i];
      object slice = RangeUtilities.CutRowSlice(range, from, count);
      if (slice == null)
        continue;

      RangeBounds part = (RangeBounds)slice;
      int lastX = part.LastX;
      int offset = range.FirstX - from;
      if (offset < 0)
        offset = 0;

      int target = to + offset;
      // The target sits just right of the slice, so the range is widened instead of gaining a new
      // entry. Example: slice ending at 5, from 3, to 6 and offset 0 gives target 6, then 6 + 5 -
      // 3 = 8, so LastX grows to 8 if it was smaller.
      if (target == lastX + 1)
      {
        target = target + lastX - from;
        if (target > range.LastX)
        {
          range.LastX = target;
          ranges[i] = range;
        }
        return;
      }

      // from lies within count cells after the target, so the range is widened leftward to start
      // at target.
      if (from >= target + 1 && from <= target + count)
      {
        if (target < range.FirstX)
        {
          range.FirstX = target;
          ranges[i] = range;
        }
        return;
      }

      int width = lastX - part.FirstX + 1;
      RangeBounds newRange = new RangeBounds();
      newRange.FirstX = target;
      newRange.LastX = target + width - 1;
      newRange.FirstY = range.FirstY;
      newRange.LastY = range.LastY;
      // The new bounds are appended after the scanned positions, and the method returns at once.
      ranges.Add(newRange);
      return;
    }
  }

  /// <summary>
  /// The last range whose X span holds column from is grown to cover column to, if it doesn't
  /// already and to touches either edge. Otherwise any other range covering or touching to is used.
  /// If none does, a one-column range at to with the first range's Y span is added. Example: range
  /// 4..7, from 5, to 8 gives 4..8.
  /// </summary>
  private void ExtendRanges(ArrayList ranges, int from, int to)
  {
    for (int i = ranges.Count - 1; i >= 0; i --)
    {
      RangeBounds range = (RangeBounds)ranges[i];
      if (range.FirstX > from || range.LastX < from)
        continue;

      if (range.FirstX <= to && range.LastX >= to)
        return;

      if (range.FirstX == to + 1)
      {
        range.FirstX = range.FirstX - 1;
        ranges[i] = range;
        return;
      }
      if (range.LastX == to - 1)
      {
        range.LastX = range.LastX + 1;
        ranges[i] = range;
        return;
      }

      for (int j = ranges.Count - 1; j >= 0; j --)
      {
        if (j == i)
          continue;

        RangeBounds other = (RangeBounds)ranges[j];
        if (other.FirstX <= to && other.LastX >= to)
          return;

        if (other.FirstX == to + 1)
        {
          other.FirstX = other.FirstX - 1;
          ranges[j] = other;
          return;
        }
        if (other.LastX == to - 1)
        {
          other.LastX = other.LastX + 1;
          ranges[j] = other;
          return;
        }
      }

      RangeBounds cell = new RangeBounds();
      cell.FirstX = to;
      cell.LastX = to;
      cell.FirstY = range.FirstY;
      cell.LastY = range.LastY;
      ranges.Add(cell);
      return;
    }
  }

  // Give every span but the first its own table with copies of the records
  internal void AssignSpans(RecordTable table, ArrayList spans)
  {
    // Spans are handled from last down to index 1, and each gets an appended table with the same
    // OptionFlag and copies of every record. spans[0] is read at the end, so spans must hold at
    // least one entry. Example: Zoom 10 and two extra spans of 3 records each give Positions
    // 10..15, leaving Zoom at 16.
    for (int i = spans.Count - 1; i > 0; i --)
    {
      int index = AppendRow();
      RecordTable newTable = this[index];
      newTable.OptionFlag = table.OptionFlag;
      newTable.Ranges.Add(spans[i]);
      for (int j = 0; j < table.RecordCount(); j ++)
      {
        FormulaCell3 record = new FormulaCell3(newTable);
        record.CopyFromWithOptions(table.GetRecord(j), null);
        record.Position = Owner.Zoom ++;
        newTable.AddRecordItem(record);
      }
    }

    table.Ranges.Clear();
    table.Ranges.Add(spans[0]);
  }

  // Give every range but the first its own table with copies of the records
  internal void CopyRow(RecordTable table)
  {
    // Same split as AssignSpans but driven by the table's own ranges. Each extra range is copied
    // field by field into the new table and then removed, so the original keeps only ranges[0].
    ArrayList ranges = table.Ranges;
    for (int i = ranges.Count - 1; i > 0; i --)
    {
      int index = AppendRow();
      RecordTable newTable = this[index];
      newTable.OptionFlag = table.OptionFlag;
      RangeBounds range = (RangeBounds)ranges[i];
      RangeBounds copy = new RangeBounds();
      copy.FirstX = range.FirstX;
      copy.FirstY = range.FirstY;
      copy.LastY = range.LastY;
      copy.LastX = range.LastX;
      newTable.Ranges.Add(copy);
      for (int j = 0; j < table.RecordCount(); j ++)
      {
        FormulaCell3 record = new FormulaCell3(newTable);
        record.CopyFromWithOptions(table.GetRecord(j), null);
        record.Position = Owner.Zoom ++;
        newTable.AddRecordItem(record);
      }
      ranges.RemoveAt(i);
    }

    // Only the original table's records lose FormulaSource and ValueSource, and this happens after
    // every copy has been made.
    for (int j = 0; j < table.RecordCount(); j ++)
    {
      table.GetRecord(j).FormulaSource = null;
      table.GetRecord(j).ValueSource = null;
    }
  }

  /// <summary>
  /// Any kind other than Delete or Insert leaves the collection unchanged.
  /// </summary>
  internal void ApplyOperation(RangeBounds range, int count, ChangeKind kind, Worksheet2 sheet, bool flag)
  {
    ChangeKind changeKind = kind;
    if (changeKind == ChangeKind.Delete)
    {
      DeleteRegion(range, count, sheet, flag);
      return;
    }
    if (changeKind == ChangeKind.Insert)
      InsertRegion(range, count, sheet, flag);
  }

  /// <summary>
  /// Every record's formula bytes are passed through WriteStage and stored back. Value bytes are
  /// processed only for records whose Kind is CellValue or Expression. The origin and top pairs are
  /// forwarded unchanged.
  /// </summary>
  private void UpdateRecordData(RecordTable table, RangeBounds range, int count, ChangeKind kind, Worksheet2 sheet, bool flag, int originX, int originY, int topX, int topY)
  {
    for (int i = 0; i < table.RecordCount(); i ++)
    {
      FormulaCell3 record = table.GetRecord(i);
      if (record.FormulaBytes != null)
      {
        byte[] formula = record.FormulaBytes;
        SerializerDispatch.WriteStage(range, count, kind, sheet, flag, formula, -1, formula.Length, originX, originY, topX, topY);
        record.FormulaBytes = formula;
      }

      if (record.Kind != PhaseKind.CellValue && record.Kind != PhaseKind.Expression)
        continue;
      if (record.ValueBytes == null)
        continue;

      byte[] value = record.ValueBytes;
      SerializerDispatch.WriteStage(range, count, kind, sheet, flag, value, -1, value.Length, originX, originY, topX, topY);
      record.ValueBytes = value;
    }
  }

  private void InsertRegion(RangeBounds range, int count, Worksheet2 sheet, bool flag)
  {
    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      if (table.Ranges == null || table.Ranges.Count == 0)
        continue;

      // IsValid is read after the flush and before the ranges are replaced. The top-left below is
      // also taken from the ranges as they were before the split.
      table.FlushRecords();
      bool valid = table.IsValid();
      ArrayList kept = new ArrayList();
      ArrayList moved = new ArrayList();
      // ForEachShiftedRowRange sorts the table's ranges into those that stay (kept) and those
      // moved by the insert (moved).
      RangeUtilities.ForEachShiftedRowRange(table.Ranges, Owner.Records().GetBook().IsLegacyFormat(), range, count, kept, moved);
      int[] topLeft = table.GetTopLeft();
      int x = topLeft[0];
      int y = topLeft[1];

      // A table that isn't valid keeps all its ranges in one table, with origin and top both at
      // the old top-left.
      if (!valid)
      {
        table.Ranges.Clear();
        table.Ranges.AddRange(kept);
        table.Ranges.AddRange(moved);
        UpdateRecordData(table, range, count, ChangeKind.Insert, sheet, flag, x, y, x, y);
        continue;
      }

      table.Ranges.Clear();
      if (kept.Count == 0)
      {
        if (moved.Count == 0)
          continue;

        table.Ranges.AddRange(moved);
        topLeft = table.GetTopLeft();
        x = topLeft[0];
        y = topLeft[1];
        // Only moved ranges remain, so the origin passed is the new top-left raised by count.
        // Example: new top row 12 and count 3 give origin row 9.
        UpdateRecordData(table, range, count, ChangeKind.Insert, sheet, flag, x, y - count, x, y);
        continue;
      }

      table.Ranges.AddRange(kept);
      UpdateRecordData(table, range, count, ChangeKind.Insert, sheet, flag, x, y, x, y);
      if (moved.Count == 0)
        continue;

      RecordTable newTable = new RecordTable(this);
      newTable.CopyFrom(table);
      table = newTable;
      // The copy is inserted before the original, which shifts to i + 1. The extra i ++ plus the
      // loop's own step then skip past the original.
      InnerList.Insert(i, table);
      table.Ranges.AddRange(moved);
      topLeft = table.GetTopLeft();
      x = topLeft[0];
      y = topLeft[1];
      UpdateRecordData(table, range, count, ChangeKind.Insert, sheet, flag, x, y - count, x, y);
      i ++;
    }
  }

  private void DeleteRegion(RangeBounds range, int count, Worksheet2 sheet, bool flag)
  {
    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      if (table.Ranges == null || table.Ranges.Count == 0)
        continue;

      int rangeCount = table.Ranges.Count;
      bool changed = false;
      table.FlushRecords();

      // Tables with a marked record or that aren't valid only have their ranges cut, and their
      // records are not updated. A range that yields no parts is removed. Several parts replace it
      // at the end, and j and rangeCount drop so that appended parts aren't reprocessed.
      if (table.HasMarkedRecord || !table.IsValid())
      {
        for (int j = 0; j < rangeCount; j ++)
        {
          RangeBounds current = (RangeBounds)table.Ranges[j];
          ArrayList parts = RangeUtilities.ExcludeRangeWithSpan(sheet.Records().GetBook().IsLegacyFormat(), range, count, current, out changed);
          if (!changed)
            continue;

          if (parts.Count == 1)
          {
            table.Ranges[j] = parts[0];
          }
          else
          {
            table.Ranges.RemoveAt(j --);
            rangeCount --;
            table.Ranges.AddRange(parts);
          }
        }
        continue;
      }

      // Splitting first leaves this table with a single range. The split-off tables are appended
      // and reached later in this loop with one range each.
      if (rangeCount > 1)
        CopyRow(table);

      RangeBounds first = (RangeBounds)table.Ranges[0];
      ArrayList spans = RangeUtilities.DifferenceByColumns(range, first, out changed);
      // When DifferenceByColumns returns several spans, the table keeps spans[0] and the others go
      // to new tables.
      if (changed && spans != null && spans.Count > 1)
        AssignSpans(table, spans);

      first = (RangeBounds)table.Ranges[0];
      // The origin is the first range's corner before exclusion. The top comes from GetTopLeft
      // only when exclusion changed the ranges, and otherwise equals the origin.
      int originX = first.FirstX;
      int originY = first.FirstY;
      int topX = originX;
      int topY = originY;
      spans = RangeUtilities.ExcludeRangeWithSpan(sheet.Records().GetBook().IsLegacyFormat(), range, count, first, out changed);
      if (changed)
      {
        table.Ranges = spans;
        int[] topLeft = table.GetTopLeft();
        topX = topLeft[0];
        topY = topLeft[1];
      }

      UpdateRecordData(table, range, count, ChangeKind.Delete, sheet, flag, originX, originY, topX, topY);
    }
  }

  internal void ExtendColumns(int start, int count)
  {
    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      if (table.Ranges == null || table.Ranges.Count == 0)
        continue;

      table.FlushRecords();
      // Tables split off by CopyRow are appended and have one range, so this step doesn't repeat
      // for them when the loop reaches them.
      if (table.Ranges.Count > 1 && table.IsValid())
        CopyRow(table);

      RangeBounds first = (RangeBounds)table.Ranges[0];
      // firstX is taken after any split but before the ranges are adjusted, and is passed to
      // WriteHeader as the old left edge.
      int firstX = first.FirstX;
      for (int j = table.RangeCount - 1; j >= 0; j --)
      {
        RangeBounds range = (RangeBounds)table.Ranges[j];
        bool remove = false;
        // A range ending just before start absorbs the added columns. Example: LastX 7, start 8,
        // count 3 gives LastX 10.
        if (count > 0 && start == range.LastX + 1)
          range.LastX = start + count - 1;
        else
          range = RangeUtilities.AdjustRowSpan(range, start, count, ref remove);

        if (remove)
          table.Ranges.RemoveAt(j);
        else
          table.Ranges[j] = range;
      }

      if (table.RangeCount == 0)
      {
        // A table left with no ranges is removed, and i is moved back so the table that took its
        // slot is not skipped.
        RemoveAt(i);
        i --;
        continue;
      }

      int[] topLeft = table.GetTopLeft();
      int left = topLeft[0];
      foreach (FormulaCell3 record in table.Records)
      {
        // A record with no formula bytes is skipped whole, value bytes included.
        byte[] data = record.FormulaBytes;
        if (data == null)
          continue;

        SerializerDispatch.WriteHeader(Owner, true, start, count, firstX, left, -1, data.Length - 1, data);
        record.FormulaBytes = data;

        if (record.ValueBytes == null)
          continue;

        data = record.ValueBytes;
        SerializerDispatch.WriteHeader(Owner, true, start, count, firstX, left, -1, data.Length - 1, data);
        record.ValueBytes = data;
      }
    }
  }

  internal void ExtendRows(int start, int count)
  {
    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      if (table.Ranges == null || table.Ranges.Count == 0)
        continue;

      table.FlushRecords();
      if (table.Ranges.Count > 1 && table.IsValid())
        CopyRow(table);

      // Row counterpart of ExtendColumns: firstY is the top before adjustment and top is the one
      // after.
      RangeBounds first = (RangeBounds)table.Ranges[0];
      int firstY = first.FirstY;
      for (int j = table.RangeCount - 1; j >= 0; j --)
      {
        RangeBounds range = (RangeBounds)table.Ranges[j];
        bool remove = false;
        if (count > 0 && start == range.LastY + 1)
          range.LastY = start + count - 1;
        else
          range = RangeUtilities.AdjustColumnSpan(range, start, count, ref remove);

        if (remove)
          table.Ranges.RemoveAt(j);
        else
          table.Ranges[j] = range;
      }

      if (table.RangeCount == 0)
      {
        RemoveAt(i);
        i --;
        continue;
      }

      int[] topLeft = table.GetTopLeft();
      int top = topLeft[1];
      foreach (FormulaCell3 record in table.Records)
      {
        // Unlike ExtendColumns, value bytes here are processed even when formula bytes are null.
        byte[] data = record.FormulaBytes;
        if (data != null)
        {
          SerializerDispatch.WriteBody(Owner, true, start, count, firstY, top, -1, data.Length - 1, data);
          record.FormulaBytes = data;
        }

        if (record.ValueBytes == null)
          continue;

        data = record.ValueBytes;
        SerializerDispatch.WriteBody(Owner, true, start, count, firstY, top, -1, data.Length - 1, data);
        record.ValueBytes = data;
      }
    }
  }

  // Drop records and tables that are left without content
  internal bool PruneEmpty()
  {
    // Tables with no ranges go first. Null records, formula records that lose their bytes after
    // RefreshEncodedForms, and Formula records of kind CellValue or Expression without value bytes
    // are dropped. Number, Text and Boolean records stay as they are, and other types get
    // FormulaText rebuilt. Tables left with no records are removed. The result is always true.
    for (int i = 0; i < Count; i ++)
    {
      RecordTable table = this[i];
      if (table.RangeCount == 0)
      {
        RemoveAt(i --);
        continue;
      }

      for (int j = 0; j < table.RecordCount(); j ++)
      {
        FormulaCell3 record = table.GetRecord(j);
        if (record == null)
        {
          table.RemoveRecordAt(j --);
          continue;
        }

        switch (record.ValueType)
        {
          case RecordKind.Formula:
          case RecordKind.SharedFormula:
            record.RefreshEncodedForms();
            if (record.FormulaBytes == null)
            {
              table.RemoveRecordAt(j --);
              break;
            }
            if (record.ValueType == RecordKind.Formula
              && (record.Kind == PhaseKind.CellValue || record.Kind == PhaseKind.Expression)
              && record.ValueBytes == null)
            {
              table.RemoveRecordAt(j --);
            }
            break;
          case RecordKind.Number:
          case RecordKind.Text:
          case RecordKind.Boolean:
            break;
          default:
            record.FormulaText = record.BuildFormulaText();
            break;
        }
      }

      if (table.RecordCount() == 0)
        RemoveAt(i --);
    }

    return true;
  }

  internal void ResetAll()
  {
    if (Count <= 0)
      return;

    // Calls SplitRecords on each table in order.
    for (int i = 0; i < Count; i ++)
      this[i].SplitRecords();
  }

  internal bool AllMatch()
  {
    // Returns true as soon as any table reports HasEmptyRecords, and false for an empty
    // collection.
    if (Count <= 0)
      return false;

    for (int i = 0; i < Count; i ++)
    {
      if (this[i].HasEmptyRecords())
        return true;
    }
    return false;
  }

  internal bool AnyMarked()
  {
    // Returns true as soon as any table reports HasFlaggedRecords, and false for an empty
    // collection.
    if (Count <= 0)
      return false;

    for (int i = 0; i < Count; i ++)
    {
      if (this[i].HasFlaggedRecords())
        return true;
    }
    return false;
  }

  internal bool AnyRemovable()
  {
    // Returns true as soon as any table reports HasRemovableRecords, and false for an empty
    // collection.
    if (Count <= 0)
      return false;

    for (int i = 0; i < Count; i ++)
    {
      if (this[i].HasRemovableRecords())
        return true;
    }
    return false;
  }
}
