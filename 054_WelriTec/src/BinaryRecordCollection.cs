/*
 * A collection that reads its elements from a binary stream. Each element is built by passing the
 * BinaryReader to the iv constructor, and the indexer casts the base lookup result back to iv.
 */
using System;
using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.Strings;

internal class BinaryRecordCollection : bm
{
	internal iv this[int index]
	{
		[global::System.Runtime.CompilerServices.SpecialName]
		get
		{
			return (iv)ᜊ(index);
		}
	}

	internal BinaryRecordCollection()
		: base(22)
	{
	}

	protected override global::System.Object ᜀ(System.IO.BinaryReader reader)
	{
		return new iv(reader);
	}
}
