/*
 * Turns one XPS Path element into PDF drawing on the current page canvas, or into a link
 * annotation when the path carries a navigate URI. The canvas state is saved first and restored at
 * the end, so every transform, clip and transparency set in between stays local to this element.
 * The method merges the render and geometry transforms and builds the PDF path. It then derives a
 * pen from the stroke attributes or stroke brush, and a brush from the fill attributes or fill
 * brush, before styling the pen and drawing or annotating. It reads and updates the shared
 * ResourceScope and resourceDepth, and writes annotations and named destinations into Page.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;
using Color = System.Drawing.Color;
using Matrix = System.Drawing.Drawing2D.Matrix;

internal partial class GlyphsRenderer : IDisposable
{
	public void RenderPath(Path path)
	{
		// Key handed to the two PdfNamedAction.Decrypt calls below.
		int stringKey = 11;
		float[] dashPattern = null;
		PdfPen pen = null;
		PdfBrush brush = null;
		PdfImage image = null;
		SizeF size = SizeF.Empty;
		double opacity = path.Opacity;
		double fillOpacity = 1.0;
		PdfGraphicsState state = GetCanvas().Save();

		if (path.RenderTransform != null)
		{
			string transform = path.RenderTransform;
			// A value containing "}" is treated as a resource reference and replaced by the Matrix
			// string of the MatrixTransform it resolves to.
			if (transform.Contains("}"))
			{
				MatrixTransform matrixTransform = LookupResource(transform) as MatrixTransform;
				transform = matrixTransform.Matrix;
			}
			// When the geometry has its own transform, both matrices are multiplied into one. The
			// six Elements (m11 m12 m21 m22 dx dy) are joined with spaces so that ApplyMatrix
			// receives the same string form it gets otherwise.
			if (path.PathData != null && path.PathData.PathGeometry != null && path.PathData.PathGeometry.Transform != null)
			{
				Matrix renderMatrix = ParseMatrix(transform);
				Matrix geometryMatrix = ParseMatrix(path.PathData.PathGeometry.Transform);
				Matrix combined = PdfResolver.Multiply(geometryMatrix, renderMatrix);
				float[] elements = combined.Elements;
				transform = string.Concat(new object[]
				{
					elements[0], " ",
					elements[1], " ",
					elements[2], " ",
					elements[3], " ",
					elements[4], " ",
					elements[5]
				});
			}
			ApplyMatrix(transform);
		}

		// The abbreviated Data string is tried first. Only when it yields nothing is the geometry
		// converted, and only then can hasFill turn false, which suppresses both fill stages.
		PdfPath pdfPath = ParseSvgPath(path.Data);
		bool hasFill = true;
		if (pdfPath == null && path.PathData != null)
		{
			pdfPath = ConvertPathGeometry(path.PathData.PathGeometry);
			hasFill = HasFilledFigure(path.PathData.PathGeometry);
		}

		if (path.StrokeDashArray != null)
		{
			string[] dashes;
			DashArrayParser parser = new DashArrayParser(path.StrokeDashArray);
			parser.Parse(out dashes);
			dashPattern = new float[dashes.Length];
			for (int i = 0; i < dashes.Length; i++)
			{
				// Each dash length is converted to points. The pattern is used only by the pen
				// built from a plain stroke colour.
				dashPattern[i] = ToPoints((double)ParseFloat(dashes[i]));
			}
		}

		if (path.Stroke != null)
		{
			// A resource stroke is resolved into PathStroke for the brush stage below. A plain
			// colour yields a pen only when the thickness is non-zero.
			if (path.Stroke.Contains("}"))
			{
				path.PathStroke = LookupResource(path.Stroke) as Brush;
			}
			else if (path.StrokeThickness != 0.0)
			{
				Color strokeColor = ParseColor(path.Stroke);
				// Only partial alpha changes transparency, for example A=128 gives 0.502, while A
				// of 0 or 255 leaves it alone.
				if (strokeColor.A > 0 && strokeColor.A < 255)
				{
					GetCanvas().SetTransparency(strokeColor.A / 255f);
				}
				pen = new PdfPen(new PdfRGBColor(strokeColor), ToPoints(path.StrokeThickness));
				if (dashPattern != null)
				{
					pen.DashStyle = PdfDashStyle.Dash;
					pen.DashPattern = dashPattern;
				}
			}
		}

		if (path.PathStroke != null)
		{
			// PathStroke comes either from the markup or from the resource lookup above. Each
			// brush kind replaces any pen built from a plain colour.
			if (path.PathStroke.Item is LinearGradientBrush)
			{
				LinearGradientBrush linearBrush = path.PathStroke.Item as LinearGradientBrush;
				PdfBrush gradientBrush = CreateLinearGradientBrush(linearBrush);
				pen = new PdfPen(gradientBrush, ToPoints((float)path.StrokeThickness));
			}
			else if (path.PathStroke.Item is ImageBrush)
			{
				ImageBrush imageBrush = path.PathStroke.Item as ImageBrush;
				if (!string.IsNullOrEmpty(imageBrush.Transform))
				{
					ApplyMatrix(imageBrush.Transform);
				}
				// A failure while loading the image or building the tiling brush is swallowed,
				// leaving the pen as set earlier or null.
				try
				{
					image = LoadImage(imageBrush.ImageSource);
					SizeF imageSize = new SizeF(ToPoints((double)image.Width), ToPoints((double)image.Height));
					if (pdfPath != null)
					{
						// Width is taken from point 0 to point 1 and height from point 0 to point
						// 2, as for a rectangle outline.
						size = new SizeF(pdfPath.Points[1].X - pdfPath.Points[0].X, pdfPath.Points[2].Y - pdfPath.Points[0].Y);
					}
					PdfTilingBrush tilingBrush = CreateImageTilingBrush(path, imageBrush, image);
					pen = new PdfPen(tilingBrush, (float)path.StrokeThickness);
					image = null;
				}
				catch (Exception)
				{
				}
			}
			else if (path.PathStroke.Item is SolidColorBrush)
			{
				SolidColorBrush solidBrush = path.PathStroke.Item as SolidColorBrush;
				PdfBrush strokeBrush = new PdfSolidBrush(new PdfRGBColor(ColorTranslator.FromHtml(solidBrush.Color)));
				pen = new PdfPen(strokeBrush, (float)path.StrokeThickness);
			}
			else if (path.PathStroke.Item is RadialGradientBrush)
			{
				RadialGradientBrush radialBrush = path.PathStroke.Item as RadialGradientBrush;
				PdfBrush gradientBrush = CreateRadialGradientBrush(radialBrush);
				pen = new PdfPen(gradientBrush, (float)path.StrokeThickness);
			}
			else if (path.PathStroke.Item is VisualBrush)
			{
				VisualBrush visualBrush = path.PathStroke.Item as VisualBrush;
				// Only a Glyphs visual becomes a tiling pen. Any other visual is written directly
				// and yields no pen.
				if (visualBrush.VisualBrushVisual.Item is Glyphs)
				{
					PdfTilingBrush tilingBrush = CreateVisualTilingBrush(path, visualBrush);
					pen = new PdfPen(tilingBrush, (float)path.StrokeThickness);
				}
				else
				{
					WriteVisualBrush(visualBrush);
				}
			}
		}

		if (path.Fill != null && hasFill)
		{
			if (path.Fill.Contains("}"))
			{
				path.PathFill = LookupResource(path.Fill) as Brush;
			}
			else if (path.Fill.Contains("z"))
			{
				double iccOpacity = 1.0;
				brush = CreateIccBrush(path.Fill, ref iccOpacity);
				if (iccOpacity < 1.0)
				{
					GetCanvas().SetTransparency((float)iccOpacity);
				}
			}
			else
			{
				Color fillColor = ParseColor(path.Fill);
				if (path.Fill.Contains(PdfNamedAction.Decrypt("", stringKey)))
				{
					// Alpha here is divided by 256, so A=128 gives 0.5. The check below then sets
					// transparency again as A/255 for any A other than 0 or 255.
					double alpha = fillColor.A < 255 ? fillColor.A / 256.0 : 1.0;
					if (alpha < 1.0)
					{
						GetCanvas().SetTransparency((float)alpha);
					}
				}
				// A zero alpha creates no brush, so the path can only be stroked.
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
				ImageBrush imageBrush = path.PathFill.Item as ImageBrush;
				// The brush transform is applied only when Fill is a non-empty, non-resource
				// string, so image brushes resolved from resources are not transformed here.
				if (!string.IsNullOrEmpty(imageBrush.Transform) && !string.IsNullOrEmpty(path.Fill) && !path.Fill.Contains("}"))
				{
					ApplyMatrix(imageBrush.Transform);
				}
				string source = imageBrush.ImageSource;
				// Strips three characters at a time for as long as the source begins with the
				// decrypted prefix.
				while (source.StartsWith(PdfNamedAction.Decrypt("", stringKey)))
				{
					source = source.Substring(3);
				}
				image = LoadImage(source);
				brush = CreateImageTilingBrush(path, imageBrush, image);
				image = null;
			}
			else if (path.PathFill.Item is SolidColorBrush)
			{
				SolidColorBrush solidBrush = path.PathFill.Item as SolidColorBrush;
				Color fillColor = ParseColor(solidBrush.Color);
				if (fillColor.A < 255)
				{
					GetCanvas().SetTransparency(fillColor.A / 255f);
				}
				brush = new PdfSolidBrush(new PdfRGBColor(fillColor));
				// The brush's own opacity is kept and later multiplied by the element opacity.
				fillOpacity = solidBrush.Opacity;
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
				// resourceDepth is raised around CreateVisualTilingBrush only for
				// resource-resolved fills. Back at depth 0, the current ResourceScope matrix is
				// applied to the resulting tiling brush.
				bool isResource = !string.IsNullOrEmpty(path.Fill) && path.Fill.Contains("}");
				if (isResource)
				{
					resourceDepth++;
				}
				PdfTilingBrush tilingBrush = CreateVisualTilingBrush(path, visualBrush);
				if (isResource)
				{
					resourceDepth--;
				}
				if (resourceDepth == 0 && ResourceScope != null && tilingBrush != null)
				{
					tilingBrush.ApplyTransform(ResourceScope.GetMatrix());
				}
				// Without a tiling brush the visual is written directly and no fill brush is set.
				if (tilingBrush == null)
				{
					WriteVisualBrush(path.PathFill.Item as VisualBrush);
				}
				else
				{
					brush = tilingBrush;
				}
			}
		}

		if (opacity < 1.0)
		{
			GetCanvas().SetTransparency((float)opacity);
		}

		if (path.Clip != null)
		{
			// The clip uses the abbreviated path syntax and stays in effect until the state is
			// restored.
			PdfPath clipPath = ParseSvgPath(path.Clip);
			GetCanvas().SetClip(clipPath);
		}

		if (pen != null)
		{
			// The join and cap are mapped by enum member name, so a LineJoin or LineCap name
			// without a same-named PDF member makes Enum.Parse throw. Triangle start caps keep the
			// pen's default cap.
			pen.LineJoin = (PdfLineJoin)Enum.Parse(typeof(PdfLineJoin), Enum.GetName(typeof(LineJoin), path.StrokeLineJoin));
			if (path.StrokeStartLineCap != LineCap.Triangle)
			{
				pen.LineCap = (PdfLineCap)Enum.Parse(typeof(PdfLineCap), Enum.GetName(typeof(LineCap), path.StrokeStartLineCap));
			}
		}

		if (path.FixedPageNavigateUri != null)
		{
			// The scope is created on demand. Only its scale elements 0 and 3 are used, so for
			// example points (10,20) and (110,70) at scale 0.75 give a rectangle at (7.5,15) of
			// size 75×37.5.
			if (ResourceScope == null)
			{
				ResourceScope = new ContextTransform();
			}
			int anchorIndex = path.FixedPageNavigateUri.IndexOf(" ");
			// Without a space the whole string becomes an external URI link. Otherwise the text
			// after the first space names a destination, so "page intro" targets "intro".
			if (anchorIndex < 0)
			{
				PointF first = pdfPath.Points[0];
				PointF third = pdfPath.Points[2];
				size = new SizeF((third.X - first.X) * ResourceScope.GetMatrix().Elements[0], (third.Y - first.Y) * ResourceScope.GetMatrix().Elements[3]);
				PointF location = new PointF(first.X * ResourceScope.GetMatrix().Elements[0], first.Y * ResourceScope.GetMatrix().Elements[3]);
				PdfUriAnnotation uriAnnotation = new PdfUriAnnotation(new RectangleF(location, size));
				uriAnnotation.Uri = path.FixedPageNavigateUri;
				uriAnnotation.Color = new PdfRGBColor(Color.Transparent);
				// Page is either a PdfNewPage or a PdfPageWidget, and each keeps annotations in a
				// different collection.
				if (Page is PdfNewPage)
				{
					(Page as PdfNewPage).Annotations.Add(uriAnnotation);
				}
				else
				{
					(Page as PdfPageWidget).AnnotationsWidget.Add(uriAnnotation);
				}
			}
			else
			{
				PointF first = pdfPath.Points[0];
				PointF third = pdfPath.Points[2];
				size = new SizeF((third.X - first.X) * ResourceScope.GetMatrix().Elements[0], (third.Y - first.Y) * ResourceScope.GetMatrix().Elements[3]);
				string destinationName = path.FixedPageNavigateUri.Substring(anchorIndex + 1);
				PdfGotoNameAction gotoAction = new PdfGotoNameAction(destinationName);
				PointF location = new PointF(first.X * ResourceScope.GetMatrix().Elements[0], first.Y * ResourceScope.GetMatrix().Elements[3]);
				PdfActionAnnotation actionAnnotation = new PdfActionAnnotation(new RectangleF(location, size), gotoAction);
				actionAnnotation.Color = new PdfRGBColor(Color.Transparent);
				actionAnnotation.Flags = PdfAnnotationFlags.Default;
				actionAnnotation.Border.Width = 0f;
				if (Page is PdfNewPage)
				{
					(Page as PdfNewPage).Annotations.Add(actionAnnotation);
				}
				else
				{
					(Page as PdfPageWidget).AnnotationsWidget.Add(actionAnnotation);
				}
			}
		}
		else if (pdfPath != null && (pen != null || pdfPath.PointCount > 2))
		{
			if (fillOpacity < 1.0 || opacity < 1.0)
			{
				GetCanvas().SetTransparency((float)(fillOpacity * opacity));
			}
			GetCanvas().DrawPath(pen, brush, pdfPath);
		}

		// A named path registers a named destination at its first point in the catalog's
		// destinations dictionary.
		if (path.Name != null && path.Name != "" && pdfPath != null && pdfPath.PointCount > 0)
		{
			PointF location = new PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y);
			// Under PDF/A-1b conformance the coordinates are clamped to ±32766, so an X of 40000
			// becomes 32766.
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
			PdfDestination destination = new PdfDestination(Page, location);
			PdfDictionary destinations = Page.Document.Catalog.GetDestinations();
			destinations.SetProperty(new PdfName(path.Name), (IStatusHolder)new PdfReference((IAutomaticFieldCollection)destination));
		}

		// Undoes every transform, clip and transparency set since the matching Save.
		GetCanvas().Restore(state);

		// Gradient brushes are disposed after the restore, and only those.
		if (brush is PdfGradientBrush)
		{
			(brush as PdfGradientBrush).Dispose();
		}
	}
}
