internal sealed partial class MonthlyRecurrencePattern : RecurrencePattern2, RenvoNex.Outlook.IOutlookRecurrencePattern
{
    /// <summary>
    /// Passes the Monthly frequency through the overload that accepts an
    /// OutlookRecurrenceFrequency, not the uint month-count setter below.
    /// </summary>
    public MonthlyRecurrencePattern()
    {
        __n5feceb66ffc86f38d952786c(RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly);
    }


    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetTotalMonths()
    {
        return totalMonths;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void __n5feceb66ffc86f38d952786c(uint value)
    {
        totalMonths = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.Outlook.OutlookRecurrenceFrequency __n4e07408562bedb8b60ce05c1()
    {
        // Any month count divisible by 12 reports Yearly, so 24 months is Yearly and 18 is
        // Monthly; a count of 0 also passes this test and reports Yearly.
        if (totalMonths % 12u == 0u)
        {
            return RenvoNex.Outlook.OutlookRecurrenceFrequency.Yearly;
        }
        return RenvoNex.Outlook.OutlookRecurrenceFrequency.Monthly;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public ItemFlags GetDaysOfWeek()
    {
        return daysOfWeek;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void __n5feceb66ffc86f38d952786c(ItemFlags value)
    {
        daysOfWeek = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public MeetingResponse GetWeekOfMonth()
    {
        return weekOfMonth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void __n5feceb66ffc86f38d952786c(MeetingResponse value)
    {
        weekOfMonth = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetDayOfMonth()
    {
        return dayOfMonth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void __n5feceb66ffc86f38d952786c(int value)
    {
        dayOfMonth = value;
    }
    /// <summary>
    /// Fields are read in stream order: one byte of day flags, three skipped bytes, then a 32-bit
    /// week value; dayOfMonth and totalMonths are not read here.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader)
    {
        daysOfWeek = (ItemFlags)reader.ReadByte();
        // Skipping three bytes puts the week value four bytes after the start of the day flags.
        reader.ReadBytes(3);
        weekOfMonth = (MeetingResponse)reader.ReadUInt32();
    }
    internal override RecurrenceRule2 __n5feceb66ffc86f38d952786c()
    {
        // Uses the same divisible-by-12 test as the frequency getter: 36 months gives YEARLY with
        // interval 3, while 18 gives MONTHLY with interval 18; 0 months gives YEARLY with interval
        // 0.
        bool yearly = totalMonths % 12u == 0u;
        RecurrenceRule2 rule = new RecurrenceRule2(yearly ? "YEARLY" : "MONTHLY", (int)__n7902699be42c8a8e46fbbb45());
        uint interval = yearly ? totalMonths / 12u : totalMonths;
        rule.__n5feceb66ffc86f38d952786c((int)interval);

        // Flag values 1 through 64 map, in order, to the seven day entries starting at Sunday; for
        // example, daysOfWeek 34 (2 + 32) adds Monday and Friday, and bits above 64 are ignored.
        if (((int)daysOfWeek & 1) > 0)
        {
            rule.__n2c624232cdd221771294dfbb().mfd(RecurrenceDay.Sunday);
        }
        if (((int)daysOfWeek & 2) > 0)
        {
            rule.__n2c624232cdd221771294dfbb().mfd(RecurrenceDay.Monday);
        }
        if (((int)daysOfWeek & 4) > 0)
        {
            rule.__n2c624232cdd221771294dfbb().mfd(RecurrenceDay.rem);
        }
        if (((int)daysOfWeek & 8) > 0)
        {
            rule.__n2c624232cdd221771294dfbb().mfd(RecurrenceDay.Wednesday);
        }
        if (((int)daysOfWeek & 16) > 0)
        {
            rule.__n2c624232cdd221771294dfbb().mfd(RecurrenceDay.Thursday);
        }
        if (((int)daysOfWeek & 32) > 0)
        {
            rule.__n2c624232cdd221771294dfbb().mfd(RecurrenceDay.Friday);
        }
        if (((int)daysOfWeek & 64) > 0)
        {
            rule.__n2c624232cdd221771294dfbb().mfd(RecurrenceDay.req);
        }

        // A day of month of 0 is treated as unset and adds nothing to the rule.
        if (GetDayOfMonth() != 0)
        {
            rule.__n4b227777d4dd1fc61c6f884f().bhh(GetDayOfMonth());
        }

        // Week values 1 to 4 become positions 1 to 4; 5 becomes -1, which in iCalendar terms
        // counts from the end of the month; any other value adds no position.
        switch ((int)GetWeekOfMonth())
        {
            case 1:
                rule.__n5feceb66ffc86f38d952786c().bhh(1);
                break;
            case 2:
                rule.__n5feceb66ffc86f38d952786c().bhh(2);
                break;
            case 3:
                rule.__n5feceb66ffc86f38d952786c().bhh(3);
                break;
            case 4:
                rule.__n5feceb66ffc86f38d952786c().bhh(4);
                break;
            case 5:
                rule.__n5feceb66ffc86f38d952786c().bhh(-1);
                break;
        }
        return rule;
    }
}
