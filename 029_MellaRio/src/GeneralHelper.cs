/*
 * Static helpers for integer rounding and stream alignment, stream copying, conversion between
 * DateTime and a tick count shifted by a fixed offset, argument guards that throw standard
 * exceptions, string scanning, hex formatting and parsing, and size and bit utilities. They keep
 * no state beyond two constants, so they can be called in any order. Several build on one another:
 * RoundUpToMultiple uses DivideRoundUp, AlignStreamPosition uses RoundUpToMultiple, the string
 * guards use IsNonEmpty, and the whitespace checks share one scanner.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;

internal class GeneralHelper
{
    /// <summary>
    /// FromOleTicks adds this offset and ToOleTicks subtracts it, so a round trip returns the
    /// original tick count.
    /// </summary>
    private const long EpochTicks = 504911232000000000L;

    /// <summary>
    /// Indexed by a nibble value from 0 to 15, which yields uppercase hex digits.
    /// </summary>
    private static readonly char[] HexChars = new char[] {
            '0', '1', '2', '3', '4', '5', '6', '7',
            '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

    /// <summary>
    /// The private constructor stops instances from being created, so the class is only used
    /// through its static members.
    /// </summary>
    private GeneralHelper()
    {
    }

    // round this int upwards
    public static int DivideRoundUp (long value, int divisor)
    {
        // For non-negative values: 10 and 4 gives 10 % 4 = 2, so 2 + 1 = 3, while 8 and 4 gives 2.
        // A zero divisor throws DivideByZeroException, and a quotient beyond the int range is
        // truncated by the cast.
        long result = (value % divisor) == 0 ? value / divisor
            : (value / divisor) + 1;

        return (int)result;
    }

    // round upwards to next interval
    public static int RoundUpToMultiple (long value, int interval)
    {
        // For example, 10 and 4 gives 3 * 4 = 12. The multiplication is done in int.
        return DivideRoundUp (value, interval) * interval;
    }

    // seek to the next boundary of the given size
    public static void AlignStreamPosition (System.IO.Stream stream, int boundary)
    {
        // Position 10 with boundary 8 becomes 16, and position 16 stays at 16.
        int position = RoundUpToMultiple (stream.Position, boundary);

        // Extending the stream makes its length cover the new position even if nothing is written
        // afterwards. This requires a stream that allows SetLength.
        if (stream.Length < position)
        {
            stream.SetLength (position);
        }

        stream.Position = position;
    }

    // copy a stream (to use when cannot create expandable stream)
    public static void CopyStream (System.IO.Stream source, System.IO.Stream target)
    {
        // Copies from the current position of the source in 4096-byte chunks until Read returns 0.
        // It does not rewind, flush or close either stream.
        byte[] buffer = new byte[4096];
        int count;

        if (source == null)
        {
            throw new ArgumentNullException ("");
        }
        if (target == null)
        {
            throw new ArgumentNullException ("");
        }

        while ((count = source.Read (buffer, 0, buffer.Length)) > 0)
        {
            target.Write (buffer, 0, count);
        }
    }

    // convert ticks counted from 1601 to DateTime
    public static DateTime FromOleTicks (long ticks, string paramName)
    {
        // Negative input is rejected. A sum beyond DateTime's range makes the DateTime constructor
        // throw.
        if (ticks < 0)
        {
            throw new ArgumentOutOfRangeException (paramName);
        }

        long dateTicks = ticks + EpochTicks;
        return new DateTime (dateTicks);
    }

    // convert DateTime to ticks counted from 1601
    public static Int64 ToOleTicks (DateTime date, string paramName)
    {
        long ticks = date.Ticks - EpochTicks;

        // Dates earlier than the offset would give negative ticks, so they are rejected.
        if (ticks < 0)
        {
            throw new ArgumentOutOfRangeException (paramName);
        }

        return ticks;
    }

    // if you are debugging, then this will display any object
    public static string DumpFields (object value, string title)
    {
        StringBuilder builder = new StringBuilder ();

        builder.AppendFormat ("\n-----------------------------------------------\n", title);

        // A null value throws here, because GetType is called on it.
        Type type = value.GetType ();

        // With no arguments, GetFields returns the public fields only, both instance and static.
        // One line is appended for each field between the two separator lines.
        System.Reflection.FieldInfo[] fields = type.GetFields ();

        for (int i = 0; i < fields.Length; i++)
        {
            System.Reflection.FieldInfo field = fields[i];
            builder.AppendFormat ("\n", field.Name, field.GetValue (value), field.GetValue (value));
        }

        builder.AppendFormat ("\n-----------------------------------------------\n", title);

        return builder.ToString ();
    }

    // is string not empty ?
    public static bool IsNonEmpty (string text)
    {
        if (text != null)
        { // the string object must exist... 
            // A string made only of whitespace counts as non-empty. For example, " " returns true.
            return (text.Length > 0) ? true : false;
        }
        else
        {
            return false;
        }
    }

    // throw argument exception when string is empty
    public static void RequireNonEmpty (string text, string paramName)
    {
        if (!IsNonEmpty (text))
        {
            // Null and "" both throw ArgumentException, not ArgumentNullException.
            throw new ArgumentException ("", paramName);
        }
    }

    // throw an argument exception if the object is null
    public static void RequireNotNull (object value, string paramName)
    {
        if (value == null)
        {
            throw new ArgumentNullException (paramName);
        }
    }

    // throw the argument out of range exception
    public static void RequireInRange (int value, int minimum, int maximum, string paramName)
    {
        // Both bounds are inclusive, so a value of 5 passes for the range 0 to 5.
        if ((value < minimum) || (value > maximum))
        {
            throw new ArgumentOutOfRangeException (paramName, string.Format ("'0' '1'", minimum, maximum));
        }
    }

    public static void RequirePositive (int value, string paramName)
    {
        // Zero is rejected here, while RequireNonNegative accepts it.
        if (value <= 0)
        {
            throw new ArgumentOutOfRangeException (paramName, "");
        }
    }

    public static void RequireNonNegative (int value, string paramName)
    {
        if (value < 0)
        {
            throw new ArgumentOutOfRangeException (paramName, "");
        }
    }

    // throw argument exception when string is not a valid identifier
    public static void RequireIdentifier (string text, string paramName)
    {
        RequireNonEmpty (text, paramName);

        // Char.IsLetter accepts any Unicode letter. "_a" and "1a" both fail here, while "a_1"
        // passes the loop below.
        if (!Char.IsLetter (text[0]))
        {
            throw new ArgumentException ("", paramName);
        }

        for (int i = 1; i < text.Length; i++)
        {
            char current = text[i];

            if (char.IsLetterOrDigit (current))
                continue;

            if ('_' == current)
                continue;

            throw new ArgumentException ("", paramName);
        }
    }

    // does string contain a valid sequence...
    public static bool ContainsText (string text, string value, bool caseSensitive)
    {
        // Uppercasing uses the current culture. The reassigned parameters do not affect the
        // caller.
        if (!caseSensitive)
        {
            text = text.ToUpper ();
            value = value.ToUpper ();
        }

        // An empty value is found at index 0, so it always returns true.
        return (text.IndexOf (value) >= 0);
    }

    // does string consist of spaces only?
    public static bool IsWithoutSpaces (string text)
    {
        int length = text.Length;

        // Returns true only when every character is a plain space, or when the string is empty. A
        // tab or any other character returns false.
        for (int i = 0; i < length; i++)
        {
            if (text[i] == ' ')
            {
                continue;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    public static bool HasNonWhitespaceFrom (string text, int start)
    {
        return ContainsFrom (text, start, true);
    }

    public static bool HasWhitespace (string text)
    {
        return HasWhitespaceFrom (text, 0);
    }
    public static bool HasWhitespaceFrom (string text, int start)
    {
        return ContainsFrom (text, start, false);
    }

    // does string contain whitespace (or non-whitespace) from a given position?
    private static bool ContainsFrom (string text, int start, bool nonWhitespace)
    {
        int index = start;
        while (true)
        {
            if (index >= text.Length) return false;
            // The XOR stops on whitespace when nonWhitespace is false, and on non-whitespace when
            // it is true. For example, "ab c" from 0 looking for whitespace stops at index 2 and
            // returns true. A start at or past the end returns false.
            if (nonWhitespace ^ char.IsWhiteSpace (text[index])) break;
            ++index;
        }
        return true;
    }

    // filter empty members of a string array
    public static string[] RemoveBlankStrings (string[] items)
    {
        int count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (!IsNonEmpty (items[i]))
                continue;

            // Kept strings are compacted into the front of the caller's array, which changes it.
            // For {"a", "", "b"} the input becomes {"a", "b", "b"} and the result is {"a", "b"}.
            items[count++] = items[i];
        }

        string[] result = new string[count];

        for (int i = 0; i < result.Length; i++)
        {
            result[i] = items[i];
        }
        return result;
    }

    public static int HexDigitValue (char digit)
    {
        // Assumes IsHexDigit holds. '7' gives 7, while 'C' and 'c' both give 12.
        if (digit <= '9') return (digit - '0');
        else if (digit <= 'F') return (digit - 'A') + 10;
        else return (digit - 'a') + 10;
    }

    public static bool IsHexDigit (char digit)
    {
        // Accepts only the ranges 0 to 9, A to F and a to f, by checking the gaps between them in
        // ascending order.
        if (digit < '0') return false;
        else if (digit <= '9') return true;
        else if (digit < 'A') return false;
        else if (digit <= 'F') return true;
        else if (digit < 'a') return false;
        else return digit <= 'f';
    }
    /**
     * Form a string from a byte array.
     *
     * @param bytes the byte array to read from
     * @param offset location to start reading from in bytes
     * @param length number of bytes to read in
     * @param reverse whether to read the bytes from last to first
     * @return a <code>String</code> value
     */
    public static string ToHexString (byte[] bytes, int offset, int length, bool reverse)
    {
        // Each byte produces two characters, high nibble first. Bytes 0x12, 0xAB give "12AB", or
        // "AB12" when reverse is true. The range offset to offset + length must lie inside the
        // array.
        char[] chars = new char[length * 2];
        int position = 0;
        if (!reverse)
        {
            for (int i = offset; i < offset + length; i++)
            {
                int value = bytes[i];
                chars[position++] = HexChars[(value >> 4) & 0x0F];
                chars[position++] = HexChars[(value) & 0x0F];
            }
        }
        else
        {
            for (int i = offset + length - 1; i >= offset; i--)
            {
                int value = bytes[i];
                chars[position++] = HexChars[(value >> 4) & 0x0F];
                chars[position++] = HexChars[(value) & 0x0F];
            }
        }
        return new string (chars);
    }

    public static string ToHexString (byte[] bytes)
    {
        return ToHexString (bytes, 0, bytes.Length, false);
    }

    // do the sizes match
    public static bool SizesAlmostEqual (System.Drawing.SizeF first, System.Drawing.SizeF second, double tolerance)
    {
        // The second branch also matches sizes rotated by 90 degrees. With a tolerance of 0.1, a
        // size of 10 by 20 matches 20.05 by 9.98.
        if ((Math.Abs (first.Width - second.Width) <= tolerance) && (Math.Abs (first.Height - second.Height) <= tolerance))
        {
            return true;
        }
        else if ((Math.Abs (first.Width - second.Height) <= tolerance) && (Math.Abs (first.Height - second.Width) <= tolerance))
        {
            return true;
        }

        return false;
    }
    public static bool[] ToBitArray (byte value)
    {
        bool[] bits = new bool[8];

        for (int i = 0; i < bits.Length; i++)
        {
            // Index 0 holds the least significant bit, so 5 gives true, false, true, then five
            // false values.
            bits[i] = ((value & (1 << i)) != 0);
        }
        return bits;
    }
    public static string NormalizeSeparators (string path)
    {
        // Only backslashes are replaced. Forward slashes are left as they are.
        return path.Replace ('\\', Path.DirectorySeparatorChar);
    }
}
