/*
 * Measures a drawable tree by walking it with a visitor: the public Measure resets all counters,
 * then hands the visitor to the root's Accept, which dispatches to the Visit methods below. Two
 * running maxima are kept from absolute coordinate values: Measure(float) raises maxWidth and
 * Inspect(float) raises maxHeight, and every point, rectangle, size and pen overload funnels into
 * one of these two. itemCount and subpathCount count visited elements. The inClip flag is shared
 * state that is raised only while the children of a path handled by Measure(GraphicsPath2) are
 * visited, and it changes how paths, points, segments and ends are counted and measured.
 */
using System;
using System.Drawing;

internal class BoundsVisitor : ElementVisitor2
{
	/// <summary>
	/// Counts visited elements. Children visited inside a clip by VisitPath, VisitPoints,
	/// VisitBounds and VisitEnd are not counted, but every other Visit method always counts.
	/// </summary>
	private int itemCount;

	private int subpathCount;

	private float maxHeight;

	private float maxWidth;

	/// <summary>
	/// True only while Measure(GraphicsPath2) visits its children; it is saved and restored there
	/// so nested clips return to the outer state.
	/// </summary>
	private bool inClip;

	public float MaxWidth()
	{
		return maxWidth;
	}

	public float MaxHeight()
	{
		return maxHeight;
	}

	public int ItemCount()
	{
		return itemCount;
	}

	public int SubpathCount()
	{
		return subpathCount;
	}

	/// <summary>
	/// Entry point: the getters return stale results from an earlier drawable unless this runs
	/// first, because it is the only place the counters are cleared.
	/// </summary>
	public void Measure(IDrawable drawable)
	{
		ResetCounters();
		inClip = false;
		drawable.Accept(this);
	}

	private void ResetCounters()
	{
		maxWidth = 0f;
		maxHeight = 0f;
		itemCount = 0;
		subpathCount = 0;
	}

	public override void VisitGroup(DrawingElement element)
	{
		itemCount++;
		if (TransformMatrix.agyn(element.Source(), null))
		{
			Inspect(element.Source());
		}
		if (element.Owner() != null)
		{
			Inspect(element.Owner());
		}
		Measure(element.__n4e07408562bedb8b60ce05c1());
	}

	private void Inspect(PsHyperlink hyperlink)
	{
		Inspect(hyperlink.Bounds());
	}

	/// <summary>
	/// Raises maxWidth to |value|; for example, -7 after 5 leaves 7, and 3 after that leaves 7.
	/// </summary>
	private void Measure(float value)
	{
		if (Math.Abs(value) > maxWidth)
		{
			maxWidth = Math.Abs(value);
		}
	}

	private void Inspect(float value)
	{
		if (Math.Abs(value) > maxHeight)
		{
			maxHeight = Math.Abs(value);
		}
	}

	/// <summary>
	/// All four edges feed maxWidth; no edge touches maxHeight.
	/// </summary>
	private void Inspect(RectangleF rectangle)
	{
		Measure(rectangle.Top);
		Measure(rectangle.Left);
		Measure(rectangle.Right);
		Measure(rectangle.Bottom);
	}

	private void Inspect(TransformMatrix matrix)
	{
	}

	private void Measure(GraphicsPath2 path)
	{
		if (path == null)
		{
			return;
		}
		if (TransformMatrix.agyn(path.Source(), null))
		{
			Inspect(path.Source());
		}
		// Saves the caller's flag instead of setting it back to false, so a clip nested inside
		// another clip keeps inClip true for the rest of the outer clip's children.
		bool wasInClip = inClip;
		inClip = true;
		// Children are visited through Accept, so they reach the Visit methods with inClip set and
		// are not counted as items or subpaths there.
		for (int i = 0; i < path.hve(); i++)
		{
			IDrawable child = path[i];
			child.Accept(this);
		}
		inClip = wasInClip;
	}

	public override void VisitShape(TextRun5 run)
	{
		itemCount++;
		Measure(run.__n4e07408562bedb8b60ce05c1());
		if (TransformMatrix.agyn(run.Source(), null))
		{
			Inspect(run.Source());
		}
		if (run.hwm() != null)
		{
			Inspect(run.hwm());
		}
		Measure(run.hwn());
		Inspect(run.hws());
	}

	private void Inspect(FontMetrics2 metrics)
	{
	}

	public override void VisitPath(GraphicsPath2 path)
	{
		if (!inClip)
		{
			itemCount++;
			subpathCount++;
		}
		if (TransformMatrix.agyn(path.Source(), null))
		{
			Inspect(path.Source());
		}
		if (path.hvo() != null)
		{
			Inspect(path.hvo());
		}
		if (path.hvp() != null)
		{
			Inspect(path.hvp());
		}
		Measure(path.__n4e07408562bedb8b60ce05c1());
	}

	private void Inspect(Brush2 brush)
	{
		if (brush is TransformedBrush)
		{
			Inspect(((TransformedBrush)brush).Transform());
			// Only a TransformedBrush is examined; any other brush contributes nothing.
			switch (brush.BrushType())
			{
			case LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient:
			{
				LinearGradientBrush2 linearBrush = (LinearGradientBrush2)brush;
				Inspect(linearBrush.aaha());
				break;
			}
			case LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient:
			{
				RadialGradientFill radialFill = (RadialGradientFill)brush;
				Measure(radialFill.GetCenterPoint());
				// The centre brush is visited through Accept, so whatever element it dispatches to
				// is counted and measured like any other visited element.
				radialFill.GetCenterBrush().Accept(this);
				break;
			}
			}
		}
	}

	private void Inspect(Pen2 pen)
	{
		Measure(pen.wbo());
	}

	/// <summary>
	/// Outside a clip, a point (-3, 2) only raises maxWidth to 3. Inside a clip it also raises
	/// maxHeight to 3.
	/// </summary>
	public override void VisitPoints(PointSequence points)
	{
		if (!inClip)
		{
			itemCount++;
		}
		foreach (PointF point in points.aaao())
		{
			Measure(point);
			if (inClip)
			{
				Inspect(point);
			}
		}
	}

	private void Measure(PointF point)
	{
		Measure(point.X);
		Measure(point.Y);
	}

	private void Inspect(PointF point)
	{
		Inspect(point.X);
		Inspect(point.Y);
	}

	public override void VisitBounds(BezierSegment segment)
	{
		if (!inClip)
		{
			itemCount++;
		}
		Measure(segment.albd().ansf());
		Measure(segment.albd().ansg());
		Measure(segment.albd().ansh());
		Measure(segment.albd().ansd());
		// Only inside a clip are the four segment values also fed to maxHeight. The order differs
		// from the Measure calls above, but a running maximum does not depend on order.
		if (inClip)
		{
			Inspect(segment.albd().ansf());
			Inspect(segment.albd().ansg());
			Inspect(segment.albd().ansd());
			Inspect(segment.albd().ansh());
		}
	}

	public override void VisitText(ImageElement element)
	{
		itemCount++;
		if (element.adhv() != null)
		{
			Inspect(element.adhv());
		}
		Measure(element.adhm());
		Inspect(element.adhp());
	}

	/// <summary>
	/// Width and height both go to maxWidth, not maxHeight.
	/// </summary>
	private void Inspect(SizeF size)
	{
		Measure(size.Width);
		Measure(size.Height);
	}

	public override void VisitImage(ScriptAction action)
	{
		itemCount++;
		Measure(action.Origin());
	}

	public override void VisitFill(ElementNode node)
	{
		itemCount++;
		Measure(node.ajsb());
	}

	public override void VisitStroke(GraphicElement element)
	{
		itemCount++;
		Measure(element.kkb());
		Inspect(element.adha());
	}

	public override void VisitLayer(ILayerNode layer)
	{
		itemCount++;
		Measure(layer.kkb());
		Measure(layer.kkk());
	}

	public override void VisitGlyph(FormElement element)
	{
		itemCount++;
		Measure(element.kkb());
	}

	/// <summary>
	/// Counts the node, then always returns true.
	/// </summary>
	public override bool VisitUnknown(IUnknownNode node)
	{
		itemCount++;
		return true;
	}

	public override void VisitMarker(Block block)
	{
		itemCount++;
	}

	public override void VisitEnd(PathSegment3 segment)
	{
		if (!inClip)
		{
			itemCount++;
		}
	}
}
