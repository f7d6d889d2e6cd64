/*
 * Emits a section's settings through the shared writer field: page margins, page size, layout
 * options, line numbering, the section break and footnote and endnote options. Each emitting
 * method starts a group with aezt (aezr for the break), adds each value with aezp and closes with
 * aezq, so these calls must stay balanced and in order. Every name and value string comes from
 * BookmarkStart.b with the method's own key, and tagNames is indexed by that same result.
 * Measurements from SectionProperties are multiplied by 20 before writing, and WriteSection
 * chooses between document-level and section-level note options.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable {
	/// <summary>
	/// Writes the margins in a fixed order: top, right, bottom, left, then two optional values,
	/// then gutter; reordering the aezp calls changes which value follows which.
	/// </summary>
	private void WritePageMargins(SectionProperties props) {
		int key = 12;
		int value;
		writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		// Margins are scaled by 20 and rounded to a whole number, for example Top 36.03 gives
		// 720.6 and is written as 721; Math.Round on a double rounds a midpoint to the even
		// neighbour.
		value = (int)Math.Round((double)(props.agvv().Top * 20f));
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], value.ToString());
		value = (int)Math.Round((double)(props.agvv().Right * 20f));
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], value.ToString());
		value = (int)Math.Round((double)(props.agvv().Bottom * 20f));
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], value.ToString());
		value = (int)Math.Round((double)(props.agvv().Left * 20f));
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], value.ToString());
		// The two keyed values are written only when present in props, and unlike the margins they
		// go through FormatMeasure without rounding.
		if (props.HasKey(2330)) {
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatMeasure(props.agxd() * 20f));
		}
		if (props.HasKey(2320)) {
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatMeasure(props.agxi() * 20f));
		}
		value = (int)Math.Round((double)(props.agvv().Gutter * 20f));
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], value.ToString());
		writer.aezq();
	}

	/// <summary>
	/// Writes width then height, both scaled by 20, plus a third value only for landscape pages.
	/// </summary>
	private void WritePageSize(SectionProperties props) {
		int key = 3;
		bool landscape = props.agwu() == PageOrientation.Landscape;
		float width = props.agwz() * 20f;
		float height = props.agxb() * 20f;
		float first = width;
		float second = height;
		// Swaps only when landscape and the stored width is smaller, for example width 612 and
		// height 792 give 12240 and 15840, written as 15840 then 12240; a portrait page or a
		// landscape page already wider than tall keeps its order.
		if (landscape && width < height) {
			first = height;
			second = width;
		}
		writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatMeasure(first));
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatMeasure(second));
		if (landscape) {
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
		}
		writer.aezq();
	}

	/// <summary>
	/// The page number format is always written, while the starting number is added only when
	/// agwc() is true.
	/// </summary>
	private void WriteLayoutOptions(SectionProperties props) {
		int key = 16;
		writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		string format = FormatPageNumber(props.agvx());
		writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], format);
		if (props.agwc()) {
			int start = props.agwf();
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], start.ToString());
		}
		writer.aezq();
	}

	/// <summary>
	/// Writes nothing at all unless at least one numbering condition holds, so no empty group is
	/// produced.
	/// </summary>
	private void WriteLineNumbering(SectionProperties props) {
		int key = 8;
		// The agvw and agwm pair counts only when both are non-zero, but either one alone is still
		// written below once another condition has opened the group.
		bool hasNumbering = props.agxn().OwnerSection.PageSetup.HasLineNumbering
			|| props.agwl() != LineNumberingRestartMode.None
			|| (props.agvw() != 0 && props.agwm() != 0)
			|| props.agxo() != 0f;
		if (!hasNumbering) {
			return;
		}
		writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		// The stored value is written minus one, so agvw 1 is written as "0".
		if (props.agvw() != 0) {
			int count = props.agvw() - 1;
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], count.ToString());
		}
		if (props.agxo() != 0f) {
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatMeasure(props.agxo() * 20f));
		}
		if (props.agwm() != 0) {
			int step = props.agwm();
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], step.ToString());
		}
		// LineNumberingRestartMode.None and any unlisted mode add no restart value.
		switch (props.agwl()) {
		case LineNumberingRestartMode.RestartPage:
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			break;
		case LineNumberingRestartMode.RestartSection:
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			break;
		case LineNumberingRestartMode.Continuous:
			writer.aezp(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
			break;
		}
		writer.aezq();
	}

	/// <summary>
	/// Uses aezr and a four-argument aezq overload rather than the aezt and aezp pair, then ends
	/// with the plain aezq.
	/// </summary>
	private void WriteSectionBreak(SectionBreakType breakType) {
		int key = 1;
		writer.aezr(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		writer.aezq(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], ConvertSectionBreak(breakType));
		writer.aezq();
	}

	/// <summary>
	/// Any break type not listed, including future enum members, takes the default branch.
	/// </summary>
	private string ConvertSectionBreak(SectionBreakType breakType) {
		int key = 18;
		switch (breakType) {
		case SectionBreakType.NewColumn:
			return BookmarkStart.b("", key);
		case SectionBreakType.NewPage:
			return BookmarkStart.b("", key);
		case SectionBreakType.EvenPage:
			return BookmarkStart.b("", key);
		case SectionBreakType.Oddpage:
			return BookmarkStart.b("", key);
		default:
			return BookmarkStart.b("", key);
		}
	}

	/// <summary>
	/// Picks footnote and endnote options from the document when section is null, otherwise from
	/// the section, or from its format revision when inRevisionBlock is set.
	/// </summary>
	private void WriteSection(Section section, bool flag) {
		FootEndnoteOptions footnoteOptions;
		FootEndnoteOptions endnoteOptions;
		bool fromSection;
		if (section == null) {
			footnoteOptions = document.FootnoteOptions;
			endnoteOptions = document.EndnoteOptions;
			fromSection = false;
		} else {
			if (inRevisionBlock) {
				footnoteOptions = (section.SectPr.FormatRevision.abwg() as SectionProperties).agxu();
			} else {
				footnoteOptions = section.FootnoteOptions;
			}
			if (inRevisionBlock) {
				endnoteOptions = (section.SectPr.FormatRevision.abwg() as SectionProperties).agxt();
			} else {
				endnoteOptions = section.EndnoteOptions;
			}
			fromSection = true;
		}
		// The document-level path returns here and leaves endnoteSectionOpen and
		// footnoteSectionOpen untouched.
		if (!fromSection) {
			if (!footnoteOptions.IsDefault) {
				WriteNoteOptions(footnoteOptions);
			}
			if (!endnoteOptions.IsDefault) {
				WriteNoteOptions(endnoteOptions);
			}
			return;
		}
		if (!footnoteOptions.IsDefault) {
			WriteNoteOptions(footnoteOptions);
		}
		// endnoteSectionOpen is cleared after the footnote options and before the endnote options
		// are written, while footnoteSectionOpen is cleared only after both.
		endnoteSectionOpen = false;
		if (!endnoteOptions.IsDefault) {
			WriteNoteOptions(endnoteOptions);
		}
		footnoteSectionOpen = false;
	}

	/// <summary>
	/// Null options write nothing; otherwise the group holds position, numbering and then
	/// WriteNoteOptions2 output, and that order is kept.
	/// </summary>
	private void WriteNoteOptions(FootEndnoteOptions options) {
		int key = 9;
		if (options == null) {
			return;
		}
		// Only Footnote and Endnote produce output; any other OptionsType writes no group.
		switch (options.OptionsType) {
		case FootnoteType.Footnote:
			writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
			WriteNotePosition(options);
			WriteNoteNumbering(options);
			WriteNoteOptions2(options);
			writer.aezq();
			break;
		case FootnoteType.Endnote:
			writer.aezt(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
			WriteNotePosition(options);
			WriteNoteNumbering(options);
			WriteNoteOptions2(options);
			writer.aezq();
			break;
		}
	}

	private void WriteNoteNumbering(FootEndnoteOptions options) {
		int key = 15;
		// Numbering is written only when the options hold an explicit value at index 1, so
		// inherited numbering adds nothing.
		if (options == null || !options.HasValue(1)) {
			return;
		}
		// Each listed format writes one element through WriteElement; a format without a case
		// writes nothing.
		switch (options.NumberFormat) {
		case FootnoteNumberFormat.Arabic:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.UpperCaseRoman:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.LowerCaseRoman:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.UpperCaseLetter:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.LowerCaseLetter:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.Chicago:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.DecimalFullWidth:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.DecimalEnclosedCircleChinese:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.IdeographEnclosedCircle:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.IdeographTraditional:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.IdeographZodiac:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.ChineseLegalSimplified:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.ChineseCountingThousand:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.Hebrew1:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.ArabicAlpha:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.Hebrew2:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		case FootnoteNumberFormat.ArabicAbjad:
			WriteElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
			break;
		}
	}
}
