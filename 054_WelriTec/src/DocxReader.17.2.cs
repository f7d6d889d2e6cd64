/*
 * Reads a note numbering format from the current element's "val" attribute and turns its text into
 * a FootnoteNumberFormat through a shared name-to-index table and a switch. The result is stored
 * either on the last section's footnote or endnote settings, or on the document-wide
 * FootnoteOptions or EndnoteOptions, as chosen by isSection and isFootnote.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class DocxReader : IDisposable
{
	private void ReadNoteNumberFormat(XmlReader reader, bool isFootnote, bool isSection)
	{
		string attribute = reader.GetAttribute("val", attributeNames["val"]);
		// When the attribute is missing or empty, nothing changes.
		if (string.IsNullOrEmpty(attribute))
		{
			return;
		}

		SectionFormat sectionFormat = null;
		if (isSection)
		{
			// Inside a header or footer, the target comes from a call on the last section's
			// FormatRevision, cast to SectionFormat, rather than from SectPr itself.
			if (inHeaderFooter)
			{
				sectionFormat = document.LastSection.SectPr.FormatRevision.ᜀ() as SectionFormat;
			}
			else
			{
				sectionFormat = document.LastSection.SectPr;
			}
		}

		// The lookup table is built on the first call and then reused through the static field on
		// AttributeLookup.
		if (AttributeLookup.ឤ == null)
		{
			AttributeLookup.ឤ = new Dictionary<string, int>(17) { { "decimal", 0 }, { "upperRoman", 1 }, { "lowerRoman", 2 }, { "upperLetter", 3 }, { "lowerLetter", 4 }, { "ordinalText", 5 }, { "cardinalText", 6 }, { "numberInDash", 7 }, { "decimalZero", 8 }, { "ordinal", 9 }, { "hex", 10 }, { "chicago", 11 }, { "bullet", 12 }, { "founding", 13 }, { "none", 14 }, { "vietArabic", 15 }, { "koreanCounting", 16 } };
		}

		int index;
		// An unlisted name returns with no change; for example, "decimal" gives index 0, which the
		// switch maps to Arabic.
		if (!AttributeLookup.ឤ.TryGetValue(attribute, out index))
		{
			return;
		}

		FootnoteNumberFormat format;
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

		// sectionFormat is only assigned when isSection is true, so only this branch uses it.
		if (isSection)
		{
			if (isFootnote)
			{
				sectionFormat.lsa().ᜀ(format);
			}
			else
			{
				sectionFormat.ᜯ().ᜀ(format);
			}
		}
		else if (isFootnote)
		{
			document.FootnoteOptions.ᜀ(format);
		}
		else
		{
			document.EndnoteOptions.ᜀ(format);
		}
	}
}
