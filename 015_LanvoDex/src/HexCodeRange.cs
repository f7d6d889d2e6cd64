/// <summary>
/// Holds an inclusive range of character codes parsed from hexadecimal text that follows a
/// two-character prefix, and tests strings or integer codes against it. When parsing fails, both
/// bounds are -1, so no character can match.
/// </summary>
internal class HexCodeRange {
    private int start;
	private int end;
	public virtual bool Contains(string text)
	{
        // Only a single-character string is tested. Empty or longer strings are rejected even if
        // every character falls in the range.
        if (text.Length != 1)
        {
            return false;
        }
        return Contains((int)text[0]);
    }
	public virtual bool Contains(int code)
	{
        if (code < start)
        {
            return false;
        }
        return code <= end;
    }
    public HexCodeRange(string range)
	{
		int num = 16;
		if (!range.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", num)) || range.Length <= 2)
		{
			start = -1;
			end = -1;
			return;
		}
		range = range.Substring(2);
		int index = range.IndexOf('-');
		string low;
		string high;
		// Without a dash, one value is used for both bounds, and '?' acts as a wildcard digit:
		// "4??" becomes 0x400 for the low bound and 0x4FF for the high bound.
		if (index == -1)
		{
			low = range;
			high = range;
			if (range.IndexOf('?') != -1)
			{
				low = low.Replace('?', '0');
				high = high.Replace('?', 'F');
			}
		}
		else
		{
			low = range.Substring(0, index);
			high = range.Substring(index + 1);
		}
		// Any conversion exception resets both bounds, even one that was already parsed. This
		// covers a bad digit or an empty side such as "41-".
		try
		{
			start = System.Convert.ToInt32(low, 16);
			end = System.Convert.ToInt32(high, 16);
		}
		catch (System.Exception ex)
		{
			start = -1;
			end = -1;
			_ = ex.Message;
		}
	}
}
