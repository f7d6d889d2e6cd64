/// <summary>
/// Keeps an ordered, editable list of PathPoint3 vertices in an ArrayList and treats it as a
/// polygon. Points come in as PointF values, which are wrapped in new PathPoint3 objects, or as
/// ready PathPoint3 entries. Edits by index, Transform, Scale and ClearPointTypes change the stored
/// points themselves. ToPointArray, Contains, IsClockwise and the extreme-index properties all read
/// the coordinates each point returns through yqh, and EnsureOrientation reverses the list when its
/// winding is not the one asked for.
/// </summary>
internal class PointPolygon
{
	private readonly System.Collections.ArrayList points;

	internal PointPolygon()
		: this(new System.Drawing.PointF[0])
	{
	}

	/// <summary>
	/// Corners go in the order top-left, top-right, bottom-right, bottom-left.
	/// </summary>
	internal PointPolygon(System.Drawing.RectangleF rect)
		: this(new System.Drawing.PointF[4]
		{
			new System.Drawing.PointF(rect.Left, rect.Top),
			new System.Drawing.PointF(rect.Right, rect.Top),
			new System.Drawing.PointF(rect.Right, rect.Bottom),
			new System.Drawing.PointF(rect.Left, rect.Bottom)
		})
	{
	}

	internal PointPolygon(System.Drawing.PointF[] source)
	{
		// A null array is rejected before the list is created, so an instance never holds a null
		// list.
		if (source == null)
		{
			throw new System.NullReferenceException("BMCGBGGGBMAGBMABGH\u001c");
		}
		points = new System.Collections.ArrayList(source.Length);
		int i = 0;
		for (int length = source.Length; i < length; i++)
		{
			PathPoint3 value = new PathPoint3(source[i]);
			AddPathPoint(value);
		}
	}

	internal PointPolygon(System.Drawing.PointF[] source, bool clockwise)
		: this(source)
	{
		// The winding is fixed only after all points are in, because IsClockwise reads the whole
		// list.
		EnsureOrientation(clockwise);
	}

	internal void EnsureOrientation(bool clockwise)
	{
		if (IsClockwise != clockwise)
		{
			points.Reverse();
		}
	}

	internal void AppendPoints(System.Collections.ArrayList list, bool asPointF)
	{
		if (asPointF)
		{
			AddPoints((System.Drawing.PointF[])list.ToArray(typeof(System.Drawing.PointF)));
		}
		else
		{
			// These entries are stored as they are, while the indexer and ToPointArray cast every
			// entry to PathPoint3 when they read it.
			points.AddRange(list);
		}
	}

	internal void AddPoints(System.Drawing.PointF[] source)
	{
		PathPoint3[] range = new PathPoint3[source.Length];
		int i = 0;
		for (int count = source.Length; i < count; i++)
		{
			range[i] = new PathPoint3(source[i]);
		}
		points.AddRange(range);
	}

	internal void InsertPoints(int index, System.Collections.ArrayList range)
	{
		points.InsertRange(index, range);
	}

	internal void AddPoint(System.Drawing.PointF point)
	{
		AddPathPoint(new PathPoint3(point));
	}

	internal void AddPathPoint(PathPoint3 point)
	{
		points.Add(point);
	}

	internal void InsertPathPoint(int index, PathPoint3 point)
	{
		// Only an existing position is accepted, so inserting at Count throws and appending has to
		// go through AddPathPoint.
		if ((0 > index) || (index >= Count))
		{
			throw new System.ArgumentOutOfRangeException("BMCGBGGGB\u001c");
		}
		points.Insert(index, point);
	}

	internal void RemovePointAt(int index)
	{
		if ((0 > index) || (index >= Count))
		{
			throw new System.ArgumentOutOfRangeException("BMCGBGGGB\u001c");
		}
		points.RemoveAt(index);
	}

	internal int IndexOf(PathPoint3 point)
	{
		return points.IndexOf(point);
	}

	internal System.Collections.ArrayList GetCircularRange(int start)
	{
		// The result holds the same PathPoint3 objects rotated to begin at start; for example,
		// with Count 4 and start 2 the order is 2, 3, 0, 1. For an empty polygon the loop never
		// runs and WrapIndex is not called.
		System.Collections.ArrayList result = new System.Collections.ArrayList(Count);
		for (int i = 0; i < Count; i++)
		{
			result.Add(this[WrapIndex(start + i)]);
		}
		return result;
	}

	internal int WrapIndex(int index)
	{
		// Count of zero makes this modulo throw DivideByZeroException.
		return index % Count;
	}

	internal System.Drawing.PointF[] ToPointArray()
	{
		System.Drawing.PointF[] array = new System.Drawing.PointF[points.Count];
		int i = 0;
		while (i < points.Count)
		{
			System.Drawing.PointF point = ((PathPoint3)points[i]).yqh();
			array[i] = new System.Drawing.PointF(point.X, point.Y);
			i++;
		}
		return array;
	}

	internal System.Drawing.Point[] ToIntegerPoints()
	{
		System.Drawing.PointF[] array = ToPointArray();
		System.Drawing.Point[] array2 = new System.Drawing.Point[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array2[i] = GradientMath.__n5feceb66ffc86f38d952786c(array[i]);
		}
		return array2;
	}

	internal void Transform(TransformMatrix matrix)
	{
		// When there is no matrix or the matrix is the identity, the points are left untouched.
		if (matrix == null || matrix.IsIdentity)
		{
			return;
		}
		foreach (PathPoint3 point in points)
		{
			// Each stored point is updated in place with its transformed coordinates.
			point.yqg(matrix.TransformPoint(point.yqh()));
		}
	}

	internal void Scale(float scaleX, float scaleY)
	{
		// The matrix holds scaleX and scaleY on its diagonal and has no translation.
		Transform(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
	}

	internal bool Contains(System.Drawing.PointF point)
	{
		return IsInsidePolygon(ToPointArray(), point);
	}

	internal void ClearPointTypes()
	{
		foreach (PathPoint3 point in points)
		{
			// Each point is given the default PathPointType value.
			point.yqg(default(PathPointType));
		}
	}

	internal bool HasPointType(PathPointType type)
	{
		foreach (PathPoint3 point in points)
		{
			if (point.yqg() != type)
			{
				return false;
			}
		}
		// For an empty polygon the loop never runs, so the result is true.
		return true;
	}

	internal static bool IsInsidePolygon(System.Drawing.PointF[] polygon, System.Drawing.PointF point)
	{
		bool result = false;
		int count = polygon.Length;
		if (count < 3)
		{
			// Fewer than three vertices enclose no area, so the point is never inside.
			return false;
		}
		System.Drawing.PointF previous = new System.Drawing.PointF(polygon[count - 1].X, polygon[count - 1].Y);
		for (int i = 0; i < count; i++)
		{
			System.Drawing.PointF current = new System.Drawing.PointF(polygon[i].X, polygon[i].Y);
			System.Drawing.PointF first = current;
			System.Drawing.PointF second = previous;
			System.Drawing.PointF left;
			System.Drawing.PointF right;
			if (current.X < previous.X)
			{
				left = current;
				right = previous;
			}
			else
			{
				left = previous;
				right = current;
			}
			// This is an even-odd crossing test. An edge counts when point.X lies in its half-open
			// X span, so a vertex shared by two edges is counted once and vertical edges never
			// count. It must also have the edge's line at point.X with a larger Y than point.Y.
			// For the square (0,0),(10,0),(10,10),(0,10) and the point (5,5), only the top edge
			// toggles, so the result is true.
			if ((!(first.X < point.X != point.X <= second.X)) && ((point.Y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (point.X - left.X)))
			{
				result = !result;
			}
			previous = current;
		}
		return result;
	}

	internal PointPolygon Clone()
	{
		// Only the coordinates are copied into new PathPoint3 objects.
		return new PointPolygon(ToPointArray());
	}

	internal int Count => points.Count;

	internal PathPoint3 this[int index]
	{
		get
		{
			if ((0 > index) || (index >= Count))
			{
				throw new System.ArgumentOutOfRangeException("BMCGBGGGB\u001c");
			}
			return (PathPoint3)points[index];
		}
		set
		{
			if ((0 > index) || (index >= Count))
			{
				throw new System.ArgumentOutOfRangeException("BMCGBGGGB\u001c");
			}
			points[index] = value;
		}
	}

	internal bool IsClockwise => GeometryHelper2.IsClockwise(ToPointArray());

	internal int IndexOfLowestPoint
	{
		get
		{
			int result = 0;
			float minX = float.MaxValue;
			float minY = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				System.Drawing.PointF point = this[i].yqh();
				// This finds the smallest X and breaks ties on the smaller Y; for
				// (2,5),(1,7),(1,3) it returns 2. An empty polygon gives 0.
				if ((point.X < minX) || ((point.X == minX) && (point.Y < minY)))
				{
					minX = point.X;
					minY = point.Y;
					result = i;
				}
			}
			return result;
		}
	}

	internal int IndexOfMaxX
	{
		get
		{
			int result = 0;
			float maxX = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				System.Drawing.PointF point = this[i].yqh();
				// The comparison is strict, so on ties the first index wins, and an empty polygon
				// gives 0; the same holds for IndexOfMinY and IndexOfMaxY.
				if (point.X > maxX)
				{
					maxX = point.X;
					result = i;
				}
			}
			return result;
		}
	}

	internal int IndexOfMinY
	{
		get
		{
			int result = 0;
			float minY = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				System.Drawing.PointF point = this[i].yqh();
				if (point.Y < minY)
				{
					minY = point.Y;
					result = i;
				}
			}
			return result;
		}
	}

	internal int IndexOfMaxY
	{
		get
		{
			int result = 0;
			float maxY = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				System.Drawing.PointF point = this[i].yqh();
				if (point.Y > maxY)
				{
					maxY = point.Y;
					result = i;
				}
			}
			return result;
		}
	}
}
