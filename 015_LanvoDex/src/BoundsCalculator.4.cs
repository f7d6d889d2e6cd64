/*
 * Walks a content tree as a visitor and records the largest absolute coordinate and size values it
 * meets, along with counts of operations and of groups met outside any group. Calculate clears the
 * totals and hands this visitor to the root segment. Each Visit method then counts itself and
 * feeds its values into two running maxima: MaxAbsX through UpdateMaxAbsX and MaxAbsY through
 * Measure(float). The shared inGroup flag is set by VisitChildren while a group's children are
 * walked. It decides whether groups, paths, Bezier segments and clips are counted, and whether
 * points also reach MaxAbsY.
 */
using LanvoDex.General.Paper.Drawing;
using System;
using System.Drawing;

internal class BoundsCalculator : ContentVisitor
{
	private int operationCount;

	private int shapeCount;

	private float maxAbsY;

	private float maxAbsX;

	private bool inGroup;

	public float MaxAbsX
	{
		get
		{
			return maxAbsX;
		}
	}

	public float MaxAbsY
	{
		get
		{
			return maxAbsY;
		}
	}

	public int OperationCount
	{
		get
		{
			return operationCount;
		}
	}

	public int ShapeCount
	{
		get
		{
			return shapeCount;
		}
	}

	public void Calculate(PathSegment segment)
	{
		Reset();
		// Reset leaves inGroup alone, so it is cleared here; a traversal that threw midway could
		// otherwise leave it true and suppress counts in the next run.
		inGroup = false;
		segment.__nad48ff99415b2f007dc35b7e(this);
	}

	private void Reset()
	{
		maxAbsX = 0f;
		maxAbsY = 0f;
		operationCount = 0;
		shapeCount = 0;
	}

	public override void VisitWrapper(Node2 node)
	{
		operationCount++;
		if (TransformMatrix.xul(node.GetTarget(), (TransformMatrix)null))
		{
			Measure(node.GetTarget());
		}
		if (node.GetContainer() != null)
		{
			Measure(node.GetContainer());
		}
		VisitChildren(node.__n4e07408562bedb8b60ce05c1());
	}

	private void Measure(PsHyperlink hyperlink)
	{
		Measure(hyperlink.GetArea());
	}

	/// <summary>
	/// Keeps the largest magnitude seen, starting from 0, so an empty tree yields 0. For example,
	/// with maxAbsX at 5 a value of -7 raises it to 7, while 3 leaves it unchanged.
	/// </summary>
	private void UpdateMaxAbsX(float value)
	{
		if (Math.Abs(value) > maxAbsX)
		{
			maxAbsX = Math.Abs(value);
		}
	}

	/// <summary>
	/// Same running maximum as UpdateMaxAbsX, but kept in maxAbsY.
	/// </summary>
	private void Measure(float value)
	{
		if (Math.Abs(value) > maxAbsY)
		{
			maxAbsY = Math.Abs(value);
		}
	}

	/// <summary>
	/// All four edges go to MaxAbsX, so a rectangle from Left -30 to Right 20 raises it to at least
	/// 30.
	/// </summary>
	private void Measure(RectangleF rectangle)
	{
		UpdateMaxAbsX(rectangle.Top);
		UpdateMaxAbsX(rectangle.Left);
		UpdateMaxAbsX(rectangle.Right);
		UpdateMaxAbsX(rectangle.Bottom);
	}

	private void Measure(TransformMatrix matrix)
	{
	}

	private void VisitChildren(BitmapData2 group)
	{
		if (group == null)
		{
			return;
		}
		if (TransformMatrix.xul(group.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
		{
			Measure(group.__nd4735e3a265e16eee03f5971());
		}
		// Saving and restoring, rather than clearing, keeps nested groups correct. An inner group
		// leaves inGroup true for the rest of the outer group's children, and only the outermost
		// call sets it back to false.
		bool wasInGroup = inGroup;
		inGroup = true;
		for (int i = 0; i < group.etr(); i++)
		{
			PathSegment segment = group.etq(i);
			segment.__nad48ff99415b2f007dc35b7e(this);
		}
		inGroup = wasInGroup;
	}

	public override void VisitResource(TextRun run)
	{
		operationCount++;
		VisitChildren(run.__n4e07408562bedb8b60ce05c1());
		if (TransformMatrix.xul(run.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
		{
			Measure(run.__nd4735e3a265e16eee03f5971());
		}
		if (run.eux() != null)
		{
			Measure(run.eux());
		}
		UpdateMaxAbsX(run.euy());
		Measure(run.evd());
	}

	private void Measure(FontMetrics metrics)
	{
	}

	public override void VisitGroup(BitmapData2 group)
	{
		// Groups nested in another group add to neither count, so ShapeCount reflects only groups
		// met outside any group.
		if (!inGroup)
		{
			operationCount++;
			shapeCount++;
		}
		if (TransformMatrix.xul(group.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
		{
			Measure(group.__nd4735e3a265e16eee03f5971());
		}
		if (group.eub() != null)
		{
			Measure(group.eub());
		}
		if (group.euc() != null)
		{
			Measure(group.euc());
		}
		VisitChildren(group.__n4e07408562bedb8b60ce05c1());
	}

	/// <summary>
	/// Only ShadingNode brushes contribute; a null brush or any other brush adds nothing.
	/// </summary>
	private void Measure(BrushBase brush)
	{
		if (brush == null)
		{
			return;
		}
		ShadingNode shading = brush as ShadingNode;
		if (shading == null)
		{
			return;
		}
		Measure(shading.kho());
		// The casts rely on BrushType matching the concrete class; a mismatch throws
		// InvalidCastException.
		switch (brush.BrushType())
		{
		case PsBrushType.LinearGradient:
			Measure(((LinearGradientBrushData)brush).scg());
			break;
		case PsBrushType.PathGradient:
			PathGradientBrush2 pathBrush = (PathGradientBrush2)brush;
			UpdateMaxAbsX(pathBrush.Center());
			// The boundary is walked with this same visitor, so its nodes add to the counts and
			// maxima under the current inGroup state.
			pathBrush.Boundary().__nad48ff99415b2f007dc35b7e(this);
			break;
		}
	}

	private void Measure(ClipRegion2 region)
	{
		UpdateMaxAbsX(region.otf());
	}

	public override void VisitPath(PathSegmentList path)
	{
		if (!inGroup)
		{
			operationCount++;
		}
		// Every point raises MaxAbsX from both coordinates, and inside a group it also raises
		// MaxAbsY. For example, point (4, -9) in a group sets both maxima to at least 9.
		foreach (PointF point in path.rvv())
		{
			UpdateMaxAbsX(point);
			if (inGroup)
			{
				Measure(point);
			}
		}
	}

	private void UpdateMaxAbsX(PointF point)
	{
		UpdateMaxAbsX(point.X);
		UpdateMaxAbsX(point.Y);
	}

	private void Measure(PointF point)
	{
		Measure(point.X);
		Measure(point.Y);
	}

	public override void VisitMatrix(BezierSegment2 segment)
	{
		if (!inGroup)
		{
			operationCount++;
		}
		// The four values always feed MaxAbsX; inside a group they also feed MaxAbsY, where the
		// different order does not change the maximum.
		UpdateMaxAbsX(segment.abdx().adnd());
		UpdateMaxAbsX(segment.abdx().adne());
		UpdateMaxAbsX(segment.abdx().adnf());
		UpdateMaxAbsX(segment.abdx().adnb());
		if (inGroup)
		{
			Measure(segment.abdx().adnd());
			Measure(segment.abdx().adne());
			Measure(segment.abdx().adnb());
			Measure(segment.abdx().adnf());
		}
	}

	public override void VisitCharacterRun(ImageElement image)
	{
		operationCount++;
		if (image.uol() != null)
		{
			Measure(image.uol());
		}
		UpdateMaxAbsX(image.uoc());
		Measure(image.uof());
	}

	private void Measure(SizeF size)
	{
		UpdateMaxAbsX(size.Width);
		UpdateMaxAbsX(size.Height);
	}

	public override void VisitLineCap(DestinationNameDecoder node)
	{
		operationCount++;
		UpdateMaxAbsX(node.oni());
	}

	public override void VisitLineJoin(LineJoinNode node)
	{
		operationCount++;
		UpdateMaxAbsX(node.aaeb());
	}

	public override void VisitCurveTo(CurveToNode node)
	{
		operationCount++;
		UpdateMaxAbsX(node.gof());
		Measure(node.unq());
	}

	public override void VisitLineSegment(LineToNode node)
	{
		operationCount++;
		UpdateMaxAbsX(node.gof());
		UpdateMaxAbsX(node.goo());
	}

	public override void VisitMoveTo(MoveToNode node)
	{
		operationCount++;
		UpdateMaxAbsX(node.gof());
	}

	public override bool VisitClosePath(ClosePathNode node)
	{
		operationCount++;
		return true;
	}

	public override void VisitEndPath(Document node)
	{
		operationCount++;
	}

	/// <summary>
	/// Clips add an operation only outside a group and contribute no values.
	/// </summary>
	public override void VisitClip(ClipNode node)
	{
		if (!inGroup)
		{
			operationCount++;
		}
	}
}
