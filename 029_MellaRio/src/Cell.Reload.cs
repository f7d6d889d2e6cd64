/*
 * Copies, re-points and converts the value stored in a Cell. Value holds an Entry2 record, a
 * PayloadResource or a plain object, and most methods branch on IsRecord or ValueKind2 before
 * touching it. Synchronize chooses a copy path by MergeState and delegates to Assign, Attach,
 * style-flag copies or SetObject. When a record lands on a different row or column, Assign and
 * Synchronize rewrite its content through SerializerDispatch.WriteFrame and re-place its
 * ShapeRecord. Merge and Reconcile also set CompareResult, reusing the source index inside one
 * Context() or resolving the format into the target.
 */
using System;

partial class Cell {
  /// <summary>
  /// Finds the array's ShapeRecord, then walks every record cell in its range. An entry without a
  /// handle holds only reference bytes, which are read as the anchor cell's row and column, and the
  /// anchor's entry supplies the handle. With keepValues each cell keeps an unloaded entry whose
  /// content is the shape's Data; otherwise SetObject overwrites each cell with its ComputedValue.
  /// </summary>
  public void Reload(bool keepValues) {
    if (!IsArray()) {
      return;
    }
    ShapeRecord shape = null;
    Entry2 entry = (Entry2)Value;
    if (entry.Handle == null) {
      byte[] reference = entry.Content;
      int row;
      int column;
      context.Context().rhn().ReadRowAndColumn(reference, out row, out column);
      Cell anchor = context.GetCellFlagged(row, column, false);
      entry = (Entry2)anchor.Value;
      shape = entry.Handle;
    } else {
      shape = entry.Handle;
    }
    if (shape == null) {
      // A cell that is neither the anchor nor linked to an anchor with a shape leaves the range
      // untouched.
      return;
    }
    RangeBounds range = shape.Range;
    // Both bounds are inclusive, so FirstX 2 and LastX 4 visit columns 2, 3 and 4; null tracks and
    // non-record cells are skipped.
    for (int x = range.FirstX; x <= range.LastX; x++) {
      Track track = context.Cells().FindOrInsertBlock(x, true, true);
      if (track == null) {
        continue;
      }
      for (int y = range.FirstY; y <= range.LastY; y++) {
        Cell cell = track.InsertEvent(y, true, true);
        if (cell == null || !cell.IsRecord()) {
          continue;
        }
        if (keepValues) {
          Entry2 cellEntry = (Entry2)cell.Value;
          cellEntry.Handle = null;
          cellEntry.IsLoaded = false;
          cellEntry.Content = shape.Data;
        } else {
          cell.SetObject(cell.ComputedValue());
        }
      }
    }
  }

  /// <summary>
  /// With a null source, every content state detaches the cell and resets CompareResult to -1,
  /// Formats only resets the index, and any state not listed changes nothing.
  /// </summary>
  internal void Synchronize(Cell source, MergeState state) {
    if (source == null) {
      switch (state) {
        case MergeState.All:
        case MergeState.ContentAndStyle:
        case MergeState.Content:
        case MergeState.ContentAndNumberFormat:
        case MergeState.Values:
        case MergeState.NumberFormats:
          DetachFromSheet();
          CompareResult = -1;
          break;
        case MergeState.Formats:
          CompareResult = -1;
          break;
      }
      return;
    }
    // Only Content and ContentAndNumberFormat set shift, and only when the source is a record, so
    // only those paths rewrite content for the new position below.
    bool shift = false;
    switch (state) {
      case MergeState.All:
        Assign(source);
        break;
      case MergeState.ContentAndStyle: {
        Attach(source);
        CellFormat7 format = CloneRange();
        FlagSet2 flags = new FlagSet2();
        // Every part but the borders (twin Cell3.9, AllExceptBorders): the top-level flags of SpreadsheetUtilities.CopyStyleFlags.
        flags.Flag19 = true;
        flags.Flag15 = true;
        flags.Flag12 = true;
        flags.Flag23 = true;
        flags.Flag22 = true;
        flags.Flag24 = true;
        flags.Flag10 = true;
        flags.Flag14 = true;
        flags.Flag27 = true;
        flags.Flag28 = true;
        flags.Flag26 = true;
        flags.Flag25 = true;
        SpreadsheetUtilities.CopyStyleFlags(source.CloneRange(), format, flags);
        CompareKey(format);
        break;
      }
      case MergeState.Formats:
        // Inside one Context the source's index is reused as is; across contexts its format record
        // is resolved through CompareKey.
        if (source.context.Context() == context.Context()) {
          CompareResult = source.ComputeIndex();
        } else {
          CompareKey(source.GetRecord2());
        }
        break;
      case MergeState.Content:
        Attach(source);
        shift = source.IsRecord();
        break;
      case MergeState.ContentAndNumberFormat: {
        Attach(source);
        // Only Flag19 is set, as in NumberFormats, so only that part of the source style reaches
        // the cloned format.
        FlagSet2 flags = new FlagSet2();
        flags.Flag19 = true;
        CellFormat7 format = CloneRange();
        SpreadsheetUtilities.CopyStyleFlags(source.CloneRange(), format, flags);
        CompareKey(format);
        shift = source.IsRecord();
        break;
      }
      case MergeState.Values:
        SetObject(source.ComputedValue());
        break;
      case MergeState.NumberFormats: {
        FlagSet2 flags = new FlagSet2();
        flags.Flag19 = true;
        CellFormat7 format = CloneRange();
        SpreadsheetUtilities.CopyStyleFlags(source.CloneRange(), format, flags);
        CompareKey(format);
        break;
      }
    }
    if (!shift || !IsRecord()) {
      return;
    }
    // A copy onto the same row and column needs no offset. From row 3 to row 5 WriteFrame gets row
    // 5, offset 2 and source row 3.
    if (source.rowIndex == rowIndex && source.columnIndex == columnIndex) {
      return;
    }
    Entry2 entry = (Entry2)Value;
    SerializerDispatch.WriteFrame(context.Context(), rowIndex, rowIndex - source.rowIndex, source.rowIndex, columnIndex, columnIndex - source.columnIndex, source.columnIndex, entry.Content, -1, -1);
    // Place is told whether both cells share one context and gets the source shape's range as the
    // origin.
    if (entry.Handle != null) {
      entry.Handle.Place(context.Document(), context == source.context, source.Handle().Range, rowIndex, columnIndex);
    }
  }

  /// <summary>
  /// A self-copy returns at once, so the cell never detaches its own value before reading it.
  /// CheckEditable runs before any change, a dirty source is unmerged, and Merge copies value and
  /// index. Non-record results stop there.
  /// </summary>
  public void Assign(Cell source) {
    if (this == source) {
      return;
    }
    context.Context().rgl().CheckEditable();
    DetachFromSheet();
    if (source.IsDirty()) {
      source.Unmerge();
    }
    Merge(source);
    if (!IsRecord()) {
      return;
    }
    // Once the workbook has been calculated, records are queued to be recalculated.
    if (context.Context().rgl().adaa) {
      context.Context().rgl().adab.yqd(this);
    }
    if (source.rowIndex == rowIndex && source.columnIndex == columnIndex) {
      return;
    }
    Entry2 entry = (Entry2)Value;
    SerializerDispatch.WriteFrame(context.Context(), rowIndex, rowIndex - source.rowIndex, source.rowIndex, columnIndex, columnIndex - source.columnIndex, source.columnIndex, entry.Content, -1, -1);
    if (entry.Handle != null) {
      entry.Handle.Place(context.Document(), context == source.context, source.Handle().Range, rowIndex, columnIndex);
    }
  }

  /// <summary>
  /// Returns null for non-record cells; SetHandle ignores them.
  /// </summary>
  internal ShapeRecord Handle()
  {
      if (IsRecord()) {
        return ((Entry2)Value).Handle;
      }
      return null;
  }
  internal void SetHandle(ShapeRecord value)
  {
      if (IsRecord()) {
        ((Entry2)Value).Handle = value;
      }
  }

  /// <summary>
  /// Reads and writes the Entry2 Owner and does nothing for non-record cells.
  /// </summary>
  internal HyperlinkRecord2 Link {
    get {
      if (IsRecord()) {
        return ((Entry2)Value).Owner;
      }
      return null;
    }
    set {
      if (IsRecord()) {
        ((Entry2)Value).Owner = value;
      }
    }
  }

  /// <summary>
  /// Copies content only and leaves CompareResult alone. Formula resources are shared, other
  /// resources become display text, and non-record values are assigned by reference.
  /// </summary>
  internal void Attach(Cell source) {
    DetachFromSheet();
    if (source.ValueKind2() == FillMode3.Resource) {
      if (source.IsFormula()) {
        Share(source, null);
      } else {
        SetValue(source.DisplayText());
      }
      return;
    }
    if (!source.IsRecord()) {
      Value = source.Value;
      return;
    }
    if (context.Context().rgl().adaa) {
      context.Context().rgl().adab.yqd(this);
    }
    Value = new Entry2();
    ((Entry2)Value).Assign(source, (Entry2)source.Value, this, null);
  }

  /// <summary>
  /// Unlike Attach, a failed Entry2.Assign falls back to display text for text values or to the raw
  /// source value, and the format index is always copied or resolved afterwards.
  /// </summary>
  internal void Merge(Cell source) {
    DetachFromSheet();
    if (source.ValueKind2() == FillMode3.Resource) {
      if (source.IsFormula()) {
        Share(source, null);
      } else {
        SetValue(source.DisplayText());
      }
    } else if (source.IsRecord()) {
      if (context.Context().rgl().adaa) {
        context.Context().rgl().adab.yqd(this);
      }
      Value = new Entry2();
      if (!((Entry2)Value).Assign(source, (Entry2)source.Value, this, null)) {
        if (source.ValueKind() == ValueKind8.Text) {
          SetValue(source.DisplayText());
        } else {
          Value = source.Value;
        }
      }
    } else {
      Value = source.Value;
    }
    if (source.context.Context() == context.Context()) {
      CompareResult = source.ComputeIndex();
    } else {
      CompareKey(source.GetRecord2());
    }
  }

  /// <summary>
  /// Inside the same Context a resource with a payload is reused as the same instance and its Tag
  /// is incremented. Otherwise a copy with the same Name is cloned and attached to context.Host.
  /// </summary>
  internal void Share(Cell source, PropertyBag bag) {
    PayloadResource resource = (PayloadResource)source.Value;
    if (context.Context() == source.context.Context() && resource.HasPayload()) {
      resource.Tag++;
      Value = resource;
      return;
    }
    PayloadResource copy = new PayloadResource(resource.Name, null);
    copy.CloneFrom(source, resource, this);
    context.Host.Attach(copy);
    Value = copy;
  }

  /// <summary>
  /// bag is dereferenced on record and index paths. A record is copied through CopyFrom when
  /// detached or in the same context, replaced by its computed value when visible and matching, and
  /// otherwise assigned, falling back to the raw value.
  /// </summary>
  internal void Reconcile(Cell source, PropertyBag bag) {
    DetachFromSheet();
    if (source.ValueKind2() == FillMode3.Resource) {
      if (source.IsFormula()) {
        Share(source, bag);
      } else {
        SetValue(source.DisplayText());
      }
    } else if (source.IsRecord()) {
      Value = new Entry2();
      if (bag.IsDetached || source.context.Context() == context.Context()) {
        ((Entry2)Value).CopyFrom((Entry2)source.Value, source.context.Context(), context.Context(), bag);
      } else if (bag.GetIsVisible() && ((Entry2)source.Value).Matches(source.context, source.context.Context(), bag.Bindings, bag.Observers)) {
        SetObject(source.ComputedValue());
      } else if (!((Entry2)Value).Assign(source, (Entry2)source.Value, this, bag)) {
        SetObject(source.Value);
      }
    } else {
      Value = source.Value;
    }
    if (bag.IsDetached || source.context.Context() == context.Context()) {
      CompareResult = source.CompareResult;
      return;
    }
    // LocalTable maps source indices to target indices. If source index 7 once resolved to 12, the
    // next cell with 7 gets 12 without a lookup.
    if (bag.LocalTable[source.CompareResult] != null) {
      CompareResult = (int)bag.LocalTable[source.CompareResult];
      return;
    }
    int key = source.CompareResult;
    CellFormat7 format = source.GetRecord2();
    if (format == null) {
      CompareResult = -1;
    } else if (format.SheetIndex() == -1 || format.SheetIndex() == 0) {
      CompareResult = context.Context().rfl(format);
    } else {
      if (bag.LocalTable[format.SheetIndex()] == null) {
        CellFormat7 parent = source.context.Context().GetFormat(format.SheetIndex());
        bag.LocalTable.Add(format.SheetIndex(), context.Context().GetCellFormats().FindOrAppendValue(parent));
      }
      int parentIndex = (int)bag.LocalTable[format.SheetIndex()];
      CompareResult = context.Context().GetCellFormats().FindOrInsertAt(format, parentIndex);
    }
    bag.LocalTable.Add(key, CompareResult);
  }

  /// <summary>
  /// Record cells yield the entry's inner value; others yield Value itself.
  /// </summary>
  internal object Content() {
    if (IsRecord()) {
      return ((Entry2)Value).Value;
    }
    return Value;
  }

  internal PayloadResource GetBlob() {
    return (PayloadResource)Value;
  }

  /// <summary>
  /// Unwraps an Entry2 and normalises the type: Int32 5 becomes 5.0. A Double is reparsed from its
  /// string and rounded to 14 places, so 0.30000000000000004 becomes 0.3, and is returned unchanged
  /// if parsing fails. DateTime becomes a serial date, strings that parse as error tokens become
  /// ErrorValue2, and RecordKey yields its Name.
  /// </summary>
  internal object ConvertValue() {
    if (Value == null) {
      return null;
    }
    object value = Value;
    if (value is Entry2) {
      value = ((Entry2)value).Value;
      if (value == null) {
        return null;
      }
    }
    TypeCode code = Type.GetTypeCode(value.GetType());
    switch (code) {
      case TypeCode.Int32:
        return (double)(int)value;
      case TypeCode.Double: {
        double number;
        if (!double.TryParse(value.ToString(), out number)) {
          return value;
        }
        return Math.Round(number, 14);
      }
      case TypeCode.DateTime:
        return FormatDetector.ToSerialDate((DateTime)value, context.Context().rgl().adat().IsReadOnly());
      case TypeCode.String: {
        bool isError = false;
        ErrorValue2 error = CodeConverter.ParseToken((string)value, out isError);
        if (!isError) {
          return value;
        }
        return error;
      }
    }
    if (value is RecordKey) {
      return ((RecordKey)value).Name;
    }
    return value;
  }

  internal byte Mode()
  {
      return GetRecord().Kind;
  }
  /// <summary>
  /// The setters of Mode and Priority ignore non-record cells. Their getters and both Locked
  /// accessors call GetRecord without that check.
  /// </summary>
  internal void SetMode(byte value)
  {
      if (IsRecord()) {
        GetRecord().Kind = value;
      }
  }

  internal bool Locked {
    get {
      return GetRecord().IsResolved;
    }
    set {
      GetRecord().IsResolved = value;
    }
  }

  internal byte Priority {
    get {
      return GetRecord().flags;
    }
    set {
      if (IsRecord()) {
        GetRecord().flags = value;
      }
    }
  }

  internal void Store(Entry2 entry) {
    Value = entry;
  }

  internal void SetValue(object value) {
    Value = value;
  }

  /// <summary>
  /// Keeps an existing Entry2 wrapper and replaces only its inner value, whereas SetValue always
  /// replaces Value itself.
  /// </summary>
  internal void Bind(object value) {
    if (Value != null && Value is Entry2) {
      ((Entry2)Value).Value = value;
      return;
    }
    Value = value;
  }
}
