/*
 * Reads one XML properties element into a ShapeLayout2 target. Each child element is matched by
 * local name. When the target has a context, the child's serialized XML is copied onto its
 * DocumentProperties, and several names also drive parsing of flip and size data, shapes, data
 * items, the fill or a cell. After the loop, two flags decide default fill and border handling and
 * are stored in the hasPendingRow and hasPendingColumn fields. ParseDurationElement handles one of
 * the children.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using System;

internal partial class CellStyleReader {
    /// <summary>
    /// Walks the direct children once. It matches each against names from RecordTableEnumerator.b,
    /// updating properties and the shared format, and tracks whether any fill-setting or cell child
    /// was seen.
    /// </summary>
    private void ParseSheetProperties(System.Xml.XmlElement element, ShapeLayout2 layout) {
        CellFormat2 format = default;
        bool hasFill = default, hasCell = default;
        System.Xml.XmlNodeList children = default;
        int index = default;
        System.Xml.XmlElement child = default;
        string name = default;
        object alpha = default;
        DocumentProperties properties;
        BindingCollection bindings;
        ColorValue2 color;
        GradientFill gradient;
        ColorParser gradientParser, colorParser, patternParser;

        // Key passed to RecordTableEnumerator.b for every attribute and element name this method
        // compares against.
        int key = 3;

        // properties stays null when the target has no context, and every write to it below is
        // guarded, so metadata is skipped while shape parsing still runs.
        properties = null;
        if (layout.Target.Offset.Options.Context != null) {
            properties = layout.Target.Offset.Options.Context.Options;
        }
        // A single CellFormat2 is fetched up front; every fill branch mutates this same object, so
        // a later fill child overwrites an earlier one's mode.
        format = layout.Target.Drawing();
        hasFill = false;
        hasCell = false;
        children = element.ChildNodes;

        if (properties != null) {
            // Title is the only value read from an attribute of the element itself rather than
            // from a child.
            properties.Title = EnumTextConverter2.GetAttributeValue(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        for (index = 0; index < children.Count; index++) {
            // Text, whitespace and comment nodes in ChildNodes are skipped; only elements are
            // dispatched.
            if (!(children[index] is System.Xml.XmlElement)) {
                continue;
            }
            child = (System.Xml.XmlElement)children[index];
            name = child.LocalName;

            // The branches form an if-else chain, so a child is handled by the first name it
            // equals and by no other.
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Subject = XmlElementSerializer.ToXmlString(child);
                }
                ParseDurationElement(child, layout);

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Author = XmlElementSerializer.ToXmlString(child);
                }
                ReadShapes(child, layout);

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Keywords = XmlElementSerializer.ToXmlString(child);
                }
                ReadDataItems(child, layout);

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Comments = XmlElementSerializer.ToXmlString(child);
                }
                // An explicit no-fill child still sets hasFill, which keeps the post-loop reset to
                // Automatic from overriding it.
                format.SetMode(FillKind.None);
                hasFill = true;

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Template = XmlElementSerializer.ToXmlString(child);
                }

                // An empty child sets neither a mode nor hasFill, so with no other fill child the
                // format falls back to Automatic.
                if (!XmlHelper2.IsElementEmpty(child)) {
                    bindings = new BindingCollection();
                    // The bindings collection gathers extra values met while reading the color, so
                    // Alpha can be fetched after the read.
                    color = ColorParser.Read(CreateElementReader(child), bindings);
                    format.SetMode(FillKind.Solid);
                    // The parsed color is resolved to an ARGB integer against the workbook before
                    // being applied as the foreground color.
                    format.GetFontHandler().SetForegroundColor(Color.FromArgb(color.ResolveArgb(workbook)));
                    alpha = bindings.pnd(PropertyKey.Alpha);

                    // Transparency is applied only when an Alpha value was bound; the cast
                    // requires it to be a boxed int.
                    if (alpha != null) {
                        format.GetFontHandler().SetTransparencyRaw((int)alpha);
                    }
                    hasFill = true;
                }

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.LastAuthor = XmlElementSerializer.ToXmlString(child);
                }
                format.SetMode(FillKind.Gradient);
                gradient = format.GetFillHandler();
                // Each parser branch builds a fresh ColorParser from itemIndex and styles; the
                // parsers share no state between children.
                gradientParser = new ColorParser(itemIndex, styles);
                gradientParser.ReadSection(CreateElementReader(child), gradient);
                hasFill = true;

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.RevisionNumber = XmlElementSerializer.ToXmlString(child);
                }
                colorParser = new ColorParser(itemIndex, styles);
                colorParser.ReadElement(CreateElementReader(child), format);
                hasFill = true;

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.AppName = XmlElementSerializer.ToXmlString(child);
                }
                patternParser = new ColorParser(itemIndex, styles);
                patternParser.Read(CreateElementReader(child), format);
                hasFill = true;

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.CreatedTime = XmlElementSerializer.ToXmlString(child);
                }

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.ModifiedTime = XmlElementSerializer.ToXmlString(child);
                }

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Category = XmlElementSerializer.ToXmlString(child);
                }

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Manager = XmlElementSerializer.ToXmlString(child);
                }

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Company = XmlElementSerializer.ToXmlString(child);
                }

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    // Unlike the other branches, CustomProperties is replaced with an empty
                    // TextBlock instead of the child's XML.
                    properties.CustomProperties = new TextBlock();
                }
                ReadCell(child, layout);
                hasCell = true;

            } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {

                if (properties != null) {
                    properties.Version = XmlElementSerializer.ToXmlString(child);
                }
            }
        }

        // A picture shape with no cell child gets its borders hidden.
        if (layout.Mode() == ShapeKind.Picture && !hasCell) {
            layout.Target.Borders().Visible(false);
        }

        // With no fill child, the format is set to Automatic and its Dirty flag cleared, so the
        // default is not recorded as a change.
        if (!hasFill) {
            format.SetMode(FillKind.Automatic);
            format.Dirty = false;
        }

        // Both flags are stored on the reader, overwriting values from any earlier call.
        hasPendingRow = hasFill;
        hasPendingColumn = hasCell;
    }
    /// <summary>
    /// Reads two optional boolean attributes into the target's vertical and horizontal flip state
    /// and one numeric attribute into its raw height. For group shapes it also reads two child
    /// elements into the four GroupStyle edges.
    /// </summary>
    private void ParseDurationElement(System.Xml.XmlElement element, ShapeLayout2 layout) {
        string secondFlag = default, rawValue = default;
        ShapeGroup2 group = default;
        System.Xml.XmlElement offsetElement = default;
        string offsetX = default, offsetY = default;
        System.Xml.XmlElement extentElement = default;
        string extentX = default, extentY = default;
        string firstFlag;
        double value;

        int key = 4;

        firstFlag = EnumTextConverter2.GetAttributeValue(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // A missing attribute leaves the current flip state untouched; a present one is set to
        // whatever IsBooleanText returns.
        if (firstFlag != null) {
            layout.Target.get_Context().aubl().SetFlippedVertically(EnumTextConverter2.IsBooleanText(firstFlag));
        }
        secondFlag = EnumTextConverter2.GetAttributeValue(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (secondFlag != null) {
            layout.Target.get_Context().aubl().SetFlippedHorizontally(EnumTextConverter2.IsBooleanText(secondFlag));
        }
        rawValue = EnumTextConverter2.GetAttributeValue(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));

        // Both a null and an empty attribute are skipped, so ParseDouble never sees an empty
        // string here.
        if (rawValue != null && rawValue.Length > 0) {
            // The parsed number is divided by 60000, e.g. 5400000 becomes 90 and 2700000 becomes
            // 45.
            value = EnumTextConverter2.ParseDouble(rawValue) / 60000d;
            layout.Target.SetRawHeight(value);
        }

        // The cast to ShapeGroup2 relies on Mode() reporting Group for this target.
        if (layout.Mode() == ShapeKind.Group) {
            group = (ShapeGroup2)layout.Target;
            // In the first child element, its first attribute goes to Left and its second to
            // Right; each is parsed as an integer and set only when present.
            offsetElement = EnumTextConverter2.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));

            if (offsetElement != null) {
                offsetX = EnumTextConverter2.GetAttributeValue(offsetElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (offsetX != null) {
                    group.GroupStyle().Left = EnumTextConverter2.ParseInt(offsetX);
                }
                offsetY = EnumTextConverter2.GetAttributeValue(offsetElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (offsetY != null) {
                    group.GroupStyle().Right = EnumTextConverter2.ParseInt(offsetY);
                }
            }

            // The second child element is handled the same way, its first attribute setting Top
            // and its second setting Bottom.
            extentElement = EnumTextConverter2.FindChildElement(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (extentElement != null) {
                extentX = EnumTextConverter2.GetAttributeValue(extentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (extentX != null) {
                    group.GroupStyle().Top = EnumTextConverter2.ParseInt(extentX);
                }
                extentY = EnumTextConverter2.GetAttributeValue(extentElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (extentY != null) {
                    group.GroupStyle().Bottom = EnumTextConverter2.ParseInt(extentY);
                }
            }
        }
    }
}
