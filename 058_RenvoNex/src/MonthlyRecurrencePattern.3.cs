/*
 * Holds a recurrence interval in months (dze) and an ordinal (dzl), reads the ordinal from a
 * binary stream, and turns both into a RecurrenceRule2 whose frequency switches to yearly when the
 * interval is a whole number of years.
 */
using System.IO;
using RenvoNex.Outlook;

internal sealed partial class MonthlyRecurrencePattern : RecurrencePatternBase, IOutlookRecurrencePattern
{
	public MonthlyRecurrencePattern()
	{
		SetFrequency(OutlookRecurrenceFrequency.Monthly);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override OutlookRecurrenceFrequency __n4e07408562bedb8b60ce05c1()
	{
		// An interval of 24 reports Yearly and 18 reports Monthly; an interval of 0 also reports
		// Yearly, since 0 % 12 is 0.
		if (dze % 12u == 0)
		{
			return OutlookRecurrenceFrequency.Yearly;
		}
		return OutlookRecurrenceFrequency.Monthly;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override uint GetInterval()
	{
		return dze;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void __n5feceb66ffc86f38d952786c(uint interval)
	{
		dze = interval;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public uint Ordinal()
	{
		return dzl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Ordinal(uint value)
	{
		dzl = value;
	}

	internal override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
	{
		// Only the ordinal comes from the stream; the interval in dze is left as it was.
		dzl = reader.ReadUInt32();
	}

	internal override RecurrenceRule2 __n5feceb66ffc86f38d952786c()
	{
		RecurrenceRule2 rule = null;
		string text;
		if (dze % 12u != 0)
		{
			text = "MONTHLY";
		}
		else
		{
			text = "YEARLY";
		}
		rule = new RecurrenceRule2(text, (int)__n7902699be42c8a8e46fbbb45());
		// Yearly rules carry the interval in years, so 24 months becomes 2, while 18 stays 18
		// under MONTHLY.
		rule.__n5feceb66ffc86f38d952786c((int)((dze % 12u == 0) ? (dze / 12) : dze));
		rule.__n3fdba35f04dc8c462986c992().atw((int)dzl);
		return rule;
	}
}
