/*
 * Renders one XPS Path element onto the current PDF canvas, or turns it into a link annotation on
 * the page. RenderPath saves the canvas state, applies the element's render transform, and builds
 * a PdfPath from the Data string or from the PathGeometry. It then derives a pen and a brush from
 * the stroke and fill, resolving "{" references through ResolveResource into PathStroke and
 * PathFill before those brush branches run. The path is drawn, or turned into a URI or go-to
 * annotation when FixedPageNavigateUri is set. A non-empty Name also registers a named
 * destination, and the saved state is restored at the end.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Schema;
using Color = System.Drawing.Color;
using ColorTranslator = System.Drawing.ColorTranslator;
using PointF = System.Drawing.PointF;
using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;
using Matrix = System.Windows.Media.Matrix;

internal partial class PathDataParser2 : IDisposable
{
    public void RenderPath(Path element)
    {
        float[] dashArray = null;
        PdfPen pen = null;
        PdfBrush brush = null;
        PdfImage image = null;
        SizeF pdfADjustedSize = SizeF.Empty;
        double opacity = 1.0;
        bool useClip = false;
        PdfPath p = null;
        string[] strokeDashArray;
        Color strokeColor;
        ImageBrush imageB;
        VisualBrush visualB;
        Color fillColor;
        SolidColorBrush solidColorB;
        Color solidColor;
        VisualBrush visualBrush;
        bool hasWord;
        PdfTilingBrush tilingBrush;
        PdfActionAnnotation actionAnnotation = null;
        PdfUriAnnotation uriAnnotation = null;
        PointF bPoint = new PointF(0, 0);
        opacity = Convert.ToDouble(element.Opacity);
        double actualOpacity = 1.0;
        // The canvas state is saved here and restored near the end, so the transforms, clip and
        // transparency set below do not carry over to later elements.
        PdfGraphicsState _state = this.Canvas().Save();
        string matrixTransformIndex = element.RenderTransform;
        if (element.RenderTransform != null)
        {
            // When the transform text contains the marker from PdfNamedAction.b, it is treated as
            // a resource reference and replaced by the Matrix string of the resolved
            // MatrixTransform.
            if (matrixTransformIndex.Contains(PdfNamedAction.b("", 18)))
            {
                MatrixTransform matrixTransform = ResolveResource(matrixTransformIndex) as MatrixTransform;
                matrixTransformIndex = matrixTransform.Matrix;
            }
            // A transform on the geometry itself is folded into the render transform through
            // MatrixHelper.mij, so ApplyRenderTransform is called only once.
            if (element.PathData != null && element.PathData.PathGeometry != null && element.PathData.PathGeometry.Transform != null)
            {
                Matrix pathTransform = ParseWindowsMatrix(element.PathData.PathGeometry.Transform);
                Matrix fixedTransform = ParseWindowsMatrix(matrixTransformIndex);
                Matrix resultedTransform = MatrixHelper.mij(pathTransform, fixedTransform);
                // The combined matrix is written back as six comma-separated numbers in M11, M12,
                // M21, M22, OffsetX, OffsetY order, which is the same string form
                // ApplyRenderTransform receives when no geometry transform exists.
                matrixTransformIndex = resultedTransform.M11 + "," + resultedTransform.M12 + "," + resultedTransform.M21 + "," + resultedTransform.M22 + "," + resultedTransform.OffsetX + "," + resultedTransform.OffsetY;
            }
            ApplyRenderTransform(matrixTransformIndex);
        }
        p = ParsePathData(element.Data);
        // useClip stays true for paths parsed from Data; it gates both fill branches below.
        useClip = true;
        // If Data yields no path, the geometry is converted instead, and fills apply only when
        // HasFilledFigures reports a filled figure, so open outlines are stroked but not filled.
        if (p == null && element.PathData != null)
        {
            p = this.ConvertToPdfPath(element.PathData.PathGeometry);
            useClip = this.HasFilledFigures(element.PathData.PathGeometry);
        }
        if (element.StrokeDashArray != null)
        {
            DashArrayParser cv = new DashArrayParser(element.StrokeDashArray);
            cv.lfn(out strokeDashArray);
            dashArray = new float[strokeDashArray.Length];
            for (int i = 0; i < strokeDashArray.Length; i++)
            {
                // Each dash entry is parsed and converted to points one by one; for example, three
                // entries give a three-element dash pattern in point units.
                dashArray[i] = this.ToPoints(ParseFloat(strokeDashArray[i]));
            }
        }
        if (element.Stroke != null)
        {
            if (element.Stroke.Contains("{"))
            {
                // The resolved brush is stored in PathStroke, so the brush-type branches below
                // handle it in place of a plain color pen.
                element.PathStroke = ResolveResource(element.Stroke) as Brush;
            }
            else if (element.StrokeThickness != 0)
            {
                strokeColor = this.ParseColor(element.Stroke);
                if (strokeColor.A > 0 && strokeColor.A < 255)
                {
                    // Partial alpha becomes canvas transparency; for example, alpha 128 gives
                    // 128/255, about 0.502.
                    this.Canvas().SetTransparency(strokeColor.A / 255f);
                }
                pen = new PdfPen(new PdfRGBColor(strokeColor), this.ToPoints(element.StrokeThickness));
                if (element.StrokeLineJoin == LanvoDex.Exporting.XPS.Schema.LineJoin.Bevel)
                {
                    pen.LineJoin = PdfLineJoin.Bevel;
                }
                else if (element.StrokeLineJoin == LanvoDex.Exporting.XPS.Schema.LineJoin.Miter)
                {
                    pen.LineJoin = PdfLineJoin.Miter;
                }
                else
                {
                    pen.LineJoin = PdfLineJoin.Round;
                }
                if (dashArray != null)
                {
                    pen.DashStyle = LanvoDex.Graphics.PdfDashStyle.Dash;
                    pen.DashPattern = dashArray;
                }
            }
        }
        if (element.PathStroke != null)
        {
            if (element.PathStroke.Item is ImageBrush)
            {
                imageB = element.PathStroke.Item as ImageBrush;
                if (!string.IsNullOrEmpty(imageB.Transform))
                    this.ApplyRenderTransform(imageB.Transform);

                // Any exception while loading the image or building the tiling brush is swallowed,
                // and pen keeps whatever value it had before this block.
                try
                {
                    string imageSource = imageB.ImageSource;

                    image = GetImage(imageSource);
                    new SizeF(this.ToPoints(image.Width), this.ToPoints(image.Height));
                    if (p != null)
                    {
                        // Points 0, 1 and 2 are read as corners of a rectangle, so this needs at
                        // least three points.
                        pdfADjustedSize = new SizeF(p.Points[1].X - p.Points[0].X, p.Points[2].Y - p.Points[0].Y);
                    }

                    tilingBrush = this.CreateImageTilingBrush(element, imageB, image);
                    pen = new PdfPen(tilingBrush, (float)element.StrokeThickness);
                    image = null;
                }
                catch (Exception)
                {
                }
            }
            else if (element.PathStroke.Item is LinearGradientBrush)
            {
                LinearGradientBrush linearGradient = element.PathStroke.Item as LinearGradientBrush;
                PdfBrush pdfBrush = this.ConvertLinearGradient(linearGradient);
                pen = new PdfPen(pdfBrush, this.ToPoints((float)element.StrokeThickness));
            }
            else if (element.PathStroke.Item is RadialGradientBrush)
            {
                RadialGradientBrush radialGradient = element.PathStroke.Item as RadialGradientBrush;
                PdfBrush pdfBrush = this.ConvertRadialGradient(radialGradient);
                pen = new PdfPen(pdfBrush, (float)element.StrokeThickness);
            }
            else if (element.PathStroke.Item is VisualBrush)
            {
                visualB = element.PathStroke.Item as VisualBrush;
                // Only a visual whose content is Glyphs becomes a tiling pen; any other visual
                // goes to ProcessVisualBrush and leaves pen unchanged.
                if (visualB.VisualBrushVisual.Item is Glyphs)
                {
                    PdfTilingBrush tilingBrushh = this.CreateVisualTilingBrush(element, visualB);
                    pen = new PdfPen(tilingBrushh, (float)element.StrokeThickness);
                }
                else
                {
                    this.ProcessVisualBrush(visualB);
                }
            }
            else if (element.PathStroke.Item is SolidColorBrush)
            {
                // The solid stroke color is read with ColorTranslator.FromHtml, unlike the fill
                // path, which uses ParseColor.
                PdfBrush clrbrush = new PdfSolidBrush((PdfRGBColor)ColorTranslator.FromHtml((element.PathStroke.Item as SolidColorBrush).Color));
                pen = new PdfPen(clrbrush, (float)element.StrokeThickness);
            }
        }
        if (element.Fill != null && useClip)
        {
            // A "{" fill is resolved into PathFill and handled by the brush branches below, just
            // like a stroke reference.
            if (element.Fill.Contains("{"))
            {
                element.PathFill = ResolveResource(element.Fill) as Brush;
            }
            else if (element.Fill.Contains(PdfNamedAction.b("", 18)))
            {
                double iccOpacity = 1d;
                // GetIccColorBrush reports its opacity through iccOpacity, which is applied only
                // when it is below 1.
                brush = this.GetIccColorBrush(element.Fill, ref iccOpacity);
                if (iccOpacity < 1d)
                {
                    this.Canvas().SetTransparency((float)iccOpacity);
                }
            }
            else
            {
                fillColor = this.ParseColor(element.Fill);
                if (element.Fill.Contains(PdfNamedAction.b("", 18)))
                {
                    double trans = fillColor.A < 255 ? fillColor.A / 256d : 1d;
                    if (trans < 1d)
                    {
                        this.Canvas().SetTransparency((float)trans);
                    }
                }
                // A fully transparent fill (alpha 0) leaves brush null, so no fill is painted.
                if (fillColor.A != 0)
                {
                    if (fillColor.A != 255)
                    {
                        this.Canvas().SetTransparency(fillColor.A / 255f);
                    }
                    brush = new PdfSolidBrush((PdfRGBColor)fillColor);
                }
            }
        }
        if (element.PathFill != null && useClip)
        {
            if (element.PathFill.Item is VisualBrush)
            {
                visualBrush = element.PathFill.Item as VisualBrush;
                // hasWord is true only when the fill came from a "{" resource reference.
                hasWord = !string.IsNullOrEmpty(element.Fill) && element.Fill.Contains("{");
                if (hasWord)
                {
                    // nextObjectId is raised for the duration of CreateVisualTilingBrush and
                    // lowered right after, so its value is unchanged once the call returns.
                    nextObjectId++;
                }
                tilingBrush = this.CreateVisualTilingBrush(element, visualBrush);
                if (hasWord)
                {
                    nextObjectId--;
                }
                // lastTransform is applied to the tiling brush only at nesting level zero, and
                // only when both the transform and the brush exist.
                if (nextObjectId == 0 && lastTransform != null && tilingBrush != null)
                {
                    tilingBrush.cdz(lastTransform.NativeMatrix());
                }
                // When no tiling brush could be built, the visual is processed directly and brush
                // stays as it was.
                if (tilingBrush == null)
                {
                    this.ProcessVisualBrush(element.PathFill.Item as VisualBrush);
                }
                else
                {
                    brush = tilingBrush;
                }
            }
            else if (element.PathFill.Item is LinearGradientBrush)
            {
                LinearGradientBrush linearGradient = element.PathFill.Item as LinearGradientBrush;
                brush = this.ConvertLinearGradient(linearGradient);
            }
            else if (element.PathFill.Item is RadialGradientBrush)
            {
                RadialGradientBrush radialGradient = element.PathFill.Item as RadialGradientBrush;
                brush = this.ConvertRadialGradient(radialGradient);
            }
            else if (element.PathFill.Item is ImageBrush)
            {
                imageB = element.PathFill.Item as ImageBrush;
                // The image brush transform is applied only when Fill is non-empty and lacks the
                // PdfNamedAction.b marker.
                if (!string.IsNullOrEmpty(imageB.Transform) && !string.IsNullOrEmpty(element.Fill) && !element.Fill.Contains(PdfNamedAction.b("", 18)))
                    ApplyRenderTransform(imageB.Transform);
                string imageSource = imageB.ImageSource;
                while (imageSource.StartsWith(PdfNamedAction.b("", 18)))
                {
                    // Three leading characters are removed on each pass for as long as the source
                    // still starts with the marker, so repeated prefixes are all stripped.
                    imageSource = imageSource.Substring(3);
                }
                image = GetImage(imageSource);
                tilingBrush = this.CreateImageTilingBrush(element, imageB, image);
                brush = tilingBrush;
                image = null;
            }
            else if (element.PathFill.Item is SolidColorBrush)
            {
                solidColorB = element.PathFill.Item as SolidColorBrush;
                solidColor = this.ParseColor(solidColorB.Color);
                if (solidColor.A < 255)
                {
                    this.Canvas().SetTransparency(((float)solidColor.A / 255));
                }
                brush = new PdfSolidBrush((PdfRGBColor)solidColor);
                // The brush's own opacity is kept in actualOpacity and multiplied with the element
                // opacity just before drawing.
                actualOpacity = Convert.ToDouble(solidColorB.Opacity);
            }
        }
        if (opacity < 1d)
        {
            this.Canvas().SetTransparency((float)opacity);
        }
        if (element.Clip != null)
        {
            PdfPath localClip = ParsePathData(element.Clip);
            // The clip is set after all brushes are chosen but before drawing, inside the saved
            // state.
            this.Canvas().SetClip(localClip);
        }
        if (pen != null)
        {
            // The join is reset from the element's StrokeLineJoin by matching enum member names,
            // so it also applies to pens built from brushes; Enum.Parse needs a PdfLineJoin member
            // with the same name.
            pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LanvoDex.Exporting.XPS.Schema.LineJoin), element.StrokeLineJoin));
        }
        // Triangle start caps are skipped, so the pen keeps its existing cap in that case.
        if (pen != null && element.StrokeStartLineCap != LanvoDex.Exporting.XPS.Schema.LineCap.Triangle)
        {
            pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LanvoDex.Exporting.XPS.Schema.LineCap), element.StrokeStartLineCap));
        }
        if (element.FixedPageNavigateUri == null)
        {
            // Drawing requires a pen or more than two points, so a fill-only path with two points
            // or fewer is not drawn.
            if (p != null && (pen != null || p.PointCount > 2))
            {
                if (actualOpacity < 1d || opacity < 1d)
                {
                    // The two opacities multiply; for example, 0.5 brush opacity with 0.8 element
                    // opacity gives 0.4.
                    this.Canvas().SetTransparency((float)(actualOpacity * opacity));
                }
                this.Canvas().DrawPath(pen, brush, p);
            }
        }
        else
        {
            // A link annotation needs lastTransform for scaling, so one is created when none
            // exists yet.
            if (lastTransform == null)
            {
                lastTransform = new Transform2();
            }
            int delimiterPos = element.FixedPageNavigateUri.IndexOf("#");
            // A URI without "#" becomes a URI annotation; one with "#" becomes a go-to-name
            // action.
            if (delimiterPos < 0)
            {
                PointF enmCenter = p.Points[2];
                PointF stCenter = p.Points[0];
                // Points 0 and 2 are opposite corners, scaled only by matrix elements 0 and 3. For
                // example, (10,20) and (110,70) with scale 2 give a size of 200 by 100.
                SizeF dimension = new SizeF((enmCenter.X - stCenter.X) * lastTransform.NativeMatrix().Elements[0], (enmCenter.Y - stCenter.Y) * lastTransform.NativeMatrix().Elements[3]);
                // The origin uses the same scaling without offsets, so (10,20) with scale 2 is
                // placed at (20,40).
                uriAnnotation = new PdfUriAnnotation(new RectangleF(new PointF(p.Points[0].X * lastTransform.NativeMatrix().Elements[0], p.Points[0].Y * lastTransform.NativeMatrix().Elements[3]), dimension));
                uriAnnotation.Uri = element.FixedPageNavigateUri;
                // The annotation color is set to Color.Transparent, so the link rectangle is drawn
                // without a visible color.
                uriAnnotation.Color = new PdfRGBColor(Color.Transparent);
                // The page is either a PdfNewPage or a PdfPageWidget, and each exposes its own
                // annotation collection.
                if (page is PdfNewPage)
                {
                    ((PdfNewPage)page).Annotations.Add(uriAnnotation);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(uriAnnotation);
                }
            }
            else
            {
                PointF enmCenter = p.Points[2];
                PointF stCenter = p.Points[0];
                SizeF dimension = new SizeF((enmCenter.X - stCenter.X) * lastTransform.NativeMatrix().Elements[0], (enmCenter.Y - stCenter.Y) * lastTransform.NativeMatrix().Elements[3]);
                // Everything after the first "#" is the destination name; "doc#Sec2" gives "Sec2".
                string mark = element.FixedPageNavigateUri.Substring(element.FixedPageNavigateUri.IndexOf("#") + 1);
                PdfGotoNameAction goto1 = new PdfGotoNameAction(mark);
                actionAnnotation = new PdfActionAnnotation(new RectangleF(new PointF(p.Points[0].X * lastTransform.NativeMatrix().Elements[0], p.Points[0].Y * lastTransform.NativeMatrix().Elements[3]), dimension), goto1);
                actionAnnotation.Color = new PdfRGBColor(Color.Transparent);
                actionAnnotation.Flags = LanvoDex.Annotations.PdfAnnotationFlags.Default;
                // A zero border width keeps the action annotation without a visible frame.
                actionAnnotation.Border.Width = 0;
                if (page is PdfNewPage)
                {
                    ((PdfNewPage)page).Annotations.Add(actionAnnotation);
                }
                else
                {
                    (page as PdfPageWidget).AnnotationsWidget.Add(actionAnnotation);
                }
            }
        }
        // A named destination is added only for a non-empty Name on a path with at least one
        // point, which serves as the target location.
        if (element.Name != null && element.Name != "" && p != null && p.PointCount > 0)
        {
            bPoint = new PointF(p.Points[0].X, p.Points[0].Y);
            // Under PDF/A-1b, each coordinate is clamped to plus or minus 32766; for example, X
            // 40000 becomes 32766.
            if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
            {
                if (bPoint.X > 32766f)
                {
                    bPoint.X = 32766f;
                }
                else if (bPoint.X < -32766f)
                {
                    bPoint.X = -32766f;
                }
                if (bPoint.Y > 32766f)
                {
                    bPoint.Y = 32766f;
                }
                else if (bPoint.Y < -32766f)
                {
                    bPoint.Y = -32766f;
                }
            }
            PdfDestination dest = new PdfDestination(page, bPoint);
            PdfObjectDictionary nameTreeDictionary = page.Document.Catalog.aksj();
            // The destination is stored as an indirect entry under element.Name in the dictionary
            // returned by aksj.
            nameTreeDictionary.izx(new PdfName(element.Name), (IEnabledState)new IndirectObjectEntry((IProvider2)dest));
        }
        // Restoring here undoes the transform, clip and transparency applied since the save at the
        // start.
        this.Canvas().Restore(_state);
        // Only gradient brushes are disposed after drawing; solid and tiling brushes are left as
        // they are.
        if (brush is PdfGradientBrush)
        {
            ((PdfGradientBrush)brush).Dispose();
        }
    }
}
