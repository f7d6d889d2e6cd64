/// <summary>
/// Keeps a set of intervals: each added interval is first merged with every stored interval it
/// overlaps, then the merged result is stored and the overlapped ones are removed, so overlapping
/// entries are folded together as they arrive. FindOverlapping does a linear scan used by Add and
/// by the two point queries. Those queries probe with an interval built at the given point and
/// report the start of a matching stored interval. Span is a separate float segment whose Overlaps
/// test maps each span onto a unit-wide rectangle and asks System.Drawing for an intersection.
/// </summary>
internal class IntervalList
{
	private System.Collections.ArrayList items;
	public IntervalList()
	{
		this.items = new System.Collections.ArrayList();
	}
	internal int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	public void Add(Interval interval)
	{
		if (interval == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("rZ\0\u007f", 2));
		}
		// The overlap set is taken before the new interval is stored, so it holds only older
		// entries, and those are removed only after the merged result has been added.
		Interval[] value = this.FindOverlapping(interval);
		Interval obj = this.Merge(value, interval);
		this.items.Add(obj);
		this.RemoveAll(value);
	}
	/// <summary>
	/// Returns point when nothing overlaps the probe, otherwise the smaller start of the first two
	/// matches, so a third or later match is never considered; for example, matches starting at 5,
	/// 3 and 1 give 3.
	/// </summary>
	public float CoveredLength(float point)
	{
		float num = point;
		Interval lhs = new Interval(point, 1f);
		Interval[] array = this.FindOverlapping(lhs);
		if (array != null)
		{
			if (array.Length == 1)
			{
				Interval lhs3 = array[0];
				num = lhs3.GetStart();
			}
			else if (array.Length > 1)
			{
				Interval lhs2 = array[0];
				Interval rhs = array[1];
				if (lhs2.GetStart() < rhs.GetStart())
				{
					num = lhs2.GetStart();
				}
				else
				{
					num = rhs.GetStart();
				}
			}
		}
		return num;
	}

	internal float UncoveredLength(float point)
	{
		float num = point;
		Interval lhs = new Interval(point, 1f);
		Interval[] array = this.FindOverlapping(lhs);
		if (array != null)
		{
			// This branch is the only difference from CoveredLength: no match yields 0 rather than
			// point.
			if (array.Length == 0)
			{
				num = 0f;
			}
			else if (array.Length == 1)
			{
				Interval lhs2 = array[0];
				num = lhs2.GetStart();
			}
			else if (array.Length > 1)
			{
				Interval lhs3 = array[0];
				Interval rhs = array[1];
				if (lhs3.GetStart() < rhs.GetStart())
				{
					num = lhs3.GetStart();
				}
				else
				{
					num = rhs.GetStart();
				}
			}
		}
		return num;
	}
	public void Clear()
	{
		this.items.Clear();
	}
	/// <summary>
	/// Scans in list order; the returned array may be empty but is never null.
	/// </summary>
	private Interval[] FindOverlapping(Interval interval)
	{
		if (interval == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("rZ\0\u007f", 15));
		}
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		int num = 0;
		int count = this.items.Count;
		while (num < count)
		{
			Interval spr2 = (Interval)this.items[num];
			if (interval.Overlaps(spr2))
			{
				arrayList.Add(spr2);
			}
			num++;
		}
		return (Interval[])arrayList.ToArray(typeof(Interval));
	}
	private void RemoveInterval(Interval interval)
	{
		if (interval == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("\u007fT`{", 0));
		}
		this.items.Remove(interval);
	}
	private void RemoveAll(Interval[] intervals)
	{
		if (intervals == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("HW\\{", 3));
		}
		for (int num = 0; num < intervals.Length; num++)
		{
			Interval spr3 = intervals[num];
			// ArrayList.Remove drops only the first element equal to the given one and does
			// nothing if none matches.
			this.items.Remove(spr3);
		}
	}
	private Interval Merge(Interval[] intervals, Interval interval)
	{
		if (intervals == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("9^\u001d{", 5));
		}
		if (interval == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("9^\u001d{", 5));
		}
		// Each candidate is unioned only if it still overlaps the growing result, so the returned
		// interval covers the input and every candidate joined into it.
		for (int num = 0; num < intervals.Length; num++)
		{
			Interval b = intervals[num];
			if (interval.Overlaps(b))
			{
				interval = Interval.Union(interval, b);
			}
		}
		return interval;
	}
}
/// <summary>
/// A one-dimensional segment from Position to Position + Length; both the constructor and the
/// Length setter reject negative lengths.
/// </summary>
internal class Span
{
	private float position;
	private float length;
	public Span()
	{
	}
	public Span(float position, float length)
	{
		if (length < 0f)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("\u001c0\u0006^", 18), length, LanvoDex.Actions.PdfNamedAction.b("\u001c0\u0006^", 18));
		}
		this.Position = position;
		this.Length = length;
	}
	public float Position
	{
		get
		{
			return this.position;
		}
		set
		{
			this.position = value;
		}
	}
	public float Length
	{
		get
		{
			return this.length;
		}
		set
		{
			if (value < 0f)
			{
				throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("x\"P'", 6), value, LanvoDex.Actions.PdfNamedAction.b("x\"P'", 6));
			}
			this.length = value;
		}
	}
	public static Span Union(Span first, Span second)
	{
		if (first == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("2\u0002w#", 0));
		}
		if (second == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("2\u0002w#", 0));
		}
		// Union needs an actual overlap, so spans that are apart or only touch are rejected rather
		// than bridged.
		if (!first.Overlaps(second))
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("<1U<0^o0\u0015<1P#\u0001)\u001513A&\u0010)\u00155f%", 0));
		}
		Span result = new Span();
		// Example: spans (1, 2) and (2, 3) give start 1 and end max(3, 5) = 5, so the length is 4.
		float start = System.Math.Min(first.Position, second.Position);
		float size = System.Math.Max(first.Position + first.Length, second.Position + second.Length) - start;
		result.Position = start;
		result.Length = size;
		return result;
	}
	public bool Overlaps(Span other)
	{
		if (other == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("]WSO", 6));
		}
		// Both rectangles sit at x 0 with width 1, so only the vertical ranges decide the result;
		// IntersectsWith compares strictly, so spans (0, 2) and (2, 1), which only touch, do not
		// overlap, and two zero-length spans never overlap each other.
		System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(0f, this.Position, 1f, this.Length);
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0f, other.Position, 1f, other.Length);
		return rectangleF.IntersectsWith(rect);
	}
}
