/*
 * Converts one XPS Path element into drawing on the current PDF canvas. It resolves the render
 * transform, then builds a PDF path from the path data or geometry. It derives a pen from the
 * stroke settings and a brush from the fill settings. Finally it either adds a link annotation or
 * draws the path, and registers a named destination when the path has a name. Canvas state is
 * saved first and restored last, so transform, clip and transparency changes stay local to this
 * path. The method reads and updates the shared fields pageIndex, currentTransform and page.
 */
using System;
using System.Linq;
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System.Drawing;
using MediaMatrix = System.Windows.Media.Matrix;
using XpsBrush = LanvoDex.Exporting.XPS.Schema.Brush;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.General;

internal partial class sprṬ : IDisposable
{
    public void RenderPath(Path path)
    {
        string transform = null;
        PdfPath pdfPath = null;
        bool fillable = false;
        float[] dashPattern = null;
        PdfPen pen = null;
        PdfBrush brush = null;
        PdfImage image = null;
        SizeF size = SizeF.Empty;
        double opacity = 1.0;
        opacity = path.Opacity;
        double fillOpacity = 1.0;
        // The saved state is restored near the end, so every SetRenderTransform, SetClip and
        // SetTransparency call below affects only this path.
        PdfGraphicsState state = this.GetCanvas().Save();

        if (path.RenderTransform != null)
        {
            transform = path.RenderTransform;
            // A transform string containing "{" is a resource reference, and it is replaced by the
            // Matrix of the MatrixTransform found through FindResource.
            if (transform.Contains("{"))
            {
                MatrixTransform matrixTransform = this.FindResource(transform) as MatrixTransform;
                transform = matrixTransform.Matrix;
            }
            // When the geometry carries its own transform, it is passed to sprḮ.ᜂ as the first
            // argument with the render matrix second. The result is written back as a string so
            // SetRenderTransform receives one combined value.
            if ((path.PathData != null) && (path.PathData.PathGeometry != null) && (path.PathData.PathGeometry.Transform != null))
            {
                MediaMatrix renderMatrix = this.ToMediaMatrix(transform);
                MediaMatrix geometryMatrix = this.ToMediaMatrix(path.PathData.PathGeometry.Transform);
                MediaMatrix combined = sprḮ.ᜂ(geometryMatrix, renderMatrix);
                transform = string.Concat(new object[] { combined.M11, "", combined.M12, "", combined.M21, "", combined.M22, "", combined.OffsetX, "", combined.OffsetY });
            }
            this.SetRenderTransform(transform);
        }

        // The Data string is tried first, and PathData geometry is the fallback when that yields
        // null. Only the geometry route can mark the path unfillable, through HasFilledFigure.
        // Both fill blocks below check that flag.
        pdfPath = ᜍ(path.Data);
        fillable = true;
        if ((pdfPath == null) && (path.PathData != null))
        {
            pdfPath = this.ConvertPathGeometry(path.PathData.PathGeometry);
            fillable = this.HasFilledFigure(path.PathData.PathGeometry);
        }

        // Each dash entry is parsed and passed through ToPoints in order, so the pattern keeps the
        // same length and sequence as StrokeDashArray.
        if (path.StrokeDashArray != null)
        {
            DashArrayParser parser = new DashArrayParser(path.StrokeDashArray);
            string[] values;
            parser.ᜀ(out values);
            dashPattern = new float[values.Length];
            for (int index = 0; index < values.Length; index++)
            {
                dashPattern[index] = this.ToPoints(this.ParseFloat(values[index]));
            }
        }

        if (path.Stroke != null)
        {
            // A stroke resource reference is stored in PathStroke and is turned into a pen by the
            // brush-type chain below. A literal colour with thickness 0 produces no pen at all.
            if (path.Stroke.Contains("{"))
            {
                path.PathStroke = (this.FindResource(path.Stroke) as XpsBrush);
            }
            else if (path.StrokeThickness != 0.0)
            {
                Color strokeColor = this.ParseColor(path.Stroke);
                pen = new PdfPen(new PdfRGBColor(strokeColor), this.ToPoints(path.StrokeThickness));
                // Any LineJoin other than Bevel or Miter falls back to Round here. This join is
                // overwritten later by the name-based mapping in the pen block.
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

        // A non-null PathStroke replaces any pen built from a literal colour above, because every
        // branch of this chain reassigns pen.
        if ((path.PathStroke != null) && (path.PathStroke.Item is LinearGradientBrush))
        {
            LinearGradientBrush item = path.PathStroke.Item as LinearGradientBrush;
            PdfBrush linearBrush = this.CreateLinearGradientBrush(item);
            pen = new PdfPen(linearBrush, this.ToPoints((double)((float)path.StrokeThickness)));
        }
        else if ((path.PathStroke != null) && (path.PathStroke.Item is ImageBrush))
        {
            ImageBrush strokeImageBrush = path.PathStroke.Item as ImageBrush;
            if (!string.IsNullOrEmpty(strokeImageBrush.Transform))
            {
                this.SetRenderTransform(strokeImageBrush.Transform);
            }
            // Any exception from loading the image or building the tiling brush is swallowed. The
            // pen then keeps whatever value it had before this branch.
            try
            {
                image = this.LoadImage(strokeImageBrush.ImageSource);
                SizeF imageSize = new SizeF(this.ToPoints((double)image.Width), this.ToPoints((double)image.Height));
                if (pdfPath != null)
                {
                    float width = pdfPath.Points[1].X - pdfPath.Points[0].X;
                    float height = pdfPath.Points[2].Y - pdfPath.Points[0].Y;

                    size = new SizeF(width, height);
                }
                PdfTilingBrush imageTilingBrush = this.CreateImageTilingBrush(path, strokeImageBrush, image);
                pen = new PdfPen(imageTilingBrush, (float)path.StrokeThickness);
                image = null;
            }
            catch (Exception)
            {
            }
        }
        else if ((path.PathStroke != null) && (path.PathStroke.Item is SolidColorBrush))
        {
            SolidColorBrush strokeSolidBrush = path.PathStroke.Item as SolidColorBrush;
            PdfBrush solidBrush = new PdfSolidBrush((PdfRGBColor)ColorTranslator.FromHtml(strokeSolidBrush.Color));
            pen = new PdfPen(solidBrush, (float)path.StrokeThickness);
        }
        else if ((path.PathStroke != null) && (path.PathStroke.Item is RadialGradientBrush))
        {
            RadialGradientBrush strokeRadialBrush = path.PathStroke.Item as RadialGradientBrush;
            PdfBrush radialBrush = this.ConvertRadialGradientBrush(strokeRadialBrush);
            pen = new PdfPen(radialBrush, (float)path.StrokeThickness);
        }
        else if ((path.PathStroke != null) && (path.PathStroke.Item is VisualBrush))
        {
            VisualBrush strokeVisualBrush = path.PathStroke.Item as VisualBrush;
            // Only a Glyphs visual becomes a tiling-brush pen. Any other visual is drawn directly
            // by RenderVisualBrush and leaves pen unchanged.
            if (strokeVisualBrush.VisualBrushVisual.Item is Glyphs)
            {
                PdfTilingBrush visualTilingBrush = this.CreateVisualTilingBrush(path, strokeVisualBrush);
                pen = new PdfPen(visualTilingBrush, (float)path.StrokeThickness);
            }
            else
            {
                this.RenderVisualBrush(strokeVisualBrush);
            }
        }

        if ((path.Fill != null) && fillable)
        {
            // This mirrors the stroke handling: a resource reference only fills PathFill, and the
            // typed branches below build the brush from it.
            if (path.Fill.Contains("{"))
            {
                path.PathFill = (this.FindResource(path.Fill) as XpsBrush);
            }
            else if (path.Fill.Contains("Decimals"))
            {
                double iccOpacity = 1.0;
                // GetIccBrush may lower iccOpacity through the ref argument. Transparency is
                // applied only when the returned value is below 1.
                brush = this.GetIccBrush(path.Fill, ref iccOpacity);
                if (iccOpacity < 1.0)
                {
                    this.GetCanvas().SetTransparency((float)iccOpacity);
                }
            }
            else
            {
                Color fillColor = this.ParseColor(path.Fill);
                if (path.Fill.Contains(""))
                {
                    double alpha = (fillColor.A < 255) ? (fillColor.A / 256.0) : 1.0;
                    if (alpha < 1.0)
                    {
                        this.GetCanvas().SetTransparency((float)alpha);
                    }
                }
                // A fully transparent colour (A = 0) creates no brush, so the path may be stroked
                // only. A partial alpha such as 128 sets transparency to 128/255 ≈ 0.502 before
                // the solid brush is created.
                if (fillColor.A != 0)
                {
                    if (fillColor.A != 255)
                    {
                        this.GetCanvas().SetTransparency(fillColor.A / 255f);
                    }
                    brush = new PdfSolidBrush((PdfRGBColor)fillColor);
                }
            }
        }

        if ((path.PathFill != null) && fillable)
        {
            if (path.PathFill.Item is ImageBrush)
            {
                string imageSource = null;
                image = null;
                ImageBrush fillImageBrush = path.PathFill.Item as ImageBrush;
                if (!string.IsNullOrEmpty(fillImageBrush.Transform) && !string.IsNullOrEmpty(path.Fill) && !path.Fill.Contains(""))
                {
                    this.SetRenderTransform(fillImageBrush.Transform);
                }
                imageSource = fillImageBrush.ImageSource;
                // Leading parent-directory prefixes are stripped one at a time, so "../../img.png"
                // is loaded as "img.png".
                while (imageSource.StartsWith("../"))
                {
                    imageSource = imageSource.Substring(3);
                }
                image = this.LoadImage(imageSource);
                brush = this.CreateImageTilingBrush(path, fillImageBrush, image);
                image = null;
            }
            else if (path.PathFill.Item is SolidColorBrush)
            {
                SolidColorBrush fillSolidBrush = path.PathFill.Item as SolidColorBrush;
                Color color = this.ParseColor(fillSolidBrush.Color);
                if (color.A < 255)
                {
                    float alpha = (float)color.A / 255f;
                    this.GetCanvas().SetTransparency(alpha);
                }
                brush = new PdfSolidBrush((PdfRGBColor)color);
                // The brush's own Opacity is kept apart from the path opacity. The two are
                // multiplied just before drawing.
                fillOpacity = fillSolidBrush.Opacity;
            }
            else if (path.PathFill.Item is LinearGradientBrush)
            {
                LinearGradientBrush fillLinearBrush = path.PathFill.Item as LinearGradientBrush;
                brush = this.CreateLinearGradientBrush(fillLinearBrush);
            }
            else if (path.PathFill.Item is RadialGradientBrush)
            {
                RadialGradientBrush fillRadialBrush = path.PathFill.Item as RadialGradientBrush;
                brush = this.ConvertRadialGradientBrush(fillRadialBrush);
            }
            else if (path.PathFill.Item is VisualBrush)
            {
                VisualBrush fillVisualBrush = path.PathFill.Item as VisualBrush;
                // pageIndex is raised only while CreateVisualTilingBrush runs for a StaticResource
                // fill and is restored right after. The check below therefore sees the original
                // value.
                bool isStaticResource = !string.IsNullOrEmpty(path.Fill) && path.Fill.Contains("StaticResource");
                if (isStaticResource)
                {
                    this.pageIndex++;
                }
                PdfTilingBrush tilingBrush = this.CreateVisualTilingBrush(path, fillVisualBrush);
                if (isStaticResource)
                {
                    this.pageIndex--;
                }
                // The tiling brush receives the current context's matrix only at page index zero,
                // and only when a context exists.
                if ((this.pageIndex == 0) && (this.currentTransform != null) && (tilingBrush != null))
                {
                    tilingBrush.ᜀ(this.currentTransform.ᜅ());
                }
                // A null tiling brush means the visual is drawn directly. In that case brush stays
                // as set earlier, which may be null.
                if (tilingBrush == null)
                {
                    this.RenderVisualBrush(fillVisualBrush);
                }
                else
                {
                    brush = tilingBrush;
                }
            }
        }

        if (opacity < 1.0)
        {
            this.GetCanvas().SetTransparency((float)opacity);
        }
        if (path.Clip != null)
        {
            PdfPath clipPath = ᜍ(path.Clip);
            this.GetCanvas().SetClip(clipPath);
        }
        if (pen != null)
        {
            // The join and start cap are mapped by enum member name, so the PdfLineJoin and
            // PdfLineCap enums must contain matching names, or Enum.Parse throws. A Triangle start
            // cap is excluded and the pen keeps its existing cap.
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), path.StrokeLineJoin));
            if (path.StrokeStartLineCap != LineCap.Triangle)
            {
                pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), path.StrokeStartLineCap));
            }
        }

        // A path with a navigate URI becomes a link annotation and is not drawn, because the
        // drawing branch is the else of this test.
        if (path.FixedPageNavigateUri != null)
        {
            if (this.currentTransform == null)
            {
                this.currentTransform = new PageContext();
            }
            if (path.FixedPageNavigateUri.IndexOf("#") >= 0)
            {
                // The annotation rectangle runs from point 0 to point 2, scaled by entries 0 and 3
                // of the context matrix. For example, points (10,20) and (110,70) with both scales
                // at 2 give a rectangle at (20,40) of size 200×100.
                size = new SizeF((pdfPath.Points[2].X - pdfPath.Points[0].X) * this.currentTransform.ᜅ().Elements[0], (pdfPath.Points[2].Y - pdfPath.Points[0].Y) * this.currentTransform.ᜅ().Elements[3]);
                // The text after the first "#" is the destination name, so "doc.fpage#Sec1" jumps
                // to "Sec1".
                string destinationName = path.FixedPageNavigateUri.Substring(path.FixedPageNavigateUri.IndexOf("#") + 1);
                PdfGotoNameAction action = new PdfGotoNameAction(destinationName);
                PdfActionAnnotation annotation = new PdfActionAnnotation(new RectangleF(new PointF((pdfPath.Points[0].X * this.currentTransform.ᜅ().Elements[0]), (pdfPath.Points[0].Y * this.currentTransform.ᜅ().Elements[3])), size), action);
                annotation.Color = new PdfRGBColor(Color.Transparent);
                annotation.Flags = PdfAnnotationFlags.Default;
                annotation.Border.Width = 0;
                // Annotations go to whichever collection the current page type exposes,
                // Annotations for a new page and AnnotationsWidget otherwise.
                if (this.page is PdfNewPage)
                {
                    (this.page as PdfNewPage).Annotations.Add(annotation);
                }
                else
                {
                    (this.page as PdfPageWidget).AnnotationsWidget.Add(annotation);
                }
            }
            else
            {
                // The rectangle is computed the same way as in the named-destination branch, but
                // the full URI string is kept as the link target.
                size = new SizeF((pdfPath.Points[2].X - pdfPath.Points[0].X) * this.currentTransform.ᜅ().Elements[0], (pdfPath.Points[2].Y - pdfPath.Points[0].Y) * this.currentTransform.ᜅ().Elements[3]);
                PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(new RectangleF(new PointF((pdfPath.Points[0].X * this.currentTransform.ᜅ().Elements[0]), (pdfPath.Points[0].Y * this.currentTransform.ᜅ().Elements[3])), size));
                uriAnnotation.Uri = path.FixedPageNavigateUri;
                uriAnnotation.Color = new PdfRGBColor(Color.Transparent);
                if (this.page is PdfNewPage)
                {
                    (this.page as PdfNewPage).Annotations.Add(uriAnnotation);
                }
                else
                {
                    (this.page as PdfPageWidget).AnnotationsWidget.Add(uriAnnotation);
                }
            }
        }
        else if ((pdfPath != null) && ((pen != null) || (pdfPath.PointCount > 2)))
        {
            // The combined opacity is the product of the brush and path opacities. For example, a
            // fill opacity of 0.5 with a path opacity of 0.8 gives 0.4.
            if ((fillOpacity < 1.0) || (opacity < 1.0))
            {
                this.GetCanvas().SetTransparency((float)(fillOpacity * opacity));
            }
            this.GetCanvas().DrawPath(pen, brush, pdfPath);
        }

        // A named path registers a destination at its first point in the document catalog's name
        // tree, so links elsewhere can target it by name.
        if ((path.Name != null) && (path.Name != "") && (pdfPath != null) && (pdfPath.PointCount > 0))
        {
            PointF location = new PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y);
            // Under PDF/A-1b each coordinate is clamped to ±32766. For example, an X of 40000
            // becomes 32766, while Y is left unchanged if it is already in range.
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
            PdfDestination dest = new PdfDestination(this.page, location);
            DestinationNameTree names = this.page.Document.Catalog.ᜉ();
            names[new ahv(path.Name)] = new DestinationValueWrapper(dest);
        }

        // The state is restored before a gradient brush is disposed, and only gradient brushes are
        // disposed here.
        this.GetCanvas().Restore(state);
        if ((brush != null) && (brush is PdfGradientBrush))
        {
            (brush as PdfGradientBrush).Dispose();
        }
    }
}
