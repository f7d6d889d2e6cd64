/*
 * Turns one XPS Path element into drawing on the current PDF canvas, or into a link annotation
 * when the path carries a navigation target. It saves the canvas state first, applies the path's
 * transforms, builds a PDF path from the geometry, derives a pen from Stroke or PathStroke and a
 * brush from Fill or PathFill, then sets transparency and clipping. Only one of three outputs is
 * produced: a link annotation, a directly drawn image, or a stroked and filled path. A named
 * destination may be registered afterwards, and the saved state is restored at the end so the
 * transforms, clip and transparency do not leak to later elements. It relies on the shared canvas
 * from GetCanvas and on the page, cache and resourceStore fields.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Annotations;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class GlyphRenderer
{
    ///////////////////////////////////////////////////////////////////
    // Path
    public void RenderPath(Path path)
    {
        // Stays null unless StrokeDashArray is present, and only the solid-color pen built from
        // the Stroke string receives it.
        float[] dashPattern = null;

        // Either may still be null when drawing starts, and the final DrawPath call receives
        // whichever ones were set.
        PdfPen pdfPen = null;
        PdfBrush pdfBrush = null;

        // A non-null pdfImage at the end selects the direct image-drawing branch, and pdfRealSize
        // is the rectangle size passed to DrawImage.
        PdfImage pdfImage = null;
        SizeF pdfRealSize = SizeF.Empty;

        // opacity belongs to the whole path, while brushOpacity is set only by a solid-color
        // PathFill; the two are multiplied in the general draw branch.
        double opacity = 1;
        opacity = path.Opacity;
        double brushOpacity = 1;

        // Save the canvas state.
        PdfGraphicsState gstate = GetCanvas().Save();

        // Apply a transformation to the path.
        if (path.RenderTransform != null)
        {
            string matrixTransform = path.RenderTransform;
            // A transform string containing "Clip=" is handled as a resource reference: it is
            // resolved through ResolveResource, and the Matrix string of the resolved
            // MatrixTransform replaces it.
            if (matrixTransform.Contains("Clip="))
            {
                MatrixTransform transformResource = ResolveResource(matrixTransform) as MatrixTransform;
                matrixTransform = transformResource.Matrix;
            }
            // When the geometry has its own Transform, the two matrices are combined with
            // MatrixMath.Multiply so that a single transform is applied to the canvas.
            if (path.PathData != null && path.PathData.PathGeometry != null && path.PathData.PathGeometry.Transform != null)
            {
                System.Drawing.Drawing2D.Matrix renderMatrix = ParseMatrix(matrixTransform);
                System.Drawing.Drawing2D.Matrix geometryMatrix = ParseMatrix(path.PathData.PathGeometry.Transform);
                System.Drawing.Drawing2D.Matrix combinedMatrix = MatrixMath.Multiply(geometryMatrix, renderMatrix);
                float[] elements = combinedMatrix.Elements;
                // Elements holds the six matrix values in order, and they are joined with commas
                // back into the string form that ApplyRenderTransform receives; a matrix that
                // translates by 10,20 becomes "1,0,0,1,10,20".
                matrixTransform = string.Concat(new object[] { elements[0], ",", elements[1], ",", elements[2], ",", elements[3], ",", elements[4], ",", elements[5] });
            }
            // This runs after Save, so the Restore at the end removes the transform again.
            ApplyRenderTransform(matrixTransform);
        }

        // Read the path geometry.
        PdfPath pdfPath = ConvertPathData(path.Data);
        // isFilled is false only when the path comes from PathGeometry and HasFilledFigure says
        // so; it gates both fill sections below.
        bool isFilled = true;
        if (pdfPath == null && path.PathData != null)
        {
            pdfPath = BuildPath(path.PathData.PathGeometry);
            isFilled = HasFilledFigure(path.PathData.PathGeometry);
        }

        // A dot or dash pattern.
        if (path.StrokeDashArray != null)
        {
            string[] dashPatternStrings;
            // Each dash entry is parsed as a number and scaled with ConvertLength, so the pattern
            // uses the same units as the converted stroke width.
            DashArrayParser dashArrayParser = new DashArrayParser(path.StrokeDashArray);
            dashArrayParser.ReadValues(out dashPatternStrings);
            dashPattern = new float[dashPatternStrings.Length];
            for (int i = 0; i < dashPatternStrings.Length; i++)
                dashPattern[i] = ConvertLength(ParseDouble(dashPatternStrings[i]));
        }

        // Set the stroke.
        if (path.Stroke != null)
        {
            // A "Clip=" reference is resolved into PathStroke and handled by the next block. Any
            // other string is read as a color, but only when the thickness is nonzero; a thickness
            // of zero leaves the pen null, so nothing is stroked.
            if (path.Stroke.Contains("Clip="))
            {
                path.PathStroke = ResolveResource(path.Stroke) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.StrokeThickness != 0)
            {
                Color strokeColor = ParseColor(path.Stroke);
                pdfPen = new PdfPen(new PdfRGBColor(strokeColor), ConvertLength(path.StrokeThickness));

                switch (path.StrokeLineJoin)
                {
                    case LineJoin.Bevel:
                        pdfPen.LineJoin = PdfLineJoin.Bevel;
                        break;
                    case LineJoin.Miter:
                        pdfPen.LineJoin = PdfLineJoin.Miter;
                        break;
                    default:
                        pdfPen.LineJoin = PdfLineJoin.Round;
                        break;
                }

                // If necessary, set a dash pattern for the stroke.
                if (dashPattern != null)
                {
                    // Only this solid pen gets the dash; pens built from PathStroke brushes below
                    // replace it without a dash pattern.
                    pdfPen.DashStyle = PdfDashStyle.Dash;
                    pdfPen.DashPattern = dashPattern;
                }
            }
        }

        // PathStroke may come from the resource lookup above or be set already on the path;
        // whichever branch matches replaces any pen built from the Stroke string.
        if (path.PathStroke != null)
        {
            //LinearGradientBrush
            if (path.PathStroke.Item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush)
            {
                LanvoDex.Exporting.XPS.Schema.LinearGradientBrush linearGradientBrush =
                    path.PathStroke.Item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;

                // Create the pen.
                PdfBrush gradientBrush = CreateLinearGradientBrush(linearGradientBrush);
                // Only this branch scales the thickness with ConvertLength; the image, solid,
                // radial and visual pens below pass StrokeThickness as it stands.
                pdfPen = new PdfPen(gradientBrush,
                    ConvertLength((float)path.StrokeThickness));
            }//ImageBrush
            else if (path.PathStroke.Item is LanvoDex.Exporting.XPS.Schema.ImageBrush)
            {
                LanvoDex.Exporting.XPS.Schema.ImageBrush imageBrush =
                    path.PathStroke.Item as LanvoDex.Exporting.XPS.Schema.ImageBrush;
                if (!string.IsNullOrEmpty(imageBrush.Transform))
                {
                    // The brush transform is applied to the canvas itself, so it also affects the
                    // path drawn afterwards until Restore.
                    ApplyRenderTransform(imageBrush.Transform);
                }
                // Any exception while loading or measuring the image is swallowed, leaving pdfPen
                // and pdfImage as they were when it occurred, and rendering continues.
                try
                {
                    pdfImage = LoadImage(imageBrush.ImageSource);
                    if (pdfPath != null)
                    {
                        // The size comes from the first three points: width is P1.X minus P0.X and
                        // height is P2.Y minus P0.Y, so points (0,0), (100,0), (100,50) give 100
                        // by 50. This needs at least three points.
                        pdfRealSize = new SizeF(
                            pdfPath.Points[1].X - pdfPath.Points[0].X,
                            pdfPath.Points[2].Y - pdfPath.Points[0].Y);
                    }
                    // A tiled image becomes the pen's brush, and pdfImage is cleared so the
                    // image-drawing branch is not chosen. An untiled image stays in pdfImage, but
                    // that branch also requires an ImageBrush PathFill.
                    if (imageBrush.TileMode != TileMode.None)
                    {
                        PdfTilingBrush tilingBrush = CreateImageTilingBrush(path, imageBrush, pdfImage);
                        pdfPen = new PdfPen(tilingBrush,
                            (float)path.StrokeThickness);
                        pdfImage = null;
                    }
                }
                catch (Exception)
                {
                }
            }//Solid color brush
            else if (path.PathStroke.Item is LanvoDex.Exporting.XPS.Schema.SolidColorBrush)
            {
                // This color string is parsed with ColorTranslator.FromHtml, not with ParseColor
                // as in the other branches.
                PdfBrush tempbrush = new PdfSolidBrush(ColorTranslator.FromHtml(((LanvoDex.Exporting.XPS.Schema.SolidColorBrush)(path.PathStroke.Item)).Color));
                pdfPen = new PdfPen(tempbrush, (float)path.StrokeThickness);
            }//RadialGradientBrush
            else if (path.PathStroke.Item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush)
            {
                LanvoDex.Exporting.XPS.Schema.RadialGradientBrush radialGradientBrush =
                    path.PathStroke.Item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush;

                // Create the pen.
                PdfBrush gradientBrush = CreateRadialGradientBrush(radialGradientBrush);
                pdfPen = new PdfPen(gradientBrush,
                    (float)path.StrokeThickness);
            }//VisualBrush
            else if (path.PathStroke.Item is LanvoDex.Exporting.XPS.Schema.VisualBrush)
            {
                VisualBrush visualBrush = path.PathStroke.Item as VisualBrush;
                // A visual holding Glyphs becomes a tiling pen. Any other visual is rendered
                // immediately by RenderVisualBrush2 under the current canvas state and produces no
                // pen.
                if (visualBrush.VisualBrushVisual.Item is Glyphs)
                {
                    // Create the pen.
                    PdfTilingBrush tilingBrush = CreateVisualTilingBrush(path, visualBrush);
                    pdfPen = new PdfPen(tilingBrush,
                        (float)path.StrokeThickness);
                }
                else
                {
                    RenderVisualBrush2(visualBrush);
                }
            }
        }

        // Set the fill.
        if (path.Fill != null && isFilled)
        {
            // Three forms are accepted: a "Clip=" resource reference resolved into PathFill, a
            // string containing "<" handed to ParseBrush, which reports its opacity through the
            // ref argument, or a plain color.
            if (path.Fill.Contains("Clip="))
            {
                path.PathFill = ResolveResource(path.Fill) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.Fill.Contains("<"))
            {
                double fillOpacity = 1;
                pdfBrush = ParseBrush(path.Fill, ref fillOpacity);
                if (fillOpacity < 1)
                {
                    GetCanvas().SetTransparency((float)fillOpacity);
                }
            }
            else
            {
                Color fillColor = ParseColor(path.Fill);
                // Transparency is set here only when the fill string contains "/". The alpha is
                // divided by 256, so A=128 gives 0.5, while A=255 is treated as 1 and sets
                // nothing.
                if (path.Fill.Contains("/"))
                {
                    double alphaLevel;
                    if (fillColor.A < 255)
                        alphaLevel = fillColor.A / 256d;
                    else
                        alphaLevel = 1;
                    if (alphaLevel < 1)
                    {
                        GetCanvas().SetTransparency((float)alphaLevel);
                    }
                }
                // A fully transparent color (A=0) leaves pdfBrush null, so the path can at most be
                // stroked.
                if (fillColor.A != 0)
                {
                    pdfBrush = new PdfSolidBrush(fillColor);
                }
            }
        }

        if (path.PathFill != null && isFilled)
        {
            // flipImage is set when the brush matrix has a negative vertical scale, and it
            // triggers re-encoding of the image below.
            bool flipImage = false;
            //ImageBrush
            if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.ImageBrush)
            {
                LanvoDex.Exporting.XPS.Schema.ImageBrush imageBrush =
                    path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.ImageBrush;
                if (!string.IsNullOrEmpty(imageBrush.Transform))
                {
                    // The brush transform goes onto the canvas only when Fill is non-empty and
                    // lacks "Transform="; the matrix is parsed regardless so that the flip can be
                    // detected.
                    if (!string.IsNullOrEmpty(path.Fill) && !path.Fill.Contains("Transform="))
                    {
                        ApplyRenderTransform(imageBrush.Transform);
                    }
                    System.Drawing.Drawing2D.Matrix brushMatrix = ParseMatrix(imageBrush.Transform);
                    if (brushMatrix.Elements[3] < 0)
                    {
                        flipImage = true;
                    }
                    brushMatrix.Dispose();
                }
                try
                {
                    string imageSource = imageBrush.ImageSource;
                    // Every leading "../" is removed, so "../../img/a.png" becomes "img/a.png";
                    // the same key is used for LoadImage and resourceStore.GetStream.
                    while (imageSource.StartsWith("../"))
                    {
                        imageSource = imageSource.Substring(3);
                    }
                    pdfImage = LoadImage(imageSource);
                    if (flipImage)
                    {
                        // For a flipped brush the image is read again from the resource store and
                        // turned with Rotate180FlipX, which amounts to a vertical flip. It is
                        // saved as PNG into memory and replaces the pdfImage loaded just before.
                        using (System.IO.MemoryStream imageStream = new System.IO.MemoryStream())
                        {
                            using (System.Drawing.Image image = System.Drawing.Image.FromStream(resourceStore.GetStream(imageSource)))
                            {
                                image.RotateFlip(RotateFlipType.Rotate180FlipX);
                                image.Save(imageStream, ImageFormat.Png);
                                pdfImage = PdfImage.FromStream(imageStream);
                            }
                        }
                    }
                    if (pdfPath != null)
                    {
                        RectangleF bounds = pdfPath.GetBounds();
                        // The path bounds are used when available; the corner-point formula is the
                        // fallback only when GetBounds returns RectangleF.Empty.
                        if (bounds != RectangleF.Empty)
                        {
                            pdfRealSize = new SizeF(bounds.Width, bounds.Height);
                        }
                        else
                        {
                            pdfRealSize = new SizeF(
                                pdfPath.Points[1].X - pdfPath.Points[0].X,
                                pdfPath.Points[2].Y - pdfPath.Points[0].Y);
                        }
                    }
                    // As with the stroke, a tiled image becomes the brush and clearing pdfImage
                    // rules out the direct image draw.
                    if (imageBrush.TileMode != TileMode.None)
                    {
                        pdfBrush = CreateImageTilingBrush(path, imageBrush, pdfImage);
                        pdfImage = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.SolidColorBrush)
            {
                LanvoDex.Exporting.XPS.Schema.SolidColorBrush solidColorBrush =
                    path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.SolidColorBrush;
                Color color = ParseColor(solidColorBrush.Color);
                if (color.A < 255)
                {
                    // Here the alpha is divided by 255, so A=128 gives about 0.502, and it is
                    // applied to the canvas right away.
                    float alphaLevel = color.A / 255f;
                    GetCanvas().SetTransparency(alphaLevel);
                }
                pdfBrush = new PdfSolidBrush(color);
                // The brush's own Opacity is kept in brushOpacity and multiplied with the path
                // opacity when the path is drawn.
                brushOpacity = solidColorBrush.Opacity;
            }//LinearGradientBrush
            else if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush)
            {
                LanvoDex.Exporting.XPS.Schema.LinearGradientBrush linearGradientBrush =
                    path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;
                pdfBrush = CreateLinearGradientBrush(linearGradientBrush);
            }//RadialGradientBrush
            else if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush)
            {
                LanvoDex.Exporting.XPS.Schema.RadialGradientBrush radialGradientBrush =
                    path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush;
                pdfBrush = CreateRadialGradientBrush(radialGradientBrush);
            }
            else if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.VisualBrush)
            {
                LanvoDex.Exporting.XPS.Schema.VisualBrush visualBrush = path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.VisualBrush;
                PdfTilingBrush tilingBrush = CreateVisualTilingBrush(path, visualBrush);
                // When no tiling brush can be built, the visual is rendered directly and pdfBrush
                // stays as it was.
                if (tilingBrush != null)
                {
                    pdfBrush = tilingBrush;
                }
                else
                {
                    RenderVisualBrush2(path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.VisualBrush);
                }
            }
        }

        // The path opacity is set here. The general draw branch may set transparency again, then
        // to the product of brushOpacity and opacity.
        if (opacity < 1)
        {
            GetCanvas().SetTransparency((float)opacity);
        }

        if (path.Clip != null)
        {
            // The clip is set after the transforms, so it shares their coordinate space, and
            // Restore removes it.
            PdfPath clipPath = ConvertPathData(path.Clip);
            GetCanvas().SetClip(clipPath);
        }

        if (pdfPen != null)
        {
            // The join and cap are mapped by enum name, so every LineJoin or LineCap member
            // reaching Enum.Parse needs a PdfLineJoin or PdfLineCap member with the same name;
            // otherwise Enum.Parse throws.
            pdfPen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin),
                Enum.GetName(typeof(LineJoin),
                    path.StrokeLineJoin));

            // Set the stroke's end cap.
            if (path.StrokeStartLineCap != LineCap.Triangle)
            {
                // Triangle is skipped by the check above. Only the start cap is read, and it sets
                // the pen's single LineCap.
                pdfPen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap),
                    Enum.GetName(typeof(LineCap),
                        path.StrokeStartLineCap));
            }
        }

        // A path with a navigation target becomes only an annotation, and the drawing branches
        // below are skipped. The rectangle runs from P0 to P2, scaled by the cache matrix's
        // Elements[0] and Elements[3]: P0 (10,20), P2 (110,70) and scale 2 give a rectangle at
        // (20,40) sized 200 by 100.
        if (path.FixedPageNavigateUri != null)
        {
            if (cache == null)
            {
                cache = new GlyphCache();
            }
            // Without "#" the value becomes an external URI link. With "#" the text after the
            // first "#" is used as a named destination, so "page2.fpage#Top" jumps to "Top".
            if (path.FixedPageNavigateUri.IndexOf("#") < 0)
            {
                SizeF pdfsizef = new SizeF((pdfPath.Points[2].X - pdfPath.Points[0].X) * cache.GetMatrix().Elements[0], (pdfPath.Points[2].Y - pdfPath.Points[0].Y) * cache.GetMatrix().Elements[3]);
                PdfUriAnnotation link = new PdfUriAnnotation(new RectangleF(new PointF(pdfPath.Points[0].X * cache.GetMatrix().Elements[0], pdfPath.Points[0].Y * cache.GetMatrix().Elements[3]), pdfsizef));
                link.Uri = path.FixedPageNavigateUri;
                // A transparent color keeps the annotation outline from showing on the page.
                link.Color = new PdfRGBColor(Color.Transparent);
                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(link);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(link);
                }
            }
            else
            {
                SizeF pdfsizef = new SizeF((pdfPath.Points[2].X - pdfPath.Points[0].X) * cache.GetMatrix().Elements[0], (pdfPath.Points[2].Y - pdfPath.Points[0].Y) * cache.GetMatrix().Elements[3]);
                string pageUri = path.FixedPageNavigateUri.Substring(path.FixedPageNavigateUri.IndexOf("#") + 1);
                PdfGotoNameAction link = new PdfGotoNameAction(pageUri);
                PdfActionAnnotation annotation = new PdfActionAnnotation(new RectangleF(new PointF(pdfPath.Points[0].X * cache.GetMatrix().Elements[0], pdfPath.Points[0].Y * cache.GetMatrix().Elements[3]), pdfsizef), link);
                annotation.Color = new PdfRGBColor(Color.Transparent);
                annotation.Flags = PdfAnnotationFlags.Default;
                // A border width of zero also hides this action annotation's frame.
                annotation.Border.Width = 0;

                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(annotation);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(annotation);
                }
            }
        }//Image fill drawn as an image
        else if (path.PathFill != null && path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.ImageBrush && pdfImage != null && pdfPath.PointCount > 0)
        {
            // An untiled image fill is drawn at the first point with pdfRealSize, and any pen
            // outlines the path on top; pdfBrush is not used in this branch.
            GetCanvas().DrawImage(pdfImage, new RectangleF(new PointF(pdfPath.Points[0].X,
                pdfPath.Points[0].Y), pdfRealSize));
            if (pdfPen != null)
            {
                GetCanvas().DrawPath(pdfPen, pdfPath);
            }
        }
        else if (pdfPath != null && (pdfPen != null || pdfPath.PointCount > 2))
        {
            // A path is drawn only with a pen or with more than two points, so a fill-only path of
            // two points or fewer draws nothing. DrawPath receives pdfPen and pdfBrush, and either
            // may be null.
            if (brushOpacity < 1 || opacity < 1)
            {
                GetCanvas().SetTransparency((float)(brushOpacity * opacity));
            }
            GetCanvas().DrawPath(pdfPen, pdfBrush, pdfPath);
        }

        // Register a named destination for the path.
        if (path.Name != null && path.Name != "" && pdfPath.PointCount > 0)
        {
            // The destination points at the path's first point and is stored in the catalog's
            // destinations dictionary under the path's Name.
            PdfDestination destination = new PdfDestination(page, new PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y));
            PdfDictionary destinations = page.Document.Catalog.GetDestinations();
            destinations.SetProperty(new DestinationName(path.Name), new PdfReference(destination));
        }

        // Restore the canvas state.
        GetCanvas().Restore(gstate);

        // Gradient brushes are disposed after the restore; no other brush type is disposed here.
        if (pdfBrush is PdfGradientBrush)
        {
            (pdfBrush as PdfGradientBrush).Dispose();
        }
    }
    ///////////////////////////////////////////////////////////////////
}
