/*
 * Converts XPS page elements and brushes into PDF drawing operations. RenderElement sends canvas,
 * path and glyph elements to their renderers. CreateImageTilingBrush and CreateVisualTilingBrush
 * build PDF tiling patterns that reproduce the XPS TileMode by drawing one, two or four copies of
 * the content, some of them mirrored, into the pattern cell. RenderVisualBrush draws a visual
 * brush's content straight onto the page. CreateLinearBrush maps an XPS linear gradient onto a PDF
 * gradient with a color blend. CreateVisualTilingBrush points the shared canvas field at the
 * pattern's graphics while it renders, then puts the previous canvas back.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class GlyphRunRenderer : IDisposable
{
    /// <summary>
    /// PDF 元素绘制方法，负责将 XPS 元素绘制到 PDF 画布上。
    /// </summary>
    /// <param name="A_0">要绘制的 XPS 元素对象。</param>
    private void RenderElement(object A_0)
    {
        // Elements of any other type are ignored. Each `is` test ensures the matching `as` cast
        // below cannot yield null.
        if (A_0 is LanvoDex.Exporting.XPS.Schema.Canvas)
        {
            this.RenderCanvas(A_0 as LanvoDex.Exporting.XPS.Schema.Canvas);
        }
        else if (A_0 is LanvoDex.Exporting.XPS.Schema.Path)
        {
            this.RenderPath(A_0 as LanvoDex.Exporting.XPS.Schema.Path);
        }
        else if (A_0 is LanvoDex.Exporting.XPS.Schema.Glyphs)
        {
            this.RenderGlyphs(A_0 as LanvoDex.Exporting.XPS.Schema.Glyphs);
        }
    }

    /// <summary>
    /// Builds a tiling pattern that paints image A_2 for path A_0 with brush A_1. The cell size
    /// depends on TileMode: the viewport for Tile, the viewport doubled in X, Y or both for the
    /// flip modes, and the path bounds plus a margin for None. Inside the cell the image is mapped
    /// from the viewbox onto the viewport.
    /// </summary>
    private PdfTilingBrush CreateImageTilingBrush(LanvoDex.Exporting.XPS.Schema.Path A_0, LanvoDex.Exporting.XPS.Schema.ImageBrush A_1, PdfImage A_2)
    {
        PdfTilingBrush result = null;
        // Without an image the method returns a zero-size brush instead of null, so the caller
        // still receives a brush object.
        if (A_2 == null)
        {
            return new PdfTilingBrush(new RectangleF(0,0,0,0));
        }
        // The geometry comes from the Data attribute first. The PathGeometry element is used only
        // when that attribute yields nothing.
        PdfPath pdfPath = this.ParsePath(A_0.Data);
        if (pdfPath == null && A_0.PathData != null)
        {
            pdfPath = this.CreatePath(A_0.PathData.PathGeometry);
        }
        RectangleF viewbox = ParseRectangle(A_1.Viewbox);
        RectangleF viewport = ParseRectangle(A_1.Viewport);
        // The brush's Transform attribute wins. The nested MatrixTransform is used only when the
        // attribute is empty and the nested matrix string is not.
        string text = A_1.Transform;
        if (string.IsNullOrEmpty(text) && A_1.ImageBrushTransform != null && A_1.ImageBrushTransform.MatrixTransform != null && !string.IsNullOrEmpty(A_1.ImageBrushTransform.MatrixTransform.Matrix))
        {
            text = A_1.ImageBrushTransform.MatrixTransform.Matrix;
        }
        RectangleF rectangleF = pdfPath.awni();
        // Mirrors the rectangle about the x-axis to turn XPS's downward Y into an upward Y. For
        // example, Y=10 with Height=20 becomes Y=-30. The SetClip calls below still use the
        // unflipped viewbox.
        rectangleF = new RectangleF(rectangleF.X, -rectangleF.Y - rectangleF.Height, rectangleF.Width, rectangleF.Height);
        RectangleF rectangleF2 = new RectangleF(viewbox.X, -viewbox.Y - viewbox.Height, viewbox.Width, viewbox.Height);
        RectangleF rectangleF3 = new RectangleF(viewport.X, -viewport.Y - viewport.Height, viewport.Width, viewport.Height);
        TransformMatrix matrix = new TransformMatrix();
        if (text != null)
        {
            matrix = ToTransformMatrix(ParseMatrix(text));
        }
        // These are the viewbox-to-viewport scale factors. A viewbox 100 wide shown in a viewport
        // 200 wide gives num=2, so each image unit covers two cell units.
        float num = rectangleF3.Width / rectangleF2.Width;
        float num2 = rectangleF3.Height / rectangleF2.Height;
        switch (A_1.TileMode)
        {
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipX:
                {
                    // The FlipX cell is two viewports wide: the original image goes on the left
                    // and its horizontal mirror on the right.
                    RectangleF rectangleF7 = new RectangleF(rectangleF3.X, rectangleF3.Y, 2f * rectangleF3.Width, rectangleF3.Height);
                    result = new PdfTilingBrush(rectangleF7);
                    // This outer Save is matched by the Restore after both copies. Each copy also
                    // has its own inner Save/Restore, so the offsets of one copy do not carry into
                    // the next.
                    result.Graphics.Save();
                    // Moves the origin to the top of the cell, matching the flipped Y used for the
                    // rectangles, before the brush matrix is applied.
                    result.Graphics.TranslateTransform(0f, rectangleF7.Height);
                    result.Graphics.awwx(matrix);
                    result.Graphics.Save();
                    // Places the viewbox origin on the viewport origin after scaling. With
                    // viewport.X=10, viewbox.X=5 and num=2 the X offset is 10-5*2=0. The Y term is
                    // negated to follow the flipped axis.
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Save();
                    // The second copy is shifted right by one viewport width into the other half
                    // of the cell.
                    result.Graphics.TranslateTransform(rectangleF3.Width, 0f);
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    // Translating by the viewbox width before ScaleTransform(-1, 1) maps x to
                    // width-x. The mirrored image therefore covers the same span as the original
                    // instead of landing to its left.
                    result.Graphics.TranslateTransform(rectangleF2.Width, 0f);
                    result.Graphics.ScaleTransform(-1f, 1f);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.Tile:
                {
                    // Tile draws a single copy, so the cell is exactly the viewport.
                    RectangleF rectangleF8 = new RectangleF(rectangleF3.X, rectangleF3.Y, rectangleF3.Width, rectangleF3.Height);
                    result = new PdfTilingBrush(rectangleF8);
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(0f, rectangleF8.Height);
                    result.Graphics.awwx(matrix);
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipY:
                {
                    // The FlipY cell is two viewports tall: the original image plus its vertical
                    // mirror.
                    RectangleF rectangleF12 = new RectangleF(rectangleF3.X, rectangleF3.Y, rectangleF3.Width, 2f * rectangleF3.Height);
                    result = new PdfTilingBrush(rectangleF12);
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(0f, rectangleF12.Height);
                    result.Graphics.awwx(matrix);
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Save();
                    // Moves the second copy by one viewport height in the negative direction,
                    // which is the other half of the cell after the top-origin translation above.
                    result.Graphics.TranslateTransform(0f, -rectangleF3.Height);
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    // Shifting by the viewbox height before ScaleTransform(1, -1) maps y to
                    // height-y, so the mirrored image stays in place within its half of the cell.
                    result.Graphics.TranslateTransform(0f, rectangleF2.Height);
                    result.Graphics.ScaleTransform(1f, -1f);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipXY:
                {
                    // FlipXY uses a 2x2 cell. It holds four copies: the original, a horizontal
                    // mirror, a vertical mirror, and a copy mirrored on both axes at the diagonal
                    // offset.
                    RectangleF rectangleF16 = new RectangleF(rectangleF3.X, rectangleF3.Y, 2f * rectangleF3.Width, 2f * rectangleF3.Height);
                    result = new PdfTilingBrush(rectangleF16);
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(0f, rectangleF16.Height);
                    result.Graphics.awwx(matrix);
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(rectangleF3.Width, 0f);
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.TranslateTransform(rectangleF2.Width, 0f);
                    result.Graphics.ScaleTransform(-1f, 1f);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(0f, -rectangleF3.Height);
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.TranslateTransform(0f, rectangleF2.Height);
                    result.Graphics.ScaleTransform(1f, -1f);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Save();
                    // The fourth copy is offset by a full viewport in both directions and flipped
                    // on both axes. Translating by the viewbox width and height first keeps it
                    // inside its quadrant.
                    result.Graphics.TranslateTransform(rectangleF3.Width, -rectangleF3.Height);
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.TranslateTransform(rectangleF2.Width, rectangleF2.Height);
                    result.Graphics.ScaleTransform(-1f, -1f);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    result.Graphics.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.None:
                {
                    // The cell spans the path's flipped bounds plus 5 units on every side. For
                    // example, bounds of 100x50 at (0,-50) give a 110x60 cell at (-5,-55). The
                    // viewport is used only to position the single image copy.
                    RectangleF rectangleF6 = new RectangleF(rectangleF.X - 5f, rectangleF.Y - 5f, rectangleF.Width + 10f, rectangleF.Height + 10f);
                    result = new PdfTilingBrush(rectangleF6);
                    result.Graphics.Save();
                    result.Graphics.TranslateTransform(0f, rectangleF6.Height);
                    result.Graphics.awwx(matrix);
                    result.Graphics.TranslateTransform(rectangleF3.X - rectangleF2.X * num, -(rectangleF3.Y - rectangleF2.Y * num2));
                    result.Graphics.ScaleTransform(num, num2);
                    result.Graphics.SetClip(viewbox);
                    result.Graphics.DrawImage(A_2, PointF.Empty);
                    result.Graphics.Restore();
                    break;
                }
        }
        // This runs for every handled tile mode, after the drawing. It passes the current canvas's
        // matrix, through its abxb result, to the pattern via axel.
        result.axel(CurrentCanvas().Matrix.abxb());
        return result;
    }

    /// <summary>
    /// Builds a tiling pattern from a visual brush's content by rendering that content into the
    /// pattern's graphics. Returns null when TileMode is None or there is no inline visual, so
    /// callers must handle a null brush.
    /// </summary>
    private PdfTilingBrush CreateVisualTilingBrush(LanvoDex.Exporting.XPS.Schema.Path A_0, LanvoDex.Exporting.XPS.Schema.VisualBrush A_1)
    {
        PdfTilingBrush result = null;
        if (A_1.TileMode == LanvoDex.Exporting.XPS.Schema.TileMode.None || A_1.VisualBrushVisual == null)
        {
            return result;
        }
        RectangleF viewport = ParseRectangle(A_1.Viewport);
        RectangleF rectangleF = ParseRectangle(A_1.Viewbox);
        PdfTilingBrush pdfTilingBrush = null;
        switch (A_1.TileMode)
        {
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipX:
                {
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * viewport.Width, viewport.Height));
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipY:
                {
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, 2f * viewport.Height));
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipXY:
                {
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(2f * viewport.Width, 2f * viewport.Height));
                    break;
                }
            // Tile and any other mode fall through here, giving a one-viewport cell with a single
            // copy.
            default:
                {
                    pdfTilingBrush = new PdfTilingBrush(new SizeF(viewport.Width, viewport.Height));
                    break;
                }
        }
        string text = A_1.Transform;
        // Scales viewbox units to viewport units so that content laid out in the viewbox fills the
        // cell. A viewbox 50 wide in a viewport 100 wide gives a factor of 2.
        pdfTilingBrush.Graphics.ScaleTransform(viewport.Width / rectangleF.Width, viewport.Height / rectangleF.Height);
        // The pattern matrix starts from the path's RenderTransform, if the path has one. The
        // brush transform is then appended to it.
        Matrix matrix = new Matrix();
        if (A_0.RenderTransform != null)
        {
            Matrix matrix2 = ParseMatrix(A_0.RenderTransform);
            matrix.Multiply(matrix2);
        }
        // The brush transform is skipped when it is null or equals the string returned by
        // PdfNamedAction.b("", 9).
        if (text != null && text != PdfNamedAction.b("", 9))
        {
            Matrix matrix10 = ParseMatrix(text);
            // When the visual's item is a Path, the brush matrix gets an extra 90-degree rotation
            // before it is combined.
            if (A_1.VisualBrushVisual.Item is LanvoDex.Exporting.XPS.Schema.Path)
            {
                matrix10.Rotate(90f);
            }
            matrix.Multiply(matrix10);
        }
        pdfTilingBrush.axel(matrix);
        // Points the shared canvas field at the pattern's graphics for the rendering below. The
        // previous canvas is held in pdfCanvas so it can be put back afterwards.
        PdfCanvas pdfCanvas = canvas;
        canvas = pdfTilingBrush.Graphics;
        switch (A_1.TileMode)
        {
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipX:
                {
                    canvas.Save();
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    canvas.Save();
                    // Translating by twice the viewbox width and then mirroring maps x to 2w-x.
                    // With w=50, x=0 goes to 100 and x=50 goes to 50, so the mirror fills the
                    // right half of the cell.
                    Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
                    canvas.TranslateTransform(rectangleF.Width * 2f, 0f);
                    TransformMatrix transformMatrix = ToTransformMatrix(matrix3);
                    canvas.awwx(transformMatrix);
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipY:
                {
                    canvas.Save();
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    canvas.Save();
                    // This is the vertical counterpart: y maps to 2h-y, placing the mirrored copy
                    // in the lower half of the cell.
                    Matrix matrix4 = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
                    canvas.TranslateTransform(0f, rectangleF.Height * 2f);
                    TransformMatrix transformMatrix = ToTransformMatrix(matrix4);
                    canvas.awwx(transformMatrix);
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    break;
                }
            case LanvoDex.Exporting.XPS.Schema.TileMode.FlipXY:
                {
                    canvas.Save();
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    canvas.Save();
                    Matrix matrix6 = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
                    canvas.TranslateTransform(rectangleF.Width * 2f, 0f);
                    TransformMatrix transformMatrix = ToTransformMatrix(matrix6);
                    canvas.awwx(transformMatrix);
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    canvas.Save();
                    Matrix matrix8 = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
                    canvas.TranslateTransform(0f, rectangleF.Height * 2f);
                    transformMatrix = ToTransformMatrix(matrix8);
                    canvas.awwx(transformMatrix);
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    canvas.Save();
                    // Both axes are negated after translating by (2w, 2h), which places the doubly
                    // mirrored copy in the far quadrant of the 2x2 cell.
                    Matrix matrix9 = new Matrix(-1f, 0f, 0f, -1f, 0f, 0f);
                    canvas.TranslateTransform(rectangleF.Width * 2f, rectangleF.Height * 2f);
                    transformMatrix = ToTransformMatrix(matrix9);
                    canvas.awwx(transformMatrix);
                    RenderElement(A_1.VisualBrushVisual.Item);
                    canvas.Restore();
                    break;
                }
            default:
                {
                    // The single-copy case draws without a Save/Restore pair around it.
                    RenderElement(A_1.VisualBrushVisual.Item);
                    break;
                }
        }
        // Restores the page canvas so later drawing no longer goes into the pattern.
        canvas = pdfCanvas;
        result = pdfTilingBrush;
        return result;
    }

    /// <summary>
    /// PDF 视觉效果绘制方法，根据视觉效果信息在 PDF 画布上绘制。
    /// </summary>
    /// <param name="A_0">视觉效果画刷对象，包含了需要绘制的视觉效果信息。</param>
    private void RenderVisualBrush(LanvoDex.Exporting.XPS.Schema.VisualBrush A_0)
    {
        // A brush whose Key equals the string from PdfNamedAction.b("", 15) is skipped entirely,
        // with no transform and no drawing.
        if (A_0.Key != null && A_0.Key == PdfNamedAction.b("", 15))
        {
            return;
        }
        // The brush transform is set before ApplyVisualBrush and before the content is rendered.
        if (A_0.Transform != null)
        {
            SetRenderTransform(A_0.Transform);
        }
        object obj = null;
        this.ApplyVisualBrush(A_0);
        // An inline visual is preferred. Otherwise, a Visual string containing "Name" is treated
        // as a resource reference and looked up. Any other case leaves obj null, and nothing is
        // drawn.
        if (A_0.VisualBrushVisual != null)
        {
            obj = A_0.VisualBrushVisual.Item;
        }
        else if (!string.IsNullOrEmpty(A_0.Visual) && A_0.Visual.Contains("Name"))
        {
            obj = ResolveResourceReference(A_0.Visual);
        }
        // Dispatches the same way as RenderElement. Objects of other types, including those
        // returned by the resource lookup, draw nothing.
        if (obj != null)
        {
            if (obj is LanvoDex.Exporting.XPS.Schema.Canvas)
            {
                this.RenderCanvas(obj as LanvoDex.Exporting.XPS.Schema.Canvas);
            }
            else if (obj is LanvoDex.Exporting.XPS.Schema.Glyphs)
            {
                this.RenderGlyphs(obj as LanvoDex.Exporting.XPS.Schema.Glyphs);
            }
            else if (obj is LanvoDex.Exporting.XPS.Schema.Path)
            {
                this.RenderPath(obj as LanvoDex.Exporting.XPS.Schema.Path);
            }
        }
    }

    /// <summary>
    /// Converts an XPS linear gradient into a PDF linear gradient. Both end points are converted
    /// with ToPoints. The stops are split into offsets and colors, and the brush is created with
    /// the first and last colors. A color blend covering every stop is then installed over it.
    /// </summary>
    private PdfLinearGradientBrush CreateLinearBrush(LanvoDex.Exporting.XPS.Schema.LinearGradientBrush A_0)
    {
        PointF point;
        // The same point variable receives both parsed points. The first is copied into point2
        // before the second parse overwrites it, because PointF is a value type.
        new DashArrayParser(A_0.StartPoint).mod(out point);
        PointF point2 = new PointF(ToPoints(point.X), ToPoints(point.Y));
        new DashArrayParser(A_0.EndPoint).mod(out point);
        PointF point3 = new PointF(ToPoints(point.X), ToPoints(point.Y));
        List<object> A_ = null;
        List<PdfRGBColor> A_2 = null;
        // Splits the gradient stops into two lists, offsets and colors. The offsets are read back
        // through ToString and ParseFloat into an array of matching length.
        SplitGradientStops(A_0.LinearGradientBrushGradientStops, out A_, out A_2);
        float[] array = new float[A_.Count];
        int num = 0;
        foreach (object item in A_)
        {
            array[num] = ParseFloat(item.ToString());
            num++;
        }
        // The first and last colors become the gradient's end colors. The interpolation blend
        // assigned below defines the colors in between.
        PdfLinearGradientBrush pdfLinearGradientBrush = new PdfLinearGradientBrush(point2, point3, A_2[0], A_2[A_2.Count - 1]);
        // Pad and Reflect both extend the gradient past its ends, while Repeat turns extension
        // off. Any other SpreadMethod leaves the brush's default Extend.
        if (A_0.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Pad)
        {
            pdfLinearGradientBrush.Extend = PdfExtend.Both;
        }
        else
        {
            if (A_0.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Repeat)
            {
                pdfLinearGradientBrush.Extend = PdfExtend.None;
            }
            else
            {
                if (A_0.SpreadMethod == LanvoDex.Exporting.XPS.Schema.SpreadMethod.Reflect)
                {
                    pdfLinearGradientBrush.Extend = PdfExtend.Both;
                }
            }
        }
        // Positions and colors are paired by index. For example, stops at 0, 0.5 and 1 with red,
        // white and blue give Positions {0, 0.5, 1} and Colors {red, white, blue}.
        PdfColorBlend pdfColorBlend = new PdfColorBlend(pdfLinearGradientBrush);
        pdfColorBlend.Positions = array;
        pdfColorBlend.Colors = A_2.ToArray();
        pdfLinearGradientBrush.InterpolationColors = pdfColorBlend;
        return pdfLinearGradientBrush;
    }
}
