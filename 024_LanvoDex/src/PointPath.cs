/*
 * Keeps an ordered list of PointF values as a content element, built from two endpoints, a point
 * array or a flat coordinate array. Clone and the explicit IDefaultSource.GetDefault both return a
 * fresh PointPath with copied points, but the public GetDefault hands out the live list itself.
 */
using System.Collections;
using System.Drawing;

internal class PointPath : ContentElement, IPathGeometry, IDefaultSource
{
	private readonly ArrayList points = new ArrayList();

	/// <summary>
	/// Returns the internal list, not a copy, so callers who change it change this path.
	/// </summary>
	public ArrayList GetDefault() => points;

	public ContentElement CopyPoints()
	{
		PointPath copy = new PointPath();
		for (int i = 0; i < points.Count; i++)
		{
			PointF pointF = (PointF)points[i];
			copy.points.Add(new PointF(pointF.X, pointF.Y));
		}
		return copy;
	}

	ContentElement IDefaultSource.GetDefault()
	{
		return CopyPoints();
	}

	public void ExchangeWith(TransformMatrix3 matrix)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = (PointF)points[i];
		}
		// The array is passed to the matrix, then copied back into the list, so any changes the
		// matrix makes to the array are written back into this path.
		matrix.ᜀ(array);
		for (int i = 0; i < array.Length; i++)
		{
			points[i] = array[i];
		}
	}

	public override void Accept(IShapeVisitor visitor)
	{
		visitor.ᜀ(this);
	}

	public override ContentElement Clone()
	{
		return CopyPoints();
	}

	public PointPath()
	{
	}

	public PointPath(PointF start, PointF end)
	{
		points.Add(start);
		points.Add(end);
	}

	public PointPath(float[] coordinates)
	{
		// Integer division drops an unpaired trailing value, so five coordinates give two points.
		int num = coordinates.Length / 2;
		for (int i = 0; i < num; i++)
		{
			points.Add(new PointF(coordinates[i * 2], coordinates[i * 2 + 1]));
		}
	}

	public PointPath(PointF[] source)
	{
		PointF[] array = source;
		foreach (PointF value in array)
		{
			points.Add(value);
		}
	}
}
