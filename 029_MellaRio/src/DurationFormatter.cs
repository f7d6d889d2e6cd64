/*
 * Writes a value as a whole count of units with an optional sign and zero padding. The constructor
 * turns a unit code into a multiplier once, and AppendValue scales by it, rounds, and writes the
 * digits.
 */
using System;
using System.Text;

#region class DurationFormatter

internal class DurationFormatter : PrefixSuffixFormatter
{
	private double m_dFactor;
	private int m_iForceDigitsBefore;

	internal DurationFormatter(
		ColorParser iParser,
		string sPrefix,
		string sSuffix,
		int iUnit,
		int iForceDigitsBefore)
		: base(iParser, sPrefix, sSuffix)
	{
		m_iForceDigitsBefore = iForceDigitsBefore;
		// Unit 0 multiplies by 24, 1 by 1440 and 2 by 86400; any other code keeps the value
		// unscaled. For example, 1.5 with unit 0 gives 36.
		switch (iUnit)
		{
			case 0:
				m_dFactor = 24d;
				return;
			case 1:
				m_dFactor = 1440d;
				return;
			case 2:
				m_dFactor = 86400d;
				return;
		}
		m_dFactor = 1d;
	}

	public override bool IsElapsed
	{
		get { return true; }
	}

	public override bool IsDateBased
	{
		get { return false; }
	}

	protected override void AppendValue(FormatContext context, DateTime date, double dValue, StringBuilder builder)
	{
		int iTotal;
		// Only the factor 86400 exceeds 72000; it rounds half away from zero, so 1.00001 becomes
		// 86400.864 and then 86401.
		if (m_dFactor > 72000d)
		{
			if (dValue < 0d)
				iTotal = (int)(dValue * m_dFactor - 0.5);
			else
				iTotal = (int)(dValue * m_dFactor + 0.5);
		}
		else
		{
			// The value is first rounded to a whole 1/86400000 step and then truncated toward zero
			// by the int cast, so 0.0416 with factor 24 gives 0.9984, which becomes 0.
			iTotal = (int)(Math.Round(dValue * 86400000d, 0) / 86400000d * m_dFactor);
		}

		string sDigits = Math.Abs(iTotal).ToString();
		if (iTotal < 0)
			builder.Append('-');

		// The padding goes after the minus sign, so -5 with three forced digits gives "-005".
		for (int i = sDigits.Length; i < m_iForceDigitsBefore; i++)
			builder.Append('0');

		builder.Append(sDigits);
	}
}
#endregion class DurationFormatter
