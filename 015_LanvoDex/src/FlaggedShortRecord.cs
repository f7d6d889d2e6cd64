/*
 * Stores a short encoded as (value << 1) | 1, so 5 encodes to 11. Decoding rejects input whose low
 * bit is clear and shifts 11 back to 5.
 */
using System;
using LanvoDex.Actions;

internal class FlaggedShortRecord : ValueRecord
{
	private short value;

	protected override int GetEncodedValue()
	{
		return (value << 1) | 1;
	}

	protected override void SetEncodedValue(int encoded)
	{
		if ((encoded & 1) != 1)
		{
			throw new Exception(PdfNamedAction.b("క怖ឮ濰ਙ᷀⟀䫙➩ㄿ실婿➺㫠ᢋ弍ꊝ㶟껸䳴", 11));
		}
		value = (short)(encoded >> 1);
	}

	public override bool Equals5(object obj)
	{
		if (!(obj is FlaggedShortRecord other))
		{
			return false;
		}
		return other.GetEncodedValue().Equals(GetEncodedValue());
	}
}
