/*
 * Draws a stepped drop shadow for text: several copies of the text path, each outlined with a
 * round-joined pen and then filled, shifted from the given origin or rectangle in steps opposite
 * to the configured offset. Configure selects a solid shadow color or a caller-supplied brush and
 * sets the offsets. Until it is called both offsets are 0 and nothing is drawn. Only the shadow
 * copies are drawn here. Measuring reports the extent of one unshifted path plus the outline
 * width, without the offsets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 109

internal class ShadowedTextRenderer : TextEffectBase
{
    #region  
    
    protected Color ShadowFillColor;
    protected Color ShadowOutlineColor;
    protected int ShadowOutlineWidth;
    /// <summary>
    /// The number of shadow copies is the smaller of the two offset magnitudes, so if either offset
    /// is 0 no copy is drawn.
    /// </summary>
    protected int ShadowOffsetX;
    protected int ShadowOffsetY;
    /// <summary>
    /// Read only when ShadowUseSolidFill is false and never disposed here, so the caller keeps
    /// ownership.
    /// </summary>
    protected Brush ShadowFillBrush;
    protected bool ShadowUseSolidFill;
    
    #endregion

    #region  

    /// <summary>
    /// The fill color and both offsets keep their default values until Configure is called.
    /// </summary>
    public ShadowedTextRenderer()
    {
        ShadowOutlineWidth = 2;
        ShadowFillBrush = null;
        ShadowUseSolidFill = true;
    }

    #endregion

    #region  
    
    /// <summary>
    /// Leaves any earlier brush in place; setting ShadowUseSolidFill makes drawing ignore it.
    /// </summary>
    public void Configure(Color fillColor, Color outlineColor, int outlineWidth, int offsetX, int offsetY)
    {
        ShadowFillColor = fillColor;
        ShadowUseSolidFill = true;
        ShadowOutlineColor = outlineColor;
        ShadowOutlineWidth = outlineWidth;
        ShadowOffsetX = offsetX;
        ShadowOffsetY = offsetY;
    }

    public void Configure(Brush fillBrush, Color outlineColor, int outlineWidth, int offsetX, int offsetY)
    {
        ShadowFillBrush = fillBrush;
        ShadowUseSolidFill = false;
        ShadowOutlineColor = outlineColor;
        ShadowOutlineWidth = outlineWidth;
        ShadowOffsetX = offsetX;
        ShadowOffsetY = offsetY;
    }

    public override bool DrawText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Point origin, StringFormat format)
    {
        int step;
        GraphicsPath path;
        int steps;
        Pen pen;
        SolidBrush solidBrush;

        // Both branches end with steps equal to the smaller offset magnitude; this branch covers
        // equal magnitudes.
        if (Math.Abs(ShadowOffsetX) == Math.Abs(ShadowOffsetY))
        {
            // With offsets (3, -3) there are 3 copies, shifted by (0, 0), (-1, 1) and (-2, 2).
            steps = Math.Abs(ShadowOffsetX);

            step = 0;
            
            // Steps run from 0 to steps - 1, so the first copy sits exactly at the origin and the
            // last stops one step short of the full negated offset.
            while (step < steps)
            {
                path = new GraphicsPath();
                
                // Shifts use integer math evaluated as (step * -offset) / steps, truncating toward
                // zero: with offsets (5, 3), steps is 3, the x shifts are 0, -1, -3 and the y
                // shifts are 0, -1, -2.
                path.AddString(
                    text,
                    family,
                    (int) style,
                    emSize,
                    new Point(origin.X + step * -ShadowOffsetX / steps,
                              origin.Y + step * -ShadowOffsetY / steps),
                    format);
                
                // A new pen is made for every copy and disposed at once; each copy is outlined
                // before it is filled, so the fill covers the inner half of the outline and later
                // copies paint over earlier ones.
                pen = new Pen(ShadowOutlineColor, ShadowOutlineWidth);
                pen.LineJoin = LineJoin.Round;
                canvas.DrawPath(pen, path);
                pen.Dispose();
                
                if (!ShadowUseSolidFill)
                {
                    canvas.FillPath(ShadowFillBrush, path);
                }
                else
                {
                    solidBrush = new SolidBrush(ShadowFillColor);
                    canvas.FillPath(solidBrush, path);
                    solidBrush.Dispose();
                }
                
                // Each copy's path is freed before the next one is built.
                path.Dispose();
                step++;
            }
        }
        else
        {
            // With unequal magnitudes the copy count is the smaller one, while the larger offset
            // still spans its full distance, so copies spread further along that axis: with
            // offsets (6, 2), steps is 2 and the copies sit at (0, 0) and (-3, -1).
            if (Math.Abs(ShadowOffsetX) < Math.Abs(ShadowOffsetY))
            {
                steps = Math.Abs(ShadowOffsetX);
            }
            else
            {
                steps = Math.Abs(ShadowOffsetY);
            }

            step = 0;
            
            while (step < steps)
            {
                path = new GraphicsPath();
                
                path.AddString(
                    text,
                    family,
                    (int) style,
                    emSize,
                    new Point(origin.X + step * -ShadowOffsetX / steps,
                              origin.Y + step * -ShadowOffsetY / steps),
                    format);
                
                pen = new Pen(ShadowOutlineColor, ShadowOutlineWidth);
                pen.LineJoin = LineJoin.Round;
                canvas.DrawPath(pen, path);
                pen.Dispose();
                
                if (!ShadowUseSolidFill)
                {
                    canvas.FillPath(ShadowFillBrush, path);
                }
                else
                {
                    solidBrush = new SolidBrush(ShadowFillColor);
                    canvas.FillPath(solidBrush, path);
                    solidBrush.Dispose();
                }

                path.Dispose();
                step++;
            }
        }

        return true;
    }

    /// <summary>
    /// Same stepping as the origin overload, but each copy moves the layout rectangle's position
    /// while keeping its width and height.
    /// </summary>
    public override bool DrawText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Rectangle layout, StringFormat format)
    {
        int step;
        GraphicsPath path = default(GraphicsPath);
        int steps;
        Pen pen;
        SolidBrush solidBrush;

        if (Math.Abs(ShadowOffsetX) == Math.Abs(ShadowOffsetY))
        {
            steps = Math.Abs(ShadowOffsetX);
            
            step = 0;
            
            while (step < steps)
            {
                path = new GraphicsPath();
                
                path.AddString(
                    text,
                    family,
                    (int) style,
                    emSize,
                    new Rectangle(layout.X + step * -ShadowOffsetX / steps,
                                  layout.Y + step * -ShadowOffsetY / steps,
                                  layout.Width,
                                  layout.Height),
                    format);
                
                pen = new Pen(ShadowOutlineColor, ShadowOutlineWidth);
                pen.LineJoin = LineJoin.Round;
                canvas.DrawPath(pen, path);
                pen.Dispose();
                
                if (!ShadowUseSolidFill)
                {
                    canvas.FillPath(ShadowFillBrush, path);
                }
                else
                {
                    solidBrush = new SolidBrush(ShadowFillColor);
                    canvas.FillPath(solidBrush, path);
                    solidBrush.Dispose();
                }
                
                path.Dispose();
                step++;
            }
        }
        else
        {
            if (Math.Abs(ShadowOffsetX) < Math.Abs(ShadowOffsetY))
            {
                steps = Math.Abs(ShadowOffsetX);
            }
            else
            {
                steps = Math.Abs(ShadowOffsetY);
            }

            step = 0;
            
            while (step < steps)
            {
                path = new GraphicsPath();
                
                path.AddString(
                    text,
                    family,
                    (int) style,
                    emSize,
                    new Rectangle(layout.X + step * -ShadowOffsetX / steps,
                                  layout.Y + step * -ShadowOffsetY / steps,
                                  layout.Width,
                                  layout.Height),
                    format);
                
                pen = new Pen(ShadowOutlineColor, ShadowOutlineWidth);
                pen.LineJoin = LineJoin.Round;
                canvas.DrawPath(pen, path);
                pen.Dispose();
                
                if (!ShadowUseSolidFill)
                {
                    canvas.FillPath(ShadowFillBrush, path);
                }
                else
                {
                    solidBrush = new SolidBrush(ShadowFillColor);
                    canvas.FillPath(solidBrush, path);
                    solidBrush.Dispose();
                }

                path.Dispose();
                step++;
            }
        }

        // Returns true whether or not any copy was drawn.
        return (true);
    }

    /// <summary>
    /// Measures one unshifted copy: the extents come from MeasurePathOrigin seeded with the origin,
    /// then grow by the shadow outline width converted to pixels; the offsets play no part.
    /// </summary>
    public override bool MeasureText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Point origin, StringFormat format,
        ref float extentX, ref float extentY)
    {
        GraphicsPath path;
        bool succeeded;
        float penX, penY;
        
        path = new GraphicsPath();
        path.AddString(text, family, (int) style, emSize, origin, format);
        
        extentX = origin.X;
        extentY = origin.Y;
        
        succeeded = TextPathMetrics.MeasurePathOrigin(canvas, path, ref extentX, ref extentY);
        path.Dispose();
        
        if (succeeded)
        {
            penX = 0.0f;
            penY = 0.0f;
            // Only ShadowOutlineWidth is converted, since this renderer uses no separate stroke
            // pen; the default of 2 is turned into pixels before being added.
            succeeded = TextPathMetrics.ConvertToPixels(canvas, ShadowOutlineWidth, 0.0f, ref penX, ref penY);
            
            if (succeeded)
            {
                extentX += penX;
                extentY += penX;
                return (true);
            }
        }
        
        // False when either the path measurement or the pixel conversion fails.
        return (false);
    }

    /// <summary>
    /// This overload seeds the extents with the rectangle's size rather than a position.
    /// </summary>
    public override bool MeasureText(Canvas canvas, FontFamily family, FontStyle style, int emSize,
        string text, Rectangle layout, StringFormat format,
        ref float extentX, ref float extentY)
    {
        GraphicsPath path;
        bool succeeded;
        float penX, penY;
        
        path = new GraphicsPath();
        path.AddString(text, family, (int) style, emSize, layout, format);
        
        extentX = layout.Width;
        extentY = layout.Height;
        
        succeeded = TextPathMetrics.MeasurePathOrigin(canvas, path, ref extentX, ref extentY);
        path.Dispose();

        if (succeeded)
        {
            penX = 0.0f;
            penY = 0.0f;
            succeeded = TextPathMetrics.ConvertToPixels(canvas, ShadowOutlineWidth, 0.0f, ref penX, ref penY);

            if (succeeded)
            {
                extentX += penX;
                extentY += penX;

                return (true);
            }
        }

        return (false);
    }

    #endregion
}
