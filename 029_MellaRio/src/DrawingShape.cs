/// <summary>
/// Represents a shape anchored by top and left indexes on a worksheet, optionally linked to a cell
/// range reference parsed from a name string. Setting Name builds and validates that reference
/// against the workbook's owner sheet, and GetChildren returns the cells it covers. The export
/// methods turn the anchor into pixel sizes through the sheet context and pass them to
/// ImageExporter2. TryMoveRows and TryMoveColumns shift the anchor and the reference together, and
/// CopyFrom clones another shape into this one.
/// </summary>
internal class DrawingShape
{
    private RangeCollection3 owner;
    private CellRangeReference reference;
    private int top;
    private short left;

    internal DrawingShape(RangeCollection3 owner)
    {
        this.owner = owner;
    }

    internal CellRangeReference GetRecord()
    {
        return this.reference;
    }

    internal CellDescriptor[] GetChildren()
    {
        // Returns null rather than an empty array when no reference has been set, so callers must
        // check for null.
        if (this.reference != null)
        {
            return this.reference.GetCells();
        }

        return null;
    }

    internal void SetLeft(int value)
    {
        // left is a short, so values outside -32768 to 32767 wrap on the cast.
        this.left = (short)value;
    }

    internal void SetTop(int value)
    {
        this.top = value;
    }

    public string Name
    {
        get
        {
            if (this.reference == null)
            {
                return null;
            }
            else
            {
                return EnumTextConverter2.StripFormulaPrefix(reference.FormulaText);
            }
        }
        set
        {
            Worksheet2 sheet;
            sheet = owner.Owner.Workbook().GetOwner();
            // The field is replaced before validation, so if a check below throws, it still holds
            // the rejected reference.
            reference = new CellRangeReference(sheet);
            reference.ParseReference(value);
            reference.ApplyFormula();

            // A range wider than one column must stay within one row and have matching row-range
            // and column-range flags, and a single-column range must have isSingleCell equal to
            // isCopy; columns 2 to 4 across rows 1 to 3 fails the first check.
            if (reference.firstColumn != reference.lastColumn)
            {
                if (reference.firstRow != reference.lastRow)
                {
                    throw new CriteriaException(StatusCode.InvalidArgument,
                                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                }

                if (reference.isRowRange != reference.isColumnRange)
                {
                    throw new CriteriaException(StatusCode.InvalidArgument,
                                                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                }
            }
            else if (reference.isSingleCell != reference.isCopy)
            {
                throw new CriteriaException(StatusCode.InvalidArgument,
                                            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            }
        }
    }

    public int Top
    {
        get
        {
            return this.top;
        }
    }

    public int Left
    {
        get
        {
            return this.left;
        }
    }

    public System.Drawing.Bitmap RenderBitmap(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings)
    {
        Worksheet2     sheet;
        int            columnPixels;
        int            rowPixels;

        // A null settings is replaced with defaults because the exporter reads
        // settings.ImageFormat without a null check.
        if (settings == null)
        {
            settings = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }

        sheet = owner.Owner.Workbook().GetOwner();
        // Width comes from the column lookup on left and height from the pixel lookup on top;
        // SaveToFile and SaveToStream compute them the same way.
        columnPixels = sheet.Context().GetColumnWidth2(left);
        rowPixels = sheet.Context().GetWidthInPixels(top);
        return ImageExporter2.CreateBitmap(settings, this.owner.Owner, this, columnPixels, rowPixels);
    }

    public void SaveToFile(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings)
    {
        Worksheet2     sheet;
        int            columnPixels;
        int            rowPixels;

        if (settings == null)
        {
            settings = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }

        sheet = owner.Owner.Workbook().GetOwner();
        columnPixels = sheet.Context().GetColumnWidth2(left);
        rowPixels = sheet.Context().GetWidthInPixels(top);

        ImageExporter2.SaveImageFile(fileName, settings, owner.Owner, this, columnPixels, rowPixels);
    }

    public void SaveToStream(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings)
    {
        Worksheet2     sheet;
        int            columnPixels;
        int            rowPixels;

        if (settings == null)
        {
            settings = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }

        sheet = owner.Owner.Workbook().GetOwner();
        columnPixels = sheet.Context().GetColumnWidth2(left);
        rowPixels = sheet.Context().GetWidthInPixels(top);

        ImageExporter2.SaveImageToStream(stream, settings, owner.Owner, this, columnPixels, rowPixels);
    }

    internal bool IsWithin(RangeBounds bounds)
    {
        // All four comparisons are inclusive, with top tested against the X bounds and left
        // against the Y bounds.
        return (this.top >= bounds.FirstX && this.top <= bounds.LastX && this.left >= bounds.FirstY && this.left <= bounds.LastY);
    }

    internal bool TryMoveRows(Allocator allocator, int index, int count, bool moveShape)
    {
        int oldTop;
        int newTop;

        // A negative count with top in [index, index - count) means the anchor lies in the removed
        // span, so true is returned with nothing changed; for index 5 and count -3 that covers
        // tops 5, 6 and 7.
        if (count < 0 && this.top >= index && this.top < index - count)
        {
            return true;
        }

        oldTop = this.top;

        if (moveShape && this.top >= index)
        {
            this.top += count;
        }

        newTop = this.top;

        // A reference to another sheet is left unchanged, though the anchor may already have moved
        // above.
        if (!this.reference.sheetName.Equals(allocator.Document().SheetName))
        {
            return false;
        }

        // True when the whole referenced row span lies in the removed block; with a positive count
        // index - count is below index, so this cannot hold while firstRow <= lastRow.
        if (this.reference.firstRow >= index && this.reference.lastRow < index - count)
        {
            return true;
        }

        this.reference.firstRow += count;
        this.reference.lastRow += count;

        if (this.reference.formulaTokens != null)
        {
            SerializerDispatch.WriteHeader(allocator.Document(), moveShape, index, count, oldTop, newTop, -1, -1,
                                           this.reference.formulaTokens);
        }

        return false;
    }

    internal bool TryMoveColumns(Allocator allocator, int index, int count, bool moveShape)
    {
        int oldLeft;
        int newLeft;

        if (count < 0 && left >= index && left < index - count)
        {
            return true;
        }

        oldLeft = left;

        if (moveShape && left >= index)
        {
            // Mirrors TryMoveRows for columns; count is cast to short before adding, so left keeps
            // the short range.
            this.left += (short)count;
        }

        newLeft = left;

        if (!reference.sheetName.Equals(allocator.Document().SheetName))
        {
            return false;
        }

        if (reference.firstColumn >= index && reference.lastColumn < index - count)
        {
            return true;
        }

        reference.firstColumn += count;
        reference.lastColumn += count;

        if (reference.formulaTokens != null)
        {
            SerializerDispatch.WriteBody(allocator.Document(), moveShape, index, count, oldLeft, newLeft, -1, -1,
                                         reference.formulaTokens);
        }

        return false;
    }

    internal void CopyFrom(DrawingShape source,
                           PropertyBag options)
    {
        this.left = source.left;
        this.top = source.top;

        if (source.reference != null)
        {
            this.reference = new CellRangeReference(owner.Context);

            // A detached copy converts the source token bytes from the source's metadata to this
            // owner's; otherwise the name is re-parsed through the Name setter, which replaces the
            // reference created above and reruns its validation against this shape's sheet.
            if (options.IsDetached)
            {
                this.reference.formulaTokens = CellFormulaCodec.ConvertBytesBetweenVersions(source.owner.Metadata,
                                               this.owner.Metadata, source.reference.formulaTokens, -1, 0, 0);
            }
            else
            {
                this.Name = source.Name;
            }
        }
    }
}
