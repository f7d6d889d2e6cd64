/*
 * Builds a GDI+ GraphicsPath of two elliptical quarter-arcs for a diagram element, and draws the
 * element when it has a line style. GetPath turns the first geometry adjustment into a signed
 * offset. It flips that offset's sign using the element's Locked() and Hidden() results and the
 * bounds orientation, then hands it to BuildPath. BuildPath asks GetArrowInsets how far the begin
 * and end arrowheads push the curve in. It then picks one of twenty-four arc pairs from the
 * orientation, the two flags and where the offset falls against half the long side.
 */
using System;

internal class RoundedPathShape : ElementRenderer
{
	/// <summary>
	/// Holds no state of its own; all four arguments go straight to ElementRenderer.
	/// </summary>
	internal RoundedPathShape(Canvas canvas, float originX, float originY, DiagramShape element) : base(canvas, originX, originY, element)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath GetPath(System.Drawing.RectangleF bounds)
	{
		float offset = 0.0f;
		if (this.element.Geometry != null)
		{
			// The long side scales the adjustment. With bounds 200×100 and an adjustment of 16200,
			// size is 200 and offset is 200×5400/21600 = 50. An adjustment of 10800 gives 0, and
			// smaller values give a negative offset.
			float size = bounds.Width > bounds.Height ? bounds.Width : bounds.Height;
			offset = size * (Convert.ToSingle(((ShapeProperty)this.element.Geometry.Adjustments[0]).GetValue()) - 10800.0f) / 21600.0f;
		}
		else
		{
			float size = bounds.Width > bounds.Height ? bounds.Width : bounds.Height;
			// With no geometry, offset is half the long side, such as 100 for 200×100 bounds,
			// which sits exactly on the upper edge of BuildPath's middle range.
			offset = size * 10800.0f / 21600.0f;
		}
		// The sign is negated when Locked() holds on tall or square bounds, or when Hidden() holds
		// on wide bounds. The orientation tests exclude each other, so the sign flips at most
		// once.
		if (this.element.Locked() && bounds.Width <= bounds.Height)
		{
			offset = -offset;
		}
		else if (this.element.Hidden() && bounds.Width > bounds.Height)
		{
			offset = -offset;
		}
		// Only the bounds' size is used here; the start point comes from the inherited initialX
		// and initialY. The line weight lets arcs sit half a stroke inside.
		return this.BuildPath(this.initialX, this.initialY, offset, bounds.Width, bounds.Height, this.element.Spacing().Weight());
	}

	private System.Drawing.Drawing2D.GraphicsPath BuildPath(float x, float y, float offset, float width, float height, float lineWidth)
	{
		System.Drawing.Drawing2D.GraphicsPath result = new System.Drawing.Drawing2D.GraphicsPath();
		// All insets start at zero, so a side without an arrow leaves the arcs unshifted.
		float startInset = 0.0f;
		float endInset = 0.0f;
		float widthInset = 0.0f;
		if (this.element.Spacing().BeginArrowStyle() != ArrowStyle.None)
		{
			// Both calls write the same widthInset, so an end arrow can replace the value set for
			// the begin arrow. startInset and endInset stay separate.
			GetArrowInsets(this.element.Spacing().BeginArrowStyle(), this.element.Spacing().BeginArrowWidth(), this.element.Spacing().BeginArrowLength(), this.element.Spacing(), ref widthInset, ref startInset);
		}
		if (this.element.Spacing().EndArrowStyle() != ArrowStyle.None)
		{
			GetArrowInsets(this.element.Spacing().EndArrowStyle(), this.element.Spacing().EndArrowWidth(), this.element.Spacing().EndArrowLength(), this.element.Spacing(), ref widthInset, ref endInset);
		}

		// On wide bounds the join between the arcs moves along x and the arcs are shifted down on
		// y. Locked() selects endInset and otherwise startInset is used.
		if (width > height)
		{
			if (this.element.Hidden())
			{
				if (this.element.Locked())
				{
					// Each flag combination has three offset ranges: below minus half the width,
					// within plus or minus half the width, and above half the width. Each range
					// sizes the ellipse rectangles so that every width stays positive.
					if (offset < -width / 2.0f)
					{
						// Both arcs are anchored half a stroke from x. Their widths stay positive
						// because offset is below -width/2; for example, width 200 and offset -150
						// give 500 and 100.
						result.AddArc(x + lineWidth / 2.0f, y + endInset + lineWidth / 2.0f, width - 2.0f * offset, height, -270f, 90f);
						result.AddArc(x + lineWidth / 2.0f, y + endInset + lineWidth / 2.0f, -width - 2.0f * offset, height, -180f, 90f);
					}
					else if (offset >= -width / 2.0f && offset <= width / 2.0f)
					{
						result.AddArc(x + width / 2.0f + offset, y + endInset + lineWidth / 2.0f, width - 2.0f * offset, height, -270f, 90f);
						result.AddArc(x - width / 2.0f - offset, y + endInset + lineWidth / 2.0f, width + 2.0f * offset, height, 0f, -90f);
					}
					else
					{
						// Past the upper bound, the second rectangle's width becomes 2×offset -
						// width. For width 200 and offset 150 that is 100, placed at x + 300 - 150
						// = x + 150.
						result.AddArc(x + 3.0f * width / 2.0f - offset, y + endInset + lineWidth / 2.0f, 2.0f * offset - width, height, -270f, -90f);
						result.AddArc(x - width / 2.0f - offset, y + endInset + lineWidth / 2.0f, width + 2.0f * offset, height, 0f, -90f);
					}
				}
				else
				{
					if (offset < -width / 2.0f)
					{
						result.AddArc(x + lineWidth / 2.0f, y + startInset + lineWidth / 2.0f, width - 2.0f * offset, height, -90f, -90f);
						result.AddArc(x + lineWidth / 2.0f, y + startInset + lineWidth / 2.0f, -width - 2.0f * offset, height, -180f, -90f);
					}
					else if (offset >= -width / 2.0f && offset <= width / 2.0f)
					{
						result.AddArc(x + width / 2.0f + offset, y + startInset + lineWidth / 2.0f, width - 2.0f * offset, height, -90f, -90f);
						result.AddArc(x - width / 2.0f - offset, y + startInset + lineWidth / 2.0f, width + 2.0f * offset, height, 0f, 90f);
					}
					else
					{
						result.AddArc(x + 3.0f * width / 2.0f - offset, y + startInset + lineWidth / 2.0f, 2.0f * offset - width, height, -90f, 90f);
						result.AddArc(x - width / 2.0f - offset, y + startInset + lineWidth / 2.0f, width + 2.0f * offset, height, 0f, 90f);
					}
				}
			}
			else if (this.element.Locked())
			{
				if (offset < -width / 2.0f)
				{
					result.AddArc(x + lineWidth / 2.0f, y + endInset + lineWidth / 2.0f, -width - 2.0f * offset, height, -270f, 90f);
					result.AddArc(x + lineWidth / 2.0f, y + endInset + lineWidth / 2.0f, width - 2.0f * offset, height, -180f, 90f);
				}
				else if (offset >= -width / 2.0f && offset <= width / 2.0f)
				{
					result.AddArc(x - width / 2.0f - offset, y + endInset + lineWidth / 2.0f, width + 2.0f * offset, height, -270f, -90f);
					result.AddArc(x + width / 2.0f + offset, y + endInset + lineWidth / 2.0f, width - 2.0f * offset, height, -180f, 90f);
				}
				else
				{
					result.AddArc(x - width / 2.0f - offset, y + endInset + lineWidth / 2.0f, width + 2.0f * offset, height, -270f, -90f);
					result.AddArc(x + 3.0f * width / 2.0f - offset, y + endInset + lineWidth / 2.0f, 2.0f * offset - width, height, 0f, -90f);
				}
			}
			else
			{
				if (offset < -width / 2.0f)
				{
					result.AddArc(x + lineWidth / 2.0f, y + startInset + lineWidth / 2.0f, -width - 2.0f * offset, height, -90f, -90f);
					result.AddArc(x + lineWidth / 2.0f, y + startInset + lineWidth / 2.0f, width - 2.0f * offset, height, -180f, -90f);
				}
				else if (offset >= -width / 2.0f && offset <= width / 2.0f)
				{
					// Worked example with width 200, height 100 and offset 50. The first ellipse
					// spans x-150 to x+150, and its quarter runs from the top at x down to the
					// right point at x+150. The second ellipse spans x+150 to x+250 and curves
					// from its left point to its bottom at x+200. The two arcs meet at x + width/2
					// + offset.
					result.AddArc(x - width / 2.0f - offset, y + startInset + lineWidth / 2.0f, width + 2.0f * offset, height, -90f, 90f);
					result.AddArc(x + width / 2.0f + offset, y + startInset + lineWidth / 2.0f, width - 2.0f * offset, height, -180f, -90f);
				}
				else
				{
					result.AddArc(x - width / 2.0f - offset, y + startInset + lineWidth / 2.0f, width + 2.0f * offset, height, -90f, 90f);
					result.AddArc(x + 3.0f * width / 2.0f - offset, y + startInset + lineWidth / 2.0f, 2.0f * offset - width, height, 0f, 90f);
				}
			}
		}
		else
		{
			// On tall or square bounds, the same scheme runs along y and the insets shift x
			// instead. Here Hidden() selects endInset, and otherwise startInset is used, whatever
			// Locked() returns.
			if (this.element.Hidden())
			{
				if (this.element.Locked())
				{
					if (offset < -height / 2.0f)
					{
						result.AddArc(x + endInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, -2.0f * offset + height, 0f, -90f);
						result.AddArc(x + endInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, -height - 2.0f * offset, -90f, -90f);
					}
					else if (offset >= -height / 2.0f && offset <= height / 2.0f)
					{
						result.AddArc(x + endInset + lineWidth / 2.0f, y + height / 2.0f + offset, width, height - 2.0f * offset, 0f, -90f);
						result.AddArc(x + endInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, height + 2.0f * offset, -270f, 90f);
					}
					else
					{
						result.AddArc(x + endInset + lineWidth / 2.0f, y + 3.0f * height / 2.0f - offset, width, -height + 2.0f * offset, 0f, 90f);
						result.AddArc(x + endInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, 2.0f * offset + height, -270f, 90f);
					}
				}
				else
				{
					if (offset < -height / 2.0f)
					{
						result.AddArc(x + endInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, -2.0f * offset - height, 0f, -90f);
						result.AddArc(x + endInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, height - 2.0f * offset, -90f, -90f);
					}
					else if (offset >= -height / 2.0f && offset <= height / 2.0f)
					{
						result.AddArc(x + endInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, height + 2.0f * offset, 0f, 90f);
						result.AddArc(x + endInset + lineWidth / 2.0f, y + height / 2.0f + offset, width, height - 2.0f * offset, -90f, -90f);
					}
					else
					{
						result.AddArc(x + endInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, height + 2.0f * offset, 0f, 90f);
						result.AddArc(x + endInset + lineWidth / 2.0f, y + 3.0f * height / 2.0f - offset, width, 2.0f * offset - height, -270f, 90f);
					}
				}
			}
			else if (this.element.Locked())
			{
				if (offset < -height / 2.0f)
				{
					result.AddArc(x + startInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, -2.0f * offset + height, -180f, 90f);
					result.AddArc(x + startInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, -height - 2.0f * offset, -90f, 90f);
				}
				else if (offset >= -height / 2.0f && offset <= height / 2.0f)
				{
					result.AddArc(x + startInset + lineWidth / 2.0f, y + height / 2.0f + offset, width, height - 2.0f * offset, -180f, 90f);
					result.AddArc(x + startInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, height + 2.0f * offset, -270f, -90f);
				}
				else
				{
					result.AddArc(x + startInset + lineWidth / 2.0f, y + 3.0f * height / 2.0f - offset, width, -height + 2.0f * offset, -180f, -90f);
					result.AddArc(x + startInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, 2.0f * offset + height, -270f, -90f);
				}
			}
			else
			{
				if (offset < -height / 2.0f)
				{
					result.AddArc(x + startInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, -2.0f * offset - height, -180f, 90f);
					result.AddArc(x + startInset + lineWidth / 2.0f, y + lineWidth / 2.0f, width, height - 2.0f * offset, -90f, 90f);
				}
				else if (offset >= -height / 2.0f && offset <= height / 2.0f)
				{
					result.AddArc(x + startInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, height + 2.0f * offset, -180f, -90f);
					result.AddArc(x + startInset + lineWidth / 2.0f, y + height / 2.0f + offset, width, height - 2.0f * offset, -90f, 90f);
				}
				else
				{
					result.AddArc(x + startInset + lineWidth / 2.0f, y - height / 2.0f - offset, width, height + 2.0f * offset, -180f, -90f);
					result.AddArc(x + startInset + lineWidth / 2.0f, y + 3.0f * height / 2.0f - offset, width, 2.0f * offset - height, -270f, -90f);
				}
			}
		}
		// The caller receives the disposable GraphicsPath.
		return result;
	}

	private static void GetArrowInsets(ArrowStyle style, ArrowSizeKind sizeKind, MarkerKind lengthKind, LineStyle3 line, ref float widthInset, ref float lengthInset)
	{
		// For lines of weight 1 or less, the sizes depend on the arrow style. Heavier lines get a
		// fixed 3 or 5 whatever the style. A style not listed in a switch leaves the ref values as
		// they came in.
		if (line.Weight() <= 1.0f)
		{
			if (sizeKind == ArrowSizeKind.Narrow || sizeKind == ArrowSizeKind.Medium)
			{
				switch (style)
				{
					case ArrowStyle.Triangle:
					case ArrowStyle.Stealth:
					case ArrowStyle.Diamond:
					case ArrowStyle.Oval:
						widthInset = 4f;
						break;
					case ArrowStyle.Open:
						widthInset = 8f;
						break;
				}
			}
			else
			{
				// Wide arrows set lengthInset here, but the length block below assigns it again
				// for each of the five listed styles, so the later value is the one kept.
				switch (style)
				{
					case ArrowStyle.Triangle:
					case ArrowStyle.Stealth:
					case ArrowStyle.Diamond:
					case ArrowStyle.Oval:
						lengthInset = 4f;
						break;
					case ArrowStyle.Open:
						lengthInset = 8f;
						break;
				}
			}

			// The length setting decides the final lengthInset for listed styles: for example, a
			// Medium Triangle gives 6 and a long Open arrow gives 10.
			if (lengthKind == MarkerKind.Short)
			{
				switch (style)
				{
					case ArrowStyle.Triangle:
					case ArrowStyle.Stealth:
					case ArrowStyle.Diamond:
					case ArrowStyle.Oval:
						lengthInset = 4f;
						break;
					case ArrowStyle.Open:
						lengthInset = 8f;
						break;
				}
			}
			else if (lengthKind == MarkerKind.Medium)
			{
				switch (style)
				{
					case ArrowStyle.Triangle:
						lengthInset = 6f;
						break;
					case ArrowStyle.Stealth:
					case ArrowStyle.Diamond:
					case ArrowStyle.Oval:
						lengthInset = 4f;
						break;
					case ArrowStyle.Open:
						lengthInset = 10f;
						break;
				}
			}
			else
			{
				switch (style)
				{
					case ArrowStyle.Triangle:
					case ArrowStyle.Stealth:
					case ArrowStyle.Diamond:
					case ArrowStyle.Oval:
						lengthInset = 6f;
						break;
					case ArrowStyle.Open:
						lengthInset = 10f;
						break;
				}
			}
		}
		else
		{
			// For heavy lines, Narrow or Medium width gives 3 and anything else gives 5. Short or
			// Medium length gives 3 and anything else gives 5.
			if (sizeKind == ArrowSizeKind.Narrow || sizeKind == ArrowSizeKind.Medium)
			{
				widthInset = 3f;
			}
			else
			{
				widthInset = 5f;
			}

			if (lengthKind == MarkerKind.Short || lengthKind == MarkerKind.Medium)
			{
				lengthInset = 3f;
			}
			else
			{
				lengthInset = 5f;
			}
		}
	}

	internal override void Draw()
	{
		// Nothing is rendered when the line style reports IsNone. Otherwise the inherited Render
		// receives the canvas, the origin and the element's bounds size.
		if (!this.element.Spacing().IsNone())
		{
			this.Render(this.canvas, this.originX, this.originY, this.element.Bounds().Width, this.element.Bounds().Height);
		}
	}
}
