/*
 * Stores a name string in which whitespace characters are rewritten as formatted character codes
 * whenever the value is set, plus plain status, dirty and offset fields. The static constructor
 * fills whitespaceChars before any encoding can run. Equals and both AreEqual overloads compare
 * the stored strings. ToString3 puts a fixed prefix before the EscapeString form of the value.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class PdfName : IToggle
{
	internal const string Delimiter = "/";
	public static string SpecialChars;
	private static readonly char[] whitespaceChars;
	private LanvoDex.IO.PrimitiveStatus status;
	private bool dirty;
	private int offset;

	private string name = string.Empty;

	public string GetValue()
	{
		return name;
	}
	public void SetValue(string value)
	{
		if (value != name)
		{
			// A null or empty value is stored as it is, without encoding.
			if (value == null || value.Length <= 0)
			{
				name = value;
			}
			else
			{
				// A matching leading character is dropped before encoding; the string constructor
				// does not strip it.
				string text = (value.Substring(0, 1) == PdfNamedAction.b("", 0)) ? value.Substring(1) : value;
				name = EncodeWhitespace(text);
			}
		}
	}

	public LanvoDex.IO.PrimitiveStatus GetStatus()
	{
		return status;
	}
	public void SetStatus(LanvoDex.IO.PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsEnabled()
	{
		return dirty;
	}
	public void SetDirty(bool value)
	{
		dirty = value;
	}

	public int GetOffset()
	{
		return offset;
	}
	public void SetOffset(int value)
	{
		offset = value;
	}

	public PdfName()
	{
	}
	public PdfName(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		name = EncodeWhitespace(value);
	}
	public PdfName(Enum value)
		: this(value.ToString())
	{
	}

	private static string EncodeWhitespace(string value)
	{
		string text = value;
		char[] array = whitespaceChars;
		// Space, tab, LF and CR are replaced in that order, each by a code string formatted from
		// its integer value, such as 32 for a space.
		foreach (char c in array)
		{
			text = text.Replace(c.ToString(), string.Format(PdfNamedAction.b("", 19), (int)c));
		}
		return text;
	}
	public static string EscapeString(string value)
	{
		// Null throws; an empty string is returned unchanged. Otherwise LF and CR each become
		// fixed replacement text, and every other character is copied.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 6));
		}
		if (value == string.Empty)
		{
			return value;
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];
			if (c == '\n')
			{
				stringBuilder.Append(PdfNamedAction.b("", 6));
			}
			else if (c == '\r')
			{
				stringBuilder.Append(PdfNamedAction.b("", 6));
			}
			else
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}

	public static PdfName FromString(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		return new PdfName(value);
	}
	public string ToString3()
	{
		return PdfNamedAction.b("", 1) + EscapeString(GetValue());
	}
	public override bool Equals(object obj)
	{
		PdfName other = obj as PdfName;
		// Passing null as object selects the object overload, so a null or non-PdfName obj makes
		// Equals return false.
		if (AreEqual(other, (object)null))
		{
			return false;
		}
		return other.GetValue() == GetValue();
	}
	public int GetHashCode3()
	{
		return GetValue().GetHashCode();
	}

	public static bool AreEqual(PdfName left, object right)
	{
		// Reference equality is checked first, so the same instance or two nulls count as equal.
		if (left == right)
		{
			return true;
		}
		if (left == null)
		{
			return false;
		}
		if (right == null)
		{
			return false;
		}
		PdfName other = right as PdfName;
		if (other == null)
		{
			return false;
		}
		return left.GetValue() == other.GetValue();
	}
	public static bool IsNotEqualTo(PdfName left, object right)
	{
		return !AreEqual(left, right);
	}

	public static bool AreEqual(PdfName left, PdfName right)
	{
		if ((object)left == (object)right)
		{
			return true;
		}
		if ((object)left == null)
		{
			return false;
		}
		if ((object)right == null)
		{
			return false;
		}
		return left.GetValue() == right.GetValue();
	}
	public static bool IsNotEqualTo(PdfName left, PdfName right)
	{
		return !AreEqual(left, right);
	}

	public void AssignTo(PdfWriter writer)
	{
		// A null writer throws before anything is written.
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		writer.__n4e07408562bedb8b60ce05c1(ToString());
	}

	static PdfName()
	{
		SpecialChars = PdfNamedAction.b("", 18);
		whitespaceChars = new char[4] { ' ', '\t', '\n', '\r' };
	}
}
