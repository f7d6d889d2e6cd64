/*
 * Keeps an ordered, editable list of vk items in an ArrayList and treats their coordinates as a
 * polygon. Constructors fill the list from a point array or from a rectangle's four corners, and
 * the add, insert and remove members edit it afterwards. Extreme-vertex lookups, winding,
 * containment and conversions all read coordinates through the indexer or ToPointArray, so every
 * stored entry must be a vk or the casts fail. Transform and Scale rewrite the stored items,
 * SetClockwise may reverse their order, and Clone builds a fresh polygon from coordinates alone.
 */
using System;
using System.Drawing;

internal class WrapPolygon
{
	/// <summary>
	/// Stored untyped; the indexer, ToPointArray and the foreach loops cast each entry to vk, so
	/// AddRange with asPoints false must be given vk items.
	/// </summary>
	private readonly System.Collections.ArrayList vertices;

	internal int Count => vertices.Count;

	internal vk this[int index]
	{
		get
		{
			if (0 > index || index >= Count)
			{
				throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 19));
			}
			return (vk)vertices[index];
		}
		set
		{
			if (0 > index || index >= Count)
			{
				throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 19));
			}
			vertices[index] = value;
		}
	}

	internal bool IsClockwise => GeometryHelper2.IsClockwise(ToPointArray());

	internal int LeftmostIndex
	{
		get
		{
			// Returns 0 for an empty polygon even though the indexer rejects that index. Ties on X
			// go to the smaller Y: for (0,5) followed by (0,2), index 1 wins.
			int result = 0;
			float minX = float.MaxValue;
			float minY = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				PointF point = this[i].ᜁ();
				if (point.X < minX || (point.X == minX && point.Y < minY))
				{
					minX = point.X;
					minY = point.Y;
					result = i;
				}
			}
			return result;
		}
	}

	internal int RightmostIndex
	{
		get
		{
			// The strict comparison keeps the first of several equal X values with no Y tie-break,
			// unlike LeftmostIndex; TopmostIndex and BottommostIndex behave the same way on their
			// axis.
			int result = 0;
			float maxX = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				PointF point = this[i].ᜁ();
				if (point.X > maxX)
				{
					maxX = point.X;
					result = i;
				}
			}
			return result;
		}
	}

	internal int TopmostIndex
	{
		get
		{
			int result = 0;
			float minY = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				PointF point = this[i].ᜁ();
				if (point.Y < minY)
				{
					minY = point.Y;
					result = i;
				}
			}
			return result;
		}
	}

	internal int BottommostIndex
	{
		get
		{
			int result = 0;
			float maxY = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				PointF point = this[i].ᜁ();
				if (point.Y > maxY)
				{
					maxY = point.Y;
					result = i;
				}
			}
			return result;
		}
	}

	internal WrapPolygon()
		: this(new PointF[0])
	{
	}

	/// <summary>
	/// Corners go top-left, top-right, bottom-right, bottom-left, with no winding adjustment.
	/// </summary>
	internal WrapPolygon(RectangleF bounds)
		: this(new PointF[4]
		{
			new PointF(bounds.Left, bounds.Top),
			new PointF(bounds.Right, bounds.Top),
			new PointF(bounds.Right, bounds.Bottom),
			new PointF(bounds.Left, bounds.Bottom)
		})
	{
	}

	internal WrapPolygon(PointF[] source)
	{
		if (source == null)
		{
			throw new NullReferenceException(WelriTec.BookmarkStart.b("", 19));
		}
		vertices = new System.Collections.ArrayList(source.Length);
		for (int i = 0; i < source.Length; i++)
		{
			vk vertex = new vk(source[i]);
			Add(vertex);
		}
	}

	internal WrapPolygon(PointF[] source, bool clockwise)
		: this(source)
	{
		SetClockwise(clockwise);
	}

	internal void SetClockwise(bool clockwise)
	{
		// Reverses only when the winding reported by GeometryHelper2 differs from the requested
		// one, so a second call with the same value changes nothing.
		if (IsClockwise == clockwise)
		{
			return;
		}
		vertices.Reverse();
	}

	internal void AddRange(System.Collections.ArrayList items, bool asPoints)
	{
		if (asPoints)
		{
			// Every entry must be a boxed PointF, or ToArray throws InvalidCastException; the
			// other branch appends entries as they are.
			AddPoints((PointF[])items.ToArray(typeof(PointF)));
		}
		else
		{
			vertices.AddRange(items);
		}
	}

	internal void AddPoints(PointF[] source)
	{
		vk[] array = new vk[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			array[i] = new vk(source[i]);
		}
		vertices.AddRange(array);
	}

	internal void InsertRange(int index, System.Collections.ArrayList items)
	{
		// Relies on ArrayList's own range checks, which, unlike Insert, accept an index equal to
		// Count.
		vertices.InsertRange(index, items);
	}

	internal void Add(PointF point)
	{
		Add(new vk(point));
	}

	internal void Add(vk vertex)
	{
		vertices.Add(vertex);
	}

	internal void Insert(int index, vk vertex)
	{
		// An index equal to Count is rejected here, so appending has to go through Add.
		if (0 > index || index >= Count)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 14));
		}
		vertices.Insert(index, vertex);
	}

	internal void RemoveAt(int index)
	{
		if (0 > index || index >= Count)
		{
			throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 12));
		}
		vertices.RemoveAt(index);
	}

	internal int IndexOf(vk vertex)
	{
		return vertices.IndexOf(vertex);
	}

	internal System.Collections.ArrayList GetRotated(int start)
	{
		System.Collections.ArrayList result = new System.Collections.ArrayList(Count);
		for (int i = 0; i < Count; i++)
		{
			// Example: Count 4 and start 2 give indices 2, 3, 0, 1; start must be non-negative,
			// since a negative remainder fails the indexer check.
			result.Add(this[WrapIndex(start + i)]);
		}
		return result;
	}

	internal int WrapIndex(int index)
	{
		// The C# remainder keeps the sign of index and throws DivideByZeroException when Count is
		// 0.
		return index % Count;
	}

	internal PointF[] ToPointArray()
	{
		PointF[] array = new PointF[vertices.Count];
		for (int i = 0; i < vertices.Count; i++)
		{
			PointF pointF = ((vk)vertices[i]).ᜁ();
			array[i] = new PointF(pointF.X, pointF.Y);
		}
		return array;
	}

	internal Point[] ToIntegerPoints()
	{
		PointF[] array = ToPointArray();
		Point[] array2 = new Point[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array2[i] = __n421bf1df223616af0df507c3.ᜀ(array[i]);
		}
		return array2;
	}

	internal void Transform(__n3d3faec9f5a42bbe7e3d4b38 matrix)
	{
		if (__n3d3faec9f5a42bbe7e3d4b38.ᜁ(matrix, (__n3d3faec9f5a42bbe7e3d4b38)null) || matrix.ᜈ())
		{
			return;
		}
		foreach (vk vertex in vertices)
		{
			vertex.ᜀ(matrix.ᜀ(vertex.ᜁ()));
		}
	}

	internal void Scale(float scaleX, float scaleY)
	{
		Transform(new __n3d3faec9f5a42bbe7e3d4b38(scaleX, 0f, 0f, scaleY, 0f, 0f));
	}

	internal bool Contains(PointF point)
	{
		return Contains(ToPointArray(), point);
	}

	internal void ResetVertexTypes()
	{
		foreach (vk vertex in vertices)
		{
			vertex.ᜀ(WelriTec.Fields.Shape.Ps.Wrapping.VertexType.Simple);
		}
	}

	internal bool AllVerticesOfType(WelriTec.Fields.Shape.Ps.Wrapping.VertexType type)
	{
		foreach (vk vertex in vertices)
		{
			if (vertex.ᜃ() != type)
			{
				return false;
			}
		}
		// An empty polygon yields true.
		return true;
	}

	/// <summary>
	/// Even-odd crossing test: each edge whose X span holds point.X under a half-open rule (so a
	/// shared vertex counts once and vertical edges never count) toggles the result when the edge's
	/// Y at point.X exceeds point.Y, using cross-multiplication instead of division. Example: for
	/// the square (0,0),(2,0),(2,2),(0,2) and the point (1,1), only the edge (2,2)-(0,2) toggles,
	/// giving true.
	/// </summary>
	internal static bool Contains(PointF[] polygon, PointF point)
	{
		bool inside = false;
		// Fewer than three points enclose no area, and this check also guards the read of
		// polygon[Length - 1] below.
		if (polygon.Length < 3)
		{
			return false;
		}
		PointF previous = new PointF(polygon[polygon.Length - 1].X, polygon[polygon.Length - 1].Y);
		for (int i = 0; i < polygon.Length; i++)
		{
			PointF current = new PointF(polygon[i].X, polygon[i].Y);
			PointF left;
			PointF right;
			// Orders the edge ends by X so that right.X - left.X is non-negative and the
			// inequality below keeps its direction.
			if (current.X > previous.X)
			{
				left = previous;
				right = current;
			}
			else
			{
				left = current;
				right = previous;
			}
			if (current.X < point.X == point.X <= previous.X && (point.Y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (point.X - left.X))
			{
				inside = !inside;
			}
			previous = current;
		}
		return inside;
	}

	internal WrapPolygon Clone()
	{
		// Only coordinates are passed, so anything else the vk items hold is not carried into the
		// clone.
		return new WrapPolygon(ToPointArray());
	}
}
