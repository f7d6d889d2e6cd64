/*
 * Renders text and filled shapes given as System.Drawing brushes, fonts and formats onto a PDF
 * drawing surface reached through xpo(). Most public drawing methods follow the same path: check
 * arguments, call ProcessPendingRefresh, convert the brush, font and format to their PDF forms,
 * draw, then call ResetState2. The three text methods share a layout step. MeasureFitScale returns
 * a horizontal scale factor and the measured text size. ComputeAlignedOrigin turns a rectangle and
 * the format's alignment into a single start point when the text is drawn at a point instead of
 * into a box. EndGraphicsContainer restores a PDF state saved for a container and then ends that
 * container.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// draw
/// </summary>
internal partial class PdfGraphicsAdapter : IDisposable
{
    #region Draw string
    /// <summary>
    /// Draw string with the left-top lain at x-y
    /// </summary>
    /// <param name="str">draw string</param>
    /// <param name="font">font</param>
    /// <param name="brush">brush</param>
    /// <param name="rect">position</param>
    public void DrawText(string str, System.Drawing.Font font, Brush brush, RectangleF rect)
    {
        string pdfString = str;
        PdfBrush pdfBrush;
        PdfFontBase pdfFont1;
        SizeF size;
        float scalingFactor;
        PdfStringFormat pdfFormat = null;
        PointF positon;

        // All three null checks run before ProcessPendingRefresh, so a rejected call changes no
        // drawing state.
        if (str == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("3b71f7b9-cb07-4221-bf77-ef6dc77423fd", 7));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("f23e5996-9f33-4def-9c5d-3c49cfdf56c0", 7));
        }
        if (brush == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("1c135eeb-faab-4300-a887-8e295ad6550f", 7));
        }
        // ProcessPendingRefresh here and ResetState2 at the end bracket every drawing call in this
        // method.
        this.ProcessPendingRefresh();
        pdfBrush = this.ToPdfBrush(brush);
        pdfFont1 = this.CreatePdfFont(str, font);
        // No format is passed here, so the fit is measured with default layout; size receives the
        // measured text size used later for alignment.
        scalingFactor = this.MeasureFitScale(pdfString, pdfFont1, rect, out size, null);
        if (scalingFactor != 1f)
        {
            // A format is created only when scaling is needed. For example, a factor of 0.8 gives
            // a HorizontalScalingFactor of 80 and turns a 100-wide box into 125 wide.
            pdfFormat = new PdfStringFormat();
            pdfFormat.HorizontalScalingFactor = scalingFactor * 100;
            rect.Width = rect.Width / scalingFactor;
            // An empty rectangle means "draw at the location" rather than "draw into a box".
            if (rect.Width == 0 && rect.Height == 0)
            {
                // With a zero-size rect, Center adds 0, and the Right and Bottom cases need rect
                // larger than size, so the result is always rect.Location.
                positon = ComputeAlignedOrigin(rect.Location, rect.Size, size, pdfFormat, 0);
                // For simulated bold, the overload also takes a pen built by CreatePen from the
                // brush and font size, alongside the fill brush.
                if (pdfFont1.IsSimulateBold)
                {
                    xpo().DrawString(str, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, positon, pdfFormat);
                }
                else
                {
                    xpo().DrawString(str, pdfFont1, pdfBrush, positon, pdfFormat);
                }
            }
            else
            {
                if (rect.Height == 0)
                {
                    // A box with width but no height falls back to the System.Drawing font height,
                    // so a one-line box is still laid out.
                    rect.Height = (float)font.Height;
                }
                if (pdfFont1.IsSimulateBold)
                {
                    xpo().DrawString(str, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, rect, pdfFormat);
                }
                else
                {
                    xpo().DrawString(str, pdfFont1, pdfBrush, rect, pdfFormat);
                }
            }
        }
        else
        {
            // The unscaled branch mirrors the scaled one but passes no format, except that the
            // origin is computed with a fresh PdfStringFormat.
            if (rect.Width == 0 && rect.Height == 0)
            {
                positon = ComputeAlignedOrigin(rect.Location, rect.Size, size, new PdfStringFormat(), 0);
                if (pdfFont1.IsSimulateBold)
                {
                    xpo().DrawString(str, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, positon);
                }
                else
                {
                    xpo().DrawString(str, pdfFont1, pdfBrush, positon);
                }
            }
            else
            {
                if (rect.Height == 0)
                {
                    rect.Height = (float)font.Height;
                }
                if (pdfFont1.IsSimulateBold)
                {
                    // The cast to PdfStringFormat selects the pen-and-brush rectangle overload
                    // with no format.
                    xpo().DrawString(str, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, rect, (PdfStringFormat)null);
                }
                else
                {
                    xpo().DrawString(str, pdfFont1, pdfBrush, rect);
                }
            }
        }
        ResetState2();
    }

    /// <summary>
    /// Draw string with the left-top lain at x-y
    /// </summary>
    /// <param name="str">draw string</param>
    /// <param name="font">font</param>
    /// <param name="brush">brush</param>
    /// <param name="rect">position</param>
    ///  <param name="format">StringFormat</param>
    public void DrawFormattedText(string str, System.Drawing.Font font, Brush brush, RectangleF rect, StringFormat format)
    {
        if (str == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("2b749fc5-8e82-4dcf-8b03-8a07efa63f23", 3));
        }

        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("76237084-ae93-4fa6-a5a9-f009bd93b45c", 3));
        }

        if (brush == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("70e7e8d7-b09d-4177-8977-6afb0018bc07", 3));
        }

        // Unlike DrawText, a StringFormat is required here, because its flags and alignments
        // decide how the text is placed.
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 3));
        }

        this.ProcessPendingRefresh();
        PdfBrush pdfBrush = this.ToPdfBrush(brush);
        
        // The converted format is measured against, given scaling and spacing, and passed to every
        // draw call below.
        PdfStringFormat pdfFormat = this.ToPdfStringFormat(format);

        PdfFontBase pdfFont1 = this.CreatePdfFont(str, font);
        SizeF size = rect.Size;
        string pdfString = str;
        float scalingFactor = 1f;

        scalingFactor = this.MeasureFitScale(pdfString, pdfFont1, rect, out size, pdfFormat);
        if (scalingFactor != 1f)
        {
            // Only a null result from ToPdfStringFormat is replaced. An existing format keeps its
            // alignment and just gains the scale.
            if (pdfFormat == null)
            {
                pdfFormat = new PdfStringFormat();
            }
            pdfFormat.HorizontalScalingFactor = scalingFactor * 100;
        }
        // NoWrap, LineLimit and NoClip together, with no trimming and Near/Near alignment,
        // describe text that needs no box. Such text is drawn at a point, the same as an empty
        // rectangle.
        StringFormatFlags singleLineFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        bool drawAtPoint = ((format.FormatFlags & singleLineFlags) == singleLineFlags) && (format.Trimming == StringTrimming.None) && (format.Alignment == StringAlignment.Near) && (format.LineAlignment == StringAlignment.Near);
        // Text narrower than the box is widened by spreading the extra width over every character.
        // For example, a box 120 wide with text measuring 100 and 10 characters gives a
        // CharacterSpacing of 2.
        if (rect.Width > pdfFont1.MeasureString(pdfString, pdfFormat).Width)
        {
            if (pdfString.Length > 1)
            {
                char[] c = TextSpacingHelper.qeb;
                TextSpacingHelper.qeh(pdfString, c);

                float wordSpacing = 0;
                float oldLineWidth = pdfFont1.MeasureString(pdfString, pdfFormat).Width;
                float lineWidth1 = rect.Width - oldLineWidth;
                wordSpacing = lineWidth1 / (pdfString.Length);
                pdfFormat.CharacterSpacing = wordSpacing;
            }
        }
        // Both point cases share ComputeAlignedOrigin, which uses the converted format's
        // alignment.
        if ((rect.Width == 0 && rect.Height == 0) || drawAtPoint)
        {
            PointF positon = ComputeAlignedOrigin(rect.Location, rect.Size, size, pdfFormat, 0);
            if (pdfFont1.IsSimulateBold)
            {
                xpo().DrawString(pdfString, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, positon.X, positon.Y, pdfFormat);
            }
            else
            {
                xpo().DrawString(pdfString, pdfFont1, pdfBrush, positon, pdfFormat);
            }
        }
        else
        {
            // The box width is divided by the same factor as in DrawText, and a factor of 1 leaves
            // it unchanged. Only one zero dimension is filled from the measured size: width first,
            // and height only when width is non-zero.
            rect.Width = rect.Width / scalingFactor;
            if (rect.Width == 0)
            {
                rect.Width = (float)size.Width;
            }
            else if (rect.Height == 0)
            {
                rect.Height = size.Height;
            }
            // A box whose width is still zero or negative after the adjustment is not drawn, but
            // ResetState2 still runs.
            if (rect.Width > 0)
            {
                if (pdfFont1.IsSimulateBold)
                {
                    xpo().DrawString(pdfString, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, rect, pdfFormat);
                }
                else
                {
                    xpo().DrawString(pdfString, pdfFont1, pdfBrush, rect, pdfFormat);
                }
            }
        }
        ResetState2();
    }

    /// <summary>
    /// Draw string with the left-top lain at x-y
    /// </summary>
    /// <param name="str">draw string</param>
    /// <param name="font">font</param>
    /// <param name="brush">brush</param>
    /// <param name="rect">position</param>
    /// <param name="format">format</param>
    /// <param name="angle">draw angle</param>
    public void DrawRotatedText(string str, System.Drawing.Font font, Brush brush, RectangleF rect, StringFormat format, float angle)
    {
        if (str == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("99b619cd-1dc3-4178-9536-4f5276a51330", 19));
        }
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("52a895bd-954e-4832-8b95-5cda8c8aebb1", 19));
        }
        if (brush == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("03194b03-4e83-4125-8a78-12d9ee2eb855", 19));
        }
        if (format == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }
        this.ProcessPendingRefresh();
        PdfBrush pdfBrush = this.ToPdfBrush(brush);
        PdfStringFormat pdfFormat = this.ToPdfStringFormat(format);
        PdfFontBase pdfFont1 = this.CreatePdfFont(str, font);
        SizeF size = rect.Size;
        string pdfString = str;
        float scalingFactor = 1f;

        // Scaling and format handling match DrawFormattedText; only the placement and rotation
        // below differ.
        scalingFactor = this.MeasureFitScale(pdfString, pdfFont1, rect, out size, pdfFormat);
        if (scalingFactor != 1f)
        {
            if (pdfFormat == null)
            {
                pdfFormat = new PdfStringFormat();
            }
            pdfFormat.HorizontalScalingFactor = scalingFactor * 100;
        }
        StringFormatFlags singleLineFlags = StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
        bool drawAtPoint = ((format.FormatFlags & singleLineFlags) == singleLineFlags) && (format.Trimming == StringTrimming.None) && (format.Alignment == StringAlignment.Near) && (format.LineAlignment == StringAlignment.Near);
        if (rect.Width > pdfFont1.MeasureString(pdfString, pdfFormat).Width)
        {
            // Split with a null separator splits on whitespace, so spacing is added only when the
            // text has at least one whitespace character. The spacing is still divided by the full
            // character count.
            if (pdfString.Split((char[])null).Length > 1)
            {
                char[] c = TextSpacingHelper.qeb;
                TextSpacingHelper.qeh(pdfString, c);

                float spaceCount = 0;
                float wordSpacing = 0;
                float lineWidth1 = rect.Width - pdfFont1.MeasureString(pdfString, pdfFormat).Width;
                spaceCount = lineWidth1 / (pdfString.Length);
                wordSpacing = spaceCount;
                pdfFormat.CharacterSpacing = wordSpacing;
            }
        }
        if ((rect.Width == 0 && rect.Height == 0) || drawAtPoint)
        {
            PointF positon = ComputeAlignedOrigin(rect.Location, rect.Size, size, pdfFormat, 0);
            // When xpy() returns true, RightToLeft is cleared before drawing.
            if (xpy())
            {
                pdfFormat.RightToLeft = false;
            }
            // Save, translate to the origin, rotate, draw at (0,0), then Restore. The text turns
            // about its own origin, and the transform does not carry over to later drawing.
            xpo().Save();
            xpo().TranslateTransform(positon.X, positon.Y);
            xpo().RotateTransform(angle);
            if (pdfFont1.IsSimulateBold)
            {
                xpo().DrawString(pdfString, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, new PointF(0, 0));
            }
            else
            {
                xpo().DrawString(pdfString, pdfFont1, pdfBrush, new PointF(0, 0));
            }
            xpo().Restore();
        }
        else
        {
            rect.Width = rect.Width / scalingFactor;
            if (rect.Width == 0)
            {
                rect.Width = (float)size.Width;
            }
            else if (rect.Height == 0)
            {
                rect.Height = size.Height;
            }
            // The origin is computed with the caller's angle before it is normalised, so a Middle
            // line alignment at exactly -90 gets no vertical offset.
            PointF pS = ComputeAlignedOrigin(rect.Location, rect.Size, size, pdfFormat, angle);
            // Angles below -180 are folded by adding 180. For example, -270 becomes -90, and -200
            // becomes -20.
            if (angle < 0 && -angle > 180)
            {
                angle = 180 + angle;
            }
            // The rotation and draw are skipped entirely when the adjusted width is not positive.
            if (rect.Width > 0)
            {
                xpo().Save();
                xpo().TranslateTransform(pS.X, pS.Y);
                xpo().RotateTransform(angle);
                if (pdfFont1.IsSimulateBold)
                {
                    xpo().DrawString(pdfString, pdfFont1, CreatePen(pdfBrush, pdfFont1.Size), pdfBrush, new PointF(0, 0));
                }
                else
                {
                    xpo().DrawString(pdfString, pdfFont1, pdfBrush, new PointF(0, 0));
                }
                xpo().Restore();
            }
        }
        ResetState2();
    }
    #endregion

    /// <summary>
    /// Computes the start point for text drawn at a point from the box origin, the box size (rect),
    /// the measured text size and the format's alignments. Left and Top alignment, and any unlisted
    /// value, leave the point unchanged.
    /// </summary>
    private PointF ComputeAlignedOrigin(PointF point, System.Drawing.SizeF rect, System.Drawing.SizeF size, PdfStringFormat format, float angle)
    {
        PointF p = point;
        PdfTextAlignment alignment = format.Alignment;
        switch (alignment)
        {
            case PdfTextAlignment.Center:
                // Center moves to the middle of the box without subtracting half the text width.
                p.X = p.X + (rect.Width / 2);
                break;
            case PdfTextAlignment.Right:
                // Right moves the text so it ends at the box's right edge, but only when the box
                // is wider than the text. For example, x 10, box 100 and text 40 give x 70.
                if (rect.Width > size.Width)
                {
                    p.X = p.X + (rect.Width) - size.Width;
                }
                break;
        }

        PdfVerticalAlignment lineAlignment = format.LineAlignment;
        switch (lineAlignment)
        {
            case PdfVerticalAlignment.Middle:
                // The Middle vertical offset is skipped only for an angle of exactly -90.
                if (angle != -90)
                {
                    p.Y = p.Y + (rect.Height / 2);
                }
                break;
            case PdfVerticalAlignment.Bottom:
                // Bottom works like Right on the vertical axis. For example, y 20, box height 50
                // and text height 12 give y 58.
                if (rect.Height > size.Height)
                {
                    p.Y = p.Y + (rect.Height) - size.Height;
                }
                break;
        }

        return p;
    }
    /// <summary>
    /// Restores the state of this System.Drawing.Graphics to the state represented
    /// by a System.Drawing.Drawing2D.GraphicsContainer.
    /// </summary>
    /// <param name="container">container</param>
    public void EndGraphicsContainer(System.Drawing.Drawing2D.GraphicsContainer container)
    {
        // Only a null container is rejected. A container with no recorded PDF state is still ended
        // on xpp().
        if (container == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("b6d3f8ad-e50a-44c6-beb8-27ab263fa13d", 12));
        }
        xpo().awyh(PdfNamedAction.b("e5a286e8-fcd6-432e-b90d-89c1cbe61bf7", 12));
        // The PDF-side state saved for this container is restored before xpp() ends the container,
        // so both sides unwind to the same point.
        if (graphicsStates[container] is PdfGraphicsState state)
        {
            xpo().Restore(state);
        }
        xpp().EndContainer(container);
        // clipChanged and both isDisposed flags are set before ApplyBounds re-applies bounds from
        // xps().
        clipChanged = true;
        isDisposed = true;
        isDisposed2 = true;
        this.ApplyBounds(xps());
    }

    #region Draw Poligon

    /// <summary>
    /// draw poligon
    /// </summary>
    /// <param name="brush">filling brush</param>
    /// <param name="points">points</param>
    /// <param name="mode">fill mode</param>
    /// <param name="tension">control point</param>
    public void FillPolygon(Brush brush, PointF[] points, FillMode mode, float tension)
    {
        // Only the brush is checked here. The points go to DrawPolygon as given, and this method
        // does not call ProcessPendingRefresh or ResetState2.
        if (brush == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("fddfb1eb-e146-4464-808e-158b90edc59b", 5));
        }
        PdfBrush b = this.ToPdfBrush(brush);

        xpo().DrawPolygon(b, points);
    }
    #endregion

    #region Draw Ellipse
    /// <summary>
    /// draw ellipse
    /// </summary>
    /// <param name="brush">filling brush</param>
    /// <param name="rect">position</param>
    public void FillEllipse(Brush brush, RectangleF rect)
    {
        if (brush == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("241922f0-1e43-46db-9694-2451e80f66a4", 13));
        }

        // Same bracket as the text methods: ProcessPendingRefresh before conversion, ResetState2
        // after the fill.
        this.ProcessPendingRefresh();
        PdfBrush pdfBrush = this.ToPdfBrush(brush);

        // The rectangle is passed straight to DrawEllipse, so the ellipse is inscribed in rect
        // exactly as given.
        xpo().DrawEllipse(pdfBrush, rect);

        ResetState2();
    }

    #endregion
}
