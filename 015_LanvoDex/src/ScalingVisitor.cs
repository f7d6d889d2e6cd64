/*
 * Multiplies the coordinates, sizes, rectangles, line widths and transforms of a drawing tree by
 * one zoom factor, walking the tree as a visitor. ScaleBy stores the factor, clears the visited
 * table and hands the visitor to the root's Accept. ConvertUnits derives that factor from two unit
 * values. Each Visit method scales its own node and, where it has one, recurses into its child.
 * The visited table makes sure each node, pen, brush or font metrics object reached twice through
 * shared references is scaled only once per call. Font metrics change only while Dirty is true.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class ScalingVisitor : ElementVisitor2
{
	private bool dirty;
	private float actualZoom;
	[System.Runtime.CompilerServices.SpecialName]
	public bool Dirty()
	{
		return dirty;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Dirty(bool A_0)
	{
		dirty = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private float ActualZoom()
	{
		return actualZoom;
	}
	[System.Runtime.CompilerServices.SpecialName]
	private void ActualZoom(float A_0)
	{
		actualZoom = A_0;
	}
	public void ConvertUnits(IDrawable psShape, PsUnits oldUnits, PsUnits newUnits)
	{
		if(oldUnits == newUnits)
		{
			return;
		}

		// Both enum values are cast to int and divided as doubles. For example, old value 4 and
		// new value 8 give a factor of 2.
		ScaleBy(psShape, (double)(int)newUnits/(double)(int)oldUnits);
	}

	public void ScaleBy(IDrawable psShape, double oldApsToNewAps)
	{
		// An exact factor of 1 skips the walk, and the zoom and visited table from the last call
		// stay as they were.
		if(oldApsToNewAps == 1)
		{
			return;
		}

		// Clearing must come before the walk, or objects seen in an earlier call would be skipped
		// and left unscaled.
		Clear();
		ActualZoom((float)oldApsToNewAps);
		psShape.Accept(this);
	}

	private void Clear()
	{
		visitedObjects.Clear();
	}

	public override void VisitGroup(DrawingElement element)
	{
		if(AnalizeVisit(element))
		{
			return;
		}

		// Source and Owner are replaced by scaled copies before the child is visited.
		element.Next(Scale(element.Source()));
		element.Owner(Scale(element.Owner()));
		if(element.Child() != null)
		{
			element.Child().Accept(this);
		}
	}

	public RectangleF ScaleRect(RectangleF r)
	{
		// All four fields are multiplied, so at zoom 2 the rectangle (1, 2, 10, 5) becomes (2, 4,
		// 20, 10).
		return new RectangleF(r.X * ActualZoom(), r.Y * ActualZoom(), r.Width * ActualZoom(), r.Height * ActualZoom());
	}

	public override void VisitShape(TextRun5 run)
	{
		if(AnalizeVisit(run))
		{
			return;
		}

		// The child is visited before this run's own transform, font, link and bounds are scaled.
		if(run.Child() != null)
		{
			run.Child().Accept(this);
		}

		run.Update(Scale(run.Source()));
		if(run.Font() != null)
		{
			Scale(run.Font());
		}

		run.Update(Scale(run.Link()));
		run.Update(ScaleRect(run.Bounds()));
	}

	public override void VisitPath(GraphicsPath2 path)
	{
		if(AnalizeVisit(path))
		{
			return;
		}

		path.Update(Scale(path.Source()));
		if(path.Brush() != null)
		{
			Scale(path.Brush());
		}

		if(path.Pen() != null)
		{
			Scale(path.Pen());
		}

		if(path.Child() != null)
		{
			path.Child().Accept(this);
		}
	}

	public override void VisitPoints(PointSequence sequence)
	{
		if(AnalizeVisit(sequence))
		{
			return;
		}

		// Each entry is cast to PointF, scaled and written back at the same index, so the list is
		// changed in place.
		for(int i = 0; i < sequence.Points().Count; i++)
		{
			sequence.Points()[i] = Scale((PointF)sequence.Points()[i]);
		}
	}

	public override void VisitTransform(BezierSegment segment)
	{
		if(AnalizeVisit(segment))
		{
			return;
		}

		// The four scaled points go into a fresh segment value, which is stored back in one
		// assignment.
		BezierSegment2 points = default(BezierSegment2);
		points.Start(Scale(segment.Segment().Start()));
		points.Control1(Scale(segment.Segment().Control1()));
		points.Control2(Scale(segment.Segment().Control2()));
		points.End(Scale(segment.Segment().End()));
		segment.Segment(points);
	}

	public override void VisitBounds(ImageElement image)
	{
		if(AnalizeVisit(image))
		{
			return;
		}

		image.Update(Scale(image.Transform()));
		image.Update(Scale(image.Link()));
		image.Update(ScaleRect(image.Bounds()));
	}

	public override void VisitSpacing(ScriptAction action)
	{
		if(AnalizeVisit(action))
		{
			return;
		}

		action.Origin(Scale(action.Origin()));
	}

	public override void VisitOffset(ElementNode node)
	{
		if(AnalizeVisit(node))
		{
			return;
		}

		node.Offset(Scale(node.Offset()));
	}

	public override void VisitMargins(GraphicElement element)
	{
		if(AnalizeVisit(element))
		{
			return;
		}

		element.Bounds(ScaleRect(element.Bounds()));
		element.Margins(Scale(element.Margins()));
	}

	public override void VisitLineWidth(ILayerNode layer)
	{
		if(AnalizeVisit(layer))
		{
			return;
		}

		layer.Bounds(ScaleRect(layer.Bounds()));
		// The width is multiplied directly, so 0.5 at zoom 4 becomes 2.
		layer.LineWidth(layer.LineWidth() * ActualZoom());
	}

	public override void VisitMeasure(FormElement element)
	{
		if(AnalizeVisit(element))
		{
			return;
		}

		element.Bounds(ScaleRect(element.Bounds()));
	}

	private PsHyperlink Scale(PsHyperlink link)
	{
		if(link != null)
		{
			return new PsHyperlink(ScaleRect(link.Bounds()), link.Destination());
		}

		return null;
	}

	private TransformMatrix Scale(TransformMatrix s)
	{
		// A missing matrix stays null instead of being cloned.
		if(TransformMatrix.AreEqual(s, null))
		{
			return null;
		}

		TransformMatrix result = s.Clone();
		// Appending a scale by z and prepending one by 1/z leaves the matrix's linear part alone
		// and multiplies only its translation. At zoom 2, an offset of (10, 5) becomes (20, 10),
		// while any rotation or stretch is kept as is.
		result.Scale(ActualZoom(), ActualZoom(), MatrixOrder.Append);
		result.Scale((float)(1d / ActualZoom()), (float)(1d / ActualZoom()), MatrixOrder.Prepend);
		return result;
	}

	private void Scale(FontMetrics2 metrics)
	{
		if(AnalizeVisit(metrics))
		{
			return;
		}

		// The metrics are marked visited even when Dirty is false, so a later visit in the same
		// walk will not scale them either.
		if(dirty)
		{
			metrics.Scale(ActualZoom());
		}
	}

	private void Scale(Brush2 psBrush)
	{
		if(psBrush == null)
		{
			return;
		}

		// Only transformed brushes carry geometry. Any other brush is returned before being
		// recorded as visited.
		if(!(psBrush is TransformedBrush))
		{
			return;
		}

		if(AnalizeVisit(psBrush))
		{
			return;
		}

		TransformedBrush transformedBrush = (TransformedBrush)psBrush;
		transformedBrush.Transform(Scale(transformedBrush.Transform()));
		// Every transformed brush has its transform scaled. A linear gradient also scales its
		// rectangle, and a path gradient scales its center point and passes its center brush
		// through the visitor. Other brush types stop after the transform.
		switch(psBrush.BrushType())
		{
			case PsBrushType.LinearGradient:
				LinearGradientBrush2 linearBrush = (LinearGradientBrush2)psBrush;
				linearBrush.Rectangle(ScaleRect(linearBrush.Rectangle()));
				return;
			case PsBrushType.PathGradient:
				RadialGradientFill radialFill = (RadialGradientFill)psBrush;
				radialFill.SetCenterPoint(Scale(radialFill.GetCenterPoint()));
				radialFill.GetCenterBrush().Accept(this);
				return;
		}
	}

	private void Scale(Pen2 psPen)
	{
		if(AnalizeVisit(psPen))
		{
			return;
		}

		psPen.Width(psPen.Width() * ActualZoom());
	}

	private PointF Scale(PointF point)
	{
		return new PointF(point.X * ActualZoom(), point.Y * ActualZoom());
	}

	private SizeF Scale(SizeF size)
	{
		return new SizeF(size.Width * ActualZoom(), size.Height * ActualZoom());
	}

	/// <summary>
	/// Returns true when the object was already seen. Otherwise it records the object and returns
	/// false. Hashtable matches keys by Equals and GetHashCode and rejects a null key, so callers
	/// pass only non-null objects.
	/// </summary>
	private bool AnalizeVisit(object s)
	{
		if(visitedObjects.Contains(s))
		{
			return true;
		}
		visitedObjects.Add(s, null);
		return false;
	}

	private readonly Hashtable visitedObjects = new Hashtable();
}
