/*
 * Reads a number-format attribute from the current XML element and applies the matching footnote
 * or endnote numbering style, either to the last section or to the whole document. The attribute
 * value is looked up in a shared string-to-index table that is built on first use, and a switch
 * turns the index into a FootnoteNumberFormat. Missing or unknown values change nothing. While a
 * section revision is being read, the setting goes to the revised section format instead of the
 * current one.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// isFootnote chooses footnote or endnote options, and isSection chooses the last section's
	/// properties or the document-wide options. The reader must already be positioned on the
	/// element that carries the attribute.
	/// </summary>
	private void ReadNumberFormat(XmlReader reader, bool isFootnote, bool isSection)
	{
		string value = reader.GetAttribute(BookmarkStart.b("", 19), namespaceUris[BookmarkStart.b("", 19)]);
		// A missing or empty attribute leaves the existing numbering untouched.
		if (string.IsNullOrEmpty(value))
		{
			return;
		}

		SectionProperties sectionProperties;
		// Outside a section this stays null. It is only used below when isSection is true, so the
		// null is never dereferenced.
		if (!isSection)
		{
			sectionProperties = null;
		}
		else if (hasRevisionSection)
		{
			// With a section revision pending, the revised format object is the target, so the new
			// numbering is recorded in the revision.
			sectionProperties = document.LastSection.SectPr.FormatRevision.GetRevisedFormat() as SectionProperties;
		}
		else
		{
			sectionProperties = document.LastSection.SectPr;
		}

		// The table is stored in a static field, so later calls reuse it. Its capacity of 17
		// matches its 17 entries.
		if (LookupTables.NumberFormatIndices == null)
		{
			Dictionary<string, int> indices = new Dictionary<string, int>(17);
			indices.Add(BookmarkStart.b("", 19), 0);
			indices.Add(BookmarkStart.b("", 19), 1);
			indices.Add(BookmarkStart.b("", 19), 2);
			indices.Add(BookmarkStart.b("", 19), 3);
			indices.Add(BookmarkStart.b("", 19), 4);
			indices.Add(BookmarkStart.b("", 19), 5);
			indices.Add(BookmarkStart.b("", 19), 6);
			indices.Add(BookmarkStart.b("", 19), 7);
			indices.Add(BookmarkStart.b("", 19), 8);
			indices.Add(BookmarkStart.b("", 19), 9);
			indices.Add(BookmarkStart.b("", 19), 10);
			indices.Add(BookmarkStart.b("", 19), 11);
			indices.Add(BookmarkStart.b("", 19), 12);
			indices.Add(BookmarkStart.b("", 19), 13);
			indices.Add(BookmarkStart.b("", 19), 14);
			indices.Add(BookmarkStart.b("", 19), 15);
			indices.Add(BookmarkStart.b("", 19), 16);
			LookupTables.NumberFormatIndices = indices;
		}

		int index;
		// A value that is not in the table returns without any change.
		if (!LookupTables.NumberFormatIndices.TryGetValue(value, out index))
		{
			return;
		}

		FootnoteNumberFormat format;
		// Indices 0 to 16 map one-to-one onto formats; for example, index 3 gives LowerCaseRoman.
		// The default case returns for any index outside that range.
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

		// The two flags together pick one of four targets: section footnotes, document footnotes,
		// section endnotes or document endnotes.
		if (isFootnote)
		{
			if (isSection)
			{
				sectionProperties.GetFootnoteOptions().SetNumberFormat(format);
			}
			else
			{
				document.FootnoteOptions.SetNumberFormat(format);
			}
		}
		else
		{
			if (isSection)
			{
				sectionProperties.GetEndnoteOptions().SetNumberFormat(format);
			}
			else
			{
				document.EndnoteOptions.SetNumberFormat(format);
			}
		}
	}
}
