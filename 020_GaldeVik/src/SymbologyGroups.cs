/// <summary>
/// Sorts a sprᣖ flags value into linear, postal and two-dimensional groups by testing bits, using
/// static methods only, and the private constructor keeps the class from being instantiated. Every
/// test uses (value &amp; member) == member, so it holds only when all bits of the member are set.
/// A combined value can therefore fall into several groups at once. IsTwoDimensional joins the four
/// matrix group checks and stops at the first one that matches.
/// </summary>
internal class SymbologyGroups
{
	private SymbologyGroups()
	{
	}

	/// <summary>
	/// True when any of the 33 tested members is fully present. Several are given as raw single-bit
	/// values rather than by name: 2^18 through 2^21, 2^23 through 2^26, and 2^29. All flags are
	/// computed before the final OR.
	/// </summary>
	public static bool IsLinear(sprᣖ symbology)
	{
		bool flag = (symbology & sprᣖ.ᜏ) == sprᣖ.ᜏ;
		bool flag2 = (symbology & sprᣖ.ᜀ) == sprᣖ.ᜀ;
		bool flag3 = (symbology & sprᣖ.ᜁ) == sprᣖ.ᜁ;
		bool flag4 = (symbology & sprᣖ.ᜂ) == sprᣖ.ᜂ;
		bool flag5 = (symbology & sprᣖ.ᜃ) == sprᣖ.ᜃ;
		bool flag6 = (symbology & sprᣖ.ᜄ) == sprᣖ.ᜄ;
		bool flag7 = (symbology & sprᣖ.ᜅ) == sprᣖ.ᜅ;
		bool flag8 = (symbology & sprᣖ.ᜆ) == sprᣖ.ᜆ;
		bool flag9 = (symbology & sprᣖ.ᜉ) == sprᣖ.ᜉ;
		bool flag10 = (symbology & sprᣖ.ᜈ) == sprᣖ.ᜈ;
		bool flag11 = (symbology & sprᣖ.ᜊ) == sprᣖ.ᜊ;
		bool flag12 = (symbology & sprᣖ.ᜇ) == sprᣖ.ᜇ;
		bool flag13 = (symbology & sprᣖ.ᜌ) == sprᣖ.ᜌ;
		bool flag14 = (symbology & (sprᣖ)2097152L) == (sprᣖ)2097152L;
		bool flag15 = (symbology & sprᣖ.ᜋ) == sprᣖ.ᜋ;
		bool flag16 = (symbology & (sprᣖ)8388608L) == (sprᣖ)8388608L;
		bool flag17 = (symbology & sprᣖ.ᜑ) == sprᣖ.ᜑ;
		bool flag18 = (symbology & sprᣖ.ᜐ) == sprᣖ.ᜐ;
		bool flag19 = (symbology & (sprᣖ)262144L) == (sprᣖ)262144L;
		bool flag20 = (symbology & (sprᣖ)524288L) == (sprᣖ)524288L;
		bool flag21 = (symbology & (sprᣖ)1048576L) == (sprᣖ)1048576L;
		bool flag22 = (symbology & sprᣖ.ᜍ) == sprᣖ.ᜍ;
		bool flag23 = (symbology & sprᣖ.ᜎ) == sprᣖ.ᜎ;
		bool flag24 = (symbology & sprᣖ.ᜮ) == sprᣖ.ᜮ;
		bool flag25 = (symbology & (sprᣖ)67108864L) == (sprᣖ)67108864L;
		bool flag26 = (symbology & (sprᣖ)33554432L) == (sprᣖ)33554432L;
		bool flag27 = (symbology & (sprᣖ)16777216L) == (sprᣖ)16777216L;
		bool flag28 = (symbology & (sprᣖ)536870912L) == (sprᣖ)536870912L;
		bool flag29 = (symbology & sprᣖ.ᜨ) == sprᣖ.ᜨ;
		bool flag30 = (symbology & sprᣖ.ᜩ) == sprᣖ.ᜩ;
		bool flag31 = (symbology & sprᣖ.ᜪ) == sprᣖ.ᜪ;
		bool flag32 = (symbology & sprᣖ.ᜫ) == sprᣖ.ᜫ;
		bool flag33 = (symbology & sprᣖ.ᜯ) == sprᣖ.ᜯ;
		return flag || flag2 || flag3 || flag4 || flag5 || flag6 || flag7 || flag8 || flag9 || flag10
			|| flag11 || flag12 || flag13 || flag14 || flag15 || flag16 || flag17 || flag18 || flag19 || flag20
			|| flag21 || flag22 || flag23 || flag24 || flag25 || flag26 || flag27 || flag28 || flag29 || flag30
			|| flag31 || flag32 || flag33;
	}

	/// <summary>
	/// True when any of the six tested members is fully present.
	/// </summary>
	public static bool IsPostal(sprᣖ symbology)
	{
		bool flag = (symbology & sprᣖ.ᜣ) == sprᣖ.ᜣ;
		bool flag2 = (symbology & sprᣖ.ᜥ) == sprᣖ.ᜥ;
		bool flag3 = (symbology & sprᣖ.ᜤ) == sprᣖ.ᜤ;
		bool flag4 = (symbology & sprᣖ.ᜧ) == sprᣖ.ᜧ;
		bool flag5 = (symbology & sprᣖ.ᜦ) == sprᣖ.ᜦ;
		bool flag6 = (symbology & sprᣖ.ᜬ) == sprᣖ.ᜬ;
		return flag || flag2 || flag3 || flag4 || flag5 || flag6;
	}

	/// <summary>
	/// The order of the checks does not change the result, since each is a pure bit test.
	/// </summary>
	public static bool IsTwoDimensional(sprᣖ symbology)
	{
		if (IsFirstMatrixGroup(symbology))
		{
			return true;
		}
		if (IsSecondMatrixGroup(symbology))
		{
			return true;
		}
		if (IsThirdMatrixGroup(symbology))
		{
			return true;
		}
		return IsFourthMatrixGroup(symbology);
	}

	public static bool IsFirstMatrixGroup(sprᣖ symbology)
	{
		return (symbology & sprᣖ.ᜠ) == sprᣖ.ᜠ;
	}

	public static bool IsFourthMatrixGroup(sprᣖ symbology)
	{
		return (symbology & sprᣖ.ᜟ) == sprᣖ.ᜟ;
	}

	/// <summary>
	/// Tests the single bit 2^30, given as a raw value rather than a named member.
	/// </summary>
	public static bool IsThirdMatrixGroup(sprᣖ symbology)
	{
		return (symbology & (sprᣖ)1073741824L) == (sprᣖ)1073741824L;
	}

	/// <summary>
	/// True when either ᜢ or ᜡ is fully present; flag2 decides the result only when flag is false.
	/// </summary>
	public static bool IsSecondMatrixGroup(sprᣖ symbology)
	{
		bool flag = (symbology & sprᣖ.ᜢ) == sprᣖ.ᜢ;
		bool flag2 = (symbology & sprᣖ.ᜡ) == sprᣖ.ᜡ;
		if (!flag)
		{
			return flag2;
		}
		return true;
	}
}
