/*
 * Lowercases with invariant-culture rules the text that each override takes from its ObjectName or
 * TextName argument.
 */
using System;

internal class LowerCaseNameFormatter : NameFormatter
{
	public LowerCaseNameFormatter(string name)
		: base(name)
	{
	}

	protected override string __n5feceb66ffc86f38d952786c(ObjectName objectName)
	{
		return objectName.mnl().ToLowerInvariant();
	}

	protected override string __n5feceb66ffc86f38d952786c(TextName textName)
	{
		return textName.tdw().ToLowerInvariant();
	}
}
