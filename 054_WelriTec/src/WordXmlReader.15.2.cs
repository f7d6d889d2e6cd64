/*
 * Reads one numbering-format attribute from the current XML element and, if it is recognized,
 * applies the matching FootnoteNumberFormat to footnote or endnote options. The attribute text is
 * looked up in a static string-to-index table built on the first call, and a switch turns that
 * index into the enum value. The two flags pick the target: the last section's format (or, inside
 * a header or footer, an object from its FormatRevision) or the document-wide options.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using WelriTec;

internal partial class WordXmlReader : IDisposable
{
	/// <summary>
	/// Maps attribute text to indexes 0–16 for the switch below; it is built once and shared by
	/// every reader instance.
	/// </summary>
	private static Dictionary<string, int> numberFormatKeys;

	private void ReadFootnoteOptions(XmlReader reader, bool isFootnote, bool isSection)
	{
		int stringKey = 0;
		// The attribute's name and namespace both come from BookmarkStart.b with key 0; a missing
		// or empty attribute leaves all options as they are.
		string value = reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]);
		if (string.IsNullOrEmpty(value))
		{
			return;
		}

		SectionFormat sectionFormat;
		// sectionFormat stays null when isSection is false, and the final branches use it only
		// when isSection is true.
		if (!isSection)
		{
			sectionFormat = null;
		}
		else if (inHeaderFooter)
		{
			sectionFormat = document.LastSection.SectPr.FormatRevision.ᜀ() as SectionFormat;
		}
		else
		{
			sectionFormat = document.LastSection.SectPr;
		}

		if (numberFormatKeys == null)
		{
			Dictionary<string, int> keys = new Dictionary<string, int>(17);
			keys.Add(BookmarkStart.b("", stringKey), 0);
			keys.Add(BookmarkStart.b("", stringKey), 1);
			keys.Add(BookmarkStart.b("", stringKey), 2);
			keys.Add(BookmarkStart.b("", stringKey), 3);
			keys.Add(BookmarkStart.b("", stringKey), 4);
			keys.Add(BookmarkStart.b("", stringKey), 5);
			keys.Add(BookmarkStart.b("", stringKey), 6);
			keys.Add(BookmarkStart.b("", stringKey), 7);
			keys.Add(BookmarkStart.b("", stringKey), 8);
			keys.Add(BookmarkStart.b("", stringKey), 9);
			keys.Add(BookmarkStart.b("", stringKey), 10);
			keys.Add(BookmarkStart.b("", stringKey), 11);
			keys.Add(BookmarkStart.b("", stringKey), 12);
			keys.Add(BookmarkStart.b("", stringKey), 13);
			keys.Add(BookmarkStart.b("", stringKey), 14);
			keys.Add(BookmarkStart.b("", stringKey), 15);
			keys.Add(BookmarkStart.b("", stringKey), 16);
			numberFormatKeys = keys;
		}

		int index;
		// Text not in the table returns without changing anything.
		if (!numberFormatKeys.TryGetValue(value, out index))
		{
			return;
		}

		FootnoteNumberFormat format;
		// Each case number must match the value added for its key above; for example, a key added
		// with 3 gives LowerCaseRoman.
		switch (index)
		{
			case 0:
				format = FootnoteNumberFormat.Arabic;
				break;
			case 1:
				format = FootnoteNumberFormat.LowerCaseLetter;
				break;
			case 2:
				format = FootnoteNumberFormat.UpperCaseLetter;
				break;
			case 3:
				format = FootnoteNumberFormat.LowerCaseRoman;
				break;
			case 4:
				format = FootnoteNumberFormat.UpperCaseRoman;
				break;
			case 5:
				format = FootnoteNumberFormat.DecimalFullWidth;
				break;
			case 6:
				format = FootnoteNumberFormat.Hebrew1;
				break;
			case 7:
				format = FootnoteNumberFormat.Hebrew2;
				break;
			case 8:
				format = FootnoteNumberFormat.ArabicAlpha;
				break;
			case 9:
				format = FootnoteNumberFormat.ArabicAbjad;
				break;
			case 10:
				format = FootnoteNumberFormat.Chicago;
				break;
			case 11:
				format = FootnoteNumberFormat.ChineseCountingThousand;
				break;
			case 12:
				format = FootnoteNumberFormat.ChineseLegalSimplified;
				break;
			case 13:
				format = FootnoteNumberFormat.IdeographTraditional;
				break;
			case 14:
				format = FootnoteNumberFormat.IdeographZodiac;
				break;
			case 15:
				format = FootnoteNumberFormat.DecimalEnclosedCircleChinese;
				break;
			case 16:
				format = FootnoteNumberFormat.IdeographEnclosedCircle;
				break;
			default:
				return;
		}

		// isFootnote picks footnote over endnote options, and isSection picks the section level
		// over the document level.
		if (isFootnote)
		{
			if (isSection)
			{
				sectionFormat.lsf().ᜀ(format);
			}
			else
			{
				document.FootnoteOptions.ᜀ(format);
			}
		}
		else
		{
			if (isSection)
			{
				sectionFormat.ᜯ().ᜀ(format);
			}
			else
			{
				document.EndnoteOptions.ᜀ(format);
			}
		}
	}
}
