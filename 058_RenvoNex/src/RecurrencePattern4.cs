internal sealed partial class RecurrencePattern4 : RecurrencePatternBase, RenvoNex.Outlook.IOutlookRecurrencePattern
{
	public RecurrencePattern4()
	{
		Frequency = RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly;
	}

	public override uint Period
	{
		get
		{
			return interval;
		}
		set
		{
			interval = value;
		}
	}

	/// <summary>
	/// Frequency is derived from interval, not stored: any multiple of 12 reports Yearly (24 gives
	/// Yearly, 18 gives Monthly), and 0 also reports Yearly.
	/// </summary>
	public override RenvoNex.Outlook.OutlookRecurrenceFrequency Frequency
	{
		get
		{
			if (interval % 12 == 0)
			{
				return RenvoNex.Outlook.OutlookRecurrenceFrequency.Yearly;
			}
			return RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly;
		}
	}

	public DaysOfWeek Flags
	{
		get
		{
			return flags;
		}
		set
		{
			flags = value;
		}
	}

	public WeekOfMonth WeekOfMonthValue
	{
		get
		{
			return weekOfMonthValue;
		}
		set
		{
			weekOfMonthValue = value;
		}
	}

	internal int OccurrenceCount
	{
		get
		{
			return occurrenceCount;
		}
		set
		{
			occurrenceCount = value;
		}
	}

	/// <summary>
	/// Reads the day flags from one byte, skips the next three bytes, then reads the week-of-month
	/// as a 32-bit value.
	/// </summary>
	internal override void Load(System.IO.BinaryReader reader)
	{
		flags = (DaysOfWeek)reader.ReadByte();
		reader.ReadBytes(3);
		weekOfMonthValue = (WeekOfMonth)reader.ReadUInt32();
	}

	internal override RecurrenceRule3 CreateRule()
	{
		RecurrenceRule3 rule;
		// Same multiple-of-12 test as Frequency: interval 24 becomes YEARLY with Interval 2, while
		// 18 stays MONTHLY with Interval 18.
		if (interval % 12 == 0)
		{
			rule = new RecurrenceRule3("YEARLY", (int)GetOccurrenceCount());
			rule.Interval = (int)(interval / 12);
		}
		else
		{
			rule = new RecurrenceRule3("MONTHLY", (int)GetOccurrenceCount());
			rule.Interval = (int)interval;
		}
		// Each of the low seven flag bits adds one ByDay entry, in ascending bit order; higher
		// bits are ignored.
		if (((int)flags & 1) > 0)
		{
			rule.ByDay.Add(ByDayValue.rfe);
		}
		if (((int)flags & 2) > 0)
		{
			rule.ByDay.Add(ByDayValue.rff);
		}
		if (((int)flags & 4) > 0)
		{
			rule.ByDay.Add(ByDayValue.rfg);
		}
		if (((int)flags & 8) > 0)
		{
			rule.ByDay.Add(ByDayValue.rfh);
		}
		if (((int)flags & 0x10) > 0)
		{
			rule.ByDay.Add(ByDayValue.rfi);
		}
		if (((int)flags & 0x20) > 0)
		{
			rule.ByDay.Add(ByDayValue.rfj);
		}
		if (((int)flags & 0x40) > 0)
		{
			rule.ByDay.Add(ByDayValue.rfk);
		}
		// Zero adds no ByMonth entry.
		if (OccurrenceCount != 0)
		{
			rule.ByMonth.Add(OccurrenceCount);
		}
		// Last maps to -1, counting from the end; any value outside these five cases adds no
		// position.
		switch (WeekOfMonthValue)
		{
		case WeekOfMonth.First:
			rule.BySetPosition.Add(1);
			break;
		case WeekOfMonth.Second:
			rule.BySetPosition.Add(2);
			break;
		case WeekOfMonth.Third:
			rule.BySetPosition.Add(3);
			break;
		case WeekOfMonth.Fourth:
			rule.BySetPosition.Add(4);
			break;
		case WeekOfMonth.Last:
			rule.BySetPosition.Add(-1);
			break;
		}
		return rule;
	}
}
