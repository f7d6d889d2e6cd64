using System;

// The date parse DateHeaderCodec.ParseDate calls: an RFC 5322 date-time
// ([day ","] day month year hour ":" minute [":" second] zone) read from the buffer's bytes.
internal partial class DateHeaderCodec
{
    /// <summary>
    /// Gives the time in UTC (the form FormatDate takes) and the zone offset; DateTime.MinValue and a zero
    /// offset when the text is no date.
    /// </summary>
    private static void sia(PagedBuffer buffer, out DateTime date, out TimeSpan offset)
    {
        date = DateTime.MinValue;
        offset = TimeSpan.Zero;
        Byte[] data = buffer.ToArray();
        if (data == null)
            return;

        int pos = 0;
        int[] start = new int[12];
        int[] length = new int[12];
        int count = 0;
        // Words (letters or digits), ':' and a zone sign are tokens; spaces, commas and comments separate them.
        while (pos < data.Length && count < start.Length)
        {
            Byte b = data[pos];
            if (b == 40 /* '(' */)
            {
                int depth = 0;
                do
                {
                    if (data[pos] == 40) depth++;
                    else if (data[pos] == 41) depth--;
                    pos++;
                } while (pos < data.Length && depth > 0);
                continue;
            }
            if (IsDigit(b) || IsLetter(b))
            {
                bool digits = IsDigit(b);
                start[count] = pos;
                while (pos < data.Length && (digits ? IsDigit(data[pos]) : IsLetter(data[pos])))
                    pos++;
                length[count] = pos - start[count];
                count++;
                continue;
            }
            if (b == 58 /* ':' */ || b == 43 /* '+' */ || b == 45 /* '-' */)
            {
                start[count] = pos;
                length[count] = 1;
                count++;
            }
            pos++;
        }

        int t = 0;
        if (t < count && IsLetter(data[start[t]]))
            t++;    // day name
        int day, month, year, hour, minute, second = 0;
        if (t + 5 > count || !ReadNumber(data, start[t], length[t], out day))
            return;
        t++;
        if (!IsLetter(data[start[t]]))
            return;
        month = ParseMonth(data, start[t], length[t]);
        t++;
        if (!ReadNumber(data, start[t], length[t], out year))
            return;
        if (length[t] == 2)
            year += year < 50 ? 2000 : 1900;
        else if (length[t] == 3)
            year += 1900;
        t++;
        if (!ReadNumber(data, start[t], length[t], out hour))
            return;
        t++;
        if (t + 1 >= count || data[start[t]] != 58 || !ReadNumber(data, start[t + 1], length[t + 1], out minute))
            return;
        t += 2;
        if (t + 1 < count && data[start[t]] == 58 && ReadNumber(data, start[t + 1], length[t + 1], out second))
            t += 2;

        int zone = 0;
        if (t + 1 < count && (data[start[t]] == 43 || data[start[t]] == 45) && ReadNumber(data, start[t + 1], length[t + 1], out zone))
        {
            if (data[start[t]] == 45)
                zone = -zone;
        }
        else if (t < count && IsLetter(data[start[t]]))
        {
            zone = (int)ParseZone(data, start[t], length[t]);
        }

        if (year < 1 || year > 9999 || day < 1 || day > DateTime.DaysInMonth(year, month) || hour > 23 || minute > 59 || second > 60)
            return;
        if (second == 60)
            second = 59;    // leap second
        offset = new TimeSpan(zone / 100, zone % 100, 0);
        DateTime local = new DateTime(year, month, day, hour, minute, second);
        date = local.Ticks - offset.Ticks >= 0 ? local - offset : DateTime.MinValue;
    }

    private static bool IsDigit(Byte value)
    {
        return value >= 48 && value <= 57;
    }

    private static bool IsLetter(Byte value)
    {
        value = ToUpper(value);
        return value >= 65 && value <= 90;
    }

    private static bool ReadNumber(Byte[] data, int offset, int count, out int value)
    {
        value = 0;
        if (count == 0 || count > 9 || !IsDigit(data[offset]))
            return false;
        for (int i = 0; i < count; i++)
            value = value * 10 + (data[offset + i] - 48);
        return true;
    }
}
