/*
 * Stores a short in the integer form that EncodedFieldBase reads and writes: the number is shifted
 * left one bit and its low bit is set as a tag.
 */
using System;
using LanvoDex.Actions;

internal class TaggedShort : EncodedFieldBase
{
	private short number;

	protected override int EncodedValue
	{
		get
		{
			// For example, 5 encodes as 11 and -3 as -5, and the setter's arithmetic right shift
			// turns them back.
			return (number << 1) | 1;
		}
		set
		{
			// An even value lacks the tag bit, so it is rejected with an exception.
			if ((value & 1) != 1)
			{
				throw new Exception(PdfNamedAction.b("", 12));
			}
			number = (short)(value >> 1);
		}
	}

	public override bool Equals3(object obj)
	{
		TaggedShort other = obj as TaggedShort;
		if (other == null)
		{
			return false;
		}
		return other.EncodedValue.Equals(EncodedValue);
	}
}
