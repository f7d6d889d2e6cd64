/*
 * A list item element that stores an index taken from its source when it is built and passes that
 * index and its format to the writer; it can also check whether another format set matches its own
 * list attributes.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;

internal class ListItemElement : ElementList3
{
	private readonly int index;

	internal ListItemElement(FormatAttributes format, sprᷰ source)
		: base(format)
	{
		index = source.ᜁ();
	}

	internal override void WriteTo(sprḦ writer)
	{
		writer.SetIndex(index, Format());
	}

	internal bool HasSameFormat(FormatAttributes other, bool compare)
	{
		bool result = true;
		// When compare is false the formats count as matching and nothing is checked.
		if (!compare)
		{
			return result;
		}
		// Each attribute is compared only when both sides contain it, so an attribute missing on
		// either side counts as a match; after the first mismatch the remaining checks are
		// skipped.
		if (result && Format().Contains(FormatAttributeEnum.FontStyle) && other.Contains(FormatAttributeEnum.FontStyle))
		{
			result = (FontStyle)Format().ᜂ(FormatAttributeEnum.FontStyle) == (FontStyle)other.ᜂ(FormatAttributeEnum.FontStyle);
		}
		if (result && Format().Contains(FormatAttributeEnum.ListNumberPosition) && other.Contains(FormatAttributeEnum.ListNumberPosition))
		{
			// The three position values are compared through sprᨻ.ᜀ, not ==; stored values must be
			// boxed floats or the casts throw.
			result = sprᨻ.ᜀ((float)Format().ᜂ(FormatAttributeEnum.ListNumberPosition), (float)other.ᜂ(FormatAttributeEnum.ListNumberPosition));
		}
		if (result && Format().Contains(FormatAttributeEnum.ListTextPosition) && other.Contains(FormatAttributeEnum.ListTextPosition))
		{
			result = sprᨻ.ᜀ((float)Format().ᜂ(FormatAttributeEnum.ListTextPosition), (float)other.ᜂ(FormatAttributeEnum.ListTextPosition));
		}
		if (result && Format().Contains(FormatAttributeEnum.TabPosition) && other.Contains(FormatAttributeEnum.TabPosition))
		{
			result = sprᨻ.ᜀ((float)Format().ᜂ(FormatAttributeEnum.TabPosition), (float)other.ᜂ(FormatAttributeEnum.TabPosition));
		}
		if (result && Format().Contains(FormatAttributeEnum.ListNumberFormat) && other.Contains(FormatAttributeEnum.ListNumberFormat))
		{
			result = (string)Format().ᜂ(FormatAttributeEnum.ListNumberFormat) == (string)other.ᜂ(FormatAttributeEnum.ListNumberFormat);
		}
		return result;
	}
}
