/*
 * Copies content and formatting from one Cell3 into another for the different paste and copy
 * paths, and reads or writes the value a cell holds. Value may hold a plain object, an Anchor for
 * shared strings, or a ResourceEntry when the cell has a formula, and many members test HasFormula
 * before casting it. Reconcile dispatches on PasteType, sending the All case through Allocate and
 * MergeFrom, while ReconcileWith serves copies that carry CopyOptions and a format map. When a
 * formula lands at a different row or column, the entry's payload is rewritten with the row and
 * column offsets and its references are updated.
 */
using System;

internal partial class Cell3
{
    internal void Reconcile(Cell3 source, PasteType pasteType)
    {
        bool relocate;
        SheetShape shape;
        FeatureFlags flags;
        ResourceEntry entry;
        // A null source clears the target: every listed paste type except Formats calls
        // ResolveValue before resetting Position to -1, while Formats only resets Position, and
        // paste types not listed leave the cell untouched.
        if (source == null)
        {
            switch (pasteType)
            {
                case PasteType.All:
                case PasteType.AllExceptBorders:
                case PasteType.Formulas:
                case PasteType.FormulasAndNumberFormats:
                case PasteType.Values:
                case PasteType.NumberFormats:
                    ResolveValue();
                    Position = -1;
                    break;
                case PasteType.Formats:
                    Position = -1;
                    break;
            }
            return;
        }
        // Only the Formulas and FormulasAndNumberFormats paths can set relocate; All does its own
        // shifting inside Allocate, and the other paths leave it false.
        relocate = false;
        switch (pasteType)
        {
            case PasteType.All:
                Allocate(source);
                break;
            case PasteType.AllExceptBorders:
                LinkFrom(source);
                shape = BuildNode();
                // CopyFormat receives all twelve flags here, while the number-format paths pass
                // only IsCompressed; the node built from this cell is then handed to ResolveIndex.
                flags = new FeatureFlags();
                flags.IsCompressed = true;
                flags.IsDirty = true;
                flags.IsMarked = true;
                flags.IsStarred = true;
                flags.IsFavorite = true;
                flags.IsTemporary = true;
                flags.IsRequired = true;
                flags.IsLoaded = true;
                flags.IsValid = true;
                flags.IsEditable = true;
                flags.IsHighlighted = true;
                flags.IsOpen = true;
                TextHelper.CopyFormat(source.BuildNode(), shape, flags);
                ResolveIndex(shape);
                break;
            case PasteType.Formats:
                // Within the same workbook the source's format index is reused directly; across
                // workbooks the source's root shape is resolved again in this workbook.
                if (source.Workbook.Workbook == Workbook.Workbook)
                {
                    Position = source.ComputeIndex();
                }
                else
                {
                    ResolveIndex(source.GetRoot());
                }
                break;
            case PasteType.Formulas:
                LinkFrom(source);
                relocate = source.HasFormula();
                break;
            case PasteType.FormulasAndNumberFormats:
                LinkFrom(source);
                flags = new FeatureFlags();
                flags.IsCompressed = true;
                shape = BuildNode();
                TextHelper.CopyFormat(source.BuildNode(), shape, flags);
                ResolveIndex(shape);
                relocate = source.HasFormula();
                break;
            case PasteType.Values:
                SetObject(source.Value2());
                break;
            case PasteType.NumberFormats:
                flags = new FeatureFlags();
                flags.IsCompressed = true;
                shape = BuildNode();
                TextHelper.CopyFormat(source.BuildNode(), shape, flags);
                ResolveIndex(shape);
                break;
        }
        // Shifting runs only when a formula was copied and the target still holds one.
        if (!relocate || !HasFormula())
        {
            return;
        }
        // The same row and column give offsets of zero, so the formula is left as it is.
        if (source.Row == Row && source.Column == Column)
        {
            return;
        }
        entry = (ResourceEntry)Value;
        // Arguments are target row, row offset and source row, then the same for columns; copying
        // from row 2, column 3 to row 5, column 4 passes offsets 3 and 1.
        BinaryFieldCodec.WriteFrame(Workbook.Workbook, Row, Row - source.Row, source.Row, Column, Column - source.Column, source.Column, entry.Payload, -1, -1);
        if (entry.Content == null)
        {
            return;
        }
        // The second argument tells UpdateReferences whether Workbook is the same object as the
        // source's, and the references come from the source's data, not from this cell's.
        entry.Content.UpdateReferences(Workbook.GetOptions(), Workbook == source.Workbook, source.Data().GetReferences(), Row, Column);
    }

    /// <summary>
    /// Full copy used by PasteType.All. Copying a cell onto itself returns at once; otherwise
    /// settings are invalidated, ResolveValue runs, a linked source is refreshed, and MergeFrom
    /// copies value and format index. A copied formula is added to the tracker when tracking is on,
    /// then shifted by the row and column offsets as in Reconcile.
    /// </summary>
    public void Allocate(Cell3 source)
    {
        ResourceEntry entry;
        if (this == source)
        {
            return;
        }
        Workbook.Workbook.GetSettings().Invalidate();
        ResolveValue();
        if (source.IsLinked())
        {
            source.Refresh();
        }
        MergeFrom(source);
        if (!HasFormula())
        {
            return;
        }
        if (Workbook.Workbook.GetSettings().IsTracking)
        {
            Workbook.Workbook.GetSettings().Tracker.Add(this);
        }
        if (source.Row == Row && source.Column == Column)
        {
            return;
        }
        entry = (ResourceEntry)Value;
        BinaryFieldCodec.WriteFrame(Workbook.Workbook, Row, Row - source.Row, source.Row, Column, Column - source.Column, source.Column, entry.Payload, -1, -1);
        if (entry.Content == null)
        {
            return;
        }
        entry.Content.UpdateReferences(Workbook.GetOptions(), Workbook == source.Workbook, source.Data().GetReferences(), Row, Column);
    }

    /// <summary>
    /// Returns the formula entry's Content, or null when the cell has no formula.
    /// </summary>
    internal PictureData Data()
    {
            if (!HasFormula())
            {
                return null;
            }
            return ((ResourceEntry)Value).Content;
    }
    /// <summary>
    /// Writes are ignored when the cell has no formula, so no entry is created here.
    /// </summary>
    internal void SetData(PictureData value)
    {
            if (HasFormula())
            {
                ((ResourceEntry)Value).Content = value;
            }
    }

    /// <summary>
    /// Reads and writes the formula entry's Owner; without a formula the getter returns null and
    /// the setter does nothing.
    /// </summary>
    internal CellFormatRecord2 Info
    {
        get
        {
            if (HasFormula())
            {
                return ((ResourceEntry)Value).Owner;
            }
            return null;
        }
        set
        {
            if (HasFormula())
            {
                ((ResourceEntry)Value).Owner = value;
            }
        }
    }

    /// <summary>
    /// Copies only the value, not the format index. Shared strings are either shared through Share
    /// or flattened to display text, other non-formula values are assigned as the same object, and
    /// a formula gets a fresh ResourceEntry built by ResolveFrom with no fallback on its result.
    /// </summary>
    internal void LinkFrom(Cell3 source)
    {
        ResolveValue();
        if (source.ValueKind() == CellKind6.SharedString)
        {
            if (source.IsFormula2)
            {
                Share(source, null);
                return;
            }
            SetContent(source.GetDisplayText());
            return;
        }
        if (!source.HasFormula())
        {
            Value = source.Value;
            return;
        }
        if (Workbook.Workbook.GetSettings().IsTracking)
        {
            Workbook.Workbook.GetSettings().Tracker.Add(this);
        }
        Value = new ResourceEntry();
        ((ResourceEntry)Value).ResolveFrom(source, (ResourceEntry)source.Value, this, null);
    }

    /// <summary>
    /// Works like LinkFrom, but when ResolveFrom returns false the cell falls back to the source's
    /// raw value, or to its display text for rich text; it also sets the format index, copied
    /// directly within one workbook and resolved from the source root otherwise.
    /// </summary>
    internal void MergeFrom(Cell3 source)
    {
        ResolveValue();
        if (source.ValueKind() == CellKind6.SharedString)
        {
            if (!source.IsFormula2())
            {
                SetContent(source.GetDisplayText());
            }
            else
            {
                Share(source, null);
            }
        }
        else if (!source.HasFormula())
        {
            Value = source.Value;
        }
        else
        {
            if (Workbook.Workbook.GetSettings().IsTracking)
            {
                Workbook.Workbook.GetSettings().Tracker.Add(this);
            }
            Value = new ResourceEntry();
            if (!((ResourceEntry)Value).ResolveFrom(source, (ResourceEntry)source.Value, this, null))
            {
                if (source.ValueType() != CellType2.RichText)
                {
                    Value = source.Value;
                }
                else
                {
                    SetContent(source.GetDisplayText());
                }
            }
        }
        if (source.Workbook.Workbook == Workbook.Workbook)
        {
            Position = source.ComputeIndex();
            return;
        }
        ResolveIndex(source.GetRoot());
    }

    /// <summary>
    /// Within one workbook a shareable anchor is reused by this cell and its Position is
    /// incremented; otherwise a new Anchor with the same label is attached to the source anchor and
    /// registered with the owner.
    /// </summary>
    internal void Share(Cell3 source, CopyOptions options)
    {
        Anchor anchor;
        Anchor copy;
        anchor = (Anchor)source.Value;
        if (Workbook.Workbook == source.Workbook.Workbook && anchor.IsShareable())
        {
            anchor.Position++;
            Value = anchor;
            return;
        }
        copy = new Anchor(anchor.Label, (byte[])null);
        copy.Attach(source, anchor, this);
        Workbook.GetOwner().AddAnchor(copy);
        Value = copy;
    }

    /// <summary>
    /// Copy driven by CopyOptions; options must not be null, since the format-index step reads it
    /// on every path. For a formula across workbooks, KeepExternalValues with a matching entry
    /// stores the source's Value2 instead of the formula, and a failed ResolveFrom stores the raw
    /// source value.
    /// </summary>
    internal void ReconcileWith(Cell3 source, CopyOptions options)
    {
        int sourcePosition;
        SheetShape root;
        SheetShape shape;
        int mapped;
        ResolveValue();
        if (source.ValueKind() == CellKind6.SharedString)
        {
            if (!source.IsFormula2())
            {
                SetContent(source.GetDisplayText());
            }
            else
            {
                Share(source, options);
            }
        }
        else if (!source.HasFormula())
        {
            Value = source.Value;
        }
        else
        {
            Value = new ResourceEntry();
            if (options.SameWorkbook || source.Workbook.Workbook == Workbook.Workbook)
            {
                ((ResourceEntry)Value).CopyFrom((ResourceEntry)source.Value, source.Workbook.Workbook, Workbook.Workbook, options);
            }
            else if (options.KeepExternalValues() && ((ResourceEntry)source.Value).MatchesEntry(source.Workbook, source.Workbook.Workbook, options.NameMap, options.SheetMap))
            {
                SetObject(source.Value2());
            }
            else if (!((ResourceEntry)Value).ResolveFrom(source, (ResourceEntry)source.Value, this, options))
            {
                SetObject(source.Value);
            }
        }
        if (options.SameWorkbook || source.Workbook.Workbook == Workbook.Workbook)
        {
            Position = source.Position;
            return;
        }
        // FormatMap caches source position to target position, so a format already seen in this
        // copy is resolved only once.
        if (options.FormatMap[source.Position] != null)
        {
            Position = (int)options.FormatMap[source.Position];
            return;
        }
        sourcePosition = source.Position;
        root = source.GetRoot();
        // A null root gives no format (-1), and a root whose ShapeIndex is -1 or 0 is added as a
        // new shape; otherwise the source workbook's shape at that index is registered in this
        // workbook's table once, the mapped index is cached, and Locate finds the matching entry.
        if (root == null)
        {
            Position = -1;
        }
        else if (root.ShapeIndex() == -1 || root.ShapeIndex() == 0)
        {
            Position = Workbook.Workbook.AddShape(root);
        }
        else
        {
            if (options.FormatMap[root.ShapeIndex()] == null)
            {
                shape = source.Workbook.Workbook.GetShape(root.ShapeIndex);
                options.FormatMap.Add(root.ShapeIndex, Workbook.Workbook.GetShapeTable().Register(shape));
            }
            mapped = (int)options.FormatMap[root.ShapeIndex()];
            Position = Workbook.Workbook.GetShapeTable().Locate(root, mapped);
        }
        // Recording the result lets the next cell with the same source Position take the early
        // return above.
        options.FormatMap.Add(sourcePosition, Position);
    }

    /// <summary>
    /// For a formula cell this returns the entry's Origin rather than the entry itself.
    /// </summary>
    internal object GetValue2()
    {
        if (HasFormula())
        {
            return ((ResourceEntry)Value).Origin;
        }
        return Value;
    }

    /// <summary>
    /// A null Value casts to null; any value that is not an Anchor throws InvalidCastException.
    /// </summary>
    internal Anchor GetShared()
    {
        return (Anchor)Value;
    }

    /// <summary>
    /// Converts the stored value, or a formula's Origin, to a common form: ints become doubles,
    /// doubles are rounded, dates become serial numbers, error text becomes an ErrorValue and an
    /// AnchorTag yields its label.
    /// </summary>
    internal object Resolve()
    {
        object value;
        double number;
        bool isError;
        ErrorValue error;
        TypeCode typeCode;
        if (Value == null)
        {
            return null;
        }
        value = Value;
        if (value is ResourceEntry)
        {
            value = ((ResourceEntry)value).Origin;
            if (value == null)
            {
                return null;
            }
        }
        // Int32 is handled before the switch; other integer types such as Int64 fall through and
        // are returned unchanged.
        typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Int32)
        {
            return (double)(int)value;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                // Rounding to 14 decimal places removes binary noise, so 0.1 + 0.2 stored as
                // 0.30000000000000004 comes back as 0.3.
                if (double.TryParse(value.ToString(), out number))
                {
                    return Math.Round(number, 14);
                }
                return value;
            case TypeCode.DateTime:
                // The serial number depends on the workbook's 1904 date setting.
                return DateConverter.ToSerial((DateTime)value, Workbook.Workbook.GetSettings().GetDateSettings().Is1904());
            case TypeCode.String:
                isError = false;
                // Text that matches an error is returned as the ErrorValue; any other string is
                // returned as is.
                error = ErrorConverter.FromText((string)value, out isError);
                if (isError)
                {
                    return error;
                }
                return value;
        }
        if (value is AnchorTag)
        {
            return ((AnchorTag)value).Label;
        }
        return value;
    }

    internal byte Weight()
    {
        return Formula.Code;
    }

    /// <summary>
    /// Writes are dropped when the cell has no formula.
    /// </summary>
    internal void Weight(byte value)
    {
        if (HasFormula())
        {
            Formula.Code = value;
        }
    }

    internal bool Enabled
    {
        get
        {
            return Formula.IsResolved;
        }
        set
        {
            Formula.IsResolved = value;
        }
    }

    /// <summary>
    /// The setter ignores writes when the cell has no formula.
    /// </summary>
    internal byte Rank
    {
        get
        {
            return Formula.Flags;
        }
        set
        {
            if (HasFormula())
            {
                Formula.Flags = value;
            }
        }
    }

    internal void AssignPayload(ResourceEntry entry)
    {
        Value = entry;
    }

    internal void SetContent(object content)
    {
        Value = content;
    }

    /// <summary>
    /// A formula cell keeps its entry and only its Origin is replaced; any other cell has Value
    /// overwritten, including when Value is null.
    /// </summary>
    internal void AssignValue(object value)
    {
        if (Value == null)
        {
            Value = value;
            return;
        }
        if (Value is ResourceEntry)
        {
            ((ResourceEntry)Value).Origin = value;
            return;
        }
        Value = value;
    }

    /// <summary>
    /// Stores a new result in the formula entry and returns true when the stored value did not
    /// change; Value must already be a ResourceEntry.
    /// </summary>
    private bool TryAssignValue(object value)
    {
        object previous;
        ResourceEntry entry;
        bool unchanged;
        object[][] rows;
        entry = (ResourceEntry)Value;
        unchanged = false;
        // Null counts as zero: a null Origin becomes 0d and a double within 1e-05 of zero is kept,
        // both reporting no change, while any other Origin is cleared and reported as changed.
        if (value == null)
        {
            if (entry.Origin == null)
            {
                entry.Origin = 0d;
                return true;
            }
            if (entry.Origin is double && Math.Abs((double)entry.Origin) < 1e-05)
            {
                return true;
            }
            entry.Origin = value;
            return false;
        }
        // Error values are stored in the form returned by ErrorConverter.ToValue.
        if (value is ErrorValue)
        {
            value = ErrorConverter.ToValue((ErrorValue)value);
        }
        else if (value is Array)
        {
            // When IsFormula is true an array result fills the range and reports a change;
            // otherwise the array must be a jagged object[][] and only rows[0][0] is kept.
            if (IsFormula())
            {
                FormulaCodec.FillArrayRange(value, this);
                return false;
            }
            rows = (object[][])value;
            value = rows[0][0];
        }
        previous = value;
        // Equals on boxed values also compares type, so a stored 5.0 and a new int 5 count as a
        // change.
        if (previous.Equals(entry.Origin))
        {
            unchanged = true;
        }
        entry.Origin = previous;
        return unchanged;
    }
}
