/*
 * Turns parsed PDF content-stream operands into GDI+ drawing on the page's Graphics. Rectangles
 * are added to the shared current path, and the stroke, fill-and-stroke and fill routines draw
 * that path and then reset it, so the next path starts empty. Page y values are negated before
 * use, so shapes are plotted with y flipped. Color operands are resolved through a color space, or
 * through a cached or newly built pattern brush for a slash name, and end in ApplyColorComponents.
 * That method writes the fill or stroke color into the color state that the draw routines later
 * read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using LanvoDex.General.Render.ColorSpace;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
    private void AppendRectangle(string[] operands)
    {
        // Operands are x, y, width, height, and y and height are negated. For example "10 20 30
        // 40" gives corners (10,-20), (40,-20), (40,-60), (10,-60).
        float x = float.Parse(operands[0]);
        float y = -float.Parse(operands[1]);
        float width = float.Parse(operands[2]);
        float height = -float.Parse(operands[3]);

        this.MoveTo(new PointF(x, y));
        this.GetCurrentPath().StartFigure();
        this.GetCurrentPath().AddLine(x, y, x + width, y);
        this.GetCurrentPath().AddLine(x + width, y, x + width, y + height);
        this.GetCurrentPath().AddLine(x + width, y + height, x, y + height);
        this.GetCurrentPath().CloseFigure();
        // After the figure is closed, the current point is set back to the starting corner.
        this.MoveTo(new PointF(x, y));
    }

    internal void SetClipRectangle(float left, float top, float right, float bottom)
    {
        // Uses the same y flip as AppendRectangle. The rectangle is intersected with the existing
        // clip, so repeated calls can only shrink the drawable area.
        top = -top;
        bottom = -bottom;
        GraphicsPath path = new GraphicsPath();
        path.StartFigure();
        path.AddLine(left, top, right, top);
        path.AddLine(right, top, right, bottom);
        path.AddLine(right, bottom, left, bottom);
        path.CloseFigure();
        this.GetGraphics().SetClip(path, CombineMode.Intersect);
    }

    private void StrokePath(FillMode fillMode)
    {
        Pen pen = new Pen(this.GetStrokeColor());
        pen.Width = this.lineWidth2;
        pen.StartCap = this.lineCap;
        pen.EndCap = this.lineCap;
        pen.LineJoin = this.lineJoin;
        pen.MiterLimit = this.lineWidth;
        // A null or empty dash array leaves the pen solid. Otherwise the dash lengths are scaled
        // by GetScaleFactor before the pen uses them.
        if (this.dashArray == null || this.dashArray.Length == 0)
        {
            //no dash
        }
        else
        {
            //dash
            float f = this.GetScaleFactor();
            pen.DashPattern = this.ScaleBaseValues(f);
        }

        if (this.GetCurrentPath() == null)
        {
            return;
        }

        try
        {
            // Fewer than two points draws nothing. A two-point path is drawn only when its points
            // differ, and three or more points are always drawn.
            if (this.GetCurrentPath().PointCount > 1)
            {
                if (this.GetCurrentPath().PathPoints[0] != this.GetCurrentPath().PathPoints[1] || this.GetCurrentPath().PointCount != 2)
                {
                    this.GetCurrentPath().FillMode = fillMode;
                    this.GetGraphics().DrawPath(pen, this.GetCurrentPath());
                }
            }
        }
        catch (Exception)
        {
        }

        // Runs even when drawing threw, so the next operator begins with an empty path.
        this.GetCurrentPath().Reset();
    }

    private void PaintPath(FillMode fillMode)
    {
        Pen pen = new Pen(this.GetStrokeColor());
        pen.Width = this.lineWidth2;
        pen.StartCap = this.lineCap;
        pen.EndCap = this.lineCap;
        pen.LineJoin = this.lineJoin;
        pen.MiterLimit = this.lineWidth;

        if (this.dashArray == null || this.dashArray.Length == 0)
        {
            //no dash
        }
        else
        {
            //dash
            float f = this.GetScaleFactor();
            pen.DashPattern = this.ScaleBaseValues(f);
        }

        // The path is filled first and then stroked, so the stroke lies over the edge of the fill.
        SolidBrush solidBrush = new SolidBrush(this.GetFillColor());

        if (this.GetCurrentPath() != null)
        {
            try
            {
                this.GetCurrentPath().FillMode = fillMode;
                // The solid fill color is used when the color state has a fill pattern or no brush
                // is set. Otherwise fillBrush fills the path and is left in place, not disposed
                // here.
                if (this.GetColorState().GetFillPattern() != null || this.fillBrush == null)
                {
                    this.GetGraphics().FillPath(solidBrush, this.GetCurrentPath());
                }
                else
                {
                    LinearGradientBrush gradientBrush = this.fillBrush as LinearGradientBrush;
                    if (gradientBrush != null)
                    {
                        Matrix transform = gradientBrush.Transform;
                        // Elements[4] is the horizontal translation. When the brush's x offset is
                        // smaller than the graphics transform's, it is replaced by their
                        // difference, keeping scale, rotation and y offset. For example, brush dx
                        // 10 with graphics dx 50 becomes 40.
                        if (transform.Elements[4] < this.graphics.Transform.Elements[4])
                        {
                            gradientBrush.Transform = new Matrix(transform.Elements[0], transform.Elements[1], transform.Elements[2], transform.Elements[3], this.graphics.Transform.Elements[4] - transform.Elements[4], transform.Elements[5]);
                        }
                    }
                    this.graphics.FillPath(this.fillBrush, this.GetCurrentPath());
                }

                this.GetGraphics().DrawPath(pen, this.GetCurrentPath());
            }
            catch
            {
            }

            // Fill or stroke exceptions are swallowed and the path is still reset. The pen and
            // solid brush are disposed whether or not a path existed.
            this.GetCurrentPath().Reset();
        }

        pen.Dispose();
        solidBrush.Dispose();
    }

    private void FillCurrentPath(FillMode fillMode)
    {
        if (this.GetCurrentPath() == null)
        {
            return;
        }

        PdfObject skColor = null;
        Color color;
        bool flag;
        TextureBrush textureBrush = null;
        Matrix transform = null;
        Matrix transform2 = null;
        try
        {
            this.GetCurrentPath().FillMode = fillMode;
            color = this.GetFillColor();
            // flag means the solid fill at the end is skipped. It is set when a brush has already
            // filled the path, or when the resources hold a Pattern entry naming "Pattern" while
            // ColorName is a non-empty name other than "Pattern".
            flag = false;
            if (this.Resources != null && this.Resources.ContainsKey("PatternType") && this.Resources.ContainsKey("Pattern"))
            {
                skColor = this.Resources.Get("Pattern");
                if (skColor is PdfName && (skColor as PdfName).GetValue() == "Pattern" && this.ColorName != "" && this.ColorName != "Pattern")
                {
                    flag = true;
                }
            }

            if (this.fillBrush is TextureBrush)
            {
                textureBrush = (this.fillBrush as TextureBrush);
                transform2 = this.GetGraphics().Transform;
                transform = textureBrush.Transform;
                // baseMatrix is prepended to the texture's transform. The path is then moved into
                // device space with the saved graphics transform and filled under an identity
                // transform, after which both transforms are restored.
                textureBrush.MultiplyTransform(this.baseMatrix, MatrixOrder.Prepend);
                this.GetGraphics().Transform = new Matrix();
                this.GetCurrentPath().Transform(transform2);
                this.GetGraphics().FillPath(textureBrush, this.GetCurrentPath());
                textureBrush.Transform = transform;
                this.GetGraphics().Transform = transform2;
                // Each brush branch disposes fillBrush and sets it to null, so a pattern brush
                // fills one path only. Later fills use the solid color until a new brush is set.
                this.fillBrush.Dispose();
                this.fillBrush = null;
                flag = true;
            }
            else if (this.fillBrush is HatchBrush)
            {
                this.GetGraphics().FillPath(this.fillBrush, this.GetCurrentPath());
                this.fillBrush.Dispose();
                this.fillBrush = null;
                flag = true;
            }
            else if (this.fillBrush != null)
            {
                this.GetGraphics().FillPath(this.fillBrush, this.GetCurrentPath());
                this.fillBrush.Dispose();
                this.fillBrush = null;
                flag = true;
            }

            if (!flag)
            {
                if (this.isFillMode)
                {
                    // In fill mode the alpha is the smaller of lastAlpha and alphaFactor; for
                    // example 200 and 128 give 128. Otherwise the color is used with its own
                    // alpha.
                    int alpha = Math.Min(this.lastAlpha, this.alphaFactor);
                    Brush brush = new SolidBrush(Color.FromArgb(alpha, color));
                    this.GetGraphics().FillPath(brush, this.GetCurrentPath());
                }
                else
                {
                    this.GetGraphics().FillPath(new Pen(color).Brush, this.GetCurrentPath());
                }
            }
        }
        catch (Exception)
        {
        }

        // Reached even after an exception, so the path never carries over to the next operator.
        this.GetCurrentPath().Reset();
    }

    private void SetGrayLevel(string[] operands)
    {
        // The parsed value is stored in TextAdvance. float.Parse uses the current culture and
        // throws on a non-numeric operand.
        float num = float.Parse(operands[0]);
        this.TextAdvance = num;
    }

    private PDFColorSpace ResolveColorSpace(string[] operands)
    {
        string text = operands[0];
        // Every occurrence of "CS" is removed from the operand before it becomes a PdfName.
        text = text.Replace("CS", string.Empty);
        PDFColorSpace result = null;
        try
        {
            // Resources from the page's parent, from this renderer and from the parent resources
            // are all passed for lookup. A failure yields null, which ApplyColorOperands treats as
            // having no color space.
            result = PDFColorSpace.Create(new PdfName(text), this.Page.GetParent().GetResources(), this.resources, this.ParentResources);
        }
        catch (Exception)
        {
        }
        return result;
    }

    private void ApplyColorOperands(string[] operands, string op, PDFColorSpace colorSpace)
    {
        bool patternApplied = false;
        float[] array;
        // With an RGB-family color space, only three components, or three plus a pattern name, are
        // accepted. Any other count leaves the colors unchanged.
        if (operands.Length != 3 && operands.Length != 4 && colorSpace != null && colorSpace.Family == ColorSpaceType.RGB)
        {
            return;
        }

        array = new float[3];
        if (colorSpace == null)
        {
            string text = string.Join("", operands);
            // Without a color space, a leading slash marks a pattern name. A cached brush is
            // cloned, or else CreatePatternBrush is asked to build one; if no brush results, the
            // color falls back to white.
            if (text.Substring(0, 1) == "/")
            {
                string nonstrokingColorSpace = text.TrimStart('/');
                if (this.BrushCache.ContainsKey(nonstrokingColorSpace))
                {
                    this.fillBrush = this.BrushCache[nonstrokingColorSpace].Clone() as Brush;
                }
                else
                {
                    this.CreatePatternBrush(nonstrokingColorSpace);
                }
                if (this.fillBrush != null)
                {
                    return;
                }
                array = new float[] { 1f, 1f, 1f };
            }
            else
            {
                // Operands that fail to parse become 0. Only the first value is used, as a gray
                // level copied to all three channels.
                float[] array2 = new float[operands.Length];
                for (int i = 0; i < operands.Length; i++)
                {
                    float.TryParse(operands[i], out array2[i]);
                }
                array = new float[]
                {
                    array2[0],
                    array2[0],
                    array2[0]
                };
            }
        }
        else
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The culture is switched to invariant while parsing, so decimals written with a dot
            // parse whatever the thread's locale, and is restored afterwards.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            float[] values = new float[operands.Length];
            for (int j = 0; j < operands.Length; j++)
            {
                float.TryParse(operands[j], out values[j]);
            }

            if (colorSpace.ColorSpace != ColorSpaceType.RGB)
            {
                array = colorSpace.ToRGB(values);
            }
            else if (values.Length == 1 || colorSpace is CalRGBColor || colorSpace.NumComponents == 2 || colorSpace.NumComponents == 4)
            {
                array = colorSpace.ToRGB(values);
            }
            else
            {
                // ApplyColorComponents reads index 2 as red and index 0 as blue, so the three
                // operands are stored reversed. For example "1 0 0" gives red.
                array[2] = values[0];
                array[1] = values[1];
                array[0] = values[2];
            }

            // A fourth operand starting with a slash names a pattern. The three-component color is
            // applied first, then the pattern becomes fillBrush, and patternApplied keeps the
            // color from being applied a second time.
            if (operands != null && operands.Length == 4 && operands[3][0] == '/')
            {
                this.ApplyColorComponents(op, array);
                string strokingColorSpace = operands[3].TrimStart('/');
                if (this.BrushCache.ContainsKey(strokingColorSpace))
                {
                    this.fillBrush = this.BrushCache[strokingColorSpace].Clone() as Brush;
                }
                else
                {
                    this.CreatePatternBrush(strokingColorSpace);
                }
                patternApplied = true;
            }

            Thread.CurrentThread.CurrentCulture = culture;
        }

        if (!patternApplied)
        {
            this.ApplyColorComponents(op, array);
        }
    }

    private void ApplyColorComponents(string op, float[] components)
    {
        // Components above 1 are used as they are; others are treated as fractions, scaled by 255
        // and truncated by the byte cast. For example 0.5 gives 127, 1 gives 255, and 200 stays
        // 200.
        float num = components[2] > 1f ? components[2] : components[2] * 255f;
        float num2 = components[1] > 1f ? components[1] : components[1] * 255f;
        float num3 = components[0] > 1f ? components[0] : components[0] * 255f;
        // "g" sets the fill color and any other op sets the stroke color. An unset (Empty) color
        // gets alpha 255, while a set one keeps its existing alpha, so a transparency chosen
        // earlier survives a color change.
        if (op == "g")
        {
            if (this.GetColorState().GetFillColor() == Color.Empty)
            {
                this.GetColorState().SetFillColor(Color.FromArgb(255, (byte)num, (byte)num2, (byte)num3));
                return;
            }
            ColorState state = this.GetColorState();
            Color current = this.GetColorState().GetFillColor();
            state.SetFillColor(Color.FromArgb(current.A, (byte)num, (byte)num2, (byte)num3));
        }
        else
        {
            if (this.GetColorState().GetStrokeColor() == Color.Empty)
            {
                this.GetColorState().SetStrokeColor(Color.FromArgb(255, (byte)num, (byte)num2, (byte)num3));
                return;
            }
            ColorState state2 = this.GetColorState();
            Color current2 = this.GetColorState().GetStrokeColor();
            state2.SetStrokeColor(Color.FromArgb(current2.A, (byte)num, (byte)num2, (byte)num3));
        }
    }
}
