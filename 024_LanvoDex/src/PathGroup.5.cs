/*
 * Holds paths in a Hashtable keyed by the entry count at the time each one was added. It can
 * divide them at a position into two groups, returned as a PathSplit. Split lets each path divide
 * itself, and places any path it won't divide whole on one side.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathGroup
{
	/// <summary>
	/// Either side that is null or holds no paths is stored as null, so callers test for null
	/// rather than for an empty group.
	/// </summary>
	internal class PathSplit
	{
		internal readonly PathGroup FirstPaths;

		internal readonly PathGroup SecondPaths;

		public virtual PathGroup First()
		{
			return FirstPaths;
		}

		public virtual PathGroup Second()
		{
			return SecondPaths;
		}

		public PathSplit(PathGroup first, PathGroup second)
		{
			if (first == null || first.GetCount() <= 0)
			{
				FirstPaths = null;
			}
			else
			{
				FirstPaths = first;
			}
			if (second == null || second.GetCount() <= 0)
			{
				SecondPaths = null;
			}
			else
			{
				SecondPaths = second;
			}
		}
	}

	/// <summary>
	/// Keys run 0, 1, 2 in the order added, but enumeration follows the hashtable's own order.
	/// </summary>
	internal Hashtable Paths = new Hashtable();

	public PathGroup()
	{
	}

	public PathGroup(GraphicsPath path)
	{
		Paths.Add(Paths.Count, path);
	}

	/// <summary>
	/// Returns RectangleF.Empty when the group holds no paths.
	/// </summary>
	public virtual RectangleF GetBounds()
	{
		RectangleF bounds = RectangleF.Empty;
		IEnumerator enumerator = GetPathEnumerator();
		if (!enumerator.MoveNext())
		{
			return RectangleF.Empty;
		}
		while (enumerator.MoveNext())
		{
			ShapeOutline outline = (ShapeOutline)((DictionaryEntry)enumerator.Current).Value;
		}
		return bounds;
	}

	public virtual void Add(ShapePath path)
	{
		Paths.Add(Paths.Count, path);
	}

	public virtual PathSplit Split(float position)
	{
		IEnumerator enumerator = Paths.GetEnumerator();
		PathGroup first = new PathGroup();
		PathGroup second = new PathGroup();
		while (enumerator.MoveNext())
		{
			DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
			ShapePath path = (ShapePath)entry.Value;
			// A null result means SplitAt did not divide this path.
			ShapePathParts parts = path.SplitAt(position);
			if (parts != null)
			{
				ShapePath[] firstParts = parts.GetFirstParts();
				for (int i = 0; i < firstParts.Length; i++)
				{
					first.Add(firstParts[i]);
				}
				ShapePath[] secondParts = parts.GetSecondParts();
				for (int j = 0; j < secondParts.Length; j++)
				{
					second.Add(secondParts[j]);
				}
				continue;
			}
			// Paths that SplitAt does not divide are placed by their top edge: those below
			// position go second, those above it go first, and a zero-height path on the line goes
			// first.
			RectangleF bounds = RectangleF.Empty;
			if (bounds.Y > position)
			{
				second.Add(path);
			}
			else if (bounds.Y == position)
			{
				if (bounds.Height == 0f)
				{
					first.Add(path);
				}
				else
				{
					second.Add(path);
				}
			}
			else
			{
				first.Add(path);
			}
		}
		// Any empty side becomes null inside PathSplit.
		return new PathSplit(first, second);
	}

	public virtual IEnumerator GetPathEnumerator()
	{
		return Paths.GetEnumerator();
	}

	public virtual int GetCount()
	{
		return Paths.Count;
	}
}
