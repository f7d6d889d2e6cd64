/*
 * Converts dates to and from the ASCII text of a header. FormatDate shifts a date by an offset and
 * renders it as a day name, day, month name, year, time and a signed four-digit zone.
 * WriteDateHeader writes those bytes, or a fixed segment when there is no date, between two other
 * fixed segments and returns the byte count. ParseDate converts a string to ASCII, wraps it in a
 * PagedBuffer and passes it to sia, keeping only the date. ParseMonth and ParseZone map a short
 * token to a month number or zone value, reading no further than count allows.
 */
using System;

using System.Globalization;
using System.Text;

#pragma warning disable 1591

internal partial class DateHeaderCodec
{
    private enum ParseState
    {
        Idle,
        Reading,
        Writing,
        Waiting,
        Matched,
        Skipped,
        Failed,
        Finished,
        Cancelled
    }

    /// <summary>
    /// Values use hours times 100 plus minutes, the form FormatDate writes, so -500 matches five
    /// hours behind; duplicate values make EasternStandard equal CentralDaylight and JapanStandard
    /// equal KoreaStandard.
    /// </summary>
    private enum ZoneOffset
    {
        EasternStandard = -500,
        CentralStandard = -600,
        EasternDaylight = -400,
        CentralDaylight = -500,
        UniversalTime = 0,
        JapanStandard = 900,
        KoreaStandard = 900,
        MountainDaylight = -600,
        MountainStandard = -700,
        PacificDaylight = -700,
        PacificStandard = -800
    }

    private static Byte[] FormatDate(DateTime date, TimeSpan offset)
    {
        // DateTime.MinValue means no date; the null result makes WriteDateHeader write its
        // fallback segment instead.
        if (DateTime.MinValue == date)
            return null;

        string text;
        string zone;
        Byte[] result;
        text = (date + offset).ToString("ddd, d MMM yyyy HH:mm:ss ", 
            CultureInfo.InvariantCulture);
        // Hours and Minutes share a sign, so an offset of -5:30 gives -530 and "-0530", and +1:00
        // gives "+0100"; zero uses the first section and prints "+0000".
        zone = (offset.Hours * 100 + offset.Minutes).ToString("+0000;-0000");
        result = new Byte[text.Length + zone.Length];
        AsciiWriter.cdd(text, result, 0);
        AsciiWriter.cdd(zone, result, text.Length);
        return result;
    }

    private static Byte ToUpper(Byte value)
    {
        // Only ASCII a to z are shifted by 32; every other byte is returned unchanged.
        if (value >= 97 && value <= 122)	// ASCII 'a' to 'z'
        {
            // lower case to upper case
            return((Byte)(value - 97 + 65));
        }

        return value;
    }

    /// <summary>
    /// The first byte is read without checking count, so count must be at least 1; each later byte
    /// is read only after count is decremented and found nonzero.
    /// </summary>
    private static int ParseMonth(Byte[] data, int offset, int count)
    {
        Byte first;

        first = ToUpper(data[offset++]);

        switch (first)
        {
            case 65 /* 'A' */:
                // "Apr" fails the U test and gives 4, "Aug" passes and gives 8, and a lone "A"
                // gives 4.
                if (--count == 0 || 85 /* 'U' */ != ToUpper(data[offset++]))
                    return 4;
                return 8;

            case 68 /* 'D' */:
                return 12;

            case 70 /* 'F' */:
                return 2;

            case 74 /* 'J' */:
                // "Jan" gives 1, "Jun" gives 6 because N is not L, and "Jul" gives 7.
                if (--count == 0 || 85 /* 'U' */ != ToUpper(data[offset++]))
                    return 1;
                if (--count == 0 || 76 /* 'L' */ != ToUpper(data[offset++]))
                    return 6;
                return 7;

            case 77 /* 'M' */:
                if (--count == 0 || 65 /* 'A' */ != ToUpper(data[offset++]))
                    return 3;
                // "Mar" gives 3 and "May" gives 5; a token cut after "M" or "Ma" also gives 3.
                if (--count == 0 || 89 /* 'Y' */ != ToUpper(data[offset++]))
                    return 3;
                return 5;

            case 78 /* 'N' */:
                return 11;

            case 79 /* 'O' */:
                return 10;

            case 83 /* 'S' */:
                return 9;

            default:
                // Any unrecognised first letter yields January rather than an error.
                return 1;
        }
    }

    private static ZoneOffset ParseZone(Byte[] data, int offset, int count)
    {
        Byte first;

        first = ToUpper(data[offset++]);

        switch (first)
        {
            case 67 /* 'C' */:
                // The second letter decides between daylight and standard, so "CDT" gives
                // CentralDaylight and "CST" or a lone "C" gives CentralStandard.
                if (--count == 0 || 68 /* 'D' */ != ToUpper(data[offset++]))
                    return ZoneOffset.CentralStandard;
                return ZoneOffset.CentralDaylight;

            case 69 /* 'E' */:
                if (--count == 0 || 68 /* 'D' */ != ToUpper(data[offset++]))
                    return ZoneOffset.EasternStandard;
                return ZoneOffset.EasternDaylight;

            case 74 /* 'J' */:
                return ZoneOffset.JapanStandard;

            case 75 /* 'K' */:
                return ZoneOffset.KoreaStandard;

            case 77 /* 'M' */:
                if (--count == 0 || 68 /* 'D' */ != ToUpper(data[offset++]))
                    return ZoneOffset.MountainStandard;
                return ZoneOffset.MountainDaylight;

            case 80 /* 'P' */:
                if (--count == 0 || 68 /* 'D' */ != ToUpper(data[offset++]))
                    return ZoneOffset.PacificStandard;
                return ZoneOffset.PacificDaylight;

            default:
                // Any other first letter, including those of "GMT" or "UT", falls back to a zero
                // offset.
                return ZoneOffset.UniversalTime;
        }
    }

    internal static DateTime ParseDate(string text)
    {
        Byte[] data;
        DateTime date;
        TimeSpan offset;
        PagedBuffer buffer;

        // A null string becomes an empty buffer and is handed to sia like any other input.
        if (text != null)
            data = Encoding.ASCII.GetBytes(text);
        else
            data = new Byte[0];

        buffer = new PagedBuffer(data, 0, data.Length);
        // The parsed offset is discarded; callers get only the date.
        sia(buffer, out date, out offset);
        return date;
    }

    internal static long WriteDateHeader(System.IO.Stream stream, DateTime date, TimeSpan offset)
    {
        long written;
        Byte[] value;

        written = 0;
        value = FormatDate(date, offset);
        stream.Write(ByteSegment.xke, 0, ByteSegment.xke.Length);
        written += ByteSegment.xke.Length;

        if (value == null)
        {
            stream.Write(ByteSegment.xkm, 0, ByteSegment.xkm.Length);
            written += ByteSegment.xkm.Length;
        }
        else
        {
            stream.Write(value, 0, value.Length);
            written += value.Length;
        }

        stream.Write(ByteSegment.xju, 0, ByteSegment.xju.Length);
        // The total counts the leading segment, the date or fallback bytes and the trailing
        // segment.
        return written + ByteSegment.xju.Length;
    }
}
