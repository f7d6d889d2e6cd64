/*
 * Turns a header name and value into a typed object: a content type, a disposition, one address,
 * an address collection, subject text, a priority or sensitivity enum, or a date. Any other header
 * comes back as a string. ParseHeader works on a decoded string, while ParseRawHeader first
 * decodes a MimePart's bytes and then maps the same fourteen names. ToAddressText turns address
 * results back into header text.
 */
using RenvoNex;
using System.Text;

internal static class HeaderParser
{
	/// <summary>
	/// A missing name throws, a null or empty value returns null, and an unknown name returns the
	/// value unchanged.
	/// </summary>
	internal static object ParseHeader(string headerName, string headerValue)
	{
		MailAddressCollection mailAddressCollection;
		if (string.IsNullOrEmpty(headerName))
		{
			throw new System.ArgumentException("headerName is null or empty");
		}
		if (string.IsNullOrEmpty(headerValue))
		{
			return null;
		}

		// The name is lowercased before lookup, so every key in the map is lowercase.
		string text = headerName.ToLower();
		// The map is built on the first call and kept in a shared static field, so later calls
		// reuse it.
		if (NameIdMaps.NameIdMap39 == null)
		{
			NameIdMaps.NameIdMap39 = new System.Collections.Generic.Dictionary<string, int>(14)
			{
				{ "content-type", 0 },
				{ "content-disposition", 1 },
				{ "from", 2 },
				{ "sender", 3 },
				{ "to", 4 },
				{ "cc", 5 },
				{ "bcc", 6 },
				{ "reply-to", 7 },
				{ "subject", 8 },
				{ "priority", 9 },
				{ "x-priority", 10 },
				{ "importance", 11 },
				{ "sensitivity", 12 },
				{ "date", 13 }
			};
		}
		if (!NameIdMaps.NameIdMap39.TryGetValue(text, out var value))
		{
			return headerValue;
		}

		switch (value)
		{
			case 0: return new ContentType(headerValue);
			case 1: return new ContentDisposition(headerValue);
			// From and Sender hold one address, which is parsed from the start of the value.
			case 2:
			case 3:
				{
					int index = 0;
					return AddressParser.Parse(headerValue, ref index, false);
				}
			case 4:
			case 5:
			case 6:
			case 7:
				mailAddressCollection = new MailAddressCollection();
				mailAddressCollection.AddAddresses(headerValue, false);
				return mailAddressCollection;
			case 8: return new EncodedText(headerValue);
			// Matching ignores case and anything else falls back to Normal. For example, "URGENT"
			// gives High, but "high" gives Normal because only Importance knows that word.
			case 9:
				{
					switch (headerValue.ToLower())
					{
						case "urgent": return PriorityLevel3.High;
						case "non-urgent": return PriorityLevel3.Low;
					}
					return PriorityLevel3.Normal;
				}
			// Only the exact strings 1 and 5 map to High and Low, so "2" or "1 (Highest)" gives
			// Normal.
			case 10:
				{
					switch (headerValue.ToLower())
					{
						case "1": return PriorityLevel3.High;
						case "5": return PriorityLevel3.Low;
					}
					return PriorityLevel3.Normal;
				}
			case 11:
				{
					switch (headerValue.ToLower())
					{
						case "high": return PriorityLevel3.High;
						case "low": return PriorityLevel3.Low;
					}
					return PriorityLevel3.Normal;
				}
			// Unlisted values give ExpandMode.None rather than Normal, so an unknown sensitivity
			// stays distinct from an explicit "normal".
			case 12:
				{
					switch (headerValue.ToLower())
					{
						case "company-confidential": return ExpandMode.CompanyConfidential;
						case "private": return ExpandMode.Private;
						case "normal": return ExpandMode.Normal;
						case "personal": return ExpandMode.Personal;
					}
					return ExpandMode.None;
				}
			case 13: return new DateHeader(headerValue);
		}

		return headerValue;
	}

	/// <summary>
	/// Unlike ParseHeader, an empty or missing value returns string.Empty rather than null.
	/// </summary>
	internal static object ParseRawHeader(MimePart header, Encoding encoding)
	{
		if (header == null)
		{
			throw new System.ArgumentNullException("header");
		}
		if (string.IsNullOrEmpty(header.Name()))
		{
			throw new System.ArgumentException("headerName is null or empty");
		}
		if (header.Data() == null || header.Data().Length < 1)
		{
			return string.Empty;
		}
		string text;
		// Bytes that are all ASCII, or any bytes when no encoding is given, are read with
		// MimeReader's encoding; otherwise the caller's encoding is used.
		if (MailPart.IsAsciiOnly(header.Data()) || encoding == null)
		{
			text = MimeReader.GetEncoding().GetString(header.Data());
		}
		else
		{
			text = encoding.GetString(header.Data());
		}
		// The leading literal prefix is rewritten to name encoding.HeaderName only when
		// Bootstrap.IsReady is false, an encoding is given and the text starts with that prefix.
		if (!Bootstrap.IsReady && text.StartsWith("=?5601?B?") && encoding != null)
		{
			text = text.Replace("=?5601?B?", string.Format("=?{0}?B?", encoding.HeaderName));
			byte[] bytes;
			if (MailPart.IsAsciiOnly(header.Data()))
			{
				bytes = MimeReader.GetEncoding().GetBytes(text);
			}
			else
			{
				bytes = encoding.GetBytes(text);
			}
			// The rewritten text is stored back into the part, so later reads of header.Data(),
			// including the subject case below, see the new prefix.
			header.Data(bytes);
		}
		// Dropping CR and LF joins folded lines, so "a\r\n b" becomes "a b". Text made only of
		// line breaks then returns empty.
		text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}

		if (NameIdMaps.NameIdMap40 == null)
		{
			NameIdMaps.NameIdMap40 = new System.Collections.Generic.Dictionary<string, int>(14)
			{
				{ "content-type", 0 },
				{ "content-disposition", 1 },
				{ "from", 2 },
				{ "sender", 3 },
				{ "to", 4 },
				{ "cc", 5 },
				{ "bcc", 6 },
				{ "reply-to", 7 },
				{ "subject", 8 },
				{ "priority", 9 },
				{ "x-priority", 10 },
				{ "importance", 11 },
				{ "sensitivity", 12 },
				{ "date", 13 }
			};
		}
		if (!NameIdMaps.NameIdMap40.TryGetValue(header.Name().ToLower(), out var value))
		{
			return text;
		}

		switch (value)
		{
			case 0: return new ContentType(text);
			case 1: return new ContentDisposition(text);
			case 2:
			case 3:
				{
					int index = 0;
					return AddressParser.Parse(text, ref index, false);
				}
			case 4:
			case 5:
			case 6:
			case 7:
				{
					MailAddressCollection mailAddressCollection = new MailAddressCollection();
					mailAddressCollection.AddAddresses(text, false);
					return mailAddressCollection;
				}
			case 8:
				{
					// The subject is built from the raw bytes and the encoding rather than from
					// text, so its line breaks must be stripped separately.
					EncodedText subject = new EncodedText(header.Data(), encoding);
					char[] lineBreaks = new char[2] { '\r', '\n' };
					if (subject.Text.IndexOfAny(lineBreaks) >= 0)
					{
						subject.SetText(subject.Text.Replace("\r", string.Empty).Replace("\n", string.Empty));
					}
					return subject;
				}
			case 9:
				{
					switch (text.ToLower())
					{
						case "urgent": return PriorityLevel3.High;
						case "non-urgent": return PriorityLevel3.Low;
					}
					return PriorityLevel3.Normal;
				}
			case 10:
				{
					switch (text.ToLower())
					{
						case "1": return PriorityLevel3.High;
						case "5": return PriorityLevel3.Low;
					}
					return PriorityLevel3.Normal;
				}
			case 11:
				{
					string text7 = text.ToLower();
					switch (text7)
					{
						case "high": return PriorityLevel3.High;
						case "low": return PriorityLevel3.Low;
					}
					return PriorityLevel3.Normal;
				}
			case 12:
				{
					string text8 = text.ToLower();
					switch (text8)
					{
						case "company-confidential": return ExpandMode.CompanyConfidential;
						case "private": return ExpandMode.Private;
						case "normal": return ExpandMode.Normal;
						case "personal": return ExpandMode.Personal;
					}
					return ExpandMode.None;
				}
			case 13: return new DateHeader(text);
		}
		return text;
	}

	/// <summary>
	/// Each address type uses its own header form, null stays null, and anything else, including a
	/// plain string, goes through ToString.
	/// </summary>
	internal static string ToAddressText(object value)
	{
		if (value is MailAddress)
		{
			return ((MailAddress)value).ToEncodedHeader();
		}
		if (value is MailAddressCollection)
		{
			return ((MailAddressCollection)value).ToDisplayString();
		}
		if (value == null)
		{
			return null;
		}
		return value.ToString();
	}
}
