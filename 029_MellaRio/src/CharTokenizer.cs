/*
 * Rounds values half away from zero to a precision read from shared state, and marks the first
 * character equal to adge() as a one-character span in slot 1 of the start and count arrays. It
 * also parses a pattern range segment by segment and then closes the builder's group.
 */
#region class CharTokenizer

internal class CharTokenizer : NumberPatternFormatter
{
	/// <summary>
	/// Initializes a new instance of the
	/// <see cref="CharTokenizer"/> class.
	/// </summary>
	/// <param name="iParser">The <see cref="ColorParser"/> object.</param>
	/// <param name="sFormatString">The string format.</param>
	internal CharTokenizer(ColorParser iParser, string sFormatString)
		: base(iParser, sFormatString)
	{
	}

	protected override double __n5feceb66ffc86f38d952786c(double dValue)
	{
		// Zero is returned as is, without rounding.
		if (dValue == 0d)
			return 0d;
		return NumberHelper.RoundHalfAwayFromZero(dValue, state.aaxf());
	}

	protected override char[] ProcessText(char[] arrChars, int[] arrStarts, int[] arrCounts)
	{
		for (int i = 0; i < arrChars.Length; i++)
		{
			// Only the first match is recorded because of the break; if no character matches, both
			// arrays are left unchanged.
			if (arrChars[i] == adge())
			{
				arrStarts[1] = i;
				arrCounts[1] = 1;
				break;
			}
		}
		return arrChars;
	}

	protected override void ParsePattern(char[] arrChars, int iStart, int iEnd, SegmentBuilder builder)
	{
		state.aaxd(-1);
		while (iStart < iEnd)
			iStart = adge(arrChars, iStart, iEnd, builder);

		// A non-negative aaxg() closes the group at that index plus one; otherwise the group is
		// closed with true at the end of the output buffer.
		if (state.aaxg() >= 0)
			builder.CloseGroup(false, state.aaxg() + 1);
		else
			builder.CloseGroup(true, builder.OutputBuffer().Length);
	}
}

#endregion class CharTokenizer
