/*
 * Maps a run of integer keys starting at a given start value onto an array, so key k reads
 * values[k - start] and keys outside start through End throw. The PDF form is the start number
 * followed by an array of the values. Cloning copies the array, so a clone never shares it with
 * the original.
 */
using System;

internal class ArrayIntegerRange : IntegerRange {
	#region Private fields

	private int start;
	private int [] values;

	#endregion

	#region Indexers

	internal override int Start {
		get {
			return start;
		}
	}

	internal override int End {
		get {
			// For start 5 and three values End is 7, and an empty array gives End = start - 1.
			return Start + values.Length - 1;
		}
	}

	internal override int this[int index] {
		get {
			if(index < Start || index > End)
				throw new ArgumentOutOfRangeException("index");

			return values[index - Start];
		}
	}

	#endregion

	#region Constructors

	public ArrayIntegerRange(int start, int [] values) {
		if(values == null)
			throw new ArgumentNullException("bytes");

		this.start = start;
		this.values = values;
	}

	#endregion

	#region Instance Methods

	internal override void WritePdfForm(PdfArray array) {
		array.Add(new PdfNumber(Start));
		array.Add(new PdfArray(values));
	}

	internal override IntegerRange Clone() {
		ArrayIntegerRange result = MemberwiseClone() as ArrayIntegerRange;

		result.values = (int [])values.Clone();

		return result;
	}

	#endregion
}
