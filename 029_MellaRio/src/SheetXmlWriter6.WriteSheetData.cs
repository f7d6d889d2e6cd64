/*
 * Writes one drawing-shape record as XML under the document's root element. WriteSheetData builds
 * a shape element with its attributes, a fill child, an optional stroke child and an optional text
 * box child. It then adds a client-data element whose children carry move/size flags, an anchor
 * and captions. For grouped shapes, the position is recomputed from the owning cell's pixel
 * metrics: BuildTextRuns turns it into column/row and offset pairs, and BuildShapeAnchor turns it
 * into a position, size and index string. ResolveIndex shares the apld counter across calls, so
 * each shape written uses up or reserves an index in output order.
 */
using System;
using System.Xml;
using StringTable = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class SheetXmlWriter6
{
    /// <summary>
    /// Appends one shape element per record directly under the document element. The order of the
    /// AddAttribute and AppendQualifiedElement calls fixes the order of attributes and children in
    /// the output. BuildShapeAnchor is called once here, so each record draws one index from apld.
    /// </summary>
    private void WriteSheetData(SourceRecord record)
    {
        int stringKey = 1;
        DrawingObject shape = record.Source;
        XmlElement shapeElement = this.AppendQualifiedElement(xmlDocument.DocumentElement, StringTable.b("", stringKey), StringTable.b("", stringKey), apks);
        string elementName = GetEncodedElementName(shape);
        if (elementName != null)
            this.AddAttribute(shapeElement, StringTable.b("", stringKey), elementName);

        // A target name takes priority. With neither name, an address-based value is written. With
        // only an element name, the address is also written, but only when the trailing integers
        // of the name and the address differ, e.g. a name ending in 5 for an address ending in 7.
        string targetName = GetEncodedTargetName(shape);
        if (targetName != null)
            this.AddQualifiedAttribute(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, targetName);
        else if (elementName == null)
            this.AddAttribute(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey) + record.Address);
        else if (EnumTextConverter2.ParseTrailingInteger(elementName) != EnumTextConverter2.ParseTrailingInteger(record.Address))
            this.AddQualifiedAttribute(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, StringTable.b("", stringKey) + record.Address);

        this.AddAttribute(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey));
        // Both null and empty expressions leave this attribute out.
        string expression = shape.Expression();
        if (expression != null && expression != "")
            this.AddAttribute(shapeElement, StringTable.b("", stringKey), expression);

        Hyperlink hyperlink = shape.GetImageData();
        if (hyperlink != null)
            this.AddAttribute(shapeElement, StringTable.b("", stringKey), hyperlink.Address());

        this.AddAttribute(shapeElement, StringTable.b("", stringKey), this.BuildShapeAnchor(shape));
        this.AddAttribute(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey));
        this.AddAttribute(shapeElement, StringTable.b("", stringKey), GetFillColor(shape));
        // Border attributes are written only for visible borders. Line width also needs the
        // LineWidth flag on Offset.Options, and a null Offset or Options skips it rather than
        // throwing.
        if (shape.Borders().Visible())
        {
            this.AddAttribute(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey));
            this.AddAttribute(shapeElement, StringTable.b("", stringKey), FormatLabel(shape));
            if (shape.Offset != null && shape.Offset.Options != null && shape.Offset.Options.HasFlag(CellFlags.LineWidth))
                this.AddAttribute(shapeElement, StringTable.b("", stringKey), string.Concat(shape.Borders().LineWidth(), StringTable.b("", stringKey)));
        }

        this.AddQualifiedAttribute(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, StringTable.b("", stringKey));
        XmlElement fillElement = this.AppendQualifiedElement(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey), apks);
        this.AddAttribute(fillElement, StringTable.b("", stringKey), StringTable.b("", stringKey));
        // The stroke child repeats the same visibility test, so it appears exactly when the border
        // attributes above were written.
        if (shape.Borders().Visible())
        {
            XmlElement strokeElement = this.AppendQualifiedElement(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey), apks);
            this.AddAttribute(strokeElement, StringTable.b("", stringKey), EnumTextConverter2.ToFormatName(shape.Borders().FillMode()));
            this.AddAttribute(strokeElement, StringTable.b("", stringKey), EnumTextConverter2.ToCode(shape.Borders().LineStyle()));
        }

        // The text box child exists only for records that have a caption.
        if (record.Caption != null)
        {
            XmlElement textElement = this.AppendQualifiedElement(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey), apks);
            this.AddQualifiedAttribute(textElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, record.Caption);
            this.AddQualifiedAttribute(textElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, "");

            // Each nonzero inset is scaled by 65536 and truncated toward zero, e.g. 0.25 becomes
            // 16384; insets that are exactly zero are left out.
            double crop = shape.Handle().Leading();
            if (crop != 0d)
                this.AddQualifiedAttribute(textElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, string.Concat((int)(crop * 65536d), StringTable.b("", stringKey)));
            crop = shape.Handle().Trailing();
            if (crop != 0d)
                this.AddQualifiedAttribute(textElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, string.Concat((int)(crop * 65536d), StringTable.b("", stringKey)));
            crop = shape.Handle().Bottom();
            if (crop != 0d)
                this.AddQualifiedAttribute(textElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, string.Concat((int)(crop * 65536d), StringTable.b("", stringKey)));
            crop = shape.Handle().Hanging();
            if (crop != 0d)
                this.AddQualifiedAttribute(textElement, StringTable.b("", stringKey), StringTable.b("", stringKey), attributeName, string.Concat((int)(crop * 65536d), StringTable.b("", stringKey)));
        }

        // Chart content is placed after the fill, stroke and text box children and before client
        // data, because it is appended before clientData.
        this.WriteChartObject(shapeElement, shape);
        XmlElement clientData = this.AppendQualifiedElement(shapeElement, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
        this.AddAttribute(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey));
        // MoveAndSize adds both flag children, Move adds only the second one, and any other state
        // adds neither.
        if (shape.State() == ScaleMode.MoveAndSize)
            this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
        if (shape.State() == ScaleMode.MoveAndSize || shape.State() == ScaleMode.Move)
            this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);

        XmlElement anchorElement = this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
        XmlHelper2.SetInnerText(anchorElement, BuildTextRuns(shape));
        if (shape.Caption() != null)
        {
            XmlElement captionElement = this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
            XmlHelper2.SetInnerText(captionElement, shape.Caption());
        }

        // This element is appended whether or not a second caption exists.
        XmlElement secondCaptionElement = this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
        XmlHelper2.SetInnerText(secondCaptionElement, shape.Caption2());
        // Without a record caption an empty element is appended; with one, the element gets a
        // fixed text from the table.
        if (record.Caption == null)
        {
            this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
        }
        else
        {
            XmlElement recordCaptionElement = this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
            XmlHelper2.SetInnerText(recordCaptionElement, StringTable.b("", stringKey));
        }
        this.AppendQualifiedElement(clientData, StringTable.b("", stringKey), StringTable.b("", stringKey), XmlPrefix);
    }

    /// <summary>
    /// Ungrouped shapes return their own summary. Grouped shapes recompute their anchor from the
    /// owning cell, reached through Tag, which must be a ShapeCollection resolving to a
    /// SheetContext or the casts throw.
    /// </summary>
    private string BuildTextRuns(DrawingObject shape)
    {
        int stringKey = 2;
        if (!shape.IsGrouped2())
            return shape.BuildSummary();

        SheetContext context = (SheetContext)((ShapeCollection)shape.Tag).tro();
        StyledCell cell = context.StyledCell;
        Allocator layout = shape.GetSheetLayout().jvi();
        // Shape coordinates are in 1/4000 units of the cell's pixel size and are rounded half up
        // by adding 0.5 before truncating. For example, 2000 with 100 cell pixels gives 50, and
        // 1000 with 66 gives 16.5 + 0.5 = 17.
        int left = (int)(cell.ResolveWidth() + shape.GetStoredWidth() * cell.GetWidthPixels() / 4000d + 0.5);
        int top = (int)(cell.GetFrozenExtent() + shape.GetOffsetWidth() * cell.GetHeightPixels() / 4000d + 0.5);
        int width = (int)(shape.GetAvailableWidth() * cell.GetWidthPixels() / 4000d + 0.5);
        int height = (int)(shape.GetAvailableHeight() * cell.GetHeightPixels() / 4000d + 0.5);
        // The value -1 means "not found yet". If a scan ends before reaching an edge, that column
        // or row stays -1, and only its offset is clamped to 0 below.
        int leftColumn = -1;
        int leftOffset = -1;
        int topRow = -1;
        int topOffset = -1;
        int rightColumn = -1;
        int rightOffset = -1;
        int bottomRow = -1;
        int bottomOffset = -1;

        int total = 0;
        // Walks columns 0 through GetLeftEdge inclusive, keeping a running pixel total. The first
        // column whose total reaches an edge takes that edge, and the offset is measured from that
        // column's start. With 64-pixel columns and left 100, column 1 ends at 128, giving
        // leftColumn 1 and leftOffset 100 - 64 = 36.
        for (int column = 0; column <= cell.GetLeftEdge(); column++)
        {
            int columnWidth = layout.GetColumnWidthRounded(column);
            total += columnWidth;
            if (total >= left && leftColumn == -1)
            {
                leftColumn = column;
                leftOffset = left - (total - columnWidth);
            }
            if (total >= left + width && rightColumn == -1)
            {
                rightColumn = column;
                rightOffset = left + width - (total - columnWidth);
            }
        }

        total = 0;
        // Rows are scanned the same way, using heights from GetWidthInPixels and stopping at
        // cell.Extent.
        for (int row = 0; row <= cell.Extent(); row++)
        {
            int rowHeight = layout.GetWidthInPixels(row);
            total += rowHeight;
            if (total >= top && topRow == -1)
            {
                topRow = row;
                topOffset = top - (total - rowHeight);
            }
            if (total >= top + height && bottomRow == -1)
            {
                bottomRow = row;
                bottomOffset = top + height - (total - rowHeight);
            }
        }

        // Eight numbers alternate with table separators: left column and offset, top row and
        // offset, right column and offset, then bottom row and offset. Math.Max keeps every offset
        // at 0 or above.
        object[] parts = new object[15];
        parts[0] = leftColumn;
        parts[1] = StringTable.b("", stringKey);
        parts[2] = Math.Max(0, leftOffset);
        parts[3] = StringTable.b("", stringKey);
        parts[4] = topRow;
        parts[5] = StringTable.b("", stringKey);
        parts[6] = Math.Max(0, topOffset);
        parts[7] = StringTable.b("", stringKey);
        parts[8] = rightColumn;
        parts[9] = StringTable.b("", stringKey);
        parts[10] = Math.Max(0, rightOffset);
        parts[11] = StringTable.b("", stringKey);
        parts[12] = bottomRow;
        parts[13] = StringTable.b("", stringKey);
        parts[14] = Math.Max(0, bottomOffset);
        return string.Concat(parts);
    }

    /// <summary>
    /// Ungrouped shapes use their own position and size. Grouped shapes use the same cell-scaled
    /// rectangle as BuildTextRuns. Suffixes for comment visibility, hidden state and buttons are
    /// appended after the base string.
    /// </summary>
    private string BuildShapeAnchor(DrawingObject shape)
    {
        int stringKey = 6;
        string text = null;
        if (!shape.IsGrouped2())
        {
            // Each branch calls ResolveIndex once, so building an anchor always advances or
            // adjusts apld.
            object[] parts = new object[11];
            parts[0] = StringTable.b("", stringKey);
            parts[1] = shape.ResolveWidth();
            parts[2] = StringTable.b("", stringKey);
            parts[3] = shape.GetFrozenExtent();
            parts[4] = StringTable.b("", stringKey);
            parts[5] = EnumTextConverter2.ToInvariantString(shape.GetWidthPixels());
            parts[6] = StringTable.b("", stringKey);
            parts[7] = EnumTextConverter2.ToInvariantString(shape.GetHeightPixels());
            parts[8] = StringTable.b("", stringKey);
            parts[9] = this.ResolveIndex(shape);
            parts[10] = StringTable.b("", stringKey);
            text = string.Concat(parts);
        }
        else
        {
            SheetContext context = (SheetContext)((ShapeCollection)shape.Tag).tro();
            StyledCell cell = context.StyledCell;
            shape.GetSheetLayout().jvi();
            int left = (int)(cell.ResolveWidth() + shape.GetStoredWidth() * cell.GetWidthPixels() / 4000d + 0.5);
            int top = (int)(cell.GetFrozenExtent() + shape.GetOffsetWidth() * cell.GetHeightPixels() / 4000d + 0.5);
            int width = (int)(shape.GetAvailableWidth() * cell.GetWidthPixels() / 4000d + 0.5);
            int height = (int)(shape.GetAvailableHeight() * cell.GetHeightPixels() / 4000d + 0.5);
            object[] parts = new object[11];
            parts[0] = StringTable.b("", stringKey);
            parts[1] = left;
            parts[2] = StringTable.b("", stringKey);
            parts[3] = top;
            parts[4] = StringTable.b("", stringKey);
            parts[5] = EnumTextConverter2.ToInvariantString(width);
            parts[6] = StringTable.b("", stringKey);
            parts[7] = EnumTextConverter2.ToInvariantString(height);
            parts[8] = StringTable.b("", stringKey);
            parts[9] = this.ResolveIndex(shape);
            parts[10] = StringTable.b("", stringKey);
            text = string.Concat(parts);
        }

        // A comment picks its suffix from its target's IsVisible, and the cast to ShapeWrapper
        // throws for any other runtime type. The hidden check runs only for shapes that are not
        // comments.
        if (shape.Mode() == ShapeKind.Comment)
        {
            CellEntry2 target = ((ShapeWrapper)(object)shape).GetTarget();
            if (target.IsVisible)
                text += StringTable.b("", stringKey);
            else
                text += StringTable.b("", stringKey);
        }
        else if (shape.IsHidden())
        {
            text += StringTable.b("", stringKey);
        }

        // The button suffix does not depend on the checks above and can follow a hidden suffix.
        if (shape.Mode() == ShapeKind.Button)
            text += StringTable.b("", stringKey);
        return text;
    }

    /// <summary>
    /// An explicit start index is returned unchanged and pushes apld past it; otherwise the current
    /// apld is returned and then incremented. For example, apld 3 with StartIndex 7 returns 7 and
    /// leaves apld at 8, so the next shape without an index gets 8.
    /// </summary>
    private int ResolveIndex(DrawingObject shape)
    {
        if (shape.Offset == null || shape.Offset.StartIndex == -1)
            return apld++;
        if (apld <= shape.Offset.StartIndex)
            apld = shape.Offset.StartIndex + 1;
        return shape.Offset.StartIndex;
    }
}
