/*
 * Draws one XPS Path element onto the current PDF page canvas, or turns it into a link annotation.
 * The method saves the canvas state first and then folds any render and geometry transforms into
 * one matrix. It builds a PdfPath from the abbreviated Data string or from the PathGeometry, and
 * builds a pen from the stroke and a brush from the fill. It applies opacity and clip, then either
 * adds a link annotation or draws the path. Finally it registers a named destination if the path
 * has a Name, restores the state and disposes a gradient brush.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable
{
    public void RenderPath(LanvoDex.Exporting.XPS.Schema.Path path)
    {
        String renderTransformStr = null;
        PdfPath pdfPath = null;
        bool isFill = false;
        float[] strokeDashs = null;
        PdfPen pen = null;
        PdfBrush brush = null;
        PdfImage image = null;
        SizeF size = SizeF.Empty;
        double opacity = path.Opacity;
        double brushOpacity = 1;

        // Every transform, transparency and clip set below lands inside this saved state, and the
        // Restore call at the end undoes all of them for the next element.
        PdfGraphicsState state = GetCanvas().Save();

        if (path.RenderTransform != null)
        {
            renderTransformStr = path.RenderTransform;
            // A '#' marks a reference to a resource, so the MatrixTransform is loaded and its
            // Matrix string replaces the reference.
            if (renderTransformStr.Contains("#"))
            {
                MatrixTransform renderTransform = LoadResource(renderTransformStr) as MatrixTransform;
                renderTransformStr = renderTransform.Matrix;
            }

            if (path.PathData != null && path.PathData.PathGeometry != null &&
                path.PathData.PathGeometry.Transform != null)
            {
                System.Drawing.Drawing2D.Matrix renderTransform = ParseMatrix(renderTransformStr);
                System.Drawing.Drawing2D.Matrix pathDateTransform = ParseMatrix(path.PathData.PathGeometry.Transform);

                // The geometry transform and the render transform are combined so that a single
                // ApplyRenderTransform call covers both. The six matrix elements are then joined
                // by spaces back into a string.
                System.Drawing.Drawing2D.Matrix newTransform = MatrixHelper.Multiply(pathDateTransform, renderTransform);
                float[] elements = newTransform.Elements;
                renderTransformStr = elements[0] + " " +
                                     elements[1] + " " +
                                     elements[2] + " " +
                                     elements[3] + " " +
                                     elements[4] + " " +
                                     elements[5];
            }

            ApplyRenderTransform(renderTransformStr);
        }

        // The abbreviated Data syntax is tried first, with filling assumed. Only when it yields
        // null is the PathGeometry converted, and then HasFilledFigures decides whether a fill is
        // allowed at all.
        pdfPath = ParsePath(path.Data);
        isFill = true;
        if (pdfPath == null && path.PathData != null)
        {
            pdfPath = ConvertPathGeometry(path.PathData.PathGeometry);
            isFill = HasFilledFigures(path.PathData.PathGeometry);
        }

        if (path.StrokeDashArray != null)
        {
            DashArrayParser strokeDashArray = new DashArrayParser(path.StrokeDashArray);
            string[] ret;
            strokeDashArray.GetResult(out ret);
            strokeDashs = new float[ret.Length];
            for (int i = 0; i < ret.Length; i++)
            {
                // Each dash entry is parsed as a float and converted by PixelsToPoints, and the
                // results become the pen's dash pattern further down.
                strokeDashs[i] = PixelsToPoints(ParseFloat(ret[i]));
            }
        }

        // Stroke
        if (path.Stroke != null)
        {
            // A resource reference is stored in PathStroke so the brush branch below builds the
            // pen. An inline colour builds a pen only when the thickness is nonzero.
            if (path.Stroke.Contains("#"))
            {
                path.PathStroke = LoadResource(path.Stroke) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.StrokeThickness != 0)
            {
                Color color = ParseColor(path.Stroke);
                pen = new PdfPen(new PdfRGBColor(color), PixelsToPoints(path.StrokeThickness));

                // Bevel and Miter map directly to their PDF joins, and every other value becomes
                // Round.
                if (path.StrokeLineJoin == LineJoin.Bevel)
                    pen.LineJoin = PdfLineJoin.Bevel;
                else if (path.StrokeLineJoin == LineJoin.Miter)
                    pen.LineJoin = PdfLineJoin.Miter;
                else
                    pen.LineJoin = PdfLineJoin.Round;

                if (strokeDashs != null)
                {
                    pen.DashStyle = PdfDashStyle.Dash;
                    pen.DashPattern = strokeDashs;
                }
            }
        }

        // PathStroke may come from the markup or from the resource loaded above. Each brush kind
        // produces its own pen, except a VisualBrush whose visual is not Glyphs, which is drawn
        // directly and leaves pen unchanged.
        if (path.PathStroke != null)
        {
            if (path.PathStroke.Item is LinearGradientBrush)
            {
                LinearGradientBrush linearBrush = path.PathStroke.Item as LinearGradientBrush;
                PdfBrush brush1 = CreateLinearGradientBrush(linearBrush);
                pen = new PdfPen(brush1, PixelsToPoints((float)path.StrokeThickness));
            }
            else if (path.PathStroke.Item is ImageBrush)
            {
                ImageBrush imageBrush = path.PathStroke.Item as ImageBrush;
                if (!string.IsNullOrEmpty(imageBrush.Transform))
                    ApplyRenderTransform(imageBrush.Transform);
                try
                {
                    image = LoadImage(imageBrush.ImageSource);
                    size = new SizeF(PixelsToPoints(image.Width), PixelsToPoints(image.Height));
                    if (pdfPath != null)
                    {
                        // With a path present, the tile size is taken from its first three points.
                        // For example, points (10,10), (110,10) and (110,60) give a width of 100
                        // and a height of 50.
                        size = new SizeF(pdfPath.Points[1].X - pdfPath.Points[0].X, pdfPath.Points[2].Y - pdfPath.Points[0].Y);
                    }
                    PdfTilingBrush tilingBrush = CreateImageTilingBrush(path, imageBrush, image);
                    pen = new PdfPen(tilingBrush, (float)path.StrokeThickness);
                    // The image now belongs to the tiling brush, so the local reference is
                    // cleared.
                    image = null;
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathStroke.Item is SolidColorBrush)
            {
                PdfBrush solidBrush = new PdfSolidBrush((PdfRGBColor)ColorTranslator.FromHtml((path.PathStroke.Item as SolidColorBrush).Color));
                pen = new PdfPen(solidBrush, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is RadialGradientBrush)
            {
                RadialGradientBrush radialBrush = path.PathStroke.Item as RadialGradientBrush;
                PdfBrush brush1 = CreateRadialGradientBrush(radialBrush);
                pen = new PdfPen(brush1, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is VisualBrush)
            {
                VisualBrush visualBrush = path.PathStroke.Item as VisualBrush;
                if (visualBrush.VisualBrushVisual.Item is Glyphs)
                {
                    PdfTilingBrush tilingBrush = CreateVisualTilingBrush(path, visualBrush);
                    pen = new PdfPen(tilingBrush, (float)path.StrokeThickness);
                }
                else
                {
                    DrawVisualBrush(visualBrush);
                }
            }
        }

        // Fill
        if (path.Fill != null && isFill)
        {
            // A fill that references a resource is stored in PathFill and handled by the brush
            // branch below.
            if (path.Fill.Contains("#"))
            {
                path.PathFill = LoadResource(path.Fill) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.Fill.Contains("#"))
            {
                double iccOpacity = 1;
                brush = GetIccBrush(path.Fill, ref iccOpacity);
                if (iccOpacity < 1)
                    GetCanvas().SetTransparency((float)iccOpacity);
            }
            else
            {
                // An alpha of 0 creates no brush, so only the stroke is drawn. A partial alpha
                // sets canvas transparency to A/255; for example, A = 128 gives about 0.502.
                Color abc = ParseColor(path.Fill);
                if (path.Fill.Contains("#"))
                {
                    double alpha = abc.A < 255 ? abc.A / 256d : 1d;
                    if (alpha < 1)
                        GetCanvas().SetTransparency((float)alpha);
                }
                if (abc.A != 0)
                {
                    if (abc.A != 255)
                        GetCanvas().SetTransparency(abc.A / 255f);
                    brush = new PdfSolidBrush((PdfRGBColor)abc);
                }
            }
        }

        if (path.PathFill != null && isFill)
        {
            if (path.PathFill.Item is ImageBrush)
            {
                ImageBrush imageBrush = path.PathFill.Item as ImageBrush;
                if (!string.IsNullOrEmpty(imageBrush.Transform) &&
                    !string.IsNullOrEmpty(path.Fill) &&
                    !path.Fill.Contains("#"))
                {
                    ApplyRenderTransform(imageBrush.Transform);
                }
                string imageSource = imageBrush.ImageSource;
                while (imageSource.StartsWith("1 0 0 1 "))
                    imageSource = imageSource.Substring(3);
                image = LoadImage(imageSource);
                brush = CreateImageTilingBrush(path, imageBrush, image);
                image = null;
            }
            else if (path.PathFill.Item is SolidColorBrush)
            {
                SolidColorBrush solidColorBrush = path.PathFill.Item as SolidColorBrush;
                Color color = ParseColor(solidColorBrush.Color);
                // The colour's alpha goes to the canvas now, while the brush's own Opacity is kept
                // in brushOpacity and multiplied in just before drawing.
                if (color.A < 255)
                    GetCanvas().SetTransparency(color.A / 255f);
                brush = new PdfSolidBrush((PdfRGBColor)color);
                brushOpacity = solidColorBrush.Opacity;
            }
            else if (path.PathFill.Item is LinearGradientBrush)
            {
                LinearGradientBrush linearBrush = path.PathFill.Item as LinearGradientBrush;
                brush = CreateLinearGradientBrush(linearBrush);
            }
            else if (path.PathFill.Item is RadialGradientBrush)
            {
                RadialGradientBrush radialBrush = path.PathFill.Item as RadialGradientBrush;
                brush = CreateRadialGradientBrush(radialBrush);
            }
            else if (path.PathFill.Item is VisualBrush)
            {
                VisualBrush visualBrush = path.PathFill.Item as VisualBrush;
                // For a fill given as a resource reference, pageIndex is raised while the tiling
                // brush is built and lowered again afterwards. This way the check below sees the
                // outer value.
                bool nested = !string.IsNullOrEmpty(path.Fill) && path.Fill.Contains("#");
                if (nested)
                    pageIndex++;
                PdfTilingBrush tilingBrush = CreateVisualTilingBrush(path, visualBrush);
                if (nested)
                    pageIndex--;
                // At the top level (pageIndex 0), the current transform is applied to the pattern.
                // A null tiling brush means the visual is drawn directly instead.
                if (pageIndex == 0 && currentTransform != null && tilingBrush != null)
                    tilingBrush.SetTransformMatrix(currentTransform.ToMatrix());
                if (tilingBrush == null)
                    DrawVisualBrush(visualBrush);
                else
                    brush = tilingBrush;
            }
        }

        if (opacity < 1)
            GetCanvas().SetTransparency((float)opacity);

        if (path.Clip != null)
        {
            // The clip is parsed with the same abbreviated path syntax as Data.
            PdfPath clipPath = ParsePath(path.Clip);
            GetCanvas().SetClip(clipPath);
        }

        // The join and cap are copied by enum name, so each LineJoin or LineCap value used must
        // have a PdfLineJoin or PdfLineCap member with the same name, or Enum.Parse throws. A
        // Triangle start cap leaves the pen's cap as it is.
        if (pen != null)
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), path.StrokeLineJoin));

        if (pen != null && path.StrokeStartLineCap != LineCap.Triangle)
            pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), path.StrokeStartLineCap));

        // A navigate URI replaces drawing with a link annotation, which needs a pdfPath with at
        // least three points. The bounds use only the scale elements [0] and [3] of the current
        // transform. For example, points (10,20) and (110,70) under scale 2 give a 200 by 100 box
        // at (20,40).
        if (path.FixedPageNavigateUri != null)
        {
            if (currentTransform == null)
                currentTransform = new GraphicsMatrix();

            float[] elements = currentTransform.ToMatrix().Elements;
            size = new SizeF((pdfPath.Points[2].X - pdfPath.Points[0].X) * elements[0],
                (pdfPath.Points[2].Y - pdfPath.Points[0].Y) * elements[3]);
            RectangleF bounds = new RectangleF(new PointF(pdfPath.Points[0].X * elements[0], pdfPath.Points[0].Y * elements[3]), size);

            // Anchor annotation
            if (path.FixedPageNavigateUri.IndexOf("#") >= 0)
            {
                // The text after the first '#' names the target; for example, "page2.fpage#Top"
                // gives "Top".
                String target = path.FixedPageNavigateUri.Substring(path.FixedPageNavigateUri.IndexOf("#") + 1);
                PdfGotoNameAction action = new PdfGotoNameAction(target);
                PdfActionAnnotation annotation = new PdfActionAnnotation(bounds, action);
                annotation.Color = new PdfRGBColor(Color.Transparent);
                annotation.Flags = PdfAnnotationFlags.Default;
                annotation.Border.Width = 0;
                // New pages and widget pages keep annotations in different collections.
                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(annotation);
                }
                else
                    (page as PdfPageWidget).AnnotationsWidget.Add(annotation);
            }
            else
            {
                // Generate URI action annotation.
                PdfUriAnnotation annotation = new PdfUriAnnotation(bounds);
                // A URI without '#' becomes an external link whose annotation is given a
                // transparent colour.
                annotation.Uri = path.FixedPageNavigateUri;
                annotation.Color = new PdfRGBColor(Color.Transparent);
                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(annotation);
                }
                else
                    (page as PdfPageWidget).AnnotationsWidget.Add(annotation);
            }
        }
        else if (pdfPath != null && (pen != null || pdfPath.PointCount > 2))
        {
            // Brush and path opacity are multiplied; for example, 0.5 and 0.8 give a transparency
            // of 0.4.
            if (brushOpacity < 1 || opacity < 1)
                GetCanvas().SetTransparency((float)(brushOpacity * opacity));
            GetCanvas().DrawPath(pen, brush, pdfPath);
        }

        // A named path registers a destination at its first point in the catalog's destination
        // dictionary under that name, so anchor links ending in "#Name" can resolve to it.
        if (path.Name != null && path.Name != "" && pdfPath != null && pdfPath.PointCount > 0)
        {
            // Define a destination.
            PointF location = new PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y);
            // Under PDF/A-1b the coordinates are clamped to plus or minus 32766; for example, an X
            // of 40000 becomes 32766.
            if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                if (location.X > 32766f)
                    location.X = 32766f;
                else if (location.X < -32766f)
                    location.X = -32766f;

                if (location.Y > 32766f)
                    location.Y = 32766f;
                else if (location.Y < -32766f)
                    location.Y = -32766f;
            }
            PdfDestination destination = new PdfDestination(page, location);
            PdfDictionary dests = page.Document.Catalog.GetDestinations();
            dests.SetProperty(new PdfName(path.Name), new PdfReference(destination));
        }

        // The state is restored only after the annotation or drawing and the destination are done,
        // so all canvas changes from this element are undone together.
        GetCanvas().Restore(state);

        // A gradient brush is created fresh on each call, so it is disposed once the path has been
        // drawn and the state restored.
        if (brush is PdfGradientBrush)
            (brush as PdfGradientBrush).Dispose();
    }
}
