internal sealed partial class RecurrencePattern4 : RecurrencePatternBase, RenvoNex.Outlook.IOutlookRecurrencePattern
{
	public RecurrencePattern4()
	{
		Frequency = RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly;
	}

	public override uint Interval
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

	public override RenvoNex.Outlook.OutlookRecurrenceFrequency Frequency
	{
		get
		{
			// Frequency is derived from the interval, so the value set in the constructor is not
			// kept; an interval of 0 also reports Yearly.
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

	internal override void Load(System.IO.BinaryReader reader)
	{
		// One byte of weekday bits, then three skipped bytes, then the week-of-month value; the
		// reads must stay in this order.
		flags = (DaysOfWeek)reader.ReadByte();
		reader.ReadBytes(3);
		weekOfMonthValue = (WeekOfMonth)reader.ReadUInt32();
	}

	internal override RecurrenceRule3 ToRule()
	{
		RecurrenceRule3 rule;
		// An interval that is a whole number of years becomes a yearly rule; 24 months gives
		// YEARLY with interval 2, while 18 months stays MONTHLY with interval 18.
		if (interval % 12 == 0)
		{
			rule = new RecurrenceRule3("YEARLY", (int)__n7902699be42c8a8e46fbbb45());
			rule.__n5feceb66ffc86f38d952786c((int)(interval / 12));
		}
		else
		{
			rule = new RecurrenceRule3("MONTHLY", (int)__n7902699be42c8a8e46fbbb45());
			rule.__n5feceb66ffc86f38d952786c((int)interval);
		}
		// Each of the seven low bits adds one weekday; higher bits are ignored.
		if (((int)flags & 1) > 0)
		{
			rule.__n2c624232cdd221771294dfbb().mfx(ByDayValue.rfe);
		}
		if (((int)flags & 2) > 0)
		{
			rule.__n2c624232cdd221771294dfbb().mfx(ByDayValue.rff);
		}
		if (((int)flags & 4) > 0)
		{
			rule.__n2c624232cdd221771294dfbb().mfx(ByDayValue.rfg);
		}
		if (((int)flags & 8) > 0)
		{
			rule.__n2c624232cdd221771294dfbb().mfx(ByDayValue.rfh);
		}
		if (((int)flags & 0x10) > 0)
		{
			rule.__n2c624232cdd221771294dfbb().mfx(ByDayValue.rfi);
		}
		if (((int)flags & 0x20) > 0)
		{
			rule.__n2c624232cdd221771294dfbb().mfx(ByDayValue.rfj);
		}
		if (((int)flags & 0x40) > 0)
		{
			rule.__n2c624232cdd221771294dfbb().mfx(ByDayValue.rfk);
		}
		// A count of zero adds no count to the rule.
		if (OccurrenceCount != 0)
		{
			rule.__n4b227777d4dd1fc61c6f884f().bib(OccurrenceCount);
		}
		// Values other than these five add no position.
		switch (WeekOfMonthValue)
		{
		case WeekOfMonth.rfo:
			rule.__n5feceb66ffc86f38d952786c().bib(1);
			break;
		case WeekOfMonth.rfp:
			rule.__n5feceb66ffc86f38d952786c().bib(2);
			break;
		case WeekOfMonth.rfq:
			rule.__n5feceb66ffc86f38d952786c().bib(3);
			break;
		case WeekOfMonth.rfr:
			rule.__n5feceb66ffc86f38d952786c().bib(4);
			break;
		case WeekOfMonth.rfs:
			rule.__n5feceb66ffc86f38d952786c().bib(-1);
			break;
		}
		return rule;
	}
}
