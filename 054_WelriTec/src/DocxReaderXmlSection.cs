/*
 * Reads a footnote or endnote number-format element and applies it to the document. The "val"
 * attribute is looked up in a cached string-to-index table, and the index picks a
 * FootnoteNumberFormat. The format is then stored in the current section's note options or in the
 * document-wide ones. An empty or unknown value changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class DocxReader : IDisposable
{
	private void ReadNoteProperties(XmlReader xmlReader, bool isFootnote, bool inSectionProperties)
	{
		XmlReader reader = xmlReader;
		// The attribute is read in the namespace stored under "val" in attributeNames; a missing
		// or empty value returns before any lookup.
		string attrValue = reader.GetAttribute("val", attributeNames["val"]);
		if (string.IsNullOrEmpty(attrValue))
			return;

		SectionFormat sectionFormat = null;
		// Inside a header or footer, the last section's revised format is targeted instead of its
		// direct section properties.
		if (inSectionProperties)
		{
			if (inHeaderFooter)
				sectionFormat = document.LastSection.SectPr.FormatRevision.GetRevisedFormat() as SectionFormat;
			else
				sectionFormat = document.LastSection.SectPr;
		}

		// The table is built on first use and kept in a static field, so later calls reuse it; its
		// indices 0 to 16 match the switch cases below.
		if (KeywordTables.TokenTable104 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(17);
			table.Add(BookmarkStart.b("", 4), 0);
			table.Add(BookmarkStart.b("", 4), 1);
			table.Add(BookmarkStart.b("", 4), 2);
			table.Add(BookmarkStart.b("", 4), 3);
			table.Add(BookmarkStart.b("", 4), 4);
			table.Add(BookmarkStart.b("", 4), 5);
			table.Add(BookmarkStart.b("", 4), 6);
			table.Add(BookmarkStart.b("", 4), 7);
			table.Add(BookmarkStart.b("", 4), 8);
			table.Add(BookmarkStart.b("", 4), 9);
			table.Add(BookmarkStart.b("", 4), 10);
			table.Add(BookmarkStart.b("", 4), 11);
			table.Add(BookmarkStart.b("", 4), 12);
			table.Add(BookmarkStart.b("", 4), 13);
			table.Add(BookmarkStart.b("", 4), 14);
			table.Add(BookmarkStart.b("", 4), 15);
			table.Add(BookmarkStart.b("", 4), 16);
			KeywordTables.TokenTable104 = table;
		}

		int index;
		// A value not in the table returns with no setting changed.
		if (!KeywordTables.TokenTable104.TryGetValue(attrValue, out index))
			return;

		FootnoteNumberFormat valType;
		switch (index)
		{
			case 0:
				valType = FootnoteNumberFormat.Arabic;
				break;
			case 1:
				valType = FootnoteNumberFormat.LowerCaseLetter;
				break;
			case 2:
				valType = FootnoteNumberFormat.UpperCaseLetter;
				break;
			case 3:
				valType = FootnoteNumberFormat.LowerCaseRoman;
				break;
			case 4:
				valType = FootnoteNumberFormat.UpperCaseRoman;
				break;
			case 5:
				valType = FootnoteNumberFormat.DecimalFullWidth;
				break;
			case 6:
				valType = FootnoteNumberFormat.Hebrew1;
				break;
			case 7:
				valType = FootnoteNumberFormat.Hebrew2;
				break;
			case 8:
				valType = FootnoteNumberFormat.ArabicAlpha;
				break;
			case 9:
				valType = FootnoteNumberFormat.ArabicAbjad;
				break;
			case 10:
				valType = FootnoteNumberFormat.Chicago;
				break;
			case 11:
				valType = FootnoteNumberFormat.ChineseCountingThousand;
				break;
			case 12:
				valType = FootnoteNumberFormat.ChineseLegalSimplified;
				break;
			case 13:
				valType = FootnoteNumberFormat.IdeographTraditional;
				break;
			case 14:
				valType = FootnoteNumberFormat.IdeographZodiac;
				break;
			case 15:
				valType = FootnoteNumberFormat.DecimalEnclosedCircleChinese;
				break;
			case 16:
				valType = FootnoteNumberFormat.IdeographEnclosedCircle;
				break;
			default:
				return;
		}

		// Two flags choose among four targets; for example, isFootnote false and
		// inSectionProperties true sets the last section's endnote options.
		if (isFootnote)
		{
			if (inSectionProperties)
				sectionFormat.GetFootnoteOptions().SetNumberFormat(valType);
			else
				document.FootnoteOptions.SetNumberFormat(valType);
		}
		else
		{
			if (inSectionProperties)
				sectionFormat.GetEndnoteOptions().SetNumberFormat(valType);
			else
				document.EndnoteOptions.SetNumberFormat(valType);
		}
	}
}
