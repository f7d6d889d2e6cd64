internal partial class MonthInitialFormatter : PrefixSuffixFormatter {
    internal MonthInitialFormatter(ColorParser parser, System.String prefix,
        System.String suffix) :
        base(parser, prefix, suffix)
    {
        // The locale formatter stored in eui is built once here and reused by every AppendValue
        // call.
        eui = new LocaleDateFormatter(parser,
            MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"", 9), false);
    }

    /// <summary>
    /// Appends one letter for the month of date: the first character the locale formatter produces,
    /// or a fixed initial when it produces nothing.
    /// </summary>
    protected override void AppendValue(FormatContext context,
        System.DateTime date,
        System.Double value, System.Text.StringBuilder output)
    {
        MarkedTextBuffer buffer = eui.Format(context, date, value, false);
        System.Char[] c = buffer.Buffer();
        // Only the first character is kept, so if the buffer holds "Mar", just 'M' is appended and
        // the fixed table below is skipped.
        if (c != null && c.Length > 0)
        {
            output.Append(c[0]);
            return;
        }

        // Reached only when the locale buffer is null or empty. Month 6 maps to 'J', as do months
        // 1 and 7, and since DateTime.Month always lies in 1 to 12, one letter is always written.
        switch (date.Month)
        {
        case 1:
            output.Append('J');
            break;
        case 2:
            output.Append('F');
            break;
        case 3:
            output.Append('M');
            break;
        case 4:
            output.Append('A');
            break;
        case 5:
            output.Append('M');
            break;
        case 6:
            output.Append('J');
            break;
        case 7:
            output.Append('J');
            break;
        case 8:
            output.Append('A');
            break;
        case 9:
            output.Append('S');
            break;
        case 10:
            output.Append('O');
            break;
        case 11:
            output.Append('N');
            break;
        case 12:
            output.Append('D');
            break;
        }
    }
}
internal class AmPmFormatter : PrefixSuffixFormatter {
    internal AmPmFormatter(ColorParser parser, System.String prefix,
        System.String suffix,
        System.String amDesignator,
        System.String pmDesignator) :
        base(parser, prefix, suffix)
    {
        euj = amDesignator;
        euk = pmDesignator;
    }

    protected override void AppendValue(FormatContext context,
        System.DateTime date,
        System.Double value, System.Text.StringBuilder output)
    {
        // Hours 12 through 23 take the pm designator and 0 through 11 the am one, so 12:05 gives
        // pm and 00:30 gives am.
        if (12 <= date.Hour)
        {
            output.Append(euk);
        }
        else
        {
            output.Append(euj);
        }
    }
}
