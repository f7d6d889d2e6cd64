/*
 * Writes section-level markup for a document package. GetFieldCode maps a FieldType to a string.
 * WriteSection emits a section's properties element, and WriteHeadersFooters emits that section's
 * header and footer references. All output goes through the shared writer, with element names and
 * namespaces taken from BookmarkStart.b and namespaceMap. WriteSection calls WriteHeadersFooters
 * only outside a revision pass, and it re-enters itself once, with the inRevision2 field set, to
 * write the earlier formatting of a changed section.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Returns the field code string for a field type, or string.Empty for types with no code.
	/// </summary>
	private string GetFieldCode(FieldType fieldType)
	{
		// The same value 3 is passed to every BookmarkStart.b call in this method.
		int _inUseBits = 3;
		switch (fieldType)
		{
		// Each named type in this run of cases returns its own BookmarkStart.b("", 3) result
		// directly, so no case falls through to the next.
		case FieldType.FieldRef:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldIndexEntry:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldSet:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldIf:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldIndex:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldStyleRef:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldSequence:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldTOC:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldInfo:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldTitle:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldSubject:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAuthor:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldKeyWord:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldComments:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldLastSavedBy:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldCreateDate:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldSaveDate:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldPrintDate:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldRevisionNum:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldEditTime:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldNumPages:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldNumWords:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldNumChars:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldFileName:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldTemplate:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldDate:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldTime:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldPage:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldQuote:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldPageRef:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAsk:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldFillIn:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldPrint:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldFormula:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldGoToButton:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldMacroButton:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAutoNumOutline:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAutoNumLegal:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAutoNum:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldLink:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldSymbol:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldMergeField:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldUserName:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldUserInitials:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldUserAddress:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldBarCode:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldDocVariable:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldSection:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldSectionPages:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldIncludePicture:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldIncludeText:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldFileSize:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldFormTextInput:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldFormCheckBox:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldNoteRef:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldTOA:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldPrivate:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAutoText:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAddin:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldFormDropDown:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAdvance:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldDocProperty:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldHyperlink:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAutoTextList:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldListNum:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldBidiOutline:
			return BookmarkStart.b("", _inUseBits);
		case FieldType.FieldAddressBlock:
			return BookmarkStart.b("", _inUseBits);
		// These stacked labels share one return, so every type from here to FieldTOAEntry yields
		// string.Empty.
		case FieldType.FieldRefDoc:
		case FieldType.FieldInclude:
		case FieldType.FieldMergeRec:
		case FieldType.FieldNextIf:
		case FieldType.FieldGlossary:
		case FieldType.FieldFootnoteRef:
		case FieldType.FieldTOCEntry:
		case FieldType.FieldExpression:
		case FieldType.FieldNext:
		case FieldType.FieldDatabase:
		case FieldType.FieldHTMLActiveX:
		case FieldType.FieldSkipIf:
		case FieldType.FieldData:
		case FieldType.FieldEmbed:
		case FieldType.FieldMergeSeq:
		case FieldType.FieldSubscriber:
		case FieldType.FieldCompare:
		case FieldType.FieldDDE:
		case FieldType.FieldDDEAuto:
		case FieldType.FieldOCX:
		case FieldType.FieldImport:
		case FieldType.FieldTOAEntry:
			return string.Empty;
		}
		// A value matching no case, such as a type added to the enum later, also yields
		// string.Empty instead of throwing.
		return string.Empty;
	}

	/// <summary>
	/// Writes one section's properties element, then, if the section's format was changed, writes a
	/// nested copy holding the revision formatting.
	/// </summary>
	private void WriteSection(Section section)
	{
		int _inUseBits = 8;
		// Opens the section element; the aexs at the end of the method closes it, so every return
		// path must reach that call.
		writer.aext(BookmarkStart.b("", _inUseBits), BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
		SectionProperties sectionProperties = section.SectPr;
		// In the revision pass the properties come from FormatRevision.abui() cast with as, and
		// headers and footers are skipped so their references appear only once, in the outer
		// element.
		if (inRevision2)
		{
			sectionProperties = (object)section.SectPr.FormatRevision.abui() as SectionProperties;
		}
		else
		{
			WriteHeadersFooters(section.HeadersFooters);
		}
		// These writers run in a fixed order, and that order is the order of the child elements in
		// the output.
		WriteNoteOptions(section, true);
		WriteSectionBreak(sectionProperties.GetBreakType());
		WriteSectionProperties(sectionProperties);
		WriteColumns(section);
		WriteFormProtection(section);
		// Vertical alignment is written only when it is not Top, so a top-aligned section gets no
		// alignment element.
		if (sectionProperties.GetVerticalAlignment() != WelriTec.Documents.PageAlignment.Top)
		{
			// Opens the alignment element; the aexs after the switch closes it whichever case ran.
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			WelriTec.Documents.PageAlignment pageAlignment = sectionProperties.GetVerticalAlignment();
			// Each case writes the same attribute shape and differs only in the value string
			// passed as the third argument.
			switch (pageAlignment)
			{
			case WelriTec.Documents.PageAlignment.Top:
				writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
				break;
			case WelriTec.Documents.PageAlignment.Middle:
				writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
				break;
			case WelriTec.Documents.PageAlignment.Justified:
				writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
				break;
			case WelriTec.Documents.PageAlignment.Bottom:
				writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
				break;
			}
			writer.aexs();
		}
		// A different first page is written as an empty element, opened and closed at once, and
		// only when the flag is set.
		if (sectionProperties.GetDifferentFirstPage())
		{
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexs();
		}
		WriteTextDirection(section);
		// Bidi is written the same way, as an empty element only when true.
		if (sectionProperties.GetBidi())
		{
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexs();
		}
		WriteGridSettings(section);
		// The !inRevision2 test limits the nesting to one level: the inner call sees the flag set
		// and cannot recurse again.
		if (sectionProperties.IsChangedFormat && !inRevision2)
		{
			// The flag must be set before the recursive call so the inner pass takes the revision
			// properties and skips headers and footers.
			this.inRevision2 = true;
			// Revision info is written for the FormatRevision of the outer properties, before the
			// nested section element.
			WriteRevisionInfo(BookmarkStart.b("", _inUseBits), sectionProperties.FormatRevision);
			WriteSection(section);
			// This aexs runs after the nested section element is complete and before the outer
			// element is closed.
			writer.aexs();
			// Clearing the flag restores normal output for the next section written.
			this.inRevision2 = false;
		}
		writer.aexs();
	}

	/// <summary>
	/// Writes the reference elements for a section's headers and footers and registers each
	/// referenced part under a new identifier.
	/// </summary>
	private void WriteHeadersFooters(HeadersFooters headersFooters)
	{
		int _inUseBits = 11;
		bool flag = headersFooters.LinkToPrevious;
		string text = string.Empty;
		// A section linked to the previous one writes no references here.
		if (flag)
		{
			return;
		}
		bool flag2 = false;
		Paragraph paragraph = null;
		// flag2 marks a section that follows another. While no reference has been written it stays
		// true, and an empty placeholder may then be added below.
		if (headersFooters.OwnerBase is Section && (headersFooters.OwnerBase as Section).PreviousSibling != null)
		{
			flag2 = true;
		}
		// A first-page header is written when it has items or a watermark. Writing it clears
		// flag2, as every written reference does.
		if (headersFooters.FirstPageHeader.Items.Count > 0 || headersFooters.FirstPageHeader.HasWatermark)
		{
			flag2 = false;
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
			// The identifier is used twice: once as the attribute value and once in
			// RegisterHeaderFooter, which ties the reference to the part it names.
			text = NextIdentifier();
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], text);
			RegisterHeaderFooter(headersFooters.FirstPageHeader, WelriTec.Documents.HeaderFooterType.HeaderFirstPage, text);
			writer.aexs();
		}
		// Footers are tested on item count only, with no watermark check.
		if (headersFooters.FirstPageFooter.Items.Count > 0)
		{
			flag2 = false;
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
			text = NextIdentifier();
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], text);
			RegisterHeaderFooter(headersFooters.FirstPageFooter, WelriTec.Documents.HeaderFooterType.FooterFirstPage, text);
			writer.aexs();
		}
		// Even headers and footers follow the same pattern as the first-page ones, each with its
		// own HeaderFooterType.
		if (headersFooters.EvenHeader.Items.Count > 0 || headersFooters.EvenHeader.HasWatermark)
		{
			flag2 = false;
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
			text = NextIdentifier();
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], text);
			RegisterHeaderFooter(headersFooters.EvenHeader, WelriTec.Documents.HeaderFooterType.HeaderEven, text);
			writer.aexs();
		}
		if (headersFooters.EvenFooter.Items.Count > 0)
		{
			flag2 = false;
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
			text = NextIdentifier();
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], text);
			RegisterHeaderFooter(headersFooters.EvenFooter, WelriTec.Documents.HeaderFooterType.FooterEven, text);
			writer.aexs();
		}
		// Example: a second section with no first-page or even parts, where both odd parts are
		// empty. flag2 is still true, so an empty paragraph is added to the odd header. The odd
		// header now has one item, so its reference is written.
		if (flag2 && headersFooters.OddHeader.Items.Count == 0 && headersFooters.OddFooter.Items.Count == 0)
		{
			// The added paragraph is kept in a local so it can be taken out again once the
			// reference has been written.
			paragraph = headersFooters.OddHeader.AddParagraph();
		}
		if (headersFooters.OddHeader.Items.Count > 0 || headersFooters.OddHeader.HasWatermark)
		{
			flag2 = false;
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
			text = NextIdentifier();
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], text);
			RegisterHeaderFooter(headersFooters.OddHeader, WelriTec.Documents.HeaderFooterType.HeaderOdd, text);
			writer.aexs();
			// The placeholder is removed after RegisterHeaderFooter, so the odd header is left
			// with the items it had before.
			if (paragraph != null)
			{
				headersFooters.OddHeader.ChildObjects.Remove(paragraph);
				paragraph = null;
			}
		}
		// If flag2 is still true and the odd footer is empty, a paragraph is added to it; this one
		// is not tracked in the local and so is not removed.
		if (flag2 && headersFooters.OddFooter.Items.Count == 0)
		{
			headersFooters.OddFooter.AddParagraph();
		}
		// The odd footer reference is written last, and only when the footer has items by this
		// point.
		if (headersFooters.OddFooter.Items.Count > 0)
		{
			writer.aexu(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)]);
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], BookmarkStart.b("", _inUseBits));
			text = NextIdentifier();
			writer.aexr(BookmarkStart.b("", _inUseBits), namespaceMap[BookmarkStart.b("", _inUseBits)], text);
			RegisterHeaderFooter(headersFooters.OddFooter, WelriTec.Documents.HeaderFooterType.FooterOdd, text);
			writer.aexs();
			if (paragraph != null)
			{
				headersFooters.OddFooter.ChildObjects.Remove(paragraph);
				paragraph = null;
			}
		}
	}
}
