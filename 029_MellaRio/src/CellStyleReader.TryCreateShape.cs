/*
 * Builds a drawing object for a cell-anchored shape, then fills that shape's options from XML.
 * TryCreateShape picks a creation call from the layout's alignment, kind, mode and the reader's
 * isEmbedded flag. It stores the result in layout.Target and gives it a fresh SheetInfo.
 * ParseShapeElement must run it first, because every later parser reads and writes
 * layout.Target.Offset.Options. The element is then dispatched to ParseElementProperties, then
 * ParseAttributes, and from there to the body, sheet, style and format parsers, which write into
 * the same WorkbookOptions instance.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleReader
{
    /// <summary>
    /// Returns false only when the start column is out of range, in which case no shape is created
    /// and layout.Target is left as it was.
    /// </summary>
    private bool TryCreateShape(ShapeLayout2 layout)
    {
        DrawingObject shape;
        // TwoCell is the default scale mode; it is replaced only when the layout carries text to
        // parse.
        ScaleMode scaleMode = ScaleMode.TwoCell;
        if (layout.Text != null)
        {
            scaleMode = EnumTextConverter2.ParseLabel(layout.Text);
        }

        // Unknown alignment means a plain shape created from Mode(); any other alignment creates
        // an auto shape of that alignment.
        if (layout.Align() == CellErrorValue.Unknown)
        {
            if (layout.Kind == RecordTableEnumerator.b("", 19))
            {
                // Here no position is passed, and Target is assigned before ApplyLayout is called,
                // so placement comes from the layout object rather than from arguments.
                shape = shapes.CreateShape(layout.Mode());
                layout.Target = shape;
                layout.ApplyLayout();
            }
            else if (isEmbedded)
            {
                // Relative coordinates are scaled by 4000 and truncated; for example, a RelLeft of
                // 0.25 gives 1000 and 0.3337 gives 1334.
                shape = shapes.AddShape(layout.Mode(), scaleMode, (int)(layout.RelLeft * 4000d), (int)(layout.RelTop * 4000d), (int)(layout.RelRight * 4000d), (int)(layout.RelBottom * 4000d));
            }
            else if (layout.Mode() == ShapeKind.Chart)
            {
                shape = shapes.CreateShape(ShapeKind.Chart);
                layout.Target = shape;
                layout.ApplyLayout();
                // The chart shape receives a SheetInfo here as well as at the shared step after
                // the branches.
                shape.Offset = new SheetInfo(true);
            }
            else if (layout.Kind == RecordTableEnumerator.b("", 19))
            {
                // This overload passes a size (height, width units) instead of an end cell, and
                // the scale mode is applied afterwards.
                shape = shapes.AddShape(layout.Mode(), layout.FromColumn, layout.FromRow, layout.LeftOffset, layout.TopOffset, layout.HeightUnits, layout.WidthUnits);
                shape.State(scaleMode);
            }
            else
            {
                shape = shapes.AddShape(layout.Mode(), scaleMode, layout.FromColumn, layout.FromRow, layout.LeftOffset, layout.TopOffset, layout.RightOffset, layout.BottomOffset, layout.ToColumn, layout.ToRow, null);
            }
        }
        else
        {
            if (layout.Kind == RecordTableEnumerator.b("", 19))
            {
                shape = shapes.AddAutoShape(layout.Align(), 0, 0, 0, 0);
                layout.Target = shape;
                layout.ApplyLayout();
            }
            else if (isEmbedded)
            {
                // Unlike the plain embedded case, this passes top and left first, then height and
                // width as differences. For example, RelTop 0.1 and RelBottom 0.6 give a top of
                // 400 and a height of 2000.
                shape = shapes.AddChartAutoShape(layout.Align(), (int)(layout.RelTop * 4000d), (int)(layout.RelLeft * 4000d), (int)((layout.RelBottom - layout.RelTop) * 4000d), (int)((layout.RelRight - layout.RelLeft) * 4000d));
            }
            else if (layout.Kind == RecordTableEnumerator.b("", 19))
            {
                shape = shapes.AddAutoShape(layout.Align(), layout.FromColumn, layout.FromRow, layout.LeftOffset, layout.TopOffset, layout.HeightUnits, layout.WidthUnits);
                shape.State(scaleMode);
            }
            else
            {
                // A start column above 1048575 aborts creation, and the caller then skips the
                // whole element.
                if (layout.FromColumn > 1048575)
                {
                    return false;
                }
                // An oversized right offset is clamped rather than rejected; for example, 2000000
                // becomes 1048575.
                if (layout.RightOffset > 1048575)
                {
                    layout.RightOffset = 1048575;
                }
                shape = shapes.AddAutoShape(layout.Align(), layout.FromColumn, layout.FromRow, layout.LeftOffset, layout.TopOffset, layout.RightOffset, layout.BottomOffset, layout.ToColumn, layout.ToRow);
                // Borders of this auto shape start hidden, and the scale mode is applied only when
                // text was present, unlike the other State calls.
                shape.Borders().Visible(false);
                if (layout.Text != null)
                {
                    shape.State(scaleMode);
                }
            }
        }

        layout.Target = shape;
        // Every path that creates a shape reaches this point. The new SheetInfo supplies the
        // Options object that ParseElementProperties and the other parsers fill in.
        shape.Offset = new SheetInfo(true);
        // Text boxes get their properties marked dirty. The cast requires the created object to be
        // a SheetRecord3 and throws InvalidCastException otherwise.
        if (layout.Mode() == ShapeKind.TextBox)
        {
            ((SheetRecord3)shape).GetProps().IsDirty = true;
        }
        return true;
    }

    private void ParseShapeElement(XmlElement element, ShapeLayout2 layout)
    {
        if (!TryCreateShape(layout))
        {
            return;
        }
        // A visible layout parses the element itself. Otherwise each child element is parsed, and
        // text or comment nodes are skipped.
        if (layout.IsVisible)
        {
            ParseElementProperties(element, layout);
            return;
        }
        XmlNodeList nodes = element.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i] is XmlElement)
            {
                ParseElementProperties((XmlElement)nodes[i], layout);
            }
        }
    }

    private void ParseElementProperties(XmlElement element, ShapeLayout2 layout)
    {
        // Reads the Options created in TryCreateShape, so it needs a Target that has already been
        // built.
        FeatureState reader = layout.Target.Offset.Options;
        string name = element.LocalName;
        if (name == RecordTableEnumerator.b("", 4))
        {
            // A new WorkbookOptions replaces any earlier Context, so a repeated element discards
            // previously parsed options. ParseAttributes relies on this Context being set first.
            reader.Context = new WorkbookOptions();
            ParseAttributes(element, layout);
        }
        else if (name == RecordTableEnumerator.b("", 4))
        {
            reader.Context = new WorkbookOptions();
            reader.Context.IsHidden = true;
            ParseAttributes(element, layout);
        }
        else if (name == RecordTableEnumerator.b("", 4))
        {
            // These branches keep the element's raw XML as a string instead of parsing it.
            reader.Title = XmlElementSerializer.ToXmlString(element);
        }
        else if (name == RecordTableEnumerator.b("", 4))
        {
            reader.Subtitle = XmlElementSerializer.ToXmlString(element);
        }
        else if (name == RecordTableEnumerator.b("", 4))
        {
            reader.Footer = XmlElementSerializer.ToXmlString(element);
        }
    }

    private void ParseAttributes(XmlElement element, ShapeLayout2 layout)
    {
        // Context is non-null here because both callers in ParseElementProperties set it just
        // before the call.
        WorkbookOptions options = layout.Target.Offset.Options.Context;
        foreach (XmlAttribute attribute in element.Attributes)
        {
            string attributeName = attribute.LocalName;
            string value = attribute.Value;
            if (attributeName == RecordTableEnumerator.b("", 0))
            {
                options.Caption = value;
            }
            else if (attributeName == RecordTableEnumerator.b("", 0))
            {
                options.Path = value;
                // Two of the attributes are also pushed to the target: one as its caption, one as
                // its formula text.
                layout.Target.Caption(value);
            }
            else if (attributeName == RecordTableEnumerator.b("", 0))
            {
                options.Source = value;
                layout.Target.SetFormulaText(value);
            }
            else if (attributeName == RecordTableEnumerator.b("", 0))
            {
                options.Description = value;
            }
        }

        bool hasLabel = false;
        XmlNodeList nodes = element.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (!(nodes[i] is XmlElement))
            {
                continue;
            }
            XmlElement child = (XmlElement)nodes[i];
            string childName = child.LocalName;
            // Each match starts a new LabelOptions, which ParseBodyProperties then fills through
            // the Context.
            if (childName == RecordTableEnumerator.b("", 0) || childName == RecordTableEnumerator.b("", 0))
            {
                options.Settings = new LabelOptions();
                ParseBodyProperties(child, layout);
            }
            else if (childName == RecordTableEnumerator.b("", 0))
            {
                options.Options = new DocumentProperties();
                ParseSheetProperties(child, layout);
            }
            else if (childName == RecordTableEnumerator.b("", 0))
            {
                // The Note keeps the serialized XML, and that same string is then passed to
                // RegisterMatchingKeys.
                options.Note = XmlElementSerializer.ToXmlString(child);
                ReadStyleElements(child, layout);
                RegisterMatchingKeys(options.Note);
            }
            else if (childName == RecordTableEnumerator.b("", 0))
            {
                options.Label = XmlElementSerializer.ToXmlString(child);
                ParseShapeFormat(child, layout);
                hasLabel = true;
            }
        }
        // Without a label child, the target's layout is reset to null. A label child leaves the
        // BorderSet built by ParseShapeFormat in place.
        if (!hasLabel)
        {
            layout.Target.Layout(null);
        }
    }

    private void ParseShapeFormat(XmlElement element, ShapeLayout2 layout)
    {
        // properties stays null when no Context exists, and the fill step below then always runs.
        DocumentProperties properties = null;
        if (layout.Target.Offset.Options.Context != null)
        {
            properties = layout.Target.Offset.Options.Context.Options;
        }
        // A BorderSet is created only when none exists, so repeated format elements update the
        // same set.
        if (layout.Target.GetLayout() == null)
        {
            layout.Target.Layout(new BorderSet(layout.Target.Options()));
        }

        BorderSet borders = layout.Target.GetLayout();
        XmlNodeList nodes = element.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (!(nodes[i] is XmlElement))
            {
                continue;
            }
            XmlElement child = (XmlElement)nodes[i];
            string name = child.LocalName;
            if (name == RecordTableEnumerator.b("", 6))
            {
                XmlTextReader reader = CreateElementReader(child);
                borders.Left.Name = reader.GetAttribute(RecordTableEnumerator.b("", 6));
                BindingCollection bindings = new BindingCollection();
                ColorValue2 color = ColorParser.Read(reader, bindings);
                borders.Left.Data = color;
                bool hasText = false;
                // If any of the four custom text fields is set, the color is still recorded in the
                // border, but the shape's fill and opacity are left untouched.
                if (properties != null && properties.CustomProperties != null)
                {
                    TextBlock textBlock = properties.CustomProperties;
                    if (textBlock.Text05 != null || textBlock.Text07 != null || textBlock.Text08 != null || textBlock.Text06 != null)
                    {
                        hasText = true;
                    }
                }
                if (hasText)
                {
                    continue;
                }
                ShapeFormat2 format = layout.Target.Borders();
                // A matching name hides the borders. Any other name fills with the color resolved
                // against the workbook.
                if (borders.Left.Name == RecordTableEnumerator.b("", 6))
                {
                    format.Visible(false);
                }
                else
                {
                    format.FillColor(Color.FromArgb(color.ResolveArgb(workbook)));
                    object alpha = bindings.pnd(PropertyKey.Alpha);
                    if (alpha != null)
                    {
                        // Alpha is stored in 1/100000 units; for example, 50000 becomes an opacity
                        // of 0.5.
                        format.Opacity((int)alpha / 100000d);
                    }
                }
            }
            else if (name == RecordTableEnumerator.b("", 6))
            {
                XmlTextReader reader = CreateElementReader(child);
                borders.Top.Name = reader.GetAttribute(RecordTableEnumerator.b("", 6));
                // An empty element records only its name, and no color is read.
                if (!reader.IsEmptyElement)
                {
                    BindingCollection bindings = new BindingCollection();
                    ColorValue2 color = ColorParser.Read(reader, bindings);
                    borders.Top.Data = color;
                }
            }
            else if (name == RecordTableEnumerator.b("", 6))
            {
                XmlTextReader reader = CreateElementReader(child);
                string text = reader.GetAttribute(RecordTableEnumerator.b("", 6));
                borders.Bottom.Name = text;
                RangeSegmenter segmenter = layout.Target.GetProps();
                // Only a non-empty name is copied to the range. The color is assigned to vig only
                // when ShouldNotify(Color) is false.
                if (text != null && text != "")
                {
                    segmenter.Range().SetName(text);
                }
                if (!reader.IsEmptyElement)
                {
                    ColorValue2 color = ColorParser.Read(reader, null);
                    borders.Bottom.Data = color;
                    if (!segmenter.Range().ShouldNotify(RecordKind4.Color))
                    {
                        segmenter.Range().vig = color;
                    }
                }
            }
            else if (name == RecordTableEnumerator.b("", 6))
            {
                XmlTextReader reader = CreateElementReader(child);
                borders.Right.Name = reader.GetAttribute(RecordTableEnumerator.b("", 6));
                if (!reader.IsEmptyElement)
                {
                    borders.Right.Data = ColorParser.Read(reader, null);
                }
            }
        }
    }

    private void ParseBodyProperties(XmlElement element, ShapeLayout2 layout)
    {
        // labelOptions is null when there is no Context. Child parsing still runs, and only the
        // stored settings are skipped.
        LabelOptions labelOptions = null;
        if (layout.Target.Offset.Options.Context != null)
        {
            labelOptions = layout.Target.Offset.Options.Context.Settings;
        }

        XmlNodeList nodes = element.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (!(nodes[i] is XmlElement))
            {
                continue;
            }
            XmlElement child = (XmlElement)nodes[i];
            string name = child.LocalName;
            if (name == RecordTableEnumerator.b("", 16))
            {
                if (labelOptions != null)
                {
                    labelOptions.settings = new EntryTextSet();
                }
                ReadAttributes2(child, layout);
            }
            else if (name == RecordTableEnumerator.b("", 16) || name == RecordTableEnumerator.b("", 16) || name == RecordTableEnumerator.b("", 16))
            {
                if (labelOptions != null)
                {
                    // The raw XML of these children is kept as the label string before
                    // ReadDataElements parses it.
                    labelOptions.label = XmlElementSerializer.ToXmlString(child);
                }
                ReadDataElements(child, layout);
            }
        }
    }
}
