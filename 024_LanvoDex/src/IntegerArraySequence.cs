/*
 * Wraps an int array as a zero-based sequence whose Count is the array length, and indexing
 * outside 0 to Length - 1 throws. The constructor keeps the caller's array itself, while Clone
 * copies it. The PDF form is a single array of the values.
 */
using System;

internal class IntegerArraySequence : IntegerSequence {
	#region Private fields

	private int [] values;

	#endregion

	#region Indexers

	public override int this[int index] {
		get {
			if(index >= 0 && index < values.Length)
				return values[index];
			else
				throw new ArgumentOutOfRangeException("index");
		}
	}

	#endregion

	#region Instance Properties

	public override int Count {
		get {
			return values.Length;
		}
	}

	#endregion

	#region Constructors

	internal IntegerArraySequence(int [] values) {
		if(values == null)
			throw new ArgumentNullException("bytes");

		this.values = values;
	}

	#endregion

	#region Instance Methods

	public override IntegerSequence Clone() {
		IntegerArraySequence result = MemberwiseClone() as IntegerArraySequence;

		result.values = (int [])values.Clone();

		return result;
	}

	internal override PdfArray ToPdfArray() {
		return new PdfArray(values);
	}
	#endregion
}
