/*
 * Translates GDI+ text and fill calls into drawing on a PDF canvas. Each text method checks its
 * arguments and calls FlushPending. It then converts the GDI brush, font and format to PDF ones
 * and gets a horizontal scaling factor and the measured text size from MeasureFitScale. The text
 * is drawn either at a point from ComputeTextOrigin or inside a rectangle, and ResetState closes
 * the call. Simulated bold passes a pen from CreatePen along with the fill brush so glyph outlines
 * are stroked as well as filled. RestoreContainer brings back the PDF state saved for a GDI
 * container and makes the clip region be applied again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
    {
    /// <summary>
    /// Draws text with no GDI StringFormat. When MeasureFitScale returns a factor other than 1, a
    /// format carrying that factor as a percentage is created and the box width is divided by the
    /// factor. For example, a factor of 0.8 with width 100 gives scaling 80 and width 125, and 125
    /// × 0.8 brings the drawn width back to 100.
    /// </summary>
    public void DrawText(string text, Font gdiFont, Brush gdiBrush, RectangleF layoutRect)
        {
        PdfBrush brush = null; 
        PdfFontBase font = null;
        SizeF layoutSize;
        float hsf;
        PdfStringFormat stringFormat = null;
        PointF location;
        if (text == null)
            {
            throw new ArgumentNullException("text");
            }
        if (gdiFont == null)
            {
            throw new ArgumentNullException("font");
            }
        if (gdiBrush == null)
            {
            throw new ArgumentNullException("brush");
            }
        FlushPending();
        brush = ConvertBrush(gdiBrush);
        font = CreateFont(text, gdiFont);
        // The measured text size comes back in layoutSize, which ComputeTextOrigin uses to align
        // text placed at a point.
        hsf = MeasureFitScale(text, font, layoutRect, out layoutSize, null);
        if (hsf != 1)
            {
            stringFormat = new PdfStringFormat();
            stringFormat.HorizontalScalingFactor = hsf * 100;
            layoutRect.Width = layoutRect.Width / hsf;
            }
        // A box with zero width and zero height means the text is anchored at a point rather than
        // laid out in a rectangle. A fresh format is used for alignment when no scaling format was
        // made.
        if (layoutRect.Width == 0 && layoutRect.Height == 0)
            {
            if (stringFormat == null)
                {
                location = ComputeTextOrigin(layoutRect.Location, layoutRect.Size, layoutSize, new PdfStringFormat(), 0);
                if (font.IsSimulateBold == false)
                    {
                    this.GetCanvas().DrawString(text, font, brush, location);
                    }
                else
                    {
                    // The pen is built from the fill brush and the font size, so the stroke
                    // thickens the glyphs to imitate bold.
                    this.GetCanvas().DrawString(text, font, CreatePen(brush, font.Size), brush, location);
                    }
                }
            else
                {
                location = ComputeTextOrigin(layoutRect.Location, layoutRect.Size, layoutSize, stringFormat, 0);
                if (font.IsSimulateBold == false)
                    {
                    this.GetCanvas().DrawString(text, font, brush, location, stringFormat);
                    }
                else
                    {
                    this.GetCanvas().DrawString(text, font, CreatePen(brush, font.Size), brush, location, stringFormat);
                    }
                }
            }
        else
            {
            // When only a width is given, the height falls back to the GDI font's line height so
            // the rectangle is not zero tall.
            if (layoutRect.Height == 0)
                {
                layoutRect.Height = gdiFont.Height;
                }
            if (font.IsSimulateBold == true)
                {
                this.GetCanvas().DrawString(text, font, CreatePen(brush, font.Size), brush, layoutRect, stringFormat);
                }
            else
                if (stringFormat == null)
                    {
                    this.GetCanvas().DrawString(text, font, brush, layoutRect);
                    }
                else
                    {
                    this.GetCanvas().DrawString(text, font, brush, layoutRect, stringFormat);
                    }
            }
        ResetState();
        }
    /// <summary>
    /// Works like the overload without a format, and adds two behaviours. Spare box width is spread
    /// between characters. NoWrap, LineLimit and NoClip together, with no trimming and Near
    /// alignments, are treated as a point draw so the text is not confined to the box.
    /// </summary>
    public void DrawText(string text, Font gdiFont, Brush gdiBrush, RectangleF layoutRect, StringFormat format)
        {
        PdfBrush brush = null;
        PdfStringFormat pdfFormat = null;
        PdfFontBase font = null;
        SizeF layoutSize;
        float hsf;
        StringFormatFlags stringFormatFlags;
        bool noClip;
        if (text == null)
            {
            throw new ArgumentNullException("text");
            }
        if (gdiFont == null)
            {
            throw new ArgumentNullException("font");
            }
        if (gdiBrush == null)
            {
            throw new ArgumentNullException("brush");
            }
        if (format == null)
            {
            throw new ArgumentNullException("format");
            }
        FlushPending();
        brush = ConvertBrush(gdiBrush);
        pdfFormat = ConvertStringFormat(format);
        font = CreateFont(text, gdiFont);
        // Both starting values are overwritten by MeasureFitScale's out parameter and return
        // value.
        layoutSize = layoutRect.Size;
        hsf = 1;
        hsf = MeasureFitScale(text, font, layoutRect, out layoutSize, pdfFormat);
        if (hsf != 1)
            {
            if (pdfFormat == null)
                {
                pdfFormat = new PdfStringFormat();
                }
            pdfFormat.HorizontalScalingFactor = hsf * 100;
            }
        stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        noClip = (format.FormatFlags & stringFormatFlags) == stringFormatFlags
            && format.Trimming == StringTrimming.None
            && format.Alignment == StringAlignment.Near
            && format.LineAlignment == StringAlignment.Near;
        // Justification for a box wider than the text, measured with any scaling applied. The
        // leftover width divided by the character count becomes CharacterSpacing. For example, a
        // box of 120 and text measuring 100 across 5 characters gives a spacing of 4.
        // Single-character strings are skipped.
        if (layoutRect.Width > font.MeasureString(text, pdfFormat).Width && text.Length > 1)
            {
            float sh = 0;
            SizeF sSize = font.MeasureString(text, pdfFormat);
            float Sdd = sSize.Width;
            float d = layoutRect.Width - Sdd;
            sh = d / text.Length;
            pdfFormat.CharacterSpacing = sh;
            }
        // In this branch the unscaled rectangle only feeds alignment. The text goes to a point and
        // is not clipped to the box.
        if ((layoutRect.Width == 0 && layoutRect.Height == 0) || noClip)
            {
            PointF p = ComputeTextOrigin(layoutRect.Location, layoutRect.Size, layoutSize, pdfFormat, 0);
            if (font.IsSimulateBold == false)
                {
                this.GetCanvas().DrawString(text, font, brush, p, pdfFormat);
                }
            else
                {
                this.GetCanvas().DrawString(text, font, CreatePen(brush, font.Size), brush, p.X, p.Y, pdfFormat);
                }
            }
        else
            {
            // The width is divided by the scaling factor only here, after the noClip test and the
            // justification have used the unscaled width. A zero width takes the measured width.
            // Otherwise a zero height takes the measured height.
            layoutRect.Width = layoutRect.Width / hsf;
            if (layoutRect.Width == 0)
                {
                layoutRect.Width = layoutSize.Width;
                }
            else if (layoutRect.Height == 0)
                {
                layoutRect.Height = layoutSize.Height;
                }
            // A zero or negative width after adjustment skips drawing entirely, but ResetState
            // still runs.
            if (layoutRect.Width > 0)
                {
                if (font.IsSimulateBold == false)
                    {
                    this.GetCanvas().DrawString(text, font, brush, layoutRect, pdfFormat);
                    }
                else
                    {
                    this.GetCanvas().DrawString(text, font, CreatePen(brush, font.Size), brush, layoutRect, pdfFormat);
                    }
                }
            }
        ResetState();
        }
    /// <summary>
    /// Prepares the text like the formatted DrawText, then draws it rotated. The canvas is saved,
    /// translated to the computed origin and rotated by the angle, and the string is drawn at (0,0)
    /// before Restore. The transform therefore affects this string only.
    /// </summary>
    public void DrawRotatedText(string text, Font gdiFont, Brush gdiBrush, RectangleF layoutRect, StringFormat format, float angle)
        {
        PdfBrush brush = null;
        PdfStringFormat pdfFormat = null;
        PdfFontBase font = null;
        SizeF layoutSize;
        float hsf;
        StringFormatFlags stringFormatFlags;
        bool noClip;
        PointF p;
        if (text == null)
            {
            throw new ArgumentNullException("text");
            }
        if (gdiFont == null)
            {
            throw new ArgumentNullException("font");
            }
        if (gdiBrush == null)
            {
            throw new ArgumentNullException("brush");
            }
        if (format == null)
            {
            throw new ArgumentNullException("format");
            }
        FlushPending();
        brush = ConvertBrush(gdiBrush);
        pdfFormat = ConvertStringFormat(format);
        font = CreateFont(text, gdiFont);
        layoutSize = layoutRect.Size;
        hsf = 1;
        hsf = MeasureFitScale(text, font, layoutRect, out layoutSize, pdfFormat);
        if (hsf != 1)
            {
            if (pdfFormat == null)
                {
                pdfFormat = new PdfStringFormat();
                }
            pdfFormat.HorizontalScalingFactor = hsf * 100;
            }
        stringFormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        noClip = (format.FormatFlags & stringFormatFlags) == stringFormatFlags
            && format.Trimming == StringTrimming.None
            && format.Alignment == StringAlignment.Near
            && format.LineAlignment == StringAlignment.Near;
        // Unlike DrawText, this test counts whitespace-separated parts via Split(), so a single
        // word gets no extra spacing. The spacing itself is still divided by the character count.
        if (layoutRect.Width > font.MeasureString(text, pdfFormat).Width && text.Split().Length > 1)
            {
            float sh = 0;
            SizeF sSize = font.MeasureString(text, pdfFormat);
            float Sdd = sSize.Width;
            float d = layoutRect.Width - Sdd;
            sh = d / text.Length;
            pdfFormat.CharacterSpacing = sh;
            }
        if ((layoutRect.Width == 0 && layoutRect.Height == 0) || noClip)
            {
            p = ComputeTextOrigin(layoutRect.Location, layoutRect.Size, layoutSize, pdfFormat, 0);
            // Right-to-left is cleared on the format after the origin has already been computed
            // from it.
            if (ForceLeftToRight())
                {
                pdfFormat.RightToLeft = false;
                }
            this.GetCanvas().Save();
            this.GetCanvas().TranslateTransform(p.X, p.Y);
            this.GetCanvas().RotateTransform(angle);
            if (font.IsSimulateBold == false)
                {
                this.GetCanvas().DrawString(text, font, brush, PointF.Empty);
                }
            else
                {
                this.GetCanvas().DrawString(text, font, CreatePen(brush, font.Size), brush, PointF.Empty);
                }
            this.GetCanvas().Restore();
            }
        else
            {
            layoutRect.Width = layoutRect.Width / hsf;
            if (layoutRect.Width == 0)
                {
                layoutRect.Width = layoutSize.Width;
                }
            else if (layoutRect.Height == 0)
                {
                layoutRect.Height = layoutSize.Height;
                }
            p = ComputeTextOrigin(layoutRect.Location, layoutRect.Size, layoutSize, pdfFormat, angle);
            // Angles beyond -180 are shifted by 180, so -270 becomes -90. This runs after
            // ComputeTextOrigin, which therefore sees the unshifted angle.
            if (angle < 0 && -angle > 180)
                {
                angle = 180 + angle;
                }
            if (layoutRect.Width > 0)
                {
                this.GetCanvas().Save();
                this.GetCanvas().TranslateTransform(p.X, p.Y);
                this.GetCanvas().RotateTransform(angle);
                if (font.IsSimulateBold == false)
                    {
                    this.GetCanvas().DrawString(text, font, brush, PointF.Empty);
                    }
                else
                    {
                    this.GetCanvas().DrawString(text, font, CreatePen(brush, font.Size), brush, PointF.Empty);
                    }
                this.GetCanvas().Restore();
                }
            }
        ResetState();
        }
    /// <summary>
    /// Offsets the origin according to the format's alignments, leaving Left and Top unchanged.
    /// Center adds half the box width. Right adds the box width minus the text width, only when the
    /// text is narrower: a 200-wide box with 50-wide text moves X by 150. Middle adds half the box
    /// height unless the angle is exactly -90. Bottom mirrors Right vertically.
    /// </summary>
    private PointF ComputeTextOrigin(PointF origin, SizeF boundsSize, SizeF textSize, PdfStringFormat format, float angle)
        {
        PointF location;
        location = origin;
        switch (format.Alignment)
            {
            case PdfTextAlignment.Center:
                location.X += boundsSize.Width / 2;
                break;
            case PdfTextAlignment.Right:
                if (boundsSize.Width > textSize.Width)
                    {
                    location.X += boundsSize.Width - textSize.Width;
                    }
                break;
            }
        switch (format.LineAlignment)
            {
            case PdfVerticalAlignment.Middle:
                if (angle != -90)
                    {
                    location.Y += boundsSize.Height / 2;
                    }
                break;
            case PdfVerticalAlignment.Bottom:
                if (boundsSize.Height > textSize.Height)
                    {
                    location.Y += boundsSize.Height - textSize.Height;
                    }
                break;
            }
        return location;
        }
    /// <summary>
    /// Writes an empty comment to the canvas, then restores the PDF state stored under this
    /// container if one is found. The `as` cast turns any other stored value into null, and no PDF
    /// restore happens in that case. Ending the GDI container follows. The three flags are raised
    /// before the current clip region is intersected again, so the clip is rebuilt to match the
    /// restored state.
    /// </summary>
    public void RestoreContainer(GraphicsContainer container) 
        {
        PdfGraphicsState state;
        if (container == null)
            {
            throw new ArgumentNullException("container");
            }
        this.GetCanvas().WriteComment("");
        state = savedStates[container] as PdfGraphicsState;
        if (state != null)
            {
            this.GetCanvas().Restore(state);
            }
        GetGraphics().EndContainer(container);
        this.clipDirty = true;
        this.isFlushing = true;
        this.clipChanged = true;
        this.IntersectClipRegion(this.GetClipRegion());
        }
    /// <summary>
    /// Fills the polygon through the given points on the canvas with the converted brush. It does
    /// not call FlushPending or ResetState as the other drawing methods do.
    /// </summary>
    public void FillPolygon(Brush gdiBrush, PointF[] points, FillMode fillMode, float tension)
        {
        PdfBrush brush = null;
        if (gdiBrush == null)
            {
            throw new ArgumentNullException("brush");
            }
        brush = ConvertBrush(gdiBrush);
        GetCanvas().DrawPolygon(brush, points);
        }
    /// <summary>
    /// Fills the ellipse inscribed in rect, bracketed by FlushPending and ResetState like the text
    /// methods.
    /// </summary>
    public void FillEllipse(Brush gdiBrush, RectangleF rect)
        {
        PdfBrush brush = null;
        if (gdiBrush == null)
            {
            throw new ArgumentNullException("brush");
            }
        FlushPending();
        brush = ConvertBrush(gdiBrush);
        GetCanvas().DrawEllipse(brush, rect);
        ResetState();
        }
    }
