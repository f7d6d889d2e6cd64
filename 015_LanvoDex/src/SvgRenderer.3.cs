internal partial class SvgRenderer
{
	private System.Drawing.Drawing2D.ColorBlend BuildColorBlend(float opacity, GradientStop[] stops, float[] offsets, float scale)
	{
		System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
		int count = stops.Length;
		bool padStart = false;
		bool padEnd = false;
		// A first offset above zero means the first color must also be placed at position 0, so
		// one extra slot is reserved for it.
		if (offsets[0] > 0f)
		{
			count++;
			padStart = true;
		}
		// A last offset below the checked bound means the last color must also be placed at
		// position 1, so one more slot is reserved at the end.
		float lastOffset = offsets[stops.Length - 1];
		if (lastOffset < 100f || lastOffset < 1f)
		{
			count++;
			padEnd = true;
		}
		// Positions and Colors are parallel arrays of the padded length; the loop below fills each
		// slot exactly once.
		colorBlend.Positions = new float[count];
		colorBlend.Colors = new System.Drawing.Color[count];
		int stopIndex = 0;
		float alpha = 0f;
		float position = 0f;
		System.Drawing.Color color = System.Drawing.Color.Black;
		// i walks output slots while stopIndex walks stops; the padding steps advance i inside the
		// body so one stop fills two slots. Example: two stops at offsets 20 and 60, scale 100,
		// both pads: count is 4 and positions become 0, 0.2, 0.6, 1, with the first color in slots
		// 0 and 1 and the second in slots 2 and 3.
		for (int i = 0; i < count; i++)
		{
			// Overall opacity times the stop's own opacity gives the alpha fraction for this slot.
			alpha = opacity * stops[stopIndex].Opacity;
			position = offsets[stopIndex] / scale;
			// The alpha fraction is truncated to a byte and combined with the stop color's RGB,
			// e.g. 0.5 times 1.0 gives alpha 127.
			color = System.Drawing.Color.FromArgb((int)(alpha * 255f), stops[stopIndex++].Color);
			if (padStart && i == 0)
			{
				colorBlend.Positions[i] = 0f;
				colorBlend.Colors[i++] = color;
			}
			colorBlend.Positions[i] = position;
			colorBlend.Colors[i] = color;
			if (padEnd && i == count - 2)
			{
				colorBlend.Positions[i + 1] = 1f;
				colorBlend.Colors[++i] = color;
			}
		}
		// GDI+ requires a blend's last position to be exactly 1, so a final offset that divided to
		// something else is forced to 1 here.
		if (colorBlend.Positions[colorBlend.Positions.Length - 1] != 1f)
		{
			colorBlend.Positions[colorBlend.Positions.Length - 1] = 1f;
		}
		return colorBlend;
	}

	/// <summary>
	/// Builds a circle of the given radius centred on (centerX, centerY), moves the brush center to
	/// the focus point and applies the blend from BuildColorBlend. Returns null when radius is zero
	/// or negative, so callers get no brush in that case.
	/// </summary>
	internal System.Drawing.Drawing2D.PathGradientBrush CreateEllipticalBrush(float centerX, float centerY, float radius, float focusX, float focusY, float opacity, GradientStop[] stops, float[] offsets, float scale)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		if (radius > 0f)
		{
			System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(0f, 0f, radius * 2f, radius * 2f);
			// The origin is shifted by half the size minus the centre so the circle is centred on
			// the given point; radius 10 with centre (30,40) gives an ellipse at (20,30) of size
			// 20.
			graphicsPath.AddEllipse(rectangleF.X - (rectangleF.Width * 0.5f - centerX), rectangleF.Y - (rectangleF.Height * 0.5f - centerY), rectangleF.Width, rectangleF.Height);
			System.Drawing.Drawing2D.PathGradientBrush pathGradientBrush = new System.Drawing.Drawing2D.PathGradientBrush(graphicsPath);
			pathGradientBrush.CenterPoint = new System.Drawing.PointF(focusX, focusY);
			System.Drawing.Drawing2D.ColorBlend colorBlend = this.BuildColorBlend(opacity, stops, offsets, scale);
			pathGradientBrush.InterpolationColors = colorBlend;
			return pathGradientBrush;
		}
		return null;
	}

	/// <summary>
	/// Converts a percentage into a length along the width or height; width 200 at 50 percent gives
	/// 100.
	/// </summary>
	private static float ComputeOffset(System.Drawing.RectangleF bounds, float percent, bool vertical)
	{
		float length;
		if (!vertical)
		{
			length = bounds.Width;
		}
		else
		{
			length = bounds.Height;
		}
		return length / 100f * percent;
	}

	/// <summary>
	/// Rasterizes the brush into an image sized to the bounds rounded up, then wraps the PNG bytes
	/// in a BrushSource with clamp wrapping and the given scale. The brush's transform is replaced
	/// with identity, so the caller's brush object is changed.
	/// </summary>
	internal static BrushSource RenderBrushToImage(System.Drawing.Drawing2D.PathGradientBrush brush, System.Drawing.RectangleF bounds, float scale)
	{
		using (RasterImage image = new RasterImage((int)System.Math.Ceiling((double)bounds.Width), (int)System.Math.Ceiling((double)bounds.Height)))
		{
			using (BitmapGraphics graphics = new BitmapGraphics(image))
			{
				using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
				{
					FormatHelper.FromMatrix(brush.Transform);
					brush.Transform = new System.Drawing.Drawing2D.Matrix();
					// A path gradient paints only inside its path, so the whole image is first
					// filled with the first blend color to give the area outside the ellipse that
					// color instead of leaving it blank.
					graphics.GetGraphics().FillRectangle(new System.Drawing.SolidBrush(brush.InterpolationColors.Colors[0]), 0, 0, image.Width(), image.Height());
					graphics.GetGraphics().FillRectangle(brush, 0, 0, image.Width(), image.Height());
					image.Save(memoryStream, LanvoDex.General.Paper.Base.FileFormat.Png);
					byte[] buffer = memoryStream.ToArray();
					BrushSource brushSource = new BrushSource(buffer);
					brushSource.WrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
					brushSource.Scale(scale);
					return brushSource;
				}
			}
		}
	}

	/// <summary>
	/// Sets the outline of path from a paint value. A value without the reference prefix is parsed
	/// directly as a color; otherwise the id is looked up in elementIndex and the element's Name
	/// selects a linear-gradient, radial-gradient or pattern branch. An unknown id leaves the
	/// outline unchanged.
	/// </summary>
	internal void RenderContentStream(ShapePath path, PdfDictionary node, string paint, System.Drawing.SizeF viewport, ContentStream content)
	{
		int key = 15;
		if (!paint.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			path.Outline(new BorderSegment(Color2.FromColor(ParseColor(paint))));
			return;
		}
		string id = this.CleanFontName(paint);
		if (!this.elementIndex.ContainsKey(id))
		{
			return;
		}
		PdfDictionary paintServer = (PdfDictionary)this.elementIndex[id];
		// Linear branch: it collects the stops, chooses the end points and sets a LinearGradient
		// as the outline.
		if (paintServer.Name == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			// When the server refers to another indexed element, that element's children are
			// copied into the same child indices of this server, overwriting what was there.
			if (paintServer.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				string referenceId = this.CleanFontName(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString());
				if (this.elementIndex.ContainsKey(referenceId))
				{
					PdfDictionary reference = (PdfDictionary)this.elementIndex[referenceId];
					for (int i = 0; i < reference.Children.Count; i++)
					{
						paintServer.Children[i] = (PdfDictionary)reference.Children[i];
					}
				}
			}
			// Each matching child becomes a PsPenStyle holding its parsed color and offset.
			System.Collections.Generic.List<PsPenStyle> stops = new System.Collections.Generic.List<PsPenStyle>();
			for (int i = 0; i < paintServer.Children.Count; i++)
			{
				if (((PdfDictionary)paintServer.Children[i]).Name == LanvoDex.Actions.PdfNamedAction.b("", key))
				{
					PdfDictionary stop = (PdfDictionary)paintServer.Children[i];
					Color2 color = Color2.FromColor(ParseColor(stop.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString()));
					if (stop.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)))
					{
						// An optional opacity value scales the parsed alpha, e.g. alpha 255 with
						// 0.4 gives 102.
						color = new Color2((short)(color.GetAlpha() * (float)System.Convert.ToDecimal(stop.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), System.Globalization.CultureInfo.InvariantCulture)), color.GetRed(), color.GetGreen(), color.GetBlue());
					}
					PsPenStyle penStyle = new PsPenStyle(color, (float)System.Convert.ToDecimal(stop.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), System.Globalization.CultureInfo.InvariantCulture));
					stops.Add(penStyle);
				}
			}
			// With no stops the outline is left unchanged.
			if (stops.Count > 0)
			{
				System.Drawing.RectangleF bounds = GetBounds(path);
				System.Drawing.PointF start;
				System.Drawing.PointF end;
				// Explicit coordinates are used only when all four checked attributes are present;
				// otherwise the gradient runs horizontally from the left to the right edge of the
				// path bounds.
				if (paintServer.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)) && paintServer.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)) && paintServer.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)) && paintServer.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					float x1 = (float)System.Convert.ToDecimal(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)], System.Globalization.CultureInfo.InvariantCulture);
					float y1 = (float)System.Convert.ToDecimal(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)], System.Globalization.CultureInfo.InvariantCulture);
					float x2 = (float)System.Convert.ToDecimal(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)], System.Globalization.CultureInfo.InvariantCulture);
					float y2 = (float)System.Convert.ToDecimal(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)], System.Globalization.CultureInfo.InvariantCulture);
					start = new System.Drawing.PointF(x1, y1);
					end = new System.Drawing.PointF(x2, y2);
				}
				else
				{
					start = new System.Drawing.PointF(bounds.Left, 0f);
					end = new System.Drawing.PointF(bounds.Right, 0f);
				}
				// A zero height or width is widened by Tolerance so the gradient area never
				// collapses to a line.
				System.Drawing.RectangleF area = bounds;
				float height = area.Height;
				if (height.Equals(0f))
				{
					area.Height += Tolerance;
				}
				float width = area.Width;
				if (width.Equals(0f))
				{
					area.Width += Tolerance;
				}
				// The first and last stop styles serve as the end colors, and the full stop list
				// is then attached.
				LinearGradient linearGradient = new LinearGradient(start, end, stops[0].Style(), stops[stops.Count - 1].Style());
				linearGradient.Bounds(area);
				linearGradient.Stops(stops.ToArray());
				linearGradient.WrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipX);
				if (paintServer.Attributes.Contains(LanvoDex.Actions.PdfNamedAction.b("", key)))
				{
					// The transform attribute is parsed against the viewport and applied to the
					// gradient brush.
					linearGradient.Brush(FormatHelper.FromMatrix(this.BuildTransformMatrix(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), viewport)));
				}
				path.Outline(linearGradient);
			}
		}
		// Radial branch: it uses the same child copying as the linear branch, then builds a path
		// gradient that is rasterized to an image.
		if (paintServer.Name == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			if (paintServer.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				string referenceId = this.CleanFontName(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString());
				if (this.elementIndex.ContainsKey(referenceId))
				{
					PdfDictionary reference = (PdfDictionary)this.elementIndex[referenceId];
					for (int i = 0; i < reference.Children.Count; i++)
					{
						paintServer.Children[i] = (PdfDictionary)reference.Children[i];
					}
				}
			}
			// Defaults place the centre at the middle of the bounds with radius equal to half the
			// width and the focus at (0,0); bounds 200 by 100 give centre (100,50) and radius 100.
			System.Drawing.RectangleF rectangleF = GetBounds(path);
			float centerX = ComputeOffset(rectangleF, 50f, false);
			float centerY = ComputeOffset(rectangleF, 50f, true);
			float radius = ComputeOffset(rectangleF, 50f, false);
			float focusX = 0f;
			float focusY = 0f;
			// Each present attribute overrides its default after ResolveLengthInContext resolves
			// it against the bounds size and the node.
			if (paintServer.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				centerX = this.ResolveLengthInContext(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", key), node, rectangleF.Size);
			}
			if (paintServer.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				centerY = this.ResolveLengthInContext(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", key), node, rectangleF.Size);
			}
			if (paintServer.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				focusX = this.ResolveLengthInContext(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", key), node, rectangleF.Size);
			}
			if (paintServer.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				focusY = this.ResolveLengthInContext(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", key), node, rectangleF.Size);
			}
			if (paintServer.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
			{
				radius = this.ResolveLengthInContext(paintServer.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", key), node, rectangleF.Size);
			}
			// arrayList gathers GradientStop objects and arrayList2 gathers their offsets as
			// lengths along the width.
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
			for (int i = 0; i < paintServer.Children.Count; i++)
			{
				if (((PdfDictionary)paintServer.Children[i]).Name == LanvoDex.Actions.PdfNamedAction.b("", key))
				{
					GradientStop gradientStop = new GradientStop();
					PdfDictionary stop = (PdfDictionary)paintServer.Children[i];
					if (stop.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)) && stop.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString().Contains(LanvoDex.Actions.PdfNamedAction.b("", key)))
					{
						// An offset is recorded only when its text contains the marker; the marker
						// is stripped and the number becomes a width length, which BuildColorBlend
						// later divides by the width: 50 on width 200 gives 100, then 0.5.
						arrayList2.Add(ComputeOffset(rectangleF, (float)System.Convert.ToDecimal(stop.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.b("", key), ""), System.Globalization.CultureInfo.InvariantCulture), false));
					}
					if (stop.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
					{
						gradientStop.Color = ParseColor(stop.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString());
					}
					if (stop.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
					{
						gradientStop.Opacity = (float)System.Convert.ToDecimal(stop.Attributes[LanvoDex.Actions.PdfNamedAction.b("", key)].ToString(), System.Globalization.CultureInfo.InvariantCulture);
					}
					arrayList.Add(gradientStop);
				}
			}
			// Only the stop list is reversed; the offset list keeps document order.
			arrayList.Reverse();
			// The brush is built with opacity 1 and the bounds width as scale, then rasterized at
			// scale 1, and this branch returns after setting the outline.
			path.Outline(RenderBrushToImage(this.CreateEllipticalBrush(centerX, centerY, radius, focusX, focusY, 1f, (GradientStop[])arrayList.ToArray(typeof(GradientStop)), (float[])arrayList2.ToArray(typeof(float)), rectangleF.Width), rectangleF, 1f));
			return;
		}
		// Pattern branch: each child is processed into a fresh ContentStream, which is then
		// appended to content.
		if (paintServer.Name == LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			if (this.elementIndex.ContainsKey(id))
			{
				ContentStream patternContent = new ContentStream();
				foreach (System.Collections.DictionaryEntry dictionaryEntry in paintServer.Children)
				{
					this.ProcessNode((PdfDictionary)dictionaryEntry.Value, patternContent, viewport, false, true);
				}
				content.Add(patternContent);
			}
		}
	}
}
