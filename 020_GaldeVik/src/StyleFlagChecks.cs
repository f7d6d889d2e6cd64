/// <summary>
/// Bit-flag predicates over EncodingMode values, each asking whether one or more flag members are
/// fully present in a given mode. Every test has the form (mode &amp; X) == X, so a member built
/// from several bits matches only when all of those bits are set. Some members are checked by raw
/// numeric value rather than by name, and they are tested in exactly the same way. The class keeps
/// no state and its private constructor prevents instances, so callers use the static methods
/// directly, and the grouped checks such as CheckAllFlagGroups are built by OR-ing the single-flag
/// ones.
/// </summary>
internal class StyleFlagChecks
{
	private StyleFlagChecks()
	{
	}
	public static bool HasBitMask(EncodingMode mode)
	{
		return (mode & EncodingMode.Mode36) == EncodingMode.Mode36;
	}
	/// <summary>
	/// True when at least one of the thirty-four listed flags is fully set in mode; a mode holding
	/// none of them returns false.
	/// </summary>
	public static bool ValidateFlagCombination(EncodingMode mode)
	{
		bool flag = (mode & EncodingMode.Mode15) == EncodingMode.Mode15;
		bool flag2 = (mode & EncodingMode.Mode0) == EncodingMode.Mode0;
		bool flag3 = (mode & EncodingMode.Mode1) == EncodingMode.Mode1;
		bool flag4 = (mode & EncodingMode.Mode2) == EncodingMode.Mode2;
		bool flag5 = (mode & EncodingMode.Mode3) == EncodingMode.Mode3;
		bool flag6 = (mode & EncodingMode.Mode4) == EncodingMode.Mode4;
		bool flag7 = (mode & EncodingMode.Mode5) == EncodingMode.Mode5;
		bool flag8 = (mode & EncodingMode.Mode6) == EncodingMode.Mode6;
		bool flag9 = (mode & EncodingMode.Mode9) == EncodingMode.Mode9;
		bool flag10 = (mode & EncodingMode.Mode8) == EncodingMode.Mode8;
		bool flag11 = (mode & EncodingMode.Mode10) == EncodingMode.Mode10;
		bool flag12 = (mode & EncodingMode.Mode7) == EncodingMode.Mode7;
		bool flag13 = (mode & EncodingMode.Mode12) == EncodingMode.Mode12;
		// Raw values are masked and compared just like named members, so each must have all its
		// bits present in mode to count.
		bool flag14 = (mode & (EncodingMode)0x200000L) == (EncodingMode)0x200000L;
		bool flag15 = (mode & EncodingMode.Mode11) == EncodingMode.Mode11;
		bool flag16 = (mode & (EncodingMode)0x800000L) == (EncodingMode)0x800000L;
		bool flag17 = (mode & EncodingMode.Mode17) == EncodingMode.Mode17;
		bool flag18 = (mode & EncodingMode.Mode16) == EncodingMode.Mode16;
		bool flag19 = (mode & (EncodingMode)0x40000L) == (EncodingMode)0x40000L;
		bool flag20 = (mode & (EncodingMode)0x80000L) == (EncodingMode)0x80000L;
		bool flag21 = (mode & (EncodingMode)0x100000L) == (EncodingMode)0x100000L;
		bool flag22 = (mode & EncodingMode.Default2) == EncodingMode.Default2;
		bool flag23 = (mode & EncodingMode.Mode14) == EncodingMode.Mode14;
		bool flag24 = (mode & EncodingMode.Mode34) == EncodingMode.Mode34;
		bool flag25 = (mode & (EncodingMode)0x4000000L) == (EncodingMode)0x4000000L;
		bool flag26 = (mode & (EncodingMode)0x2000000L) == (EncodingMode)0x2000000L;
		bool flag27 = (mode & (EncodingMode)0x1000000L) == (EncodingMode)0x1000000L;
		bool flag28 = (mode & EncodingMode.Mode33) == EncodingMode.Mode33;
		bool flag29 = (mode & (EncodingMode)0x20000000L) == (EncodingMode)0x20000000L;
		bool flag30 = (mode & EncodingMode.Mode28) == EncodingMode.Mode28;
		bool flag31 = (mode & EncodingMode.Mode29) == EncodingMode.Mode29;
		bool flag32 = (mode & EncodingMode.Mode30) == EncodingMode.Mode30;
		bool flag33 = (mode & EncodingMode.Mode31) == EncodingMode.Mode31;
		return flag || flag2 || flag3 || flag4 || flag5 || flag6 || flag7 || flag8 || flag9 || flag10
			|| flag11 || flag12 || flag13 || flag14 || flag15 || flag16 || flag17 || flag18 || flag19 || flag20
			|| flag21 || flag22 || flag23 || flag24 || flag25 || flag26 || flag27 || flag28 || flag29 || flag30
			|| flag31 || flag32 || flag33 || (mode & EncodingMode.Mode35) == EncodingMode.Mode35;
	}
	/// <summary>
	/// True when any one of Mode23, Mode24, Mode25, Mode26 or Mode27 is fully set; otherwise false.
	/// </summary>
	public static bool HasAnyLowFlag(EncodingMode mode)
	{
		bool flag = (mode & EncodingMode.Mode23) == EncodingMode.Mode23;
		bool flag2 = (mode & EncodingMode.Mode25) == EncodingMode.Mode25;
		bool flag3 = (mode & EncodingMode.Mode24) == EncodingMode.Mode24;
		bool flag4 = (mode & EncodingMode.Mode27) == EncodingMode.Mode27;
		bool flag5 = (mode & EncodingMode.Mode26) == EncodingMode.Mode26;
		return flag || flag2 || flag3 || flag4 || flag5;
	}
	/// <summary>
	/// Evaluation short-circuits in the order Alpha, Either, Gamma, Beta, Delta, so the result is
	/// true when any of Mode19, Mode21, Mode20, the raw value 0x40000000, Mode18 or Mode22 is fully
	/// set.
	/// </summary>
	public static bool CheckAllFlagGroups(EncodingMode mode)
	{
		return HasFlagAlpha(mode) || HasEitherFlag(mode) || HasFlagGamma(mode) || HasFlagBeta(mode) || HasFlagDelta(mode);
	}
	public static bool HasFlagAlpha(EncodingMode mode)
	{
		return (mode & EncodingMode.Mode19) == EncodingMode.Mode19;
	}
	public static bool HasFlagBeta(EncodingMode mode)
	{
		return (mode & EncodingMode.Mode18) == EncodingMode.Mode18;
	}
	/// <summary>
	/// Tests a raw numeric value instead of a named member, with the same all-bits-set rule as the
	/// other checks.
	/// </summary>
	public static bool HasFlagGamma(EncodingMode mode)
	{
		return (mode & (EncodingMode)0x40000000L) == (EncodingMode)0x40000000L;
	}
	/// <summary>
	/// Either Mode21 or Mode20 being fully set is enough for a true result.
	/// </summary>
	public static bool HasEitherFlag(EncodingMode mode)
	{
		bool flag = (mode & EncodingMode.Mode21) == EncodingMode.Mode21;
		bool flag2 = (mode & EncodingMode.Mode20) == EncodingMode.Mode20;
		return flag || flag2;
	}
	public static bool HasFlagDelta(EncodingMode mode)
	{
		return (mode & EncodingMode.Mode22) == EncodingMode.Mode22;
	}
}
