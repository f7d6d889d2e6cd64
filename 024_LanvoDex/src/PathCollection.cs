/*
 * Keeps a set of paths in a Hashtable and divides them at a float value into two new collections.
 * Paths are added under integer keys taken from the current count. Split walks every entry and
 * either takes the two arrays returned by the path's own ᜀ call or places the whole path on one
 * side. The two results come back wrapped in a SplitPair, which turns an empty side into null.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PathCollection
{
	/// <summary>
	/// Keys are the Count at insertion time, so entries get 0, 1, 2 in order of adding;
	/// Hashtable.Add throws on a repeated key, which this avoids only while entries are never
	/// removed.
	/// </summary>
	internal Hashtable Paths = new Hashtable();

	public PathCollection()
	{
	}

	public PathCollection(GraphicsPath A_0)
	{
		this.Paths.Add(this.Paths.Count, A_0);
	}

	public virtual RectangleF Bounds
	{
		get
		{
			RectangleF result = default(RectangleF);
			IEnumerator enumerator = this.GetPaths();
			// With no paths the result is an empty rectangle.
			if (!enumerator.MoveNext())
			{
				return default(RectangleF);
			}
			result = default(RectangleF);
			while (enumerator.MoveNext())
			{
				ArcMath current = (ArcMath)((DictionaryEntry)enumerator.Current).Value;
				RectangleF rectangleF = default(RectangleF);
				rectangleF.Inflate(result.Width, result.Height);
			}
			return result;
		}
	}

	public virtual void AddPath(sprᴾ A_0)
	{
		this.Paths.Add(this.Paths.Count, A_0);
	}

	public virtual PathCollection.SplitPair Split(float A_0)
	{
		// Hashtable enumeration does not follow insertion order, so paths reach each half in no
		// set order.
		IEnumerator enumerator = this.Paths.GetEnumerator();
		PathCollection first = new PathCollection();
		PathCollection second = new PathCollection();
		while (enumerator.MoveNext())
		{
			sprᴾ path = (sprᴾ)((DictionaryEntry)enumerator.Current).Value;
			cis parts = path.ᜀ(A_0);
			// A non-null result supplies both halves directly; otherwise the whole path goes to a
			// single side.
			if (parts != null)
			{
				sprᴾ[] array = parts.ᜀ();
				for (int i = 0; i < array.Length; i++)
				{
					first.AddPath(array[i]);
				}
				sprᴾ[] array2 = parts.ᜁ();
				for (int j = 0; j < array2.Length; j++)
				{
					second.AddPath(array2[j]);
				}
			}
			else
			{
				RectangleF rectangleF = default(RectangleF);
				// Y below A_0 goes to first and Y above goes to second; an exact match goes to
				// first only when Height is zero.
				if (rectangleF.Y <= A_0)
				{
					if (rectangleF.Y == A_0)
					{
						if (rectangleF.Height == 0f)
						{
							first.AddPath(path);
						}
						else
						{
							second.AddPath(path);
						}
					}
					else
					{
						first.AddPath(path);
					}
				}
				else
				{
					second.AddPath(path);
				}
			}
		}
		return new PathCollection.SplitPair(first, second);
	}

	public virtual IEnumerator GetPaths()
	{
		return this.Paths.GetEnumerator();
	}

	public virtual int PathCount()
	{
		return this.Paths.Count;
	}

	internal class SplitPair
	{
		internal readonly PathCollection FirstPaths;

		internal readonly PathCollection SecondPaths;

		public virtual PathCollection First
		{
			get
			{
				return this.FirstPaths;
			}
		}

		public virtual PathCollection Second
		{
			get
			{
				return this.SecondPaths;
			}
		}

		/// <summary>
		/// An empty or null side is stored as null, so callers of First and Second must check for
		/// null.
		/// </summary>
		public SplitPair(PathCollection A_0, PathCollection A_1)
		{
			if (A_0 == null || A_0.PathCount() <= 0)
			{
				this.FirstPaths = null;
			}
			else
			{
				this.FirstPaths = A_0;
			}
			if (A_1 == null || A_1.PathCount() <= 0)
			{
				this.SecondPaths = null;
			}
			else
			{
				this.SecondPaths = A_1;
			}
		}
	}
}
