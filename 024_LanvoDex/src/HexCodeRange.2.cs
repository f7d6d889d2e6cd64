/*
 * Parses a prefixed hexadecimal code range and tests codes, or single-character strings, against
 * it. Contains checks start <= code <= end with both ends inclusive. A range that is rejected or
 * cannot be parsed leaves both bounds at -1.
 */
using System;
using LanvoDex.Actions;

internal class HexCodeRange
{
    private int start;

    private int end;

    public virtual bool Contains(string text)
    {
        // Strings of any other length never match.
        if (text.Length == 1)
        {
            return Contains(text[0]);
        }
        return false;
    }

    public virtual bool Contains(int code)
    {
        if (code >= start)
        {
            return code <= end;
        }
        return false;
    }

    public HexCodeRange(string range)
    {
        // Input of three characters or fewer, or input that lacks the two-character prefix, falls
        // through to the -1 bounds.
        if (range.StartsWith(PdfNamedAction.b(Geometry.b(5935), 2)) && range.Length > 2)
        {
            range = range.Substring(2);
            int num = range.IndexOf('-');
            string text;
            string value;
            if (num == -1)
            {
                text = range;
                value = range;
                // Without a dash, each '?' is a wildcard digit: 4?? gives start 0x400 and end
                // 0x4FF.
                if (range.IndexOf('?') != -1)
                {
                    text = text.Replace('?', '0');
                    value = value.Replace('?', 'F');
                }
            }
            else
            {
                text = range.Substring(0, num);
                value = range.Substring(num + 1);
            }
            try
            {
                start = Convert.ToInt32(text, 16);
                end = Convert.ToInt32(value, 16);
            }
            catch (Exception)
            {
                start = -1;
                end = -1;
            }
            return;
        }
        start = -1;
        end = -1;
    }
}
