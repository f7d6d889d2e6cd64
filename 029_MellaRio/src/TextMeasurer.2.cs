/*
 * Measures text widths for one cell, choosing between the workbook's normal font and the cell's
 * own format font. AvailableWidth sums the column widths over the cell's merge area, or takes its
 * single column, and caches the total. IsSingleFont and Prepare look up the cell's format font,
 * falling back to its parent format. When that font differs from the normal font in name, style or
 * size, they build a primary key for the normal font and a secondary key for the cell font and run
 * CalcPrimary and CalcSecondary; otherwise both operands end up as the normal font. When the
 * cell's root is linked, character widths are reported as 0 and text widths as a fixed 11.
 */
using System;

internal partial class TextMeasurer : CalculationBase
{
    private Cell3 cell;

    /// <summary>
    /// Negative means not yet computed. AvailableWidth fills it once and keeps it for the life of
    /// this instance, so later column width changes are not seen.
    /// </summary>
    private double width = -1.0;

    internal TextMeasurer(Cell3 cell)
        : base(false)
    {
        this.cell = cell;
    }

    public virtual int GetCharWidth(string text, char c)
    {
        // A linked root short-circuits to 0 without consulting the base measurement.
        if (cell.GetRoot().IsLinked())
        {
            return 0;
        }
        return base.GetCharWidth(text, c);
    }

    public override double AvailableWidth
    {
        get
        {
            if (width < 0.0)
            {
                CellRange2 range = cell.GetMergeArea();
                if (range != null)
                {
                    // Example: a merge starting at column 2 spanning 3 columns sums the widths of
                    // columns 2, 3 and 4.
                    int column = range.FirstColumn;
                    int end = column + range.ColumnCount;
                    SheetDataWriter writer = cell.Workbook2();
                    // The loop initializer replaces the -1 sentinel with 0 before accumulating.
                    for (width = 0.0; column < end; column++)
                    {
                        width += writer.GetColumnWidthChars(column);
                    }
                }
                else
                {
                    width = cell.Workbook2().GetColumnWidthChars(cell.GetColumn());
                }
            }
            return width;
        }
    }

    protected override int GetTextWidth(string text)
    {
        if (cell.GetRoot().IsLinked())
        {
            return 11;
        }
        return base.GetTextWidth(text);
    }

    protected override bool IsSingleFont
    {
        get
        {
            // Once operands exist, from an earlier call or from Prepare, the answer only compares
            // them; otherwise this getter builds and computes both as a side effect.
            if (primaryOperand != null)
            {
                return primaryOperand.IsSameAs(secondaryOperand);
            }
            int index = cell.ComputeIndex();
            // Index 15, a negative index or one past the format list counts as single font without
            // any font lookup.
            if (index == 15 || index < 0 || index >= cell.Workbook2().Workbook.Formats().Count)
            {
                return true;
            }
            SheetShape normalFormat = cell.Workbook2().Workbook.Styles.NormalFormat();
            FontFormat defaultFont = normalFormat.ChildShapes();
            SheetShape format = cell.Workbook2().Workbook.Formats()[index];
            FontFormat font = format.ExistingChildShapes();
            // A format without its own font falls back to its parent from Shape(); reaching none,
            // or the normal format, means the cell uses the default font.
            if (font == null)
            {
                format = format.Shape();
                if (format == null || ReferenceEquals(format, normalFormat))
                {
                    return true;
                }
                font = format.ExistingChildShapes();
                if (font == null)
                {
                    return true;
                }
            }
            // When the name or style differs, both keys are built with (true, null) and share no
            // native font.
            if (font.Style() != defaultFont.Style() || font.FontName() != defaultFont.FontName())
            {
                primaryOperand = new FontCacheKey(defaultFont.FontName(), defaultFont.FontSizePoints(), defaultFont.Style(), true, null);
                CalcPrimary();
                secondaryOperand = new FontCacheKey(font.FontName(), font.FontSizePoints(), font.Style(), true, null);
                CalcSecondary();
                return false;
            }
            // When only the size differs, primary gets a native font from ImageUtil.GetFont for
            // the normal name and style, and secondary reuses that same native font at the cell's
            // size.
            if (font.FontSizePoints() != defaultFont.FontSizePoints())
            {
                primaryOperand = new FontCacheKey(defaultFont.FontName(), defaultFont.FontSizePoints(), defaultFont.Style(), ImageUtil.GetFont(defaultFont.FontName(), defaultFont.Style()));
                CalcPrimary();
                secondaryOperand = new FontCacheKey(font.FontName(), font.FontSizePoints(), font.Style(), primaryOperand.NativeFont);
                CalcSecondary();
                return false;
            }
            return true;
        }
    }

    protected override void PrepareOperands()
    {
        FontFormat font = cell.Workbook2().Workbook.Styles.NormalFormat().ChildShapes();
        // A secondary key that already has the normal font's name and style is reused. At the same
        // size the whole key is reused; otherwise only its native font is reused, with the normal
        // size.
        if (secondaryOperand != null && secondaryOperand.Style == font.Style() && secondaryOperand.FamilyName == font.FontName())
        {
            if (secondaryOperand.EmSize == font.FontSizePoints())
            {
                primaryOperand = secondaryOperand;
                CalcPrimary();
                return;
            }
            if (secondaryOperand.NativeFont != null)
            {
                primaryOperand = new FontCacheKey(font.FontName(), font.FontSizePoints(), font.Style(), secondaryOperand.NativeFont);
                CalcPrimary();
                return;
            }
        }
        // Fallback when nothing can be reused: a fresh key for the normal font.
        primaryOperand = new FontCacheKey(font.FontName(), font.FontSizePoints(), font.Style(), true, null);
        CalcPrimary();
    }

    protected override void Prepare()
    {
        // Same format and parent-font lookup as IsSingleFont.
        int index = cell.ComputeIndex();
        if (index != 15 && index >= 0 && index < cell.Workbook2().Workbook.Formats().Count)
        {
            SheetShape normalFormat = cell.Workbook2().Workbook.Styles.NormalFormat();
            FontFormat defaultFont = normalFormat.ChildShapes();
            SheetShape format = cell.Workbook2().Workbook.Formats()[index];
            FontFormat font = format.ExistingChildShapes();
            if (font == null)
            {
                format = format.Shape();
                if (format != null && !ReferenceEquals(format, normalFormat))
                {
                    font = format.ExistingChildShapes();
                }
            }
            if (font != null)
            {
                if (font.Style() != defaultFont.Style() || font.FontName() != defaultFont.FontName())
                {
                    // Unlike IsSingleFont, an existing primary is kept here and only the secondary
                    // is rebuilt.
                    if (primaryOperand == null)
                    {
                        primaryOperand = new FontCacheKey(defaultFont.FontName(), defaultFont.FontSizePoints(), defaultFont.Style(), true, null);
                        CalcPrimary();
                    }
                    secondaryOperand = new FontCacheKey(font.FontName(), font.FontSizePoints(), font.Style(), true, null);
                    CalcSecondary();
                    return;
                }
                if (font.FontSizePoints() != defaultFont.FontSizePoints())
                {
                    // The size-only branch always rebuilds both keys so they share the freshly
                    // fetched native font.
                    primaryOperand = new FontCacheKey(defaultFont.FontName(), defaultFont.FontSizePoints(), defaultFont.Style(), ImageUtil.GetFont(defaultFont.FontName(), defaultFont.Style()));
                    CalcPrimary();
                    secondaryOperand = new FontCacheKey(font.FontName(), font.FontSizePoints(), font.Style(), primaryOperand.NativeFont);
                    CalcSecondary();
                    return;
                }
            }
        }
        // Reached when the cell has no distinct font: ensure a primary, then make the secondary
        // the same key so both measure with the normal font.
        if (primaryOperand == null)
        {
            PrepareOperands();
        }
        secondaryOperand = primaryOperand;
        CalcSecondary();
    }
}
