/*
 * Turns one fixed-layout path element into drawing on the current PDF canvas, or into a link
 * annotation when it carries a navigation URI. RenderPath saves the canvas state and applies the
 * render transform, merged with any geometry transform. It then builds the outline from the Data
 * string or from the PathGeometry and derives a pen and a fill brush from inline attributes or
 * brush objects. Opacity and clip come next, followed by either the annotation or the drawing.
 * Named paths also register a catalog destination, and the saved state is restored at the end. The
 * method reads and changes the shared pageCounter, conversionScope and page fields.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.General;
using PdfUriAnnotation = LanvoDex.Annotations.PdfUriAnnotation;
using PdfActionAnnotation = LanvoDex.Annotations.PdfActionAnnotation;

internal partial class GlyphRunRenderer : IDisposable
{
    public void RenderPath(Path path)
    {
        string renderTransform = null;
        LanvoDex.Graphics.PdfPath parsedFormattedData = null;
        bool fill = false;
        string[] strings;
        int i;
        float[] pattern = null;
        PdfPen pen = null;
        PdfBrush brush = null;
        PdfImage image = null;
        SizeF imgSize = SizeF.Empty;
        // Element-wide opacity. It is applied after the brushes and multiplied with the solid fill
        // brush opacity before drawing.
        double defaultOpacity = path.Opacity;
        // Only a solid fill brush changes this from 1.0.
        double opacity = 1.0;
        // Every transform, transparency and clip set below lives in this saved state and is undone
        // by the Restore at the end.
        var state = CurrentCanvas().Save();
        if (path.RenderTransform != null)
        {
            renderTransform = path.RenderTransform;
            // A render transform containing the PdfNamedAction.b("", 10) marker is treated as a
            // resource reference and replaced by the resolved MatrixTransform's matrix string.
            if (renderTransform.Contains(PdfNamedAction.b("", 10)))
            {
                var matrixTransform = ResolveResourceReference(renderTransform) as MatrixTransform;
                renderTransform = matrixTransform.Matrix;
            }
            // A geometry transform is merged here only when a render transform is present. The
            // geometry matrix is multiplied first, and the six elements are joined with the marker
            // string so SetRenderTransform receives a single matrix.
            if (path.PathData != null && path.PathData.PathGeometry != null && path.PathData.PathGeometry.Transform != null)
            {
                System.Drawing.Drawing2D.Matrix matrix = ParseMatrix(renderTransform);
                System.Drawing.Drawing2D.Matrix geometryMatrix = ParseMatrix(path.PathData.PathGeometry.Transform);
                float[] elements = TransformHelper.Multiply(geometryMatrix, matrix).Elements;
                renderTransform = string.Concat(new object[] { elements[0], PdfNamedAction.b("", 10), elements[1], PdfNamedAction.b("", 10), elements[2], PdfNamedAction.b("", 10), elements[3], PdfNamedAction.b("", 10), elements[4], PdfNamedAction.b("", 10), elements[5] });
            }
            SetRenderTransform(renderTransform);
        }
        // The abbreviated Data form is tried first and always counts as fillable.
        parsedFormattedData = ParsePath(path.Data);
        fill = true;
        // Without Data, the outline comes from PathGeometry, and fill depends on whether any
        // figure is filled. The fill flag gates both fill branches below.
        if (parsedFormattedData == null && path.PathData != null)
        {
            parsedFormattedData = CreatePath(path.PathData.PathGeometry);
            fill = HasFilledFigure(path.PathData.PathGeometry);
        }
        if (path.StrokeDashArray != null)
        {
            // Each dash value is converted with ToPoints. The resulting pattern is only attached
            // to the plain-color pen.
            DashArrayParser parser = new DashArrayParser(path.StrokeDashArray);
            parser.GetValues(out strings);
            pattern = new float[strings.Length];
            for (i = 0; i < strings.Length; i++)
            {
                pattern[i] = ToPoints(ParseFloat(strings[i]));
            }
        }
        if (path.Stroke != null)
        {
            if (path.Stroke.Contains(PdfNamedAction.b("", 10)))
            {
                // A resource reference is stored on PathStroke so the brush dispatch below builds
                // the pen.
                path.PathStroke = ResolveResourceReference(path.Stroke) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.StrokeThickness != 0.0)
            {
                // An inline color with zero thickness yields no pen. Partial alpha sets canvas
                // transparency to A/255, so A = 128 gives about 0.502 for everything drawn until
                // Restore.
                var color = ParseColor(path.Stroke);
                if (color.A > 0 && color.A < 255)
                {
                    CurrentCanvas().SetTransparency(color.A / 255f);
                }
                pen = new PdfPen(new LanvoDex.Graphics.PdfRGBColor(color), ToPoints(path.StrokeThickness));
                if (pattern != null)
                {
                    pen.DashStyle = PdfDashStyle.Dash;
                    pen.DashPattern = pattern;
                }
            }
        }
        // Each recognised stroke brush kind replaces any pen built from the inline color.
        if (path.PathStroke != null)
        {
            if (path.PathStroke.Item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush)
            {
                LinearGradientBrush lg = path.PathStroke.Item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;
                PdfBrush p = CreateLinearBrush(lg);
                pen = new PdfPen(p, ToPoints((float)path.StrokeThickness));
            }
            else if (path.PathStroke.Item is ImageBrush)
            {
                ImageBrush ib = path.PathStroke.Item as ImageBrush;
                if (string.IsNullOrEmpty(ib.Transform) == false)
                {
                    // The image brush transform is applied to the canvas before the image is
                    // loaded.
                    SetRenderTransform(ib.Transform);
                }
                // Any exception while loading or tiling is swallowed, and pen keeps whatever value
                // it already had.
                try
                {
                    image = LoadImage(ib.ImageSource);
                    if (image != null)
                    {
                        if (parsedFormattedData != null)
                        {
                            imgSize = new SizeF(parsedFormattedData.Points[1].X - parsedFormattedData.Points[0].X, parsedFormattedData.Points[2].Y - parsedFormattedData.Points[0].Y);
                        }
                        PdfTilingBrush tilBrush = CreateImageTilingBrush(path, ib, image);
                        pen = new PdfPen(tilBrush, Convert.ToSingle(path.StrokeThickness));
                        image = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathStroke.Item is SolidColorBrush)
            {
                SolidColorBrush scb = path.PathStroke.Item as SolidColorBrush;
                PdfBrush solidBrush = new PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(System.Drawing.ColorTranslator.FromHtml(scb.Color)));
                pen = new PdfPen(solidBrush, Convert.ToSingle(path.StrokeThickness));
            }
            else if (path.PathStroke.Item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush)
            {
                RadialGradientBrush rgb = path.PathStroke.Item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush;
                PdfBrush pr = CreateRadialBrush(rgb);
                pen = new PdfPen(pr, Convert.ToSingle(path.StrokeThickness));
            }
            else if (path.PathStroke.Item is VisualBrush)
            {
                VisualBrush vsb = path.PathStroke.Item as VisualBrush;
                // Only a Glyphs visual becomes a tiling pen. Other visuals are rendered directly,
                // and pen is left unchanged.
                if (vsb.VisualBrushVisual.Item is Glyphs)
                {
                    PdfTilingBrush visualbrush = CreateVisualTilingBrush(path, vsb);
                    pen = new PdfPen(visualbrush, Convert.ToSingle(path.StrokeThickness));
                }
                else
                {
                    RenderVisualBrush(vsb);
                }
            }
        }
        if (path.Fill != null && fill)
        {
            // A resource reference is moved to PathFill so the brush dispatch below handles it.
            if (path.Fill.Contains(PdfNamedAction.b("", 10)))
            {
                path.PathFill = ResolveResourceReference(path.Fill) as LanvoDex.Exporting.XPS.Schema.Brush;
            }
            else if (path.Fill.Contains(PdfNamedAction.b("", 10)))
            {
                double iccOpacity = 1.0;
                brush = CreateIccBrush(path.Fill, ref iccOpacity);
                if (iccOpacity < 1.0)
                {
                    CurrentCanvas().SetTransparency((float)iccOpacity);
                }
            }
            else
            {
                // For a fill string containing the marker, opacity is A/256. A non-opaque,
                // non-zero alpha then sets A/255; for example, A = 64 gives 0.25. Alpha 0 creates
                // no brush, so nothing is filled.
                var color = ParseColor(path.Fill);
                if (path.Fill.Contains(PdfNamedAction.b("", 10)))
                {
                    double colorOpacity = color.A < 255 ? color.A / 256d : 1.0;
                    if (colorOpacity < 1.0)
                    {
                        CurrentCanvas().SetTransparency((float)colorOpacity);
                    }
                }
                if (color.A != 0)
                {
                    if (color.A != 255)
                    {
                        CurrentCanvas().SetTransparency(color.A / 255f);
                    }
                    brush = new PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(color));
                }
            }
        }
        if (path.PathFill != null && fill)
        {
            if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.ImageBrush)
            {
                ImageBrush imgb = path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.ImageBrush;
                // The image brush transform is applied only when Fill is a non-empty inline value
                // without the marker.
                if (string.IsNullOrEmpty(imgb.Transform) == false && !string.IsNullOrEmpty(path.Fill) && !path.Fill.Contains(PdfNamedAction.b("", 10)))
                {
                    SetRenderTransform(imgb.Transform);
                }
                string img12 = imgb.ImageSource;
                // Leading three-character chunks are dropped for as long as the source still
                // starts with the marker, so repeated prefixes are all removed before loading.
                while (img12.StartsWith(PdfNamedAction.b("", 10)))
                {
                    img12 = img12.Substring(3);
                }
                image = LoadImage(img12);
                brush = CreateImageTilingBrush(path, imgb, image);
                image = null;
            }
            else if (path.PathFill.Item is SolidColorBrush)
            {
                var scb = path.PathFill.Item as SolidColorBrush;
                var solidColor = this.ParseColor(scb.Color);
                if (solidColor.A < 255)
                {
                    CurrentCanvas().SetTransparency(solidColor.A / 255f);
                }
                brush = new PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(solidColor));
                // The brush opacity is combined with defaultOpacity just before drawing.
                opacity = scb.Opacity;
            }
            else if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush)
            {
                var lg = path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;
                brush = CreateLinearBrush(lg);
            }
            else if (path.PathFill.Item is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush)
            {
                var rgb = path.PathFill.Item as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush;
                brush = CreateRadialBrush(rgb);
            }
            else if (path.PathFill.Item is VisualBrush)
            {
                var visualbrush = path.PathFill.Item as VisualBrush;
                // When the fill is a resource reference, pageCounter is raised for the duration of
                // tiling-brush creation and restored afterwards. The conversionScope matrix is
                // applied only when the counter is back at zero.
                bool isResource = !string.IsNullOrEmpty(path.Fill) && path.Fill.Contains(PdfNamedAction.b("", 10));
                if (isResource)
                {
                    pageCounter++;
                }
                var tilebrush = this.CreateVisualTilingBrush(path, visualbrush);
                if (isResource)
                {
                    pageCounter--;
                }
                if (pageCounter == 0 && conversionScope != null && tilebrush != null)
                {
                    tilebrush.SetTransform(conversionScope.GetMatrix());
                }
                if (tilebrush != null)
                {
                    brush = tilebrush;
                }
                else
                {
                    // If no tiling brush could be built, the visual is rendered directly and no
                    // fill brush is set.
                    RenderVisualBrush(visualbrush);
                }
            }
        }
        if (defaultOpacity < 1.0)
        {
            CurrentCanvas().SetTransparency((float)defaultOpacity);
        }
        if (path.Clip != null)
        {
            var clip = ParsePath(path.Clip);
            // The clip stays active until the state is restored at the end.
            CurrentCanvas().SetClip(clip);
        }
        if (pen != null)
        {
            // The XPS join and start cap are mapped by enum member name, so both enums must share
            // names or Enum.Parse throws. A Triangle start cap is skipped, leaving the pen's
            // existing cap.
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LanvoDex.Exporting.XPS.Schema.LineJoin), path.StrokeLineJoin));
            if (path.StrokeStartLineCap != LanvoDex.Exporting.XPS.Schema.LineCap.Triangle)
            {
                pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LanvoDex.Exporting.XPS.Schema.LineCap), path.StrokeStartLineCap));
            }
        }
        // A path with a navigation URI becomes an invisible link annotation instead of being
        // drawn. Its rectangle uses points 0 and 2 scaled by matrix elements 0 and 3 only. For
        // example, P0 = (10,20), P2 = (110,70) and scale 0.75 give location (7.5,15) and size
        // (75,37.5). This needs an outline with at least three points.
        if (path.FixedPageNavigateUri != null)
        {
            if (conversionScope == null)
            {
                // The scope is created on first use so the matrix scaling below always has a
                // matrix.
                conversionScope = new TransformMatrix();
            }
            // When the URI contains the marker, everything after the first character of its first
            // occurrence becomes the named destination for a go-to action.
            if (path.FixedPageNavigateUri.IndexOf(PdfNamedAction.b("", 10)) >= 0)
            {
                SizeF _size_action = new SizeF((parsedFormattedData.Points[2].X - parsedFormattedData.Points[0].X) * conversionScope.GetMatrix().Elements[0],
                                         (parsedFormattedData.Points[2].Y - parsedFormattedData.Points[0].Y) * conversionScope.GetMatrix().Elements[3]);
                var spl = path.FixedPageNavigateUri;
                spl = spl.Substring(spl.IndexOf(PdfNamedAction.b("", 10)) + 1);
                var _actionGTNM = new PdfGotoNameAction(spl);
                PdfActionAnnotation annotationAction = new PdfActionAnnotation(new RectangleF(new PointF(parsedFormattedData.Points[0].X * conversionScope.GetMatrix().Elements[0], parsedFormattedData.Points[0].Y * conversionScope.GetMatrix().Elements[3]), _size_action), _actionGTNM);
                // A transparent color, default flags and zero border width keep the link area
                // visually unmarked.
                annotationAction.Color = new PdfRGBColor(Color.Transparent);
                annotationAction.Flags = LanvoDex.Annotations.PdfAnnotationFlags.Default;
                annotationAction.Border.Width = 0;
                // The page is either a new page or a widget page, and each keeps annotations in a
                // different collection.
                if (page is PdfNewPage)
                    (page as PdfNewPage).Annotations.Add(annotationAction);
                else
                    (page as PdfPageWidget).AnnotationsWidget.Add(annotationAction);
            }
            else
            {
                SizeF size = new SizeF((parsedFormattedData.Points[2].X - parsedFormattedData.Points[0].X) * conversionScope.GetMatrix().Elements[0],
                                     (parsedFormattedData.Points[2].Y - parsedFormattedData.Points[0].Y) * conversionScope.GetMatrix().Elements[3]);
                PdfUriAnnotation annotation = new PdfUriAnnotation(new RectangleF(new PointF(parsedFormattedData.Points[0].X * conversionScope.GetMatrix().Elements[0], parsedFormattedData.Points[0].Y * conversionScope.GetMatrix().Elements[3]), size));
                annotation.Uri = path.FixedPageNavigateUri;
                annotation.Color = new PdfRGBColor(Color.Transparent);
                if (page is PdfNewPage)
                    (page as PdfNewPage).Annotations.Add(annotation);
                else
                    (page as PdfPageWidget).AnnotationsWidget.Add(annotation);
            }
        }
        else if (parsedFormattedData != null && (pen != null || parsedFormattedData.PointCount > 2))
        {
            if (opacity < 1.0 || defaultOpacity < 1.0)
            {
                // Combined opacity overrides any transparency set earlier; for example, 0.5 × 0.8
                // gives 0.4.
                CurrentCanvas().SetTransparency((float)(opacity * defaultOpacity));
            }
            CurrentCanvas().DrawPath(pen, brush, parsedFormattedData);
        }
        // A named path registers a destination at its first point under its name in the catalog.
        if (path.Name != null && path.Name != "" && parsedFormattedData != null && parsedFormattedData.PointCount > 0)
        {
            PointF location = new PointF(parsedFormattedData.Points[0].X, parsedFormattedData.Points[0].Y);
            if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                // Under PDF/A-1b, each coordinate is clamped to ±32766, so X = 40000 becomes
                // 32766.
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
            PdfDictionary destinations = page.Document.Catalog.GetDestinations();
            destinations.SetItem(new PdfName(path.Name), new IndirectReference(destination));
        }
        // Restoring here undoes the transform, transparency and clip applied for this path.
        CurrentCanvas().Restore(state);
        // Only gradient brushes are disposed after use; pens and other brushes are not.
        if (brush is PdfGradientBrush)
        {
            (brush as PdfGradientBrush).Dispose();
        }
    }
}
