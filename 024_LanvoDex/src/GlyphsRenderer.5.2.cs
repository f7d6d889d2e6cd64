/*
 * Turns XPS brush and element objects into PDF brushes and drawing calls on the shared `canvas`.
 * `DrawElement` sends a Path, Glyphs or Canvas element to its renderer. The two tiling-brush
 * builders draw either an image or a nested visual into a `PdfTilingBrush`'s own graphics, adding
 * mirrored copies for the Flip tile modes. `CreateVisualTilingBrush` briefly points the `canvas`
 * field at the tile's graphics so that `DrawElement` and `DrawMirroredVisual` draw into the tile,
 * then puts the field back. The gradient builders convert XPS start, end and center points from
 * pixels to points and turn the gradient stops into a `PdfColorBlend`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable
{
    /// <summary>
    /// Checks the three element kinds in order and calls the first renderer that matches; any other
    /// object is silently skipped.
    /// </summary>
    private void DrawElement(object element)
    {
        if (element is LanvoDex.Exporting.XPS.Schema.Path)
        {
            RenderPath(element as LanvoDex.Exporting.XPS.Schema.Path);
            return;
        }
        if (element is LanvoDex.Exporting.XPS.Schema.Glyphs)
        {
            DrawGlyphs(element as LanvoDex.Exporting.XPS.Schema.Glyphs);
            return;
        }
        if (element is LanvoDex.Exporting.XPS.Schema.Canvas)
        {
            RenderCanvas(element as LanvoDex.Exporting.XPS.Schema.Canvas);
        }
    }

    /// <summary>
    /// Builds a pattern brush that paints `image` in the area described by the brush's Viewbox and
    /// Viewport. With no image it returns a brush with an empty rectangle and reads none of the
    /// brush's fields.
    /// </summary>
    private PdfTilingBrush CreateImageTilingBrush(LanvoDex.Exporting.XPS.Schema.Path path, LanvoDex.Exporting.XPS.Schema.ImageBrush imageBrush, PdfImage image)
    {
        PdfTilingBrush tileBrush = null;
        if (image == null)
        {
            return new PdfTilingBrush(new RectangleF(0f, 0f, 0f, 0f));
        }

        // The path's bounds are only needed for TileMode.None, but they are read for every mode.
        // The mini-language `Data` string is tried first, and the `PathData` geometry is used only
        // when that string yields no path.
        PdfPath pathShape = ParsePath(path.Data);
        if (pathShape == null && path.PathData != null)
        {
            pathShape = ConvertPathGeometry(path.PathData.PathGeometry);
        }

        RectangleF viewBox = ParseRectangle(imageBrush.Viewbox);
        RectangleF viewPort = ParseRectangle(imageBrush.Viewport);
        string brushTransform = imageBrush.Transform;
        RectangleF pathBounds = pathShape.bje();
        // Flips each rectangle on the Y axis as y' = -y - height, so (0, 10, 5, 20) becomes (0,
        // -30, 5, 20), while the width and height stay the same.
        pathBounds = new RectangleF(pathBounds.X, -pathBounds.Y - pathBounds.Height, pathBounds.Width, pathBounds.Height);
        RectangleF viewBoxRect = new RectangleF(viewBox.X, -viewBox.Y - viewBox.Height, viewBox.Width, viewBox.Height);
        RectangleF viewPortRect = new RectangleF(viewPort.X, -viewPort.Y - viewPort.Height, viewPort.Width, viewPort.Height);
        GraphicsMatrix brushMatrix = new GraphicsMatrix();
        if (brushTransform != null)
        {
            brushMatrix = CreateFlipTransform(ParseMatrix(brushTransform));
        }

        // Viewport size divided by viewbox size, per axis. For example, a viewport 20 wide over a
        // viewbox 10 wide gives scaleX = 2.
        float scaleX = (float)(viewPortRect.Width / viewBoxRect.Width);
        float scaleY = (float)(viewPortRect.Height / viewBoxRect.Height);

        switch (imageBrush.TileMode)
        {
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipX:
                {
                    // FlipX needs a tile twice the viewport width: the plain copy fills the left
                    // half and the mirrored copy fills the right half.
                    RectangleF tileRect = new RectangleF(viewPortRect.X, viewPortRect.Y, 2f * viewPortRect.Width, viewPortRect.Height);
                    tileBrush = new PdfTilingBrush(tileRect);
                    tileBrush.Graphics.Save();
                    // The tile graphics are first shifted by the tile height, and only then is the
                    // brush matrix applied through btn, so this translation and the brush
                    // transform stack in that order for every drawing call below.
                    tileBrush.Graphics.TranslateTransform(0f, tileRect.Height);
                    tileBrush.Graphics.btn(brushMatrix);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, false, false);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, true, false);
                    tileBrush.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipY:
                {
                    RectangleF tileRect = new RectangleF(viewPortRect.X, viewPortRect.Y, viewPortRect.Width, 2f * viewPortRect.Height);
                    tileBrush = new PdfTilingBrush(tileRect);
                    tileBrush.Graphics.Save();
                    tileBrush.Graphics.TranslateTransform(0f, tileRect.Height);
                    tileBrush.Graphics.btn(brushMatrix);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, false, false);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, false, true);
                    tileBrush.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipXY:
                {
                    RectangleF tileRect = new RectangleF(viewPortRect.X, viewPortRect.Y, 2f * viewPortRect.Width, 2f * viewPortRect.Height);
                    tileBrush = new PdfTilingBrush(tileRect);
                    tileBrush.Graphics.Save();
                    tileBrush.Graphics.TranslateTransform(0f, tileRect.Height);
                    tileBrush.Graphics.btn(brushMatrix);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, false, false);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, true, false);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, false, true);
                    DrawImageTile(tileBrush.Graphics, image, viewBox, viewPortRect, viewBoxRect, scaleX, scaleY, true, true);
                    tileBrush.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.Tile:
                {
                    // Plain tiling repeats just the viewport, so the tile equals it and one
                    // unmirrored draw is enough.
                    RectangleF tileRect = viewPortRect;
                    tileBrush = new PdfTilingBrush(tileRect);
                    tileBrush.Graphics.Save();
                    tileBrush.Graphics.TranslateTransform(0f, tileRect.Height);
                    tileBrush.Graphics.btn(brushMatrix);
                    // Moves the scaled viewbox origin onto the viewport origin. For example, with
                    // viewport X = 0, viewbox X = 5 and scaleX = 2, the shift is -10, so image x =
                    // 5 lands at 0. The Y term is negated to match the flipped rectangles.
                    tileBrush.Graphics.TranslateTransform(viewPortRect.X - viewBoxRect.X * scaleX, -(viewPortRect.Y - viewBoxRect.Y * scaleY));
                    tileBrush.Graphics.ScaleTransform(scaleX, scaleY);
                    // The clip uses the unflipped viewBox, given in the image's own coordinates
                    // after scaling, so only the viewbox part of the image shows.
                    tileBrush.Graphics.SetClip(viewBox);
                    tileBrush.Graphics.DrawImage(image, System.Drawing.PointF.Empty);
                    tileBrush.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.None:
                {
                    // With no tiling, the tile is the path's flipped bounds padded by 5 on every
                    // side. Bounds 100×50 give a 110×60 tile that starts 5 units left of and below
                    // the path.
                    RectangleF tileRect = new RectangleF(pathBounds.X - 5f, pathBounds.Y - 5f, pathBounds.Width + 10f, pathBounds.Height + 10f);
                    tileBrush = new PdfTilingBrush(tileRect);
                    tileBrush.Graphics.Save();
                    tileBrush.Graphics.TranslateTransform(0f, tileRect.Height);
                    tileBrush.Graphics.btn(brushMatrix);
                    tileBrush.Graphics.TranslateTransform(viewPortRect.X - viewBoxRect.X * scaleX, -(viewPortRect.Y - viewBoxRect.Y * scaleY));
                    tileBrush.Graphics.ScaleTransform(scaleX, scaleY);
                    tileBrush.Graphics.SetClip(viewBox);
                    tileBrush.Graphics.DrawImage(image, System.Drawing.PointF.Empty);
                    tileBrush.Graphics.Restore();
                    break;
                }
        }

        // After the content is drawn, the result of yrs on the current canvas matrix is passed to
        // the brush through ccu.
        tileBrush.ccu(this.GetCanvas().Matrix.yrs());
        return tileBrush;
    }

    /// <summary>
    /// Draws one copy of the image into a tile cell, clipped to `clip`, either plain or mirrored on
    /// X and/or Y. Save and Restore keep each copy's transforms from reaching the next one.
    /// </summary>
    private void DrawImageTile(PdfCanvas graphics, PdfImage image, RectangleF clip, RectangleF viewPortRect, RectangleF viewBoxRect, float scaleX, float scaleY, bool flipX, bool flipY)
    {
        graphics.Save();
        if (flipX || flipY)
        {
            // For a mirrored copy, moves the cell one viewport width right and/or one viewport
            // height down (negative Y), into the second half of the doubled tile.
            graphics.TranslateTransform(flipX ? viewPortRect.Width : 0f, flipY ? -viewPortRect.Height : 0f);
        }
        graphics.TranslateTransform(viewPortRect.X - viewBoxRect.X * scaleX, -(viewPortRect.Y - viewBoxRect.Y * scaleY));
        graphics.ScaleTransform(scaleX, scaleY);
        if (flipX || flipY)
        {
            // Mirrors inside the viewbox. If each call adds to the transform in front of the
            // earlier ones, then with viewbox width 10, viewport width 20, scale 2 and both
            // origins at 0, image x = 0 goes to 40 and x = 10 goes to 20. The mirrored image then
            // fills the right half, 20 to 40.
            graphics.TranslateTransform(flipX ? viewBoxRect.Width : 0f, flipY ? viewBoxRect.Height : 0f);
            graphics.ScaleTransform(flipX ? -1f : 1f, flipY ? -1f : 1f);
        }
        graphics.SetClip(clip);
        graphics.DrawImage(image, System.Drawing.PointF.Empty);
        graphics.Restore();
    }

    /// <summary>
    /// Builds a pattern brush for a visual brush by drawing the brush's nested visual into the
    /// tile. It returns null when the tile mode is None or when there is no inline visual.
    /// </summary>
    private PdfTilingBrush CreateVisualTilingBrush(LanvoDex.Exporting.XPS.Schema.Path path, LanvoDex.Exporting.XPS.Schema.VisualBrush visualBrush)
    {
        if (visualBrush.TileMode == LanvoDex.Exporting.XPS.Schema.TileMode.None)
        {
            return null;
        }
        if (visualBrush.VisualBrushVisual == null)
        {
            return null;
        }

        RectangleF viewPortRect = ParseRectangle(visualBrush.Viewport);
        RectangleF viewBoxRect = ParseRectangle(visualBrush.Viewbox);
        PdfTilingBrush tileBrush;
        switch (visualBrush.TileMode)
        {
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipX:
                // Tile size follows the same doubling as the image brush: the width doubles for
                // FlipX, the height for FlipY and both for FlipXY. Any other mode uses the
                // viewport size alone.
                tileBrush = new PdfTilingBrush(new SizeF(2f * viewPortRect.Width, viewPortRect.Height));
                break;
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipY:
                tileBrush = new PdfTilingBrush(new SizeF(viewPortRect.Width, 2f * viewPortRect.Height));
                break;
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipXY:
                tileBrush = new PdfTilingBrush(new SizeF(2f * viewPortRect.Width, 2f * viewPortRect.Height));
                break;
            default:
                tileBrush = new PdfTilingBrush(new SizeF(viewPortRect.Width, viewPortRect.Height));
                break;
        }

        string brushTransform = visualBrush.Transform;
        // Scales the tile graphics by viewport over viewbox per axis. This runs before any content
        // is drawn, so every copy drawn below is scaled.
        tileBrush.Graphics.ScaleTransform((float)(viewPortRect.Width / viewBoxRect.Width), (float)(viewPortRect.Height / viewBoxRect.Height));
        System.Drawing.Drawing2D.Matrix visualBrushMatrix = new System.Drawing.Drawing2D.Matrix();
        // The combined matrix starts as identity, takes the path's RenderTransform first and then
        // the brush's own Transform, both multiplied in with the default `Matrix.Multiply` order.
        if (path.RenderTransform != null)
        {
            System.Drawing.Drawing2D.Matrix renderMatrix = ParseMatrix(path.RenderTransform);
            visualBrushMatrix.Multiply(renderMatrix);
        }
        if (brushTransform != null && brushTransform != LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            System.Drawing.Drawing2D.Matrix transformMatrix = ParseMatrix(brushTransform);
            // A Path visual gets an extra 90-degree rotation in the brush transform; Glyphs and
            // Canvas visuals do not.
            if (visualBrush.VisualBrushVisual.Item is LanvoDex.Exporting.XPS.Schema.Path)
            {
                transformMatrix.Rotate(90f);
            }
            visualBrushMatrix.Multiply(transformMatrix);
        }

        tileBrush.ccu(visualBrushMatrix);
        // Points the shared `canvas` field at the tile's graphics so that `DrawElement` and its
        // callees draw into the tile. The earlier canvas is put back before returning, and any
        // code added between these two steps that draws will also land in the tile.
        PdfCanvas oriContent = canvas;
        canvas = tileBrush.Graphics;

        object visual = visualBrush.VisualBrushVisual.Item;
        switch (visualBrush.TileMode)
        {
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipX:
                // The plain copy is wrapped in Save and Restore so that transforms set while
                // drawing it do not carry over to the mirrored copies that follow.
                canvas.Save();
                DrawElement(visual);
                canvas.Restore();
                DrawMirroredVisual(visual, viewBoxRect, true, false);
                break;
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipY:
                canvas.Save();
                DrawElement(visual);
                canvas.Restore();
                DrawMirroredVisual(visual, viewBoxRect, false, true);
                break;
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipXY:
                canvas.Save();
                DrawElement(visual);
                canvas.Restore();
                // FlipXY fills the four cells: plain, mirrored on X, mirrored on Y, and mirrored
                // on both.
                DrawMirroredVisual(visual, viewBoxRect, true, false);
                DrawMirroredVisual(visual, viewBoxRect, false, true);
                DrawMirroredVisual(visual, viewBoxRect, true, true);
                break;
            default:
                DrawElement(visual);
                break;
        }

        canvas = oriContent;
        return tileBrush;
    }

    /// <summary>
    /// Draws one mirrored copy of `visual` into the current `canvas`. It first translates by twice
    /// the viewbox width and/or height, then applies the mirror matrix built by
    /// `CreateFlipTransform` through btn.
    /// </summary>
    private void DrawMirroredVisual(object visual, RectangleF viewBoxRect, bool flipX, bool flipY)
    {
        canvas.Save();
        System.Drawing.Drawing2D.Matrix flip = new System.Drawing.Drawing2D.Matrix(flipX ? -1f : 1f, 0f, 0f, flipY ? -1f : 1f, 0f, 0f);
        canvas.TranslateTransform(flipX ? viewBoxRect.Width * 2f : 0f, flipY ? viewBoxRect.Height * 2f : 0f);
        GraphicsMatrix flipMatrix = this.CreateFlipTransform(flip);
        canvas.btn(flipMatrix);
        DrawElement(visual);
        canvas.Restore();
    }

    /// <summary>
    /// Renders a visual brush straight onto the current canvas instead of building a pattern. The
    /// brush transform is applied to the canvas and `RenderVisualBrush` runs before the visual
    /// itself is drawn.
    /// </summary>
    private void DrawVisualBrush(LanvoDex.Exporting.XPS.Schema.VisualBrush visualBrush)
    {
        object visual = null;
        // A brush whose Key equals this fixed string is skipped completely, with no transform
        // applied.
        if (visualBrush.Key != null && visualBrush.Key == LanvoDex.Actions.PdfNamedAction.b("", 5))
        {
            return;
        }
        if (visualBrush.Transform != null)
        {
            ApplyRenderTransform(visualBrush.Transform);
        }

        this.RenderVisualBrush(visualBrush);
        // An inline visual wins. Otherwise the `Visual` attribute is loaded as a resource, but
        // only when it is non-empty and contains the fixed marker string.
        if (visualBrush.VisualBrushVisual != null)
        {
            visual = visualBrush.VisualBrushVisual.Item;
        }
        else if (!string.IsNullOrEmpty(visualBrush.Visual) && visualBrush.Visual.Contains(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            visual = LoadResource(visualBrush.Visual);
        }

        if (visual == null)
        {
            return;
        }
        // The same three-way dispatch as `DrawElement`, called on `this` explicitly. An unknown
        // visual type draws nothing.
        if (visual is LanvoDex.Exporting.XPS.Schema.Canvas)
        {
            this.RenderCanvas(visual as LanvoDex.Exporting.XPS.Schema.Canvas);
            return;
        }
        if (visual is LanvoDex.Exporting.XPS.Schema.Glyphs)
        {
            this.DrawGlyphs(visual as LanvoDex.Exporting.XPS.Schema.Glyphs);
            return;
        }
        if (visual is LanvoDex.Exporting.XPS.Schema.Path)
        {
            this.RenderPath(visual as LanvoDex.Exporting.XPS.Schema.Path);
        }
    }

    /// <summary>
    /// Builds a PDF linear gradient from XPS StartPoint, EndPoint and gradient stops. Both points
    /// are read with lgz and converted from pixels to points.
    /// </summary>
    private LanvoDex.Graphics.PdfLinearGradientBrush CreateLinearGradientBrush(LanvoDex.Exporting.XPS.Schema.LinearGradientBrush brush)
    {
        System.Drawing.PointF point;
        DashArrayParser parser = new DashArrayParser(brush.StartPoint);
        parser.lgz(out point);
        System.Drawing.PointF startPoint = new System.Drawing.PointF(this.PixelsToPoints((double)point.X), this.PixelsToPoints((double)point.Y));
        parser = new DashArrayParser(brush.EndPoint);
        parser.lgz(out point);
        System.Drawing.PointF endPoint = new System.Drawing.PointF(this.PixelsToPoints((double)point.X), this.PixelsToPoints((double)point.Y));

        List<object> offsets;
        List<PdfRGBColor> colors;
        // Offsets and colors come back as parallel lists, so positions[i] is the stop offset for
        // colors[i]. Each offset is turned into text and parsed back as a float.
        this.ConvertGradientStops(brush.LinearGradientBrushGradientStops, out offsets, out colors);
        float[] positions = new float[offsets.Count];
        int index = 0;
        foreach (object offset in offsets)
        {
            positions[index] = ParseFloat(offset.ToString());
            index++;
        }

        // The constructor takes only the first and last stop colors and needs at least one stop.
        // The full stop list is attached below through `InterpolationColors`.
        LanvoDex.Graphics.PdfLinearGradientBrush lgb = new LanvoDex.Graphics.PdfLinearGradientBrush(startPoint, endPoint, colors[0], colors[colors.Count - 1]);
        // Spread mapping: Pad and Reflect set Extend to Both, and Repeat sets it to None. Any
        // other value keeps the brush's default Extend.
        if (brush.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Pad)
        {
            lgb.Extend = LanvoDex.Graphics.PdfExtend.Both;
        }
        else if (brush.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Repeat)
        {
            lgb.Extend = LanvoDex.Graphics.PdfExtend.None;
        }
        else if (brush.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Reflect)
        {
            lgb.Extend = LanvoDex.Graphics.PdfExtend.Both;
        }

        // The blend is created for this brush and given all positions and colors, so every
        // intermediate stop is kept, not just the two end colors.
        LanvoDex.Graphics.PdfColorBlend colorBlend = new LanvoDex.Graphics.PdfColorBlend((LanvoDex.Graphics.PdfBrush)lgb);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors.ToArray();
        lgb.InterpolationColors = colorBlend;
        return lgb;
    }

    /// <summary>
    /// Builds a PDF radial gradient from the XPS center, gradient origin, radii and stops, with
    /// every coordinate converted from pixels to points.
    /// </summary>
    private LanvoDex.Graphics.PdfRadialGradientBrush CreateRadialGradientBrush(LanvoDex.Exporting.XPS.Schema.RadialGradientBrush brush)
    {
        float radiusX = this.PixelsToPoints((double)brush.RadiusX);
        float radiusY = this.PixelsToPoints((double)brush.RadiusY);
        // If either radius converts to zero, both are set to zero. For example, RadiusX 0 and
        // RadiusY 40 become 0 and 0.
        if (radiusX == 0f || radiusY == 0f)
        {
            radiusX = radiusY = 0f;
        }

        System.Drawing.PointF point;
        DashArrayParser parser = new DashArrayParser(brush.GradientOrigin);
        parser.lgz(out point);
        System.Drawing.PointF gradientOrigin = new System.Drawing.PointF(this.PixelsToPoints((double)point.X), this.PixelsToPoints((double)point.Y));
        parser = new DashArrayParser(brush.Center);
        parser.lgz(out point);
        System.Drawing.PointF center = new System.Drawing.PointF(this.PixelsToPoints((double)point.X), this.PixelsToPoints((double)point.Y));

        List<object> offsets;
        List<LanvoDex.Graphics.PdfRGBColor> colors;
        this.ConvertGradientStops(brush.RadialGradientBrushGradientStops, out offsets, out colors);
        float[] positions = new float[offsets.Count];
        int index = 0;
        foreach (object offset in offsets)
        {
            positions[index] = ParseFloat(offset.ToString());
            index++;
        }

        // The radial constructor takes the center with radiusX, then the origin with radiusY, plus
        // the full color and position arrays.
        LanvoDex.Graphics.PdfRadialGradientBrush radialBrush = new LanvoDex.Graphics.PdfRadialGradientBrush(center, radiusX, gradientOrigin, radiusY, colors.ToArray(), positions);
        // Spread mapping here: Pad sets Extend to Both, while Repeat and Reflect both set it to
        // None.
        if (brush.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Pad)
        {
            radialBrush.Extend = LanvoDex.Graphics.PdfExtend.Both;
        }
        else if (brush.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Repeat)
        {
            radialBrush.Extend = LanvoDex.Graphics.PdfExtend.None;
        }
        else if (brush.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Reflect)
        {
            radialBrush.Extend = LanvoDex.Graphics.PdfExtend.None;
        }

        // The constructor already received the colors and positions, and they are also set again
        // here through a `PdfColorBlend` made for this brush.
        LanvoDex.Graphics.PdfColorBlend colorBlend = new LanvoDex.Graphics.PdfColorBlend((LanvoDex.Graphics.PdfBrush)radialBrush);
        colorBlend.Positions = positions;
        colorBlend.Colors = colors.ToArray();
        radialBrush.InterpolationColors = colorBlend;
        return radialBrush;
    }
}
