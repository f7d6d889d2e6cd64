/*
 * Reads one attribute from the current XML element and, when it is present and non-empty, parses
 * it as an integer and hands it to footnote or endnote options. The two flags pick whether those
 * options belong to the last section's properties or to the whole document.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class CharacterFormatReader : IDisposable
{
	void ReadNoteOptions(XmlReader reader, bool isFootnote, bool isSection)
	{
		string value;
		value = reader.GetAttribute(BookmarkStart.b("",8), this.namespaceUris[BookmarkStart.b("",8)]);
		SectionProperties sectionProperties;
		// An absent or empty attribute leaves every option unchanged.
		if (!string.IsNullOrEmpty(value))
		{
			if (isSection == false)
			{
				sectionProperties = null;
			}
			else
			{
				// When hasRevisionSection is set, the value goes to the revision copy of the last
				// section's properties rather than the live ones.
				sectionProperties = (hasRevisionSection ? (this.document.LastSection.SectPr.FormatRevision.abwg() as SectionProperties) : this.document.LastSection.SectPr);
			}

			// int.Parse throws FormatException on non-numeric text such as "abc", so no option is
			// set.
			if (isFootnote == true && isSection == true)
			{
				sectionProperties.agxu().azs(int.Parse(value));
				return;
			}
			else if (isFootnote == false && isSection == true)
			{
				sectionProperties.agxt().azs(int.Parse(value));
				return;
			}
			else if (isFootnote == true)
			{
				// In the document-level cases sectionProperties stays null and is never used.
				this.document.FootnoteOptions.azs(int.Parse(value));
				return;
			}
			else
			{
				this.document.EndnoteOptions.azs(int.Parse(value));
				return;
			}
		}
	}
}
