/*
 * Maps each code from 32 to 255 to that code plus 61440, and back again, in one shared table built
 * once, so 65 and 61505 map to each other.
 */
using System.Collections;

internal class SymbolCodeMap : MappedKeyResolver
{
	private static readonly Hashtable codeMap;

	static SymbolCodeMap()
	{
		Hashtable hashtable = (codeMap = new Hashtable());
		for (int i = 32; i <= 255; i++)
		{
			hashtable.Add(i, i + 61440);
			hashtable.Add(i + 61440, i);
		}
	}

	public SymbolCodeMap()
		: base(codeMap)
	{
	}
}
