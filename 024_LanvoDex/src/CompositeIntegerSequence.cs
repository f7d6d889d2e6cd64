/*
 * Builds an integer sequence from ranges added in order. A lookup returns the value from a range
 * that covers the index, or the RangeStart default when none covers it. Count is the number of
 * ranges, not of covered indices. Cloning deep-copies each range, and the PDF form joins every
 * range's written form into one array.
 */
using System;
using System.Collections.Generic;

internal class CompositeIntegerSequence : IntegerSequence {
	#region Private fields

	private List<IntegerRange> ranges;
	private int rangeStart;

	#endregion

	#region Constructors

	public CompositeIntegerSequence(int rangeStart) {
		ranges = new List<IntegerRange>();
		this.rangeStart = rangeStart;
	}

	#endregion

	#region Properties

	public int RangeStart {
		get {
			return rangeStart;
		}
	}
	#endregion

	#region Indexers

	public override int this[int index] {
		get {
			int result = RangeStart;

			// The scan never stops early, so where ranges overlap the range added last wins.
			foreach(IntegerRange i in ranges)
				if(index >= i.Start && index <= i.End)
					result = i[index];

			return result;
		}
	}

	#endregion

	#region Instance Properties

	public override int Count {
		get {
			return ranges.Count;
		}
	}

	#endregion

	#region Instance Methods

	public void Add(IntegerRange range) {
		if(range == null)
			throw new ArgumentNullException();

		ranges.Add(range);
	}

	public override IntegerSequence Clone() {
		CompositeIntegerSequence result = MemberwiseClone() as CompositeIntegerSequence;

		result.ranges = new List<IntegerRange>(ranges.Count);

		foreach(IntegerRange i in ranges)
			result.ranges.Add(i.Clone());

		return result;
	}

	internal override PdfArray ToPdfArray() {
		PdfArray result = new PdfArray();

		foreach(IntegerRange i in ranges)
			i.WritePdfForm(result);

		return result;
	}
	#endregion
}
