/*
 * Turns content-stream graphics state into GDI+ drawing. Dash-array operands are parsed and
 * normalised into a float pattern, which is then rescaled into pen-width units on the stroking
 * Pen. Paths are filled and stroked with either a solid tint or the current fillBrush, and the
 * shared path is reset after each paint. Fill-colour operands go through an optional
 * PDFColorSpace, or a brushCache lookup by name, and end up as an RGB triple or a cloned brush.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class ContentRenderer : IDisposable, IDrawingOptions
{
    /// <summary>
    /// Reads dashArray[0] as a bracketed, space-separated list and dashArray[1], when present, as
    /// the phase. Dashes comes out null when every gap is zero, which includes an empty list, so
    /// the caller draws a solid line.
    /// </summary>
    private void ParseDashArray(ref float[] dashes, ref float phase)
    {
        string trimmed = this.dashArray[0].TrimStart(new char[]
        {
            '['
        });
        string[] array = trimmed.TrimEnd(new char[]
        {
            ']'
        }).Replace(PdfNamedAction.GetString("", 14), PdfNamedAction.GetString("", 14)).Split(new char[]
        {
            ' '
        });
        List<float> values = new List<float>();
        foreach (string s in array)
        {
            if (s != "")
            {
                values.Add(float.Parse(s));
            }
        }
        // An odd count is padded by repeating the last value, so [3] becomes [3,3] and entries
        // keep alternating dash and gap.
        if (values.Count % 2 == 1)
        {
            values.Add(values[values.Count - 1]);
        }
        dashes = values.ToArray();
        float offset = 0f;
        if (this.dashArray.Length == 2)
        {
            offset = float.Parse(this.dashArray[1]);
        }
        phase = offset;

        float[] pattern = dashes;
        // The gaps sit at odd indexes. Their sum is checked at the end to decide whether the line
        // is dashed at all.
        float gapSum = 0f;
        for (int i = 0; i < pattern.Length; i++)
        {
            if (i % 2 == 1)
            {
                gapSum += pattern[i];
            }
        }

        // A zero gap at an odd index joins its two neighbouring dashes into one. For example,
        // [2,0,3,1] becomes [5,1]. The index does not advance after a merge, so the gap that slid
        // into its place is also tested. The final gap is left for the next step.
        int index = 1;
        while (index > 0 && index < pattern.Length - 1)
        {
            if (pattern[index] == 0f)
            {
                float merged = pattern[index - 1] + pattern[index + 1];
                float[] shorter = new float[pattern.Length - 2];
                Array.Copy(pattern, 0, shorter, 0, index - 1);
                shorter[index - 1] = merged;
                if (index + 2 < pattern.Length)
                {
                    Array.Copy(pattern, index + 2, shorter, index, shorter.Length - index);
                }
                pattern = shorter;
            }
            else
            {
                index += 2;
            }
        }

        // A zero final gap is folded into the first dash, and the phase is shifted by the absorbed
        // dash. For example, [2,1,3,0] becomes [5,1] with phase +3. Since gapSum is non-zero here,
        // at least one earlier gap exists, so the array has at least four entries.
        if (pattern.Length > 0 && pattern[pattern.Length - 1] == 0f && gapSum != 0f)
        {
            phase = phase + pattern[pattern.Length - 2];
            float[] array3 = new float[pattern.Length - 2];
            float num5 = pattern[pattern.Length - 4] + pattern[pattern.Length - 2];
            Array.Copy(pattern, 0, array3, 0, pattern.Length - 4);
            array3[pattern.Length - 4] = num5;
            array3[array3.Length - 1] = pattern[pattern.Length - 3];
            pattern = array3;
        }

        if (gapSum == 0f)
        {
            dashes = null;
        }
        else
        {
            dashes = pattern;
        }
    }

    /// <summary>
    /// Rewrites pattern in place into GDI+ units, where each entry is a multiple of the pen width.
    /// It then assigns the pattern, offset and dash cap to the pen.
    /// </summary>
    private void ApplyDashPattern(float[] pattern, float offset, Pen pen)
    {
        // A zero-width pen is widened to one device pixel expressed in points. At 96 DPI that is
        // 72/96 = 0.75.
        if (pen.Width == 0f)
        {
            pen.Width = 72f / this.GetGraphics().DpiX;
        }
        PointF[] array = new PointF[]
        {
            new PointF(0f, 0f),
            new PointF(0f, pen.Width)
        };
        this.GetGraphics().Transform.TransformPoints(array);
        // num2 is the pen width measured in device space after the current transform. num3 is the
        // point size of one pixel.
        float num2 = (float)Math.Sqrt(Math.Pow((double)(array[0].X - array[1].X), 2.0) + Math.Pow((double)(array[0].Y - array[1].Y), 2.0));
        float num3 = 72f / this.GetGraphics().DpiX;
        for (int num = 0; num < pattern.Length; num++)
        {
            // With round or square caps the caps reach into each gap, so a gap is shortened by the
            // pen width and never goes below zero.
            if (num % 2 == 1 && this.lineCap != LineCap.Flat)
            {
                if (pattern[num] - pen.Width > 0f)
                {
                    pattern[num] = pattern[num] - pen.Width;
                }
                else
                {
                    pattern[num] = 0f;
                }
            }
            // Zero entries become one pixel. Entries on pens thinner than a pixel are scaled from
            // device width. Otherwise an entry is divided by the width, so with width 2, 6 becomes
            // 3.
            if (pattern[num] == 0f)
            {
                pattern[num] = num3 / (num2 / pen.Width);
            }
            else if (num2 < num3)
            {
                pattern[num] = pattern[num] * (num2 / pen.Width) / num3;
            }
            else
            {
                pattern[num] = pattern[num] / pen.Width;
            }
        }
        // Only round caps map to DashCap.Round. Every other cap gives flat dash ends.
        DashCap dashCap = DashCap.Flat;
        if (this.lineCap == LineCap.Round)
        {
            dashCap = DashCap.Round;
        }
        pen.DashPattern = pattern;
        pen.DashOffset = offset;
        pen.DashCap = dashCap;
    }

    /// <summary>
    /// Fills the current path and then strokes it with a pen built from the line state. Exceptions
    /// from drawing are swallowed, and the path is reset only when it exists.
    /// </summary>
    private void StrokePath(FillMode fillMode)
    {
        Pen pen = new Pen(this.GetStrokeColor());
        pen.Width = this.lineWidth2;
        pen.StartCap = this.lineCap;
        pen.EndCap = this.lineCap;
        pen.LineJoin = this.lineJoin;
        pen.MiterLimit = this.miterLimit;
        if (this.dashArray != null)
        {
            this.ApplyDashPattern(pen);
        }
        SolidBrush solidBrush = new SolidBrush(this.Tint());
        if (this.GetPath() != null)
        {
            try
            {
                this.GetPath().FillMode = fillMode;
                // The solid tint is used when a pattern is set in the graphics state or no
                // fillBrush is held. fillBrush is not disposed here.
                if (this.GetGraphicsState().GetPattern() != null || this.fillBrush == null)
                {
                    this.GetGraphics().FillPath(solidBrush, this.GetPath());
                }
                else
                {
                    if (this.fillBrush is LinearGradientBrush)
                    {
                        Matrix matrix = (this.fillBrush as LinearGradientBrush).Transform;
                        // A gradient whose x-translation is smaller than the graphics
                        // x-translation has that offset replaced by their difference. The other
                        // matrix elements are kept.
                        if (matrix.Elements[4] < this.graphics.Transform.Elements[4])
                        {
                            (this.fillBrush as LinearGradientBrush).Transform = new Matrix(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], this.graphics.Transform.Elements[4] - matrix.Elements[4], matrix.Elements[5]);
                        }
                    }
                    this.graphics.FillPath(this.fillBrush, this.GetPath());
                }
                this.GetGraphics().DrawPath(pen, this.GetPath());
            }
            catch
            {
            }
            this.GetPath().Reset();
        }
        pen.Dispose();
        solidBrush.Dispose();
    }

    /// <summary>
    /// Paints the current path once and then resets it. flag records that a fill happened or was
    /// suppressed, so the solid fallback at the end is skipped.
    /// </summary>
    private void FillPathWithBrush(FillMode fillMode)
    {
        if (this.GetPath() == null)
        {
            return;
        }
        try
        {
            this.GetPath().FillMode = fillMode;
            Color baseColor = this.Tint();
            bool flag = false;
            // A name entry in resources2 that equals the looked-up string, together with a
            // LastName that is non-empty and different from it, suppresses the fallback fill.
            if (this.resources2 != null
                && this.resources2.ContainsKey(PdfNamedAction.GetString("", 0))
                && this.resources2.ContainsKey(PdfNamedAction.GetString("", 0)))
            {
                PdfObject pdfObject = this.resources2.GetValue(PdfNamedAction.GetString("", 0));
                if (pdfObject is PdfName
                    && (pdfObject as PdfName).EncodedName() == PdfNamedAction.GetString("", 0)
                    && this.LastName != ""
                    && this.LastName != PdfNamedAction.GetString("", 0))
                {
                    flag = true;
                }
            }

            // Gradient and texture brushes are drawn in device space. The brush gets baseMatrix
            // appended, the graphics transform is reset to identity, and the path is mapped
            // through the saved transform. Both transforms are then restored. The path is left
            // transformed, but it is reset afterwards.
            if (this.fillBrush is LinearGradientBrush)
            {
                LinearGradientBrush linearGradientBrush = this.fillBrush as LinearGradientBrush;
                Matrix transform = this.GetGraphics().Transform;
                Matrix transform2 = linearGradientBrush.Transform;
                linearGradientBrush.MultiplyTransform(this.baseMatrix, MatrixOrder.Append);
                this.GetGraphics().Transform = new Matrix();
                this.GetPath().Transform(transform);
                this.GetGraphics().FillPath(linearGradientBrush, this.GetPath());
                linearGradientBrush.Transform = transform2;
                this.GetGraphics().Transform = transform;
                // Each fillBrush is disposed and cleared after one fill, so a later fill needs a
                // new brush.
                this.fillBrush.Dispose();
                this.fillBrush = null;
                flag = true;
            }
            else if (this.fillBrush is TextureBrush)
            {
                TextureBrush textureBrush = this.fillBrush as TextureBrush;
                Matrix transform = this.GetGraphics().Transform;
                Matrix matrix = textureBrush.Transform;
                textureBrush.MultiplyTransform(this.baseMatrix, MatrixOrder.Append);
                this.GetGraphics().Transform = new Matrix();
                this.GetPath().Transform(transform);
                this.GetGraphics().FillPath(textureBrush, this.GetPath());
                textureBrush.Transform = matrix;
                this.GetGraphics().Transform = transform;
                this.fillBrush.Dispose();
                this.fillBrush = null;
                flag = true;
            }
            else if (this.fillBrush is HatchBrush)
            {
                this.GetGraphics().FillPath(this.fillBrush, this.GetPath());
                this.fillBrush.Dispose();
                this.fillBrush = null;
                flag = true;
            }
            else if (this.fillBrush != null)
            {
                this.GetGraphics().FillPath(this.fillBrush, this.GetPath());
                this.fillBrush.Dispose();
                this.fillBrush = null;
                flag = true;
            }

            // The fallback tint uses alpha min(alphaLimit, alphaCap) when hasStroke is set.
            // Otherwise it takes the colour's own alpha.
            if (!flag)
            {
                if (this.hasStroke)
                {
                    int alpha = Math.Min(this.alphaLimit, this.alphaCap);
                    SolidBrush brush = new SolidBrush(Color.FromArgb(alpha, baseColor));
                    this.GetGraphics().FillPath(brush, this.GetPath());
                }
                else
                {
                    this.GetGraphics().FillPath(new Pen(baseColor).Brush, this.GetPath());
                }
            }
        }
        catch (Exception)
        {
        }
        this.GetPath().Reset();
    }

    /// <summary>
    /// Parses the first operand and stores it in characterSpacing2.
    /// </summary>
    private void SetOpacity(string[] operands)
    {
        float value = float.Parse(operands[0]);
        this.characterSpacing2 = value;
    }

    /// <summary>
    /// Strips the looked-up substring from the name and builds the colour space from the page,
    /// current and parent resources. Any failure yields null.
    /// </summary>
    private PDFColorSpace ResolveColorSpace(string[] operands)
    {
        string name = operands[0];
        name = name.Replace(PdfNamedAction.GetString("", 1), string.Empty);
        PDFColorSpace result = null;
        try
        {
            result = PDFColorSpace.Create(new PdfName(name), (PdfDictionary)this.page.Page().GetResources(), this.resources, this.parentResources);
        }
        catch (Exception)
        {
        }
        return result;
    }

    private void SetFillColor(string[] operands, string operatorName, PDFColorSpace colorSpace)
    {
        bool flag = false;
        float[] baseColor = new float[3];

        // For an RGB-based space with a component count other than three or four, the joined
        // operands are treated as a pattern name. Only a fillBrush is set, and the colour stays
        // unchanged.
        if (operands.Length != 3 && operands.Length != 4 && colorSpace != null && colorSpace.BaseType == ColorSpaceType.RGB)
        {
            string joined = string.Join("", operands);
            if (joined.Substring(0, 1) != PdfNamedAction.GetString("", 2))
            {
                return;
            }
            string nickName = joined.TrimStart(new char[]
            {
                '/'
            });
            // Cached brushes are cloned, so disposing fillBrush after a fill leaves the cache
            // entry usable.
            if (!this.brushCache.ContainsKey(nickName))
            {
                this.GetOrCreateBrush(nickName);
            }
            else
            {
                this.fillBrush = this.brushCache[nickName].Clone() as Brush;
            }
            return;
        }

        if (colorSpace == null)
        {
            string key = string.Join("", operands);
            if (key.Substring(0, 1) == PdfNamedAction.GetString("", 2))
            {
                string nickName2 = key.TrimStart(new char[]
                {
                    '/'
                });
                if (!this.brushCache.ContainsKey(nickName2))
                {
                    this.GetOrCreateBrush(nickName2);
                }
                else
                {
                    this.fillBrush = this.brushCache[nickName2].Clone() as Brush;
                }
                // A named pattern that yields no brush falls back to white.
                if (this.fillBrush != null)
                {
                    return;
                }
                baseColor = new float[]
                {
                    1f,
                    1f,
                    1f
                };
            }
            else
            {
                // Without a colour space, only the first operand is used as a gray level. Values
                // that fail to parse become 0.
                float[] gray = new float[operands.Length];
                for (int num = 0; num < operands.Length; num++)
                {
                    float.TryParse(operands[num], out gray[num]);
                }
                baseColor = new float[]
                {
                    gray[0],
                    gray[0],
                    gray[0]
                };
            }
        }
        else
        {
            // The culture is switched to invariant while parsing so that decimal points parse the
            // same on every locale. It is restored after the branch.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            float[] array = new float[operands.Length];
            for (int num2 = 0; num2 < operands.Length; num2++)
            {
                float.TryParse(operands[num2], out array[num2]);
            }
            // Non-RGB spaces, single components, CalRGB and 2- or 4-component spaces go through
            // ToRGB. Three plain RGB operands are stored in reverse order, so "1 0 0" gives
            // [0,0,1].
            if (colorSpace.ColorSpace != ColorSpaceType.RGB)
            {
                baseColor = colorSpace.ToRGB(array);
            }
            else if (array.Length == 1 || colorSpace is CalRGBColor || colorSpace.NumComponents == 2 || colorSpace.NumComponents == 4)
            {
                baseColor = colorSpace.ToRGB(array);
            }
            else
            {
                baseColor[2] = array[0];
                baseColor[1] = array[1];
                baseColor[0] = array[2];
            }
            // A fourth operand beginning with '/' names a pattern. The colour is set first, and
            // then the brush is loaded. flag stops the colour from being set twice.
            if (operands.Length == 4 && operands[3][0] == '/')
            {
                this.SetFillColor(operatorName, baseColor);
                string nickName3 = operands[3].TrimStart(new char[]
                {
                    '/'
                });
                if (!this.brushCache.ContainsKey(nickName3))
                {
                    this.GetOrCreateBrush(nickName3);
                }
                else
                {
                    this.fillBrush = this.brushCache[nickName3].Clone() as Brush;
                }
                flag = true;
            }
            Thread.CurrentThread.CurrentCulture = currentCulture;
        }

        if (!flag)
        {
            this.SetFillColor(operatorName, baseColor);
        }
    }
}
