using System;
using System.Globalization;
using LanvoDex.Actions;

internal class Strings
{
	private Strings()
	{
	}

	public static bool RegionEquals(string a, int aIndex, string b, int bIndex, int count)
	{
		return string.Compare(a, aIndex, b, bIndex, count) == 0;
	}

	public static bool EqualsIgnoreCase(string a, string b)
	{
		return string.Compare(a, b, ignoreCase: true) == 0;
	}

	public static bool MatchesIgnoreCase(string source, string other)
	{
		return StartsWith(source, other, int.MaxValue);
	}

	public static bool StartsWith(string source, string other)
	{
		return StartsWith(source, other, other.Length);
	}

	private static bool StartsWith(string source, string other, int maxLength)
	{
		if (object.ReferenceEquals(source, other))
		{
			return true;
		}
		if (source == null)
		{
			return false;
		}
		if (other == null)
		{
			return false;
		}
		int sourceLength = Math.Min(source.Length, maxLength);
		int otherLength = Math.Min(other.Length, maxLength);
		if (sourceLength != otherLength)
		{
			return false;
		}
		for (int index = 0; index < sourceLength; index++)
		{
			int first = source[index];
			int second = other[index];
			if ((first | second) <= 127)
			{
				if (first >= 97 && first <= 122)
				{
					first ^= 32;
				}
				if (second >= 97 && second <= 122)
				{
					second ^= 32;
				}
				if (first != second)
				{
					return false;
				}
				continue;
			}
			if (first == second)
			{
				continue;
			}
			first = char.ToUpperInvariant((char)first);
			second = char.ToUpperInvariant((char)second);
			if (first == second)
			{
				continue;
			}
			first = char.ToLowerInvariant((char)first);
			second = char.ToLowerInvariant((char)second);
			if (first != second)
			{
				return false;
			}
		}
		return true;
	}

	public static int Compare(string source, string other)
	{
		CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
		return compareInfo.Compare(source, other, CompareOptions.StringSort);
	}

	public static string Insert(string source, string other, int startIndex)
	{
		if (source == null)
		{
			throw new NullReferenceException(PdfNamedAction.b("", 14));
		}
		if (other == null)
		{
			throw new NullReferenceException(PdfNamedAction.b("", 14));
		}
		if (startIndex < 0 || startIndex > source.Length)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 14));
		}
		return source.Insert(startIndex, other);
	}

	public static string Remove(string source, int startIndex, int length)
	{
		if (source == null)
		{
			throw new NullReferenceException(PdfNamedAction.b("", 18));
		}
		if (startIndex < 0 || startIndex > source.Length)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		if (startIndex + length > source.Length)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		return source.Remove(startIndex, length);
	}
}

#if LANVODEX_015_UNNAMED_COPIES // ElementNode3: named by no compiled file, on types held nowhere
internal class ElementNode3 : ElementNodeBase
{
	public override void Accept(ActionHandler handler)
	{
		handler.Reset(this);
		base.Accept(handler);
		handler.Apply(this);
	}
}
#endif
