/*
 * Formats and parses HTTP-style date header values as ASCII bytes. FormatDate shifts the date by
 * the offset and appends a signed four-digit zone. WriteDateHeader wraps that value in the header
 * name and line terminator and returns the byte count. ParseMonth and ParseZone map letters to
 * values without regard to case, reading only as many letters as they need to tell candidates
 * apart. ParseDate turns a string into ASCII bytes and hands a SegmentList over them to an
 * overload that yields the date and offset.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

internal partial class HttpDateCodec {
    private enum ParseStep {
        Step0,
        Step1,
        Step2,
        Step3,
        Step4,
        Step5,
        Step6,
        Step7,
        Step8
    }

    /// <summary>
    /// Values are hours times 100, the same form that FormatDate writes. For example, -500 is five
    /// hours behind UTC.
    /// </summary>
    private enum TimeZoneOffset {
        UtcMinus5 = -500,
        UtcMinus6 = -600,
        UtcMinus4 = -400,
        UtcMinus5Alias = -500,
        Utc = 0,
        UtcPlus9 = 900,
        UtcPlus9Alias = 900,
        UtcMinus6Alias = -600,
        UtcMinus7 = -700,
        UtcMinus7Alias = -700,
        UtcMinus8 = -800
    }

    /// <summary>
    /// DateTime.MinValue means no date and yields null, which WriteDateHeader replaces with
    /// NullDateValue. For the zone, an offset of -5:30 gives -5*100 + -30 = -530, written as
    /// "-0530", and +9:00 gives "+0900".
    /// </summary>
    private static byte[] FormatDate(DateTime date, TimeSpan offset) {
        if (DateTime.MinValue == date) {
            return null;
        }
        string text = (date + offset).ToString("ddd, d MMM yyyy HH:mm:ss ", CultureInfo.InvariantCulture);
        string zone = ((offset.Hours * 100) + offset.Minutes).ToString("+0000;-0000");
        byte[] bytes = new byte[text.Length + zone.Length];
        TextCodec.WriteAscii(text, bytes, 0);
        TextCodec.WriteAscii(zone, bytes, text.Length);
        return bytes;
    }

    /// <summary>
    /// Maps ASCII a–z (97–122) to A–Z by subtracting 32 and leaves other bytes unchanged.
    /// </summary>
    private static byte ToUpper(byte value) {
        if (97 <= value) {
            if (122 >= value) {
                return (byte)((value - 97) + 65);
            }
        }
        return value;
    }

    /// <summary>
    /// The first byte is read without a check, so count must be at least 1. Each further byte is
    /// read only after decrementing count, so reads stay within count bytes. For example, "A" alone
    /// gives 4 and "AU" gives 8. An unknown first letter gives 1.
    /// </summary>
    private static int ParseMonth(byte[] buffer, int offset, int count) {
        byte first = ToUpper(buffer[offset++]);
        if (first <= 70) {
            if (first == 65) {
                if (--count == 0) {
                    return 4;
                }
                if (85 != ToUpper(buffer[offset++])) {
                    return 4;
                }
                return 8;
            }
            switch (first) {
                case 68: {
                    return 12;
                }
                case 69: {
                    return 1;
                }
                case 70: {
                    return 2;
                }
            }
            return 1;
        }
        switch (first) {
            // J: "JU" then "L" gives 7, "JU" without L gives 6, and J followed by anything else
            // gives 1.
            case 74: {
                if (--count == 0) {
                    return 1;
                }
                if (85 != ToUpper(buffer[offset++])) {
                    return 1;
                }
                if (--count == 0) {
                    return 6;
                }
                if (76 != ToUpper(buffer[offset++])) {
                    return 6;
                }
                return 7;
            }
            case 75: {
                return 1;
            }
            case 76: {
                return 1;
            }
            // M: "MA" then "Y" gives 5, otherwise 3.
            case 77: {
                if (--count == 0) {
                    return 3;
                }
                if (65 != ToUpper(buffer[offset++])) {
                    return 3;
                }
                if (--count == 0) {
                    return 3;
                }
                if (89 != ToUpper(buffer[offset++])) {
                    return 3;
                }
                return 5;
            }
            case 78: {
                return 11;
            }
            case 79: {
                return 10;
            }
            case 83: {
                return 9;
            }
        }
        return 1;
    }

    /// <summary>
    /// The second letter is checked only for D, and a D selects the value one hour later than the
    /// letter alone. For example, "P" gives -800 and "PD" gives -700. Letters J and K give 900, and
    /// any unlisted first letter gives Utc.
    /// </summary>
    private static TimeZoneOffset ParseZone(byte[] buffer, int offset, int count) {
        byte first = ToUpper(buffer[offset++]);
        switch (first) {
            case 67: {
                if (--count == 0) {
                    return TimeZoneOffset.UtcMinus6;
                }
                if (68 != ToUpper(buffer[offset++])) {
                    return TimeZoneOffset.UtcMinus6;
                }
                return TimeZoneOffset.UtcMinus5;
            }
            case 69: {
                if (--count == 0) {
                    return TimeZoneOffset.UtcMinus5;
                }
                if (68 != ToUpper(buffer[offset++])) {
                    return TimeZoneOffset.UtcMinus5;
                }
                return TimeZoneOffset.UtcMinus4;
            }
            case 74: {
                return TimeZoneOffset.UtcPlus9;
            }
            case 75: {
                return TimeZoneOffset.UtcPlus9;
            }
            case 77: {
                if (--count == 0) {
                    return TimeZoneOffset.UtcMinus7;
                }
                if (68 != ToUpper(buffer[offset++])) {
                    return TimeZoneOffset.UtcMinus7;
                }
                return TimeZoneOffset.UtcMinus6;
            }
            case 80: {
                if (--count == 0) {
                    return TimeZoneOffset.UtcMinus8;
                }
                if (68 != ToUpper(buffer[offset++])) {
                    return TimeZoneOffset.UtcMinus8;
                }
                return TimeZoneOffset.UtcMinus7;
            }
        }
        return TimeZoneOffset.Utc;
    }

    /// <summary>
    /// A null string parses as an empty buffer. The offset the overload returns is discarded.
    /// </summary>
    internal static DateTime ParseDate(string value) {
        byte[] bytes;
        if (value == null) {
            bytes = new byte[0];
        } else {
            bytes = Encoding.ASCII.GetBytes(value);
        }
        DateTime date;
        TimeSpan offset;
        SegmentList segments = new SegmentList(bytes, 0, bytes.Length);
        ParseDate(segments, out date, out offset);
        return date;
    }

    /// <summary>
    /// Returns the total bytes written: name, then value or NullDateValue, then terminator.
    /// </summary>
    internal static long WriteDateHeader(Stream stream, DateTime date, TimeSpan offset) {
        long written = 0L;
        byte[] bytes = FormatDate(date, offset);
        stream.Write(ByteSegment.DateHeaderName, 0, ByteSegment.DateHeaderName.Length);
        written += ByteSegment.DateHeaderName.Length;
        if (bytes != null) {
            stream.Write(bytes, 0, bytes.Length);
            written += bytes.Length;
        } else {
            stream.Write(ByteSegment.NullDateValue, 0, ByteSegment.NullDateValue.Length);
            written += ByteSegment.NullDateValue.Length;
        }
        stream.Write(ByteSegment.LineTerminator, 0, ByteSegment.LineTerminator.Length);
        return written + ByteSegment.LineTerminator.Length;
    }
}
