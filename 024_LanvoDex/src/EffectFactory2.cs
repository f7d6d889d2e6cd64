/*
 * Turns a ChartPath into a filled shape with a stepped, soft stroke edge, and rasterizes the
 * result when the colour is translucent. BuildLayerWithBorder rescales the path in place with
 * FitPathToStroke, has BuildStrokeLayer stack progressively narrower strokes, and then adds a
 * filled copy. For an alpha below 255 the group goes through ScaleByUnits, RasterizeNode and
 * RenderToPng and comes back as a single PNG image element. GetLayerAlpha and CombineAlpha keep a
 * running composite alpha across the layers, and the private constructor leaves only the static
 * members in use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class EffectFactory2
{
    #region Construction

    private EffectFactory2()
    {
    }

    #endregion

    #region Internal Methods

    internal static LayoutNode BuildStrokeLayer(ChartPath path, double width, ColorValue color)
    {
        LayoutNode group = new LayoutNode();
        float step = UnitConverter.PixelsToPoints(1d);
        // One layer per pixel of stroke width, with at least one layer; each layer's pen is one
        // pixel narrower than the one before.
        int count = (int)(width / step);
        if (count == 0)
        {
            count++;
        }

        double fraction = 1d / count;
        float penWidth = (float)width;
        int accumulated = 0;
        // Each layer gets the alpha that lifts the running composite to the next fraction of the
        // target. For a width of three pixels and alpha 255, the drawn layers get 85, 127 and 255,
        // so the outer ring shows about a third of the colour, the next ring about two thirds, and
        // the core all of it.
        int alpha = GetLayerAlpha(fraction, color.GetAlpha(), accumulated);
        accumulated = CombineAlpha(accumulated, alpha);
        int index = 0;

        while (index < count)
        {
            if (alpha != 0)
            {
                ChartPath layer = path.Copy(true);
                layer.SetBrush(null);
                layer.SetPen(new Pen2(new ColorValue(alpha, color), penWidth));
                layer.GetPen().SetLineJoin(LineJoin.Round);
                group.AddElement(layer);
            }

            penWidth -= step;
            alpha = GetLayerAlpha((index + 2) * fraction, color.GetAlpha(), accumulated);
            accumulated = CombineAlpha(accumulated, alpha);
            index++;
        }

        return group;
    }

    internal static LayoutNode BuildLayerWithBorder(ChartPath path, double width, ColorValue color, PsUnits units, bool expand)
    {
        LayoutNode result;

        if (AngleMath.IsZero(width))
        {
            result = new LayoutNode();
            result.AddElement(path);
            return result;
        }

        // This rescales the caller's path object itself, not a copy.
        FitPathToStroke(path, width, expand);

        int alpha = color.GetAlpha();
        // The layers are built fully opaque. The original alpha is kept and later handed to
        // rasterizing, where it builds the colour matrix for the image, rather than being applied
        // to every overlapping layer.
        color = new ColorValue(255, color);
        LayoutNode layers = BuildStrokeLayer(path, width, color);
        ChartPath item = path.Copy(true);
        item.SetPen(null);
        item.SetBrush(new BrushHandle(color));
        layers.AddElement(item);

        if (alpha == 255)
        {
            return layers;
        }

        result = ScaleByUnits(layers, alpha, units);

        return result;
    }

    private static void FitPathToStroke(ChartPath path, double width, bool expand)
    {
        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF bounds = calculator.Calculate(path);

        PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        float halfWidth = (float)width / 2f;
        int sign = -1;
        if (expand)
        {
            sign = 1;
        }
        float direction = (float)sign;
        float scaleX;
        // An axis no larger than the stroke width stays at 1. For an extent of 100 and a width of
        // 10, the factor is 1 + 5/95 ≈ 1.053 when expanding and 1 − 5/95 ≈ 0.947 when shrinking.
        // The larger axis factor is used as a uniform scale about the bounds centre.
        if (bounds.Width <= width)
        {
            scaleX = 1f;
        }
        else
        {
            scaleX = 1f + direction * halfWidth / (bounds.Width - halfWidth);
        }

        float scaleY;
        if (bounds.Height <= width)
        {
            scaleY = 1f;
        }
        else
        {
            scaleY = 1f + direction * halfWidth / (bounds.Height - halfWidth);
        }
        float scale = Math.Max(scaleX, scaleY);
        TransformMatrix matrix = new TransformMatrix();
        matrix.Translate(-center.X, -center.Y, MatrixOrder.Append);
        matrix.Scale(scale, scale, MatrixOrder.Append);
        matrix.Translate(center.X, center.Y, MatrixOrder.Append);
        if (!TransformMatrix.AreEqual(path.Primary(), null))
        {
            path.Primary().Multiply(matrix, MatrixOrder.Append);
        }
        else
        {
            path.SetTransform(matrix);
        }
    }

    internal static LayoutNode ScaleByUnits(LayoutNode node, int alpha, PsUnits units)
    {
        if (TransformMatrix.AreEqual(node.Primary(), null))
        {
            node.Marker(new TransformMatrix());
        }

        // This is the ratio of the enum values of PsUnits.Pt and the given unit. The node is drawn
        // at this scale, and the image is scaled back by the inverse so it occupies the original
        // size.
        float scale = (float)((double)(int)PsUnits.Pt / (double)(int)units);
        node.Primary().Scale(scale, scale, MatrixOrder.Append);
        LayoutNode image = RasterizeNode(node, alpha);
        image.Marker(new TransformMatrix());

        image.Primary().Scale(1 / scale, 1 / scale);
        return image;
    }

    private static LayoutNode RasterizeNode(LayoutNode node, int alpha)
    {
        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF bounds = calculator.Calculate(node);

        byte[] data = RenderToPng(bounds, node, alpha);

        DpiRect info = ImageFormatDetector.ReadImageInfoFromBytes(data);
        SizeF size = new SizeF((float)info.WidthInches(), (float)info.HeightInches());

        // Centres the image on the bounds: when the image is wider than the bounds, it is shifted
        // left by half the difference.
        float x = bounds.X - (size.Width - bounds.Width) / 2f;

        float y = bounds.Y - (size.Height - bounds.Height) / 2f;

        LayoutNode result = new LayoutNode();
        result.AddElement(new ImageElement2(new PointF(x, y), size, data));

        return result;
    }

    private static byte[] RenderToPng(RectangleF bounds, LayoutNode node, int alpha)
    {
        int pixelWidth = UnitConverter.PointsToPixels(bounds.Width);
        int pixelHeight = UnitConverter.PointsToPixels(bounds.Height);

        if (TransformMatrix.AreEqual(node.Primary(), null))
        {
            node.Marker(new TransformMatrix());
        }
        // Moves the top-left of the bounds to the origin so the drawing falls inside the bitmap;
        // this changes the node's own transform.
        node.Primary().Translate(-bounds.X, -bounds.Y, MatrixOrder.Append);

        byte[] result;

        using (BitWriter2 bitmap = new BitWriter2(pixelWidth, pixelHeight))
        {
            using (RasterGraphics graphics = new RasterGraphics(bitmap))
            {
                GdiPageRenderer renderer = new GdiPageRenderer();
                renderer.RenderPage(node, graphics.GetGraphics());
            }

            PngImageStream png = new PngImageStream(bitmap);
            png.GetImageAttributes().SetColorMatrix(ColorMatrices.CreateIntensityMatrix(alpha));
            png.Save();

            result = png.ToArray();
        }

        return result;
    }

    private static int GetLayerAlpha(double fraction, int alpha, int accumulated)
    {
        double target = alpha / 255.0;
        double existing = accumulated / 255.0;
        // Solves existing + a·(1 − existing) = target·fraction for a, then scales the result to
        // 0–255 and truncates it.
        int result = (int)((((target * fraction) - existing) / (1.0 - existing)) * 255.0);
        if (result >= 0)
        {
            return result;
        }
        if (result > alpha)
        {
            return alpha;
        }
        return result;
    }

    private static int CombineAlpha(int accumulated, int alpha)
    {
        double existing = accumulated / 255.0;
        double added = alpha / 255.0;
        // Source-over coverage: compositing 127 over 85 gives (1/3 + 0.498·2/3)·255 ≈ 169.
        return (int)((existing + (added * (1.0 - existing))) * 255.0);
    }

    #endregion
}
