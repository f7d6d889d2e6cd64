/*
 * Holds one vCard content line: a name, a raw value, extra parameters, a transfer encoding, a
 * charset and a reference kind. ParseLine splits a line into these parts, and ToString writes them
 * back out in a fixed order. GetEncodedValue and SetEncodedValue pass the raw value through the
 * decoders from TextDecoding, using the transfer encoding and charset. Static helpers split and
 * join lists on semicolons or commas, honouring backslash escapes.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal class VCardProperty : ICloneable
{
	private string name = null;
	private string value = null;
	private string[] values = null;
	/// <summary>
	/// Null means no charset was chosen. GetCharset then returns UTF-8, so ToString writes
	/// CHARSET=utf-8 for a property that was never given one.
	/// </summary>
	private Encoding charset = null;
	private RetryPolicy3 transferEncoding = RetryPolicy3.Unknown;
	// Where the value lies (VALUE=): ReadState3 in the order of its named twin VCardValueLocation (vCard/VCardEnums.cs):
	// Value0 inline (none given), Value1 URL, Value2 CID, Value3 URI.
	private ReadState3 referenceKind = ReadState3.Value0;

	public string GetName()
	{
		return name;
	}
	public void SetName(string value)
	{
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException("Property can not be null or empty string", "value");
		name = value;
	}
	public string GetValue()
	{
		return value;
	}
	public void SetValue(string value)
	{
		this.value = value;
	}
	public RetryPolicy3 GetTransferEncoding()
	{
		return transferEncoding;
	}
	public void SetTransferEncoding(RetryPolicy3 value)
	{
		transferEncoding = value;
	}
	public Encoding GetCharset()
	{
		return (charset == null) ? Encoding.UTF8 : charset;
	}
	public void SetCharset(Encoding value)
	{
		charset = value;
	}
	public string[] GetValues()
	{
		return values;
	}
	public void SetValues(string[] value)
	{
		values = value;
	}
	public string GetEncodedValue()
	{
		return this.DecodeValue();
	}
	public void SetEncodedValue(string value)
	{
		this.EncodeValue(value);
	}
	public ReadState3 GetReferenceKind()
	{
		return referenceKind;
	}
	public void SetReferenceKind(ReadState3 value)
	{
		referenceKind = value;
	}
	/// <summary>
	/// A shallow copy: the result shares the same values array as the source, so changing an
	/// element in one shows in the other.
	/// </summary>
	public static VCardProperty Duplicate(VCardProperty source)
	{
		if (source == null)
			return null;
		VCardProperty result = new VCardProperty();
		result.charset = source.charset;
		result.value = source.value;
		result.transferEncoding = source.transferEncoding;
		result.name = source.name;
		result.values = source.values;
		result.referenceKind = source.referenceKind;
		return result;
	}
	public static VCardProperty Parse(string header)
	{
		return ParseLine(header, Encoding.UTF8);
	}

	/// <summary>
	/// Only the first colon separates the parameters from the value, so a value may itself contain
	/// colons. For example, "TEL;TYPE=HOME:555" gives the name TEL, the value "555" and the values
	/// ["TYPE=HOME"]. A header with no colon, or one starting with a colon, throws
	/// ArgumentException.
	/// </summary>
	public static VCardProperty ParseLine(string header, Encoding defaultCharset)
	{
		if (header == null)
		{
			throw new ArgumentNullException("header");
		}
		int index = header.IndexOf(':');
		if (index <= 0)
		{
			throw new ArgumentException("Invalid header");
		}
		ArrayList list = new ArrayList(VCardProperty.SplitSemicolons(header.Substring(0, index)));
		if (list.Count <= 0)
		{
			throw new ArgumentException("Invalid header", "header");
		}
		VCardProperty result = new VCardProperty();
		result.SetTransferEncoding(RetryPolicy3.Unknown);
		result.charset = null;
		// SetName throws if the text before the first semicolon is empty, as in ";X:1".
		result.SetName(list[0] as string);
		if (index + 1 < header.Length)
			result.value = header.Substring(index + 1);
		else
			result.value = string.Empty;
		list.RemoveAt(0);
		// Each branch below ends with break, so only the first parameter starting with ENCODING,
		// CHARSET or VALUE is examined. The break is also needed because list.Remove changes the
		// ArrayList being enumerated, and continuing the foreach would throw. Unrecognised
		// parameters, and any later ones, stay in values.
		foreach (string param in list)
		{
			if (param.StartsWith("ENCODING", StringComparison.OrdinalIgnoreCase))
			{
				string text = param.Substring(param.IndexOf('=') + 1).Trim().ToUpper();
				if (text == "BASE64" || text == "B")
				{
					result.SetTransferEncoding(RetryPolicy3.Base64);
					list.Remove(param);
				}
				else if (text == "QUOTED-PRINTABLE" || text == "Q")
				{
					result.SetTransferEncoding(RetryPolicy3.QuotedPrintable);
					list.Remove(param);
				}
				else if (text == "8BIT")
				{
					result.SetTransferEncoding(RetryPolicy3.EightBit);
					list.Remove(param);
				}
				break;
			}
			if (param.StartsWith("CHARSET", StringComparison.OrdinalIgnoreCase))
			{
				// Encoding.GetEncoding throws ArgumentException for a charset name it does not
				// know, so ParseLine fails on such a line.
				result.charset = Encoding.GetEncoding(param.Substring(param.IndexOf('=') + 1).Trim());
				list.Remove(param);
				break;
			}
			if (param.StartsWith("VALUE", StringComparison.OrdinalIgnoreCase))
			{
				string text = param.Substring(param.IndexOf('=') + 1).Trim().ToUpper();
				if (text == "URL")
				{
					result.SetReferenceKind(ReadState3.Value1);
					list.Remove(param);
				}
				else if (text == "URI")
				{
					result.SetReferenceKind(ReadState3.Value3);
					list.Remove(param);
				}
				else if (text == "CID" || text == "CONTENT-ID")
				{
					result.SetReferenceKind(ReadState3.Value2);
					list.Remove(param);
				}
				break;
			}
		}
		// With no CHARSET parameter, any character above 0x7F or a quoted-printable or base64
		// value selects defaultCharset. Otherwise ASCII is used, so ToString then writes no CHARSET.
		if (result.charset == null)
		{
			if (result.value != null)
			{
				string upper = result.value;
				for (int num = 0; num < upper.Length; num++)
				{
					char ch = upper[num];
					if (ch > '\u007f')
					{
						result.charset = defaultCharset;
						break;
					}
				}
				if (result.charset == null)
					result.SetCharset((result.GetTransferEncoding() == RetryPolicy3.QuotedPrintable || result.GetTransferEncoding() == RetryPolicy3.Base64) ? defaultCharset : Encoding.ASCII);
			}
			else
			{
				result.charset = Encoding.ASCII;
			}
		}
		result.SetValues((string[])list.ToArray(typeof(string)));
		return result;
	}

	/// <summary>
	/// A kind outside the four cases gives an empty string, which ToString then omits.
	/// </summary>
	internal string ReferenceKindToText(ReadState3 kind)
	{
		string result = string.Empty;
		switch (kind)
		{
			case ReadState3.Value0:
				result = "INLINE";
				break;
			case ReadState3.Value1:
				result = "URL";
				break;
			case ReadState3.Value3:
				result = "URI";
				break;
			case ReadState3.Value2:
				result = "CID";
				break;
		}
		return result;
	}
	/// <summary>
	/// Parameters are written in this order: the extra values, then ENCODING, VALUE and CHARSET.
	/// Semicolons inside values are escaped again, because SplitSemicolons removed the escapes on
	/// parsing. Empty values are skipped.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(GetName()); // FIELD-NAME
		if (this.GetValues() != null)
		{
			foreach (string text3 in this.GetValues())
			{
				if (!string.IsNullOrEmpty(text3))
					stringBuilder.AppendFormat(";{0}", text3.Replace(";", "\\;"));
			}
		}
		switch (this.GetTransferEncoding())
		{
			case RetryPolicy3.Base64:
				stringBuilder.Append(";ENCODING=BASE64");
				break;
			case RetryPolicy3.EightBit:
				stringBuilder.Append(";ENCODING=8BIT");
				break;
			case RetryPolicy3.QuotedPrintable:
				stringBuilder.Append(";ENCODING=QUOTED-PRINTABLE");
				break;
		}
		string text2 = this.ReferenceKindToText(referenceKind);
		// INLINE, meaning ReadState3.Value0, is never written because it is the default.
		if (!string.IsNullOrEmpty(text2) && GetReferenceKind() != ReadState3.Value0)
			stringBuilder.AppendFormat(";VALUE={0}", text2);
		if (GetCharset() != null && !(GetCharset() is ASCIIEncoding))
			stringBuilder.AppendFormat(";CHARSET={0}", GetCharset().WebName);
		stringBuilder.Append(":");
		stringBuilder.Append(GetValue());
		// An END line gets no trailing CRLF; every other line ends with one.
		if (!GetName().Equals("END", StringComparison.OrdinalIgnoreCase))
			stringBuilder.Append("\r\n");
		return stringBuilder.ToString();
	}

	public object Clone()
	{
		return Duplicate(this);
	}

	/// <summary>
	/// DateTime.TryParse with the current culture is tried first. After it come the basic ISO
	/// forms: date-time with a trailing Z (read as UTC), date-time without Z, and date only. The
	/// value used is the one decoded by GetEncodedValue.
	/// </summary>
	public bool TryParseDate(out DateTime date)
	{
		if (DateTime.TryParse(this.GetEncodedValue(), out date))
			return true;
		if (DateTime.TryParseExact(this.GetEncodedValue(), "yyyyMMdd\\THHmmss\\Z", null, DateTimeStyles.AssumeUniversal, out date))
			return true;
		if (DateTime.TryParseExact(this.GetEncodedValue(), "yyyyMMdd\\THHmmss", null, DateTimeStyles.None, out date))
			return true;
		if (DateTime.TryParseExact(this.GetEncodedValue(), "yyyyMMdd", null, DateTimeStyles.None, out date))
			return true;
		return false;
	}
	/// <summary>
	/// Splits only at semicolons not preceded by a backslash, then turns each "\;" back into ";".
	/// For example, "A;B\;C" gives ["A", "B;C"]. Null or empty input gives an empty array.
	/// </summary>
	internal static string[] SplitSemicolons(string text)
	{
		if (string.IsNullOrEmpty(text))
			return new string[0];
		string[] array = Regex.Split(text, "(?<!\\\\);");
		int num = 0;
		while (true)
		{
			if (num >= array.Length)
				return array;
			array[num] = array[num].Replace("\\;", ";");
			num++;
		}
	}

	/// <summary>
	/// Works like SplitSemicolons but on commas. For example, "x\,y,z" gives ["x,y", "z"].
	/// </summary>
	internal static string[] SplitCommas(string text)
	{
		if (string.IsNullOrEmpty(text))
			return new string[0];
		string[] array = Regex.Split(text, "(?<!\\\\),");
		int num = 0;
		while (true)
		{
			if (num >= array.Length)
				return array;
			array[num] = array[num].Replace("\\,", ",");
			num++;
		}
	}

	/// <summary>
	/// Null items become empty fields. Trailing unescaped semicolons are stripped at the end, so
	/// ["a", "", null] joins to "a;;" and returns "a". An escaped semicolon at the end stays,
	/// because the lookbehind rejects it.
	/// </summary>
	internal static string JoinSemicolons(string[] items)
	{
		if (items == null)
			return string.Empty;
		if (items.Length > 0)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = (items[0] == null) ? string.Empty : (items[0].Replace(";", "\\;"));
			stringBuilder.Append(text);
			int num = 1;
			while (true)
			{
				if (num >= items.Length)
				{
					return Regex.Replace(stringBuilder.ToString(), "(?<!\\\\);+$", "");
				}
				stringBuilder.Append(";");
				StringBuilder stringBuilder2 = stringBuilder;
				string text2 = (items[num] == null) ? string.Empty : (items[num].Replace(";", "\\;"));
				stringBuilder2.Append(text2);
				num++;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Works like JoinSemicolons with commas. For example, ["a", null] gives "a," and then "a".
	/// </summary>
	internal static string JoinCommas(string[] items)
	{
		if (items == null)
			return string.Empty;
		if (items.Length > 0)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = (items[0] == null) ? string.Empty : (items[0].Replace(",", "\\,"));
			stringBuilder.Append(text);
			int num = 1;
			while (true)
			{
				if (num >= items.Length)
					return Regex.Replace(stringBuilder.ToString(), "(?<!\\\\),+$", "");
				stringBuilder.Append(",");
				StringBuilder stringBuilder2 = stringBuilder;
				string text2 = (items[num] == null) ? string.Empty : (items[num].Replace(",", "\\,"));
				stringBuilder2.Append(text2);
				num++;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// For the four text-armoured encodings the stored value is pure ASCII text, so it is read as
	/// ASCII bytes. Otherwise the charset gives the bytes. In both cases the decoded bytes are read
	/// back with the charset. A null or empty value, or no decoder for the transfer encoding,
	/// returns the raw value unchanged.
	/// </summary>
	private string DecodeValue()
	{
		if (string.IsNullOrEmpty(GetValue()))
			return GetValue();
		EncoderBase decoder = TextDecoding.CreateDecoder(this.GetTransferEncoding());
		if (decoder == null)
			return GetValue();
		byte[] array;
		switch (GetTransferEncoding())
		{
			case RetryPolicy3.QuotedPrintable:
			case RetryPolicy3.Base64:
			case RetryPolicy3.UUEncode:
			case RetryPolicy3.BinHex:
				array = Encoding.ASCII.GetBytes(GetValue());
				break;
			default:
				array = GetCharset().GetBytes(GetValue());
				break;
		}
		MemoryStream stream2 = new MemoryStream(array);
		MemoryStream memoryStream3 = new MemoryStream();
		decoder.Decode(stream2, memoryStream3);
		return GetCharset().GetString(memoryStream3.ToArray());
	}

	/// <summary>
	/// Stores text in value after passing it through TextDecoding's stream decoder for the current
	/// transfer encoding. If there is no decoder, or the text is null or empty, the text is stored
	/// as it is.
	/// </summary>
	private void EncodeValue(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			value = text;
			return;
		}
		// DetectCharset must run before GetBytes below, because it may switch the charset to UTF-8
		// for non-ASCII text. Without it, an ASCII charset would lose those characters.
		this.DetectCharset(text);
		EncoderBase encoder = TextDecoding.CreateStreamDecoder(null, this.GetTransferEncoding());
		if (encoder == null)
		{
			value = text;
			return;
		}
		byte[] bytes = GetCharset().GetBytes(text);
		MemoryStream stream2 = new MemoryStream(bytes);
		MemoryStream memoryStream = new MemoryStream();
		encoder.Decode(stream2, memoryStream);
		switch (this.GetTransferEncoding())
		{
			case RetryPolicy3.QuotedPrintable:
				value = Encoding.ASCII.GetString(memoryStream.ToArray());
				// CRLF pairs not preceded by '=' become =0D=0A. Literal line breaks therefore stay
				// inside the single property line, while soft breaks ending in '=' are kept.
				value = Regex.Replace(GetValue(), "(?<!=)\r\n", "=0D=0A");
				return;
			case RetryPolicy3.Base64:
			case RetryPolicy3.UUEncode:
			case RetryPolicy3.BinHex:
				value = Encoding.ASCII.GetString(memoryStream.ToArray());
				return;
			default:
				value = GetCharset().GetString(memoryStream.ToArray());
				return;
		}
	}
	/// <summary>
	/// An explicit non-ASCII charset is never replaced. With no charset, or with ASCII, any
	/// character above 0x7F selects UTF-8; otherwise ASCII is chosen. A null text leaves the
	/// charset as it was.
	/// </summary>
	private void DetectCharset(string text)
	{
		if (charset != null && !(charset is ASCIIEncoding))
			return;
		if (text == null)
			return;
		for (int num = 0; num < text.Length; num++)
		{
			char c = text[num];
			if (c > '\u007f')
			{
				charset = Encoding.UTF8;
				return;
			}
		}
		charset = Encoding.ASCII;
	}
}
