/*
 * Parses a volume declaration into a VolumeValue from one of three forms: a bare number, a
 * percentage, or a Volume keyword read by CssEnumReader. Numbers and percentages must lie between
 * 0 and 100 inclusive. Input that fails to parse or falls outside that range throws
 * CssParseException with the term from the reader.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeProperty : CssPropertyBase<VolumeValue>
{
	internal VolumeProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Volume, term, terms)
	{
	}

	internal VolumeProperty(VolumeValue value) : base(PropertyType.Volume, value)
	{
	}

	private VolumeProperty()
	{
	}

	internal override VolumeValue ParseValue(IList<CssTerm> terms)
	{
		CssTermReader reader = new CssTermReader(izh(), terms);
		TokenType tokenType = reader.adds().yjv();
		// The token type of the term from adds() chooses the branch. For a Number token, 50 is
		// kept while 120 throws.
		if (tokenType == TokenType.Number)
		{
			CssLength cssSpecifiedValue1;
			if (new CssLengthParser(true).__n5feceb66ffc86f38d952786c(reader.adds(), out cssSpecifiedValue1))
			{
				if (cssSpecifiedValue1.jjq() < 0f || cssSpecifiedValue1.jjq() > 100f)
				{
					throw new CssParseException(reader.adds());
				}
			}
			else
			{
				throw new CssParseException(reader.adds());
			}
			return new VolumeValue(reader.adds(), cssSpecifiedValue1);
		}
		// Percentages use the same inclusive bounds, so 100% passes and 101% throws.
		if (tokenType == TokenType.ValuePercent)
		{
			CssLength cssSpecifiedValue2;
			if (new CssLengthParser(true).__n5feceb66ffc86f38d952786c(reader.adds(), out cssSpecifiedValue2))
			{
				if (cssSpecifiedValue2.jjq() > 100f || cssSpecifiedValue2.jjq() < 0f)
				{
					throw new CssParseException(reader.adds());
				}
				return new VolumeValue(reader.adds(), cssSpecifiedValue2);
			}
			else
			{
				throw new CssParseException(reader.adds());
			}
		}
		// Any other token type is tried as a Volume keyword, and a term that matches no keyword
		// throws.
		Volume cssSpecifiedValue3;
		if (new CssEnumReader<Volume>().__n5feceb66ffc86f38d952786c(reader.adds(), out cssSpecifiedValue3))
		{
			return new VolumeValue(reader.adds(), cssSpecifiedValue3);
		}
		throw new CssParseException(reader.adds());
	}

	protected override CssPropertyBase<VolumeValue> CreateEmpty()
	{
		return new VolumeProperty();
	}

	public static VolumeProperty DefaultVolume()
	{
		return new VolumeProperty(VolumeValue.apzy());
	}
}
