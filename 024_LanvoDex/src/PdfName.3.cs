/*
 * Represents a PDF name object that keeps a raw name alongside a whitespace-escaped encoded form.
 * Names are compared, hashed and written using only the encoded form. The constructors and
 * SetEncodedName fill both fields, escaping space, tab, LF and CR through a per-character format,
 * and ToString2 and WriteTo build their output from the encoded form. Status, the dirty flag and
 * the offset are plain stored state with no effect on encoding or equality.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class PdfName : PdfObject
{
	internal const string Slash = "/";

	public static string SpecialCharacters;

	private static readonly char[] WhitespaceChars;

	private string encodedName = string.Empty;

	private string name = string.Empty;

	private PrimitiveStatus status;

	private bool isDirty;

	private int offset;

	public string EncodedName()
	{
		return encodedName;
	}

	public void SetEncodedName(string value)
	{
		// The check is against the encoded form, not the raw name, so passing the current encoded
		// value skips all work.
		if (value == encodedName)
		{
			return;
		}
		string text = value;
		if (value != null && value.Length > 0)
		{
			// A leading character matching the lookup result is stripped from the encoded form
			// only, while name keeps the full value. A null or empty value is stored unchanged in
			// both fields.
			if (value.Substring(0, 1) == PdfNamedAction.b(string.Empty, 19))
			{
				text = value.Substring(1);
			}
			text = EscapeWhitespace(text);
		}
		encodedName = text;
		name = value;
	}

	internal string Name()
	{
		return name;
	}

	public PrimitiveStatus Status()
	{
		return status;
	}

	public void Status(PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsDirty()
	{
		return isDirty;
	}

	public void IsDirty(bool value)
	{
		isDirty = value;
	}

	public int Offset()
	{
		return offset;
	}

	public void Offset(int value)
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
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 6));
		}
		name = value;
		// Escaping happens once here, so later equality checks and hashing need no re-encoding.
		encodedName = EscapeWhitespace(value);
	}

	public PdfName(Enum value)
		: this(value.ToString())
	{
	}

	private static string EscapeWhitespace(string value)
	{
		string text = value;
		// Each of the four characters is replaced by formatting its code; for example, a tab
		// passes 9 into the format string.
		foreach (char c in WhitespaceChars)
		{
			text = text.Replace(c.ToString(), string.Format(PdfNamedAction.b(string.Empty, 15), (int)c));
		}
		return text;
	}

	private static string EscapeChar(string value, char c)
	{
		return value.Replace(c.ToString(), string.Format(PdfNamedAction.b(string.Empty, 18), (int)c));
	}

	public static string Encode(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 14));
		}
		if (value == string.Empty)
		{
			return value;
		}
		StringBuilder stringBuilder = new StringBuilder();
		int length = value.Length;
		// CR and LF are replaced one at a time, so a "\r\n" pair yields two copies of the
		// replacement.
		for (int i = 0; i < length; i++)
		{
			char c = value[i];
			if (c == '\n' || c == '\r')
			{
				stringBuilder.Append(PdfNamedAction.b(string.Empty, 14));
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
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 12));
		}
		return new PdfName(value);
	}

	public override string ToString2()
	{
		return PdfNamedAction.b(string.Empty, 0) + Encode(EncodedName());
	}

	public override bool Equals(object obj)
	{
		PdfName other = obj as PdfName;
		if (IsEqual(other, null))
		{
			return false;
		}
		// Only encoded forms are compared, so names with different raw text but equal encoding are
		// equal. GetHashCode2 hashes the same field, which keeps hashing consistent with this.
		return other.EncodedName() == EncodedName();
	}

	public override int GetHashCode2()
	{
		return EncodedName().GetHashCode();
	}

	public static bool IsEqual(PdfName left, object right)
	{
		if ((object)left == right)
		{
			return true;
		}
		if ((object)left == null || right == null)
		{
			return false;
		}
		PdfName other = right as PdfName;
		if (AreEqual(other, null))
		{
			return false;
		}
		return left.EncodedName() == other.EncodedName();
	}

	public static bool IsNotEqual(PdfName left, object right)
	{
		return !IsEqual(left, right);
	}

	public static bool AreEqual(PdfName left, PdfName right)
	{
		if ((object)left == (object)right)
		{
			return true;
		}
		if ((object)left == null || (object)right == null)
		{
			return false;
		}
		return left.EncodedName() == right.EncodedName();
	}

	public static bool AreNotEqual(PdfName left, PdfName right)
	{
		return !AreEqual(left, right);
	}

	public void WriteTo(PdfWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, 11));
		}
		writer.__n4e07408562bedb8b60ce05c1(ToString());
	}

	static PdfName()
	{
		SpecialCharacters = PdfNamedAction.b(string.Empty, 2);
		// This array must exist before any EscapeWhitespace call, and the static constructor sets
		// it before the type is first used.
		WhitespaceChars = new char[4]
		{
			' ',
			'\t',
			'\n',
			'\r'
		};
	}
}
