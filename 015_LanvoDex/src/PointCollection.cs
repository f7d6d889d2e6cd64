/*
 * A content node holding an ordered list of PointF values. Copy backs both clone paths, and
 * ExportPoints runs the points through a transformer and stores the results in place.
 */
using System.Collections;
using System.Drawing;

internal class PointCollection : ContentNode, IPathVisitable, ICloneableNode
{
	private readonly ArrayList points = new ArrayList();

	public ArrayList Points
	{
		get { return points; }
	}

	public PointCollection()
	{
	}

	public PointCollection(PointF first, PointF second)
	{
		points.Add(first);
		points.Add(second);
	}

	/// <summary>
	/// Values are read as x,y pairs. An odd trailing value is dropped, so 5 floats give 2 points.
	/// </summary>
	public PointCollection(float[] coordinates)
	{
		int num = coordinates.Length / 2;
		int num2 = 0;
		while (true)
		{
			if (num2 >= num)
			{
				return;
			}
			points.Add(new PointF(coordinates[num2 * 2], coordinates[num2 * 2 + 1]));
			num2++;
		}
	}

	public PointCollection(PointF[] source)
	{
		PointF[] array = source;
		for (int i = 0; i < array.Length; i++)
		{
			PointF value = array[i];
			points.Add(value);
		}
	}

	/// <summary>
	/// Each point is re-created in a new list, so changing the copy's list leaves this one
	/// untouched.
	/// </summary>
	public ContentNode Copy()
	{
		PointCollection copy = new PointCollection();
		int num = 0;
		while (true)
		{
			if (num >= points.Count)
			{
				return copy;
			}
			PointF pointF = (PointF)points[num];
			copy.points.Add(new PointF(pointF.X, pointF.Y));
			num++;
		}
	}

	ContentNode ICloneableNode.CloneNode()
	{
		return Copy();
	}

	/// <summary>
	/// The points are copied into an array for the transformer. Each transformed entry is then
	/// written back over the point at the same index.
	/// </summary>
	public void ExportPoints(PointTransformer transformer)
	{
		PointF[] array = new PointF[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			array[i] = (PointF)points[i];
		}
		transformer.Transform(array);
		for (int j = 0; j < array.Length; j++)
		{
			points[j] = array[j];
		}
	}

	public override void Accept(ContentVisitor visitor)
	{
		visitor.Visit(this);
	}

	public override ContentNode Clone()
	{
		return Copy();
	}
}
