/*
 * Builds drawable groups for a path drawn with a thick stroke. It stacks clones of the path with
 * narrowing pens whose alphas add up, layer by layer, to the colour's alpha. RenderScaled resizes
 * the path around its centre, adds the stroke layers and a filled copy, and, when the colour is
 * not fully opaque, sends the group through ApplyResolution. ApplyResolution scales by a unit
 * factor, rasterizes the group into an image element with the opacity applied, and sets the
 * reciprocal factor on the result.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using System.Drawing;
using System.Drawing.Drawing2D;

class ShapeFactory
{
    internal static ShapeGroup2 Render(PdfPath2 A_0, double A_1, ColorValue2 A_2)
    {
        ShapeGroup2 b = new ShapeGroup2();

        // The layer count is the stroke width divided by the step num3, truncated, and forced to
        // at least 1, so width 3 with step 1 gives three layers of widths 3, 2 and 1.
        float num3 = UnitConverter.ᜈ(1d);
        int num4 = (int)(A_1 / num3);
        if (num4 == 0)
        {
            num4++;
        }

        double num2 = (double)1 / (double)num4;
        float num5 = (float)A_1;

        int num = 0;
        // Each layer's alpha is the one that, drawn over the alpha already built up in num, brings
        // the total to the fraction (i+1)/num4 of the colour's alpha.
        int num8 = ComputeAlpha(num2, A_2.ᜁ(), num);
        num = CombineAlpha(num, num8);
        for (int i = 0; i < num4; i++)
        {
            // A layer whose alpha is 0 is skipped, but the pen width still narrows for the next
            // one.
            if (num8 != 0)
            {
                PdfPath2 clone = A_0.ᜀ(true);
                clone.ᜀ((BrushBase)null);

                clone.ᜀ(new PenDefinition(new ColorValue2(num8, A_2), num5));
                clone.ᜀ().ᜀ(LineJoin.Round);

                b.ᜁ((ContentElement)clone);
            }
            num5 -= num3;
            num8 = ComputeAlpha(num2 * (double)(i + 2), A_2.ᜁ(), num);
            num = CombineAlpha(num, num8);
        }
        return b;
    }

    /// <summary>
    /// When MathUtil.ᜀ(A_1) is true, the path is returned alone in a group and is not changed.
    /// </summary>
    internal static ShapeGroup2 RenderScaled(PdfPath2 A_0, double A_1, ColorValue2 A_2, PsUnits A_3, bool A_4)
    {
        if (MathUtil.ᜀ(A_1))
        {
            ShapeGroup2 a = new ShapeGroup2();
            a.ᜁ((ContentElement)A_0);
            return a;
        }
        ExpandShape(A_0, A_1, A_4);
        // The colour's own alpha is kept in num before the colour is rebuilt with 255. The strokes
        // and the fill then draw at 255, and num is applied once, as image opacity, if it is below
        // 255.
        int num = A_2.ᜁ();
        A_2 = new ColorValue2(255, A_2);
        ShapeGroup2 group = ShapeFactory.Render(A_0, A_1, A_2);
        PdfPath2 path = A_0.ᜀ(true);
        path.ᜀ((PenDefinition)null);
        path.ᜀ((BrushBase)new ColorFill(A_2));
        group.ᜁ((ContentElement)path);
        if (num == 255)
        {
            return group;
        }
        return ShapeFactory.ApplyResolution(group, num, A_3);
    }
    /// <summary>
    /// Resizes the shape around its bounds centre by one uniform factor, the larger of the two
    /// per-axis factors. With bounds 100 by 50 and width 10, the inward case gives 1 - 5/95 ≈ 0.947
    /// and 1 - 5/45 ≈ 0.889, so 0.947 is used. With isInDash set, it gives 1.053 and 1.111, so
    /// 1.111 is used.
    /// </summary>
    static void ExpandShape(PdfPath2 shape, double width, bool isInDash)
    {
        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF A_0 = calculator.ᜁ((ContentElement)shape);
        PointF A_ = new PointF(A_0.Left + A_0.Width / 2f, A_0.Top + A_0.Height / 2f);
        float num = (float)width / 2f;
        int sign = -1;
        if (isInDash)
        {
            sign = 1;
        }
        float num2 = 1f;
        // An axis no larger than the stroke width keeps factor 1, which also keeps the divisor
        // away from zero or below.
        if (A_0.Width > width)
        {
            num2 = 1f + sign * num / (A_0.Width - num);
        }
        float num4 = 1f;
        if (A_0.Height > width)
        {
            num4 = 1f + sign * num / (A_0.Height - num);
        }
        float num3 = Math.Max(num2, num4);
        TransformMatrix3 matrix;
        matrix = new TransformMatrix3();
        matrix.ᜀ(-A_.X, -A_.Y, MatrixOrder.Append);
        matrix.ᜁ(num3, num3, MatrixOrder.Append);
        matrix.ᜀ(A_.X, A_.Y, MatrixOrder.Append);
        if (!TransformMatrix3.ᜁ(shape.ᜁ(), (TransformMatrix3)null))
        {
            shape.ᜁ().ᜀ(matrix, MatrixOrder.Append);
            return;
        }
        shape.ᜀ(matrix);
    }

    internal static ShapeGroup2 ApplyResolution(ShapeGroup2 A_0, int A_1, PsUnits A_2)
    {
        if (TransformMatrix3.ᜁ(A_0.ᜀ(), (TransformMatrix3)null))
        {
            A_0.ᜀ(new TransformMatrix3());
        }
        // The factor is the ratio of the integer values of PsUnits.Pt and A_2, computed in double.
        // It is passed before rasterizing, and its reciprocal is set on the result afterwards.
        float num = (float)((double)(int)PsUnits.Pt / (double)(int)A_2);
        A_0.ᜀ().ᜁ(num, num, MatrixOrder.Append);
        ShapeGroup2 returnValue = ShapeFactory.Rasterize(A_0, A_1);
        returnValue.ᜀ(new TransformMatrix3());
        returnValue.ᜀ().ᜁ(1f / num, 1f / num);
        return returnValue;
    }

    private static ShapeGroup2 Rasterize(ShapeGroup2 A_0, int A_1)
    {
        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF rectangleF = calculator.ᜁ((ContentElement)A_0);
        byte[] image = RenderToImage(rectangleF, A_0, A_1);
        PageMetrics b = ImageDecoder.hah(image);
        SizeF sizeF = new SizeF((float)b.WidthInches(), (float)b.HeightInches());
        // The image is centred on the vector bounds, so bounds X 10 and width 20 with an image
        // width of 24 give x = 8.
        float x = rectangleF.X - (sizeF.Width - rectangleF.Width) / 2f;
        float y = rectangleF.Y - (sizeF.Height - rectangleF.Height) / 2f;
        ShapeGroup2 group = new ShapeGroup2();
        group.ᜁ((ContentElement)new sprὐ(new PointF(x, y), sizeF, image));
        return group;
    }

    private static byte[] RenderToImage(RectangleF rectangleF, ShapeGroup2 A_1, int A_2)
    {
        int A_3 = UnitConverter.ssy(rectangleF.Width);
        int A_4 = UnitConverter.ssy(rectangleF.Height);
        if (TransformMatrix3.ᜁ(A_1.ᜀ(), (TransformMatrix3)null))
        {
            A_1.ᜀ(new TransformMatrix3());
        }
        // The negated bounds origin is appended to the group's matrix, and the bitmap is sized
        // from the bounds through UnitConverter.ssy.
        A_1.ᜀ().ᜀ(-rectangleF.X, -rectangleF.Y, MatrixOrder.Append);
        byte[] result;
        using (Bitmap2 generationRenderer = new Bitmap2(A_3, A_4))
        {
            using (GraphicsState2 psRenderer = new GraphicsState2(generationRenderer))
            {
                spr᪴ renderer = new spr᪴();
                renderer.ᜀ((ContentElement)A_1, psRenderer.GetGraphics());
            }
            // The encoder reads the bitmap inside its using block, so the bytes are taken before
            // the bitmap is disposed.
            spr᭳ encoder = new spr᭳(generationRenderer);
            encoder.ᜁ().ᜀ(ColorMatrixFactory.CreateOpacityMatrix(A_2));
            encoder.ᜃ();
            result = encoder.ᜄ();
        }
        return result;
    }
    /// <summary>
    /// Solves for the alpha that, composited over the alpha A_2 already laid down, reaches the
    /// target A_0 times A_1. With A_1 = 255 and A_0 = 1/3 from 0 it gives 85, and with A_0 = 2/3
    /// over 85 it gives 127.
    /// </summary>
    private static int ComputeAlpha(double A_0, int A_1, int A_2)
    {
        double num = (double)A_1 / 255d;
        double num2 = (double)A_2 / 255d;
        double num3 = num * A_0;
        int num4 = (int)((num3 - num2) / (1d - num2) * 255d);
        if (num4 >= 0)
        {
            return num4;
        }
        if (num4 > A_1)
        {
            return A_1;
        }
        return num4;
    }
    /// <summary>
    /// Standard alpha-over combination, truncated to an integer: 85 with 127 gives 169.
    /// </summary>
    private static int CombineAlpha(int A_0, int A_1)
    {
        double num = (double)A_0 / 255d;
        double num2 = (double)A_1 / 255d;
        return (int)((num + num2 * (1d - num)) * 255d);
    }
    /// <summary>
    /// Every member shown is static, and the private constructor blocks instances.
    /// </summary>
    private ShapeFactory()
    {

    }
}
