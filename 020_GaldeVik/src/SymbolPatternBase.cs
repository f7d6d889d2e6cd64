/// <summary>
/// Extends PatternBase with per-symbol pattern lookups and a symbol count that subclasses supply.
/// It adds three path lists created empty for each instance, plus a minimum length, maximum length
/// and default index. Subclasses may override these three, which default to 0, int.MaxValue and -1.
/// </summary>
internal abstract class SymbolPatternBase : PatternBase
{
	private PathList primaryPaths = new PathList();

	private int defaultIndex = -1;

	private PathList secondaryPaths = new PathList();

	private PathList tertiaryPaths = new PathList();

	internal abstract IntList GetPrimaryPattern(char symbol);

	internal abstract IntList GetSecondaryPattern(char symbol);

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract int GetSymbolCount();

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual int GetMinLength()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual int GetMaxLength()
	{
		return int.MaxValue;
	}

	/// <summary>
	/// The three path lists have no setters in this class, so they are reached only through these
	/// getters.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal PathList GetPrimaryPaths()
	{
		return primaryPaths;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal virtual int GetDefaultIndex()
	{
		return defaultIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PathList GetSecondaryPaths()
	{
		return secondaryPaths;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PathList GetTertiaryPaths()
	{
		return tertiaryPaths;
	}
}
