/*
 * Computes a font's ascent, descent, line spacing and size from its family's design metrics,
 * scaled to the font's point size and returned in the page unit of a Graphics. Initialize stores
 * the font and a Graphics. If no Graphics is given, a per-thread Graphics over a 1×1 bitmap is
 * created once and reused. Each property reads PageUnit on every call: it returns points
 * unchanged, converts to pixels through the UnitConverter built for that Graphics, and throws
 * NotSupportedException for any other unit.
 */
#region
using System.Drawing;
#endregion

using System;
using Spire.Layouting;

internal class FontMetrics
{
    /// <summary>
    /// ThreadStatic gives each thread its own lazily created measuring Graphics, so one thread's
    /// instance is never handed to another.
    /// </summary>
    [ThreadStatic]
    private static System.Drawing.Graphics _measurementContextGraphics;

    /// <summary>
    /// Set by Initialize and read by every property, so Initialize must run before any metric is
    /// read.
    /// </summary>
    private System.Drawing.Graphics _graphics;
    private System.Drawing.Font _font;
    /// <summary>
    /// Rebuilt from _graphics in each Initialize call, so it always matches the current Graphics.
    /// </summary>
    private UnitConverter _unitConvertor;

    #region Public properties

    public double Ascent
    {
        get
        {
            int cellAscent = _font.FontFamily.GetCellAscent(_font.Style);
            int emHeight = _font.FontFamily.GetEmHeight(_font.Style);
            //size of font
            float sizeInPoints = _font.SizeInPoints;

            // Design units scale by point size over em height. A 12 pt font with cell ascent 1600
            // and em height 2048 gives 12 × 1600 / 2048 = 9.375 pt. The product is computed in
            // float before it is widened to double.
            double heightOfAscent = (double)(sizeInPoints * cellAscent) / (double)emHeight;

            GraphicsUnit pageUnit = _graphics.PageUnit;
           
            switch (pageUnit)
            {
                case GraphicsUnit.Point:
                    return heightOfAscent;
                case GraphicsUnit.Pixel:
                    return _unitConvertor.PointToPixel(heightOfAscent, PrintUnits.Point);
            }
            // Reached for any page unit other than Point or Pixel.
            throw new NotSupportedException();
        }
    }

    public double Descent
    {
        get
        {
            int cellDescent = _font.FontFamily.GetCellDescent(_font.Style);
            int emHeight = _font.FontFamily.GetEmHeight(_font.Style);
            //size of font
            float sizeInPoints = _font.SizeInPoints;

            // Same scaling as Ascent, using the cell descent instead.
            double heightOfDescent = (double)(sizeInPoints * cellDescent) / (double)emHeight;
            
            GraphicsUnit pageUnit = _graphics.PageUnit;

            switch (pageUnit)
            {
                case GraphicsUnit.Point:
                    return heightOfDescent;
                case GraphicsUnit.Pixel:
                    return _unitConvertor.PointToPixel(heightOfDescent, PrintUnits.Point);
            }
            throw new NotSupportedException();
        }
    }

    public double LineSpacing
    {
        get
        {
            int linespacing = _font.FontFamily.GetLineSpacing(_font.Style);
            int emHeight = _font.FontFamily.GetEmHeight(_font.Style);
            //size of font
            float sizeInPoints = _font.SizeInPoints;

            // Same scaling as Ascent, applied to the baseline-to-baseline distance that
            // GetLineSpacing returns.
            double lineSpacing = (double)(sizeInPoints * linespacing) / (double)emHeight;
            GraphicsUnit pageUnit = _graphics.PageUnit;

            switch (pageUnit)
            {
                case GraphicsUnit.Point:
                    return lineSpacing;
                case GraphicsUnit.Pixel:
                    return _unitConvertor.PointToPixel(lineSpacing, PrintUnits.Point);
            }
            throw new NotSupportedException();
        }
    }

    public double Size
    {
        get
        {
            int emHeight = _font.FontFamily.GetEmHeight(_font.Style);
            //size of font
            float sizeInPoints = _font.SizeInPoints;

            // The em height cancels, so before unit conversion the result equals SizeInPoints, for
            // example 12 × 2048 / 2048 = 12.
            double size = (double)(sizeInPoints * emHeight) / (double)emHeight;

            GraphicsUnit pageUnit = _graphics.PageUnit;

            switch (pageUnit)
            {
                case GraphicsUnit.Pixel:
                    return _unitConvertor.PointToPixel(size, PrintUnits.Point);
                case GraphicsUnit.Point:
                    return size;
            }
            throw new NotSupportedException();
        }
    }
    #endregion

    #region Default constructors and default initialization
    
    /// <summary>
    /// Leaves every field null, so any metric read before Initialize fails on a null reference.
    /// </summary>
    public FontMetrics()
    {
    }

    public FontMetrics(Font font)
    {
        Initialize(null, font);
    }

    public FontMetrics(Font font, Graphics graphics)
    {
        Initialize(graphics, font);
    }

    /// <summary>
    /// A null font throws ArgumentNullException before anything is stored. A null graphics is
    /// allowed and falls back to the shared measuring Graphics.
    /// </summary>
    public void Initialize(Graphics graphics, Font font)
    {
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        this._font = font;
        Initialize(graphics);
    }

    /// <summary>
    /// Can be called on its own to change the target Graphics while keeping the current font. The
    /// converter is recreated to match.
    /// </summary>
    public void Initialize(Graphics graphics)
    {
        this._graphics = graphics != null ? graphics : CreateMeasureGraphics;
        _unitConvertor = new UnitConverter(_graphics);
    }

    #endregion


    #region Internal functions and private functions

    protected System.Drawing.Graphics CreateMeasureGraphics
    {
        get
        {
            if (_measurementContextGraphics == null)
            {
                // The bitmap is only a surface for Graphics.FromImage. Nothing in this class draws
                // on it.
                Bitmap imageBitmap = new Bitmap(1, 1);
                _measurementContextGraphics = Graphics.FromImage(imageBitmap);
            }
            return _measurementContextGraphics;
        }
    }

    #endregion
}
