/*
 * Serializes one drawing object into XML beneath the document's root element. WriteDrawing builds
 * a parent element and fills it, in a fixed order, with a name attribute, a fill colour, an anchor
 * value and, when borders are visible, border colour and width. It then hands the parent to
 * WriteChartObject for a child element that depends on the shape kind, and finishes with fixed
 * children, a style string and a subtree holding the text runs, span and width. The helper methods
 * turn shape properties into encoded names or colour strings, returning null where nothing should
 * be written. All of them share the writer's fields apks, XmlPrefix, attributeName and
 * xmlDocument, and WriteChartObject also reads cellWriter.ImageRelations.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter6
{
    /// <summary>
    /// The cast of options.Body throws InvalidCastException when the body is not a DrawingObject.
    /// Every element is appended in call order, so moving a step changes where it appears in the
    /// output.
    /// </summary>
    private void WriteDrawing(CellEntry2 options)
    {
        var shape = (DrawingObject)options.Body;
        var parent = this.AppendQualifiedElement(xmlDocument.DocumentElement, "workbookPr", RecordTableEnumerator.b("", 6), apks);
        // The name can be null, so the attribute is added only when a name was found.
        var value = this.GetEncodedElementName(shape);

        if (value != null)
            this.AddAttribute(parent, "codeName", value);

        // Both colour strings are computed up front, but lineColor is used only inside the
        // border-visible block below, because FormatLabel returns null otherwise.
        var fillColor = this.GetFillColor(shape);
        var lineColor = this.FormatLabel(shape);
        this.AddAttribute(parent, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        this.AddAttribute(parent, RecordTableEnumerator.b("", 6), this.BuildShapeAnchor(shape));
        this.AddAttribute(parent, RecordTableEnumerator.b("", 6), fillColor);

        // Border colour and width are written only for visible borders. The width is the LineWidth
        // value concatenated with a fixed suffix string.
        if (shape.Borders().Visible())
        {
            this.AddAttribute(parent, "date1904", lineColor);
            this.AddAttribute(parent, "branchId", shape.Borders().LineWidth() + RecordTableEnumerator.b("", 6));
        }

        this.AddQualifiedAttribute(parent, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), attributeName, RecordTableEnumerator.b("", 6));
        // The kind-specific child goes after the qualified attribute above and before the optional
        // border element below.
        this.WriteChartObject(parent, shape);

        // Visibility is checked a second time so the border sub-element follows the chart-object
        // child rather than the border attributes.
        if (shape.Borders().Visible())
        {
            var props = this.AppendQualifiedElement(parent, "workbookView", RecordTableEnumerator.b("", 6), apks);
            this.AddAttribute(props, "tabRatio", EnumTextConverter2.ToFormatName(shape.Borders().FillMode()));
            this.AddAttribute(props, "showHorizontalScroll", EnumTextConverter2.ToCode(shape.Borders().LineStyle()));
        }

        var child1 = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), apks);
        this.AddAttribute(child1, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        this.AddAttribute(child1, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        this.AddAttribute(child1, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        this.AddAttribute(child1, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), apks);
        this.AddQualifiedAttribute(parent, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), attributeName, RecordTableEnumerator.b("", 6));

        var child2 = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), apks);
        // The style starts from a fixed string and gains a suffix only when the text frame's
        // FlagOne is set.
        string style = RecordTableEnumerator.b("", 6);
        if (shape.TextFrame().FlagOne())
            style += RecordTableEnumerator.b("", 6);
        this.AddAttribute(child2, RecordTableEnumerator.b("", 6), style);
        var child3 = this.AppendChildElement(child2, RecordTableEnumerator.b("", 6));
        this.AddAttribute(child3, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));

        // This subtree uses XmlPrefix instead of apks. Its three children hold, in order, the text
        // runs, options.Span and options.Width, with the numbers written as invariant-culture
        // strings.
        var child4 = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), XmlPrefix);
        this.AddAttribute(child4, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        var child5 = this.AppendQualifiedElement(child4, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), XmlPrefix);
        XmlHelper2.SetInnerText(child5, this.BuildTextRuns(shape));
        var child6 = this.AppendQualifiedElement(child4, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), XmlPrefix);
        XmlHelper2.SetInnerText(child6, EnumTextConverter2.ToInvariantString(options.Span));
        var child7 = this.AppendQualifiedElement(child4, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), XmlPrefix);
        XmlHelper2.SetInnerText(child7, EnumTextConverter2.ToInvariantString(options.Width));
    }

    /// <summary>
    /// The name is chosen by precedence. Offset.Name is taken first, a non-empty context value
    /// replaces it, and Key() is a fallback only for non-picture shapes that are still unnamed.
    /// XmlConvert.EncodeName escapes characters that are invalid in names, for example "My Shape"
    /// becomes "My_x0020_Shape". A null value stays null.
    /// </summary>
    private string GetEncodedElementName(DrawingObject record)
    {
        string value = null;

        if (record.Offset != null)
            value = record.Offset.Name;

        var text = record.get_Context().aubf().axqi(50048);

        if (text != null && text != "")
            value = text;

        if (record.Mode() != ShapeKind.Picture && value == null)
            value = record.Key();

        return XmlConvert.EncodeName(value);
    }

    /// <summary>
    /// Returns null for hidden borders. Otherwise it returns a fixed prefix followed by the RGB hex
    /// of the border's FillColor.
    /// </summary>
    private string FormatLabel(DrawingObject record)
    {
        if (!record.Borders().Visible())
            return null;

        return RecordTableEnumerator.b("", 9) + EnumTextConverter2.ColorToRgbHex(record.Borders().FillColor());
    }

    /// <summary>
    /// Label and Button shapes get null and no fill value. A solid fill yields the prefix plus the
    /// foreground colour's hex, or the prefix alone when that colour is empty. Every other case
    /// returns the prefix alone.
    /// </summary>
    private string GetFillColor(DrawingObject record)
    {
        ShapeKind rstType = record.Mode();
        Color excelColor;

        if (rstType == ShapeKind.Label || rstType == ShapeKind.Button)
            return null;

        if (record.Drawing().aygw() == FillKind.Solid)
        {
            excelColor = record.Drawing().GetFontHandler().ForegroundColor();

            if (excelColor.IsEmpty)
                return RecordTableEnumerator.b("", 15);
            return RecordTableEnumerator.b("", 15) + EnumTextConverter2.ColorToRgbHex(excelColor);
        }

        if (rstType == ShapeKind.Comment)
            return RecordTableEnumerator.b("", 15);

        return RecordTableEnumerator.b("", 15);
    }

    /// <summary>
    /// Returns null when the shape has no Offset. Otherwise it returns the encoded SheetTitle.
    /// </summary>
    private string GetEncodedTargetName(DrawingObject worksheet)
    {
        if (worksheet.Offset == null)
            return null;
        return XmlConvert.EncodeName(worksheet.Offset.SheetTitle);
    }

    /// <summary>
    /// Chooses the child element from the shape kind. The image id from ImageRelations decides
    /// whether the qualified id attribute and its companion attribute are written.
    /// </summary>
    private void WriteChartObject(XmlElement parent, DrawingObject record)
    {
        XmlElement child1 = null;
        var name = this.cellWriter.ImageRelations.FindImageId(record);

        switch (record.Mode())
        {
            case ShapeKind.Picture:
                child1 = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), apks);
                if (name != null)
                    this.AddQualifiedAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), attributeName, name);
                this.AddAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
                if (name != null)
                    this.AddAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
                break;
            case ShapeKind.TextBox:
                child1 = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), apks);
                if (name != null)
                    this.AddQualifiedAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), attributeName, name);
                // Opacity is written only when it differs from 1. For example, 0.5 is written as
                // "0.5" through the invariant converter.
                if (record.Fill().Opacity() != 1)
                    this.AddAttribute(child1, RecordTableEnumerator.b("", 13), EnumTextConverter2.ToInvariantString(record.Fill().Opacity()));
                this.AddAttribute(child1, RecordTableEnumerator.b("", 13), this.GetFillColor(record));
                if (name != null)
                    this.AddAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
                break;
            // Comments get fixed attributes only and ignore any image id.
            case ShapeKind.Comment:
                child1 = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), apks);
                this.AddAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
                this.AddQualifiedAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), attributeName, RecordTableEnumerator.b("", 13));
                break;
            default:
                // Other kinds write nothing when there is neither an image id nor a non-default
                // opacity, so no empty child element is produced.
                if (name == null && record.Fill().Opacity() == 1)
                    return;
                child1 = this.AppendQualifiedElement(parent, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), apks);
                if (name != null)
                    this.AddQualifiedAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), attributeName, name);
                if (record.Fill().Opacity() != 1)
                    this.AddAttribute(child1, RecordTableEnumerator.b("", 13), EnumTextConverter2.ToInvariantString(record.Fill().Opacity()));
                if (name != null)
                    this.AddAttribute(child1, RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
                break;
        }
    }
}
