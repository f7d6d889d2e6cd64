/*
 * Turns parsed XPS page elements into drawing calls on a PDF canvas, with most of the work going
 * into brushes. RenderElement and RenderVisualBrush2 send a Path, Glyphs or Canvas element to the
 * matching renderer and ignore other element types. CreateImageTilingBrush and
 * CreateVisualTilingBrush build tiling patterns whose cell holds one, two or four copies of an
 * image or visual, mirrored for the flip tile modes. CreateVisualTilingBrush briefly points the
 * shared canvas field at the pattern's own graphics, so every renderer called in between draws
 * into the tile. CreateLinearGradientBrush maps the gradient's endpoints, stops and spread method
 * onto a PDF linear gradient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using Matrix = System.Drawing.Drawing2D.Matrix;

internal partial class XpsPageRenderer : IDisposable
{
    #region Private_Method
    /// <summary>
    /// Tests the element's type in the order Path, Glyphs, Canvas and hands it to that renderer;
    /// any other type, and null, draws nothing. Output goes wherever the canvas field points, which
    /// is how the visual tiling brush reuses this method for its cells.
    /// </summary>
    private void RenderElement(object obj) {
        if (obj is Path)
        {
            this.RenderPath(obj as Path);
            return;
        }
        if (obj is Glyphs)
        {
            this.ConvertGlyphs(obj as Glyphs);
            return;
        }
        if (obj is Canvas)
        {
            this.RenderCanvas(obj as Canvas);
        }
    }
    /// <summary>
    /// Builds a tiling pattern that paints the image with the brush Viewbox scaled onto the
    /// Viewport. A null image yields an empty 0×0 pattern. The cell size depends on TileMode: the
    /// path bounds padded by 5 for None, one viewport for Tile, and the viewport doubled in width,
    /// height or both for the flip modes. The finished pattern carries the current canvas matrix.
    /// </summary>
    private PdfTilingBrush CreateImageTilingBrush(Path path, ImageBrush imageBrush, PdfImage image)
    {
        PdfTilingBrush brush = null;
        if (image == null)
            return new PdfTilingBrush(new RectangleF(0, 0, 0, 0));
        // Geometry comes from the Data attribute first, and the nested PathGeometry is used only
        // when that attribute yields no path. The path is needed only for its bounds, which size
        // the None cell.
        PdfPath _path = ParsePath(path.Data);
        if (_path == null && path.PathData != null)
        {
            _path = this.ConvertPathGeometry(path.PathData.PathGeometry);
        }
        RectangleF viewbox = ParseRect(imageBrush.Viewbox);
        RectangleF viewport = ParseRect(imageBrush.Viewport);
        RectangleF recSize;
        string transform = imageBrush.Transform;
        // The transform string falls back to the nested MatrixTransform element when the Transform
        // attribute is null or empty.
        if (string.IsNullOrEmpty(transform) && imageBrush.ImageBrushTransform != null
            && imageBrush.ImageBrushTransform.MatrixTransform != null
            && !string.IsNullOrEmpty(imageBrush.ImageBrushTransform.MatrixTransform.Matrix))
        {
            transform = imageBrush.ImageBrushTransform.MatrixTransform.Matrix;
        }

        RectangleF rectF = _path.GetBoundsList();
        // Each rectangle is mirrored about the x axis, so y becomes -y - height. For example, a
        // viewbox at Y 0 with height 50 becomes Y -50, and a viewport at Y 20 with height 100
        // becomes Y -120.
        rectF = new RectangleF(rectF.X, -rectF.Y - rectF.Height, rectF.Width, rectF.Height);
        RectangleF rect = new RectangleF(viewbox.X, -viewbox.Y - viewbox.Height, viewbox.Width, viewbox.Height);
        RectangleF rectangle = new RectangleF(viewport.X, -viewport.Y - viewport.Height, viewport.Width, viewport.Height);

        // With no transform, a default ExportState is used, so the SetGraphicsState calls below
        // always receive a state.
        ExportState gs = new ExportState();
        if (transform != null)
            gs = this.CreateFlippedMatrix(ParseMatrix(transform));

        // These factors map the viewbox onto the viewport. A viewbox 100 wide and a viewport 200
        // wide give scaleX 2. A zero-sized viewbox makes the float division infinite or NaN.
        float scaleX = rectangle.Width / rect.Width;
        float scaleY = rectangle.Height / rect.Height;

        switch (imageBrush.TileMode) {
            case TileMode.None:
                // None draws a single copy, so the cell only has to cover the path bounds, widened
                // by 5 units on each side.
                recSize = new RectangleF(rectF.X - 5, rectF.Y - 5, rectF.Width + 10, rectF.Height + 10);
                brush = new PdfTilingBrush(recSize);
                brush.Graphics.Save();
                // Shifting by the cell height moves the origin to the cell's other edge, matching
                // the flipped Y values of the rectangles above.
                brush.Graphics.TranslateTransform(0, recSize.Height);
                brush.Graphics.SetGraphicsState(gs);
                // Places the scaled viewbox origin at the viewport origin. With viewbox 0,0,100,50
                // and viewport 10,20,200,100 (scale 2), X is 10 - 0 * 2 = 10 and Y is -(-120 -
                // (-50) * 2) = 20.
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                // Clipping to the viewbox limits drawing to the selected part of the image.
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                break;
            case TileMode.Tile:
                // The cell is exactly one viewport, so the pattern repeats the single scaled image
                // edge to edge.
                recSize = rectangle;
                brush = new PdfTilingBrush(recSize);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, recSize.Height);
                brush.Graphics.SetGraphicsState(gs);
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                break;
            case TileMode.FlipX:
                // FlipX needs two copies side by side, so the cell is twice the viewport width.
                recSize = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width * 2, rectangle.Height);
                brush = new PdfTilingBrush(recSize);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, recSize.Height);
                brush.Graphics.SetGraphicsState(gs);
                #region FlipX
                // Each inner Save/Restore pair isolates one copy's transform and clip. The outer
                // pair opened above undoes the origin shift and graphics state only after all
                // copies are drawn.
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                // The second copy starts one viewport width to the right. In the scaled space,
                // translating by the viewbox width and then scaling X by -1 maps x to w - x, so
                // the mirrored image still covers 0..w and lands in the cell's right half.
                brush.Graphics.TranslateTransform(rectangle.Width, 0);
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.TranslateTransform(rect.Width, 0);
                brush.Graphics.ScaleTransform(-1, 1);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                brush.Graphics.Restore();
                #endregion
                    break;
            case TileMode.FlipY:
                recSize = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height * 2);
                brush = new PdfTilingBrush(recSize);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, recSize.Height);
                brush.Graphics.SetGraphicsState(gs);
                #region FlipY
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                // The mirrored copy moves one viewport height along -y, into the other half of the
                // doubled cell. Translating by the viewbox height and then scaling Y by -1 maps y
                // to h - y within the same area.
                brush.Graphics.TranslateTransform(0, -rectangle.Height);
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.TranslateTransform(0, rect.Height);
                brush.Graphics.ScaleTransform(1, -1);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                brush.Graphics.Restore();
                #endregion
                    break;
            case TileMode.FlipXY:
                // FlipXY holds four copies: the original, one mirrored in X, one mirrored in Y and
                // one mirrored in both. Each sits in its own quarter of a cell twice the viewport
                // in both directions.
                recSize = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width * 2, rectangle.Height * 2);
                brush = new PdfTilingBrush(recSize);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, recSize.Height);
                brush.Graphics.SetGraphicsState(gs);
                #region FlipXY
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(rectangle.Width, 0);
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.TranslateTransform(rect.Width, 0);
                brush.Graphics.ScaleTransform(-1, 1);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, -rectangle.Height);
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.TranslateTransform(0, rect.Height);
                brush.Graphics.ScaleTransform(1, -1);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                // The fourth copy combines both offsets and both mirrors, so (x, y) becomes (w -
                // x, h - y).
                brush.Graphics.TranslateTransform(rectangle.Width, -rectangle.Height);
                brush.Graphics.TranslateTransform(rectangle.X - rect.X * scaleX, -(rectangle.Y - rect.Y * scaleY));
                brush.Graphics.ScaleTransform(scaleX, scaleY);
                brush.Graphics.TranslateTransform(rect.Width, rect.Height);
                brush.Graphics.ScaleTransform(-1, -1);
                brush.Graphics.SetClip(viewbox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Restore();
                #endregion
                    break;
            default:
                break;
        }
        // The pattern takes the canvas transform that is current when the brush is created.
        brush.SetTransform(this.GetCanvas().Matrix.GetMatrix());
        return brush;
    }
    /// <summary>
    /// Builds a tiling pattern from the brush's inline visual. It returns null when TileMode is
    /// None or no inline visual is present, so callers handle the non-tiled case themselves. The
    /// cell is one Viewport, doubled across for FlipX, down for FlipY and both ways for FlipXY.
    /// </summary>
    private PdfTilingBrush CreateVisualTilingBrush(Path path, VisualBrush visualBrush)
    {
        if (visualBrush.TileMode == TileMode.None || visualBrush.VisualBrushVisual == null)
            return null;
        // The variable named viewbox holds the Viewport rectangle, and viewport holds the Viewbox.
        // The cell sizes and scale factors below follow these contents, not the names.
        RectangleF viewbox = ParseRect(visualBrush.Viewport);
        RectangleF viewport = ParseRect(visualBrush.Viewbox);
        PdfTilingBrush brush = null;
        switch (visualBrush.TileMode)
        {
            case TileMode.FlipX:
                brush = new PdfTilingBrush(new SizeF(2 * viewbox.Width, viewbox.Height));
                break;
            case TileMode.FlipY:
                brush = new PdfTilingBrush(new SizeF(viewbox.Width, 2 * viewbox.Height));
                break;
            case TileMode.FlipXY:
                brush = new PdfTilingBrush(new SizeF(2 * viewbox.Width, 2 * viewbox.Height));
                break;
            case TileMode.Tile:
            default:
                brush = new PdfTilingBrush(new SizeF(viewbox.Width, viewbox.Height));
                break;
        }
        // Scales Viewbox units to Viewport units inside the cell. For a Viewbox 50 wide and a
        // Viewport 100 wide, the factor is 2.
        brush.Graphics.ScaleTransform(viewbox.Width / viewport.Width, viewbox.Height / viewport.Height);
        string transform = visualBrush.Transform;
        // The pattern matrix combines the path's render transform first, then the brush transform.
        Matrix matrix = new Matrix();

        //映射矩阵
        if (path.RenderTransform != null)
        {
            Matrix newMatrix = ParseMatrix(path.RenderTransform);
            // Matrix.Multiply defaults to MatrixOrder.Prepend, so each new factor applies before
            // the transforms already held in matrix.
            matrix.Multiply( newMatrix);
        }
        if (!string.IsNullOrEmpty(transform))
        {
            Matrix transformMatrix = ParseMatrix(transform);
            // When the visual is a Path, the brush transform gets an extra 90-degree rotation
            // before it is combined.
            if (visualBrush.VisualBrushVisual.Item is Path)
                transformMatrix.Rotate(90);
            matrix.Multiply(transformMatrix);
        }
        brush.SetTransform(matrix);

        // The canvas field is swapped to the pattern's graphics so RenderElement, and every
        // renderer it calls, draws into the tile. The saved canvas is put back before returning,
        // so later drawing goes to the page again.
        PdfCanvas _gs = canvas;
        canvas = brush.Graphics;

        switch (visualBrush.TileMode)
        {
            case TileMode.FlipX:
                #region FlipX
                canvas.Save();
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                canvas.Save();
                // A horizontal mirror, x to -x, followed by a shift of twice the Viewbox width
                // maps content from 0..w onto w..2w, the right half of the doubled cell.
                Matrix smatrix = new Matrix(-1, 0, 0, 1, 0, 0);
                canvas.TranslateTransform(viewport.Width * 2, 0);
                ExportState m = this.CreateFlippedMatrix(smatrix);
                canvas.SetGraphicsState(m);
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                break;
                #endregion
            case TileMode.FlipY:
                #region FlipY
                canvas.Save();
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                canvas.Save();
                // A vertical mirror with a shift of twice the Viewbox height puts the second copy
                // in the other half of the cell's doubled height.
                Matrix bmatrix = new Matrix(1, 0, 0, -1, 0, 0);
                canvas.TranslateTransform(0, viewport.Height * 2);
                ExportState bm = this.CreateFlippedMatrix(bmatrix);
                canvas.SetGraphicsState(bm);
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                break;
                #endregion
            case TileMode.FlipXY:
                #region FlipXY
                //第一象限
                canvas.Save();
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                //第二象限
                canvas.Save();
                Matrix cmatrix = new Matrix(-1, 0, 0, 1, 0, 0);
                canvas.TranslateTransform(viewport.Width * 2, 0);
                ExportState cm = this.CreateFlippedMatrix(cmatrix);
                canvas.SetGraphicsState(cm);
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                //第三象限
                canvas.Save();
                Matrix dmatrix = new Matrix(1, 0, 0, -1, 0, 0);
                canvas.TranslateTransform(0, viewport.Height * 2);
                ExportState dm = this.CreateFlippedMatrix(dmatrix);
                canvas.SetGraphicsState(dm);
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                //第四象限
                canvas.Save();
                // Mirrors both axes and shifts both ways, placing this copy in the corner diagonal
                // to the original.
                Matrix em = new Matrix(-1, 0, 0, -1, 0, 0);
                canvas.TranslateTransform(viewport.Width * 2, viewport.Height * 2);
                ExportState em2 = this.CreateFlippedMatrix(em);
                canvas.SetGraphicsState(em2);
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                canvas.Restore();
                break;
            #endregion
            default:
                // Tile, and any other mode reaching here, draws the visual once.
                this.RenderElement(visualBrush.VisualBrushVisual.Item);
                break;
        }
        canvas = _gs;
        return brush;
    }

    /// <summary>
    /// Renders a visual brush's content directly. A Key equal to "skip-key" returns before anything
    /// is drawn. The brush Transform is applied first and RenderVisualBrush runs next. The visual
    /// is then taken from the inline element or, failing that, looked up by key when the Visual
    /// string contains "resource-reference". The result is dispatched as in RenderElement, except
    /// that Canvas is tested first.
    /// </summary>
    private void RenderVisualBrush2(VisualBrush visualbrush)
    {
        if (visualbrush.Key != null && visualbrush.Key == "skip-key")
            return;
        if (visualbrush.Transform != null)
            ApplyRenderTransform(visualbrush.Transform);
        object visual = null;
        this.RenderVisualBrush(visualbrush);
        if (visualbrush.VisualBrushVisual != null)
        {
            visual = visualbrush.VisualBrushVisual.Item;
        }
        else if (!string.IsNullOrEmpty(visualbrush.Visual) && visualbrush.Visual.Contains("resource-reference"))
        {
            visual = FindResourceByKey(visualbrush.Visual);
        }
        // Nothing is drawn when neither the inline element nor the resource lookup yields a
        // visual.
        if (visual == null)
            return;
        if (visual is Canvas)
        {
            this.RenderCanvas(visual as Canvas);
            return;
        }
        if (visual is Glyphs)
        {
            this.ConvertGlyphs(visual as Glyphs);
            return;
        }
        if (visual is Path)
        {
            this.RenderPath(visual as Path);
        }
    }
    /// <summary>
    /// Converts an XPS linear gradient to a PDF one. Start and end points are read as coordinate
    /// pairs and converted with ToPoints. Stops come back as two parallel lists, offsets and
    /// colors. The first and last colors set the brush endpoints, and the full lists become its
    /// interpolation blend. At least one stop is required, since the colors are read by index.
    /// </summary>
    private PdfLinearGradientBrush CreateLinearGradientBrush(LinearGradientBrush linearBrush)
    {

        //创建线性过度图
        PointF sp;
        new DashArrayParser(linearBrush.StartPoint).ReadPoint(out sp);
        PointF start = new PointF(this.ToPoints(sp.X), this.ToPoints(sp.Y));
        new DashArrayParser(linearBrush.EndPoint).ReadPoint(out sp);
        PointF end = new PointF(this.ToPoints(sp.X), this.ToPoints(sp.Y));
        List<object> list;
        List<PdfRGBColor> listcolor;
        this.ExtractGradientStops(linearBrush.LinearGradientBrushGradientStops, out list, out listcolor);
        // Offsets arrive as objects and are parsed from their string form. Stops at 0, 0.5 and 1
        // yield {0, 0.5, 1}, one position per color.
        float[] offsets = new float[list.Count];
        int n = 0;
        foreach (var item in list)
        {
            offsets[n] = ParseFloat(item.ToString());
            n++;
        }
        PdfLinearGradientBrush brush = new PdfLinearGradientBrush(start, end, listcolor[0], listcolor[listcolor.Count - 1]);

        //判断线性渐变是否可平铺
        if (linearBrush.SpreadMethod == SpreadMethod.Pad)
        {
            // Pad and Reflect both extend the end colors past the endpoints, while Repeat extends
            // neither. Any other SpreadMethod value keeps the brush's default Extend.
            brush.Extend = PdfExtend.Both;
        }
        else if (linearBrush.SpreadMethod == SpreadMethod.Repeat)
        {
            brush.Extend = PdfExtend.None;
        }
        else if (linearBrush.SpreadMethod == SpreadMethod.Reflect)
        {
            brush.Extend = PdfExtend.Both;
        }
        // The blend pairs each parsed offset with the color at the same index, so both arrays
        // follow stop order.
        PdfColorBlend cc = new PdfColorBlend(brush);
        cc.Positions = offsets;
        cc.Colors = listcolor.ToArray();
        brush.InterpolationColors = cc;
        return brush;
    }
    #endregion
}
