/*
 * Overrides two ActionBase members: one wraps the given stream in a new StreamReader2, and the
 * other always returns the fixed string "Optional".
 */
using System.IO;

internal class FontFileReader : ActionBase
{
	protected override ActionResult __n5feceb66ffc86f38d952786c(Stream stream)
	{
		return new StreamReader2(stream);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string __n5feceb66ffc86f38d952786c()
	{
		return "Optional";
	}
}
