/*
 * Renders one XPS Path element onto the current PDF canvas, working inside a saved graphics state
 * that is restored at the end. It merges the render and geometry transforms, builds the outline
 * from Data or from PathGeometry, and then builds a pen and a brush, either from inline colours or
 * from a resolved Brush object (gradient, image, solid, visual). The path then goes one of two
 * ways. When FixedPageNavigateUri is set it becomes a link annotation and nothing is drawn;
 * otherwise it is drawn with the pen and brush. A named path also registers a named destination in
 * the document catalog.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS;
using LanvoDex.Widget;
using LanvoDex.Annotations;

internal partial class PathDataParser : IDisposable
{
    /// <summary>
    /// Transparency, clip and transform changes made here all happen after the Save below, so the
    /// Restore near the end keeps them from reaching later elements.
    /// </summary>
    public void RenderPath(Path path)
    {
        int stringKey = 1;
        float[] dashPattern = null;
        PdfPen pen = null;
        PdfBrush brush = null;
        PdfImage image = null;
        SizeF size = SizeF.Empty;
        double opacity = 1;
        // The element's own opacity is applied once after the pen and brush are built, and it is
        // multiplied with the fill opacity just before drawing.
        opacity = path.Opacity;
        double fillOpacity = 1;

        PdfGraphicsState state = GetCanvas().Save();
        string transform;

        // A transform string that contains the PdfNamedAction.b marker is looked up as a
        // MatrixTransform resource. The matrix text from that resource replaces the string.
        if (path.RenderTransform != null)
        {
            transform = path.RenderTransform;
            if (transform.Contains(PdfNamedAction.b("", stringKey)))
            {
                MatrixTransform matrixTransform = FindResource(transform) as MatrixTransform;
                transform = matrixTransform.Matrix;
            }
            // When the geometry carries its own transform, the two matrices are multiplied, with
            // the geometry matrix passed first. The result is written back as the six matrix
            // elements joined by the marker, so SetRenderTransform receives one combined
            // transform.
            if (path.PathData != null && path.PathData.PathGeometry != null && path.PathData.PathGeometry.Transform != null)
            {
                System.Drawing.Drawing2D.Matrix renderMatrix = ParseMatrix(transform);
                System.Drawing.Drawing2D.Matrix geometryMatrix = ParseMatrix(path.PathData.PathGeometry.Transform);
                System.Drawing.Drawing2D.Matrix combined = MatrixUtil.Multiply(geometryMatrix, renderMatrix);
                float[] elements = combined.Elements;
                transform = string.Concat(new object[]
                {
                    elements[0], PdfNamedAction.b("", stringKey),
                    elements[1], PdfNamedAction.b("", stringKey),
                    elements[2], PdfNamedAction.b("", stringKey),
                    elements[3], PdfNamedAction.b("", stringKey),
                    elements[4], PdfNamedAction.b("", stringKey),
                    elements[5]
                });
            }
            SetRenderTransform(transform);
        }

        // Data is tried first. PathGeometry is used only when Data gives no path, and only in that
        // case can HasFilledFigure switch filling off.
        PdfPath pdfPath = ParsePath(path.Data);
        bool hasFill = true;

        if (pdfPath == null && path.PathData != null)
        {
            pdfPath = ConvertPathGeometry(path.PathData.PathGeometry);
            hasFill = HasFilledFigure(path.PathData.PathGeometry);
        }

        // Each dash length is parsed and converted from device-independent units to points. The
        // pattern then follows the pen's thickness units.
        if (path.StrokeDashArray != null)
        {
            DashArrayParser dashParser = new DashArrayParser(path.StrokeDashArray);
            string[] dashValues;
            dashParser.Parse(out dashValues);
            dashPattern = new float[dashValues.Length];
            for (int index = 0; index < dashValues.Length; index++)
            {
                dashPattern[index] = DipToPoints(ParseFloat(dashValues[index]));
            }
        }

        if (path.Stroke != null)
        {
            // A stroke containing the marker is a resource reference. The resolved Brush is stored
            // in PathStroke and handled by the typed-brush block below, not here.
            if (path.Stroke.Contains(PdfNamedAction.b("", stringKey)))
            {
                path.PathStroke = FindResource(path.Stroke) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.StrokeThickness != 0d)
            {
                Color strokeColor = ParseColor(path.Stroke);
                // Only partly transparent alpha values change canvas transparency. For example,
                // A=128 gives 128/255 ≈ 0.502, while 0 and 255 leave it untouched.
                if (strokeColor.A > 0 && strokeColor.A < 255)
                {
                    GetCanvas().SetTransparency(strokeColor.A / 255f);
                }
                pen = new PdfPen(new PdfRGBColor(strokeColor), DipToPoints(path.StrokeThickness));
                if (path.StrokeLineJoin == LineJoin.Bevel)
                {
                    pen.LineJoin = PdfLineJoin.Bevel;
                }
                else if (path.StrokeLineJoin == LineJoin.Miter)
                {
                    pen.LineJoin = PdfLineJoin.Miter;
                }
                else
                {
                    pen.LineJoin = PdfLineJoin.Round;
                }
                if (dashPattern != null)
                {
                    pen.DashStyle = PdfDashStyle.Dash;
                    pen.DashPattern = dashPattern;
                }
            }
        }

        // Each brush type below replaces any pen built above. Only the linear gradient branch
        // converts the thickness with DipToPoints.
        if (path.PathStroke != null)
        {
            if (path.PathStroke.Item is LinearGradientBrush)
            {
                LinearGradientBrush strokeGradient = path.PathStroke.Item as LinearGradientBrush;
                PdfBrush strokeBrush = CreateLinearGradientBrush(strokeGradient);
                pen = new PdfPen(strokeBrush, DipToPoints((float)path.StrokeThickness));
            }
            else if (path.PathStroke.Item is ImageBrush)
            {
                ImageBrush strokeImage = path.PathStroke.Item as ImageBrush;
                // The brush transform is set on the canvas before the tiling brush is created, so
                // it stays in effect until the final Restore.
                if (!string.IsNullOrEmpty(strokeImage.Transform))
                {
                    SetRenderTransform(strokeImage.Transform);
                }
                // If loading the image or building the tiling brush throws, the exception is
                // discarded. The pen keeps whatever value it had and rendering goes on.
                try
                {
                    image = LoadImage(strokeImage.ImageSource);
                    if (pdfPath != null)
                    {
                        size = new SizeF(pdfPath.Points[1].X - pdfPath.Points[0].X, pdfPath.Points[2].Y - pdfPath.Points[0].Y);
                    }
                    PdfTilingBrush imageTiling = CreateImageTilingBrush(path, strokeImage, image);
                    pen = new PdfPen(imageTiling, (float)path.StrokeThickness);
                    image = null;
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathStroke.Item is SolidColorBrush)
            {
                PdfBrush solidStroke = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml((path.PathStroke.Item as SolidColorBrush).Color)));
                pen = new PdfPen(solidStroke, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is RadialGradientBrush)
            {
                RadialGradientBrush strokeRadial = path.PathStroke.Item as RadialGradientBrush;
                PdfBrush radialBrush = ConvertRadialGradient(strokeRadial);
                pen = new PdfPen(radialBrush, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is VisualBrush)
            {
                VisualBrush strokeVisual = path.PathStroke.Item as VisualBrush;
                // Only a Glyphs visual becomes a tiling-brush pen. Any other visual is drawn
                // directly, and the pen is left as it was.
                if (strokeVisual.VisualBrushVisual.Item is Glyphs)
                {
                    PdfTilingBrush visualTiling = CreateVisualTilingBrush(path, strokeVisual);
                    pen = new PdfPen(visualTiling, (float)path.StrokeThickness);
                }
                else
                {
                    DrawVisualBrush(strokeVisual);
                }
            }
        }

        // Filling is skipped entirely when the geometry reports no filled figure, even if Fill is
        // set.
        if (path.Fill != null && hasFill)
        {
            if (path.Fill.Contains(PdfNamedAction.b("", stringKey)))
            {
                path.PathFill = FindResource(path.Fill) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.Fill.Contains(PdfNamedAction.b("", stringKey)))
            {
                // CreateIccBrush reports the colour's opacity through the ref argument. Canvas
                // transparency is changed only when that opacity is below 1.
                double iccOpacity = 1d;
                brush = CreateIccBrush(path.Fill, ref iccOpacity);
                if (iccOpacity < 1d)
                {
                    GetCanvas().SetTransparency((float)iccOpacity);
                }
            }
            else
            {
                Color fillColor = ParseColor(path.Fill);
                if (path.Fill.Contains(PdfNamedAction.b("", stringKey)))
                {
                    double alpha = fillColor.A < 255 ? fillColor.A / 256d : 1d;
                    if (alpha < 1d)
                    {
                        GetCanvas().SetTransparency((float)alpha);
                    }
                }
                // A fully transparent colour (A=0) produces no brush, so the path may still be
                // stroked but is not filled.
                if (fillColor.A != 0)
                {
                    if (fillColor.A != 255)
                    {
                        GetCanvas().SetTransparency(fillColor.A / 255f);
                    }
                    brush = new PdfSolidBrush(new PdfRGBColor(fillColor));
                }
            }
        }

        if (path.PathFill != null && hasFill)
        {
            if (path.PathFill.Item is ImageBrush)
            {
                ImageBrush fillImage = path.PathFill.Item as ImageBrush;
                // The image brush transform is applied only for an inline Fill string without the
                // marker. Resource-based fills skip it.
                if (!string.IsNullOrEmpty(fillImage.Transform) && !string.IsNullOrEmpty(path.Fill) && !path.Fill.Contains(PdfNamedAction.b("", stringKey)))
                {
                    SetRenderTransform(fillImage.Transform);
                }
                string imageSource = fillImage.ImageSource;
                // As long as the source starts with the marker, three characters are removed from
                // its front before the image is loaded.
                while (imageSource.StartsWith(PdfNamedAction.b("", stringKey)))
                {
                    imageSource = imageSource.Substring(3);
                }
                image = LoadImage(imageSource);
                brush = CreateImageTilingBrush(path, fillImage, image);
                image = null;
            }
            else if (path.PathFill.Item is SolidColorBrush)
            {
                SolidColorBrush solidFill = path.PathFill.Item as SolidColorBrush;
                Color solidColor = ParseColor(solidFill.Color);
                if (solidColor.A < 255)
                {
                    GetCanvas().SetTransparency(solidColor.A / 255f);
                }
                brush = new PdfSolidBrush(new PdfRGBColor(solidColor));
                // The fill opacity is kept separately from canvas transparency and is combined
                // with the element opacity at draw time.
                fillOpacity = solidFill.Opacity;
            }
            else if (path.PathFill.Item is LinearGradientBrush)
            {
                LinearGradientBrush fillGradient = path.PathFill.Item as LinearGradientBrush;
                brush = CreateLinearGradientBrush(fillGradient);
            }
            else if (path.PathFill.Item is RadialGradientBrush)
            {
                RadialGradientBrush fillRadial = path.PathFill.Item as RadialGradientBrush;
                brush = ConvertRadialGradient(fillRadial);
            }
            else if (path.PathFill.Item is VisualBrush)
            {
                VisualBrush fillVisual = path.PathFill.Item as VisualBrush;
                // visualBrushDepth is raised only for the duration of CreateVisualTilingBrush when
                // the fill is a resource reference. The current matrix is applied to the tiling
                // brush only at depth 0.
                bool isResource = !string.IsNullOrEmpty(path.Fill) && path.Fill.Contains(PdfNamedAction.b("", stringKey));
                if (isResource)
                {
                    visualBrushDepth++;
                }
                PdfTilingBrush visualTiling = CreateVisualTilingBrush(path, fillVisual);
                if (isResource)
                {
                    visualBrushDepth--;
                }
                if (visualBrushDepth == 0 && currentMatrix != null && visualTiling != null)
                {
                    visualTiling.ApplyMatrix(currentMatrix.GetMatrix());
                }
                // A null tiling brush means the visual could not be tiled. It is drawn directly,
                // and brush keeps its earlier value.
                if (visualTiling == null)
                {
                    DrawVisualBrush(path.PathFill.Item as VisualBrush);
                }
                else
                {
                    brush = visualTiling;
                }
            }
        }

        if (opacity < 1d)
        {
            GetCanvas().SetTransparency((float)opacity);
        }

        // The clip is parsed with ParsePath and set inside the saved state, so it ends at the
        // Restore.
        if (path.Clip != null)
        {
            PdfPath clipPath = ParsePath(path.Clip);
            GetCanvas().SetClip(clipPath);
        }

        if (pen != null)
        {
            // The final line join comes from mapping the LineJoin name onto PdfLineJoin.
            // Enum.Parse throws if PdfLineJoin has no member of that name.
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), path.StrokeLineJoin));
        }

        // Triangle caps are not mapped, so the pen keeps its default cap in that case.
        if (pen != null && path.StrokeStartLineCap != LineCap.Triangle)
        {
            pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), path.StrokeStartLineCap));
        }

        // Link bounds use only the diagonal scale elements of the current matrix, with no
        // translation. Points 0 and 2 are taken as opposite corners. For example, points (10,20)
        // and (110,70) with scale 2 and 2 give origin (20,40) and size (200,100).
        if (path.FixedPageNavigateUri != null)
        {
            if (currentMatrix == null)
            {
                currentMatrix = new TransformMatrix2();
            }
            float scaleX = currentMatrix.GetMatrix().Elements[0];
            float scaleY = currentMatrix.GetMatrix().Elements[3];
            PointF start = pdfPath.Points[0];
            PointF end = pdfPath.Points[2];
            size = new SizeF((end.X - start.X) * scaleX, (end.Y - start.Y) * scaleY);
            RectangleF bounds = new RectangleF(new PointF(start.X * scaleX, start.Y * scaleY), size);

            // Without the marker, the whole URI becomes an external link. With it, the text after
            // the marker is used as a named destination for a go-to action.
            int separatorIndex = path.FixedPageNavigateUri.IndexOf(PdfNamedAction.b("", stringKey));
            if (separatorIndex < 0)
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(bounds);
                uriAnnotation.Uri = path.FixedPageNavigateUri;
                uriAnnotation.Color = new PdfRGBColor(Color.Transparent);
                // Annotations go into the collection that matches the page type. Any other page
                // type would fail the cast in the else branch.
                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(uriAnnotation);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(uriAnnotation);
                }
            }
            else
            {
                string destinationName = path.FixedPageNavigateUri.Substring(separatorIndex + 1);
                PdfGotoNameAction gotoAction = new PdfGotoNameAction(destinationName);
                PdfActionAnnotation actionAnnotation = new PdfActionAnnotation(bounds, gotoAction);
                actionAnnotation.Color = new PdfRGBColor(Color.Transparent);
                actionAnnotation.Flags = PdfAnnotationFlags.Default;
                actionAnnotation.Border.Width = 0f;
                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(actionAnnotation);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(actionAnnotation);
                }
            }
        }
        else if (pdfPath != null && (pen != null || pdfPath.PointCount > 2))
        {
            // Fill and element opacity are multiplied. For example, 0.5 and 0.8 give a canvas
            // transparency of 0.4.
            if (fillOpacity < 1d || opacity < 1d)
            {
                GetCanvas().SetTransparency((float)(fillOpacity * opacity));
            }
            GetCanvas().DrawPath(pen, brush, pdfPath);
        }

        // A named path registers a catalog destination at its first point, so go-to actions can
        // target the path by name.
        if (!string.IsNullOrEmpty(path.Name) && pdfPath != null && pdfPath.PointCount > 0)
        {
            PointF location = new PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y);
            // Under PDF/A-1b each coordinate is clamped to the range −32766 to 32766 before the
            // destination is created.
            if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                if (location.X > 32766f)
                {
                    location.X = 32766f;
                }
                else if (location.X < -32766f)
                {
                    location.X = -32766f;
                }
                if (location.Y > 32766f)
                {
                    location.Y = 32766f;
                }
                else if (location.Y < -32766f)
                {
                    location.Y = -32766f;
                }
            }
            PdfDestination destination = new PdfDestination(page, location);
            PdfDictionary destinations = page.Document.Catalog.GetDestinations();
            destinations.SetProperty(new PdfName(path.Name), new PdfReference(destination));
        }

        // Restoring here undoes every transform, transparency and clip set since the Save at the
        // top.
        GetCanvas().Restore(state);

        // Only gradient brushes are disposed, and only after the state has been restored.
        if (brush is PdfGradientBrush)
        {
            (brush as PdfGradientBrush).Dispose();
        }
    }
}
