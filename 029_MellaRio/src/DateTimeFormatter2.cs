/*
 * Formats date and time values with a culture and a .NET pattern that the constructor picks from
 * the context index. Index -3072 or -2048 takes the source culture's long time or long date
 * pattern, index 0 takes the source culture with a pattern converted from the format string, and
 * any other index maps to a culture, with a Japanese or Korean calendar when flag 256 is set.
 * FormatDateTime asks the base class first and writes its own text only when that result is Raw.
 * Register refreshes the culture and pattern for the two long-pattern indexes.
 */
using System;
using System.Globalization;
using System.Text;

internal class DateTimeFormatter2 : DateTimeFormatter
{
    // The culture and the .NET date/time pattern the section is written with (twin LocaleDateFormatter.cs:10-11, m_culture and m_pattern).
    private CultureInfo rry;
    private string rrz;

    static DateTimeFormatter2()
    {
        // Set 500 ms below DateTime.MaxValue, so adding 500 ms to any date that is not above it
        // cannot overflow.
        MaxTime = DateTime.MaxValue.AddMilliseconds(-500);
    }

    internal DateTimeFormatter2(ColorTagParser workbook, string value, bool isDate)
        : base(workbook, value)
    {
        // The index alone decides where the culture and pattern come from; the three special
        // values return early.
        var prefix = context.Index;

        switch (prefix)
        {
            case -3072:
                rry = context.Source.Culture();
                rrz = rry.DateTimeFormat.LongTimePattern;
                return;
            case -2048:
                rry = context.Source.Culture();
                rrz = rry.DateTimeFormat.LongDatePattern;
                return;
            case 0:
                rry = context.Source.Culture();
                rrz = ConvertPattern(value, isDate);
                return;
            default:
                break;
        }

        this.rrz = this.ConvertPattern(value, isDate);


        this.rry = LocaleIdentifiers.ToCultureInfo(context.Index);
        // The calendar changes only when the locale's primary language matches 17 or 18; otherwise
        // the culture's default calendar stays.
        if (this.HasFlag(256))
        {
            if (LocaleIdentifiers.HasSamePrimaryLanguage(17, context.Index))
                this.rry.DateTimeFormat.Calendar = new JapaneseCalendar();
            else if (LocaleIdentifiers.HasSamePrimaryLanguage(18, context.Index))
                this.rry.DateTimeFormat.Calendar = new KoreanCalendar();
        }
    }

    protected override void ParseFormat(char[] arrChar, int startIndex, int length)
    {
    }

    private string ConvertPattern(string value, bool isDate)
    {
        char[] chars = value.ToCharArray();
        var translatedString = new StringBuilder(chars.Length);
        // Date formats go to AppendFormatted in a single call. Other formats go to AppendToken
        // piece by piece, and the loop ends only because each call returns an index past num.
        if (isDate)
        {
            this.AppendFormatted(chars, 0, chars.Length, translatedString);
            return translatedString.ToString();
        }

        int num = 0;
        while (num < chars.Length)
        {
            num = this.AppendToken(chars, num, chars.Length, translatedString);
        }

        return translatedString.ToString();
    }


    internal override StyledText FormatDateTime(ParseSettings highlight, DateTime time, double doubleTime, bool isDate)
    {
        StyledText dateTimeInfo;


        if (isDate)
        {
            // Dates above MaxTime are not shifted. If the base result is Raw, it becomes the
            // single separator character instead of formatted text.
            if (time.CompareTo(DateTimeFormatter2.MaxTime) > 0)
            {
                var info = base.FormatDateTime(highlight, time, doubleTime, isDate);
                if (info.Mode() == ProtectionLevel.Raw)
                    info.SetSingleChar(highlight.Separator);
                return info;
            }

            // Adding 500 ms rounds to the nearest second when the pattern shows whole seconds,
            // because ToString truncates. For example, 10:00:00.600 becomes 10:00:01.100 and
            // prints as "10:00:01".
            time = time.AddMilliseconds(500);
        }

        dateTimeInfo = base.FormatDateTime(highlight, time, doubleTime, isDate);
        if (dateTimeInfo.Mode() != ProtectionLevel.Raw)
            return dateTimeInfo;


        // Serial values in [0,1) are time-only. Wherever the rendered OA day 1 appears, it is
        // replaced by the rendered OA day 3 with its "3" characters turned into "1".
        if (doubleTime >= 0 && doubleTime < 1)
        {
            var result = DateTime.FromOADate(3).ToString(this.rrz, this.rry);
            result = result.Replace("3", "1");
            var val1 = DateTime.FromOADate(1).ToString(this.rrz, this.rry);
            var val2 = time.ToString(this.rrz, this.rry);
            val2 = val2.Replace(val1, result);
            dateTimeInfo.SetText(ProtectionLevel.Time, val2);
            return dateTimeInfo;
        }

        dateTimeInfo.SetText(ProtectionLevel.Time, time.ToString(this.rrz, this.rry));
        return dateTimeInfo;
    }

    /// <summary>
    /// Only the two long-pattern indexes are refreshed from the new context; other indexes keep
    /// what the constructor set.
    /// </summary>
    public override void Register(FormatContext numberFormat)
    {
        switch (context.Index)
        {
            case -3072:
                this.rry = numberFormat.Culture();
                this.rrz = this.rry.DateTimeFormat.LongTimePattern;
                return;
            case -2048:
                rry = numberFormat.Culture();
                rrz = rry.DateTimeFormat.LongDatePattern;
                return;
        }
    }

    private static DateTime MaxTime;

}
