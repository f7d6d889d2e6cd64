/*
 * Defines a closed integer range Start..End that yields one value per index and can write itself
 * into a PdfArray. RangeSequence gives the same value to every index in its range and writes
 * start, end and that value. ArraySequence2 reads one value per index from an array beginning at
 * Start, and writes the start followed by a nested array. Both throw for an index outside the
 * range.
 */
using System;
using System.Drawing.Drawing2D;

internal abstract class IntSequence : ICloneable
{
	#region abstract properties
    internal abstract int Start
	{
		get;
	}

    internal abstract int End
	{
		get;
	}
	#endregion

    internal abstract int this[int index]
	{
		get;
	}

    internal abstract void CopyTo(PdfArray list);
    internal abstract IntSequence Clone();

	#region ICloneable Members
	
    /// <summary>
	/// Implements <see cref="ICloneable.Clone" />.
	/// </summary>
	object ICloneable.Clone()
	{
		// Routes the interface call to the subclass's typed Clone.
		return this.Clone();
	}
	#endregion
}

internal class RangeSequence : IntSequence
{
	#region Private state variables...
	private int _start;
	private int _end;
	private int _arcType;
	#endregion

	#region override properties...
    internal override int Start
	{
		get
		{
			return _start;
		}
	}

    internal override int End
	{
		get
		{
			return _end;
		}
	}

    internal override int this[int index]
	{
		get
		{
			if (index < this.Start || index > this.End)
				throw new ArgumentOutOfRangeException("index", "index");
			
            return _arcType;
		}
	}
	#endregion

    public RangeSequence(int start, int end, int arcType)
	{
		// Equal start and end is allowed and gives a one-index range.
		if (start > end)
            throw new ArgumentException("start must not be greater than end.");
		_start = start;
		_end = end;
		_arcType = arcType;
	}

    internal override void CopyTo(PdfArray list)
    {
        list.Add(new PdfNumber(this.Start));
        list.Add(new PdfNumber(this.End));
        list.Add(new PdfNumber(_arcType));
    }

    internal override IntSequence Clone()
    {
        // A shallow copy is enough because every field is a value type.
        return MemberwiseClone() as IntSequence;
    }
}

internal class ArraySequence2 : IntSequence
{
	#region Private state variables...
	private int _start;
	private int[] pointTypes;
	#endregion

	#region override properties...
    internal override int Start
	{
		get
		{
			return _start;
		}
	}

    internal override int End
	{
		get
		{
            // Derived from the array length: start 10 with three values gives End 12, while an
            // empty array gives End one below Start, so every index is rejected.
            return Start + pointTypes.Length - 1;
		}
	}

    internal override int this[int index]
	{
		get
		{
            if (index < this.Start || index > this.End)
				throw new ArgumentOutOfRangeException("index", "index");

            // Offset from Start; with Start 10, index 12 reads pointTypes[2].
            return pointTypes[index - this.Start];
		}
	}
	#endregion

	#region Constructor...
    public ArraySequence2(int start, int[] pointTypes)
	{
		if (pointTypes == null)
			throw new ArgumentNullException("pointTypes");

		_start = start;
        this.pointTypes = pointTypes;
	}
	#endregion

    internal override void CopyTo(PdfArray list)
    {
        list.Add(new PdfNumber(this.Start));
        PdfArray points = new PdfArray(pointTypes);
        list.Add(points);
    }

    internal override IntSequence Clone()
    {
        ArraySequence2 result = MemberwiseClone() as ArraySequence2;
        // The array is copied so the clone shares no entries with the source.
        result.pointTypes = (int[])pointTypes.Clone();
        return result;
    }
}
