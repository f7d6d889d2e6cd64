/*
 * Abstract base for ranges indexed from Start to End; ICloneable.Clone forwards to the typed Clone
 * so callers get an IntegerRange.
 */
using System;

internal abstract class IntegerRange : ICloneable {
	#region Indexers

	internal abstract int Start { get; }

	internal abstract int End { get; }

	internal abstract int this[int index] { get; }

	#endregion

	#region Instance Methods

	internal abstract void WritePdfForm(PdfArray array);

	internal abstract IntegerRange Clone();

	object ICloneable.Clone() {
		return Clone();
	}

	#endregion
}
