/*
 * Writes table and row formatting as WordprocessingML-style XML through the shared `writer`,
 * resolving each element or attribute name's namespace from `namespaceMap`. Most methods open one
 * element, add attributes and close it with `EndElement`, so every start is matched by exactly one
 * end. Measurements in points are multiplied by 20 to give twentieths of a point, tagged with type
 * "dxa". The relation, position and alignment helpers write only an attribute and open no element,
 * so they must run while an element is open, as `WriteTablePositioning` arranges.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Formatting;

internal partial class DocumentFieldWriter : IDisposable
{

    #region private methods

    /// <summary>
    /// Each side gets its own `w:tblCellMar` element, and only when its value is non-negative and
    /// its paired key (Left 1, Top 2, Bottom 3, Right 4) is set. For example, Left = 5.4 becomes
    /// 108 before formatting; a side of -1 or one without its key writes nothing.
    /// </summary>
    private void WritePaddings(Paddings paddings)
    {
        if (paddings.Top >= 0f && paddings.HasKey(2))
        {
            writer.StartElementInNamespace("w:tblCellMar", namespaceMap["w:tblCellMar"]);
            writer.WriteEncodedAttribute("w:top", namespaceMap["w:top"], FormatRoundedNumber(paddings.Top * 20f));
            writer.WriteEncodedAttribute("w:type", namespaceMap["w:type"], "dxa");
            writer.EndElement();
        }
        if (paddings.Left >= 0f && paddings.HasKey(1))
        {
            writer.StartElementInNamespace("w:tblCellMar", namespaceMap["w:tblCellMar"]);
            writer.WriteEncodedAttribute("w:left", namespaceMap["w:left"], FormatRoundedNumber(paddings.Left * 20f));
            writer.WriteEncodedAttribute("w:type", namespaceMap["w:type"], "dxa");
            writer.EndElement();
        }
        if (paddings.Bottom >= 0f && paddings.HasKey(3))
        {
            writer.StartElementInNamespace("w:tblCellMar", namespaceMap["w:tblCellMar"]);
            writer.WriteEncodedAttribute("w:bottom", namespaceMap["w:bottom"], FormatRoundedNumber(paddings.Bottom * 20f));
            writer.WriteEncodedAttribute("w:type", namespaceMap["w:type"], "dxa");
            writer.EndElement();
        }
        if (paddings.Right >= 0f && paddings.HasKey(4))
        {
            writer.StartElementInNamespace("w:tblCellMar", namespaceMap["w:tblCellMar"]);
            writer.WriteEncodedAttribute("w:right", namespaceMap["w:right"], FormatRoundedNumber(paddings.Right * 20f));
            writer.WriteEncodedAttribute("w:type", namespaceMap["w:type"], "dxa");
            writer.EndElement();
        }
    }

    /// <summary>
    /// Only the fixed layout produces output; every other `LayoutType` writes no element. The
    /// `table` argument is not read here.
    /// </summary>
    private void WriteRowLayout(RowFormat rowFormat, Table table)
    {
        if (rowFormat.LayoutType == LayoutType.Fixed)
        {
            writer.StartElementInNamespace("w:tblPr", namespaceMap["w:tblPr"]);
            writer.WriteEncodedAttribute("w:tblLayout", namespaceMap["w:tblLayout"], "fixed");
            writer.EndElement();
        }
    }

    /// <summary>
    /// Output happens only when value 108 or 110 is set on the row format; otherwise no element is
    /// opened.
    /// </summary>
    private void WriteRowShading(RowFormat rowFormat)
    {
        string texture;
        if (rowFormat.HasValue(108) || rowFormat.HasValue(110))
        {
            writer.StartElementInNamespace("w:tblPr", namespaceMap["w:tblPr"]);
            // An empty colour cannot go through `ColorToHex`, so it gets a fixed string from
            // `BookmarkStart.b` in place of a hex value.
            if (rowFormat.BackColor == Color.Empty)
            {
                writer.WriteEncodedAttribute("w:shd", namespaceMap["w:shd"], BookmarkStart.b("", 8));
            }
            else
            {
                writer.WriteEncodedAttribute("w:shd", namespaceMap["w:shd"], ColorToHex(rowFormat.BackColor));
            }
            // The texture name is written after the colour, inside the same open element.
            texture = GetTextureName(rowFormat.TextureStyle);
            writer.WriteFullAttribute("w:val", "w:tblPrEx", namespaceMap["w:tblPrEx"], texture);
            writer.EndElement();
        }
    }

    /// <summary>
    /// `WriteBorders` runs between this start and end, so whatever it writes lands inside this
    /// `w:tblPr` element.
    /// </summary>
    private void WriteRowBorders(RowFormat rowFormat)
    {
        writer.StartElementInNamespace("w:tblPr", namespaceMap["w:tblPr"]);
        WriteBorders(rowFormat.Borders, 8);
        writer.EndElement();
    }

    private void WriteRowIndent(RowFormat rowFormat)
    {
        // A zero indent returns before any element is opened, so nothing is written and no
        // `EndElement` is needed.
        if (rowFormat.RowIndent == 0f)
        {
            return;
        }
        writer.StartElementInNamespace("w:tblPr", namespaceMap["w:tblPr"]);
        int indent = 0;
        if (rowFormat.HasKey(4340) || rowFormat.RowIndent != 0f)
        {
            // `Math.Round` uses banker's rounding by default. For example, 12.3 pt gives 246,
            // while 0.025 pt gives 0.5, which rounds to 0.
            indent = (int)Math.Round(rowFormat.RowIndent * 20f);
        }
        else
        {
            indent = (int)Math.Round(rowFormat.LeftIndent * 20f);
        }
        // The indent is written as a plain integer via `ToString`, not through
        // `FormatRoundedNumber` like the other measurements here.
        writer.WriteEncodedAttribute("w:tblInd", namespaceMap["w:tblInd"], indent.ToString());
        writer.WriteEncodedAttribute("w:type", namespaceMap["w:type"], "dxa");
        writer.EndElement();
    }

    private void WriteCellSpacing(RowFormat rowFormat)
    {
        // Any value above -1, including 0, is written; -1 or anything lower is skipped.
        if (rowFormat.CellSpacingEx > -1f)
        {
            writer.StartElementInNamespace("w:tblPr", namespaceMap["w:tblPr"]);
            writer.WriteEncodedAttribute("w:tblCellSpacing", namespaceMap["w:tblCellSpacing"], FormatRoundedNumber(rowFormat.CellSpacingEx * 20f));
            writer.WriteEncodedAttribute("w:type", namespaceMap["w:type"], "dxa");
            writer.EndElement();
        }
    }

    private void WriteFramePosition(PreferredWidth2 width)
    {
        writer.StartElementInNamespace(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
        // The `None` and `Auto` kinds share one branch. `Percentage` scales `vpg()` by 50, so 40
        // becomes 2000. `Point` passes `vpg()` unscaled, unlike the ×20 used elsewhere. Any other
        // kind writes no attributes, but the element is still opened and closed.
        ImageKind kind = width.vph();
        switch (kind)
        {
            case ImageKind.None:
            case ImageKind.Auto:
                writer.WriteEncodedAttribute(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
                writer.WriteEncodedAttribute(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
                break;
            case ImageKind.Percentage:
                writer.WriteEncodedAttribute(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], FormatRoundedNumber(width.vpg() * 50f));
                writer.WriteEncodedAttribute(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
                break;
            case ImageKind.Point:
                writer.WriteEncodedAttribute(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], FormatRoundedNumber(width.vpg()));
                writer.WriteEncodedAttribute(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], BookmarkStart.b("", 16));
                break;
        }
        writer.EndElement();
    }

    private void WriteTablePositioning(RowFormat.TablePositioning positioning)
    {
        string value;
        // The X and Y positions are written only when flags 61 and 62 are set. Top and bottom
        // distances are written only when non-zero, while left and right are always written, even
        // at 0.
        writer.StartElementInNamespace("w:tblpPr", namespaceMap["w:tblpPr"]);
        value = null;
        if (positioning.jcv(61))
        {
            value = FormatRoundedNumber(positioning.HorizPositionEx * 20f);
            writer.WriteEncodedAttribute("w:tblpX", namespaceMap["w:tblpX"], value);
        }
        if (positioning.jcv(62))
        {
            value = FormatRoundedNumber(positioning.VertPositionEx * 20f);
            writer.WriteEncodedAttribute("w:vertAnchor", namespaceMap["w:vertAnchor"], value);
        }
        if (positioning.DistanceFromTop != 0f)
        {
            value = FormatRoundedNumber(positioning.DistanceFromTop * 20f);
            writer.WriteEncodedAttribute("w:topFromText", namespaceMap["w:topFromText"], value);
        }
        if (positioning.DistanceFromBottom != 0f)
        {
            value = FormatRoundedNumber(positioning.DistanceFromBottom * 20f);
            writer.WriteEncodedAttribute("w:bottomFromText", namespaceMap["w:bottomFromText"], value);
        }
        value = FormatRoundedNumber(positioning.DistanceFromLeft * 20f);
        writer.WriteEncodedAttribute("w:leftFromText", namespaceMap["w:leftFromText"], value);
        value = FormatRoundedNumber(positioning.DistanceFromRight * 20f);
        writer.WriteEncodedAttribute("w:rightFromText", namespaceMap["w:rightFromText"], value);
        // These helpers add attributes to the still-open `w:tblpPr` element, so they must run
        // before its `EndElement`.
        WriteVerticalRelation(positioning.VertRelationTo);
        // A column relation, a left position and a vertical position of `None` are all skipped
        // here and add nothing to the element.
        if (positioning.HorizRelationTo != HorizontalRelation.Column)
        {
            WriteHorizontalRelation(positioning.HorizRelationTo);
        }
        if (positioning.HorizPositionAbs != HorizontalPosition.Left)
        {
            WriteHorizontalPosition(positioning.HorizPositionAbs);
        }
        if (positioning.VertPositionAbs != VerticalPosition.None)
        {
            WriteVerticalAlignment(positioning.VertPositionAbs);
        }
        writer.EndElement();
        // When overlap is allowed the method stops here. Otherwise a second, separate element
        // built from `BookmarkStart.b` strings follows the closed `w:tblpPr`.
        if (positioning.TableOverlap)
        {
            return;
        }
        writer.StartElementInNamespace(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
        writer.WriteEncodedAttribute(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)], BookmarkStart.b("", 19));
        writer.EndElement();
    }

    private void WriteRowAlignment(RowFormat rowFormat)
    {
        // A bidirectional row writes an empty `w:textAlignment` element before the alignment
        // element; the two are siblings, not nested.
        if (rowFormat.Bidi)
        {
            writer.StartElementInNamespace("w:textAlignment", namespaceMap["w:textAlignment"]);
            writer.EndElement();
        }
        writer.StartElementInNamespace("w:tblpPr", namespaceMap["w:tblpPr"]);
        RowAlignment alignment = rowFormat.HorizontalAlignment;
        switch (alignment)
        {
            case RowAlignment.Center:
                writer.WriteFullAttribute("w:val", "w:jc", namespaceMap["w:jc"], "center");
                break;
            case RowAlignment.Right:
                writer.WriteFullAttribute("w:val", "w:jc", namespaceMap["w:jc"], "right");
                break;
            // `Left` and any other `RowAlignment` value not listed fall through to "left", so a
            // justification value is always written.
            default:
                writer.WriteFullAttribute("w:val", "w:jc", namespaceMap["w:jc"], "left");
                break;
        }
        writer.EndElement();
    }

    private void WriteHorizontalPosition(HorizontalPosition position)
    {
        // Members not listed, such as `Left`, leave the value null, and it is passed on unchanged.
        string value = null;
        switch (position)
        {
            case HorizontalPosition.Inside:
                value = "inside";
                break;
            case HorizontalPosition.Center:
                value = "center";
                break;
            case HorizontalPosition.Outside:
                value = "outside";
                break;
            case HorizontalPosition.Right:
                value = "right";
                break;
        }
        writer.WriteEncodedAttribute("w:horzAnchor", namespaceMap["w:horzAnchor"], value);
    }

    private void WriteVerticalAlignment(VerticalPosition position)
    {
        // The vertical position and the vertical relation both write `w:vertAnchor`. An unlisted
        // position, such as `None`, passes null on.
        string value = null;
        switch (position)
        {
            case VerticalPosition.Inside:
                value = "inside";
                break;
            case VerticalPosition.Center:
                value = "center";
                break;
            case VerticalPosition.Outside:
                value = "outside";
                break;
            case VerticalPosition.Top:
                value = "top";
                break;
            case VerticalPosition.Bottom:
                value = "bottom";
                break;
        }
        writer.WriteEncodedAttribute("w:vertAnchor", namespaceMap["w:vertAnchor"], value);
    }

    private void WriteVerticalRelation(VerticalRelation relation)
    {
        // `Paragraph` maps to "text". Any other relation leaves the value null, which is passed to
        // the writer as is.
        string value = null;
        switch (relation)
        {
            case VerticalRelation.Page:
                value = "page";
                break;
            case VerticalRelation.Margin:
                value = "margin";
                break;
            case VerticalRelation.Paragraph:
                value = "text";
                break;
        }
        writer.WriteEncodedAttribute("w:vertAnchor", namespaceMap["w:vertAnchor"], value);
    }

    private void WriteHorizontalRelation(HorizontalRelation relation)
    {
        // `Column` maps to "text", although `WriteTablePositioning` skips this call for `Column`.
        // Unlisted relations pass null on.
        string value = null;
        switch (relation)
        {
            case HorizontalRelation.Margin:
                value = "margin";
                break;
            case HorizontalRelation.Page:
                value = "page";
                break;
            case HorizontalRelation.Column:
                value = "text";
                break;
        }
        writer.WriteEncodedAttribute("w:horzAnchor", namespaceMap["w:horzAnchor"], value);
    }
    #endregion
}
