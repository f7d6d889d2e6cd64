/*
 * Collects the axis-aligned bounding box of drawing calls instead of rendering them. Each
 * supported drawing override reduces its shape to a few points: rectangle corners, segment ends,
 * text corners or arc extremes. Most points are padded by half the current pen width and passed
 * through base.jct().roo().rnc() before IncludePoint widens four running min/max fields. Text
 * corners instead go through a matrix built for each string and are added with no padding. Path,
 * clip, transform and state calls throw InvalidOperationException, so read Bounds() only after the
 * drawing calls have run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class BoundsCalculator : GdiRendererBase
{
	/// <summary>
	/// The four limits start at the opposite float extremes, so the first included point replaces
	/// all of them.
	/// </summary>
	private float maxY = -3.4028235E+38f;
	private float minX = 3.4028235E+38f;
	private float maxX = -3.4028235E+38f;
	private float minY = 3.4028235E+38f;
	/// <summary>
	/// Until some point has been included, the fields still hold their starting extremes, so the
	/// rectangle is inverted.
	/// </summary>
	internal RectangleF Bounds()
	{
		return RectangleF.FromLTRB(minX, minY, maxX, maxY);
	}
	internal BoundsCalculator(PageInfo A_0, bool A_1) : base(A_0, A_1)
	{
	}
	internal override void DrawString(PointF A_0, string A_1, SizeF[] A_2, GdiGraphicsMode A_3, float A_4, float A_5)
	{
		this.AddStringBounds(A_0, A_1, A_2, A_3, A_4, A_5);
	}
	internal override void DrawBrushAt(PointF A_0, ArgbColor A_1)
	{
		// Only the single point is recorded, padded by half the pen width on every side.
		this.StrokePoint(A_0, this.GetHalfPenWidth());
	}
	internal override void DrawLineTo(PointF A_0)
	{
		// The bounding box of a segment is the box of its two ends, so only the current position
		// base.jct().ron() and the target are recorded.
		float halfWidth = this.GetHalfPenWidth();
		this.StrokePoints(new PointF[]
		{
			base.jct().ron(),
			A_0
		}, halfWidth);
	}
	internal override void DrawRectangle(RectangleF A_0)
	{
		this.AddRectangle(A_0);
	}
	internal override void FillRectangle(RectangleF A_0)
	{
		this.AddRectangle(A_0);
	}
	internal override void StrokeRectangle(RectangleF A_0)
	{
		this.AddRectangle(A_0);
	}
	internal override void DrawShape(GdiRegion A_0, Pen2 A_1, BrushElement A_2)
	{
		// The region is reduced to its own bounding rectangle; the pen and brush arguments are not
		// consulted.
		this.AddRectangle(A_0.Bounds());
	}
	internal override void StrokePolyline(PointF[] A_0)
	{
		this.StrokePoints(A_0, this.GetHalfPenWidth());
	}
	internal override void FillPolygon(PointF[] A_0)
	{
		// A fill still gets pen-width padding here, the same as a stroked polyline.
		this.StrokePoints(A_0, this.GetHalfPenWidth());
	}
	internal override void DrawPaths(PointF[][] A_0)
	{
		this.FillPathSets(A_0, this.GetHalfPenWidth());
	}
	internal override void DrawPolyline(PointF[] A_0)
	{
		this.StrokePoints(A_0, this.GetHalfPenWidth());
	}
	internal override void StrokePaths(PointF[][] A_0)
	{
		this.FillPathSets(A_0, this.GetHalfPenWidth());
	}
	internal override void FillPie(RectangleF A_0, PointF A_1, PointF A_2)
	{
		this.AddArc(A_0, A_1, A_2);
	}
	internal override void FillEllipse(RectangleF A_0)
	{
		// An axis-aligned ellipse touches every side of its bounding rectangle, so the rectangle's
		// corners are used.
		this.AddRectangle(A_0);
	}
	internal override void DrawChord(RectangleF A_0, PointF A_1, PointF A_2)
	{
		this.AddArc(A_0, A_1, A_2);
	}
	internal override void StrokeChord(RectangleF A_0, PointF A_1, PointF A_2)
	{
		this.AddArc(A_0, A_1, A_2);
	}
	internal override void DrawRectangleSized(RectangleF A_0, SizeF A_1)
	{
		this.AddRectangle(A_0);
	}
	internal override void DrawImageBytes(RectangleF A_0, RectangleF A_1, byte[] A_2)
	{
		// Only the second rectangle is recorded; the first rectangle and the bytes are ignored.
		this.AddRectangle(A_1);
	}
	internal override void DrawBitmap(RectangleF A_0, RectangleF A_1, TransformMatrix2 A_2, byte[] A_3)
	{
		// Unlike the image call above, this one is not measured and throws.
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void EndDrawing()
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void ClearState()
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void BeginPath()
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void EndPath()
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void ClosePath()
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void ResetTransform()
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void FillPath()
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void SetClipRegion(GdiRegionMode A_0)
	{
		BoundsCalculator.ThrowNotSupported();
	}
	internal override void SetFillMode(GdiFillMode A_0)
	{
		BoundsCalculator.ThrowNotSupported();
	}
	/// <summary>
	/// Does nothing rather than throwing, so callers that toggle smoothing keep working.
	/// </summary>
	public override void SetSmoothing(bool A_0)
	{
	}
	private static void ThrowNotSupported()
	{
		int stringId = 13;
		// The message text comes from PdfNamedAction.b with id 13.
		throw new InvalidOperationException(PdfNamedAction.b("", stringId));
	}
	/// <summary>
	/// The string's size comes from the per-glyph sizes when given, otherwise from measuring A_1. A
	/// matrix from rnk maps the four corners of a box of that size placed at the origin. DrawPoints
	/// then records them with zero padding and without the rnc step used by StrokePoints.
	/// </summary>
	private void AddStringBounds(PointF A_0, string A_1, SizeF[] A_2, GdiGraphicsMode A_3, float A_4, float A_5)
	{
		SizeF size;
		if (A_2 != null)
		{
			size = this.SumSizes(A_2);
		}
		else
		{
			size = base.jct().roo().rnk(A_1);
		}
		SizeF frameRect = size;
		TransformMatrix2 transform = base.jct().roo().rnk(A_0, frameRect, A_3, A_4, A_5);
		PointF[] corners = new PointF[4];
		corners[0] = new PointF(0f, 0f);
		corners[1] = new PointF(frameRect.Width, 0f);
		corners[2] = new PointF(0f, frameRect.Height);
		corners[3] = new PointF(frameRect.Width, frameRect.Height);
		transform.alhe(corners);
		this.DrawPoints(corners, 0f);
	}
	/// <summary>
	/// SizeF addition adds width and height separately, so sizes (10,5) and (20,5) sum to (30,10).
	/// The result's height is then increased by rni().zap().
	/// </summary>
	private SizeF SumSizes(SizeF[] A_0)
	{
		SizeF result = new SizeF(0f, 0f);
		for (int i = 0; i < A_0.Length; i++)
		{
			result += A_0[i];
		}
		SizeF totalSize = new SizeF(result.Width, result.Height + base.jct().roo().rni().zap());
		return totalSize;
	}
	/// <summary>
	/// Two opposite corners fix the box. A negative width or height still works because
	/// IncludePoint takes min and max independently.
	/// </summary>
	private void AddRectangle(RectangleF A_0)
	{
		float halfWidth = this.GetHalfPenWidth();
		this.StrokePoints(new PointF[]
		{
			new PointF(A_0.X, A_0.Y),
			new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height)
		}, halfWidth);
	}
	/// <summary>
	/// Records both end points, then the side midpoints of A_0 that the arc passes, which are the
	/// ellipse's extreme points. Endpoints are made relative to the rectangle's centre and
	/// classified by GetQuadrant. The table maps each start/end quadrant pair to the midpoints to
	/// add. For example, start in 1 and end in 2 adds only the top midpoint (center.X, topLeft.Y).
	/// </summary>
	private void AddArc(RectangleF A_0, PointF A_1, PointF A_2)
	{
		float halfWidth = this.GetHalfPenWidth();
		this.StrokePoints(new PointF[]
		{
			A_1,
			A_2
		}, halfWidth);
		PointF topLeft = new PointF(A_0.X, A_0.Y);
		PointF bottomRight = new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height);
		PointF center = new PointF((topLeft.X + bottomRight.X) / 2f, (topLeft.Y + bottomRight.Y) / 2f);
		// PointF is a struct, so the array passed above held copies; A_1 and A_2 still hold the
		// caller's coordinates here.
		A_1 = new PointF(A_1.X - center.X, A_1.Y - center.Y);
		A_2 = new PointF(A_2.X - center.X, A_2.Y - center.Y);
		int startQuadrant = BoundsCalculator.GetQuadrant(A_1);
		int endQuadrant = BoundsCalculator.GetQuadrant(A_2);
		switch (startQuadrant)
		{
		case 1:
			switch (endQuadrant)
			{
			case 1:
				// If both ends lie in the same quadrant and the end is before the start by this
				// test, the arc stays inside the quadrant and the endpoints suffice. Otherwise all
				// four midpoints are added.
				if (A_2.X < A_1.X && A_2.Y < A_1.Y)
				{
					return;
				}
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				break;
			case 2:
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				break;
			case 3:
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				break;
			case 4:
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				break;
			default:
				// GetQuadrant returns only 1 to 4, so none of these default branches is reached.
				throw new InvalidOperationException(PdfNamedAction.b("", 17));
			}
			break;
		case 2:
			switch (endQuadrant)
			{
			case 1:
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				break;
			case 2:
				if (A_2.X < A_1.X && A_2.Y > A_1.Y)
				{
					return;
				}
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				break;
			case 3:
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				break;
			case 4:
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				break;
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 17));
			}
			break;
		case 3:
			switch (endQuadrant)
			{
			case 1:
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				break;
			case 2:
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				break;
			case 3:
				if (A_2.X > A_1.X && A_2.Y > A_1.Y)
				{
					return;
				}
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				break;
			case 4:
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				break;
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 17));
			}
			break;
		case 4:
			switch (endQuadrant)
			{
			case 1:
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				break;
			case 2:
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				break;
			case 3:
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				break;
			case 4:
				if (A_2.X > A_1.X && A_2.Y < A_1.Y)
				{
					return;
				}
				this.StrokePoint(new PointF(center.X, bottomRight.Y), halfWidth);
				this.StrokePoint(new PointF(topLeft.X, center.Y), halfWidth);
				this.StrokePoint(new PointF(center.X, topLeft.Y), halfWidth);
				this.StrokePoint(new PointF(bottomRight.X, center.Y), halfWidth);
				break;
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 17));
			}
			break;
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 17));
		}
	}
	/// <summary>
	/// Points on the axes are assigned so each belongs to exactly one quadrant. (5,0) is 1, (0,5)
	/// is 2, (-5,0) is 3, and (0,-5) and the origin (0,0) are 4.
	/// </summary>
	private static int GetQuadrant(PointF A_0)
	{
		if (A_0.X > 0f && A_0.Y >= 0f)
		{
			return 1;
		}
		if (A_0.X <= 0f && A_0.Y > 0f)
		{
			return 2;
		}
		if (A_0.X < 0f && A_0.Y <= 0f)
		{
			return 3;
		}
		return 4;
	}
	/// <summary>
	/// With no pen the padding is zero; a pen width of 3 gives 1.5 on every side.
	/// </summary>
	private float GetHalfPenWidth()
	{
		Pen2 pen = base.jct().roo().rnf();
		if (pen == null)
		{
			return 0f;
		}
		return pen.yzh() / 2f;
	}
	/// <summary>
	/// Wraps the point in a one-element array so it goes through the same rnc call as StrokePoints,
	/// then reads element 0 back.
	/// </summary>
	internal void StrokePoint(PointF A_0, float A_1)
	{
		PointF[] array = new PointF[]
		{
			A_0
		};
		base.jct().roo().rnc().__n6b86b273ff34fce19d6b804e(array);
		A_0 = array[0];
		this.IncludePoint(A_0, A_1);
	}
	internal void StrokePoints(PointF[] A_0, float A_1)
	{
		base.jct().roo().rnc().__n6b86b273ff34fce19d6b804e(A_0);
		for (int i = 0; i < A_0.Length; i++)
		{
			this.IncludePoint(A_0[i], A_1);
		}
	}
	/// <summary>
	/// Each sub-array is handled on its own with the same padding; an empty outer array adds
	/// nothing.
	/// </summary>
	internal void FillPathSets(PointF[][] A_0, float A_1)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			this.StrokePoints(A_0[i], A_1);
		}
	}
	/// <summary>
	/// Unlike StrokePoints, no rnc call is made, because callers pass points that are already
	/// mapped.
	/// </summary>
	internal void DrawPoints(PointF[] A_0, float A_1)
	{
		for (int i = 0; i < A_0.Length; i++)
		{
			this.IncludePoint(A_0[i], A_1);
		}
	}
	/// <summary>
	/// Grows the box by the point plus or minus the padding. From the starting state, point (10,20)
	/// with padding 1.5 gives minimum (8.5,18.5) and maximum (11.5,21.5).
	/// </summary>
	private void IncludePoint(PointF A_0, float A_1)
	{
		this.minX = System.Math.Min(this.minX, A_0.X - A_1);
		this.minY = System.Math.Min(this.minY, A_0.Y - A_1);
		this.maxX = System.Math.Max(this.maxX, A_0.X + A_1);
		this.maxY = System.Math.Max(this.maxY, A_0.Y + A_1);
	}
}
