/*
 * Computes an axis-aligned bounding rectangle for one target or for a list of children. Each
 * target's rectangle is built with aiom() and aioo() as its origin and aioi() and aiok() as its
 * extents. Its four corners go through the target's matrix. The result spans the minimum and
 * maximum of all resulting points.
 */
using System.Collections;
using System.Drawing;
internal class BoundsCalculator : IBoundsProvider
{
	public RectangleF __n5feceb66ffc86f38d952786c(AnnotationActionTarget target)
	{
		PointF[] array = new  PointF[4];
		FillCorners(array, 0, target);
		return GetBounds(array);
	}
	public RectangleF GetBoundsOf(ArrayList items)
	{
		if (items.Count == 0)
		{
			return default(RectangleF);
		}
		PointF[] array = CollectCorners(items);
		RectangleF result = GetBounds(array);
		return result;
	}
	/// <summary>
	/// Writes the four corners, clockwise from the origin corner, into slots offset to offset+3. It
	/// then hands exactly those four slots to the target matrix's agyn.
	/// </summary>
	private static void FillCorners(PointF[] corners, int offset, AnnotationActionTarget target)
	{
		corners[offset] = new  PointF((float)target.aiom(), (float)target.aioo());
		corners[offset + 1] = new  PointF((float)(target.aiom() + target.aioi()), (float)target.aioo());
		corners[offset + 2] = new  PointF((float)(target.aiom() + target.aioi()), (float)(target.aioo() + target.aiok()));
		corners[offset + 3] = new  PointF((float)target.aiom(), (float)(target.aioo() + target.aiok()));
		TransformMatrix matrix = target.__n44cb730c420480a0477b505a();
		matrix.agyn(corners, offset, 4);
	}
	private PointF[] CollectCorners(ArrayList items)
	{
		// Item i owns slots i*4 to i*4+3, so item 2 fills slots 8 to 11. Any item that is not a
		// BoundedChild makes the cast throw.
		PointF[] array = new PointF[items.Count * 4];
		for (int i = 0; i < items.Count; i++)
		{
			BoundedChild child = (BoundedChild)items[i];
			int num = i * 4;
			FillCorners(array, num, child.hyz());
		}
		return array;
	}
	private RectangleF GetBounds(PointF[] points)
	{
		if (points.Length == 0)
		{
			return default(RectangleF);
		}
		// Min and max are seeded from the first point, so no sentinel values are needed. Example:
		// points (1,5) and (4,2) give X 1..4 and Y 2..5, which is the rectangle (1,2,3,3).
		float num = points[0].X;
		float num2 = points[0].X;
		float num3 = points[0].Y;
		float num4 = points[0].Y;
		for (int i = 0; i < points.Length; i++)
		{
			PointF pointF = points[i];
			if (pointF.X < num)
			{
				num = pointF.X;
			}
			if (pointF.X > num2)
			{
				num2 = pointF.X;
			}
			if (pointF.Y < num3)
			{
				num3 = pointF.Y;
			}
			if (pointF.Y > num4)
			{
				num4 = pointF.Y;
			}
		}
		return new  RectangleF(num, num3, num2 - num, num4 - num3);
	}
	public BoundsCalculator()
	{
	}
}
