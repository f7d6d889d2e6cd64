/*
 * Writes footnote and endnote settings as XML through the shared xmlWriter field, so each element
 * lands inside whatever element is open on that writer. The methods that take FootEndnoteOptions
 * check its HasValue flags and write one-attribute elements through WriteElement. The section
 * methods open a wrapper element and read the number format, restart rule and start number from
 * the section's document. They write these through WriteNamedValue and then close the wrapper.
 * RegisterHeaderFooter files each header or footer by type and key in the nested dictionary
 * returned by HeaderFootersByType.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteFootEndnoteNumbering(FootEndnoteOptions options)
	{
		// Null options or an unset flag 1 writes nothing, so an unset format leaves no element at
		// all rather than a default one.
		if (options == null || !options.HasValue(1))
		{
			return;
		}
		FootEndnoteNumberFormat fENNumberFormat = options.NumberFormat;
		// Seventeen formats have their own case here. A format outside this list falls through the
		// switch and writes nothing.
		switch (fENNumberFormat)
		{
			case FootEndnoteNumberFormat.Arabic:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.LowerCaseRoman:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.Chicago:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.DecimalFullWidth:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.IdeographTraditional:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.IdeographZodiac:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.DecimalEnclosedCircleChinese:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.IdeographEnclosedCircle:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.Hebrew1:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.ArabicAbjad:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.Hebrew2:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.ArabicAlpha:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.ChineseLegalSimplified:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.ChineseCountingThousand:
				WriteElement(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
		}
	}

	private void WriteFootnoteRestart(FootEndnoteOptions options)
	{
		// After the null check, the restart rule (flag 3) and the start number (flag 4) are
		// checked independently, so either one can be written without the other.
		if (options == null)
		{
			return;
		}
		if (options.HasValue(3))
		{
			FootnoteRestartRule footnoteRestartRule = options.RestartRule;
			switch (footnoteRestartRule)
			{
				case FootnoteRestartRule.DoNotRestart:
					WriteElement(ClipboardData.b("", 6), ClipboardData.b("", 6));
					break;
				case FootnoteRestartRule.RestartSection:
					WriteElement(ClipboardData.b("", 6), ClipboardData.b("", 6));
					break;
				case FootnoteRestartRule.RestartPage:
					// A page restart is written only for footnote options; for endnote options
					// this case writes nothing.
					if (options.OptionsType == FootnoteType.Footnote)
					{
						WriteElement(ClipboardData.b("", 6), ClipboardData.b("", 6));
					}
					break;
			}
		}
		if (options.HasValue(4))
		{
			int startNumber = options.StartNumber;
			// The start number goes out as its decimal text, so a StartNumber of 5 is written as
			// "5".
			WriteElement(ClipboardData.b("", 6), startNumber.ToString());
		}
	}

	private void WriteFootnotePosition(FootEndnoteOptions options)
	{
		// Position is gated by flag 2. Null options or an unset flag write nothing.
		if (options == null || !options.HasValue(2))
		{
			return;
		}
		FootnotePosition position = options.Position;
		// Each position is matched to the kind of note. End of section and end of document are
		// written only for endnote options. Bottom of page and beneath text are written only for
		// footnote options. Any mismatched pair writes nothing.
		switch (position)
		{
			case FootnotePosition.PrintAsEndOfSection:
				if (options.OptionsType == FootnoteType.Endnote)
				{
					WriteElement(ClipboardData.b("", 13), ClipboardData.b("", 13));
				}
				break;
			case FootnotePosition.PrintAtBottomOfPage:
				if (options.OptionsType == FootnoteType.Footnote)
				{
					WriteElement(ClipboardData.b("", 13), ClipboardData.b("", 13));
				}
				break;
			case FootnotePosition.PrintImmediatelyBeneathText:
				if (options.OptionsType == FootnoteType.Footnote)
				{
					WriteElement(ClipboardData.b("", 13), ClipboardData.b("", 13));
				}
				break;
			case FootnotePosition.PrintAsEndOfDocument:
				if (options.OptionsType == FootnoteType.Endnote)
				{
					WriteElement(ClipboardData.b("", 13), ClipboardData.b("", 13));
				}
				break;
		}
	}

	/// <summary>
	/// Writes an empty element whose single attribute carries value, with the namespace and
	/// attribute names taken from ClipboardData.b. Start and end are paired here, so callers never
	/// leave the element open.
	/// </summary>
	private void WriteElement(string name, string value)
	{
		xmlWriter.WriteStartElement(name, ClipboardData.b("", 3));
		xmlWriter.WriteAttributeString(ClipboardData.b("", 3), ClipboardData.b("", 3), ClipboardData.b("", 3), value);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Writes the number format, then a restart entry only when endnotes restart per section, then
	/// the start number in every case, and finally closes the wrapper. All of these values come
	/// from the document's endnote options.
	/// </summary>
	private void WriteEndnoteSection(Section section)
	{
		xmlWriter.WriteStartElement(ClipboardData.b("", 4), ClipboardData.b("", 4));
		WriteSectionNumbering(section, false);
		// section.Document and its EndnoteOptions are dereferenced with no null check.
		if (section.Document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
		{
			WriteNamedValue(ClipboardData.b("", 4), ClipboardData.b("", 4));
		}
		int startNumber = section.Document.EndnoteOptions.StartNumber;
		WriteNamedValue(ClipboardData.b("", 4), startNumber.ToString());
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Follows the endnote path, but also calls WriteFootnoteOptions between the numbering and the
	/// restart entry.
	/// </summary>
	private void WriteFootnoteSection(Section section)
	{
		xmlWriter.WriteStartElement(ClipboardData.b("", 18), ClipboardData.b("", 18));
		WriteSectionNumbering(section, true);
		WriteFootnoteOptions();
		// A page or section restart each writes a restart entry. DoNotRestart and any other rule
		// write none.
		if (section.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
		{
			WriteNamedValue(ClipboardData.b("", 18), ClipboardData.b("", 18));
		}
		else if (section.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
		{
			WriteNamedValue(ClipboardData.b("", 18), ClipboardData.b("", 18));
		}
		int startNumber = section.Document.FootnoteOptions.StartNumber;
		WriteNamedValue(ClipboardData.b("", 18), startNumber.ToString());
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Has the same one-attribute shape as WriteElement, but its namespace and attribute names come
	/// from ClipboardData.b with 7 instead of 3.
	/// </summary>
	private void WriteNamedValue(string name, string value)
	{
		xmlWriter.WriteStartElement(name, ClipboardData.b("", 7));
		xmlWriter.WriteAttributeString(ClipboardData.b("", 7), ClipboardData.b("", 7), ClipboardData.b("", 7), value);
		xmlWriter.WriteEndElement();
	}

	private void WriteSectionNumbering(Section section, bool isFootnote)
	{
		FootEndnoteNumberFormat numberFormat;
		// isFootnote selects the footnote options of the section's document; otherwise its endnote
		// options are used.
		if (isFootnote)
		{
			numberFormat = section.Document.FootnoteOptions.NumberFormat;
		}
		else
		{
			numberFormat = section.Document.EndnoteOptions.NumberFormat;
		}
		// Only five formats are written here: Arabic, plus upper and lower case Roman and letter.
		// Every other format, for example Chicago, produces no element on this path.
		switch (numberFormat)
		{
			case FootEndnoteNumberFormat.Arabic:
				WriteNamedValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				WriteNamedValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.LowerCaseRoman:
				WriteNamedValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				WriteNamedValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				WriteNamedValue(ClipboardData.b("", 12), ClipboardData.b("", 12));
				break;
		}
	}

	private void RegisterHeaderFooter(HeaderFooter headerFooter, HeaderFooterType type, string key)
	{
		// The inner dictionary for a type is created the first time that type is registered.
		if (!HeaderFootersByType().ContainsKey(type))
		{
			Dictionary<string, HeaderFooter> entries = new Dictionary<string, HeaderFooter>();
			HeaderFootersByType().Add(type, entries);
		}
		// Dictionary.Add throws ArgumentException if the same key is registered twice under one
		// type.
		HeaderFootersByType()[type].Add(key, headerFooter);
	}
}
