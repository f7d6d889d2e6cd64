/*
 * Holds an optional fill, font and border set for a cell and copies whichever of them are present
 * onto a CellStyleTarget. The setter methods fill the three parts, ApplyStyle writes them to the
 * target, and CloneFor copies the object for another workbook. No state is shared beyond the three
 * fields, and any part left null is skipped by ApplyStyle.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
internal class CellStyleData
{
    /// <summary>
    /// Font color is copied only when the font's KnownColor differs from this value; otherwise the
    /// target's font color stays as it was.
    /// </summary>
    private const int AutoColorIndex = 32767;
    private XlsBordersCollection borders;
    private XlsFill fill;
    private XlsFont font;
    public XlsFill Fill()
    {
        return this.fill;
    }
    public void Fill(XlsFill value)
    {
        this.fill = value;
    }
    public XlsFont Font()
    {
        return this.font;
    }
    public void Font(XlsFont value)
    {
        this.font = value;
    }
    public XlsBordersCollection Borders()
    {
        return this.borders;
    }
    public void Borders(XlsBordersCollection value)
    {
        this.borders = value;
    }

    /// <summary>
    /// Each part is applied on its own, so a null fill, font or border set leaves the matching
    /// target properties untouched. For example, a style with only a font changes emphasis flags
    /// and maybe color, but no fill or borders.
    /// </summary>
    internal void ApplyStyle(CellStyleTarget target)
    {
        if (this.fill != null)
        {
            target.FillPattern = this.fill.Pattern;
            target.BackColorObject.alu(this.fill.PatternColorObject, true);
            target.OColor.alu(this.fill.OColor, true);
            // Both flags are set together whenever a fill is applied, marking the pattern as
            // present and changed on the target.
            target.IsPatternFormatPresent = true;
            target.IsPatternStyleModified = true;
        }
        if (this.font != null)
        {
            if ((int)this.font.KnownColor != AutoColorIndex)
            {
                target.FontColorObject.alu(this.font.OColor, true);
            }
            target.IsBold = this.font.IsBold;
            target.IsItalic = this.font.IsItalic;
            target.IsStrikeThrough = this.font.IsStrikethrough;
            target.IsSubScript = this.font.IsSubscript;
            target.IsSuperScript = this.font.IsSuperscript;
            target.Underline = this.font.Underline;
        }
        // Returning here skips all four edges at once when no border collection was set.
        if (this.borders == null)
        {
            return;
        }
        // The bottom, left, right and top edges are looked up one by one, and an edge that is
        // missing from the collection keeps the target's current color and style for that side.
        BorderFormat border = (BorderFormat)this.borders[BordersLineType.EdgeBottom];
        if (border != null)
        {
            target.BottomBorderColorObject.alu(border.__nef2d127de37b942baad06145(), true);
            target.BottomBorderStyle = border.__nd4735e3a265e16eee03f5971();
        }
        border = (BorderFormat)this.borders[BordersLineType.EdgeLeft];
        if (border != null)
        {
            target.LeftBorderColorObject.alu(border.__nef2d127de37b942baad06145(), true);
            target.LeftBorderStyle = border.__nd4735e3a265e16eee03f5971();
        }
        border = (BorderFormat)this.borders[BordersLineType.EdgeRight];
        if (border != null)
        {
            target.RightBorderColorObject.alu(border.__nef2d127de37b942baad06145(), true);
            target.RightBorderStyle = border.__nd4735e3a265e16eee03f5971();
        }
        border = (BorderFormat)this.borders[BordersLineType.EdgeTop];
        if (border != null)
        {
            target.TopBorderColorObject.alu(border.__nef2d127de37b942baad06145(), true);
            target.TopBorderStyle = border.__nd4735e3a265e16eee03f5971();
        }
    }
    public CellStyleData CloneFor(XlsWorkbook workbook)
    {
        // MemberwiseClone copies only the field references, so the three parts are then replaced
        // with their own clones. Without this, the copy and the source would share the same
        // border, fill and font objects. Borders and font are cloned against the given workbook,
        // while fill is not.
        CellStyleData clone = (CellStyleData)this.MemberwiseClone();
        clone.borders = (XlsBordersCollection)this.borders.Clone(workbook);
        clone.fill = this.fill.Clone();
        clone.font = this.font.Clone(workbook);
        return clone;
    }
}
