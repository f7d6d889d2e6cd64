/*
 * Renders one XPS path element onto the current PDF page inside a saved graphics state that is
 * restored at the end. It first applies the element's render transform, then builds the PdfPath
 * from the Data string or, failing that, from the PathGeometry. Next it turns the stroke and fill
 * attributes, whether inline colors or brush resources, into a PdfPen and a PdfBrush, and applies
 * opacity and clipping. A path with a FixedPageNavigateUri becomes a link annotation instead of
 * being drawn. A named path also registers a named destination in the document catalog.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General;
using LanvoDex.Graphics;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;

internal partial class XpsPageRenderer : IDisposable
{
    /// <summary>
    /// Draws PdfPath.
    /// </summary>
    /// <param name="path">PathElement.</param>
    public void RenderPath(Path path)
    {
        float[] dashPattern = null;
        PdfPen pen = null;
        PdfBrush brush = null;
        PdfImage img = null;
        SizeF size = SizeF.Empty;
        double opacity = path.Opacity;
        double forFill_brush_opacity = 1;
        // Every transparency, clip and transform change made below is undone by the matching
        // Restore at the end of the method, so nothing leaks into the next element.
        PdfGraphicsState state = this.GetCanvas().Save();
        PdfPath p;
        bool hasFill;

        if (path.RenderTransform != null)
        {
            string str_transform = path.RenderTransform;
            // A transform string containing this marker is treated as a resource key, and is
            // replaced by the Matrix string of the MatrixTransform it resolves to.
            if (str_transform.Contains(PdfNamedAction.b("", 2)))
            {
                MatrixTransform tf = FindResourceByKey(str_transform) as MatrixTransform;
                str_transform = tf.Matrix;
            }

            // When the geometry carries its own transform, both matrices are parsed and given to
            // BitmapHelper.nqs. The six elements of the matrix it returns are joined with the
            // marker between them, so ApplyRenderTransform receives a single string built from
            // both.
            if ((path.PathData != null) && (path.PathData.PathGeometry != null) && (path.PathData.PathGeometry.Transform != null))
            {
                System.Drawing.Drawing2D.Matrix renderMatrix = ParseMatrix(str_transform);
                System.Drawing.Drawing2D.Matrix geometryMatrix = ParseMatrix(path.PathData.PathGeometry.Transform);
                float[] elements = BitmapHelper.nqs(geometryMatrix, renderMatrix).Elements;
                str_transform = string.Concat(new object[]
                {
                    elements[0], PdfNamedAction.b("", 2),
                    elements[1], PdfNamedAction.b("", 2),
                    elements[2], PdfNamedAction.b("", 2),
                    elements[3], PdfNamedAction.b("", 2),
                    elements[4], PdfNamedAction.b("", 2),
                    elements[5]
                });
            }

            ApplyRenderTransform(str_transform);
        }

        // The Data string takes priority; the PathGeometry is used only when Data yields no path.
        // hasFill stays true unless the geometry reports that it has no filled figures.
        p = ParsePath(path.Data);
        hasFill = true;
        if ((p == null) && (path.PathData != null))
        {
            p = ConvertPathGeometry(path.PathData.PathGeometry);
            hasFill = HasFilledFigures(path.PathData.PathGeometry);
        }

        // Each dash entry is parsed as a float and converted with ToPoints. The pattern is used
        // only by a pen built from an inline stroke color.
        if (path.StrokeDashArray != null)
        {
            string[] str_dashes;
            DashArrayParser pc = new DashArrayParser(path.StrokeDashArray);
            pc.moe(out str_dashes);
            dashPattern = new float[str_dashes.Length];

            for (int i = 0; i < str_dashes.Length; i++)
            {
                dashPattern[i] = ToPoints(ParseFloat(str_dashes[i]));
            }
        }

        if (path.Stroke != null)
        {
            // A stroke containing the marker names a brush resource, which is stored in PathStroke
            // and handled in the next block. Otherwise an inline color produces a pen, but only
            // when StrokeThickness is non-zero.
            if (path.Stroke.Contains(PdfNamedAction.b("", 2)))
            {
                path.PathStroke = FindResourceByKey(path.Stroke) as Brush;
            }
            else if (path.StrokeThickness != 0.0)
            {
                Color strokeColor = ParseColor(path.Stroke);
                // Only partial alpha sets canvas transparency; for example, A = 128 gives 128/255
                // ≈ 0.502. Alpha 0 and 255 leave it unchanged.
                if ((strokeColor.A > 0) && (strokeColor.A < 255))
                {
                    this.GetCanvas().SetTransparency(strokeColor.A / 255f);
                }

                pen = new PdfPen(new PdfRGBColor(strokeColor), ToPoints(path.StrokeThickness));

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

        // Each brush kind becomes a pen with its own PDF brush. A VisualBrush whose visual is not
        // Glyphs is rendered directly and leaves pen as it was.
        if (path.PathStroke != null)
        {
            if (path.PathStroke.Item is LinearGradientBrush)
            {
                LinearGradientBrush gradientBrush = path.PathStroke.Item as LinearGradientBrush;
                PdfBrush pdfBrush = CreateLinearGradientBrush(gradientBrush);
                pen = new PdfPen(pdfBrush, ToPoints((float)path.StrokeThickness));
            }
            else if (path.PathStroke.Item is ImageBrush)
            {
                ImageBrush imageBrush = path.PathStroke.Item as ImageBrush;
                if (!string.IsNullOrEmpty(imageBrush.Transform))
                {
                    ApplyRenderTransform(imageBrush.Transform);
                }

                // If loading the image or building the tiling brush throws, the exception is
                // swallowed and the pen keeps whatever value it had before.
                try
                {
                    img = LoadImage(imageBrush.ImageSource);
                    new SizeF(ToPoints(img.Width), ToPoints(img.Height));
                    if (p != null)
                    {
                        size = new SizeF(p.Points[1].X - p.Points[0].X, p.Points[2].Y - p.Points[0].Y);
                    }
                    PdfBrush brush2 = CreateImageTilingBrush(path, imageBrush, img);
                    pen = new PdfPen(brush2, (float)path.StrokeThickness);
                    img = null;
                }
                catch (Exception)
                {
                }
            }
            else if (path.PathStroke.Item is SolidColorBrush)
            {
                SolidColorBrush solidColorBrush = path.PathStroke.Item as SolidColorBrush;
                PdfBrush pdfBrush = new PdfSolidBrush((PdfRGBColor)ColorTranslator.FromHtml(solidColorBrush.Color));
                pen = new PdfPen(pdfBrush, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is RadialGradientBrush)
            {
                RadialGradientBrush gradientBrush = path.PathStroke.Item as RadialGradientBrush;
                PdfBrush pdfBrush = CreateRadialGradientBrush(gradientBrush);
                pen = new PdfPen(pdfBrush, (float)path.StrokeThickness);
            }
            else if (path.PathStroke.Item is VisualBrush)
            {
                VisualBrush visualBrush = path.PathStroke.Item as VisualBrush;
                if (visualBrush.VisualBrushVisual.Item is Glyphs)
                {
                    PdfBrush pdfBrush = CreateVisualTilingBrush(path, visualBrush);
                    pen = new PdfPen(pdfBrush, (float)path.StrokeThickness);
                }
                else
                {
                    RenderVisualBrush2(visualBrush);
                }
            }
        }

        // The fill is skipped entirely when the geometry has no filled figures.
        if ((path.Fill != null) && hasFill)
        {
            if (path.Fill.Contains(PdfNamedAction.b("", 2)))
            {
                path.PathFill = FindResourceByKey(path.Fill) as Brush;
            }
            else if (path.Fill.Contains(PdfNamedAction.b("", 2)))
            {
                double frm_brus_opacity = 1;
                brush = ParseIccBrush(path.Fill, ref frm_brus_opacity);
                if (frm_brus_opacity < 1)
                {
                    this.GetCanvas().SetTransparency((float)frm_brus_opacity);
                }
            }
            else
            {
                Color color = ParseColor(path.Fill);
                if (path.Fill.Contains(PdfNamedAction.b("", 2)))
                {
                    double colorOpacity = color.A < 255 ? color.A / 256d : 1d;
                    if (colorOpacity < 1)
                    {
                        this.GetCanvas().SetTransparency((float)colorOpacity);
                    }
                }

                // A fully transparent color (A = 0) creates no brush, so such a path can still be
                // drawn by its pen but is not filled. For example, A = 64 sets transparency 64/255
                // ≈ 0.251.
                if (color.A != 0)
                {
                    if (color.A != 255)
                    {
                        this.GetCanvas().SetTransparency(color.A / 255f);
                    }
                    brush = new PdfSolidBrush((PdfRGBColor)color);
                }
            }
        }

        if ((path.PathFill != null) && hasFill)
        {
            if (path.PathFill.Item is ImageBrush)
            {
                ImageBrush fileds_brush = path.PathFill.Item as ImageBrush;

                // The brush's own transform is applied only when the Fill string is non-empty and
                // does not contain the marker.
                if (!string.IsNullOrEmpty(fileds_brush.Transform) && !string.IsNullOrEmpty(path.Fill) && !path.Fill.Contains(PdfNamedAction.b("", 2)))
                {
                    ApplyRenderTransform(fileds_brush.Transform);
                }

                string imageSource = fileds_brush.ImageSource;
                // Three characters are removed on each pass, for as long as the source still
                // starts with the marker.
                while (imageSource.StartsWith(PdfNamedAction.b("", 2)))
                {
                    imageSource = imageSource.Substring(3);
                }

                img = LoadImage(imageSource);
                brush = CreateImageTilingBrush(path, fileds_brush, img);
                img = null;
            }
            else if (path.PathFill.Item is SolidColorBrush)
            {
                var colorSolid = path.PathFill.Item as SolidColorBrush;
                var color = ParseColor(colorSolid.Color);
                if (color.A < 255)
                {
                    this.GetCanvas().SetTransparency(color.A / 255f);
                }
                brush = new PdfSolidBrush((PdfRGBColor)color);
                // The brush's opacity is kept apart and multiplied by the element opacity just
                // before drawing.
                forFill_brush_opacity = colorSolid.Opacity;
            }
            else if (path.PathFill.Item is LinearGradientBrush)
            {
                LinearGradientBrush gradientBrush1 = path.PathFill.Item as LinearGradientBrush;
                brush = this.CreateLinearGradientBrush(gradientBrush1);
            }
            else if (path.PathFill.Item is RadialGradientBrush)
            {
                RadialGradientBrush gradientBrush2 = path.PathFill.Item as RadialGradientBrush;
                brush = this.CreateRadialGradientBrush(gradientBrush2);
            }
            else if (path.PathFill.Item is VisualBrush)
            {
                VisualBrush visualBrush = path.PathFill.Item as VisualBrush;
                // counter is shared state that is raised only while a nested visual tiling brush
                // is being built. The matrix from currentMatrix.abxj() is passed to the brush's
                // axej only at the outermost level, when counter is back to 0.
                bool isNested = !string.IsNullOrEmpty(path.Fill) && path.Fill.Contains(PdfNamedAction.b("", 2));

                if (isNested)
                {
                    counter++;
                }

                PdfTilingBrush tilingBrush = CreateVisualTilingBrush(path, visualBrush);

                if (isNested)
                {
                    counter--;
                }

                if ((counter == 0) && (currentMatrix != null) && (tilingBrush != null))
                {
                    tilingBrush.axej(currentMatrix.abxj());
                }

                if (tilingBrush != null)
                {
                    brush = tilingBrush;
                }
                else
                {
                    // When no tiling brush could be created, the visual is rendered directly and
                    // brush is left as it was.
                    RenderVisualBrush2(visualBrush);
                }
            }
        }

        if (opacity < 1)
        {
            this.GetCanvas().SetTransparency((float)opacity);
        }

        // The Clip string is parsed as its own path and set on the canvas, so it affects
        // everything drawn until the state is restored.
        if (path.Clip != null)
        {
            PdfPath clipPath = ParsePath(path.Clip);
            this.GetCanvas().SetClip(clipPath);
        }

        if (pen != null)
        {
            // This overrides the join chosen earlier by matching enum member names. Enum.Parse
            // throws if PdfLineJoin has no member with that name.
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), path.StrokeLineJoin));
        }

        // Triangle start caps are not mapped, so such pens keep their default cap.
        if ((pen != null) && (path.StrokeStartLineCap != LineCap.Triangle))
        {
            pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), path.StrokeStartLineCap));
        }

        // A path with a navigate URI is never drawn; it only adds a link annotation over its area.
        if (path.FixedPageNavigateUri != null)
        {
            // A default ExportState is created when none exists, so that its matrix can be read
            // below.
            if (currentMatrix == null)
            {
                currentMatrix = new ExportState();
            }

            System.Drawing.Drawing2D.Matrix pageMatrix = currentMatrix.abxj();
            // The bounds use only the x and y scale elements of the page matrix, with no
            // translation. For example, points (10,20) and (110,70) at scale 0.75 give a rectangle
            // at (7.5,15) of size 75 × 37.5.
            size = new SizeF((p.Points[2].X - p.Points[0].X) * pageMatrix.Elements[0], (p.Points[2].Y - p.Points[0].Y) * pageMatrix.Elements[3]);
            RectangleF bounds = new RectangleF(new PointF(p.Points[0].X * pageMatrix.Elements[0], p.Points[0].Y * pageMatrix.Elements[3]), size);

            if (path.FixedPageNavigateUri.IndexOf(PdfNamedAction.b("", 2)) >= 0)
            {
                // The destination name is the text starting one character past where the marker
                // begins.
                string destinationName = path.FixedPageNavigateUri.Substring(path.FixedPageNavigateUri.IndexOf(PdfNamedAction.b("", 2)) + 1);
                PdfGotoNameAction action = new PdfGotoNameAction(destinationName);
                PdfActionAnnotation actionAnnotation = new PdfActionAnnotation(bounds, action);
                // A transparent color and a zero border width make the link area invisible on the
                // page.
                actionAnnotation.Color = new PdfRGBColor(Color.Transparent);
                actionAnnotation.Flags = PdfAnnotationFlags.Default;
                actionAnnotation.Border.Width = 0f;

                // Annotations go to the Annotations collection of a new page, or else to
                // AnnotationsWidget of an existing page.
                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(actionAnnotation);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(actionAnnotation);
                }
            }
            else
            {
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(bounds);
                uriAnnotation.Uri = path.FixedPageNavigateUri;
                uriAnnotation.Color = new PdfRGBColor(Color.Transparent);

                if (page is PdfNewPage)
                {
                    (page as PdfNewPage).Annotations.Add(uriAnnotation);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(uriAnnotation);
                }
            }
        }
        else if ((p != null) && ((pen != null) || (p.PointCount > 2)))
        {
            if ((forFill_brush_opacity < 1) || (opacity < 1))
            {
                // The two opacities combine multiplicatively; for example, brush 0.5 and element
                // 0.8 give 0.4.
                this.GetCanvas().SetTransparency((float)(forFill_brush_opacity * opacity));
            }

            this.GetCanvas().DrawPath(pen, brush, p);
        }

        // A named path registers a named destination at its first point, under the dictionary
        // returned by the catalog's appr.
        if ((path.Name != null) && (path.Name != "") && (p != null) && (p.PointCount > 0))
        {
            PointF location = new PointF(p.Points[0].X, p.Points[0].Y);

            // Under PDF/A-1b the coordinates are clamped to ±32766, which keeps them within that
            // standard's numeric limits.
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
            PdfDictionary names = page.Document.Catalog.appr();
            names.kjb(new PdfName2(path.Name), (PdfObject2)new PdfReference((DestinationObject)destination));
        }

        this.GetCanvas().Restore(state);

        // Gradient brushes are disposed only after the state has been restored and the drawing is
        // finished.
        if (brush is PdfGradientBrush)
        {
            (brush as PdfGradientBrush).Dispose();
        }
    }
}
