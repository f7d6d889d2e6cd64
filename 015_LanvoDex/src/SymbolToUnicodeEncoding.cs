/*
 * Fills one shared static table with four integer key-to-value pairs and passes that same table to
 * the MappedKeyResolver base for every instance.
 */
using System.Collections;

internal class SymbolToUnicodeEncoding : MappedKeyResolver
{
	private static readonly Hashtable SymbolMap;

	static SymbolToUnicodeEncoding()
	{
		SymbolMap = new Hashtable();
		SymbolMap.Add(61623, 8226);
		SymbolMap.Add(0, 32);
		SymbolMap.Add(8899, 8746);
		SymbolMap.Add(8901, 8729);
	}

	public SymbolToUnicodeEncoding()
		: base(SymbolMap)
	{
	}
}
