/*
 * Builds a caption for a new CaptionedItem from a field's switch tokens, then hands the item to
 * the context's writer. ApplyLocaleFormat reads the item's language through ReadLanguage, then an
 * optional language and region that choose a CultureInfo. It cuts pieces from that culture's
 * sortable date pattern and loops over switch tokens until the end token, appending one bracketed
 * part for each recognised switch. The helpers draw values from the same reader, so the order of
 * the calls decides which value each one gets.
 */
using System.Collections.Generic;
using System.Globalization;
using WelriTec.Formatting;

internal class LocaleFormatter
{
	private LocaleFormatter()
	{
	}

	internal static void ApplyLocaleFormat(DocumentContext8 context, bool option)
	{
		StreamDocumentReader reader = context.wxa();
		string endToken = reader.jhl();
		CaptionedItem item = new CaptionedItem();
		ReadLanguage(context, item);
		bool hasDateSwitch = false;
		reader.jhv();
		bool useLocalePattern = true;
		// Only this first jhm value decides whether culture pieces are used; when it equals the
		// literal, the \@, \b and \c switches fall back to literal text.
		if (reader.jhm("", "") == "")
		{
			useLocalePattern = false;
		}
		string language = reader.jhm("", "").ToLower();
		string region = reader.jhm("", "").ToUpper();
		if (!string.IsNullOrEmpty(language))
		{
			if (!string.IsNullOrEmpty(region))
			{
				item.CharFormat().LocaleIdASCII = (short)AlignmentFormatter.abjh(language + "" + region);
			}
		}
		// A language and region pair that forms no known culture name makes this constructor throw
		// CultureNotFoundException before any switch is read.
		CultureInfo cultureInfo = new CultureInfo(language + "" + region);
		DateTimeFormatInfo dateTimeFormat = cultureInfo.DateTimeFormat;
		// The sortable pattern is always yyyy'-'MM'-'dd'T'HH':'mm':'ss, so once the separators are
		// removed and the text is split on quotes, each piece is halved below, for example yyyy to
		// yy and MM to M.
		string[] parts = dateTimeFormat.SortableDateTimePattern.Replace("T", "").Replace("-", "").Replace(":", "").Split('\'');
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i] = parts[i].Substring(0, parts[i].Length / 2);
		}
		while (reader.jht(endToken))
		{
			string key = reader.jhl();
			if (key == null)
			{
				reader.jht();
				continue;
			}
			// Built on first use and kept in a shared static field for later calls; a key missing
			// from it is stepped past with jht.
			if (LookupTables.aidb == null)
			{
				LookupTables.aidb = new Dictionary<string, int>(11)
				{
					{
						"\\#",
						0
					},
					{
						"\\*",
						1
					},
					{
						"\\@",
						2
					},
					{
						"\\b",
						3
					},
					{
						"\\c",
						4
					},
					{
						"\\h",
						5
					},
					{
						"\\l",
						6
					},
					{
						"\\p",
						7
					},
					{
						"\\s",
						8
					},
					{
						"\\u",
						9
					},
					{
						"\\Y",
						10
					}
				};
			}
			int index;
			if (!LookupTables.aidb.TryGetValue(key, out index))
			{
				reader.jht();
				continue;
			}
			switch (index)
			{
			case 0:
				CharacterFormat format = CharacterFormatBuilder.BuildCharacterFormat(context, item);
				if (format.Count > 0)
				{
					if (item.CharFormat() != null)
					{
						item.CharFormat().dcn(format);
					}
					item.ResolveCharacterFormat(format);
				}
				break;
			case 1:
				item.Caption = string.Format("[{0}][MERGEFORMAT]", item.Caption, reader.jhx());
				break;
			case 2:
				AppendPart(item, useLocalePattern ? parts[2] : "");
				break;
			case 3:
				if (!useLocalePattern)
				{
					AppendPart(item, "");
				}
				else
				{
					// When the second switch check holds, parts[1] is placed in front of the
					// wrapped piece.
					AppendPart(item, CheckSecondSwitch(reader) ? parts[1] + WrapPart(reader, parts[1]) : WrapPart(reader, parts[1]));
				}
				break;
			case 4:
				AppendPart(item, useLocalePattern ? WrapPart(reader, parts[0]) : WrapPart(reader, ""));
				break;
			case 5:
				AppendPart(item, "");
				break;
			case 6:
				AppendPart(item, WrapPart(reader, GetDefaultDatePattern(item)));
				break;
			case 7:
				AppendPart(item, WrapPart(reader, parts[4]));
				break;
			case 8:
				AppendPart(item, item.CharFormat().LocaleIdASCII == 2052 ? "" : "");
				hasDateSwitch = true;
				break;
			case 9:
				AppendPart(item, WrapPart(reader, parts[5]));
				break;
			case 10:
				AppendPart(item, WrapPart(reader, parts[6]));
				break;
			default:
				reader.jht();
				break;
			}
		}
		if (hasDateSwitch)
		{
			item.Caption = item.Caption.Replace("", "");
		}
		context.wxb().dgz(item, context.wxh(), option);
	}

	/// <summary>
	/// Wraps the current caption in brackets before appending, so captions nest: caption A with
	/// parts yy and then M becomes [A]yy and then [[A]yy]M.
	/// </summary>
	private static void AppendPart(CaptionedItem item, string part)
	{
		item.Caption = string.Format("[{0}]{1}", item.Caption, part);
	}

	/// <summary>
	/// Locale ids 1041 and 2052 each get their own pattern; every other id, including zero, gets
	/// M/d/yy.
	/// </summary>
	private static string GetDefaultDatePattern(CaptionedItem item)
	{
		short localeIdASCII = item.CharFormat().LocaleIdASCII;
		if (localeIdASCII == 1041)
		{
			return "d-m-yy";
		}
		if (localeIdASCII != 2052)
		{
			return "M/d/yy";
		}
		return "dd/MM/yy";
	}

	private static void ReadLanguage(DocumentContext8 context, CaptionedItem item)
	{
		StreamDocumentReader reader = context.wxa();
		reader.jhv();
		string language = "";
		string region = "";
		while (reader.jhw())
		{
			if (DocumentContext8.wwv(reader, item))
			{
				continue;
			}
			string token = reader.jhl();
			if (token == null)
			{
				continue;
			}
			if (token == ".")
			{
				language = reader.jhn();
			}
			else if (token == ".")
			{
				region = reader.jhn();
			}
		}
		// A character format is created only when a language or region was read; attribute 380
		// then gets a style index built from both values.
		if (Utilities.IsNonEmptyString(language) || Utilities.IsNonEmptyString(region))
		{
			if (item.CharFormat() == null)
			{
				item.ResolveCharacterFormat(new CharacterFormat());
			}
			item.CharFormat().SetAttr(380, (short)DocEnumConverter2.GetStyleIndex(string.Format("", language, region)));
		}
	}

	private static bool CheckFirstSwitch(StreamDocumentReader reader)
	{
		return reader.jhm("", "").ToLower() == "";
	}

	private static bool CheckSecondSwitch(StreamDocumentReader reader)
	{
		return reader.jhm("", "").ToLower() == "";
	}

	/// <summary>
	/// When the first switch check holds, the piece is doubled, for example yy becomes [yy][yy];
	/// otherwise it comes back unchanged.
	/// </summary>
	private static string WrapPart(StreamDocumentReader reader, string part)
	{
		if (!CheckFirstSwitch(reader))
		{
			return part;
		}
		return string.Format("[{0}][{1}]", part, part);
	}
}
