/*
 * Writes table row and cell formatting for a document package as groups on the shared writer
 * field: each group is opened with aexu, filled with aexr value calls, and ended with a bare aexs
 * call. Every name passed to the writer comes from BookmarkStart.b with a per-method key, and its
 * namespace is looked up in namespaceMap under that same name. Lengths are multiplied by 20 and
 * turned into integer text before writing. The position and relation helpers write values only, so
 * they must run while WriteTablePositioning has its group open.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Emits one group per side, in the fixed order top, left, bottom, right, each holding the
    /// scaled width and a second fixed value. A side is written only when its value is zero or more
    /// and paddings.HasKey reports its key (2 for top, 1 for left, 3 for bottom, 4 for right). A
    /// negative side or an unset key writes nothing for that side, and with no side qualifying the
    /// method writes nothing at all.
    /// </summary>
    private void WriteCellPadding(Paddings paddings)
    {
        int key = 16;
        if (paddings.Top >= 0f && paddings.HasKey(2))
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            // Example: a top padding of 5.4 gives 5.4 * 20 = 108, which RoundToIntegerText turns
            // into text.
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(paddings.Top * 20f));
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            writer.aexs();
        }
        if (paddings.Left >= 0f && paddings.HasKey(1))
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(paddings.Left * 20f));
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            writer.aexs();
        }
        if (paddings.Bottom >= 0f && paddings.HasKey(3))
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(paddings.Bottom * 20f));
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            writer.aexs();
        }
        if (paddings.Right >= 0f && paddings.HasKey(4))
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(paddings.Right * 20f));
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            writer.aexs();
        }
    }

    /// <summary>
    /// Writes a single group only when the row layout is Fixed; any other layout type leaves the
    /// output untouched.
    /// </summary>
    private void WriteRowLayout(RowFormat rowFormat, Table table)
    {
        int key = 15;
        if (rowFormat.LayoutType == LayoutType.Fixed)
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            writer.aexs();
        }
    }

    private void WriteRowShading(RowFormat rowFormat)
    {
        int key = 7;
        // Returns before opening anything unless at least one of the values 108 or 110 is set on
        // the row format, so rows with neither get no shading group.
        if (!rowFormat.HasValue(108) && !rowFormat.HasValue(110))
        {
            return;
        }
        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Color.Empty marks a missing background color; in that case a fixed value is written in
        // place of the hex text from ColorToHex.
        if (rowFormat.BackColor != Color.Empty)
        {
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], ColorToHex(rowFormat.BackColor));
        }
        else
        {
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }
        // The texture value from GetTextureValue goes through the four-argument aexs overload
        // before the final bare aexs call.
        string texture = GetTextureValue(rowFormat.TextureStyle);
        writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], texture);
        writer.aexs();
    }

    /// <summary>
    /// Always writes a border group, even when the row sets no borders, and leaves its contents to
    /// WriteBorders with the row's borders and the number 8, ending the group only after
    /// WriteBorders returns.
    /// </summary>
    private void WriteRowBorders(RowFormat rowFormat)
    {
        int key = 18;
        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        WriteBorders(rowFormat.Borders, 8);
        writer.aexs();
    }

    private void WriteRowIndent(RowFormat rowFormat)
    {
        int key = 11;
        // Only a zero indent writes nothing; negative and positive indents are both written.
        if (rowFormat.RowIndent == 0f)
        {
            return;
        }
        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Unlike the other methods, this one rounds with Math.Round, whose default midpoint
        // rounding goes to the nearest even number: 1.5 gives 30, while 0.125 gives 2.5 and rounds
        // to 2.
        int indent = (int)Math.Round(rowFormat.RowIndent * 20f);
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], indent.ToString());
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        writer.aexs();
    }

    private void WriteCellSpacing(RowFormat rowFormat)
    {
        int key = 13;
        // The test is strictly greater than -1, so a spacing of -1 or below writes nothing, while
        // zero and negative values above -1 are still written; 0.75 becomes 15.
        if (rowFormat.CellSpacingEx > -1f)
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(rowFormat.CellSpacingEx * 20f));
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            writer.aexs();
        }
    }

    /// <summary>
    /// Opens one group and fills it according to the unit from width.voh(): None and Auto write two
    /// fixed values, Percentage scales width.vog() by 50, and Twips writes width.vog() unscaled.
    /// Any other unit leaves the group empty, but it is still opened and ended.
    /// </summary>
    private void WriteFrameProperties(PreferredWidth2 width)
    {
        int key = 16;
        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        switch (width.voh())
        {
            case WidthUnit2.None:
            case WidthUnit2.Auto:
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            case WidthUnit2.Percentage:
                // Example: a value of 40 gives 40 * 50 = 2000.
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(width.vog() * 50f));
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            case WidthUnit2.Twips:
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], RoundToIntegerText(width.vog()));
                writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
        }
        writer.aexs();
    }

    private void WriteRowAlignment(RowFormat rowFormat)
    {
        int key = 9;
        // A right-to-left row gets an extra empty group written before the alignment group; rows
        // without Bidi get only the alignment group.
        if (rowFormat.Bidi)
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexs();
        }
        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        switch (rowFormat.HorizontalAlignment)
        {
            case RowAlignment.Center:
                writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            case RowAlignment.Right:
                writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            // Every alignment other than Center and Right falls to this branch.
            default:
                writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
        }
        writer.aexs();
    }

    /// <summary>
    /// Writes one group with the floating table's offsets, distances, relations and anchors, then,
    /// only when TableOverlap is false, a second separate group after the first has ended.
    /// Horizontal and vertical positions are written only when jci reports flags 61 and 62. Top and
    /// bottom distances are written only when non-zero, while left and right distances are always
    /// written, zero included.
    /// </summary>
    private void WriteTablePositioning(RowFormat.TablePositioning positioning)
    {
        int key = 5;
        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        string value = null;
        if (positioning.jci(61))
        {
            // Example: a horizontal position of 72 gives 72 * 20 = 1440 before RoundToIntegerText
            // turns it into text.
            value = RoundToIntegerText(positioning.HorizPositionEx * 20f);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
        }
        if (positioning.jci(62))
        {
            value = RoundToIntegerText(positioning.VertPositionEx * 20f);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
        }
        if (positioning.DistanceFromTop != 0f)
        {
            value = RoundToIntegerText(positioning.DistanceFromTop * 20f);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
        }
        if (positioning.DistanceFromBottom != 0f)
        {
            value = RoundToIntegerText(positioning.DistanceFromBottom * 20f);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
        }
        value = RoundToIntegerText(positioning.DistanceFromLeft * 20f);
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
        value = RoundToIntegerText(positioning.DistanceFromRight * 20f);
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
        // The relation and position helpers call aexr only, so their values land in the group
        // opened above; calling them after the closing aexs would place them outside it. The
        // vertical relation is always written, whereas the horizontal relation, horizontal
        // position and vertical position are skipped at their default, Left and default values
        // respectively.
        WriteVerticalRelation(positioning.VertRelationTo);
        if (positioning.HorizRelationTo != default(HorizontalRelation))
        {
            WriteHorizontalRelation(positioning.HorizRelationTo);
        }
        if (positioning.HorizPositionAbs != HorizontalPosition.Left)
        {
            WriteHorizontalPosition(positioning.HorizPositionAbs);
        }
        if (positioning.VertPositionAbs != default(VerticalPosition))
        {
            WriteVerticalPosition(positioning.VertPositionAbs);
        }
        writer.aexs();
        if (!positioning.TableOverlap)
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            writer.aexs();
        }
    }

    /// <summary>
    /// Maps the position to a fixed value and writes it; members without a case, including Left,
    /// leave value null, and it is passed to aexr as null. WriteTablePositioning calls this only
    /// for positions other than Left.
    /// </summary>
    private void WriteHorizontalPosition(HorizontalPosition position)
    {
        int key = 1;
        string value = null;
        switch (position)
        {
            case HorizontalPosition.Center:
                value = BookmarkStart.b("", key);
                break;
            case HorizontalPosition.Right:
                value = BookmarkStart.b("", key);
                break;
            case HorizontalPosition.Inside:
                value = BookmarkStart.b("", key);
                break;
            case HorizontalPosition.Outside:
                value = BookmarkStart.b("", key);
                break;
        }
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
    }

    /// <summary>
    /// Same pattern for vertical anchors: Top, Center, Bottom, Inside and Outside each have a case,
    /// and any other member passes null.
    /// </summary>
    private void WriteVerticalPosition(VerticalPosition position)
    {
        int key = 9;
        string value = null;
        switch (position)
        {
            case VerticalPosition.Top:
                value = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Center:
                value = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Bottom:
                value = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Inside:
                value = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Outside:
                value = BookmarkStart.b("", key);
                break;
        }
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
    }

    /// <summary>
    /// Writes the vertical relation for Margin, Page or Paragraph; WriteTablePositioning calls it
    /// unconditionally, so any other member reaches aexr with a null value.
    /// </summary>
    private void WriteVerticalRelation(VerticalRelation relation)
    {
        int key = 15;
        string value = null;
        switch (relation)
        {
            case VerticalRelation.Margin:
                value = BookmarkStart.b("", key);
                break;
            case VerticalRelation.Page:
                value = BookmarkStart.b("", key);
                break;
            case VerticalRelation.Paragraph:
                value = BookmarkStart.b("", key);
                break;
        }
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
    }

    /// <summary>
    /// Handles Column, Margin and Page; its caller skips the default relation value, and any other
    /// member passes null.
    /// </summary>
    private void WriteHorizontalRelation(HorizontalRelation relation)
    {
        int key = 18;
        string value = null;
        switch (relation)
        {
            case HorizontalRelation.Column:
                value = BookmarkStart.b("", key);
                break;
            case HorizontalRelation.Margin:
                value = BookmarkStart.b("", key);
                break;
            case HorizontalRelation.Page:
                value = BookmarkStart.b("", key);
                break;
        }
        writer.aexr(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], value);
    }
}
