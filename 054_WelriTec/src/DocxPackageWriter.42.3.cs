/*
 * Writes a section's page size and orientation, page numbering, line numbering and break type,
 * plus footnote and endnote options, through the writer field, with keys looked up in
 * namespaceMap. Every method that calls writer directly begins with writer.vcr (writer.vco in
 * WriteSectionBreak) and ends with a parameterless writer.vcq(), with any valued calls in between.
 * WriteSectionNoteOptions chooses document-level or section-level note options and passes each
 * non-default set to WriteNoteOptions. WriteNoteOptions then runs the position, number-format and
 * restart helpers, which all emit through WriteAttribute. When a section is given, that path also
 * clears the endnotesApplied and hasFootnoteEntries fields.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Drawing;
using WelriTec.Documents;
using System.Security.Cryptography;
using WelriTec.Bookmarks;
using WelriTec.Interface;
using WelriTec.Fields;
using System.Security.Cryptography.X509Certificates;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Emits the page size with a parameterless writer.vcq() closing the call that writer.vcr
	/// opens, and adds the orientation value only for landscape pages.
	/// </summary>
	private void WritePageSetup2(PageSetup pageSetup)
	{
		bool isLandscape = pageSetup.Orientation == PageOrientation.Landscape;
		// Both dimensions are multiplied by 20 before writing; for example, a size of 612 by 792
		// becomes 12240 by 15840.
		float width = pageSetup.PageSize.Width * 20f;
		float height = pageSetup.PageSize.Height * 20f;
		float pageWidth = width; float pageHeight = height;
		// A landscape page whose stored width is smaller than its height has its dimensions
		// swapped, so 12240 by 15840 is written as 15840 by 12240. A landscape size already wider
		// than tall is written as stored, and portrait sizes are never swapped.
		if (isLandscape && width < height)
		{
			pageWidth = height;
			pageHeight = width;
		}
		writer.vcr(ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71\u9236", 17), namespaceMap[ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71", 17)]);
		writer.vcq(ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71", 17), namespaceMap[ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71", 17)], ToRoundedString(pageWidth));
		writer.vcq(ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71", 17), namespaceMap[ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71", 17)], ToRoundedString(pageHeight));
		// This value is written only for landscape pages; portrait pages add nothing after the two
		// dimensions.
		if (isLandscape)
		{
			writer.vcq(ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71", 17), namespaceMap[ColumnCollection.b("\u6B7D\uAC10\uEABB\u098D\uBC4E\uACAB\u17C0\u9A83\u6D59\uD51B\u4C9B\uCF71", 17)], ColumnCollection.b("\u6B7A\uAC11\uEAB3\u0999\uBC41\uACC3\u174C\u9AA6\u6D48\uD506\u4CA8\uCF7E", 17));
		}
		writer.vcq();
	}

	/// <summary>
	/// Always writes the format from GetPageNumberFormat, and adds the starting number only when
	/// numbering restarts.
	/// </summary>
	void WritePageNumbering(PageSetup pageSetup)
	{
		writer.vcr(ColumnCollection.b("\u6B70\uAC1A\uEABD\u0993\uBC5C\uACB4\uED6A\u2402\uC852", 6), namespaceMap[ColumnCollection.b("\u6B70\uAC1A\uEABD\u0993\uBC5C\uACB4", 6)]);
		string pgNumber = GetPageNumberFormat(pageSetup.PageNumberStyle);
		writer.vcq(ColumnCollection.b("\u6B70\uAC1A\uEABD\u0993\uBC5C\uACB4\uED6A\u2402\uC852", 6), namespaceMap[ColumnCollection.b("\u6B70\uAC1A\uEABD\u0993\uBC5C\uACB4", 6)], pgNumber);
		// When RestartPageNumbering is false, PageStartingNumber is ignored, even if it is set.
		if (pageSetup.RestartPageNumbering)
		{
			writer.vcq(ColumnCollection.b("\u6B70\uAC1A\uEABD\u0993\uBC5C\uACB4", 6), namespaceMap[ColumnCollection.b("\u6B70\uAC1A\uEABD\u0993\uBC5C\uACB4", 6)], pageSetup.PageStartingNumber.ToString());
		}
		writer.vcq();
	}

	void WriteLineNumbering(PageSetup pageSetup)
	{
		// Writes line-numbering settings. It writes nothing when every setting is at its resting
		// value, and otherwise writes only the attributes whose values are nonzero or set.
		LineNumberingRestartMode restartMode = pageSetup.LineNumberingRestartMode;
		// Both the start value and the step must be nonzero for this to count. A start of 5 with a
		// step of 0 leaves it false.
		bool hasStartAndStep = pageSetup.LineNumberingStartValue != 0 && pageSetup.LineNumberingStep != 0;
		// The early return needs all four tests to hold. A section with line numbering turned off,
		// restart mode None, start 5, step 0 and distance 0 therefore still writes nothing.
		if (!pageSetup.HasLineNumbering && restartMode == LineNumberingRestartMode.None && !hasStartAndStep && pageSetup.LineNumberingDistanceFromText == 0) { return; }
		writer.vcr(ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72\u925C", 14), namespaceMap[ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14)]);
		// The stored start value is written minus one, so a start of 1 becomes "0" and a start of
		// 5 becomes "4".
		if (pageSetup.LineNumberingStartValue != 0) { writer.vcq(ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14), namespaceMap[ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14)], (pageSetup.LineNumberingStartValue - 1).ToString()); }
		// The distance is multiplied by 20 before writing, so a distance of 18 becomes 360. A
		// distance of zero skips the attribute altogether.
		if (pageSetup.LineNumberingDistanceFromText != 0) { writer.vcq(ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72\uED7E\u2402\uC869\uF5A6\u2E64", 14), namespaceMap[ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14)], ToRoundedString(pageSetup.LineNumberingDistanceFromText * 20f)); }
		if (pageSetup.LineNumberingStep != 0) { writer.vcq(ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14), namespaceMap[ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14)], pageSetup.LineNumberingStep.ToString()); }
		// Only these three modes add a restart attribute; None and any other value leave it out.
		switch (restartMode)
		{
			case LineNumberingRestartMode.RestartPage:
				writer.vcq(ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14), namespaceMap[ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14)], ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14));
				break;
			case LineNumberingRestartMode.RestartSection:
				writer.vcq(ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14), namespaceMap[ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14)], ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14));
				break;
			case LineNumberingRestartMode.Continuous:
				writer.vcq(ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14), namespaceMap[ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14)], ColumnCollection.b("\u6B76\uADF4\uEA85\u0990\uBC46\uACB9\u1749\u9AA7\u6D41\uD501\u4CA3\uCF72", 14));
				break;
		}
		writer.vcq();
	}

	/// <summary>
	/// Unlike the other writers, this opens with writer.vco and passes the break value through
	/// writer.vcp before closing with writer.vcq().
	/// </summary>
	void WriteSectionBreak(SectionBreakType s)
	{
		writer.vco(ColumnCollection.b("\u6B6F\uADE1\uEA8E\u0982\uBC60\uACA6\u1746\u9ABE\u6D4F\uD50C\u4CA0\uCF65\u9254\u3641", 16), ColumnCollection.b("\u6B6F\uADE1\uEA8E\u0982\uBC60\uACA6", 16), namespaceMap[ColumnCollection.b("\u6B6F\uADE1\uEA8E\u0982\uBC60\uACA6", 16)]);
		writer.vcp(ColumnCollection.b("\u6B6F\uADE1\uEA8E\u0982\uBC60\uACA6\u1746\u9ABE\u6D4F\uD50C\u4CA0\uCF65\u9254\u3641", 16), ColumnCollection.b("\u6B71\uADE4\uEA93\u0983\uBC60\uACA6\u174B\u9AB9\u6D5D\uD505\u4C83\uCF7A\u9258\u3640", 16), namespaceMap[ColumnCollection.b("\u6B6F\uADE1\uEA8E\u0982\uBC60\uACA6", 16)], GetSectionBreakValue(s));
		writer.vcq();
	}

	/// <summary>
	/// Gets the value written for the section break type.
	/// </summary>
	string GetSectionBreakValue(SectionBreakType sectionBreakType)
	{
		// Any break type other than the four listed falls to the default branch, so the method
		// always returns a value and WriteSectionBreak always has one to write.
		switch (sectionBreakType)
		{
			case SectionBreakType.NewColumn:
				return ColumnCollection.b("\u6B71\uADF4\uEA85\u0987\uBC73\uACAE\u174C\u9AA7\u6D48", 10);
			case SectionBreakType.NewPage:
				return ColumnCollection.b("\u6B71\uADF4\uEA85\u0987\uBC73\uACAE\u174C\u9AA7\u6D48", 10);
			case SectionBreakType.EvenPage:
				return ColumnCollection.b("\u6B71\uADF4\uEA85\u0987\uBC6D\uACBE\u174B\u9AB6", 10);
			case SectionBreakType.Oddpage:
				return ColumnCollection.b("\u6B71\uADF4\uEA85\u0987\uBC60\uACA0\u1758\u9AB7\u6D4E", 10);
			default:
				return ColumnCollection.b("\u6B71\uADF4\uEA94\u098C\uBC60\uACAD\u1754\u9AA9\u6D6A\uD514\u4CA3\uCF7A\u9253", 10);
		}
	}

	/// <summary>
	/// With a null section, the document-wide footnote and endnote options are used. Otherwise the
	/// section's own options are used. In both cases an option set is written only when it is not
	/// default, with footnotes always before endnotes.
	/// </summary>
	void WriteSectionNoteOptions(Section sec, bool ruleDefaultOptions)
	{
		if (sec == null)
		{
			// The null branch leaves endnotesApplied and hasFootnoteEntries unchanged; only the
			// section branch resets them.
			FootEndnoteOptions firstSectionFootnoteOption = document.FootnoteOptions;
			FootEndnoteOptions firstSectionEndnoteOption = document.EndnoteOptions;
			if (!firstSectionFootnoteOption.IsDefault)
			{
				WriteNoteOptions(firstSectionFootnoteOption);
			}

			if (!firstSectionEndnoteOption.IsDefault)
			{
				WriteNoteOptions(firstSectionEndnoteOption);
			}
		}
		else
		{
			FootEndnoteOptions fnOptions = sec.FootnoteOptions, enOptions = sec.EndnoteOptions;
			if (!fnOptions.IsDefault)
			{
				WriteNoteOptions(fnOptions);
			}
			// endnotesApplied is cleared before the endnote options are considered. This happens
			// whether or not either option set is written.
			endnotesApplied = false;
			if (!enOptions.IsDefault)
			{
				WriteNoteOptions(enOptions);
			}
			// hasFootnoteEntries is cleared after both option sets are handled, so every section
			// with a non-null value starts with both flags false.
			hasFootnoteEntries = false;
		}
	}

	/// <summary>
	/// for writing endnote option and properties of footnote and endnote
	/// </summary>
	void WriteNoteOptions(FootEndnoteOptions options)
	{
		// Footnote and endnote options produce the same opening call. Any other OptionsType writes
		// nothing, so no unmatched writer.vcq() is issued.
		if (options == null) { return; }
		FootnoteType type = options.OptionsType;
		switch (type)
		{
			case FootnoteType.Footnote:
				writer.vcr(ColumnCollection.b("\u6B69\uAD47\uEA9F\u0985\uBC68\uACAC\u1746\u9AB8\u6D4F\uD505", 11), namespaceMap[ColumnCollection.b("\u6B69\uAD47\uEA9F\u0985\uBC68\uACAC\u1746\u9AB8\u6D4F\uD505", 11)]);
				// Position, number format and restart always run in this order. Each helper may
				// write nothing, in which case the opened call is closed with no values.
				WriteNotePosition(options); WriteNoteNumberFormat(options); WriteNoteRestart(options);
				writer.vcq();
				return;
			case FootnoteType.Endnote:
				writer.vcr(ColumnCollection.b("\u6B69\uAD47\uEA9F\u0985\uBC68\uACAC\u1746\u9AB8\u6D4F\uD505", 11), namespaceMap[ColumnCollection.b("\u6B69\uAD47\uEA9F\u0985\uBC68\uACAC\u1746\u9AB8\u6D4F\uD505", 11)]);
				WriteNotePosition(options); WriteNoteNumberFormat(options); WriteNoteRestart(options);
				writer.vcq();
				return;
		}
	}

	/// <summary>
	/// Writes the number format element for options
	/// </summary>
	void WriteNoteNumberFormat(FootEndnoteOptions options)
	{
		if (options == null) { return; }
		// Slot 1 of HasValue gates the number format. When it is unset, or the format is outside
		// the listed cases, nothing is written.
		if (!options.HasValue(1)) { return; }
		switch (options.NumberFormat)
		{
			case FootnoteNumberFormat.Arabic:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.UpperCaseRoman:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.LowerCaseRoman:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.UpperCaseLetter:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.LowerCaseLetter:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.Chicago:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.DecimalFullWidth:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.ChineseLegalSimplified:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.ChineseCountingThousand:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.Hebrew1:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.ArabicAlpha:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.Hebrew2:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.ArabicAbjad:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.DecimalEnclosedCircleChinese:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.IdeographEnclosedCircle:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.IdeographTraditional:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			case FootnoteNumberFormat.IdeographZodiac:
				WriteAttribute(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
				return;
			default:
				return;
		}
	}

	void WriteNoteRestart(FootEndnoteOptions options)
	{
		if (options == null) { return; }
		// Slot 3 gates the restart rule and slot 4 gates the start number, and each is tested on
		// its own. A set start number is therefore written even when no restart rule is set.
		if (options.HasValue(3))
		{
			switch (options.RestartRule)
			{
				case FootnoteRestartRule.DoNotRestart:
					WriteAttribute(ColumnCollection.b("\u6B76\uADC4\uEAAA\u0987\uBC5E\uACBC\u175F\u9AA0\u6D48\uD506\u4CAE\uCF61\u9250", 12), ColumnCollection.b("\u6B76\uADC4\uEAAA\u0987\uBC5E\uACBC\u175F\u9AA0\u6D48\uD506\u4CAE\uCF61\u9250", 12));
					break;

				case FootnoteRestartRule.RestartSection:
					WriteAttribute(ColumnCollection.b("\u6B76\uADC4\uEAAA\u0987\uBC5E\uACBC\u175F\u9AA0\u6D48\uD506\u4CAE\uCF61", 12), ColumnCollection.b("\u6B76\uADC4\uEAAA\u0987\uBC5E\uACBC\u175F\u9AA0\u6D48\uD506\u4CAE\uCF61", 12));
					break;

				case FootnoteRestartRule.RestartPage:
					// The page restart rule is written only for footnotes; endnote options with
					// RestartPage write no restart attribute.
					if (options.OptionsType == FootnoteType.Footnote)
					{
						WriteAttribute(ColumnCollection.b("\u6B76\uADC4\uEAAA\u0987\uBC5E\uACBC\u175F\u9AA0\u6D48\uD506\u4CAE\uCF61", 12), ColumnCollection.b("\u6B76\uADC4\uEAAA\u0987\uBC5E\uACBC\u175F\u9AA0\u6D48\uD506\u4CAE\uCF61", 12));
					}
					break;
			}
		}
		if (options.HasValue(4))
		{
			int startNumber = options.StartNumber;
			// The start number is written as the integer's ToString output, for example 3 becomes
			// "3".
			WriteAttribute(ColumnCollection.b("\u6B7A\uADC2\uEAA1\u0996\uBC60\uACA4\u1758\u9AA6\u6D59\uD51D\u4CB9\uC179", 12), startNumber.ToString());
		}
	}

	void WriteNotePosition(FootEndnoteOptions footnoteOpt)
	{
		if (footnoteOpt == null) { return; }
		// Slot 2 of HasValue gates the position. Each position is accepted for only one note type:
		// end of section and end of document for endnotes, bottom of page and beneath text for
		// footnotes. A mismatched pair, such as a footnote set to end of document, writes nothing.
		if (!footnoteOpt.HasValue(2)) { return; }
		switch (footnoteOpt.Position)
		{
			case FootnotePosition.PrintAsEndOfSection:
				if (footnoteOpt.OptionsType == FootnoteType.Endnote)
				{
					WriteAttribute(ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8\u1762\u9AA2\u6D4C\uD50C\u4CBE", 13), ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8", 13));
				}
				return;
			case FootnotePosition.PrintAtBottomOfPage:
				if (footnoteOpt.OptionsType == FootnoteType.Footnote)
				{
					WriteAttribute(ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8\u1762\u9AA2\u6D4C\uD50C\u4CBE\uCF62\u9250\u3643", 13), ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8", 13));
				}
				return;
			case FootnotePosition.PrintImmediatelyBeneathText:
				if (footnoteOpt.OptionsType == FootnoteType.Footnote)
				{
					WriteAttribute(ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8\u1762\u9AA2\u6D4C\uD50C\u4CBE\uCF62\u9250\u3643", 13), ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8", 13));
				}
				return;
			case FootnotePosition.PrintAsEndOfDocument:
				if (footnoteOpt.OptionsType == FootnoteType.Endnote)
				{
					WriteAttribute(ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8\u1762\u9AA2\u6D4C\uD50C\u4CBE", 13), ColumnCollection.b("\u6B7C\uADD0\uEAA1\u0980\uBC74\uACA8", 13));
				}
				return;
		}
	}

	/// <summary>
	/// Writes one self-contained entry. The first argument is passed to writer.vcr, the second
	/// becomes the last argument of writer.vcp, and both calls use the same namespaceMap entry. The
	/// closing writer.vcq() ends only this entry, so the note element opened in WriteNoteOptions
	/// stays open around it.
	/// </summary>
	void WriteAttribute(string SectionFootnoteOptionValue, string EndFootnoteOptionValue)
	{
		writer.vcr(SectionFootnoteOptionValue, namespaceMap[ColumnCollection.b("\u6B76\uADD0\uEA95\u098E\uBC67\uACAD\u1756", 6)]);
		writer.vcp(ColumnCollection.b("\u6B76\uADD0\uEA95\u098E\uBC67\uACAD\u1756\uED7E\u2402\uC86E\uF5A4", 6), ColumnCollection.b("\u6B76\uADD0\uEA95\u098E\uBC67\uACAD", 6), namespaceMap[ColumnCollection.b("\u6B76\uADD0\uEA95\u098E\uBC67\uACAD\u1756", 6)], EndFootnoteOptionValue);
		writer.vcq();
	}
}
