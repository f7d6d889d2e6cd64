/*
 * Writes page-setup and footnote/endnote settings of a section as XML through the shared
 * xmlWriter, with every element and attribute name produced by BookmarkStart.b. WriteLineNumbering
 * emits one element whose attributes carry only the non-zero or non-default line-numbering values,
 * and WriteSectionBreak wraps the text from ConvertSectionBreakType in a single attribute.
 * WriteSectionFootnotes picks the footnote and endnote options of the section, or of the document
 * when the section is null, and hands each non-default set to WriteFootEndnoteOptions. That method
 * opens one element and fills it by calling WritePosition, WriteNumberFormat and WriteRestartRule
 * in that order, each writing its children through WriteValueElement2.
 */
using WelriTec;
using WelriTec.Documents;
using System;

internal partial class sprọ : IDisposable
{
	/// <summary>
	/// Writes nothing unless at least one line-numbering setting differs from its default; once the
	/// element is opened, each attribute is added only when its own value is non-zero or not None.
	/// </summary>
	private void WriteLineNumbering(PageSetup pageSetup)
	{
		int p = 0;
		// A start value alone does not count: it opens the element only together with a non-zero
		// step, so start 5 with step 0 and nothing else set writes nothing at all.
		bool hasSettings = pageSetup.HasLineNumbering
			|| pageSetup.LineNumberingRestartMode != LineNumberingRestartMode.None
			|| (pageSetup.LineNumberingStartValue != 0 && pageSetup.LineNumberingStep != 0)
			|| pageSetup.LineNumberingDistanceFromText != 0f;
		if (!hasSettings)
		{
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("", p), BookmarkStart.b("", p));
		if (pageSetup.LineNumberingStartValue != 0)
		{
			// The stored start value is written one lower, so a start value of 5 is emitted as 4.
			xmlWriter.WriteAttributeString(BookmarkStart.b("", p), BookmarkStart.b("", p), (pageSetup.LineNumberingStartValue - 1).ToString());
		}
		if (pageSetup.LineNumberingDistanceFromText != 0f)
		{
			// The distance is multiplied by 20 before ToRoundedString formats it, so a distance of
			// 18 is written as 360.
			xmlWriter.WriteAttributeString(BookmarkStart.b("", p), BookmarkStart.b("", p), ToRoundedString(pageSetup.LineNumberingDistanceFromText * 20f));
		}
		if (pageSetup.LineNumberingStep != 0)
		{
			xmlWriter.WriteAttributeString(BookmarkStart.b("", p), BookmarkStart.b("", p), pageSetup.LineNumberingStep.ToString());
		}
		// None, and any mode not listed here, adds no restart attribute, leaving the element
		// without one.
		switch (pageSetup.LineNumberingRestartMode)
		{
			case LineNumberingRestartMode.RestartPage:
				xmlWriter.WriteAttributeString(BookmarkStart.b("", p), BookmarkStart.b("", p), BookmarkStart.b("", p));
				break;
			case LineNumberingRestartMode.RestartSection:
				xmlWriter.WriteAttributeString(BookmarkStart.b("", p), BookmarkStart.b("", p), BookmarkStart.b("", p));
				break;
			case LineNumberingRestartMode.Continuous:
				xmlWriter.WriteAttributeString(BookmarkStart.b("", p), BookmarkStart.b("", p), BookmarkStart.b("", p));
				break;
		}
		// Closes the element opened above, so every attribute must be written before this point.
		xmlWriter.WriteEndElement();
	}

	private void WriteSectionBreak(SectionBreakType breakType)
	{
		int a = 11;
		xmlWriter.WriteStartElement(BookmarkStart.b("", a), BookmarkStart.b("", a), BookmarkStart.b("", a));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", a), BookmarkStart.b("", a), BookmarkStart.b("", a), ConvertSectionBreakType(breakType));
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// A break type that matches no case falls to the default branch instead of throwing.
	/// </summary>
	private string ConvertSectionBreakType(SectionBreakType breakType)
	{
		switch (breakType)
		{
			case SectionBreakType.NewColumn:
				return BookmarkStart.b("", 11);
			case SectionBreakType.NewPage:
				return BookmarkStart.b("", 11);
			case SectionBreakType.EvenPage:
				return BookmarkStart.b("", 11);
			case SectionBreakType.Oddpage:
				return BookmarkStart.b("", 11);
			default:
				return BookmarkStart.b("", 11);
		}
	}

	/// <summary>
	/// A null section means the document-wide options are written, otherwise the section's own; in
	/// both paths a set whose IsDefault is true is skipped.
	/// </summary>
	private void WriteSectionFootnotes(Section section, bool option)
	{
		FootEndnoteOptions footEndnoteOptions;
		FootEndnoteOptions footEndnoteOptions2;
		if (section == null)
		{
			footEndnoteOptions = document.FootnoteOptions;
			footEndnoteOptions2 = document.EndnoteOptions;
			if (!footEndnoteOptions.IsDefault)
			{
				WriteFootEndnoteOptions(footEndnoteOptions);
			}
			if (!footEndnoteOptions2.IsDefault)
			{
				WriteFootEndnoteOptions(footEndnoteOptions2);
			}
			// This early return leaves endnoteOptionsWritten and footnoteOptionsWritten untouched;
			// only the section path below clears them.
			return;
		}
		footEndnoteOptions = section.FootnoteOptions;
		footEndnoteOptions2 = section.EndnoteOptions;
		if (!footEndnoteOptions.IsDefault)
		{
			WriteFootEndnoteOptions(footEndnoteOptions);
		}
		// Cleared on every section pass, whether or not the footnote options above produced
		// output.
		endnoteOptionsWritten = false;
		if (!footEndnoteOptions2.IsDefault)
		{
			WriteFootEndnoteOptions(footEndnoteOptions2);
		}
		footnoteOptionsWritten = false;
	}

	/// <summary>
	/// Only the footnote and endnote option types produce output; any other OptionsType writes
	/// nothing, not even an empty element. A null options object also writes nothing.
	/// </summary>
	private void WriteFootEndnoteOptions(FootEndnoteOptions options)
	{
		int num = 9;
		if (options == null)
		{
			return;
		}
		switch (options.OptionsType)
		{
			case FootnoteType.Footnote:
				xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
				WritePosition(options);
				WriteNumberFormat(options);
				WriteRestartRule(options);
				xmlWriter.WriteEndElement();
				break;
			case FootnoteType.Endnote:
				xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
				WritePosition(options);
				WriteNumberFormat(options);
				WriteRestartRule(options);
				xmlWriter.WriteEndElement();
				break;
		}
	}

	private void WriteNumberFormat(FootEndnoteOptions options)
	{
		int num = 11;
		// Nothing is written unless HasValue(1) is true, so an unset number format leaves no child
		// element; a format outside the listed cases is skipped as well.
		if (options == null || !options.HasValue(1))
		{
			return;
		}
		switch (options.NumberFormat)
		{
			case FootEndnoteNumberFormat.Arabic:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.UpperCaseRoman:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.LowerCaseRoman:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.UpperCaseLetter:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.LowerCaseLetter:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.Chicago:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.DecimalFullWidth:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.DecimalEnclosedCircleChinese:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.IdeographEnclosedCircle:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.IdeographTraditional:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.IdeographZodiac:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.ChineseLegalSimplified:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.ChineseCountingThousand:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.Hebrew1:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.ArabicAlpha:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.Hebrew2:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootEndnoteNumberFormat.ArabicAbjad:
				WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
		}
	}

	private void WriteRestartRule(FootEndnoteOptions options)
	{
		int num = 18;
		if (options == null)
		{
			return;
		}
		// The restart rule and the start number are checked separately, so a start number is
		// written when HasValue(4) holds even if HasValue(3) is false.
		if (options.HasValue(3))
		{
			switch (options.RestartRule)
			{
				case FootnoteRestartRule.DoNotRestart:
					WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
					break;
				case FootnoteRestartRule.RestartSection:
					WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
					break;
				case FootnoteRestartRule.RestartPage:
					// A page restart is emitted only for footnotes; for endnotes this case writes
					// nothing.
					if (options.OptionsType == FootnoteType.Footnote)
					{
						WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
					}
					break;
			}
		}
		if (options.HasValue(4))
		{
			// StartNumber is written as its plain integer text, with no offset applied.
			WriteValueElement2(BookmarkStart.b("", num), options.StartNumber.ToString());
		}
	}

	private void WritePosition(FootEndnoteOptions options)
	{
		int num = 10;
		if (options == null || !options.HasValue(2))
		{
			return;
		}
		// Each position is written only for the note type it fits: end of section and end of
		// document for endnotes, bottom of page and beneath text for footnotes. A mismatched pair,
		// or a position outside these cases, writes nothing.
		switch (options.Position)
		{
			case FootnotePosition.PrintAsEndOfSection:
				if (options.OptionsType == FootnoteType.Endnote)
				{
					WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				}
				break;
			case FootnotePosition.PrintAtBottomOfPage:
				if (options.OptionsType == FootnoteType.Footnote)
				{
					WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				}
				break;
			case FootnotePosition.PrintImmediatelyBeneathText:
				if (options.OptionsType == FootnoteType.Footnote)
				{
					WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				}
				break;
			case FootnotePosition.PrintAsEndOfDocument:
				if (options.OptionsType == FootnoteType.Endnote)
				{
					WriteValueElement2(BookmarkStart.b("", num), BookmarkStart.b("", num));
				}
				break;
		}
	}

	/// <summary>
	/// Writes one element carrying a single attribute that holds value, then closes it, so each
	/// call yields a complete child of whatever element the caller has open.
	/// </summary>
	private void WriteValueElement2(string elementName, string value)
	{
		xmlWriter.WriteStartElement(elementName, BookmarkStart.b("", 0));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0), value);
		xmlWriter.WriteEndElement();
	}
}
