/*
 * Writes footnote and endnote settings and section-break strings through the shared writer, and
 * records headers and footers by type and key. WriteNoteOptions takes its options from the
 * document when no section is given. Otherwise it takes them from the section, or from the format
 * revision's section properties while inRevision2 is set. It passes each non-default set to
 * WriteNoteType, which calls WritePosition, WriteNumberFormat and WriteRestartRule. Those emit
 * only values that HasValue reports as set, through WriteFieldPair. WriteFootnoteStartNumber and
 * WriteEndnoteStartNumber take a separate route that reads the document-level options and writes
 * through WriteFieldValue.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Maps a section break type to a string. NewPage, NewColumn, EvenPage and Oddpage each have
	/// their own case, and every other value reaches the fallback after the switch.
	/// </summary>
	private string GetSectionBreakBookmark(SectionBreakType breakType)
	{
		switch (breakType)
		{
			case SectionBreakType.NewPage:
				return BookmarkStart.b("昄昇昌昆昍昔昀昉昈昙", 19);
			case SectionBreakType.NewColumn:
				return BookmarkStart.b("昩昫昪昣昳昢昶昡昦昰", 19);
			case SectionBreakType.EvenPage:
				return BookmarkStart.b("昮昬昭曀星春昞昣昢昡", 19);
			case SectionBreakType.Oddpage:
				return BookmarkStart.b("昖昗昘昑昛昚昄昐討昍", 19);
		}
		return BookmarkStart.b("昔昅昆昉昢昶昡昦昗昘昑", 19);
	}

	private void WriteNoteOptions(Section section, bool option)
	{
		FootEndnoteOptions footnoteOptions = null, endnoteOptions = null;
		bool isSection = false;
		if (section == null)
		{
			// With no section, the document-wide options are used, and footnotePending and
			// hasFootnotes are left as they are.
			footnoteOptions = document.FootnoteOptions;
			endnoteOptions = document.EndnoteOptions;
		}
		else
		{
			FootEndnoteOptions footnoteSource;
			// While inRevision2 is set, the options come from the SectionProperties that the
			// format revision's abui call yields, not from the section's current options.
			if (inRevision2)
			{
				footnoteSource = (section.SectPr.FormatRevision.abui() as SectionProperties).GetFootnoteOptions();
			}
			else
			{
				footnoteSource = section.FootnoteOptions;
			}
			footnoteOptions = footnoteSource;
			FootEndnoteOptions endnoteSource;
			if (inRevision2)
			{
				endnoteSource = (section.SectPr.FormatRevision.abui() as SectionProperties).GetEndnoteOptions();
			}
			else
			{
				endnoteSource = section.EndnoteOptions;
			}
			endnoteOptions = endnoteSource;
			isSection = true;
		}
		// Both option objects are dereferenced for IsDefault before WriteNoteType's own null check
		// runs, so they must be non-null on either path.
		if (isSection)
		{
			if (!footnoteOptions.IsDefault)
			{
				WriteNoteType(footnoteOptions);
			}
			// The flags are cleared only on the section path, once that section's options have
			// been handled.
			footnotePending = false;
			if (!endnoteOptions.IsDefault)
			{
				WriteNoteType(endnoteOptions);
			}
			hasFootnotes = false;
		}
		else
		{
			if (!footnoteOptions.IsDefault)
			{
				WriteNoteType(footnoteOptions);
			}
			if (!endnoteOptions.IsDefault)
			{
				WriteNoteType(endnoteOptions);
			}
		}
	}
	/// <summary>
	/// For either note type this opens an element whose namespace is looked up in namespaceMap. It
	/// then writes position, number format and restart rule, in that order, and finishes with the
	/// parameterless aexs(). Any other OptionsType writes nothing.
	/// </summary>
	private void WriteNoteType(FootEndnoteOptions options)
	{
		if (options == null)
		{
			return;
		}
		switch (options.OptionsType)
		{
			case FootnoteType.Footnote:
				writer.aexu(BookmarkStart.b("昮昝昜昝昚昜昫昣昪昜昃", 12), namespaceMap[BookmarkStart.b("昮昝昜昝昚昜昫昣昪昜昃", 12)]);
				WritePosition(options);
				WriteNumberFormat(options);
				WriteRestartRule(options);
				writer.aexs();
				break;
			case FootnoteType.Endnote:
				writer.aexu(BookmarkStart.b("昮昝昜昝昚昜昫昣昪昜昃", 12), namespaceMap[BookmarkStart.b("昮昝昜昝昚昜昫昣昪昜昃", 12)]);
				WritePosition(options);
				WriteNumberFormat(options);
				WriteRestartRule(options);
				writer.aexs();
				break;
		}
	}
	private void WriteNumberFormat(FootEndnoteOptions options)
	{
		if (options == null)
		{
			return;
		}
		// Only a number format that HasValue(1) reports as set is written.
		if (!options.HasValue(1))
		{
			return;
		}
		// Each format leads to one WriteFieldPair call. Some cases share an output, such as
		// ChineseLegalSimplified with ChineseCountingThousand and IdeographTraditional with
		// IdeographZodiac. Formats not listed write nothing.
		switch (options.NumberFormat)
		{
			case FootnoteNumberFormat.Arabic:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昉昰昁昸昆昱昮昰昉昐", 8), BookmarkStart.b("昰昬昰昉昰昸昉昰昁昸昆昱昮昰昉昐", 8));
				break;
			case FootnoteNumberFormat.UpperCaseRoman:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昢昬昆昂昍昱昮昰昉昐", 8), BookmarkStart.b("昰昬昰昉昰昸昑昬昆昂昍昱昮昰昉昐", 8));
				break;
			case FootnoteNumberFormat.LowerCaseRoman:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昣昬昆昂昍昱昮昰昉昐", 8), BookmarkStart.b("昰昬昰昉昰昸昔昬昆昂昍昱昮昰昉昐", 8));
				break;
			case FootnoteNumberFormat.UpperCaseLetter:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昤昣昸昳昰昰昰昰昲昑昉昩", 8), BookmarkStart.b("昰昬昰昉昰昸昢昮昰昉昐", 8));
				break;
			case FootnoteNumberFormat.LowerCaseLetter:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昤昣昸昳昰昰昰昰昲昑昉昩", 8), BookmarkStart.b("昰昬昰昉昰昸昣昮昰昉昐", 8));
				break;
			case FootnoteNumberFormat.DecimalFullWidth:
				WriteFieldPair(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
				break;
			case FootnoteNumberFormat.DecimalEnclosedCircleChinese:
				WriteFieldPair(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
				break;
			case FootnoteNumberFormat.IdeographEnclosedCircle:
				WriteFieldPair(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
				break;
			case FootnoteNumberFormat.Hebrew1:
				WriteFieldPair(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
				break;
			case FootnoteNumberFormat.Hebrew2:
				WriteFieldPair(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
				break;
			case FootnoteNumberFormat.ArabicAlpha:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昜昲昨昐昑昔昐", 8), BookmarkStart.b("昰昬昰昉昰昸昜昲昨昐昑昔昐", 8));
				break;
			case FootnoteNumberFormat.ArabicAbjad:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昜昱昑昬昨昛是昰昉昐", 8), BookmarkStart.b("昰昬昰昉昰昸昜昱昑昬昨昛是昰昉昐", 8));
				break;
			case FootnoteNumberFormat.ChineseLegalSimplified:
			case FootnoteNumberFormat.ChineseCountingThousand:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昱昮昜昮昨昛昰昬昣昨昰昉昐", 8), BookmarkStart.b("昰昬昰昉昰昸昱昮昜昮昨昛昰昬昣昨昰昉昐", 8));
				break;
			case FootnoteNumberFormat.IdeographTraditional:
			case FootnoteNumberFormat.IdeographZodiac:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昐昣昰昬昐昚昷昱昮昣昰昬昄昮昰昉昐", 8), BookmarkStart.b("昰昬昰昉昰昸昐昣昰昬昐昚昷昱昮昣昰昬昄昮昰昉昐", 8));
				break;
			case FootnoteNumberFormat.Chicago:
				WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昸昣昴昰昬昛昳昑昔昰昉昐", 8), BookmarkStart.b("昰昬昰昉昰昸昣昴昰昬昛昳昑昔昰昉昐", 8));
				break;
		}
	}
	/// <summary>
	/// The restart rule (HasValue(3)) and the start number (HasValue(4)) are checked independently,
	/// so either, both or neither may be written.
	/// </summary>
	private void WriteRestartRule(FootEndnoteOptions options)
	{
		if (options == null)
		{
			return;
		}
		string name;
		int startNumber;
		if (options.HasValue(3))
		{
			switch (options.RestartRule)
			{
				case FootnoteRestartRule.DoNotRestart:
					WriteFieldPair(BookmarkStart.b("昰昬昰昉昰昹昄愂", 1), BookmarkStart.b("昰昬昰昉昰昹昄愂", 1));
					break;
				case FootnoteRestartRule.RestartSection:
					WriteFieldPair(BookmarkStart.b("昰昬昰昉報昺昮昈昛昱是", 1), BookmarkStart.b("昰昬昰昉報昺昮昈昛昱是", 1));
					break;
				case FootnoteRestartRule.RestartPage:
					// An endnote whose rule is RestartPage writes no restart element.
					if (options.OptionsType == FootnoteType.Footnote)
					{
						WriteFieldPair(BookmarkStart.b("昰昬昰昉直昔愊", 1), BookmarkStart.b("昰昬昰昉直昔愊", 1));
					}
					break;
			}
		}
		if (options.HasValue(4))
		{
			name = BookmarkStart.b("昰昬昰昉智昱昰昞昲昰昉昐", 1);
			// For example, a StartNumber of 5 is written as the text "5".
			startNumber = options.StartNumber;
			WriteFieldPair(name, startNumber.ToString());
		}
	}
	/// <summary>
	/// Position depends on note type. Footnotes accept only bottom-of-page and beneath-text, and
	/// endnotes only end-of-section and end-of-document. Any other pairing, or an unset position,
	/// writes nothing.
	/// </summary>
	private void WritePosition(FootEndnoteOptions options)
	{
		if (options == null)
		{
			return;
		}
		switch (options.OptionsType)
		{
			case FootnoteType.Footnote:
				if (options.HasValue(2))
				{
					switch (options.Position)
					{
						case FootnotePosition.PrintAtBottomOfPage:
							WriteFieldPair(BookmarkStart.b("昰昬昰昉昮昱昛昛昈昝昝昮昰昛", 11), BookmarkStart.b("昰昬昰昉昮昱昛昛昈昝昝昮昰昛", 11));
							break;
						case FootnotePosition.PrintImmediatelyBeneathText:
							WriteFieldPair(BookmarkStart.b("昰昬昰昉昮昰昛昨昋昢昨昒昛昜昮昱昛是", 11), BookmarkStart.b("昰昬昰昉昮昰昛昨昋昢昨昒昛昜昮昱昛是", 11));
							break;
					}
				}
				break;
			case FootnoteType.Endnote:
				if (options.HasValue(2))
				{
					switch (options.Position)
					{
						case FootnotePosition.PrintAsEndOfSection:
							WriteFieldPair(BookmarkStart.b("昰昬昰昉昮昰昛", 11), BookmarkStart.b("昰昬昰昉昮昰昛", 11));
							break;
						case FootnotePosition.PrintAsEndOfDocument:
							WriteFieldPair(BookmarkStart.b("昰昬昰昉昮昱昛昛昈昝昝昮昰昛", 11), BookmarkStart.b("昰昬昰昉昮昱昛昛昈昝昝昮昰昛", 11));
							break;
					}
				}
				break;
		}
	}
	/// <summary>
	/// Opens elementName under a namespace from namespaceMap. It passes value, with a second name
	/// and namespace, to the four-argument aexs overload, then ends with the parameterless aexs().
	/// </summary>
	private void WriteFieldPair(string elementName, string value)
	{
		writer.aexu(elementName, namespaceMap[BookmarkStart.b("報智昗昝昜昝昚昜昣昜", 3)]);
		writer.aexs(BookmarkStart.b("智昐昳昗昝昜昮", 3), BookmarkStart.b("昐昳昞昴", 3), namespaceMap[BookmarkStart.b("智昐昳昗昝昜昮", 3)], value);
		writer.aexs();
	}
	/// <summary>
	/// Reads section.Document.EndnoteOptions, not the section's own options, so section.Document
	/// must be non-null. It writes the format first, then a restart value only for RestartSection,
	/// then the start number.
	/// </summary>
	private void WriteEndnoteStartNumber(Section section)
	{
		int startNumber;
		writer.aexu(BookmarkStart.b("漀漄攁厐協卜厇厂", 3), namespaceMap[BookmarkStart.b("報智昗昝昜昝昚昜昣昜", 3)]);
		WriteNumberFormatOf(section, false);
		if (section.Document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
		{
			WriteFieldValue(BookmarkStart.b("圀匄卉厌厎厃卜厇厂", 3), BookmarkStart.b("漀漄攁厐協卜厇厂", 3));
		}
		string name = BookmarkStart.b("漀漄攁厐協卜厇厂", 3);
		startNumber = section.Document.EndnoteOptions.StartNumber;
		WriteFieldValue(name, startNumber.ToString());
		writer.aexs();
	}
	private void WriteFootnoteStartNumber(Section section)
	{
		int startNumber;
		writer.aexu(BookmarkStart.b("圕厡厤優厱厡", 11), namespaceMap[BookmarkStart.b("報智昗昝昜昝昚昜昣昜", 3)]);
		// The order matters: format, then WriteFootnoteOptions, then a restart value for
		// RestartPage or RestartSection, then the start number, all inside one enclosing element.
		WriteNumberFormatOf(section, true);
		WriteFootnoteOptions();
		if (section.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
		{
			WriteFieldValue(BookmarkStart.b("圕厡厤優厱厡", 11), BookmarkStart.b("圕厡厤優厱厡", 11));
		}
		else
		{
			if (section.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
			{
				WriteFieldValue(BookmarkStart.b("圕厡厤優厱厡", 11), BookmarkStart.b("圕厡厤優厱厡", 11));
			}
		}
		string name = BookmarkStart.b("圕厡厤優厱厡", 11);
		startNumber = section.Document.FootnoteOptions.StartNumber;
		WriteFieldValue(name, startNumber.ToString());
		writer.aexs();
	}
	/// <summary>
	/// Same shape as WriteFieldPair, but the element and attribute namespaces are looked up under
	/// different keys.
	/// </summary>
	private void WriteFieldValue(string elementName, string value)
	{
		writer.aexu(elementName, namespaceMap[BookmarkStart.b("圝厑厚厎厗厒厎", 15)]);
		writer.aexs(BookmarkStart.b("圞厓厤厏厚厖", 15), BookmarkStart.b("圛厚厍厒厍厏厝", 15), namespaceMap[BookmarkStart.b("圜厔厝厑厏厝厊厑厜", 15)], value);
		writer.aexs();
	}
	/// <summary>
	/// The Arabic initializer is replaced on both branches. Only Arabic, the two Roman and the two
	/// letter formats emit a value, and any other format writes nothing.
	/// </summary>
	private void WriteNumberFormatOf(Section section, bool isFootnote)
	{
		FootnoteNumberFormat numberFormat = FootnoteNumberFormat.Arabic;
		if (isFootnote)
		{
			numberFormat = section.Document.FootnoteOptions.NumberFormat;
		}
		else
		{
			numberFormat = section.Document.EndnoteOptions.NumberFormat;
		}
		switch (numberFormat)
		{
			case FootnoteNumberFormat.Arabic:
				WriteFieldValue(BookmarkStart.b("圠厉", 3), BookmarkStart.b("圠厉", 3));
				break;
			case FootnoteNumberFormat.UpperCaseRoman:
				WriteFieldValue(BookmarkStart.b("圡厒厽厇厉", 3), BookmarkStart.b("圡厒厽厇厉", 3));
				break;
			case FootnoteNumberFormat.LowerCaseRoman:
				WriteFieldValue(BookmarkStart.b("圢厙压厂厂厓厩", 3), BookmarkStart.b("圢厙压厂厂厓厩", 3));
				break;
			case FootnoteNumberFormat.UpperCaseLetter:
				WriteFieldValue(BookmarkStart.b("圥厎厃厇厲", 3), BookmarkStart.b("圥厎厃厇厲", 3));
				break;
			case FootnoteNumberFormat.LowerCaseLetter:
				WriteFieldValue(BookmarkStart.b("圧厒厔厐厤", 3), BookmarkStart.b("圧厒厔厐厤", 3));
				break;
		}
	}
	/// <summary>
	/// Groups headers and footers by type and creates the inner dictionary on first use of a type.
	/// GetHeaderFootersByType is called on every access, so it must return the same dictionary each
	/// time for the add to persist. Registering a key twice for one type makes Dictionary.Add throw
	/// ArgumentException.
	/// </summary>
	private void RegisterHeaderFooter(HeaderFooter headerFooter, HeaderFooterType type, string key)
	{
		if (!GetHeaderFootersByType().ContainsKey(type))
		{
			Dictionary<string, HeaderFooter> entries = new Dictionary<string, HeaderFooter>();
			GetHeaderFootersByType().Add(type, entries);
		}
		GetHeaderFootersByType()[type].Add(key, headerFooter);
	}
}
