/*
 * Parses a Unicode range into inclusive low and high bounds, then answers whether a code or a
 * one-character string falls inside them. The range is written as U+ followed by one hex code, a
 * dash-separated pair, or a code with ? wildcards. Any input that cannot be parsed leaves both
 * bounds at -1.
 */
using System;

internal class HexRange
{
    private int low;
    private int high;

    /// <summary>
    /// Only a string of exactly one UTF-16 char is tested, by its numeric code, so longer strings
    /// and surrogate pairs return false.
    /// </summary>
    public virtual bool Contains(string value)
    {
        bool result;
        if (value.Length == 1)
            result = this.Contains((int)value[0]);
        else
            result = false;
        return result;
    }

    public virtual bool Contains(int value)
    {
        bool result;
        if (value >= this.low)
            result = value <= this.high;
        else
            result = false;
        return result;
    }

    /// <summary>
    /// With "U+4??" the wildcards become 0 for low and F for high, giving 0x400 to 0x4FF, while
    /// "U+20-7E" gives 32 to 126.
    /// </summary>
    public HexRange(string range)
    {
        if (range.StartsWith("U+"))
        {
            if (range.Length > 2)
            {
                range = range.Substring(2);
                int index = range.IndexOf('-');
                string s1;
                string s2;
                if (index != -1)
                {
                    s1 = range.Substring(0, index);
                    s2 = range.Substring(index + 1);
                }
                else
                {
                    s1 = range;
                    s2 = range;
                    // Wildcards are expanded only when the range has no dash.
                    if (range.IndexOf('?') != -1)
                    {
                        s1 = s1.Replace('?', '0');
                        s2 = s2.Replace('?', 'F');
                    }
                }
                try
                {
                    this.low = Convert.ToInt32(s1, 16);
                    this.high = Convert.ToInt32(s2, 16);
                    return;
                }
                catch (Exception)
                {
                    this.low = -1;
                    this.high = -1;
                    return;
                }
            }
        }
        // Input without the U+ prefix, or a bare "U+", also ends here, and with both bounds at -1,
        // Contains(int) matches only -1.
        this.low = -1;
        this.high = -1;
    }
}
