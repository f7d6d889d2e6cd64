/*
 * Tests a string against one of two stored forms. A text form (Text, Bytes, Extra, SpinCount) is
 * checked by StringMatcher.Verify; otherwise a plain 16-bit code, kept in the first two bytes of
 * Bytes, is compared with the string's TextChecksum.
 */
using System;

internal class EncodedEntry
{
    internal string Text;

    internal byte[] Bytes;

    internal byte[] Extra;

    internal int SpinCount = 100000;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Code()
    {
        if (Text == null)
        {
            if (this.Bytes != null)
            {
                return BitConverter.ToUInt16(this.Bytes, 0);
            }
        }

        return 0;
    }

    /// <summary>
    /// Storing a code clears any text form, and n is cut to 16 bits, so 65541 is stored as 5.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void Code(int n)
    {
        this.Bytes = BitConverter.GetBytes((ushort)n);
        this.Text = null;
        this.Extra = null;
    }

    internal void CopyFrom(EncodedEntry entry)
    {
        this.Text = entry.Text;
        this.Bytes = entry.Bytes;
        this.Extra = entry.Extra;
        this.SpinCount = entry.SpinCount;
    }

    internal bool Matches(string value)
    {
        if (Text != null)
        {
            return StringMatcher.Verify(value, Text, Bytes, Extra, SpinCount);
        }

        int num = this.Code();

        // With no text form, null and empty strings match only when the stored code is 0.
        if (value == null)
        {
            return num == 0;
        }

        if (value == "")
        {
            return num == 0;
        }

        if (num == (ushort)TextChecksum.Compute(value))
        {
            return true;
        }

        return false;
    }
}
