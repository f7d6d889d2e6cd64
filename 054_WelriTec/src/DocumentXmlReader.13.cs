/*
 * Part of DocumentXmlReader that turns attributes of the current XmlReader element into table and
 * row formatting. Each Read method pulls attributes with GetAttribute and writes parsed numbers or
 * mapped enum values into a Table's format or positioning object. The Apply helpers map attribute
 * text to enum members. Which format object receives values depends on the trackTables and
 * isTrackingFormat fields: tracked formats are used when they are set, and the DocxTableFormat or
 * RowFormat otherwise. Except for the style name, a missing attribute leaves the existing value
 * untouched.
 */
using System;
using System.Xml;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Interface;
using System.Drawing;
using System.Globalization;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Collections;
using Spire.CompoundFile.Doc;


internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Reads floating-table placement from the current element. Each of the ten attributes is
    /// optional and handled on its own, so an element carrying only some of them updates only those
    /// properties.
    /// </summary>
    private void ReadTablePositioning(XmlReader reader, Table table)
    {
        RowFormat.TablePositioning positioning = table.DocxTableFormat.Format.Positioning;

        string value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            // Parsing with the invariant culture makes "1.5" read the same on any machine, and
            // text that is not a number throws FormatException. The result is divided by 20, so
            // 1440 becomes 72.
            positioning.DistanceFromLeft = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromRight = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromTop = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            positioning.DistanceFromBottom = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }

        // Relation and alignment text goes to the Apply helpers. For unrecognised values they fall
        // back to a default member instead of throwing.
        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            ApplyVerticalRelation(positioning, value);
        }

        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            ApplyHorizontalRelation(positioning, value);
        }

        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            ApplyHorizontalAlignment(positioning, value);
        }

        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            ApplyVerticalAlignment(positioning, value);
        }

        // The absolute offsets use the same divide-by-20 scaling as the distances, so 360 becomes
        // 18.
        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            positioning.HorizPosition = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }

        value = reader.GetAttribute(ClipboardData.b("", 0x13), ClipboardData.b("", 0x13));
        if (!string.IsNullOrEmpty(value))
        {
            positioning.VertPosition = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }
    }

    /// <summary>
    /// Only ever clears TableOverlap. It returns before reading any attribute when the table is not
    /// set to wrap text. Any attribute value other than the one matched below leaves TableOverlap
    /// as it was.
    /// </summary>
    private void ReadTableOverlap(XmlReader reader, Table table)
    {
        RowFormat.TablePositioning positioning = table.DocxTableFormat.Format.Positioning;
        if (!table.DocxTableFormat.Format.WrapTextAround)
        {
            return;
        }
        string value = reader.GetAttribute(ClipboardData.b("", 6), ClipboardData.b("", 6));
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        if (value == ClipboardData.b("", 6))
        {
            positioning.TableOverlap = false;
        }
    }

    /// <summary>
    /// Maps attribute text to a VerticalRelation. The comparisons run in order and the first match
    /// wins, while null or unmatched text gives Margin. The property is always overwritten, so an
    /// unknown value replaces any earlier relation.
    /// </summary>
    private void ApplyVerticalRelation(RowFormat.TablePositioning positioning, string value)
    {
        if (value == null)
        {
            positioning.VertRelationTo = VerticalRelation.Margin;
            return;
        }
        if (value == ClipboardData.b("", 0x11))
        {
            positioning.VertRelationTo = VerticalRelation.Page;
            return;
        }
        if (value == ClipboardData.b("", 0x11))
        {
            positioning.VertRelationTo = VerticalRelation.Paragraph;
            return;
        }
        positioning.VertRelationTo = VerticalRelation.Margin;
    }

    /// <summary>
    /// Same first-match pattern as ApplyVerticalRelation, with Column as both the null result and
    /// the fallback.
    /// </summary>
    private void ApplyHorizontalRelation(RowFormat.TablePositioning positioning, string value)
    {
        if (value == null)
        {
            positioning.HorizRelationTo = HorizontalRelation.Column;
            return;
        }
        if (value == ClipboardData.b("", 1))
        {
            positioning.HorizRelationTo = HorizontalRelation.Page;
            return;
        }
        if (value == ClipboardData.b("", 1))
        {
            positioning.HorizRelationTo = HorizontalRelation.Margin;
            return;
        }
        positioning.HorizRelationTo = HorizontalRelation.Column;
    }

    /// <summary>
    /// Five outcomes are possible, and Left covers null as well as every unmatched value.
    /// </summary>
    private void ApplyHorizontalAlignment(RowFormat.TablePositioning positioning, string value)
    {
        if (value == null)
        {
            positioning.HorizPositionAbs = HorizontalPosition.Left;
            return;
        }
        if (value == ClipboardData.b("", 1))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Inside;
            return;
        }
        if (value == ClipboardData.b("", 1))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Outside;
            return;
        }
        if (value == ClipboardData.b("", 1))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Center;
            return;
        }
        if (value == ClipboardData.b("", 1))
        {
            positioning.HorizPositionAbs = HorizontalPosition.Right;
            return;
        }
        positioning.HorizPositionAbs = HorizontalPosition.Left;
    }

    /// <summary>
    /// None is both the null result and the fallback, so an unrecognised value clears any earlier
    /// vertical alignment.
    /// </summary>
    private void ApplyVerticalAlignment(RowFormat.TablePositioning positioning, string value)
    {
        if (value == null)
        {
            positioning.VertPositionAbs = VerticalPosition.None;
            return;
        }
        if (value == ClipboardData.b("", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Inside;
            return;
        }
        if (value == ClipboardData.b("", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Outside;
            return;
        }
        if (value == ClipboardData.b("", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Center;
            return;
        }
        if (value == ClipboardData.b("", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Bottom;
            return;
        }
        if (value == ClipboardData.b("", 8))
        {
            positioning.VertPositionAbs = VerticalPosition.Top;
            return;
        }
        positioning.VertPositionAbs = VerticalPosition.None;
    }

    /// <summary>
    /// Texture and colour are handled independently. The texture style is applied whenever its
    /// attribute is present, even when there is no colour attribute.
    /// </summary>
    private void ReadRowBackground(XmlReader reader, RowFormat format)
    {
        string color = reader.GetAttribute(ClipboardData.b("", 0x11), ClipboardData.b("", 0x11));
        string texture = reader.GetAttribute(ClipboardData.b("", 0x11), ClipboardData.b("", 0x11));
        if (texture != null)
        {
            format.TextureStyle = ParseTextureStyle(texture);
        }
        if (color == null)
        {
            return;
        }
        // One particular colour value clears the background to Color.Empty rather than going
        // through ParseColor.
        if (color == ClipboardData.b("", 0x11))
        {
            format.BackColor = Color.Empty;
            return;
        }
        format.BackColor = ParseColor(color);
    }

    /// <summary>
    /// Two accepted values map to AutoFit and one to Fixed. A missing or different value leaves
    /// LayoutType unchanged.
    /// </summary>
    private void ReadLayoutType(XmlReader reader, RowFormat format)
    {
        string value = reader.GetAttribute(ClipboardData.b("", 0x0A), ClipboardData.b("", 0x0A));
        if (value == ClipboardData.b("", 0x0A) || value == ClipboardData.b("", 0x0A))
        {
            format.LayoutType = LayoutType.AutoFit;
            return;
        }
        if (value == ClipboardData.b("", 0x0A))
        {
            format.LayoutType = LayoutType.Fixed;
        }
    }

    /// <summary>
    /// The style is applied only when the name is a key in GetStyleNames() and the mapped name
    /// exists in the document as a TableStyle. The map is consulted up to three times.
    /// </summary>
    private void ReadTableStyle(XmlReader reader, Table table)
    {
        string styleName = reader.GetAttribute(ClipboardData.b("", 0x0C), ClipboardData.b("", 0x0C));
        if (!string.IsNullOrEmpty(styleName)
            && GetStyleNames().ContainsKey(styleName)
            && this.document.Styles.FindByName(GetStyleNames()[styleName], StyleType.TableStyle) != null)
        {
            table.bfu(GetStyleNames()[styleName]);
        }
        // The raw attribute text is stored even when it is null, empty or not found, so StyleName
        // on the chosen format always reflects this element.
        if (this.trackTables)
        {
            table.TrackTblFormat.StyleName = styleName;
            return;
        }
        table.DocxTableFormat.StyleName = styleName;
    }

    /// <summary>
    /// Returns the RowFormat that later row properties are written into. It returns null for any
    /// source that is neither a Table nor a TableRow.
    /// </summary>
    private RowFormat GetRowFormat(IDocumentObject source)
    {
        RowFormat format = null;
        if (source is Table)
        {
            Table table = source as Table;
            if (this.trackTables)
            {
                // Tracked table formats are returned as they are, without the RowIndent step
                // below.
                return table.TrackTblFormat.Format;
            }
            format = table.DocxTableFormat.Format;
            // When the format has no key 107, RowIndent is set to float.MinValue before the format
            // is returned. Formats that already have the key are returned unchanged.
            if (!format.HasKey(107))
            {
                format.RowIndent = float.MinValue;
            }
            return format;
        }
        if (source is TableRow)
        {
            // Rows choose their format by isTrackingFormat, a field separate from trackTables. A
            // table and its rows can therefore go to different targets when the two flags differ.
            if (this.isTrackingFormat)
            {
                format = (source as TableRow).TrackRowFormat;
            }
            else
            {
                format = (source as TableRow).RowFormat;
            }
        }
        return format;
    }
}
