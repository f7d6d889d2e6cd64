/*
 * Converts XPS page elements and brushes into PDF drawing calls. Elements are dispatched by type
 * to the canvas, path or glyph renderers. Image and visual brushes become PdfTilingBrush patterns
 * whose graphics get one, two or four mirrored copies of the content, depending on TileMode.
 * Visual-brush tiling temporarily points the shared canvas field at the tile's graphics, so every
 * renderer reached through DrawElement paints into the pattern instead of the page. Rectangles are
 * mirrored about the x-axis before use, and linear gradients are rebuilt from their stop offsets
 * and colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using Schema = LanvoDex.Exporting.XPS.Schema;
using Matrix = System.Drawing.Drawing2D.Matrix;

internal partial class PathDataParser: IDisposable
{
    /// <summary>
    /// Tests Canvas, then Path, then Glyphs; any other object, including null (for which each 'is'
    /// test is false), is skipped without drawing anything.
    /// </summary>
    private void DrawElement(object element)
    {
        if (element is Canvas)
        {
            this.RenderCanvas(element as Canvas);
        }
        else
        {
            if (element is Path)
                this.RenderPath(element as Path);
            else
            {
                if (element is Glyphs)
                    this.DrawGlyphs(element as Glyphs);
            }
        }
    }

    /// <summary>
    /// Builds a pattern that draws the image scaled from its viewbox into its viewport and repeats
    /// it according to TileMode. A null image yields a zero-sized brush with no content. The path's
    /// geometry comes from its Data string, or from its PathGeometry if that parse returns null;
    /// its bounds are used only to size the TileMode.None cell.
    /// </summary>
    private PdfTilingBrush CreateImageTilingBrush(Path path, ImageBrush brush, PdfImage image)
    {
        if (image == null)
        {
            return new PdfTilingBrush(new RectangleF(0, 0, 0, 0));
        }

        PdfPath pdfPath = this.ParsePath(path.Data);
        if (pdfPath == null && path.PathData != null)
        {
            pdfPath = this.ConvertPathGeometry(path.PathData.PathGeometry);
        }

        // The viewbox is the region of the image to show, and the viewport is the area it is
        // stretched onto.
        RectangleF viewbox = ParseRectangle(brush.Viewbox);
        RectangleF viewport = ParseRectangle(brush.Viewport);
        // An inline Transform string takes precedence; the nested MatrixTransform is read only
        // when that string is null or empty.
        string transform = brush.Transform;
        if (string.IsNullOrEmpty(transform) && brush.ImageBrushTransform != null
            && brush.ImageBrushTransform.MatrixTransform != null
            && !string.IsNullOrEmpty(brush.ImageBrushTransform.MatrixTransform.Matrix))
        {
            transform = brush.ImageBrushTransform.MatrixTransform.Matrix;
        }

        RectangleF bounds = pdfPath.bte();
        // Each rectangle is mirrored about the x-axis with y' = -y - height, so it covers the same
        // span with y pointing up. For example, y = 10 and height = 20 (10 to 30) becomes y = -30
        // (-30 to -10).
        bounds = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
        RectangleF box = new RectangleF(viewbox.X, -viewbox.Y - viewbox.Height, viewbox.Width,
            viewbox.Height);
        RectangleF port = new RectangleF(viewport.X, -viewport.Y - viewport.Height, viewport.Width,
            viewport.Height);
        // Without any transform the default TransformMatrix2 is passed on to ceg.
        TransformMatrix2 matrix = new TransformMatrix2();
        if (transform != null)
        {
            matrix = this.ToPdfMatrix(ParseMatrix(transform));
        }

        // Viewport-to-viewbox ratio: a viewport 100 wide over a viewbox 50 wide gives scaleX = 2.
        // These are float divisions, so a zero-width viewbox gives infinity or NaN instead of
        // throwing.
        float scaleX = (float) (port.Width/box.Width);
        float scaleY = (float) (port.Height/box.Height);

        PdfTilingBrush pdfTilingBrush = null;
        if (brush.TileMode == TileMode.FlipX)
        {
            // FlipX cell is two viewports wide: the plain image on the left and a horizontally
            // mirrored copy on the right.
            RectangleF tileBounds = new RectangleF(port.X, port.Y, 2*port.Width, port.Height);
            pdfTilingBrush = new PdfTilingBrush(tileBounds);
            pdfTilingBrush.Graphics.Save();
            // Every branch translates by the cell height and then applies the brush matrix through
            // ceg inside one outer Save. All copies drawn afterwards share this starting state.
            pdfTilingBrush.Graphics.TranslateTransform(0, tileBounds.Height);
            pdfTilingBrush.Graphics.ceg(matrix);
            pdfTilingBrush.Graphics.Save();
            // Moves the viewbox origin onto the viewport origin after scaling. With port.X = 10,
            // box.X = 5 and scaleX = 2 the offset is 0, so image x = 5 lands at 10. The y offset
            // is negated because the rectangles were flipped to y-up.
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            // The clip is given after the scale, so it is in image units. It uses the unflipped
            // viewbox, which matches the image's own coordinates.
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            // Inner Save/Restore pairs keep each copy's offset, scale and clip from leaking into
            // the next copy.
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            // The second copy starts one viewport width to the right. Translating by box.Width and
            // scaling x by -1 then maps image x to box.Width - x: with box.Width = 50, x = 0 goes
            // to 50 and x = 50 goes to 0.
            pdfTilingBrush.Graphics.TranslateTransform(port.Width, 0);
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(box.Width, 0);
            pdfTilingBrush.Graphics.ScaleTransform(-1, 1);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            // Closes the outer Save taken before the cell translation and brush matrix.
            pdfTilingBrush.Graphics.Restore();
        }
        else if (brush.TileMode == TileMode.FlipY)
        {
            // FlipY cell is two viewports tall, holding the plain image and a vertically mirrored
            // copy.
            RectangleF tileBounds = new RectangleF(port.X, port.Y, port.Width, 2*port.Height);
            pdfTilingBrush = new PdfTilingBrush(tileBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0, tileBounds.Height);
            pdfTilingBrush.Graphics.ceg(matrix);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            // The second copy is shifted one viewport height along negative y. Translating by
            // box.Height before scaling y by -1 mirrors it within the viewbox, as the x case does.
            pdfTilingBrush.Graphics.TranslateTransform(0, -port.Height);
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(0, box.Height);
            pdfTilingBrush.Graphics.ScaleTransform(1, -1);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Restore();
        }
        else if (brush.TileMode == TileMode.FlipXY)
        {
            // FlipXY needs a 2x2 cell with four copies: plain, mirrored in x, mirrored in y, and
            // mirrored in both at offset (port.Width, -port.Height).
            RectangleF tileBounds = new RectangleF(port.X, port.Y, 2*port.Width, 2*port.Height);
            pdfTilingBrush = new PdfTilingBrush(tileBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0, tileBounds.Height);
            pdfTilingBrush.Graphics.ceg(matrix);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(port.Width, 0);
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(box.Width, 0);
            pdfTilingBrush.Graphics.ScaleTransform(-1, 1);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0, -port.Height);
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(0, box.Height);
            pdfTilingBrush.Graphics.ScaleTransform(1, -1);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(port.Width, -port.Height);
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            // Translating by both viewbox sides and scaling by (-1, -1) turns the image half a
            // turn about the viewbox centre.
            pdfTilingBrush.Graphics.TranslateTransform(box.Width, box.Height);
            pdfTilingBrush.Graphics.ScaleTransform(-1, -1);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Restore();
        }
        else if (brush.TileMode == TileMode.Tile)
        {
            // Tile uses the viewport itself as the cell and draws a single copy, so it needs only
            // one Save/Restore.
            RectangleF tileBounds = port;
            pdfTilingBrush = new PdfTilingBrush(tileBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0, tileBounds.Height);
            pdfTilingBrush.Graphics.ceg(matrix);
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
        }
        else if (brush.TileMode == TileMode.None)
        {
            // For None the cell is the path bounds padded by 5 on each side, 10 in total per
            // dimension. The one image then covers the whole shape while staying inside the
            // pattern cell.
            RectangleF tileBounds = new RectangleF(bounds.X - 5, bounds.Y - 5, bounds.Width + 10,
                bounds.Height + 10);
            pdfTilingBrush = new PdfTilingBrush(tileBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0, tileBounds.Height);
            pdfTilingBrush.Graphics.ceg(matrix);
            pdfTilingBrush.Graphics.TranslateTransform(port.X - (box.X*scaleX),
                -(port.Y - (box.Y*scaleY)));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(viewbox);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
        }

        // Every tiled branch ends here, calling cli with abea applied to yro()'s Matrix before the
        // brush is returned.
        pdfTilingBrush.cli(this.yro().Matrix.abea());
        return pdfTilingBrush;
    }

    /// <summary>
    /// Builds a pattern from a visual brush's content, or returns null when TileMode is None or
    /// there is no visual. The cell size comes from the viewport alone, doubled along each flipped
    /// axis.
    /// </summary>
    private PdfTilingBrush CreateVisualTilingBrush(Path path, VisualBrush brush)
    {
        if (brush.TileMode == TileMode.None || brush.VisualBrushVisual == null)
        {
            return null;
        }

        RectangleF viewport = ParseRectangle(brush.Viewport);
        RectangleF viewbox = ParseRectangle(brush.Viewbox);
        PdfTilingBrush pdfTilingBrush;
        if (brush.TileMode == TileMode.FlipX)
        {
            pdfTilingBrush = new PdfTilingBrush(new SizeF(2*viewport.Width, viewport.Height));
        }
        else if (brush.TileMode == TileMode.FlipY)
        {
            pdfTilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, 2*viewport.Height));
        }
        else if (brush.TileMode == TileMode.FlipXY)
        {
            pdfTilingBrush = new PdfTilingBrush(new SizeF(2*viewport.Width, 2*viewport.Height));
        }
        else
        {
            pdfTilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, viewport.Height));
        }

        string str = brush.Transform;
        // Scales viewbox units to viewport units, so all drawing below, including the flip
        // offsets, is measured in viewbox units.
        pdfTilingBrush.Graphics.ScaleTransform((float) (viewport.Width/viewbox.Width),
            (float) (viewport.Height/viewbox.Height));
        // Composes the path's RenderTransform and the brush Transform. System.Drawing's
        // Matrix.Multiply prepends by default, so the brush matrix is applied before the render
        // transform.
        Matrix matrix = new Matrix();
        if (path.RenderTransform != null)
        {
            Matrix renderMatrix = ParseMatrix(path.RenderTransform);
            matrix.Multiply(renderMatrix);
        }
        if (!string.IsNullOrEmpty(str))
        {
            Matrix brushMatrix = ParseMatrix(str);
            if (brush.VisualBrushVisual.Item is Path)
            {
                // Only a Path visual gets the extra 90-degree rotation. Rotate also prepends by
                // default, so it acts before the rest of the brush matrix.
                brushMatrix.Rotate(90);
            }
            matrix.Multiply(brushMatrix);
        }
        pdfTilingBrush.cli(matrix);

        // Redirects the shared canvas field, so that DrawElement and the renderers it reaches draw
        // into the tile graphics. The page canvas is put back before returning.
        PdfCanvas previousCanvas = canvas;
        canvas = pdfTilingBrush.Graphics;
        if (brush.TileMode == TileMode.FlipX)
        {
            canvas.Save();
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            // Translating by twice the viewbox width and then mirroring x maps x to 2w - x,
            // placing the copy in the right half. With w = 50, x = 0 goes to 100 and x = 50 goes
            // to 50.
            Matrix flipMatrix = new Matrix(-1, 0, 0, 1, 0, 0);
            canvas.TranslateTransform(viewbox.Width*2, 0);
            canvas.ceg(this.ToPdfMatrix(flipMatrix));
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
        }
        else if (brush.TileMode == TileMode.FlipY)
        {
            canvas.Save();
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            Matrix flipMatrix = new Matrix(1, 0, 0, -1, 0, 0);
            canvas.TranslateTransform(0, viewbox.Height*2);
            canvas.ceg(this.ToPdfMatrix(flipMatrix));
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
        }
        else if (brush.TileMode == TileMode.FlipXY)
        {
            canvas.Save();
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            Matrix flipMatrix = new Matrix(-1, 0, 0, 1, 0, 0);
            canvas.TranslateTransform(viewbox.Width*2, 0);
            canvas.ceg(this.ToPdfMatrix(flipMatrix));
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            flipMatrix = new Matrix(1, 0, 0, -1, 0, 0);
            canvas.TranslateTransform(0, viewbox.Height*2);
            canvas.ceg(this.ToPdfMatrix(flipMatrix));
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            // The fourth FlipXY copy is mirrored on both axes, landing in the cell's far corner.
            flipMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
            canvas.TranslateTransform(viewbox.Width*2, viewbox.Height*2);
            canvas.ceg(this.ToPdfMatrix(flipMatrix));
            DrawElement(brush.VisualBrushVisual.Item);
            canvas.Restore();
        }
        else
        {
            // Tile, and any other mode that reaches here, draws the visual once.
            DrawElement(brush.VisualBrushVisual.Item);
        }
        canvas = previousCanvas;
        return pdfTilingBrush;
    }

    /// <summary>
    /// Draws a visual brush's content directly onto the current canvas. Nothing is drawn when the
    /// brush Key equals the composition canvas key. A brush Transform is set as the render
    /// transform before anything is drawn.
    /// </summary>
    private void DrawVisualBrush(VisualBrush brush)
    {
        if (brush.Key != null && brush.Key as string == "Microsoft_Windows_Media_Composition_CanvasKey")
        {
            return;
        }
        if (brush.Transform != null)
        {
            SetRenderTransform(brush.Transform);
        }

        object visual = null;
        // RenderVisualBrush runs before the visual is chosen and whether or not one exists.
        RenderVisualBrush(brush);
        if (brush.VisualBrushVisual != null)
        {
            visual = brush.VisualBrushVisual.Item;
        }
        else
        {
            // Without an inline visual, a resource is looked up only when the Visual reference
            // mentions the composition canvas key; otherwise visual stays null.
            if (!string.IsNullOrEmpty(brush.Visual)
                && brush.Visual.Contains("Microsoft_Windows_Media_Composition_CanvasKey"))
            {
                visual = FindResource(brush.Visual);
            }
        }

        // Same type dispatch as DrawElement but checks Glyphs before Path. A null visual draws
        // nothing.
        if (visual is Canvas)
        {
            RenderCanvas(visual as Canvas);
        }
        else
        {
            if (visual is Glyphs)
            {
                DrawGlyphs(visual as Glyphs);
            }
            else
            {
                if (visual is Path)
                    RenderPath(visual as Path);
            }
        }
    }

    /// <summary>
    /// Converts the start and end points from device-independent units to points with DipToPoints.
    /// SplitGradientStops separates the brush's stops into offsets and colors. The first and last
    /// colors are the gradient's end colors, and the full list goes into the color blend. An empty
    /// color list makes _colors[0] throw ArgumentOutOfRangeException.
    /// </summary>
    private PdfLinearGradientBrush CreateLinearGradientBrush(LinearGradientBrush brush)
    {
        PointF point;
        var parser = new DashArrayParser(brush.StartPoint);
        parser.lvs(out point);
        var startPoint = new PointF(this.DipToPoints((double) point.X), this.DipToPoints((double) point.Y));
        parser = new DashArrayParser(brush.EndPoint);
        parser.lvs(out point);
        var endPoint = new PointF(this.DipToPoints((double) point.X), this.DipToPoints((double) point.Y));
        List<object> _gradientStops;
        List<PdfRGBColor> _colors;
        this.SplitGradientStops(brush.LinearGradientBrushGradientStops, out _gradientStops, out _colors);
        var positions = new float[_gradientStops.Count];
        var index = 0;
        foreach (var stop in _gradientStops)
        {
            // Each offset is turned back into text and parsed with ParseFloat, whatever its stored
            // type.
            positions[index] = ParseFloat(stop.ToString());
            ++index;
        }
        var linearGradientBrush = new PdfLinearGradientBrush(startPoint, endPoint, _colors[0], _colors[_colors.Count - 1]);
        // Pad and Reflect both set Extend to Both and Repeat sets None. Any other SpreadMethod
        // leaves the brush's default Extend.
        if (brush.SpreadMethod == SpreadMethod.Pad)
        {
            linearGradientBrush.Extend = PdfExtend.Both;
        }
        else
        {
            if (brush.SpreadMethod == SpreadMethod.Repeat)
                linearGradientBrush.Extend = PdfExtend.None;
            else if (brush.SpreadMethod == SpreadMethod.Reflect)
                linearGradientBrush.Extend = PdfExtend.Both;
        }
        var pdfColorBlend = new PdfColorBlend(linearGradientBrush);
        // Positions are in stop order, index for index with the color array built from the same
        // split.
        pdfColorBlend.Positions = positions;
        pdfColorBlend.Colors = _colors.ToArray();
        linearGradientBrush.InterpolationColors = pdfColorBlend;
        return linearGradientBrush;
    }
}
