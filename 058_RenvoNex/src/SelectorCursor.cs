using System.Runtime.CompilerServices;
using RenvoNex.Implementation.IO.Html;

/// <summary>
/// Exposes fields of the entry at block.swi[block.svy] through named accessors. Each call reads svy
/// afresh, so the cursor follows the block's current position instead of holding one entry.
/// </summary>
internal struct SelectorCursor
{
	private PropertyBlock block;

	internal SelectorCursor(PropertyBlock block)
	{
		this.block = block;
	}

	[SpecialName]
	internal int Position()
	{
		return block.svy;
	}

	[SpecialName]
	internal bool IsNameMatched()
	{
		return block.swi[block.svy].sym();
	}

	[SpecialName]
	internal HtmlNameIndex NameIndex()
	{
		return block.swi[block.svy].syg;
	}

	[SpecialName]
	internal bool IsNotFinal()
	{
		return !block.swi[block.svy].syi.hte();
	}

	[SpecialName]
	internal PropertyBlock.lk Attributes()
	{
		return new PropertyBlock.lk(block);
	}

	[SpecialName]
	internal bool IsNotMatched()
	{
		return !block.swi[block.svy].syj.hte();
	}

	[SpecialName]
	internal PropertyBlock.StyleNameTable Children()
	{
		return new PropertyBlock.StyleNameTable(block);
	}

	[SpecialName]
	internal byte Specificity()
	{
		return block.swi[block.svy].syk;
	}

	[SpecialName]
	internal bool IsLastInCompound()
	{
		// Example: with svy at 2 and swk at 3, an entry whose combinator is None returns true
		// without reading swi[3]. The swk test comes first, so swi[svy + 1] is read only when svy
		// + 1 differs from swk.
		if (block.swi[block.svy].syl != StyleSelectorCombinator.None)
		{
			return false;
		}
		if (block.swk == block.svy + 1)
		{
			return true;
		}
		return block.swi[block.svy + 1].syl == StyleSelectorCombinator.None;
	}

	[SpecialName]
	internal StyleSelectorCombinator Combinator()
	{
		return block.swi[block.svy].syl;
	}
}
