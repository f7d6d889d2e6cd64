/*
 * Converts a GDI+ font's design metrics (em height, cell ascent and descent, line spacing) into
 * sizes in points, or in pixels through the unit converter, for the page unit of a bound Graphics.
 * A font-taking constructor or Initialize stores the font and binds a Graphics, falling back to a
 * lazily created 1×1 bitmap Graphics; every measurement needs that step first, since each reads
 * font and displayGraphics. Each method scales a design-unit value by SizeInPoints divided by em
 * height, then switches on PageUnit, throwing for any unit but Point or Pixel. The line-spacing
 * flag sends LineHeight to the adjusted full-height calculation.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using Spire.Layouting;

internal class FontSizeMeasurer : IDisposable
{
    private Graphics graphics;
    private Graphics displayGraphics;
    private Font font;
    private UnitConverter unitConverter;
    /// <summary>
    /// When true, ComputeLineSpacing, and so LineHeight, returns ComputeFullHeight instead of the
    /// family's own line spacing.
    /// </summary>
    private bool lineSpacingUsed;
    private bool cellMetricsUsed;


    /// <summary>
    /// Returns whether the line height is computed from the adjusted cell metrics.
    /// </summary>
    internal bool IsLineSpacingUsed()
    {
        return lineSpacingUsed;
    }

    /// <summary>
    /// Specifies whether the line height is computed from the adjusted cell metrics.
    /// </summary>
    internal void SetLineSpacingUsed(bool value)
    {
        lineSpacingUsed = value;
    }

    internal bool IsCellMetricsUsed()
    {
        return cellMetricsUsed;
    }

    internal void SetCellMetricsUsed(bool value)
    {
        cellMetricsUsed = value;
    }




    #region Properties

    /// <summary>
    /// Returns the cell ascent in units of displayGraphics.PageUnit.
    /// </summary>
    public double Ascent
    {
        get
        {
            return ComputeAscent();
        }
    }

    /// <summary>
    /// Returns the cell descent in units of displayGraphics.PageUnit.
    /// </summary>
    public double Descent
    {
        get
        {
            return ComputeDescent();
        }
    }

    /// <summary>
    /// Returns the line height in units of displayGraphics.PageUnit.
    /// </summary>
    public double LineHeight
    {
        get
        {
            return ComputeLineSpacing();
        }
    }

    /// <summary>
    /// Returns the size of the font in units of displayGraphics.PageUnit.
    /// </summary>
    public double ComputeEmSize()
    {
        int emHeight = font.FontFamily.GetEmHeight(font.Style);

        // Multiplying and dividing by the same em height leaves SizeInPoints, so the point result
        // is the font size itself; for example, 12 pt gives 12.
        double emSizePoints = (font.SizeInPoints * emHeight) / (double)emHeight;

        switch (displayGraphics.PageUnit)
        {
            case GraphicsUnit.Point:
                return emSizePoints;
            case GraphicsUnit.Pixel:
                // Pixel page units hand the point value to the converter that SetGraphics built
                // for displayGraphics, as in each Compute method below.
                return unitConverter.Convert(emSizePoints, PrintUnits.Point);
            default:
                throw new NotImplementedException();
        }
    }

    protected Graphics GetMeasureGraphics()
    {
        // Created on first use and reused afterwards; Dispose releases it.
        if (graphics == null)
        {
            Bitmap b = new Bitmap(1, 1);
            graphics = Graphics.FromImage(b);
        }
        return graphics;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves font and displayGraphics null, so Initialize must run before any property or Compute
    /// call.
    /// </summary>
    public FontSizeMeasurer()
    {
    }

    public FontSizeMeasurer(Font font)
    {
        Initialize(null, font);
    }

    public FontSizeMeasurer(Font font, Graphics displayGraphics)
    {
        Initialize(displayGraphics, font);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Disposes displayGraphics too, including one the caller passed in, so ownership of that
    /// Graphics passes to this object; the font is only dropped, not disposed.
    /// </summary>
    public void Dispose()
    {
        if (graphics != null)
        {
            graphics.Dispose();
            graphics = null;
        }
        if (displayGraphics != null)
        {
            displayGraphics.Dispose();
            displayGraphics = null;
        }
        if (unitConverter != null)
        {
            unitConverter.Dispose();
            unitConverter = null;
        }
        font = null;
    }

    public void Initialize(Graphics displayGraphics, Font font)
    {
        // Checked before any field changes, so a null font leaves the previous font and graphics
        // in place.
        if (font == null)
            throw new ArgumentNullException("font");
        this.font = font;
        SetGraphics(displayGraphics);
    }

    public void SetGraphics(Graphics displayGraphics)
    {
        // A null argument selects the internal 1×1 bitmap Graphics, and the converter is rebuilt
        // for whichever Graphics is chosen.
        this.displayGraphics = displayGraphics != null ? displayGraphics : GetMeasureGraphics();
        unitConverter = new UnitConverter(this.displayGraphics);
    }

    /// <summary>
    /// Returns the cell ascent in units of displayGraphics.PageUnit.
    /// </summary>
    public double ComputeAscent()
    {
        int emHeight = font.FontFamily.GetEmHeight(font.Style);
        int cellAscent = font.FontFamily.GetCellAscent(font.Style);

        // Design units scale to points by SizeInPoints / emHeight; for example, a cell ascent of
        // 1800 in an em of 2048 at 12 pt gives 12 × 1800 / 2048 ≈ 10.55 pt.
        double cellAscentPoints = (font.SizeInPoints * cellAscent) / (double)emHeight;

        switch (displayGraphics.PageUnit)
        {
            case GraphicsUnit.Point:
                return cellAscentPoints;
            case GraphicsUnit.Pixel:
                return unitConverter.Convert(cellAscentPoints, PrintUnits.Point);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns the cell ascent plus half of the height that exceeds the em height,
    /// in units of displayGraphics.PageUnit.
    /// </summary>
    public double ComputeLeading()
    {
        int ascent = font.FontFamily.GetCellAscent(font.Style);
        int descent = font.FontFamily.GetCellDescent(font.Style);
        int height = font.FontFamily.GetEmHeight(font.Style);

        // This is how far the cell height exceeds the em height; for example, ascent 1800 +
        // descent 500 − em 2048 = 252. Half of it goes on top of the ascent here, and the rest
        // goes below the descent in ComputeSpacing.
        int addHeight = ascent + descent - height;
        // Integer division truncates toward zero, so an odd surplus of 253 gives 126 here and 127
        // in ComputeSpacing, and a negative surplus of −3 gives −1 here and −2 there.
        int addLeading = addHeight / 2;

        ascent += addLeading;
        // With the numbers above at 12 pt: 12 × (1800 + 126) / 2048 ≈ 11.29 pt.
        double leadingPoints = (font.SizeInPoints * ascent) / (double)height;

        switch (displayGraphics.PageUnit)
        {
            case GraphicsUnit.Point:
                return leadingPoints;
            case GraphicsUnit.Pixel:
                return unitConverter.Convert(leadingPoints, PrintUnits.Point);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns the cell descent in units of displayGraphics.PageUnit.
    /// </summary>
    public double ComputeDescent()
    {
        int emHeight = font.FontFamily.GetEmHeight(font.Style);
        int cellDescent = font.FontFamily.GetCellDescent(font.Style);

        double cellDescentPoints = (font.SizeInPoints * cellDescent) / (double)emHeight;

        switch (displayGraphics.PageUnit)
        {
            case GraphicsUnit.Point:
                return cellDescentPoints;
            case GraphicsUnit.Pixel:
                return unitConverter.Convert(cellDescentPoints, PrintUnits.Point);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns the cell descent plus the rest of the height that exceeds the em height,
    /// in units of displayGraphics.PageUnit.
    /// </summary>
    public double ComputeSpacing()
    {
        int ascent = font.FontFamily.GetCellAscent(font.Style);
        int descent = font.FontFamily.GetCellDescent(font.Style);
        int height = font.FontFamily.GetEmHeight(font.Style);

        int addHeight = ascent + descent - height;
        int addLeading = addHeight / 2;
        // Taking the remainder makes the two parts add back to the whole surplus.
        int descentAddition = addHeight - addLeading;

        descent += descentAddition;
        // For example, a descent of 500 + 126 at 12 pt gives 12 × 626 / 2048 ≈ 3.67 pt.
        double cellDescentExceedPoints = (font.SizeInPoints * descent) / (double)height;

        switch (displayGraphics.PageUnit)
        {
            case GraphicsUnit.Point:
                return cellDescentExceedPoints;
            case GraphicsUnit.Pixel:
                return unitConverter.Convert(cellDescentExceedPoints, PrintUnits.Point);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns the line height in units of displayGraphics.PageUnit.
    /// </summary>
    public double ComputeLineSpacing()
    {
        if (IsLineSpacingUsed())
            return ComputeFullHeight();

        int emHeight = font.FontFamily.GetEmHeight(font.Style);
        int lineSpacing = font.FontFamily.GetLineSpacing(font.Style);

        double lineSpacePoints = (font.SizeInPoints * lineSpacing) / (double)emHeight;

        switch (displayGraphics.PageUnit)
        {
            case GraphicsUnit.Point:
                return lineSpacePoints;
            case GraphicsUnit.Pixel:
                return unitConverter.Convert(lineSpacePoints, PrintUnits.Point);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns the line height built from the adjusted ascent and descent plus extra spacing,
    /// in units of displayGraphics.PageUnit.
    /// </summary>
    public double ComputeFullHeight()
    {
        int ascent = font.FontFamily.GetCellAscent(font.Style);
        int descent = font.FontFamily.GetCellDescent(font.Style);
        int height = font.FontFamily.GetEmHeight(font.Style);

        int addHeight = ascent + descent - height;
        int addLeading = addHeight / 2;

        int descentAddition = addHeight - addLeading;

        unchecked
        {
            // Extra space is 30% of the raw cell height, truncated, less the surplus already
            // spread over ascent and descent, and floored at zero; for example, (int)(0.30 × 2300)
            // = 690, and 690 − 252 leaves 438.
            int space = unchecked((int)(0.30 * (ascent + descent)));
            space = unchecked((int)space - addHeight);

            int overflow;
            if (space > 0)
            {
                overflow = space;
            }
            else
            {
                overflow = 0;
            }
            addHeight = overflow;

        }

        ascent += addLeading;
        descent += descentAddition;
        // The adjusted ascent plus descent already equals the cell height plus the surplus, so the
        // sum is the cell height plus the larger of the surplus and 30% of the cell height: 1926 +
        // 626 + 438 = 2990, which is 2300 + 690.
        int lineSpacing = ascent + descent + addHeight;
        unchecked
        {
            // At 12 pt: 12 × 2990 / 2048 ≈ 17.52 pt.
            double lineSpacingPoints = (font.SizeInPoints * lineSpacing) / (double)height;

            switch (displayGraphics.PageUnit)
            {
                case GraphicsUnit.Point:
                    return lineSpacingPoints;
                case GraphicsUnit.Pixel:
                    return unitConverter.Convert(lineSpacingPoints, PrintUnits.Point);
                default:
                    throw new NotImplementedException();
            }
        }
    }

    #endregion
}
