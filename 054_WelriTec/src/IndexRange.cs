/*
 * Holds start and end positions, checked on construction so that start is non-negative and not
 * past end. It derives shifted ranges, sub-ranges and string slices from those bounds.
 */
using System;
using WelriTec;

internal class IndexRange
{
	private int start;

	private int end;

	public int Start
	{
		get
		{
			return start;
		}
	}

	public int End
	{
		get
		{
			return end;
		}
	}

	public int Length
	{
		get
		{
			return End - Start + 1;
		}
	}

	private IndexRange()
	{
	}

	/// <summary>
	/// Throws ArgumentException when A_0 is negative or greater than A_1. Equal bounds are
	/// accepted, so (3,3) gives Length 1.
	/// </summary>
	public IndexRange(int A_0, int A_1)
	{
		if (A_0 < 0 || A_0 > A_1)
		{
			throw new ArgumentException(BookmarkStart.b("ጦ\uea06\ue2cdᱱ⽳䐵\ua3b7费㭻恽竿\ue2c1ᩃⱅ⹇䱉ꂋ⡍薏䝑\ua63a贓㑕捗站\ue2df", 0));
		}
		end = A_1;
		start = A_0;
	}

	/// <summary>
	/// Throws when either bound lies outside 0..A_0 inclusive, or when end precedes start.
	/// </summary>
	public void EnsureWithin(int A_0)
	{
		if (start < 0 || start > A_0 || end < start || end > A_0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("됯\ued60湂單㝄뉆侈㩊昌㥎㵐㽒抔䕖⡘ወ한䁞䅠\ueb22纤⩦⡨㩪⍬⥮㹰", 7));
		}
	}

	/// <summary>
	/// Shifts both bounds by the other range's Start only, ignoring its End: (2,5) offset by
	/// (10,20) becomes (12,15).
	/// </summary>
	public void Offset(IndexRange A_0)
	{
		start += A_0.Start;
		end += A_0.Start;
	}

	/// <summary>
	/// Builds a range from start to start + A_0, so a negative A_0 makes the constructor throw.
	/// </summary>
	public IndexRange Prefix(int A_0)
	{
		return new IndexRange(start, start + A_0);
	}

	public IndexRange Suffix(int A_0)
	{
		return new IndexRange(start + A_0, end);
	}

	/// <summary>
	/// Takes end - start characters beginning at start.
	/// </summary>
	public string Slice(string A_0)
	{
		return A_0.Substring(start, end - start);
	}
}
