/*
 * Writes table-row and table-positioning settings through the shared writer field, usually as an
 * element opened with aezt, given values with aezp and closed with a parameterless aezq. Element
 * and attribute names come from BookmarkStart.b with a per-method key, and the same result indexes
 * the tagNames map for a second argument. Lengths in points are multiplied by 20 and rounded to
 * whole twips, and percentages are multiplied by 50. Most methods write nothing when a value is
 * unset, negative or zero, so a caller cannot count on an element appearing. The position and
 * relation helpers only add attributes, so they must run while WriteTablePositioning has its
 * element open.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Paddings
    /// </summary>
    private void WritePaddings(Paddings paddings)
    {
        int key = 0;
        // A side is written only when it is zero or more and its HasKey flag is set (2 for top, 1
        // for left, 3 for bottom, 4 for right), so a negative or unset side produces no element.
        // Sides go out in the order top, left, bottom, right.
        if (paddings.Top >= 0f && paddings.HasKey(2))
        {
            this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
            // Points become twips here: a top padding of 5.5 gives 110 before RoundToIntegerText
            // turns it into text.
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.RoundToIntegerText(paddings.Top * 20f));
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            this.writer.aezq();
        }
        if (paddings.Left >= 0f && paddings.HasKey(1))
        {
            this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.RoundToIntegerText(paddings.Left * 20f));
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            this.writer.aezq();
        }
        if (paddings.Bottom >= 0f && paddings.HasKey(3))
        {
            this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.RoundToIntegerText(paddings.Bottom * 20f));
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            this.writer.aezq();
        }
        if (paddings.Right >= 0f && paddings.HasKey(4))
        {
            this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.RoundToIntegerText(paddings.Right * 20f));
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
            this.writer.aezq();
        }
    }

    private void WriteRowLayout(RowFormat rowFormat, Table table)
    {
        int key = 5;
        // Only the default (zero) LayoutType value causes output; any other layout leaves the row
        // without this element.
        if (rowFormat.LayoutType == default(LayoutType))
        {
            this.writer.aezt(BookmarkStart.b("6", key), this.tagNames[BookmarkStart.b("6", key)]);
            this.writer.aezp(BookmarkStart.b("6", key), this.tagNames[BookmarkStart.b("6", key)], BookmarkStart.b("7", key));
            this.writer.aezq();
        }
    }

    /// <summary>
    /// RowFormat - Shading
    /// </summary>
    private void WriteRowShading(RowFormat rowFormat)
    {
        int key = 10;
        // Nothing is written unless the row has value 108 or 110 set; either one alone is enough.
        if (!rowFormat.HasValue(108) && !rowFormat.HasValue(110))
        {
            return;
        }
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        // Color.Empty means no colour was set, so it falls back to a fixed string instead of a hex
        // value from ColorToHex.
        if (rowFormat.BackColor != Color.Empty)
        {
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.ColorToHex(rowFormat.BackColor));
        }
        else
        {
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        }
        // The texture name goes through the four-argument aezq overload before the parameterless
        // aezq closes the element opened above.
        string value = this.GetTextureName(rowFormat.TextureStyle);
        this.writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], value);
        this.writer.aezq();
    }

    /// <summary>
    /// RowFormat - Default cell border
    /// </summary>
    private void WriteRowBorders(RowFormat rowFormat)
    {
        int key = 6;
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        // WriteBorders writes while this element is open, so its output nests between this aezt
        // and the closing aezq.
        this.WriteBorders(rowFormat.Borders, 8);
        this.writer.aezq();
    }

    /// <summary>
    /// RowFormat - Row indent (in twips)
    /// </summary>
    private void WriteRowIndent(RowFormat rowFormat)
    {
        int key = 19;
        // A zero indent writes nothing; any other value, negative ones included, is written.
        if (rowFormat.RowIndent == 0f)
        {
            return;
        }
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        int indent = 0;
        if (!rowFormat.HasKey(4340) && rowFormat.RowIndent == 0f)
        {
            indent = (int)Math.Round((double)(rowFormat.LeftIndent * 20f));
        }
        else
        {
            // Math.Round on a double rounds halves to even, so an indent of 0.125 points (2.5
            // twips) is written as 2, and 18 points as 360.
            indent = (int)Math.Round((double)(rowFormat.RowIndent * 20f));
        }
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], indent.ToString());
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        this.writer.aezq();
    }

    /// <summary>
    /// RowFormat - Spacing between cells
    /// </summary>
    private void WriteCellSpacing(RowFormat rowFormat)
    {
        int key = 1;
        // The negated greater-than also sends NaN to the early return; zero and any value above -1
        // are written, so 1.5 points becomes 30.
        if (!(rowFormat.CellSpacingEx > -1f))
        {
            return;
        }
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.RoundToIntegerText(rowFormat.CellSpacingEx * 20f));
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        this.writer.aezq();
    }

    /// <summary>
    /// Preferred width
    /// </summary>
    private void WriteCellWidth(PreferredWidth width)
    {
        int key = 4;
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        // ResolvedWidthType picks the branch; a type outside the listed cases still opens and
        // closes the element but writes no attributes.
        WidthType2 widthType = width.ResolvedWidthType;
        switch (widthType)
        {
            case WidthType2.None:
            case WidthType2.Auto:
                // None and Auto share one output made of two fixed strings, with no numeric width.
                this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            case WidthType2.Percentage:
                // Percentages are scaled by 50, so a width of 50 percent is written as 2500.
                this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.RoundToIntegerText(width.WidthValue * 50f));
                this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            case WidthType2.Point:
                // A point width is passed to RoundToIntegerText without any scaling.
                this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], this.RoundToIntegerText(width.WidthValue));
                this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
        }
        this.writer.aezq();
    }

    /// <summary>
    /// Row definition - Alignment
    /// </summary>
    private void WriteRowAlignment(RowFormat rowFormat)
    {
        int key = 9;
        // A right-to-left row first gets a separate element, opened and closed at once, before the
        // alignment element.
        if (rowFormat.Bidi)
        {
            this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
            this.writer.aezq();
        }
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        RowAlignment rowAlignment = rowFormat.HorizontalAlignment;
        switch (rowAlignment)
        {
            case RowAlignment.Center:
                this.writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            case RowAlignment.Right:
                this.writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
            // Left and every other alignment value share this default branch.
            default:
                this.writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                break;
        }
        this.writer.aezq();
    }

    private void WriteTablePositioning(RowFormat.TablePositioning positioning)
    {
        int key = 17;
        // The value variable is reused as scratch for each converted length.
        string value = null;
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        // Horizontal and vertical offsets depend on HasValue(61) and HasValue(62), not on the
        // offset itself, so an offset of 0 that was set is still written.
        if (positioning.HasValue(61))
        {
            value = this.RoundToIntegerText(positioning.HorizPositionEx * 20f);
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], value);
        }
        if (positioning.HasValue(62))
        {
            value = this.RoundToIntegerText(positioning.VertPositionEx * 20f);
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], value);
        }
        // Top and bottom distances are skipped when zero, while the left and right distances below
        // are always written, even as 0.
        if (positioning.DistanceFromTop != 0f)
        {
            value = this.RoundToIntegerText(positioning.DistanceFromTop * 20f);
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], value);
        }
        if (positioning.DistanceFromBottom != 0f)
        {
            value = this.RoundToIntegerText(positioning.DistanceFromBottom * 20f);
            this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], value);
        }
        value = this.RoundToIntegerText(positioning.DistanceFromLeft * 20f);
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], value);
        value = this.RoundToIntegerText(positioning.DistanceFromRight * 20f);
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], value);
        // The vertical relation is always written. The horizontal relation and both absolute
        // positions are written only when they differ from their default, or from Left for the
        // horizontal position.
        this.WriteVerticalRelation(positioning.VertRelationTo);
        if (positioning.HorizRelationTo != default(HorizontalRelation))
        {
            this.WriteHorizontalRelation(positioning.HorizRelationTo);
        }
        if (positioning.HorizPositionAbs != HorizontalPosition.Left)
        {
            this.WriteHorizontalPosition(positioning.HorizPositionAbs);
        }
        if (positioning.VertPositionAbs != default(VerticalPosition))
        {
            this.WriteVerticalPosition(positioning.VertPositionAbs);
        }
        // The positioning element closes before the overlap check, so the early return below never
        // leaves an element open.
        this.writer.aezq();
        if (positioning.TableOverlap)
        {
            return;
        }
        // A second, separate element follows only when TableOverlap is false.
        this.writer.aezt(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)]);
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
        this.writer.aezq();
    }

    /// <summary>
    /// Position - Horizontal
    /// </summary>
    private void WriteHorizontalPosition(HorizontalPosition position)
    {
        int key = 5;
        string text = null;
        // Left and any value outside these four cases leave text null; WriteTablePositioning never
        // calls this for Left.
        switch (position)
        {
            case HorizontalPosition.Center:
                text = BookmarkStart.b("", key);
                break;
            case HorizontalPosition.Right:
                text = BookmarkStart.b("", key);
                break;
            case HorizontalPosition.Inside:
                text = BookmarkStart.b("", key);
                break;
            case HorizontalPosition.Outside:
                text = BookmarkStart.b("", key);
                break;
        }
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], text);
    }

    /// <summary>
    /// Location - Vertical 
    /// </summary>
    private void WriteVerticalPosition(VerticalPosition position)
    {
        int key = 5;
        string str = null;
        // Values outside these five cases leave str null, which is still passed to aezp; the
        // caller calls this only for non-default values.
        switch (position)
        {
            case VerticalPosition.Top:
                str = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Center:
                str = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Bottom:
                str = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Inside:
                str = BookmarkStart.b("", key);
                break;
            case VerticalPosition.Outside:
                str = BookmarkStart.b("", key);
                break;
        }
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], str);
    }

    /// <summary>
    /// Location relation - Vertical
    /// </summary>
    private void WriteVerticalRelation(VerticalRelation relation)
    {
        int key = 13;
        string text = null;
        // WriteTablePositioning calls this for every relation, so a value outside these three
        // cases reaches aezp with null text.
        switch (relation)
        {
            case VerticalRelation.Margin:
                text = BookmarkStart.b("", key);
                break;
            case VerticalRelation.Page:
                text = BookmarkStart.b("", key);
                break;
            case VerticalRelation.Paragraph:
                text = BookmarkStart.b("", key);
                break;
        }
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], text);
    }

    /// <summary>
    /// Location relation - Horizontal
    /// </summary>
    private void WriteHorizontalRelation(HorizontalRelation relation)
    {
        int key = 2;
        string text = null;
        // Only non-default relations reach this method; a value outside the three cases leaves
        // text null.
        switch (relation)
        {
            case HorizontalRelation.Column:
                text = BookmarkStart.b("", key);
                break;
            case HorizontalRelation.Margin:
                text = BookmarkStart.b("", key);
                break;
            case HorizontalRelation.Page:
                text = BookmarkStart.b("", key);
                break;
        }
        this.writer.aezp(BookmarkStart.b("", key), this.tagNames[BookmarkStart.b("", key)], text);
    }
}
