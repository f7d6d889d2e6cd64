/*
 * Holds a set of entries keyed by insertion count and splits them at a coordinate into a lower and
 * an upper group, which are returned together as a pair. Split first asks each entry to split
 * itself, and places the entry whole only when that returns null.
 */
using System.Collections;
using System.Drawing.Drawing2D;


	internal class PathGroup
	{
		/// <summary>
		/// A pair in which a null or empty group is stored as null, so callers must check First and
		/// Second for null.
		/// </summary>
		internal class PathPair
		{
			internal readonly PathGroup FirstGroup;

			internal readonly PathGroup SecondGroup;

			public virtual PathGroup First()
			{
				return FirstGroup;
			}

			public virtual PathGroup Second()
			{
				return SecondGroup;
			}

			public PathPair(PathGroup first, PathGroup second)
			{
				if (first != null && first.Count() > 0)
				{
					FirstGroup = first;
				}
				else
				{
					FirstGroup = null;
				}
				if (second != null && second.Count() > 0)
				{
					SecondGroup = second;
				}
				else
				{
					SecondGroup = null;
				}
			}
		}

		/// <summary>
		/// Keys run 0, 1, 2 because each add uses the current count; Hashtable enumeration does not
		/// follow that order.
		/// </summary>
		internal Hashtable Paths = new Hashtable();

		public PathGroup()
		{
		}

		public PathGroup(GraphicsPath path)
		{
			Paths.Add(Paths.Count, path);
		}

		public virtual System.Drawing.RectangleF Bounds()
		{
			System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
			IEnumerator enumerator = GetEnumerator();
			if (!enumerator.MoveNext())
			{
				// No entries gives an empty rectangle.
				return default(System.Drawing.RectangleF);
			}
			result = default(System.Drawing.RectangleF);
			while (enumerator.MoveNext())
			{
				_ = (ArcGeometry)((DictionaryEntry)enumerator.Current).Value;
				System.Drawing.RectangleF rectangleF = default(System.Drawing.RectangleF);
				rectangleF.Inflate(result.Width, result.Height);
			}
			return result;
		}

		public virtual void Add(PageEntry4 entry)
		{
			Paths.Add(Paths.Count, entry);
		}

		public virtual PathPair Split(float position)
		{
			IEnumerator enumerator = Paths.GetEnumerator();
			PathGroup lower = new PathGroup();
			PathGroup upper = new PathGroup();
			while (enumerator.MoveNext())
			{
				DictionaryEntry item = (DictionaryEntry)enumerator.Current;
				PageEntry4 entry = (PageEntry4)item.Value;
				// A non-null result holds the two pieces of an entry that crosses the position.
				ArrayPair parts = entry.__n5feceb66ffc86f38d952786c(position);
				if (parts != null)
				{
					PageEntry4[] secondary = parts.GetSecondary();
					for (int index = 0; index < secondary.Length; index++)
					{
						lower.Add(secondary[index]);
					}
					PageEntry4[] primary = parts.GetPrimary();
					for (int index = 0; index < primary.Length; index++)
					{
						upper.Add(primary[index]);
					}
				}
				else
				{
					System.Drawing.RectangleF rectangleF = default(System.Drawing.RectangleF);
					// Entries placed whole: Y greater than the position goes to upper, smaller
					// goes to lower, and equal goes to lower only when the height is zero.
					if (rectangleF.Y > position)
					{
						upper.Add(entry);
					}
					else if (rectangleF.Y == position)
					{
						if (rectangleF.Height == 0f)
						{
							lower.Add(entry);
						}
						else
						{
							upper.Add(entry);
						}
					}
					else
					{
						lower.Add(entry);
					}
				}
			}
			// A side that ended up empty comes back as null in the pair.
			return new PathPair(lower, upper);
		}

		public virtual IEnumerator GetEnumerator()
		{
			return Paths.GetEnumerator();
		}

		public virtual int Count()
		{
			return Paths.Count;
		}
	}
