using System;
using LanvoDex.IO;

/// <summary>
/// Represents a PDF name that can be used as a key
/// into a dictionary.
/// </summary>
internal class PdfName : IVisibility
{
	#region Variables

	/// <summary>
	/// Prefix of a name.
	/// </summary>
	internal const string PathSeparator = "/";

	private string val = string.Empty;
	private string rawVal = string.Empty;

	private PrimitiveStatus status;
	private bool isReadOnly;
	private int index;

	#region Static

	public static string SpecialChars;

	#endregion Static

	#region Constants

	/// <summary>
	/// White space characters.
	/// </summary>
	private static readonly char[] WhiteSpaces = { ' ', '\t', '\n', '\r' };

	#endregion

	#endregion Variables

	#region constructors

	/// <summary>
	/// Creates a new <see cref="PdfName"/> object.
	/// </summary>
	public PdfName()
	{
	}

	/// <summary>
	/// Creates a new <see cref="PdfName"/> from the <see cref="String"/>.
	/// Called by the conversion operator.
	/// </summary>
	/// <param name="value">the name.</param>
	public PdfName(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}

		rawVal = value;
		val = GetEscapedValue(value);
	}

	/// <summary>
	/// Creates a new <see cref="PdfName"/> from the Enum passed in.
	/// </summary>
	/// <param name="e"></param>
	public PdfName(Enum e) : this(e.ToString())
	{
	}

	#endregion constructors

	#region static methods

	private static string GetEscapedValue(string value)
	{
		string escapedValue = value;
		foreach (char escape in WhiteSpaces)
		{
			escapedValue = escapedValue.Replace(
				escape.ToString(),
				string.Format("#{0:X2}", (int)escape));
		}
		return escapedValue;
	}

	private static string GetEscapedValue(string value, char escape)
	{
		return value.Replace(
			escape.ToString(),
			string.Format("#{0:X2}", (int)escape));
	}

	/// <summary>
	/// Returns the escaped representation of a name.
	/// </summary>
	public static string EscapeName(string name)
	{
		if (name == null)
			throw new ArgumentNullException("name");

		if (name == string.Empty)
			return name;

		System.Text.StringBuilder buf = new System.Text.StringBuilder();

		for (int i = 0, n = name.Length; i < n; ++i)
		{
			char c = name[i];

			switch (c)
			{
				case '\r':
					buf.Append(PathSeparator);
					break;

				case '\n':
					buf.Append(PathSeparator);
					break;

				default:
					buf.Append(c);
					break;
			}
		}

		return buf.ToString();
	}

	/// <summary>
	/// Converts a <see cref="String"/> to a <see cref="PdfName"/>.
	/// </summary>
	public static implicit operator PdfName(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		return new PdfName(value);
	}

	#endregion static methods

	#region interface

	#region properties

	/// <summary>
	/// Gets the value of the <see cref="PdfName"/>.
	/// </summary>
	public string GetEncodedValue()
	{
		return val;
	}

	/// <summary>
	/// Sets the value of the <see cref="PdfName"/>.
	/// </summary>
	public void SetValue(string value)
	{
		if (value != val)
		{
			if (value != null)
			{
				if (value.Length > 0)
				{
					if (value.Substring(0, 1) == PathSeparator)
					{
						val = GetEscapedValue(value.Substring(1));
					}
					else
					{
						val = GetEscapedValue(value);
					}
				}
				else
				{
					val = value;
				}
			}
			else
			{
				val = null;
			}
			rawVal = value;
		}
	}

	internal string GetRawValue()
	{
		return rawVal;
	}

	public PrimitiveStatus GetStatus()
	{
		return status;
	}

	public void SetStatus(PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsVisible()
	{
		return isReadOnly;
	}

	public void SetIsEnabled(bool value)
	{
		isReadOnly = value;
	}

	public int GetOrder()
	{
		return index;
	}

	public void SetOrder(int value)
	{
		index = value;
	}

	#endregion properties

	#region Methods

	#region methods PUBLIC

	/// <summary>
	/// Gets the pdf representation.
	/// </summary>
	/// <returns>a string that represents the escaped version of the value.</returns>
	public override string ToString()
	{
		return "/" + EscapeName(GetEncodedValue());
	}

	public override bool Equals(object obj)
	{
		PdfName other = obj as PdfName;
		if (other == null)
			return false;
		return other.GetEncodedValue() == GetEncodedValue();
	}

	public override int GetHashCode()
	{
		return GetEncodedValue().GetHashCode();
	}

	public static bool operator ==(PdfName a, object b)
	{
		bool result;
		if ((object)a == b)
		{
			result = true;
		}
		else if ((object)a == null || b == null)
		{
			result = false;
		}
		else
		{
			PdfName aName = b as PdfName;
			result = aName != null && a.GetEncodedValue() == aName.GetEncodedValue();
		}
		return result;
	}
	#endregion methods PUBLIC

	#region PUBLIC OPERATORS

	public static bool operator ==(PdfName a, PdfName b)
	{
		bool result;

		if ((object)a == (object)b)
		{
			result = true;
		}
		else if ((object)a == null || (object)b == null)
		{
			result = false;
		}
		else
		{
			result = a.GetEncodedValue() == b.GetEncodedValue();
		}

		return result;
	}

	public static bool operator !=(PdfName a, PdfName b)
	{
		return !(a == b);
	}

	public static bool operator !=(PdfName a, object b)
	{
		return !(a == b);
	}

	#endregion PUBLIC OPERATORS

	public void ExportTo(IPdfWriter json)
	{
		if (json == null)
		{
			throw new System.ArgumentNullException("json is null");
		}
		json.WriteName(ToString());
	}
	#endregion

	#endregion interface
}
