/*
 * Writes one drawing object into the XML document held by apkp: a shape element with attributes,
 * optional stroke and fill children, a lock element, an anchor node and a client-data block.
 * WriteShape runs these steps in order. WriteShapeAttributes fills the shape element, and
 * WriteClientData appends the client-data children, choosing them by the ShapeKind from
 * shape.Mode(). WriteClientData hands kind-specific parts to helpers such as WriteCheckedState and
 * WriteScrollBarData. The RangeSegmenter returned by WriteNode feeds WriteClientData, so the node
 * must be written before the client data.
 */
using System.Xml;

internal partial class SheetXmlWriter6
{
    private void WriteShape(DrawingObject shape)
    {
        // The kind is read once here and decides which optional children and attributes are
        // emitted below.
        ShapeKind kind = shape.Mode();
        XmlElement shapeElement = AppendQualifiedElement(apkp.DocumentElement, "", "", apks);
        WriteShapeAttributes(shapeElement, shape);
        WriteChartObject(shapeElement, shape);

        // The stroke child exists only for visible borders; its two attributes are the border fill
        // mode and line style, turned into text by EnumTextConverter2.
        if (shape.Borders().Visible())
        {
            XmlElement strokeElement = AppendQualifiedElement(shapeElement, "", "", apks);
            AddAttribute(strokeElement, "", EnumTextConverter2.ToFormatName(shape.Borders().FillMode()));
            AddAttribute(strokeElement, "", EnumTextConverter2.ToCode(shape.Borders().LineStyle()));
        }

        // Only option buttons and check boxes get this fill child, and its three attributes are
        // fixed.
        if (kind == ShapeKind.OptionButton || kind == ShapeKind.CheckBox)
        {
            XmlElement fillElement = AppendQualifiedElement(shapeElement, "", "", apks);
            AddAttribute(fillElement, "", "");
            AddAttribute(fillElement, "", "");
            AddAttribute(fillElement, "", "");
        }

        // Every shape gets a lock element in namespace apkt; the extra attribute below is added
        // only for buttons, combo boxes, list boxes, scroll bars and spinners.
        XmlElement lockElement = AppendQualifiedElement(shapeElement, "", "", apkt);
        AddQualifiedAttribute(lockElement, "", "", apks, "");
        AddAttribute(lockElement, "", "");
        if (kind == ShapeKind.Button || kind == ShapeKind.ComboBox || kind == ShapeKind.ListBox
            || kind == ShapeKind.ScrollBar || kind == ShapeKind.Spinner)
        {
            AddAttribute(lockElement, "", "");
        }

        // The anchor returned by WriteNode is passed on to WriteClientData, which uses it for the
        // typed value of non-label shapes.
        RangeSegmenter anchor = WriteNode(shapeElement, shape);
        WriteClientData(shapeElement, shape, anchor);
    }

    private void WriteShapeAttributes(XmlElement element, DrawingObject shape)
    {
        ShapeKind kind = shape.Mode();

        // The element-name and target-name attributes are skipped when their helpers return null.
        string elementName = GetEncodedElementName(shape);
        if (elementName != null)
        {
            AddAttribute(element, "", elementName);
        }

        string targetName = GetEncodedTargetName(shape);
        if (targetName != null)
        {
            AddQualifiedAttribute(element, "", "", apkt, targetName);
        }

        AddAttribute(element, "", "");

        // The address attribute is written only when GetImageData returns a hyperlink.
        Hyperlink link = shape.GetImageData();
        if (link != null)
        {
            AddAttribute(element, "", link.Address());
        }

        AddAttribute(element, "", BuildShapeAnchor(shape));

        // Buttons get a qualified attribute in place of the filled flag, and list boxes and scroll
        // bars get neither; other kinds choose the flag by whether a visible fill exists.
        if (kind == ShapeKind.Button)
        {
            AddQualifiedAttribute(element, "", "", apkt, "");
        }
        else if (kind != ShapeKind.ListBox && kind != ShapeKind.ScrollBar)
        {
            string filled;
            if (shape.Fill() != null && shape.Fill().IsVisible())
            {
                filled = "";
            }
            else
            {
                filled = "";
            }
            AddAttribute(element, "", filled);
        }

        // List boxes and scroll bars also get no fill colour.
        if (kind != ShapeKind.ListBox && kind != ShapeKind.ScrollBar)
        {
            AddAttribute(element, "", GetFillColor(shape));
        }

        // The stroked value starts at its default and is replaced only when borders are hidden.
        string stroked = "";
        if (!shape.Borders().Visible())
        {
            stroked = "";
        }
        AddAttribute(element, "", stroked);

        // The label and line width are added only for visible borders; the width is joined to a
        // fixed suffix by string.Concat.
        if (shape.Borders().Visible())
        {
            AddAttribute(element, "", FormatLabel(shape));
            AddAttribute(element, "", string.Concat(shape.Borders().LineWidth(), ""));
        }

        // Grouped shapes get one extra qualified attribute.
        if (shape.IsGrouped)
        {
            AddQualifiedAttribute(element, "", "", apkt, "");
        }
    }

    private void WriteClientData(XmlElement parent, DrawingObject shape, RangeSegmenter anchor)
    {
        ShapeKind kind = shape.Mode();
        XmlElement clientData = AppendQualifiedElement(parent, "", "", apku);
        string valueTypeName = GetValueTypeName(shape);
        AddAttribute(clientData, "", valueTypeName);

        // FreeFloating shapes get both of the next two elements, Move shapes only the second, and
        // other scale modes neither.
        if (shape.State() == ScaleMode.FreeFloating)
        {
            AppendQualifiedElement(clientData, "", "", apku);
        }
        if (shape.State() == ScaleMode.FreeFloating || shape.State() == ScaleMode.Move)
        {
            AppendQualifiedElement(clientData, "", "", apku);
        }

        // The text element is always written, with content built by BuildTextRuns.
        XmlElement textElement = AppendQualifiedElement(clientData, "", "", apku);
        XmlHelper2.SetInnerText(textElement, BuildTextRuns(shape));

        if (!shape.Enabled())
        {
            XmlElement disabledElement = AppendQualifiedElement(clientData, "", "", apku);
            XmlHelper2.SetInnerText(disabledElement, "");
        }

        if (!shape.Active())
        {
            XmlElement inactiveElement = AppendQualifiedElement(clientData, "", "", apku);
            XmlHelper2.SetInnerText(inactiveElement, "");
        }

        // Spinners and scroll bars skip both flags; list boxes and labels get the first flag but
        // not the second.
        if (kind != ShapeKind.Spinner && kind != ShapeKind.ScrollBar)
        {
            XmlElement autoFillElement = AppendQualifiedElement(clientData, "", "", apku);
            XmlHelper2.SetInnerText(autoFillElement, "");

            if (kind != ShapeKind.ListBox && kind != ShapeKind.Label)
            {
                XmlElement autoLineElement = AppendQualifiedElement(clientData, "", "", apku);
                XmlHelper2.SetInnerText(autoLineElement, "");
            }
        }

        if (shape.Caption() != null)
        {
            XmlElement captionElement = AppendQualifiedElement(clientData, "", "", apku);
            XmlHelper2.SetInnerText(captionElement, shape.Caption());
        }

        // Labels get no typed value from the anchor.
        if (kind != ShapeKind.Label)
        {
            WriteTypedValue(clientData, anchor);
        }

        if (kind == ShapeKind.OptionButton)
        {
            WriteViewState(clientData, shape);
        }

        // The presence check uses GetImageData2, but the text written is GetFormulaText; buttons
        // and labels use a different element name.
        if (shape.GetImageData2() != null)
        {
            string linkElementName = "";
            if (kind == ShapeKind.Button || kind == ShapeKind.Label)
            {
                linkElementName = "";
            }
            XmlElement linkElement = AppendQualifiedElement(clientData, "", linkElementName, apku);
            XmlHelper2.SetInnerText(linkElement, shape.GetFormulaText());
        }

        // WriteRecordByKind runs for every kind, then at most one branch of the chain below adds
        // data for its kind.
        WriteRecordByKind(clientData, shape);

        if (kind == ShapeKind.ComboBox)
        {
            WriteStringList(clientData, shape);
        }
        else if (kind == ShapeKind.Spinner)
        {
            WriteMargins2(clientData, shape);
        }
        else if (kind == ShapeKind.ListBox)
        {
            WriteColumnInfo(clientData, shape);
        }
        else if (kind == ShapeKind.CheckBox)
        {
            WriteCheckedState(clientData, shape);
        }
        else if (kind == ShapeKind.ScrollBar)
        {
            WriteScrollBarData(clientData, shape);
        }
    }

    private void WriteCheckedState(XmlElement element, DrawingObject shape)
    {
        // The cast assumes a check-box shape is a DataItem and throws InvalidCastException
        // otherwise; the checked element appears only when IsDirty is true.
        DataItem item = (DataItem)shape;
        if (item.IsDirty())
        {
            XmlElement checkedElement = AppendQualifiedElement(element, "", "", apku);
            XmlHelper2.SetInnerText(checkedElement, "");
        }
    }

    private void WriteScrollBarData(XmlElement element, DrawingObject shape)
    {
        // The cast assumes a scroll-bar shape is a ScrollBarState; the five numbers follow in
        // fixed order: value, minimum, maximum, small change and large change.
        ScrollBarState scrollBar = (ScrollBarState)shape;

        XmlElement node = AppendQualifiedElement(element, "", "", apku);
        XmlHelper2.SetInnerText(node, EnumTextConverter2.ToInvariantString(scrollBar.Value()));

        node = AppendQualifiedElement(element, "", "", apku);
        XmlHelper2.SetInnerText(node, EnumTextConverter2.ToInvariantString(scrollBar.Minimum()));

        node = AppendQualifiedElement(element, "", "", apku);
        XmlHelper2.SetInnerText(node, EnumTextConverter2.ToInvariantString(scrollBar.Maximum()));

        node = AppendQualifiedElement(element, "", "", apku);
        XmlHelper2.SetInnerText(node, EnumTextConverter2.ToInvariantString(scrollBar.SmallChange()));

        node = AppendQualifiedElement(element, "", "", apku);
        XmlHelper2.SetInnerText(node, EnumTextConverter2.ToInvariantString(scrollBar.LargeChange()));

        // For read-only scroll bars this element is appended with no text.
        if (scrollBar.IsReadOnly())
        {
            node = AppendQualifiedElement(element, "", "", apku);
        }

        // The last element always holds 15, whatever the scroll bar's state.
        node = AppendQualifiedElement(element, "", "", apku);
        XmlHelper2.SetInnerText(node, EnumTextConverter2.ToInvariantString(15));
    }
}
