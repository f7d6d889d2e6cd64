/*
 * Reads the footnotePr attribute from the current element and, if it is non-empty, parses it as an
 * integer and hands it to footnote or endnote options owned by the document or the last section.
 */
using System;
using System.Xml;

internal partial class DocxReader : System.IDisposable {
	void ApplyNoteOptions(System.Xml.XmlReader reader, bool isFootnote, bool inSection) {
		string value = reader.GetAttribute("footnotePr", namespaceUris["footnotePr"]);
		if (string.IsNullOrEmpty(value)) {
			return;
		}

		SectionProperties sectPr;
		if (!inSection) {
			sectPr = null;
		} else if (inHeaderFooter) {
			// Inside a header or footer, the options go to an object derived from the last
			// section's format revision, not to the section properties themselves.
			sectPr = document.LastSection.SectPr.FormatRevision.abvj() as SectionProperties;
		} else {
			sectPr = document.LastSection.SectPr;
		}

		if (isFootnote) {
			if (inSection) {
				// int.Parse throws on a non-numeric value, so a malformed attribute stops the
				// read.
				sectPr.GetFootnoteOptions().azl(int.Parse(value));
				return;
			}
			document.FootnoteOptions.azl(int.Parse(value));
			return;
		}

		if (inSection) {
			sectPr.GetEndnoteOptions().azl(int.Parse(value));
			return;
		}
		document.EndnoteOptions.azl(int.Parse(value));
	}
}
