/*
 * Writes section settings as XML through the shared xmlWriter: line numbering, the section break
 * kind, and footnote and endnote options. Element and attribute names, and some values, come from
 * BookmarkStart.b, keyed by a number set at the top of each method. WriteFootEndnoteOptions
 * chooses document-wide or section-level options and passes each non-default set to
 * WriteNoteOptions. WriteNoteOptions opens one element and fills it by calling WriteNotePosition,
 * WriteNoteNumberFormat and WriteNoteNumbering, in that order, before closing it. Most methods
 * emit nothing when a value is unset or does not apply.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class sprố : IDisposable
{
	private void WriteLineNumbering(PageSetup A_0)
	{
		int num = 13;
		// A nonzero start value only counts here when the step is also nonzero. If the start value
		// is the only setting, the method returns without writing anything, even though the start
		// attribute below checks the start value alone.
		bool hasSettings = A_0.HasLineNumbering
			|| A_0.LineNumberingRestartMode != LineNumberingRestartMode.None
			|| (A_0.LineNumberingStartValue != 0 && A_0.LineNumberingStep != 0)
			|| A_0.LineNumberingDistanceFromText != 0f;
		if (!hasSettings)
		{
			// This return comes before any element is opened, so no WriteEndElement is owed.
			return;
		}
		xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
		if (A_0.LineNumberingStartValue != 0)
		{
			// The stored start value is written one lower: a start value of 5 is emitted as 4.
			int startValue = A_0.LineNumberingStartValue - 1;
			xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), startValue.ToString());
		}
		if (A_0.LineNumberingDistanceFromText != 0f)
		{
			// The distance is scaled by 20 before FormatWholeNumber formats it. For example, 18
			// becomes 360.
			xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), FormatWholeNumber(A_0.LineNumberingDistanceFromText * 20f));
		}
		if (A_0.LineNumberingStep != 0)
		{
			int step = A_0.LineNumberingStep;
			xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), step.ToString());
		}
		// LineNumberingRestartMode.None, and any mode not listed here, adds no restart attribute.
		// The element is still closed below.
		switch (A_0.LineNumberingRestartMode)
		{
		case LineNumberingRestartMode.RestartPage:
			xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case LineNumberingRestartMode.RestartSection:
			xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case LineNumberingRestartMode.Continuous:
			xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteSectionType(SectionBreakType A_0)
	{
		int num = 6;
		// These are the prefix, local name and namespace overloads, so this element and its
		// attribute are written with an explicit prefix and namespace.
		xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
		xmlWriter.WriteAttributeString(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num), GetSectionTypeName(A_0));
		xmlWriter.WriteEndElement();
	}

	private string GetSectionTypeName(SectionBreakType A_0)
	{
		int num = 2;
		switch (A_0)
		{
		case SectionBreakType.NewColumn:
			return BookmarkStart.b("", num);
		case SectionBreakType.NewPage:
			return BookmarkStart.b("", num);
		case SectionBreakType.EvenPage:
			return BookmarkStart.b("", num);
		case SectionBreakType.Oddpage:
			return BookmarkStart.b("", num);
		// Any break type without its own case, including ones added to the enum later, maps to
		// this fallback name.
		default:
			return BookmarkStart.b("", num);
		}
	}

	private void WriteFootEndnoteOptions(Section A_0, bool A_1)
	{
		FootEndnoteOptions footEndnoteOptions;
		FootEndnoteOptions footEndnoteOptions2;
		bool flag;
		// A null section means the document-wide options. The flag records which source was
		// chosen.
		if (A_0 == null)
		{
			footEndnoteOptions = document.FootnoteOptions;
			footEndnoteOptions2 = document.EndnoteOptions;
			flag = false;
		}
		else
		{
			footEndnoteOptions = A_0.FootnoteOptions;
			footEndnoteOptions2 = A_0.EndnoteOptions;
			flag = true;
		}
		// Document-level options are written here and the method returns without touching the
		// footnotesWritten and endnotesWritten fields.
		if (!flag)
		{
			if (!footEndnoteOptions.IsDefault)
			{
				WriteNoteOptions(footEndnoteOptions);
			}
			if (!footEndnoteOptions2.IsDefault)
			{
				WriteNoteOptions(footEndnoteOptions2);
			}
			return;
		}
		if (!footEndnoteOptions.IsDefault)
		{
			WriteNoteOptions(footEndnoteOptions);
		}
		// In the section path, endnotesWritten is cleared after the footnote options are written.
		// footnotesWritten is cleared after the endnote options. Both are cleared whether or not
		// anything was written.
		endnotesWritten = false;
		if (!footEndnoteOptions2.IsDefault)
		{
			WriteNoteOptions(footEndnoteOptions2);
		}
		footnotesWritten = false;
	}

	private void WriteNoteOptions(FootEndnoteOptions A_0)
	{
		int num = 3;
		if (A_0 == null)
		{
			return;
		}
		// Both cases open an element, then write position, number format and numbering in that
		// order. They differ only in the element name. Any other OptionsType writes nothing.
		switch (A_0.OptionsType)
		{
		case FootnoteType.Footnote:
			xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			WriteNotePosition(A_0);
			WriteNoteNumberFormat(A_0);
			WriteNoteNumbering(A_0);
			xmlWriter.WriteEndElement();
			break;
		case FootnoteType.Endnote:
			xmlWriter.WriteStartElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			WriteNotePosition(A_0);
			WriteNoteNumberFormat(A_0);
			WriteNoteNumbering(A_0);
			xmlWriter.WriteEndElement();
			break;
		}
	}

	private void WriteNoteNumberFormat(FootEndnoteOptions A_0)
	{
		int num = 3;
		// The number format is written only when HasValue(1) reports it as set. Formats not listed
		// in the switch write nothing.
		if (A_0 == null || !A_0.HasValue(1))
		{
			return;
		}
		switch (A_0.NumberFormat)
		{
		case FootEndnoteNumberFormat.Arabic:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.UpperCaseRoman:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.LowerCaseRoman:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.UpperCaseLetter:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.LowerCaseLetter:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.Chicago:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.DecimalFullWidth:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.DecimalEnclosedCircleChinese:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.IdeographEnclosedCircle:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.IdeographTraditional:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.IdeographZodiac:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.ChineseLegalSimplified:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.ChineseCountingThousand:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.Hebrew1:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.ArabicAlpha:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.Hebrew2:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		case FootEndnoteNumberFormat.ArabicAbjad:
			WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			break;
		}
	}

	private void WriteNoteNumbering(FootEndnoteOptions A_0)
	{
		int num = 9;
		if (A_0 == null)
		{
			return;
		}
		// The restart rule is written only when HasValue(3) reports it as set. RestartPage is
		// emitted only for footnotes, so an endnote with that rule writes no restart element.
		if (A_0.HasValue(3))
		{
			switch (A_0.RestartRule)
			{
			case FootnoteRestartRule.DoNotRestart:
				WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootnoteRestartRule.RestartSection:
				WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
				break;
			case FootnoteRestartRule.RestartPage:
				if (A_0.OptionsType == FootnoteType.Footnote)
				{
					WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
				}
				break;
			}
		}
		// The start number is handled separately from the restart rule and depends only on
		// HasValue(4). It is written as a plain decimal string, for example 3 becomes "3".
		if (!A_0.HasValue(4))
		{
			return;
		}
		string localName = BookmarkStart.b("", num);
		int startNumber = A_0.StartNumber;
		WriteValueElement(localName, startNumber.ToString());
	}

	private void WriteNotePosition(FootEndnoteOptions A_0)
	{
		int num = 6;
		if (A_0 == null || !A_0.HasValue(2))
		{
			return;
		}
		// Each position applies to only one note kind. End of section and end of document are
		// written only for endnotes. Bottom of page and beneath text are written only for
		// footnotes. A mismatched pair, such as a footnote set to end of document, writes nothing.
		switch (A_0.Position)
		{
		case FootnotePosition.PrintAsEndOfSection:
			if (A_0.OptionsType == FootnoteType.Endnote)
			{
				WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			}
			break;
		case FootnotePosition.PrintAtBottomOfPage:
			if (A_0.OptionsType == FootnoteType.Footnote)
			{
				WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			}
			break;
		case FootnotePosition.PrintImmediatelyBeneathText:
			if (A_0.OptionsType == FootnoteType.Footnote)
			{
				WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			}
			break;
		case FootnotePosition.PrintAsEndOfDocument:
			if (A_0.OptionsType == FootnoteType.Endnote)
			{
				WriteValueElement(BookmarkStart.b("", num), BookmarkStart.b("", num));
			}
			break;
		}
	}
}
