/*
 * Rasterizes a glyph outline onto a PageSurface built from the renderer's dpi and font size.
 * Render scales three outline metrics by surface.acnn() over thy() and stores them on the surface.
 * When AppOptions enables it, Render then hints: HintStems first moves each stem span and box so
 * one edge lands on a whole pixel, and HintRun then snaps each element's coordinates against the
 * items attached to it. DrawOutline finally walks the elements with a current point, sampling
 * lines and cubic curves at fixed steps and passing floored pixel cells to surface.acnq depending
 * on each sample's direction and fractional position. AppOptions.ius() is read again at every use,
 * so its settings steer hinting, sampling density and plotting.
 */
using System;

/// <summary>
/// Hinting writes through the outline's own items and elements with their setters, while each
/// Render call creates a new PageSurface.
/// </summary>
internal class PageRenderer
{
	/// <summary>
	/// Stores the arguments without checks; dpi and fontSize feed both the PageSurface made in
	/// Render and ToPixels.
	/// </summary>
	public PageRenderer(GlyphOutline outline, int dpi, double fontSize)
	{
		this.outline = outline;
		this.dpi = dpi;
		this.fontSize = fontSize;
	}

	public PageSurface Render()
	{
		PageSurface surface = new PageSurface(this.dpi, this.fontSize);
		// Every font-unit-to-pixel conversion here divides by this value, so it must not be zero.
		int unitsPerEm = this.outline.thy();
		// Read once before the setters below, so all three metrics use the surface's starting
		// value even though a later call uses an overload of acnn.
		double scale = surface.acnn();
		surface.acnq((int)Math.Floor(this.outline.tht() * scale / (double)unitsPerEm));
		surface.acnn((int)Math.Floor(this.outline.thu() * scale / (double)unitsPerEm));
		// Here the product is cast to int before an integer division, which truncates toward zero:
		// 300 * 16 / 1000 gives 4, and -300 * 16 / 1000 gives -4 rather than -5.
		surface.acnm((int)(this.outline.thv() * scale) / unitsPerEm);
		if (AppOptions.ius().iuw())
		{
			// All stem lists are adjusted before HintRun snaps the run's coordinates.
			if (this.outline.tia().Count > 0)
			{
				foreach (TypedObjectList list in this.outline.tia())
				{
					this.HintStems(list, surface);
				}
				this.HintRun(this.outline.thq().tfa());
			}
		}
		if (AppOptions.ius().ivc())
		{
			this.DrawOutline(this.outline.thq(), surface, unitsPerEm, scale);
		}
		return surface;
	}

	public double ToPixels(double value)
	{
		// Points to pixels: fontSize 12 at dpi 96 gives 16 pixels per em, so value 530 with thy()
		// 1000 gives 8.48, truncated to 8.
		double pixelsPerEm = this.fontSize * (double)this.dpi / 72.0;
		return (double)((int)(value * pixelsPerEm / (double)this.outline.thy()));
	}

	private void DrawOutline(TextLine2 line, PageSurface surface, int unitsPerEm, double scale)
	{
		// The current point starts at the origin and moves to the end of each drawn element; a
		// Block only moves it, and element types not matched below leave it unchanged.
		double x = 0.0;
		double y = 0.0;
		foreach (Element2 element in line.tfa())
		{
			Block block = element as Block;
			if (block != null)
			{
				x = block.qjx();
				y = block.qjz();
			}
			else
			{
				BoxMetrics curve = element as BoxMetrics;
				if (curve != null)
				{
					// The cubic's first control point is (tfi, tfk), its second is (tfm, tfj), and
					// it ends at (tfo, tfp).
					this.DrawCurve(surface, scale, unitsPerEm, x, y, curve.tfi(), curve.tfk(), curve.tfm(), curve.tfj(), curve.tfo(), curve.tfp());
					x = curve.tfo();
					y = curve.tfp();
				}
				else
				{
					ClosePathSegment close = element as ClosePathSegment;
					if (close != null)
					{
						this.DrawSegment(surface, scale, unitsPerEm, x, y, close.tft(), close.tfv());
						x = close.tft();
						y = close.tfv();
					}
					else
					{
						LineSegment2 segment = element as LineSegment2;
						if (segment != null)
						{
							this.DrawSegment(surface, scale, unitsPerEm, x, y, segment.aowt(), segment.aowv());
							x = segment.aowt();
							y = segment.aowv();
						}
					}
				}
			}
		}
	}

	private void DrawSegment(PageSurface surface, double scale, int unitsPerEm, double x0, double y0, double x1, double y1)
	{
		double prevX = 0.0;
		double prevY = 0.0;
		int count = 0;
		// A segment that changes more along y, including a vertical one, steps along y instead of
		// x, so a steep segment gets as many points as its height needs.
		if (x0 == x1 || Math.Abs(y1 - y0) > Math.Abs(x1 - x0))
		{
			// iut() must be positive for this loop to end, and the inclusive bound samples the end
			// point whenever a step lands on it. Example: (0,0) to (10,40) with step 10 samples y
			// 0, 10, 20, 30, 40 at x 0, 2.5, 5, 7.5, 10.
			for (double y = y0; (y1 > y0) ? (y <= y1) : (y >= y1); y += ((y1 > y0) ? AppOptions.ius().iut() : (-AppOptions.ius().iut())))
			{
				double x = (x0 == x1) ? x0 : (x1 - x0) * ((y - y0) / (y1 - y0)) + x0;
				// The first two samples are never plotted; each later one gets its direction flags
				// by comparing against the sample before it.
				if (count > 1)
				{
					this.PlotLinePoint(surface, scale, unitsPerEm, x, y, x > prevX, y > prevY);
				}
				prevX = x;
				prevY = y;
				count++;
			}
		}
		else
		{
			for (double x = x0; (x1 > x0) ? (x <= x1) : (x >= x1); x += ((x1 > x0) ? AppOptions.ius().iut() : (-AppOptions.ius().iut())))
			{
				// Linear interpolation of y at x; x1 - x0 is never zero here because equal x
				// values and steeper segments took the branch above.
				double y = (y1 - y0) * ((x - x0) / (x1 - x0)) + y0;
				if (count > 1)
				{
					this.PlotLinePoint(surface, scale, unitsPerEm, x, y, x > prevX, y > prevY);
				}
				prevX = x;
				prevY = y;
				count++;
			}
		}
	}

	public void DrawCurve(PageSurface surface, double scale, int unitsPerEm, double x0, double y0, double control1X, double control1Y, double control2X, double control2Y, double x3, double y3)
	{
		double prevX = 0.0;
		double prevY = 0.0;
		// Power-basis coefficients of the cubic Bezier, so x(t) = ax·t³ + bx·t² + cx·t + x0, which
		// yields x0 at t = 0 and x3 at t = 1.
		double cx = 3.0 * (control1X - x0);
		double cy = 3.0 * (control1Y - y0);
		double bx = 3.0 * (control2X - control1X) - cx;
		double by = 3.0 * (control2Y - control1Y) - cy;
		double ax = x3 - x0 - cx - bx;
		double ay = y3 - y0 - cy - by;
		int steps = (int)AppOptions.ius().iuv();
		// Dividing by steps - 1 makes t run from 0 to 1 inclusive: iuv() 5 gives t = 0, 0.25, 0.5,
		// 0.75, 1.
		double step = 1.0 / ((double)steps - 1.0);
		for (int i = 0; i < steps; i++)
		{
			double t = (double)i * step;
			double x = ax * Math.Pow(t, 3.0) + bx * Math.Pow(t, 2.0) + cx * t + x0;
			double y = ay * Math.Pow(t, 3.0) + by * Math.Pow(t, 2.0) + cy * t + y0;
			// As with lines, the first two samples are skipped.
			if (i > 1)
			{
				this.PlotCurvePoint(surface, scale, unitsPerEm, x, y, x > prevX, y > prevY);
			}
			prevX = x;
			prevY = y;
		}
	}

	private void PlotLinePoint(PageSurface surface, double scale, int unitsPerEm, double x, double y, bool increasingX, bool increasingY)
	{
		// The ivd() option swaps both direction flags, so each direction uses the opposite
		// direction's thresholds.
		if (AppOptions.ius().ivd())
		{
			increasingX = !increasingX;
			increasingY = !increasingY;
		}
		// Converts font units to pixels and splits each coordinate into a cell and a fraction: x
		// 530 with scale 16 and unitsPerEm 1000 gives 8.48, so cell 8 and fractionX 0.48.
		double px = x * scale / (double)unitsPerEm;
		double py = y * scale / (double)unitsPerEm;
		double fractionX = px - Math.Floor(px);
		double fractionY = py - Math.Floor(py);
		px = Math.Floor(px);
		py = Math.Floor(py);
		// Each direction uses its own window on the fractions: moving up and right, px 3.4 and py
		// 7.2 give fractions 0.4 and 0.2, which pass and plot cell (3, 7).
		if (increasingY)
		{
			if (increasingX)
			{
				if (fractionX > 0.2 && fractionY < 0.5)
				{
					surface.acnq((int)px, (int)py);
				}
			}
			else if (fractionX > 0.3 && fractionY > 0.5)
			{
				surface.acnq((int)px, (int)py);
			}
		}
		else if (increasingX)
		{
			if (fractionX < 0.7 && fractionY < 0.5)
			{
				surface.acnq((int)px, (int)py);
			}
		}
		else if (fractionX < 0.9 && fractionY > 0.5)
		{
			surface.acnq((int)px, (int)py);
		}
	}

	private void PlotCurvePoint(PageSurface surface, double scale, int unitsPerEm, double x, double y, bool increasingX, bool increasingY)
	{
		if (AppOptions.ius().ivd())
		{
			increasingX = !increasingX;
			increasingY = !increasingY;
		}
		double px = x * scale / (double)unitsPerEm;
		double py = y * scale / (double)unitsPerEm;
		double fractionX = px - Math.Floor(px);
		double fractionY = py - Math.Floor(py);
		px = Math.Floor(px);
		py = Math.Floor(py);
		// Curve thresholds are tighter in y; when increasingY is true but increasingX is false, no
		// branch passes a cell.
		if (increasingY)
		{
			if (increasingX)
			{
				if (fractionX > 0.2 && fractionY < 0.3)
				{
					surface.acnq((int)px, (int)py);
				}
				else if (fractionX > 0.5 && fractionY < 0.3)
				{
					surface.acnq((int)px, (int)py + 1);
				}
			}
		}
		else if (increasingX)
		{
			if (fractionX < 0.7 && fractionY < 0.5)
			{
				surface.acnq((int)px, (int)py);
			}
		}
		else if (fractionX > 0.5 && fractionY > 0.5)
		{
			surface.acnq((int)px, (int)py);
		}
	}

	private void HintRun(RunSequence run)
	{
		// Elements with no attached item list are left as they are.
		foreach (Element2 element in run)
		{
			if (element.__n6b86b273ff34fce19d6b804e() == null)
			{
				continue;
			}
			Block block = element as Block;
			if (block != null)
			{
				// y is snapped first, and the snapped y is what SnapX uses to find other elements
				// on the same row.
				block.qjz(this.SnapY(element, block.qjz()));
				block.qjy(this.SnapX(element, block.qjx(), block.qjz(), this.outline.thq().tfa()));
			}
			else
			{
				LineSegment2 segment = element as LineSegment2;
				if (segment != null)
				{
					segment.aowv(this.SnapY(element, segment.aowv()));
					segment.aowu(this.SnapX(element, segment.aowt(), segment.aowv(), this.outline.thq().tfa()));
				}
				else
				{
					BoxMetrics curve = element as BoxMetrics;
					if (curve != null)
					{
						// Each of the curve's three points is snapped the same way, y and then x.
						curve.tfl(this.SnapY(element, curve.tfk()));
						curve.tfj(this.SnapX(element, curve.tfi(), curve.tfk(), this.outline.thq().tfa()));
						curve.tfm(this.SnapY(element, curve.tfj()));
						curve.tfn(this.SnapX(element, curve.tfm(), curve.tfj(), this.outline.thq().tfa()));
						curve.tfk(this.SnapY(element, curve.tfp()));
						curve.tfi(this.SnapX(element, curve.tfo(), curve.tfp(), this.outline.thq().tfa()));
					}
					else
					{
						ClosePathSegment close = element as ClosePathSegment;
						if (close != null)
						{
							close.tfv(this.SnapY(element, close.tfv()));
							close.tfu(this.SnapX(element, close.tft(), close.tfv(), this.outline.thq().tfa()));
						}
					}
				}
			}
		}
	}

	private double SnapX(Element2 element, double x, double y, RunSequence run)
	{
		// The first BoxItem that accepts x through __n5feceb66ffc86f38d952786c supplies the
		// result.
		foreach (LayoutItem item in element.__n6b86b273ff34fce19d6b804e())
		{
			BoxItem box = item as BoxItem;
			if (box == null)
			{
				continue;
			}
			if (box.__n5feceb66ffc86f38d952786c(x))
			{
				return box.__n6b86b273ff34fce19d6b804e(x);
			}
			// With iuu() set, x may instead be paired with another element on the far side of the
			// same box.
			if (!AppOptions.ius().iuu())
			{
				continue;
			}
			double distance;
			bool before;
			this.MeasureToBox(box, x, out distance, out before);
			double otherDistance;
			bool otherBefore;
			foreach (Element2 other in run)
			{
				// Reference comparison keeps the element from pairing with itself.
				if ((object)other == (object)element)
				{
					continue;
				}
				Block block = other as Block;
				if (block != null)
				{
					// Only elements whose y NumberUtil.lkp accepts against this y with iva() are
					// considered.
					if (NumberUtil.lkp(y, block.qjz(), AppOptions.ius().iva()))
					{
						this.MeasureToBox(box, block.qjx(), out otherDistance, out otherBefore);
						// When the two points lie on opposite sides of the box at distances lkp
						// accepts, both are shifted by aeis(); the first such pair ends the
						// search.
						if (before != otherBefore && NumberUtil.lkp(Math.Abs(distance), Math.Abs(otherDistance), AppOptions.ius().iva()))
						{
							block.qjy(block.qjx() + box.aeis());
							return x + box.aeis();
						}
					}
				}
				else
				{
					LineSegment2 segment = other as LineSegment2;
					if (segment != null)
					{
						if (NumberUtil.lkp(y, segment.aowv(), AppOptions.ius().iva()))
						{
							this.MeasureToBox(box, segment.aowt(), out otherDistance, out otherBefore);
							if (before != otherBefore && NumberUtil.lkp(Math.Abs(distance), Math.Abs(otherDistance), AppOptions.ius().iva()))
							{
								segment.aowu(segment.aowt() + box.aeis());
								return x + box.aeis();
							}
						}
					}
					else
					{
						ClosePathSegment close = other as ClosePathSegment;
						if (close != null && NumberUtil.lkp(y, close.tfv(), AppOptions.ius().iva()))
						{
							this.MeasureToBox(box, close.tft(), out otherDistance, out otherBefore);
							if (before != otherBefore && NumberUtil.lkp(Math.Abs(distance), Math.Abs(otherDistance), AppOptions.ius().iva()))
							{
								close.tfu(close.tft() + box.aeis());
								return x + box.aeis();
							}
						}
					}
				}
			}
		}
		// No box matched and no pair was found, so x stays as it was.
		return x;
	}

	/// <summary>
	/// With aeip() 100 and aeiq() 50: x 90 gives before and 10; x 170 gives 20; x 120 gives -30,
	/// which is why callers compare absolute distances.
	/// </summary>
	private void MeasureToBox(BoxItem box, double x, out double distance, out bool before)
	{
		before = false;
		if (x < box.aeip())
		{
			before = true;
			distance = box.aeip() - x;
			return;
		}
		distance = x - (box.aeip() + box.aeiq());
	}

	private double SnapY(Element2 element, double y)
	{
		// The first SpanItem that accepts y replaces it; otherwise y is returned unchanged.
		foreach (LayoutItem item in element.__n6b86b273ff34fce19d6b804e())
		{
			SpanItem span = item as SpanItem;
			if (span == null)
			{
				continue;
			}
			if (span.__n5feceb66ffc86f38d952786c(y))
			{
				return span.__n6b86b273ff34fce19d6b804e(y);
			}
		}
		return y;
	}

	private void HintStems(TypedObjectList list, PageSurface surface)
	{
		int unitsPerEm = this.outline.thy();
		double scale = surface.acnn();
		// Font units per pixel: thy() 1000 and scale 16 give 62.5.
		double unit = (double)unitsPerEm / scale;
		foreach (LayoutItem item in list)
		{
			SpanItem span = item as SpanItem;
			if (span != null)
			{
				double start = span.aeiz() * scale / (double)unitsPerEm;
				double startRounded = Math.Round(start);
				double end = (span.aeiz() + span.aejd()) * scale / (double)unitsPerEm;
				double endRounded = Math.Round(end);
				double offset = AppOptions.ius().iux();
				bool snappedStart;
				// The edge nearer a whole pixel is snapped. Example: aeiz() 100 and aejd() 90 at
				// scale 16 put the start at 1.6 and the end at 3.04, so the end wins and aejc
				// becomes 187.5 - 90 + offset, with offset negated because aejd() is positive.
				if (Math.Abs(start - startRounded) < Math.Abs(end - endRounded))
				{
					if (span.aejd() < 0.0)
					{
						offset = -offset;
					}
					span.aejc((double)unitsPerEm * startRounded / scale + offset);
					span.aeja(span.aejb() - span.aeiz());
					snappedStart = true;
				}
				else
				{
					if (span.aejd() > 0.0)
					{
						offset = -offset;
					}
					span.aejc((double)unitsPerEm * endRounded / scale - span.aejd() + offset);
					span.aeja(span.aejb() - span.aeiz());
					snappedStart = false;
				}
				// The length is quantized only when it is within half a pixel above a whole number
				// of pixels: |aeja()| 130 with unit 62.5 gives steps 2 and a remainder of 5, under
				// 31.25.
				if (AppOptions.ius().ivb() && Math.Abs(span.aeja()) > unit)
				{
					int steps = (int)(Math.Abs(span.aeja()) / unit);
					if (steps > 0 && Math.Abs(span.aeja()) - (double)steps * unit < unit / 2.0)
					{
						span.aeiz((double)steps * unit - AppOptions.ius().iva());
						if (span.aeja() < 0.0)
						{
							span.aeiz(-span.aejd());
						}
						if (!snappedStart)
						{
							double length = Math.Abs(span.aeja() - span.aejd());
							double start2 = span.aejb();
							span.aejc(start2 + ((span.aeja() > 0.0) ? length : (-length)));
						}
					}
				}
				continue;
			}
			// Boxes go through the same edge choice and quantizing, using aeip, aeit, aeis, aeir
			// and aeiq.
			BoxItem box = item as BoxItem;
			if (box != null)
			{
				double start = box.aeip() * scale / (double)unitsPerEm;
				double startRounded = Math.Round(start);
				double end = (box.aeip() + box.aeit()) * scale / (double)unitsPerEm;
				double endRounded = Math.Round(end);
				double offset = AppOptions.ius().iux();
				bool snappedStart;
				if (Math.Abs(start - startRounded) < Math.Abs(end - endRounded))
				{
					if (box.aeit() < 0.0)
					{
						offset = -offset;
					}
					box.aeis((double)unitsPerEm * startRounded / scale + offset);
					box.aeip(box.aeir() - box.aeip());
					snappedStart = true;
				}
				else
				{
					if (box.aeit() > 0.0)
					{
						offset = -offset;
					}
					box.aeis((double)unitsPerEm * endRounded / scale - box.aeit() + offset);
					box.aeip(box.aeir() - box.aeip());
					snappedStart = false;
				}
				if (AppOptions.ius().ivb() && Math.Abs(box.aeiq()) > unit)
				{
					int steps = (int)(Math.Abs(box.aeiq()) / unit);
					if (steps > 0 && Math.Abs(box.aeiq()) - (double)steps * unit < unit / 2.0)
					{
						box.aeiq((double)steps * unit - AppOptions.ius().iva());
						if (box.aeiq() < 0.0)
						{
							box.aeiq(-box.aeit());
						}
						if (!snappedStart)
						{
							double length = Math.Abs(box.aeiq() - box.aeit());
							double start2 = box.aeir();
							box.aeis(start2 + ((box.aeiq() > 0.0) ? length : (-length)));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Supplies the metrics, the units-per-em divisor, the stem lists and the run of elements.
	/// </summary>
	private GlyphOutline outline;

	/// <summary>
	/// Together with fontSize, fixes the pixels per em used by ToPixels.
	/// </summary>
	private int dpi;

	private double fontSize;
}
