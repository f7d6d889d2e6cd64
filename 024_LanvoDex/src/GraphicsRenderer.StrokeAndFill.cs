using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

using LanvoDex.General.Render.ColorSpace;

// Most of the work is done on the current graphics path. Since there are two
// ways of drawing a path (stroking the outline and filling), the stroke and
// fill methods take a fill mode defining how the path is filled. The other
// methods do pre-draw preparation such as setting clipping paths and
// converting dash patterns to the rules of GDI+.
internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    // Apply clipping to the current graphics object 
    internal void ClipRectangle(float iX, float iYt, float iX2, float iY2t)
    {
        // unflip Y
        float iY = -iYt;
        float iY2 = -iY2t;

        GraphicsPath clipPath = new GraphicsPath();
        clipPath.StartFigure();
        clipPath.AddLine(iX, iY, iX2, iY);
        clipPath.AddLine(iX2, iY, iX2, iY2);
        clipPath.AddLine(iX2, iY2, iX, iY2);
        clipPath.CloseFigure();

        ncc().SetClip(clipPath, CombineMode.Intersect);
    }

    // Stroke the graphics path that has been built.
    private void StrokePath(FillMode fillMode)
    {
        Pen outlinePen = new Pen(nca());
        outlinePen.Width = horizontalScale;
        outlinePen.StartCap = lineCapStyle;
        outlinePen.EndCap = lineCapStyle;
        outlinePen.LineJoin = lineJoinStyle;
        outlinePen.MiterLimit = lineWidth;

        // Apply the dash pattern (if any)
        if (dashArray != null)
        {
            ApplyDashPattern(outlinePen);
        }

        if (ᜊ() != null)
        {
            try
            {
                if (ᜊ().PointCount != 0)
                {
                    // Drawing ellipse only
                    if ((ᜊ().GetBounds() == RectangleF.Empty) && (ᜊ().PointCount == 2))
                    {
                        Rectangle rect = new Rectangle(Convert.ToInt32(ᜊ().PathPoints[0].X), Convert.ToInt32(ᜊ().PathPoints[0].Y), Convert.ToInt32(outlinePen.Width), Convert.ToInt32(outlinePen.Width));
                        using (SolidBrush sb = new SolidBrush(outlinePen.Color))
                        {
                            ncc().FillEllipse(sb, rect);
                        }
                    }
                    else
                    {
                        ᜊ().FillMode = fillMode;
                        ncc().DrawPath(outlinePen, ᜊ());
                    }
                }
            }
            catch (Exception)
            {
            }

            ᜊ().Reset();
        }

        outlinePen.Dispose();
    }

    // Converts the current dash settings and sets them on the given pen.
    private void ApplyDashPattern(Pen pen)
    {
        float[] pattern = null;
        float offset = 0f;

        ParseDashArray(ref pattern, ref offset);

        if (pattern != null)
        {
            ScaleDashPattern(pattern, offset, pen);
        }
    }

    // This extracts the pattern and phase from the text representation
    // <[pattern] phase>. The text representation must be converted to an
    // array of floats. The resulting pattern must also be converted to handle
    // the various quirks of GDI+ dash patterns.
    private void ParseDashArray(ref float[] dashPattern, ref float dashOffset)
    {
        string pattern = dashArray[0].TrimStart('[');
        pattern = pattern.TrimEnd(']').Replace("\n", " ");
        string[] theArray = pattern.Split(' ');

        // convert to floats
        List<float> tempList = new List<float>();
        foreach (string s in theArray)
        {
            if (s != "")
            {
                tempList.Add(float.Parse(s));
            }
        }

        // an odd sized pattern repeats its last element
        if (tempList.Count % 2 == 1)
        {
            tempList.Add(tempList[tempList.Count - 1]);
        }

        // convert the pattern list back to an array of floats
        dashPattern = tempList.ToArray();

        // the phase follows the pattern
        if (dashArray.Length == 2)
        {
            dashOffset = float.Parse(dashArray[1]);
        }
        else
        {
            dashOffset = 0f;
        }

        float[] tempDashArray = dashPattern;
        float gapLength = 0;
        int index;

        // accumulate the length of the gaps
        for (index = 0; index < tempDashArray.Length; index++)
        {
            if (index % 2 == 1)
            {
                gapLength += tempDashArray[index];
            }
        }

        // GDI+ cannot handle zero-length gaps, so the dashes on both sides
        // of such a gap are joined into one dash
        index = 1;
        while (index > 0 && index < tempDashArray.Length - 1)
        {
            if (0 != tempDashArray[index])
            {
                index += 2;
                continue;
            }

            float merged = tempDashArray[index - 1] + tempDashArray[index + 1];
            float[] newArray = new float[tempDashArray.Length - 2];
            Array.Copy(tempDashArray, 0, newArray, 0, index - 1);
            newArray[index - 1] = merged;
            if (index + 2 < tempDashArray.Length)
            {
                Array.Copy(tempDashArray, index + 2, newArray, index, newArray.Length - index);
            }
            tempDashArray = newArray;
        }

        // a trailing zero-length gap joins the last two dashes and moves the phase
        if (tempDashArray.Length > 0 && 0 == tempDashArray[tempDashArray.Length - 1] && gapLength != 0)
        {
            dashOffset = dashOffset + tempDashArray[tempDashArray.Length - 2];
            float[] newArray = new float[tempDashArray.Length - 2];
            float merged = tempDashArray[tempDashArray.Length - 4] + tempDashArray[tempDashArray.Length - 2];
            Array.Copy(tempDashArray, 0, newArray, 0, tempDashArray.Length - 4);
            newArray[tempDashArray.Length - 4] = merged;
            newArray[newArray.Length - 1] = tempDashArray[tempDashArray.Length - 3];
            tempDashArray = newArray;
        }

        // without any gap the line is solid
        if (gapLength == 0)
        {
            dashPattern = null;
        }
        else
        {
            dashPattern = tempDashArray;
        }
    }

    // Sets the dash pattern and phase on the given pen. This method
    // applies proper scaling and handles some quirks of the GDI+ methods.
    private void ScaleDashPattern(float[] dashPattern, float dashOffset, Pen pen)
    {
        // a zero width pen is drawn one point wide
        if (pen.Width == 0)
        {
            pen.Width = 72f / ncc().DpiX;
        }

        // Construct two points to measure the width
        PointF[] testPoints = {
                                new PointF(0, 0),
                                new PointF(0, pen.Width)
                              };

        // transform to device coordinates                                    
        ncc().Transform.TransformPoints(testPoints);

        // calculate distance between device points to get transformed width
        float dist = (float)Math.Sqrt(Math.Pow((testPoints[0].X - testPoints[1].X), 2) + Math.Pow((testPoints[0].Y - testPoints[1].Y), 2));

        // width of one point
        float ptsWidth = 72f / ncc().DpiX;

        for (int index = 0; index < dashPattern.Length; index++)
        {
            // gaps of a capped line lose the room taken by the caps
            if (index % 2 == 1 && lineCapStyle != LineCap.Flat)
            {
                if (dashPattern[index] - pen.Width > 0f)
                {
                    dashPattern[index] = dashPattern[index] - pen.Width;
                }
                else
                {
                    dashPattern[index] = 0f;
                }
            }

            // setup dash array in proportion to the width of the pen
            if (dashPattern[index] == 0f)
            {
                dashPattern[index] = ptsWidth / (dist / pen.Width);
            }
            else if (dist < ptsWidth)
            {
                dashPattern[index] = dashPattern[index] * (dist / pen.Width) / ptsWidth;
            }
            else
            {
                dashPattern[index] = dashPattern[index] / pen.Width;
            }
        }

        DashCap dashCap = DashCap.Flat;
        switch (lineCapStyle)
        {
            case LineCap.Flat:
                dashCap = DashCap.Flat;
                break;
            case LineCap.Square:
                dashCap = DashCap.Flat;
                break;
            case LineCap.Round:
                dashCap = DashCap.Round;
                break;
        }

        pen.DashPattern = dashPattern;
        pen.DashOffset = dashOffset;
        pen.DashCap = dashCap;
    }

    // Fills the current path with the current brush or color and draws
    // its outline.
    private void FillWithBrush(FillMode fillMode)
    {
        Pen outlinePen = new Pen(nca());
        outlinePen.Width = horizontalScale;
        outlinePen.StartCap = lineCapStyle;
        outlinePen.EndCap = lineCapStyle;
        outlinePen.LineJoin = lineJoinStyle;
        outlinePen.MiterLimit = lineWidth;

        // Apply the dash pattern (if any)
        if (dashArray != null)
        {
            ApplyDashPattern(outlinePen);
        }

        SolidBrush sb = new SolidBrush(ᜡ());

        if (ᜊ() != null)
        {
            try
            {
                ᜊ().FillMode = fillMode;

                if (ncb().ᜁ() == null && fillBrush != null)
                {
                    LinearGradientBrush lgb = fillBrush as LinearGradientBrush;
                    if (lgb != null)
                    {
                        Matrix m = lgb.Transform;

                        // move a gradient that starts left of the current origin
                        if (m.Elements[4] < graphics.Transform.Elements[4])
                        {
                            lgb.Transform = new Matrix(m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3], graphics.Transform.Elements[4] - m.Elements[4], m.Elements[5]);
                        }
                    }

                    graphics.FillPath(fillBrush, ᜊ());
                }
                else
                {
                    ncc().FillPath(sb, ᜊ());
                }

                ncc().DrawPath(outlinePen, ᜊ());
            }
            catch
            {
            }

            ᜊ().Reset();
        }

        outlinePen.Dispose();
        sb.Dispose();
    }

    // Fills the current path with the pending brush, or with the current
    // color when no brush or pattern resource takes over.
    private void FillWithResource(FillMode fillMode)
    {
        if (ᜊ() == null)
        {
            return;
        }

        try
        {
            ᜊ().FillMode = fillMode;
            Color color = ᜡ();
            bool filled = false;

            if (Resources != null
                && Resources.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 15))
                && Resources.ᜆ(LanvoDex.Actions.PdfNamedAction.b("", 15)))
            {
                IStatusHolder entry = Resources.ᜈ(LanvoDex.Actions.PdfNamedAction.b("", 15));
                PdfName name = entry as PdfName;
                if (name != null
                    && name.ᜅ() == LanvoDex.Actions.PdfNamedAction.b("", 15)
                    && colorName != ""
                    && colorName != LanvoDex.Actions.PdfNamedAction.b("", 15))
                {
                    filled = true;
                }
            }

            if (fillBrush is LinearGradientBrush)
            {
                LinearGradientBrush lgb = fillBrush as LinearGradientBrush;
                Matrix m = ncc().Transform;
                Matrix m1 = lgb.Transform;

                lgb.MultiplyTransform(baseTransform, MatrixOrder.Append);

                // we need fill with a identity matrix
                ncc().Transform = new Matrix();

                ᜊ().Transform(m);
                ncc().FillPath(lgb, ᜊ());

                lgb.Transform = m1;
                ncc().Transform = m;

                fillBrush.Dispose();
                fillBrush = null;
                filled = true;
            }
            else if (fillBrush is TextureBrush)
            {
                TextureBrush tb = fillBrush as TextureBrush;
                Matrix m = ncc().Transform;
                Matrix m1 = tb.Transform;

                tb.MultiplyTransform(baseTransform, MatrixOrder.Append);

                // we need fill with a identity matrix
                ncc().Transform = new Matrix();

                ᜊ().Transform(m);
                ncc().FillPath(tb, ᜊ());

                tb.Transform = m1;
                ncc().Transform = m;

                fillBrush.Dispose();
                fillBrush = null;
                filled = true;
            }
            else if (fillBrush is HatchBrush)
            {
                ncc().FillPath(fillBrush, ᜊ());
                fillBrush.Dispose();
                fillBrush = null;
                filled = true;
            }
            else if (fillBrush != null)
            {
                ncc().FillPath(fillBrush, ᜊ());
                fillBrush.Dispose();
                fillBrush = null;
                filled = true;
            }

            if (!filled)
            {
                if (isFilling)
                {
                    int alpha = Math.Min(fillAlphaValue, fillAlphaMax);
                    Brush brush = new SolidBrush(Color.FromArgb(alpha, color));
                    ncc().FillPath(brush, ᜊ());
                }
                else
                {
                    ncc().FillPath(new Pen(color).Brush, ᜊ());
                }
            }
        }
        catch (Exception)
        {
        }

        ᜊ().Reset();
    }

    private void SetDashScale(string[] operands)
    {
        float value = float.Parse(operands[0]);
        dashPhase = value;
    }

    // Looks up the named color space in the resources of the document.
    private PDFColorSpace LoadColorSpace(string[] operands)
    {
        string sPace = operands[0];
        sPace = sPace.Replace("/", String.Empty);

        PDFColorSpace colorSpace = null;
        try
        {
            colorSpace = PDFColorSpace.Parse(new PdfName(sPace), Document.ᜅ().GetResources(), resources, nav);
        }
        catch (Exception)
        {
        }

        return colorSpace;
    }
}
