/*
 * Polygon keeps an ordered, mutable list of Vertex objects built from a point array, a rectangle
 * or nothing. Single-item edits and the indexer check their index, while AddPoints and
 * InsertPoints pass whole lists straight into the store. Containment, orientation and the
 * extreme-index lookups all read the vertices in their current order, and EnsureOrientation can
 * reverse that order in place.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Fields.Shape.Ps.Wrapping;

internal class Polygon
{
	/// <summary>
	/// Untyped list whose items are cast to Vertex on read, so anything other than a Vertex stored
	/// here fails later in the indexer, ToArray or the foreach loops.
	/// </summary>
	private readonly ArrayList vertices;

	internal Polygon()
		: this(new PointF[0])
	{
	}

	/// <summary>
	/// Corners go in order Left-Top, Right-Top, Right-Bottom, Left-Bottom.
	/// </summary>
	internal Polygon(RectangleF A_0)
		: this(new PointF[4]
		{
			new PointF(A_0.Left, A_0.Top),
			new PointF(A_0.Right, A_0.Top),
			new PointF(A_0.Right, A_0.Bottom),
			new PointF(A_0.Left, A_0.Bottom)
		})
	{
	}

	internal Polygon(PointF[] A_0)
	{
		// A null array throws, while an empty array gives an empty polygon, which is what the
		// parameterless constructor relies on.
		if (A_0 != null)
		{
			vertices = new ArrayList(A_0.Length);
			for (int i = 0; i < A_0.Length; i++)
			{
				Vertex item = new Vertex(A_0[i]);
				Add(item);
			}
			return;
		}
		throw new NullReferenceException(ColumnCollection.b("", 14));
	}

	internal Polygon(PointF[] A_0, bool A_1)
		: this(A_0)
	{
		// Runs after every vertex is added, because IsClockwise reads the whole point list.
		EnsureOrientation(A_1);
	}

	/// <summary>
	/// Reversal renumbers every vertex, so indices saved before this call no longer point at the
	/// same vertices.
	/// </summary>
	internal void EnsureOrientation(bool A_0)
	{
		if (IsClockwise != A_0)
		{
			vertices.Reverse();
		}
	}

	internal void AddPoints(ArrayList A_0, bool A_1)
	{
		// With A_1 false the list must already hold Vertex items, since nothing converts or checks
		// them.
		if (A_1)
		{
			AddPoints((PointF[])A_0.ToArray(typeof(PointF)));
		}
		else
		{
			vertices.AddRange(A_0);
		}
	}

	internal void AddPoints(PointF[] A_0)
	{
		Vertex[] array = new Vertex[A_0.Length];
		for (int i = 0; i < A_0.Length; i++)
		{
			array[i] = new Vertex(A_0[i]);
		}
		vertices.AddRange(array);
	}

	internal void InsertPoints(int A_0, ArrayList A_1)
	{
		vertices.InsertRange(A_0, A_1);
	}

	internal void Add(PointF A_0)
	{
		Add(new Vertex(A_0));
	}

	internal void Add(Vertex A_0)
	{
		vertices.Add(A_0);
	}

	/// <summary>
	/// A_0 equal to Count is rejected, so Insert cannot append, and on an empty polygon every
	/// Insert throws.
	/// </summary>
	internal void Insert(int A_0, Vertex A_1)
	{
		if (A_0 < 0 || A_0 >= Count)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("", 12));
		}
		vertices.Insert(A_0, A_1);
	}

	internal void RemoveAt(int A_0)
	{
		if (A_0 < 0 || A_0 >= Count)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("", 14));
		}
		vertices.RemoveAt(A_0);
	}

	internal int IndexOf(Vertex A_0)
	{
		return vertices.IndexOf(A_0);
	}

	/// <summary>
	/// Returns all Count vertices starting at A_0 and wrapping, for example Count 4 and A_0 2 give
	/// indices 2, 3, 0, 1.
	/// </summary>
	internal ArrayList GetCyclicRange(int A_0)
	{
		ArrayList arrayList = new ArrayList(Count);
		for (int i = 0; i < Count; i++)
		{
			arrayList.Add(this[WrapIndex(A_0 + i)]);
		}
		return arrayList;
	}

	/// <summary>
	/// Only non-negative input wraps: -1 % 4 is -1, which the indexer rejects, and Count 0 throws
	/// DivideByZeroException.
	/// </summary>
	internal int WrapIndex(int A_0)
	{
		return A_0 % Count;
	}

	internal PointF[] ToArray()
	{
		PointF[] array = new PointF[vertices.Count];
		for (int i = 0; i < vertices.Count; i++)
		{
			PointF pointF = ((Vertex)vertices[i]).ᜁ();
			array[i] = new PointF(pointF.X, pointF.Y);
		}
		return array;
	}

	internal Point[] ToPoints()
	{
		PointF[] array = ToArray();
		Point[] array2 = new Point[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array2[i] = sprỹ.ᜀ(array[i]);
		}
		return array2;
	}

	internal void Transform(spr᮪ A_0)
	{
		// A null argument, or one where ᜈ() is true, leaves every vertex unchanged.
		if (spr᮪.ᜁ(A_0, null) || A_0.ᜈ())
		{
			return;
		}
		foreach (Vertex vertex in vertices)
		{
			vertex.ᜀ(A_0.ᜀ(vertex.ᜁ()));
		}
	}

	internal void Scale(float A_0, float A_1)
	{
		Transform(new spr᮪(A_0, 0f, 0f, A_1, 0f, 0f));
	}

	internal bool Contains(PointF A_0)
	{
		return ContainsPoint(ToArray(), A_0);
	}

	internal void ResetWrapping()
	{
		foreach (Vertex vertex in vertices)
		{
			vertex.ᜀ(VertexType.Simple);
		}
	}

	/// <summary>
	/// True only when every vertex has type A_0, so an empty polygon returns true.
	/// </summary>
	internal bool HasVertexType(VertexType A_0)
	{
		foreach (Vertex vertex in vertices)
		{
			if (vertex.ᜃ() != A_0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Even-odd crossing test. Each edge that straddles the point's X (half-open on one side) and
	/// lies above the point toggles the result. For the square (0,0),(2,0),(2,2),(0,2) and the
	/// point (1,1), only the top edge toggles, so the result is true.
	/// </summary>
	internal static bool ContainsPoint(PointF[] A_0, PointF A_1)
	{
		bool result = false;
		// With fewer than three points there is no area, so the result is false.
		if (A_0.Length < 3)
		{
			return false;
		}
		PointF previous = new PointF(A_0[A_0.Length - 1].X, A_0[A_0.Length - 1].Y);
		for (int i = 0; i < A_0.Length; i++)
		{
			PointF current = new PointF(A_0[i].X, A_0[i].Y);
			PointF start;
			PointF end;
			if (current.X > previous.X)
			{
				start = previous;
				end = current;
			}
			else
			{
				start = current;
				end = previous;
			}
			if ((current.X < A_1.X) == (A_1.X <= previous.X) && (A_1.Y - start.Y) * (end.X - start.X) < (end.Y - start.Y) * (A_1.X - start.X))
			{
				result = !result;
			}
			previous = current;
		}
		return result;
	}

	/// <summary>
	/// Builds fresh Vertex objects from ToArray's points alone.
	/// </summary>
	internal Polygon Clone()
	{
		return new Polygon(ToArray());
	}

	internal int Count
	{
		get
		{
			return vertices.Count;
		}
	}

	internal Vertex this[int A_0]
	{
		get
		{
			if (A_0 < 0 || A_0 >= Count)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.b("", 1));
			}
			return (Vertex)vertices[A_0];
		}
		set
		{
			if (A_0 < 0 || A_0 >= Count)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.b("", 10));
			}
			vertices[A_0] = value;
		}
	}

	internal bool IsClockwise
	{
		get
		{
			return PointMath.ᜀ(ToArray());
		}
	}

	/// <summary>
	/// Smallest X wins, with ties going to the smaller Y and then to the first index. Like the
	/// other extreme-index lookups, it returns 0 for an empty polygon, an index the indexer
	/// rejects.
	/// </summary>
	internal int BottomLeftIndex
	{
		get
		{
			int result = 0;
			float minX = float.MaxValue;
			float minY = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				PointF pointF = this[i].ᜁ();
				if (pointF.X < minX || (pointF.X == minX && pointF.Y < minY))
				{
					minX = pointF.X;
					minY = pointF.Y;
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
			int result = 0;
			float maxX = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				PointF pointF = this[i].ᜁ();
				if (pointF.X > maxX)
				{
					maxX = pointF.X;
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
			float minY = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				PointF pointF = this[i].ᜁ();
				if (pointF.Y < minY)
				{
					minY = pointF.Y;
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
			float maxY = float.MinValue;
			for (int i = 0; i < Count; i++)
			{
				PointF pointF = this[i].ᜁ();
				if (pointF.Y > maxY)
				{
					maxY = pointF.Y;
					result = i;
				}
			}
			return result;
		}
	}
}
