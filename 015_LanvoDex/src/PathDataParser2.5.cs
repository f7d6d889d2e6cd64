/*
 * Converts XPS brush and visual elements into PDF tiling and gradient brushes, and sends canvases,
 * glyphs and paths to their renderers. Image and visual brushes become tiling brushes whose cell
 * holds one tile, or two tiles along each flipped axis with every extra copy mirrored.
 * CreateVisualTilingBrush points the shared canvas field at the tiling brush's graphics while it
 * renders, so RenderVisualElement and the render methods it calls draw into the tile, and then
 * points it back at the saved canvas. The gradient methods parse the points, split the stops into
 * offsets and colors, and attach both as a color blend.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using Matrix = System.Drawing.Drawing2D.Matrix;

internal partial class PathDataParser2 : IDisposable
{
    /// <summary>
    /// Chooses a renderer by the element's runtime type; an element that is not a Canvas, Glyphs or
    /// Path, including null, draws nothing.
    /// </summary>
    private void RenderVisualElement(object element)
    {
        if (element is Canvas)
        {
            this.RenderCanvasItems(element as Canvas);
            return ;
        }
        if (element is Glyphs)
        {
            this.RenderGlyphs(element as Glyphs);
            return ;
        }
        if (element is Path)
        {
            this.RenderPath(element as Path);
            return ;
        }
    }

    /// <summary>
    /// Draws the image once per tile copy into a new tiling brush and returns the brush. A null
    /// image gives an empty zero-size brush. The path geometry comes from the Data string, or from
    /// PathData when that string does not parse.
    /// </summary>
    private PdfTilingBrush CreateImageTilingBrush(Path path, ImageBrush imageBrush, PdfImage image)
    {
        PdfPath pdfPath;
        RectangleF clipFrame;
        string transformText;
        RectangleF viewport;
        RectangleF bounds;
        RectangleF viewbox;
        Transform2 transform;
        float scaleX;
        float scaleY;
        PdfTilingBrush pdfTilingBrush = null;
        if (image == null)
        {
            return new PdfTilingBrush(new RectangleF(0f, 0f, 0f, 0f));
        }
        pdfPath = ParsePathData(path.Data);
        if (pdfPath == null && path.PathData != null)
        {
            pdfPath = this.ConvertToPdfPath(path.PathData.PathGeometry);
        }
        // Viewbox is parsed twice on purpose: clipFrame keeps the raw values for clipping in image
        // space, while viewbox below gets a flipped Y.
        clipFrame = ParseRectangle(imageBrush.Viewbox);
        viewport = ParseRectangle(imageBrush.Viewport);
        transformText = imageBrush.Transform;
        bounds = pdfPath.bjd();
        // Each rectangle is mirrored about the x axis as y' = -y - height, so a viewport of (10,
        // 20, 50, 30) becomes (10, -50, 50, 30).
        bounds = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
        viewbox = new RectangleF(clipFrame.X, -clipFrame.Y - clipFrame.Height, clipFrame.Width, clipFrame.Height);
        RectangleF tile = new RectangleF(viewport.X, -viewport.Y - viewport.Height, viewport.Width, viewport.Height);
        transform = new Transform2();
        if (transformText != null)
        {
            transform = this.ConvertMatrix(ParseMatrix(transformText));
        }
        // The scale maps viewbox units to viewport units, so a viewport 100 wide over a viewbox 50
        // wide gives scaleX = 2.
        scaleX = tile.Width / viewbox.Width;
        scaleY = tile.Height / viewbox.Height;
        // FlipXY needs a cell of 2 x 2 tiles: the original, a copy mirrored in x, one mirrored in
        // y, and one mirrored in both.
        if (imageBrush.TileMode == TileMode.FlipXY)
        {
            RectangleF brushBounds = new RectangleF(tile.X, tile.Y, 2f * tile.Width, 2f * tile.Height);
            pdfTilingBrush = new PdfTilingBrush(brushBounds);
            // The outer Save keeps the base state, and the last Restore of the branch returns to
            // it. Each inner Save/Restore pair lets every copy start again from the shifted,
            // brush-transformed state.
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0f, brushBounds.Height);
            pdfTilingBrush.Graphics.buc(transform);
            pdfTilingBrush.Graphics.Save();
            // Moves the viewbox origin onto the tile origin after scaling. With tile.X = 0,
            // viewbox.X = 10 and scaleX = 2, the shift is -20, so image x = 10 lands at 0.
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            // The clip is applied after the scale, so it is in image units and uses the unflipped
            // viewbox.
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            // The second copy sits one tile width to the right.
            pdfTilingBrush.Graphics.TranslateTransform(tile.Width, 0f);
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            // Shifting by the viewbox width and then scaling x by -1 maps image x to width - x.
            // The mirrored image therefore covers the same viewbox span, reversed.
            pdfTilingBrush.Graphics.TranslateTransform(viewbox.Width, 0f);
            pdfTilingBrush.Graphics.ScaleTransform(-1f, 1f);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            // The lower copy is one tile height away along the brush's y direction, and it is
            // mirrored in y with the same width-minus-x pattern applied to the height.
            pdfTilingBrush.Graphics.TranslateTransform(0f, -tile.Height);
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(0f, viewbox.Height);
            pdfTilingBrush.Graphics.ScaleTransform(1f, -1f);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            // The fourth copy combines both offsets and both mirrors, so it fills the remaining
            // corner of the cell.
            pdfTilingBrush.Graphics.TranslateTransform(tile.Width, -tile.Height);
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(viewbox.Width, viewbox.Height);
            pdfTilingBrush.Graphics.ScaleTransform(-1f, -1f);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Restore();
        }
        else if (imageBrush.TileMode == TileMode.FlipY)
        {
            // FlipY doubles only the height: one plain copy and one copy mirrored vertically below
            // it.
            RectangleF brushBounds = new RectangleF(tile.X, tile.Y, tile.Width, 2f * tile.Height);
            pdfTilingBrush = new PdfTilingBrush(brushBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0f, brushBounds.Height);
            pdfTilingBrush.Graphics.buc(transform);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0f, -tile.Height);
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(0f, viewbox.Height);
            pdfTilingBrush.Graphics.ScaleTransform(1f, -1f);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Restore();
        }
        else if (imageBrush.TileMode == TileMode.FlipX)
        {
            // FlipX doubles only the width: one plain copy and one copy mirrored horizontally to
            // its right.
            RectangleF brushBounds = new RectangleF(tile.X, tile.Y, 2f * tile.Width, tile.Height);
            pdfTilingBrush = new PdfTilingBrush(brushBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0f, brushBounds.Height);
            pdfTilingBrush.Graphics.buc(transform);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(tile.Width, 0f);
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.TranslateTransform(viewbox.Width, 0f);
            pdfTilingBrush.Graphics.ScaleTransform(-1f, 1f);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
            pdfTilingBrush.Graphics.Restore();
        }
        else if (imageBrush.TileMode == TileMode.Tile)
        {
            // Tile mode uses a cell of one tile and a single draw, with no inner Save.
            RectangleF brushBounds = tile;
            pdfTilingBrush = new PdfTilingBrush(brushBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0f, brushBounds.Height);
            pdfTilingBrush.Graphics.buc(transform);
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
        }
        else if (imageBrush.TileMode == TileMode.None)
        {
            // With TileMode.None the cell covers the path's bounds padded by 5 on each side
            // instead of the viewport, so path bounds of (0, 0, 100, 50) give a cell of (-5, -5,
            // 110, 60).
            RectangleF brushBounds = new RectangleF((bounds.X - 5f), (bounds.Y - 5f), (bounds.Width + 10f), (bounds.Height + 10f));
            pdfTilingBrush = new PdfTilingBrush(brushBounds);
            pdfTilingBrush.Graphics.Save();
            pdfTilingBrush.Graphics.TranslateTransform(0f, brushBounds.Height);
            pdfTilingBrush.Graphics.buc(transform);
            pdfTilingBrush.Graphics.TranslateTransform(tile.X - viewbox.X * scaleX, -(tile.Y - viewbox.Y * scaleY));
            pdfTilingBrush.Graphics.ScaleTransform(scaleX, scaleY);
            pdfTilingBrush.Graphics.SetClip(clipFrame);
            pdfTilingBrush.Graphics.DrawImage(image, PointF.Empty);
            pdfTilingBrush.Graphics.Restore();
        }
        // The current canvas matrix is passed to the brush through cdz only after the cell
        // contents have been drawn.
        pdfTilingBrush.cdz(this.Canvas().Matrix.NativeMatrix());
        return pdfTilingBrush;
    }

    /// <summary>
    /// Builds a tiling brush by rendering the brush's visual into it. It returns null when TileMode
    /// is None or when the brush has no inline visual, so the caller must handle a missing brush.
    /// </summary>
    private PdfTilingBrush CreateVisualTilingBrush(Path path, VisualBrush visualBrush)
    {
        RectangleF viewport;
        RectangleF viewbox;
        PdfTilingBrush pdfTilingBrush;
        string transformText;
        Matrix matrix;
        Matrix renderMatrix;
        Matrix brushMatrix;
        PdfCanvas pdfCanvas;
        Transform2 mirrorTransform;
        Matrix mirror;
        if (visualBrush.TileMode == TileMode.None)
        {
            return null;
        }
        if (visualBrush.VisualBrushVisual == null)
        {
            return null;
        }
        viewport = ParseRectangle(visualBrush.Viewport);
        viewbox = ParseRectangle(visualBrush.Viewbox);
        pdfTilingBrush = null;
        if (visualBrush.TileMode == TileMode.FlipXY)
        {
            // The cell size follows the tile mode in the same way as the image brush: doubled
            // along each flipped axis, otherwise one viewport.
            pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * viewport.Width, 2f * viewport.Height));
        }
        else if (visualBrush.TileMode == TileMode.FlipY)
        {
            pdfTilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, 2f * viewport.Height));
        }
        else if (visualBrush.TileMode == TileMode.FlipX)
        {
            pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * viewport.Width, viewport.Height));
        }
        else
        {
            pdfTilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, viewport.Height));
        }
        transformText = visualBrush.Transform;
        // This scale is set before anything is drawn, so the visual is rendered in viewbox units.
        // A viewport 200 wide over a viewbox 100 wide doubles every coordinate.
        pdfTilingBrush.Graphics.ScaleTransform((viewport.Width / viewbox.Width), (viewport.Height / viewbox.Height));
        // The brush matrix is the path's render transform multiplied by the brush's own transform,
        // in that order.
        matrix = new Matrix();
        if (path.RenderTransform != null)
        {
            renderMatrix = ParseMatrix(path.RenderTransform);
            matrix.Multiply(renderMatrix);
        }
        // The brush transform is skipped when it is null or equal to the string returned by
        // PdfNamedAction.b for 7.
        if (transformText != null && transformText != LanvoDex.Actions.PdfNamedAction.b("", 7))
        {
            brushMatrix = ParseMatrix(transformText);
            // When the visual is a Path, the parsed brush matrix gets an extra 90-degree rotation
            // before it is combined.
            if (visualBrush.VisualBrushVisual.Item is Path)
            {
                brushMatrix.Rotate(90f);
            }
            matrix.Multiply(brushMatrix);
        }
        pdfTilingBrush.cdz(matrix);
        // The field swap sends every render call below into the tile graphics instead of the page.
        // The assignment at the end of the method is what returns later drawing to the saved
        // canvas.
        pdfCanvas = canvas;
        canvas = pdfTilingBrush.Graphics;
        if (visualBrush.TileMode == TileMode.FlipXY)
        {
            canvas.Save();
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            // Shifting by twice the viewbox width and then mirroring in x maps x to 2W - x. With W
            // = 100, content at x = 30 lands at 170, in the right-hand half of the cell.
            mirror = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
            canvas.TranslateTransform(viewbox.Width * 2f, 0f);
            mirrorTransform = ConvertMatrix(mirror);
            canvas.buc(mirrorTransform);
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            // The same pattern along y puts a vertically mirrored copy in the lower half of the
            // cell.
            mirror = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
            canvas.TranslateTransform(0f, viewbox.Height * 2f);
            mirrorTransform = ConvertMatrix(mirror);
            canvas.buc(mirrorTransform);
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            // Mirroring both axes after a shift of (2W, 2H) fills the diagonal quarter of the
            // cell.
            mirror = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
            canvas.TranslateTransform(viewbox.Width * 2f, viewbox.Height * 2f);
            mirrorTransform = ConvertMatrix(mirror);
            canvas.buc(mirrorTransform);
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
        }
        else if (visualBrush.TileMode == TileMode.FlipY)
        {
            canvas.Save();
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            mirror = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
            canvas.TranslateTransform(0f, viewbox.Height * 2f);
            mirrorTransform = ConvertMatrix(mirror);
            canvas.buc(mirrorTransform);
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
        }
        else if (visualBrush.TileMode == TileMode.FlipX)
        {
            canvas.Save();
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
            canvas.Save();
            mirror = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
            canvas.TranslateTransform(viewbox.Width * 2f, 0f);
            mirrorTransform = ConvertMatrix(mirror);
            canvas.buc(mirrorTransform);
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
            canvas.Restore();
        }
        else
        {
            // Tile mode renders the visual once with no extra Save/Restore.
            RenderVisualElement(visualBrush.VisualBrushVisual.Item);
        }
        canvas = pdfCanvas;
        return pdfTilingBrush;
    }

    /// <summary>
    /// Renders a visual brush's content straight onto the current canvas. It returns without
    /// drawing when the key equals the string returned by PdfNamedAction.b for 15.
    /// </summary>
    private void ProcessVisualBrush(VisualBrush visualBrush)
    {
        object item = null;
        if (visualBrush.Key != null && visualBrush.Key == LanvoDex.Actions.PdfNamedAction.b("", 15))
        {
            return ;
        }
        if (visualBrush.Transform != null)
        {
            // The brush transform is applied before RenderVisualBrush and before any content is
            // drawn, so both are affected by it.
            this.ApplyRenderTransform(visualBrush.Transform);
        }
        item = null;
        this.RenderVisualBrush(visualBrush);
        // An inline visual takes priority. If there is none, a Visual reference containing the
        // same marker string is resolved as a resource. Anything else leaves item null, and
        // nothing is drawn.
        if (visualBrush.VisualBrushVisual != null)
        {
            item = visualBrush.VisualBrushVisual.Item;
        }
        else if (!string.IsNullOrEmpty(visualBrush.Visual) && visualBrush.Visual.Contains(LanvoDex.Actions.PdfNamedAction.b("", 15)))
        {
            item = ResolveResource(visualBrush.Visual);
        }
        if (item == null)
        {
            return ;
        }
        // The dispatch matches RenderVisualElement: only Canvas, Glyphs and Path items are
        // rendered.
        if (item is Canvas)
        {
            this.RenderCanvasItems(item as Canvas);
            return ;
        }
        if (item is Glyphs)
        {
            this.RenderGlyphs(item as Glyphs);
            return ;
        }
        if (item is Path)
        {
            this.RenderPath(item as Path);
        }
    }

    /// <summary>
    /// Builds a PDF linear gradient from the XPS start and end points and the gradient stops. The
    /// points are parsed and converted with ToPoints.
    /// </summary>
    private PdfLinearGradientBrush ConvertLinearGradient(LinearGradientBrush gradientBrush)
    {
        PdfLinearGradientBrush pdfLinearGradientBrush;
        PointF pointF;
        DashArrayParser parser = new DashArrayParser(gradientBrush.StartPoint);
        parser.lfn(out pointF);
        PointF upperLeftCorner = new PointF(this.ToPoints(pointF.X), this.ToPoints(pointF.Y));
        parser = new DashArrayParser(gradientBrush.EndPoint);
        parser.lfn(out pointF);
        PointF bottomRightCorner = new PointF(this.ToPoints(pointF.X), this.ToPoints(pointF.Y));
        // The stops are split into parallel lists of offsets and colors. The offsets come back as
        // objects and are parsed through their string form.
        this.SplitGradientStops(gradientBrush.LinearGradientBrushGradientStops, out List<object> objects, out List<PdfRGBColor> pdfRGBColors);
        float[] positions = new float[objects.Count];
        int num = 0;
        foreach (object obj in objects)
        {
            positions[num] = this.ParseFloat(obj.ToString());
            num++;
        }
        // The constructor takes only the first and last colors, and the full color list goes into
        // the blend assigned below. At least one color is needed: with an empty list, indexing [0]
        // throws ArgumentOutOfRangeException.
        pdfLinearGradientBrush = new PdfLinearGradientBrush(upperLeftCorner, bottomRightCorner, pdfRGBColors[0], pdfRGBColors[(pdfRGBColors.Count - 1)]);
        // Pad and Reflect both extend the gradient past its ends, and Repeat does not. Any other
        // SpreadMethod value leaves Extend at the brush's default.
        if (gradientBrush.SpreadMethod == SpreadMethod.Pad)
        {
            pdfLinearGradientBrush.Extend = PdfExtend.Both;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Repeat)
        {
            pdfLinearGradientBrush.Extend = PdfExtend.None;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Reflect)
        {
            pdfLinearGradientBrush.Extend = PdfExtend.Both;
        }
        PdfColorBlend pdfColorBlend = new PdfColorBlend((PdfBrush)pdfLinearGradientBrush)
        {
            Positions = positions,
            Colors = pdfRGBColors.ToArray()
        };
        pdfLinearGradientBrush.InterpolationColors = pdfColorBlend;
        return pdfLinearGradientBrush;
    }

    /// <summary>
    /// Builds a PDF radial gradient from the XPS radii, the gradient origin, the center and the
    /// stops.
    /// </summary>
    private PdfRadialGradientBrush ConvertRadialGradient(RadialGradientBrush gradientBrush)
    {
        float radiusX = this.ToPoints(gradientBrush.RadiusX);
        float radiusY = this.ToPoints(gradientBrush.RadiusY);
        // If either converted radius is zero, both are set to zero. For example, RadiusX 0 with
        // RadiusY 5 gives radii of 0 and 0.
        if (radiusX == 0f)
        {
            radiusX = radiusY = 0f;
        }
        else if (radiusY == 0f)
        {
            radiusX = radiusY = 0f;
        }
        PointF pointF;
        DashArrayParser parser = new DashArrayParser(gradientBrush.GradientOrigin);
        parser.lfn(out pointF);
        PointF gradientOrigin = new PointF(this.ToPoints(pointF.X), this.ToPoints(pointF.Y));
        parser = new DashArrayParser(gradientBrush.Center);
        parser.lfn(out pointF);
        PointF center = new PointF(this.ToPoints(pointF.X), this.ToPoints(pointF.Y));
        this.SplitGradientStops(gradientBrush.RadialGradientBrushGradientStops, out List<object> objects, out List<PdfRGBColor> pdfRGBColors);
        float[] positions = new float[objects.Count];
        int num = 0;
        foreach (object obj in objects)
        {
            positions[num] = this.ParseFloat(obj.ToString());
            num++;
        }
        // The constructor receives the center, radiusX, the gradient origin and radiusY in that
        // order, together with the full color and offset arrays.
        PdfRadialGradientBrush pdfRadialGradientBrush = new PdfRadialGradientBrush(center, radiusX, gradientOrigin, radiusY, pdfRGBColors.ToArray(), positions);
        // Only Pad extends the radial gradient; Repeat and Reflect both give PdfExtend.None.
        if (gradientBrush.SpreadMethod == SpreadMethod.Pad)
        {
            pdfRadialGradientBrush.Extend = PdfExtend.Both;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Repeat)
        {
            pdfRadialGradientBrush.Extend = PdfExtend.None;
        }
        else if (gradientBrush.SpreadMethod == SpreadMethod.Reflect)
        {
            pdfRadialGradientBrush.Extend = PdfExtend.None;
        }
        PdfColorBlend pdfColorBlend = new PdfColorBlend((PdfBrush)pdfRadialGradientBrush)
        {
            Positions = positions,
            Colors = pdfRGBColors.ToArray()
        };
        pdfRadialGradientBrush.InterpolationColors = pdfColorBlend;
        return pdfRadialGradientBrush;
    }
}
