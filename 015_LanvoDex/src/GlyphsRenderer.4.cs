/*
 * Draws one XPS Path element onto the current PDF page canvas inside a saved graphics state that
 * is restored at the end. It applies the element's render transform, combined with any geometry
 * transform. It then builds a PdfPath from the Data string, or from the PathGeometry if that
 * fails, and derives a pen from the stroke and a brush from the fill. Each is either a direct
 * color or a resolved brush resource of solid, gradient, image or visual kind. After opacity and
 * clip are set, a path with FixedPageNavigateUri becomes a link or go-to annotation instead of
 * being drawn; otherwise the path is drawn. A named path also registers a catalog destination, and
 * a gradient fill brush is disposed after the state is restored.
 */
using System;
using System.Linq;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using S = LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer
{
    public void RenderPath(Path element)
    {
        float[] dashArray = null;
        S.PdfPen pen = null;
        S.PdfBrush brush = null;
        S.PdfImage img = null;
        SizeF size = SizeF.Empty;
        // trans is the element-wide opacity; it is set on the canvas before drawing and later
        // multiplied with the fill opacity.
        double trans = 1.0;
        trans = element.Opacity;
        // Only a SolidColorBrush fill resource changes this value, through its own Opacity.
        double opacity = 1.0;
        S.PdfPath path = null;
        // closed gates the fill. Data strings always count as closed, while geometries are closed
        // only when HasFilledFigure reports a filled figure.
        bool closed = false;

        // Saving before any SetTransform, SetTransparency or SetClip call lets the Restore at the
        // end undo all of them, so nothing leaks into the next element.
        S.PdfGraphicsState graphicsState = GetPageCanvas().Save();

        if (element.RenderTransform != null)
        {
            string matrix = element.RenderTransform;
            // A transform containing the PdfNamedAction.b marker is a resource reference; it is
            // replaced by the Matrix string of the resolved MatrixTransform.
            if (matrix.Contains(PdfNamedAction.b("", 14)))
            {
                MatrixTransform matrixTransform = ResolveResource(matrix) as MatrixTransform;
                matrix = matrixTransform.Matrix;
            }

            if (element.PathData != null && element.PathData.PathGeometry != null && element.PathData.PathGeometry.Transform != null)
            {
                // The geometry's own transform is folded into the outer one, passing the inner
                // matrix first and the outer second to MultiplyMatrices.
                System.Windows.Media.Matrix outerMatrix = ToMatrix(matrix);
                System.Windows.Media.Matrix innerMatrix = ToMatrix(element.PathData.PathGeometry.Transform);
                System.Windows.Media.Matrix combined = ImageUtils.MultiplyMatrices(innerMatrix, outerMatrix);
                // The combined matrix is written back as one string of M11, M12, M21, M22, OffsetX
                // and OffsetY joined by the marker, so SetTransform takes a single combined
                // transform.
                matrix = string.Concat(new object[]
                {
                    combined.M11, PdfNamedAction.b("", 14),
                    combined.M12, PdfNamedAction.b("", 14),
                    combined.M21, PdfNamedAction.b("", 14),
                    combined.M22, PdfNamedAction.b("", 14),
                    combined.OffsetX, PdfNamedAction.b("", 14),
                    combined.OffsetY
                });
            }

            SetTransform(matrix);
        }

        // The Data string takes precedence; PathGeometry is used only when BuildPath returns null.
        path = BuildPath(element.Data);
        closed = true;
        if (path == null && element.PathData != null)
        {
            path = ConvertPathGeometry(element.PathData.PathGeometry);
            closed = HasFilledFigure(element.PathData.PathGeometry);
        }

        if (element.StrokeDashArray != null)
        {
            string[] stringArray;

            DashArrayConverter st = new DashArrayConverter(element.StrokeDashArray);
            st.Split(out stringArray);
            dashArray = new float[stringArray.Length];

            for (int i = 0; i < stringArray.Length; i++)
            {
                // Each dash entry is parsed and converted with ToPoints, so the pattern is in the
                // same units as the pen width.
                dashArray[i] = ToPoints((double)ParseFloat(stringArray[i]));
            }
        }

        if (element.Stroke != null)
        {
            if (element.Stroke.Contains(PdfNamedAction.b("", 14)))
            {
                // A stroke resource reference is only stored in PathStroke here; the brush
                // branches below build the pen from it.
                element.PathStroke = ResolveResource(element.Stroke) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (element.StrokeThickness != 0)
            {
                Color strokeColor = ParseColor(element.Stroke);

                pen = new S.PdfPen(new S.PdfRGBColor(strokeColor), ToPoints(element.StrokeThickness));

                // Bevel and Miter map directly and every other join becomes Round; this value is
                // replaced again by the name-based mapping before drawing.
                pen.LineJoin = (element.StrokeLineJoin == LineJoin.Bevel) ? PdfLineJoin.Bevel : ((element.StrokeLineJoin == LineJoin.Miter) ? PdfLineJoin.Miter : PdfLineJoin.Round);

                if (dashArray != null)
                {
                    pen.DashStyle = PdfDashStyle.Dash;
                    pen.DashPattern = dashArray;
                }
            }
        }

        // PathStroke is either already set on the element or filled in just above from a resource
        // reference.
        if (element.PathStroke != null)
        {
            if (element.PathStroke.Item is LinearGradientBrush)
            {
                LinearGradientBrush linearBrushStroke = element.PathStroke.Item as LinearGradientBrush;
                PdfBrush myBrush = CreateLinearGradient(linearBrushStroke);
                // Only this branch converts the thickness with ToPoints; the other brush branches
                // pass StrokeThickness as it is.
                pen = new S.PdfPen(myBrush, ToPoints((float)element.StrokeThickness));
            }
            else if (element.PathStroke.Item is ImageBrush)
            {
                ImageBrush imageBrushStroke = element.PathStroke.Item as ImageBrush;
                if (string.IsNullOrEmpty(imageBrushStroke.Transform) == false)
                {
                    // This transform stays on the canvas until the final Restore, so it also
                    // applies to the path drawing itself.
                    SetTransform(imageBrushStroke.Transform);
                }

                // Any exception while loading the image or building the tile is swallowed, and pen
                // keeps whatever value it had.
                try
                {
                    img = LoadImage(imageBrushStroke.ImageSource);
                    size = new SizeF(ToPoints((double)img.Width), ToPoints((double)img.Height));
                    if (path != null)
                    {
                        size = new SizeF(path.Points[1].X - path.Points[0].X, path.Points[2].Y - path.Points[0].Y);
                    }

                    PdfTilingBrush stroke = CreateImageTile(element, imageBrushStroke, img);
                    pen = new S.PdfPen(stroke, (float)element.StrokeThickness);
                    img = null;
                }
                catch (Exception)
                {
                }
            }
            else if (element.PathStroke.Item is SolidColorBrush)
            {
                PdfBrush myStrokeBrush = new S.PdfSolidBrush(new S.PdfRGBColor(ColorTranslator.FromHtml((element.PathStroke.Item as SolidColorBrush).Color)));
                pen = new S.PdfPen(myStrokeBrush, (float)element.StrokeThickness);
            }
            else if (element.PathStroke.Item is RadialGradientBrush)
            {
                RadialGradientBrush radialBrushStroke = element.PathStroke.Item as RadialGradientBrush;
                PdfBrush myBrush = CreateRadialGradient(radialBrushStroke);
                pen = new S.PdfPen(myBrush, (float)element.StrokeThickness);
            }
            else if (element.PathStroke.Item is VisualBrush)
            {
                VisualBrush visualBrush = element.PathStroke.Item as VisualBrush;

                // Only a Glyphs visual becomes a tiling pen; other visuals are rendered directly,
                // and pen is left unchanged.
                if (visualBrush.VisualBrushVisual.Item is Glyphs)
                {
                    PdfTilingBrush myVisualBrush = CreateVisualTile(element, visualBrush);
                    pen = new S.PdfPen(myVisualBrush, (float)element.StrokeThickness);
                }
                else
                {
                    RenderVisualBrush(visualBrush);
                }
            }
        }

        // Fill is applied only to closed paths; an open geometry stays unfilled even when Fill is
        // set.
        if (element.Fill != null && closed)
        {
            if (element.Fill.Contains(PdfNamedAction.b("", 14)))
            {
                // A fill resource reference is stored in PathFill and handled by the brush
                // branches below.
                element.PathFill = ResolveResource(element.Fill) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (element.Fill.Contains(PdfNamedAction.b("", 14)))
            {
                double fillOpacity = 1.0;
                brush = CreateColorBrush(element.Fill, ref fillOpacity);
                if (fillOpacity < 1.0)
                {
                    GetPageCanvas().SetTransparency((float)fillOpacity);
                }
            }
            else
            {
                Color color = ParseColor(element.Fill);

                if (element.Fill.Contains(PdfNamedAction.b("", 14)))
                {
                    double alpha = color.A < 255 ? color.A / 256d : 1d;
                    if (alpha < 1.0)
                    {
                        GetPageCanvas().SetTransparency((float)alpha);
                    }
                }

                // A fully transparent color creates no brush. For example, A = 128 sets the canvas
                // transparency to 128 / 255, about 0.502, before a solid brush is created.
                if (color.A != 0)
                {
                    if (color.A != 255)
                    {
                        GetPageCanvas().SetTransparency(color.A / 255f);
                    }
                    brush = new S.PdfSolidBrush(new S.PdfRGBColor(color));
                }
            }
        }

        if (element.PathFill != null && closed)
        {
            if (element.PathFill.Item is ImageBrush)
            {
                ImageBrush imageBrush = element.PathFill.Item as ImageBrush;

                // The brush transform is applied only when Fill is a non-empty string without the
                // marker, so resource-referenced image fills skip it.
                if (string.IsNullOrEmpty(imageBrush.Transform) == false
                    && string.IsNullOrEmpty(element.Fill) == false
                    && element.Fill.Contains(PdfNamedAction.b("", 14)) == false)
                {
                    SetTransform(imageBrush.Transform);
                }

                string resource = imageBrush.ImageSource;
                // Each leading marker is removed by dropping three characters at a time until none
                // remains.
                while (resource.StartsWith(PdfNamedAction.b("", 14)))
                {
                    resource = resource.Substring(3);
                }

                img = LoadImage(resource);
                brush = CreateImageTile(element, imageBrush, img);
                img = null;
            }
            else if (element.PathFill.Item is SolidColorBrush)
            {
                SolidColorBrush brushPath = element.PathFill.Item as SolidColorBrush;
                Color fillColor = ParseColor(brushPath.Color);
                if (fillColor.A < 255)
                {
                    GetPageCanvas().SetTransparency(fillColor.A / 255f);
                }
                brush = new S.PdfSolidBrush(new S.PdfRGBColor(fillColor));
                // This opacity is multiplied with trans when the path is drawn.
                opacity = brushPath.Opacity;
            }
            else if (element.PathFill.Item is LinearGradientBrush)
            {
                LinearGradientBrush linearBrush = element.PathFill.Item as LinearGradientBrush;
                brush = CreateLinearGradient(linearBrush);
            }
            else if (element.PathFill.Item is RadialGradientBrush)
            {
                RadialGradientBrush radialBrush = element.PathFill.Item as RadialGradientBrush;
                brush = CreateRadialGradient(radialBrush);
            }
            else if (element.PathFill.Item is VisualBrush)
            {
                VisualBrush visualBrush = element.PathFill.Item as VisualBrush;
                // For a resource-referenced fill, counter is raised around CreateVisualTile. The
                // LastTransform matrix is then applied only when counter is back at zero, which is
                // the outermost level.
                bool nested = string.IsNullOrEmpty(element.Fill) == false && element.Fill.Contains(PdfNamedAction.b("", 14));

                if (nested)
                {
                    counter++;
                }

                PdfTilingBrush tileBrush = CreateVisualTile(element, visualBrush);

                if (nested)
                {
                    counter--;
                }

                if (counter == 0 && LastTransform != null && tileBrush != null)
                {
                    tileBrush.ApplyMatrix(LastTransform.GetMatrix());
                }

                if (tileBrush != null)
                {
                    brush = tileBrush;
                }
                else
                {
                    // Without a tile, the visual is drawn directly and brush keeps its previous
                    // value.
                    RenderVisualBrush(visualBrush);
                }
            }
        }

        if (trans < 1.0)
        {
            GetPageCanvas().SetTransparency((float)trans);
        }

        if (element.Clip != null)
        {
            // The clip string is parsed by the same BuildPath used for Data.
            S.PdfPath clipPath = BuildPath(element.Clip);
            GetPageCanvas().SetClip(clipPath);
        }

        if (pen != null)
        {
            // The join is remapped by enum member name; Enum.Parse throws ArgumentException if
            // PdfLineJoin has no member of that name.
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), element.StrokeLineJoin));
        }

        // Triangle caps are not mapped and leave the pen's existing cap; only the start cap is
        // used.
        if (pen != null && element.StrokeStartLineCap != LineCap.Triangle)
        {
            pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), element.StrokeStartLineCap));
        }

        // A path with a navigate URI produces only an annotation; the drawing branch below is
        // skipped.
        if (element.FixedPageNavigateUri != null)
        {
            if (LastTransform == null)
            {
                // LastTransform is created on demand so its matrix can scale the annotation
                // bounds.
                LastTransform = new PatternResource();
            }

            // Without the marker, the URI is an external link; otherwise the text after the marker
            // names a destination.
            int index = element.FixedPageNavigateUri.IndexOf(PdfNamedAction.b("", 14));

            // Bounds run from point 0 to point 2, scaled by matrix elements 0 and 3 with no
            // translation. For example, points (10,20) and (110,70) with scales 2 and 1 give
            // origin (20,20) and size (200,50).
            size = new SizeF(
                (path.Points[2].X - path.Points[0].X) * LastTransform.GetMatrix().Elements[0],
                (path.Points[2].Y - path.Points[0].Y) * LastTransform.GetMatrix().Elements[3]);
            RectangleF bounds = new RectangleF(
                new PointF(path.Points[0].X * LastTransform.GetMatrix().Elements[0], path.Points[0].Y * LastTransform.GetMatrix().Elements[3]),
                size);

            if (index < 0)
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(bounds);
                uriAnnotation.Uri = element.FixedPageNavigateUri;
                // A transparent color keeps the annotation from showing over the page content.
                uriAnnotation.Color = new S.PdfRGBColor(Color.Transparent);

                // Annotations go to the collection that matches the page type.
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
                string targetName = element.FixedPageNavigateUri.Substring(index + 1);
                PdfGotoNameAction action = new PdfGotoNameAction(targetName);
                PdfActionAnnotation actionAnnotation = new PdfActionAnnotation(bounds, action);
                actionAnnotation.Color = new S.PdfRGBColor(Color.Transparent);
                actionAnnotation.Flags = PdfAnnotationFlags.Default;
                // A zero border width stops a border from being drawn around the link area.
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
        else if (path != null && (pen != null || path.PointCount > 2))
        {
            // The combined opacity replaces earlier transparency settings; for example, 0.5 fill
            // opacity × 0.8 element opacity gives 0.4.
            if (opacity < 1.0 || trans < 1.0)
            {
                GetPageCanvas().SetTransparency((float)(opacity * trans));
            }

            GetPageCanvas().DrawPath(pen, brush, path);
        }

        // A named path becomes a destination at its first point.
        if (element.Name != null && element.Name != "" && path != null && path.PointCount > 0)
        {
            PointF location = new PointF(path.Points[0].X, path.Points[0].Y);

            // Under PDF/A-1b, coordinates are clamped to ±32766; for example, X = 40000 becomes
            // 32766.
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

            LanvoDex.General.PdfDestination destination = new LanvoDex.General.PdfDestination(page, location);
            PdfDictionary lNames = page.Document.Catalog.GetDestinations();
            // The destination is stored in the catalog's destinations dictionary, keyed by the
            // element name.
            lNames[new PdfName(element.Name)] = new IndirectObjectHolder(destination);
        }

        // Restoring undoes the transforms, transparency and clip set for this element.
        GetPageCanvas().Restore(graphicsState);

        // Only gradient brushes are disposed, and only after drawing and restoring are done.
        PdfGradientBrush gradientBrush = brush as PdfGradientBrush;
        if (gradientBrush != null)
        {
            gradientBrush.Dispose();
        }
    }
}
