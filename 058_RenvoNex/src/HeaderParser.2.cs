/*
 * Turns raw mail header values into typed objects chosen by lowercased header name: content types,
 * address lists, priorities, sensitivity, dates, and subjects wrapped as EncodedText. Both lookup
 * entry points build a name-to-index table on first use, kept in separate AddressTypeLookup
 * fields, then route the value through ConvertValue; any name outside the table comes back as
 * plain text. GetEncodedHeaderValue first decodes the header's bytes, removes line breaks and may
 * rewrite a charset label in both the text and header.Data. FormatAddress goes the other way,
 * turning address objects into encoded strings.
 */
#region Namespace Imports

using System;
using System.Collections.Generic;
using System.Text;
using RenvoNex;
using RenvoNex.Implementation.Messages;

#endregion Namespace Imports

static class HeaderParser
{
	/// <summary>
	/// Used only to detect CR or LF left in a decoded subject.
	/// </summary>
	private static readonly char[] LineBreaks = new char[] { '\r', '\n' };

	internal static object GetHeaderValue(string headerName, string value)
	{
		if (string.IsNullOrEmpty(headerName))
			throw new ArgumentException("headerName is null or empty");
		// An empty value yields null here, while the encoded path yields string.Empty for empty
		// data.
		if (string.IsNullOrEmpty(value))
			return null;

		// Lowercasing makes the lookup case-insensitive, so "Subject" maps to "subject" and index
		// 8.
		string name = headerName.ToLower();
		if (AddressTypeLookup.HeaderIndexes == null)
			AddressTypeLookup.HeaderIndexes = CreateHeaderIndexes();

		int index;
		if (!AddressTypeLookup.HeaderIndexes.TryGetValue(name, out index))
			return value;

		// Subjects skip ConvertValue and are wrapped directly, so ConvertValue has no case for
		// index 8.
		if (index == 8)
			return new EncodedText(value);

		return ConvertValue(index, value);
	}

	internal static object GetEncodedHeaderValue(MailHeader header, Encoding encoding)
	{
		if (header == null)
			throw new ArgumentNullException("header");
		if (string.IsNullOrEmpty(header.Name))
			throw new ArgumentException("headerName is null or empty");
		if (header.Data == null || header.Data.Length < 1)
			return string.Empty;

		string text;
		// ASCII-only bytes, or no encoding given, are decoded with MimeReader's default encoding.
		if (MailPart.IsAsciiOnly(header.Data) || encoding == null)
			text = MimeReader.GetEncoding().GetString(header.Data);
		else
			text = encoding.GetString(header.Data);

		// Before startup has run and with an encoding supplied, the "=?5601?B?" label is replaced
		// by the encoding's HeaderName, e.g. "=?utf-8?B?" for a UTF-8 encoding. header.Data is
		// rewritten as well, so the EncodedText built from those bytes below sees the new label.
		if (!Startup.initialized && text.StartsWith("=?5601?B?") && encoding != null)
		{
			text = text.Replace("=?5601?B?", string.Format("=?{0}?B?", encoding.HeaderName));
			if (MailPart.IsAsciiOnly(header.Data))
				header.Data = MimeReader.GetEncoding().GetBytes(text);
			else
				header.Data = encoding.GetBytes(text);
		}

		// Joins folded header lines by removing every CR and LF; a value made only of line breaks
		// ends as empty.
		text = text.Replace("\r", string.Empty).Replace("\n", string.Empty);
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		string name = header.Name.ToLower();
		if (AddressTypeLookup.EncodedHeaderIndexes == null)
			AddressTypeLookup.EncodedHeaderIndexes = CreateHeaderIndexes();

		int index;
		if (!AddressTypeLookup.EncodedHeaderIndexes.TryGetValue(name, out index))
			return text;

		if (index == 8)
		{
			// Built from the raw bytes rather than the cleaned text, so line breaks can reappear
			// and are removed again below.
			EncodedText subject = new EncodedText(header.Data, encoding);
			if (subject.Text.IndexOfAny(LineBreaks) >= 0)
				subject.SetText(subject.Text.Replace("\r", string.Empty).Replace("\n", string.Empty));
			return subject;
		}

		return ConvertValue(index, text);
	}

	/// <summary>
	/// A collection is tested before a single address; any other non-null object falls back to
	/// ToString.
	/// </summary>
	internal static string FormatAddress(object value)
	{
		if (value == null)
			return null;

		MailAddressCollection addresses = value as MailAddressCollection;
		if (addresses != null)
			return addresses.ToEncodedString();

		MailAddress address = value as MailAddress;
		if (address != null)
			return address.ToEncodedString();

		return value.ToString();
	}

	private static Dictionary<string, int> CreateHeaderIndexes()
	{
		// The capacity matches the fourteen entries; each index here must have a matching case in
		// ConvertValue, so adding a header means changing both.
		Dictionary<string, int> indexes = new Dictionary<string, int>(14);
		indexes.Add("content-type", 0);
		indexes.Add("content-disposition", 1);
		indexes.Add("from", 2);
		indexes.Add("sender", 3);
		indexes.Add("to", 4);
		indexes.Add("cc", 5);
		indexes.Add("bcc", 6);
		indexes.Add("reply-to", 7);
		indexes.Add("subject", 8);
		indexes.Add("priority", 9);
		indexes.Add("x-priority", 10);
		indexes.Add("importance", 11);
		indexes.Add("sensitivity", 12);
		indexes.Add("date", 13);
		return indexes;
	}

	/// <summary>
	/// Maps a table index to its parser; an index with no case returns the text unchanged.
	/// </summary>
	private static object ConvertValue(int index, string value)
	{
		switch (index)
		{
			case 0:
				return new ContentType(value);
			case 1:
				return new CategoryItem(value);
			case 2:
			case 3:
				{
					int position = 0;
					return DateFormatter.Parse(value, ref position, false);
				}
			case 4:
			case 5:
			case 6:
			case 7:
				{
					MailAddressCollection addresses = new MailAddressCollection();
					addresses.Parse(value, false);
					return addresses;
				}
			case 9:
				return ParsePriority(value);
			case 10:
				return ParseXPriority(value);
			case 11:
				return ParseImportance(value);
			case 12:
				return ParseSensitivity(value);
			case 13:
				return new DateHeader(value);
			default:
				return value;
		}
	}

	/// <summary>
	/// Compared case-insensitively: only "urgent" and "non-urgent" change the result, anything else
	/// is Normal.
	/// </summary>
	private static MailPriority ParsePriority(string value)
	{
		switch (value.ToLower())
		{
			case "urgent":
				return MailPriority.High;
			case "non-urgent":
				return MailPriority.Low;
			default:
				return MailPriority.Normal;
		}
	}

	/// <summary>
	/// Only the exact text "1" or "5" counts, so "2" or "1 (Highest)" both give Normal.
	/// </summary>
	private static MailPriority ParseXPriority(string value)
	{
		switch (value.ToLower())
		{
			case "1":
				return MailPriority.High;
			case "5":
				return MailPriority.Low;
			default:
				return MailPriority.Normal;
		}
	}

	private static MailPriority ParseImportance(string value)
	{
		switch (value.ToLower())
		{
			case "high":
				return MailPriority.High;
			case "low":
				return MailPriority.Low;
			default:
				return MailPriority.Normal;
		}
	}

	/// <summary>
	/// An unrecognised value gives None, which is kept apart from "normal", which gives Normal.
	/// </summary>
	private static MailSensitivity ParseSensitivity(string value)
	{
		switch (value.ToLower())
		{
			case "company-confidential":
				return MailSensitivity.CompanyConfidential;
			case "private":
				return MailSensitivity.Private;
			case "normal":
				return MailSensitivity.Normal;
			case "personal":
				return MailSensitivity.Personal;
			default:
				return MailSensitivity.None;
		}
	}
}
