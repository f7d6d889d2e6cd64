/*
 * Converts XPS visual elements and brushes into PDF drawing on the renderer's current canvas.
 * WriteVisual sends a path, glyphs or canvas element to its renderer. The two tiling-brush
 * builders draw either an image or a nested visual into a PdfTilingBrush cell, adding mirrored
 * copies for the flip modes. CreateLinearGradientBrush maps an XPS gradient's end points and stops
 * onto a PdfLinearGradientBrush. The visual brush builder swaps the shared Canvas for the brush's
 * own graphics so the ordinary renderers draw into the tile, then puts the original canvas back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using Point = System.Drawing.Point;
using LanvoDex.Exporting.XPS;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Picks a renderer by the element's runtime type and silently ignores any other kind of
    /// object. The schema types are written out in full because Canvas is also a property of this
    /// class.
    /// </summary>
    private void WriteVisual(object xpsObj)
    {
        if (xpsObj is LanvoDex.Exporting.XPS.Schema.Path)
            RenderPath(xpsObj as LanvoDex.Exporting.XPS.Schema.Path);
        else if (xpsObj is LanvoDex.Exporting.XPS.Schema.Glyphs)
            DrawGlyphs(xpsObj as LanvoDex.Exporting.XPS.Schema.Glyphs);
        else if (xpsObj is LanvoDex.Exporting.XPS.Schema.Canvas)
            RenderCanvasContent(xpsObj as LanvoDex.Exporting.XPS.Schema.Canvas);
    }

    /// <summary>
    /// The cell size depends on TileMode. Tile uses the viewport. FlipX, FlipY and FlipXY double
    /// the width, the height or both. None uses the path's bounds plus a margin. Every copy of the
    /// image is placed by the same offset-and-scale step that maps the viewbox onto the viewport.
    /// </summary>
    private PdfTilingBrush CreateImageTilingBrush(Path path, ImageBrush imgBrush, PdfImage image)
    {
        PdfTilingBrush brush = null;
        // A null image still yields a non-null brush, but its cell is zero-sized and holds no
        // content.
        if (image == null)
            return new PdfTilingBrush(new RectangleF(0, 0, 0, 0));

        // The geometry is taken from the Data string first, with PathData as the fallback. Only
        // its bounds are used, and only to size the cell for TileMode.None.
        PdfPath brushPath = ParseSvgPath(path.Data);
        if (brushPath == null && path.PathData != null)
        {
             brushPath = ConvertPathGeometry(path.PathData.PathGeometry);
        }

        RectangleF brushViewBox = ParseRectangle(imgBrush.Viewbox);
        RectangleF brushViewPort = ParseRectangle(imgBrush.Viewport);
        string transform = imgBrush.Transform;

        // When the Transform attribute is empty, the matrix from the nested MatrixTransform
        // element is used instead, provided that matrix string is not empty.
        if (string.IsNullOrEmpty(transform) && imgBrush.ImageBrushTransform != null
            && imgBrush.ImageBrushTransform.MatrixTransform != null)
        {
            // Sometimes it's ImageBrush Transform, not Transform
            if (!string.IsNullOrEmpty(imgBrush.ImageBrushTransform.MatrixTransform.Matrix))
                transform = imgBrush.ImageBrushTransform.MatrixTransform.Matrix;
        }

        RectangleF pathBound = brushPath.GetBounds();
        // XPS rectangles have Y growing downward, and the tiling brush has Y growing upward, so
        // each rectangle's new Y is -Y - Height. For example, Y 10 with height 20 becomes -30, so
        // the span 10..30 turns into -30..-10.
        pathBound = new RectangleF(pathBound.X, -pathBound.Y - pathBound.Height, pathBound.Width,
                                   pathBound.Height);

        //Convert all to PdfTilingBrush's coordinate
        RectangleF viewBoxBounds = new RectangleF(brushViewBox.X, -brushViewBox.Y - brushViewBox.Height,
                                                  brushViewBox.Width, brushViewBox.Height);
        RectangleF viewPortBounds = new RectangleF(brushViewPort.X, -brushViewPort.Y - brushViewPort.Height,
                                                   brushViewPort.Width, brushViewPort.Height);

        // Get the matrix of the brush
        ContextTransform brushMatrix = new ContextTransform();
        if (transform != null)
            brushMatrix = CreateFlippedTransform(ParseMatrix(transform));

        // Resize the image of the brush
        float imgWidthScale = (float)(viewPortBounds.Width / viewBoxBounds.Width);
        float imgHeightScale = (float)(viewPortBounds.Height / viewBoxBounds.Height);

        switch (imgBrush.TileMode)
        {
            case TileMode.Tile:
                brush = new PdfTilingBrush(viewPortBounds);
                // Change the origin of the Cartesian coordinate system to the bottom left conner
                // Here we make the transformation based on the PdfTilingBrush's coordinate system
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, viewPortBounds.Height);
                // The brush matrix is applied after the origin shift, so it acts in the shifted,
                // bottom-left-origin coordinates.
                brush.Graphics.MultiplyTransform(brushMatrix);
                // This offset lines the scaled viewbox origin up with the viewport origin. For
                // example, viewport X 20, viewbox X 10 and scale 0.5 give 20 - 5 = 15. The Y term
                // is negated for the upward Y axis.
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X * imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                // The clip is set after scaling, so brushViewBox is read in the image's own units.
                // This is the unflipped rectangle, not viewBoxBounds.
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                break;
            case TileMode.FlipX:
                // The cell is two viewports wide: the original image on the left and its
                // horizontal mirror on the right.
                RectangleF brushRect = new RectangleF(viewPortBounds.X, viewPortBounds.Y, 2*viewPortBounds.Width,
                                                      viewPortBounds.Height);
                brush = new PdfTilingBrush(brushRect);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, brushRect.Height);
                brush.Graphics.MultiplyTransform(brushMatrix);
                // The inner Save discards each copy's offset, scale and clip before the next copy
                // is drawn. The outer origin shift and brush matrix stay in force for all copies.
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                // This moves the second copy one viewport width to the right, before the shared
                // offset and scale are applied.
                brush.Graphics.TranslateTransform(viewPortBounds.Width, 0);
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                // Translating by the viewbox width and then scaling X by -1 mirrors the image in
                // place. Image x 0 lands at the viewbox width, and x equal to the width lands at
                // 0.
                brush.Graphics.TranslateTransform(viewBoxBounds.Width, 0);
                brush.Graphics.ScaleTransform(-1, 1);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                // This second Restore pops the outer Save taken at the start of this case.
                brush.Graphics.Restore();

                break;
            case TileMode.FlipY:
                // The cell is two viewports tall: the original image plus a vertically mirrored
                // copy.
                brushRect = new RectangleF(viewPortBounds.X, viewPortBounds.Y, viewPortBounds.Width,
                                           2*viewPortBounds.Height);
                brush = new PdfTilingBrush(brushRect);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, brushRect.Height);
                brush.Graphics.MultiplyTransform(brushMatrix);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                // The mirrored copy is shifted by minus one viewport height, in the upward-Y
                // coordinates set up by the outer translate.
                brush.Graphics.TranslateTransform(0, -viewPortBounds.Height);
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                // This is the same mirroring as the FlipX case, applied to Y: translate by the
                // viewbox height, then scale Y by -1.
                brush.Graphics.TranslateTransform(0, viewBoxBounds.Height);
                brush.Graphics.ScaleTransform(1, -1);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                brush.Graphics.Restore();

                break;
            case TileMode.FlipXY:
                // The cell is doubled in both directions and holds four copies: the original, an X
                // mirror, a Y mirror, and a copy mirrored on both axes.
                brushRect = new RectangleF(viewPortBounds.X, viewPortBounds.Y, 2*viewPortBounds.Width,
                                           2*viewPortBounds.Height);
                brush = new PdfTilingBrush(brushRect);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, brushRect.Height);
                brush.Graphics.MultiplyTransform(brushMatrix);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(viewPortBounds.Width, 0);
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                brush.Graphics.TranslateTransform(viewBoxBounds.Width, 0);
                brush.Graphics.ScaleTransform(-1, 1);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, -viewPortBounds.Height);
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                brush.Graphics.TranslateTransform(0, viewBoxBounds.Height);
                brush.Graphics.ScaleTransform(1, -1);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();

                brush.Graphics.Save();
                // The fourth copy is offset diagonally by one viewport in each direction and
                // mirrored on both axes around the viewbox size.
                brush.Graphics.TranslateTransform(viewPortBounds.Width, -viewPortBounds.Height);
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                brush.Graphics.TranslateTransform(viewBoxBounds.Width, viewBoxBounds.Height);
                brush.Graphics.ScaleTransform(-1, -1);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                brush.Graphics.Restore();
                break;
            case TileMode.None:
                // With no tiling, the cell is the path's bounds grown by 5 units on every side,
                // and the image is drawn once inside it.
                brushRect = new RectangleF(pathBound.X - 5, pathBound.Y - 5, pathBound.Width + 10,
                                           pathBound.Height + 10);
                brush = new PdfTilingBrush(brushRect);
                brush.Graphics.Save();
                brush.Graphics.TranslateTransform(0, brushRect.Height);
                brush.Graphics.MultiplyTransform(brushMatrix);
                brush.Graphics.TranslateTransform(viewPortBounds.X - viewBoxBounds.X*imgWidthScale,
                                                  -(viewPortBounds.Y - viewBoxBounds.Y*imgHeightScale));
                brush.Graphics.ScaleTransform(imgWidthScale, imgHeightScale);
                brush.Graphics.SetClip(brushViewBox);
                brush.Graphics.DrawImage(image, PointF.Empty);
                brush.Graphics.Restore();
                break;
        }

        // The pattern receives a clone of the current context's matrix, so the brush is placed
        // using the page transform in force when it is built.
        brush.SetMatrix(GetCurrentContext().Matrix.Clone());
        return brush;
    }

    /// <summary>
    /// Returns null for TileMode.None or when there is no inline visual, so callers must handle a
    /// missing brush. Only VisualBrushVisual is drawn here; the Visual resource string is not
    /// consulted.
    /// </summary>
    private PdfTilingBrush CreateVisualTilingBrush(Path path, VisualBrush visualBrush)
    {
        if (visualBrush.TileMode == TileMode.None || visualBrush.VisualBrushVisual == null)
            return null;

        RectangleF brushViewPort = ParseRectangle(visualBrush.Viewport);
        RectangleF brushViewBox = ParseRectangle(visualBrush.Viewbox);

        PdfTilingBrush result = null;

        // The cell comes from the viewport size. It is doubled in width for FlipX, in height for
        // FlipY, and in both for FlipXY. Tile and any other mode get a single viewport.
        switch (visualBrush.TileMode)
        {
            case TileMode.FlipX:
                result = new PdfTilingBrush(new SizeF(2 * brushViewPort.Width, brushViewPort.Height));
                break;

            case TileMode.FlipY:
                result = new PdfTilingBrush(new SizeF(brushViewPort.Width, 2 * brushViewPort.Height));
                break;

            case TileMode.FlipXY:
                result = new PdfTilingBrush(new SizeF(2 * brushViewPort.Width, 2 * brushViewPort.Height));
                break;

            default:
                result = new PdfTilingBrush(new SizeF(brushViewPort.Width, brushViewPort.Height));
                break;
        }

        string rotateTransform = visualBrush.Transform;
        // This scale maps viewbox units to viewport units for all later drawing into the tile. For
        // example, a 200-unit viewbox in a 100-unit viewport gives 0.5.
        result.Graphics.ScaleTransform((float) brushViewPort.Width/brushViewBox.Width,
                                       (float)brushViewPort.Height / brushViewBox.Height);
        Matrix transform = new Matrix();

        // The owning path's render transform goes into the pattern matrix first, and the brush's
        // own transform follows it.
        if(path.RenderTransform != null)
        {
            Matrix parentRenderTransform = ParseMatrix(path.RenderTransform);
            transform.Multiply(parentRenderTransform);
        }

        // A transform string of "1" is treated as no transform. When the visual is a Path, an
        // extra 90-degree rotation is appended to the brush matrix before it is combined.
        if(rotateTransform != null && rotateTransform != "1")
        {
            Matrix rotate = ParseMatrix(rotateTransform);
            if (visualBrush.VisualBrushVisual.Item is Path)
            {
                rotate.Rotate(90);
            }
            transform.Multiply(rotate);
        }

        result.SetMatrix(transform);

        // While the brush is being built, Canvas points at the brush's graphics, so WriteVisual
        // and the renderers it calls paint into the tile. The original canvas is put back just
        // before returning.
        PdfCanvas originalCanvas = Canvas;
        Canvas = result.Graphics;
        switch (visualBrush.TileMode)
        {
            case TileMode.FlipX:
                {
                    // Each copy is drawn between its own Save and Restore, so the mirror
                    // translations do not build up from one copy to the next.
                    Canvas.Save();
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                    Canvas.Save();
                    System.Drawing.Drawing2D.Matrix mat = new Matrix(-1, 0, 0, 1, 0, 0);
                    // The mirrored copy is moved across by twice the viewbox width, then flipped
                    // by the X-negating matrix passed through CreateFlippedTransform.
                    Canvas.TranslateTransform((float) (brushViewBox.Width*2), 0);
                    ContextTransform matrix = CreateFlippedTransform(mat);
                    Canvas.MultiplyTransform(matrix);
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                }
                break;
            case TileMode.FlipY:
                {
                    Canvas.Save();
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                    Canvas.Save();
                    Matrix mat = new Matrix(1, 0, 0, -1, 0, 0);
                    // This is the same pattern vertically: shift by twice the viewbox height, then
                    // apply the Y-negating matrix.
                    Canvas.TranslateTransform(0, (float) (brushViewBox.Height*2));
                    ContextTransform matrix = CreateFlippedTransform(mat);
                    Canvas.MultiplyTransform(matrix);
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                }
                break;
            case TileMode.FlipXY:
                {
                    Canvas.Save();
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                    Canvas.Save();
                    Matrix mat = new Matrix(-1, 0, 0, 1, 0, 0);
                    Canvas.TranslateTransform((float) (brushViewBox.Width*2), 0);
                    ContextTransform matrix = CreateFlippedTransform(mat);
                    Canvas.MultiplyTransform(matrix);
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                    Canvas.Save();
                    mat = new Matrix(1, 0, 0, -1, 0, 0);
                    Canvas.TranslateTransform(0, (float) (brushViewBox.Height*2));
                    matrix = CreateFlippedTransform(mat);
                    Canvas.MultiplyTransform(matrix);
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                    Canvas.Save();
                    // The last copy negates both axes and is shifted by twice the viewbox size in
                    // each direction.
                    mat = new Matrix(-1, 0, 0, -1, 0, 0);
                    Canvas.TranslateTransform((float) (brushViewBox.Width*2), (float) (brushViewBox.Height*2));
                    matrix = CreateFlippedTransform(mat);
                    Canvas.MultiplyTransform(matrix);
                    WriteVisual(visualBrush.VisualBrushVisual.Item);
                    Canvas.Restore();
                }
                break;
            default:
                // Tile, and any mode not listed above, draws the visual once.
                WriteVisual(visualBrush.VisualBrushVisual.Item);
                break;
        }
        Canvas = originalCanvas;
        return result;
    }

    /// <summary>
    /// Applies the brush's transform, calls RenderVisualBrush, then draws the brush's visual
    /// directly. The visual comes from the inline element, or else from a resource lookup of the
    /// Visual string.
    /// </summary>
    private void WriteVisualBrush(VisualBrush visualBrush)
    {
        if (visualBrush.Key != null)
        {
            // A brush whose Key equals the string returned by DecodeString is skipped entirely,
            // before any transform is applied.
            if (visualBrush.Key == LanvoDex.Actions.PdfNamedAction.DecodeString("", 18))
                return;
        }

        // ApplyMatrix is called with no matching restore in this method.
        if (visualBrush.Transform != null)
            ApplyMatrix(visualBrush.Transform);

        object visual = null;
        RenderVisualBrush(visualBrush);

        // An inline visual takes priority. The Visual string is looked up as a resource only when
        // it contains the DecodeString result; otherwise nothing is drawn.
        if (visualBrush.VisualBrushVisual != null)
        {
            visual = visualBrush.VisualBrushVisual.Item;
        }
        else if (!string.IsNullOrEmpty(visualBrush.Visual))
        {
            if (visualBrush.Visual.Contains(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18)))
            {
                visual = LookupResource(visualBrush.Visual);
            }
        }

        if (visual == null)
            return;

        // This is the same type dispatch as WriteVisual; a resolved object of any other type is
        // ignored.
        if (visual is LanvoDex.Exporting.XPS.Schema.Canvas)
            RenderCanvasContent(visual as LanvoDex.Exporting.XPS.Schema.Canvas);
        else if (visual is Glyphs)
            DrawGlyphs(visual as Glyphs);
        else if (visual is Path)
            RenderPath(visual as Path);
    }

    /// <summary>
    /// Both end points are converted with ToPoints. The brush is first built from the first and
    /// last stop colours, then given a blend holding every stop.
    /// </summary>
    private PdfLinearGradientBrush CreateLinearGradientBrush(LanvoDex.Exporting.XPS.Schema.LinearGradientBrush gradientBrush)
    {
        PdfLinearGradientBrush brush;
        DashArrayParser point = new DashArrayParser(gradientBrush.StartPoint);
        PointF start, end, normStart, normEnd;
        // ReadPoint takes the first point from the StartPoint attribute string; the same is done
        // for EndPoint below.
        point.ReadPoint(out start);
        normStart = new PointF(ToPoints((double)start.X), ToPoints((double)start.Y));
        point = new DashArrayParser(gradientBrush.EndPoint);
        point.ReadPoint(out end);
        normEnd = new PointF(ToPoints((double)end.X), ToPoints((double)end.Y));

        // Get the colors and the positions from the xps schema
        List<object> navigator;
        List<PdfRGBColor> colors;
        ExtractGradientStops(gradientBrush.LinearGradientBrushGradientStops, out navigator, out colors);
        // Each stop's offset is parsed from its string form into positions, and positions[i] pairs
        // with colors[i] in the blend. The indexing of colors below needs at least one stop, and a
        // single stop makes the start and end colours the same.
        float[] positions = new float[navigator.Count];
        int count = 0;
        foreach (var o in navigator)
        {
            positions[count] = ParseFloat(o.ToString());
            ++count;
        }

        // Make sure the Extend mode is working well.
        switch (gradientBrush.SpreadMethod)
        {
            // Repeat maps to PdfExtend.None, and both Reflect and Pad map to PdfExtend.Both. Any
            // other value keeps the brush's default Extend.
            case SpreadMethod.Repeat:
                brush = new PdfLinearGradientBrush(normStart, normEnd, colors[0], colors[colors.Count - 1]);
                brush.Extend = PdfExtend.None;
                break;
            case SpreadMethod.Reflect:
                brush = new PdfLinearGradientBrush(normStart, normEnd, colors[0], colors[colors.Count - 1]);
                brush.Extend = PdfExtend.Both;
                break;
            case SpreadMethod.Pad:
                brush = new PdfLinearGradientBrush(normStart, normEnd, colors[0], colors[colors.Count - 1]);
                brush.Extend = PdfExtend.Both;
                break;
            default:
                brush = new PdfLinearGradientBrush(normStart, normEnd, colors[0], colors[colors.Count - 1]);
                break;
        }

        // The blend overrides the two endpoint colours with the full list of stops and their
        // positions.
        PdfColorBlend blend = new PdfColorBlend(brush);
        blend.Positions = positions;
        blend.Colors = colors.ToArray();
        brush.InterpolationColors = blend;
        return brush;
    }
}
