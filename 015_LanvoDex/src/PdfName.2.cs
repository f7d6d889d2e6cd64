/*
 * Models a PDF name object that keeps the caller's raw text beside an encoded form in which space,
 * tab, LF and CR are replaced by formatted character codes. Equals, GetHashCode2 and the static
 * comparers use only the encoded form. ToString2 prefixes FormatName's output, and WriteTo sends
 * the string form to a writer.
 */
using System;
using System.Text;

using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using PrimitiveStatus = LanvoDex.IO.PrimitiveStatus;

internal class PdfName : spr3139
{
	internal const string Delimiter = "/";

	public static string Delimiters;

	/// <summary>
	/// Holds the four characters escaped by EscapeWhiteSpace. They are set in the static
	/// constructor, before any instance can escape text.
	/// </summary>
	private static readonly char[] WhiteSpaceChars;

	/// <summary>
	/// This is the only value used for comparison and hashing, so two names with different raw text
	/// can still be equal.
	/// </summary>
	private string encodedValue = string.Empty;

	private string rawValue = string.Empty;

	private PrimitiveStatus status;

	private bool isIndirect;

	private int number;

	public string EncodedValue()
	{
		return encodedValue;
	}

	public void EncodedValue(string value)
	{
		// An input equal to the current encoded value leaves both fields untouched.
		if (value != encodedValue)
		{
			string text = value;
			if (value == null || value.Length <= 0)
			{
				encodedValue = text;
			}
			else
			{
				// A value that starts with the looked-up marker has that first character removed
				// before escaping. The raw value keeps the full input, whereas the string
				// constructor never strips it.
				if (value.Substring(0, 1) == PdfNamedAction.b("", 6))
				{
					text = value.Substring(1);
				}
				encodedValue = EscapeWhiteSpace(text);
			}
			rawValue = value;
		}
	}

	internal string RawValue()
	{
		return rawValue;
	}

	public PrimitiveStatus __n4e07408562bedb8b60ce05c1()
	{
		return status;
	}

	public void __n4e07408562bedb8b60ce05c1(PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsSet()
	{
		return isIndirect;
	}

	public void IsIndirect(bool value)
	{
		isIndirect = value;
	}

	public int __nef2d127de37b942baad06145()
	{
		return number;
	}

	public void Number(int value)
	{
		number = value;
	}

	public PdfName()
	{
	}

	public PdfName(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 9));
		}
		rawValue = value;
		// Rejecting null first means EscapeWhiteSpace never receives null here.
		encodedValue = EscapeWhiteSpace(value);
	}

	public PdfName(Enum value)
		: this(value.ToString())
	{
	}

	private static string EscapeWhiteSpace(string value)
	{
		string text = value;
		char[] chars = WhiteSpaceChars;
		for (int i = 0; i < chars.Length; i++)
		{
			char c = chars[i];
			// Each character is replaced by the formatted result of its numeric code, for example
			// space becomes 32 and tab becomes 9.
			text = text.Replace(c.ToString(), string.Format(PdfNamedAction.b("", 13), (int)c));
		}
		return text;
	}

	private static string EscapeCharacter(string value, char c)
	{
		return value.Replace(c.ToString(), string.Format(PdfNamedAction.b("", 6), (int)c));
	}

	public static string FormatName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// An empty name is returned unchanged, with no builder allocated.
		if (name == string.Empty)
		{
			return name;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int length = name.Length;
		for (int i = 0; i < length; i++)
		{
			char c = name[i];
			Delimiters.IndexOf(c);
			int code = c;
			// Both line feed (10) and carriage return (13) are replaced by the same looked-up
			// text, and every other character is copied as-is.
			if (code == 10)
			{
				stringBuilder.Append(PdfNamedAction.b("", 0));
			}
			else if (code == 13)
			{
				stringBuilder.Append(PdfNamedAction.b("", 0));
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

	public static PdfName Parse(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		return new PdfName(value);
	}

	public override string ToString2()
	{
		return PdfNamedAction.b("", 0) + FormatName(EncodedValue());
	}

	public override bool Equals(object obj)
	{
		PdfName other = obj as PdfName;
		if (AreEqual(other, null))
		{
			return false;
		}
		return other.EncodedValue() == EncodedValue();
	}

	public override int GetHashCode2()
	{
		return EncodedValue().GetHashCode();
	}

	public static bool AreEqual(PdfName left, object right)
	{
		// Two references to the same object, or two nulls, count as equal. A right operand that is
		// not a PdfName makes the cast null, which gives false.
		if ((object)left == right)
		{
			return true;
		}
		if ((object)left == null || right == null)
		{
			return false;
		}
		PdfName other = right as PdfName;
		if (Equality(other, null))
		{
			return false;
		}
		return left.EncodedValue() == other.EncodedValue();
	}

	public static bool Inequality(PdfName left, object right)
	{
		return !AreEqual(left, right);
	}

	public static bool Equality(PdfName left, PdfName right)
	{
		if ((object)left == (object)right)
		{
			return true;
		}
		if ((object)left == null || (object)right == null)
		{
			return false;
		}
		return left.EncodedValue() == right.EncodedValue();
	}

	public static bool Inequality(PdfName left, PdfName right)
	{
		return !Equality(left, right);
	}

	public void WriteTo(PdfWriter2 writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 3));
		}
		writer.__n4e07408562bedb8b60ce05c1(ToString());
	}

	static PdfName()
	{
		Delimiters = PdfNamedAction.b("", 5);
		WhiteSpaceChars = new char[4] { ' ', '\t', '\n', '\r' };
	}
}
