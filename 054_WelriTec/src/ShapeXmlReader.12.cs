/*
 * Copies attribute values from the current element of an XmlReader into a table's positioning,
 * overlap, style and layout settings, and into a row format's shading. The reader is only queried
 * through GetAttribute, so no method here moves it to another node. Numeric distances and offsets
 * are parsed with the invariant culture and divided by 20. Keyword values go through four Parse
 * helpers that compare strings in order and fall back to a fixed default. The class flags
 * isInHeader and hasPendingBreak send values to the tracked table or row formats instead of the
 * regular ones.
 */
using System.Globalization;

internal partial class ShapeXmlReader : System.IDisposable
{
    private void ReadTablePositioning(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        // Values are written straight into the table's existing positioning object, so an
        // attribute that is absent or empty leaves the current value untouched.
        WelriTec.Formatting.RowFormat.TablePositioning wdDocX = table.DocxTableFormat.Format.Positioning;
        string strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        // NumberStyles.Float with the invariant culture takes a dot as the decimal separator and
        // allows a sign or exponent, while text that is not a number makes float.Parse throw;
        // dividing by 20 turns 1440 into 72.
        if (!string.IsNullOrEmpty(strVal))
            wdDocX.DistanceFromLeft = float.Parse(strVal, NumberStyles.Float,
                        CultureInfo.InvariantCulture) / 20f;

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            wdDocX.DistanceFromRight = float.Parse(strVal, NumberStyles.Float,
                        CultureInfo.InvariantCulture) / 20f;

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            wdDocX.DistanceFromTop = float.Parse(strVal, NumberStyles.Float,
                        CultureInfo.InvariantCulture) / 20f;

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            wdDocX.DistanceFromBottom = float.Parse(strVal, NumberStyles.Float,
                        CultureInfo.InvariantCulture) / 20f;

        // From here the keyword attributes go to helpers that always assign something, using a
        // default when no known value matches.
        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            ParseVerticalRelation(wdDocX, strVal);

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            ParseHorizontalRelation(wdDocX, strVal);

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            ParseHorizontalAlignment(wdDocX, strVal);

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            ParseVerticalAlignment(wdDocX, strVal);

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        // The offsets use the same division by 20 as the distances, so -200 is stored as -10.
        if (!string.IsNullOrEmpty(strVal))
            wdDocX.HorizPosition = float.Parse(strVal, NumberStyles.Float,
                        CultureInfo.InvariantCulture) / 20f;

        strVal = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 14));
        if (!string.IsNullOrEmpty(strVal))
            wdDocX.VertPosition = float.Parse(strVal, NumberStyles.Float,
                        CultureInfo.InvariantCulture) / 20f;
    }

    private void ReadTableOverlap(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        WelriTec.Formatting.RowFormat.TablePositioning tabPosition =
                    table.DocxTableFormat.Format.Positioning;
        // Overlap is only considered for tables that wrap text; for any other table the attribute
        // is never read.
        if (!table.DocxTableFormat.Format.WrapTextAround)
            return;
        string strValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 6), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 6));
        if (string.IsNullOrEmpty(strValue))
            return;
        // Only one value changes anything, turning overlap off; any other non-empty value leaves
        // TableOverlap as it was rather than setting it to true.
        if (strValue == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
            tabPosition.TableOverlap = false;
    }

    private void ParseVerticalRelation(WelriTec.Formatting.RowFormat.TablePositioning positioning, string value)
    {
        // The == operator compares ordinally and case-sensitively, and a value matching neither
        // comparison becomes Margin.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
            positioning.VertRelationTo = WelriTec.VerticalRelation.Page;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 2))
            positioning.VertRelationTo = WelriTec.VerticalRelation.Paragraph;
        else
            positioning.VertRelationTo = WelriTec.VerticalRelation.Margin;
    }

    private void ParseHorizontalRelation(WelriTec.Formatting.RowFormat.TablePositioning positioning, string value)
    {
        // Any value matching neither comparison becomes Column.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
            positioning.HorizRelationTo = WelriTec.HorizontalRelation.Page;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
            positioning.HorizRelationTo = WelriTec.HorizontalRelation.Margin;
        else
            positioning.HorizRelationTo = WelriTec.HorizontalRelation.Column;
    }

    private void ParseHorizontalAlignment(WelriTec.Formatting.RowFormat.TablePositioning positioning, string value)
    {
        // Comparisons run in order and the first match wins; text matching none of them becomes
        // Left.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Inside;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Outside;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Center;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Right;
        else
            positioning.HorizPositionAbs = WelriTec.HorizontalPosition.Left;
    }

    private void ParseVerticalAlignment(WelriTec.Formatting.RowFormat.TablePositioning positioning, string value)
    {
        // Text matching none of the five comparisons becomes None, not Top.
        if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
            positioning.VertPositionAbs = WelriTec.VerticalPosition.Inside;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
            positioning.VertPositionAbs = WelriTec.VerticalPosition.Outside;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
            positioning.VertPositionAbs = WelriTec.VerticalPosition.Center;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
            positioning.VertPositionAbs = WelriTec.VerticalPosition.Bottom;
        else if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
            positioning.VertPositionAbs = WelriTec.VerticalPosition.Top;
        else
            positioning.VertPositionAbs = WelriTec.VerticalPosition.None;
    }

    private void ReadRowShading(System.Xml.XmlReader reader, WelriTec.Formatting.RowFormat rowFormat)
    {
        string color = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 9), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 9));
        string texture = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 9), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 9));
        // The texture is applied before the color check, so it is kept even when the color
        // attribute is missing.
        if (texture != null)
            rowFormat.TextureStyle = ParseTextureStyle(texture);
        if (color == null)
            return;
        // One value clears the back color to Color.Empty; every other string is handed to
        // ParseColor2.
        if (color == Spire.CompoundFile.Doc.ClipboardData.b("", 9))
            rowFormat.BackColor = System.Drawing.Color.Empty;
        else
            rowFormat.BackColor = ParseColor2(color);
    }

    private void ReadLayoutType(System.Xml.XmlReader reader, WelriTec.Formatting.RowFormat rowFormat)
    {
        string layout = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 19), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 19));
        // Two different values both give AutoFit; a missing attribute or any other value leaves
        // LayoutType unchanged.
        if (layout == Spire.CompoundFile.Doc.ClipboardData.b("", 19)
            || layout == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
            rowFormat.LayoutType = WelriTec.LayoutType.AutoFit;
        else if (layout == Spire.CompoundFile.Doc.ClipboardData.b("", 19))
            rowFormat.LayoutType = WelriTec.LayoutType.Fixed;
    }

    private void ReadTableStyle(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        string styleName = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 4), Spire.CompoundFile.Doc.ClipboardData.b(
                    "", 4));
        // bgj is called only when the name is a key of GetStyleNameIds and the mapped name exists
        // in the document as a table style.
        if (!string.IsNullOrEmpty(styleName)
            && GetStyleNameIds().ContainsKey(styleName)
            && document.Styles.FindByName(GetStyleNameIds()[styleName], WelriTec.Documents.StyleType.TableStyle) != null)
            table.bgj(GetStyleNameIds()[styleName]);
        // The raw name is stored whether or not bgj ran, so an unknown, empty or null name is
        // still recorded, in the tracked format when isInHeader is set.
        if (isInHeader)
            table.TrackTblFormat.StyleName = styleName;
        else
            table.DocxTableFormat.StyleName = styleName;
    }

    private WelriTec.Formatting.RowFormat GetRowFormat(WelriTec.Interface.IDocumentObject documentObject)
    {
        WelriTec.Formatting.RowFormat rowFormat = null;
        if (documentObject is WelriTec.Table)
        {
            WelriTec.Table table = documentObject as WelriTec.Table;
            // In that mode a table returns its tracked format at once, and the row indent step
            // below is skipped.
            if (isInHeader)
                return table.TrackTblFormat.Format;
            rowFormat = table.DocxTableFormat.Format;
            // RowIndent is overwritten with float.MinValue only when the format holds no entry
            // under key 107, so an indent already set is kept.
            if (!rowFormat.HasKey(107))
                rowFormat.RowIndent = float.MinValue;
        }
        else if (documentObject is WelriTec.TableRow)
        {
            WelriTec.TableRow row = documentObject as WelriTec.TableRow;
            // hasPendingBreak selects the row's tracked format over its regular one.
            rowFormat = hasPendingBreak ? row.TrackRowFormat : row.RowFormat;
        }
        // Any object that is neither a table nor a row yields null, so callers must check the
        // result before using it.
        return rowFormat;
    }
}
