/*
 * Serializes a table of contents field and a section's properties through the shared xmlWriter,
 * and maps field types to the names used in field instruction text. Each writer method opens
 * elements and closes them in nested order, so the writer must be positioned where the caller
 * wants these elements to appear. The table of contents writer calls the name lookup to begin its
 * instruction text.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;

internal partial class sprố : IDisposable
{
	/// <summary>
	/// Writes two sibling elements, each beginning with run properties taken from the TOC field's
	/// character format. The first holds a child element with one attribute, plus a second
	/// attribute only when the field is locked. The second holds the instruction text: the TOC
	/// field type name followed by the formatting string.
	/// </summary>
	private void WriteTableOfContents(TableOfContent A_0)
	{
		xmlWriter.WriteStartElement("", "", "");
		WriteRunProperties(A_0.TOCField.CharacterFormat);
		xmlWriter.WriteStartElement("", "", "");
		xmlWriter.WriteAttributeString("", "", "", "");
		if (A_0.TOCField.IsLocked)
		{
			xmlWriter.WriteAttributeString("", "", "", "");
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement("", "", "");
		WriteRunProperties(A_0.TOCField.CharacterFormat);
		xmlWriter.WriteStartElement("", "", "");
		xmlWriter.WriteString(GetFieldTypeName(FieldType.FieldTOC));
		// The formatting string is refreshed right before it is read on the next line, so the
		// written text reflects the result of this call.
		A_0.UpdateFormattingString();
		// Concatenating with an empty string turns a null formatting string into empty text.
		xmlWriter.WriteString("" + A_0.FormattingString);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Returns the name for each listed field type. Any value not listed falls to the default and
	/// yields string.Empty, so the instruction text gets no name for that type. For example,
	/// FieldTOC returns the value that WriteTableOfContents writes first.
	/// </summary>
	private string GetFieldTypeName(FieldType A_0)
	{
		FieldType fieldType = A_0;
		switch (fieldType)
		{
		case FieldType.FieldRef:
			return "";
		case FieldType.FieldIndexEntry:
			return "";
		case FieldType.FieldSet:
			return "";
		case FieldType.FieldIf:
			return "";
		case FieldType.FieldIndex:
			return "";
		case FieldType.FieldStyleRef:
			return "";
		case FieldType.FieldSequence:
			return "";
		case FieldType.FieldTOC:
			return "";
		case FieldType.FieldInfo:
			return "";
		case FieldType.FieldTitle:
			return "";
		case FieldType.FieldSubject:
			return "";
		case FieldType.FieldAuthor:
			return "";
		case FieldType.FieldKeyWord:
			return "";
		case FieldType.FieldComments:
			return "";
		case FieldType.FieldLastSavedBy:
			return "";
		case FieldType.FieldCreateDate:
			return "";
		case FieldType.FieldSaveDate:
			return "";
		case FieldType.FieldPrintDate:
			return "";
		case FieldType.FieldRevisionNum:
			return "";
		case FieldType.FieldEditTime:
			return "";
		case FieldType.FieldNumPages:
			return "";
		case FieldType.FieldNumWords:
			return "";
		case FieldType.FieldNumChars:
			return "";
		case FieldType.FieldFileName:
			return "";
		case FieldType.FieldTemplate:
			return "";
		case FieldType.FieldDate:
			return "";
		case FieldType.FieldTime:
			return "";
		case FieldType.FieldPage:
			return "";
		case FieldType.FieldQuote:
			return "";
		case FieldType.FieldPageRef:
			return "";
		case FieldType.FieldAsk:
			return "";
		case FieldType.FieldFillIn:
			return "";
		case FieldType.FieldPrint:
			return "";
		case FieldType.FieldFormula:
			return "";
		case FieldType.FieldGoToButton:
			return "";
		case FieldType.FieldMacroButton:
			return "";
		case FieldType.FieldAutoNumOutline:
			return "";
		case FieldType.FieldAutoNumLegal:
			return "";
		case FieldType.FieldAutoNum:
			return "";
		case FieldType.FieldLink:
			return "";
		case FieldType.FieldSymbol:
			return "";
		case FieldType.FieldMergeField:
			return "";
		case FieldType.FieldUserName:
			return "";
		case FieldType.FieldUserInitials:
			return "";
		case FieldType.FieldUserAddress:
			return "";
		case FieldType.FieldBarCode:
			return "";
		case FieldType.FieldDocVariable:
			return "";
		case FieldType.FieldSection:
			return "";
		case FieldType.FieldSectionPages:
			return "";
		case FieldType.FieldIncludePicture:
			return "";
		case FieldType.FieldIncludeText:
			return "";
		case FieldType.FieldFileSize:
			return "";
		case FieldType.FieldFormTextInput:
			return "";
		case FieldType.FieldFormCheckBox:
			return "";
		case FieldType.FieldNoteRef:
			return "";
		case FieldType.FieldTOA:
			return "";
		case FieldType.FieldPrivate:
			return "";
		case FieldType.FieldAutoText:
			return "";
		case FieldType.FieldAddin:
			return "";
		case FieldType.FieldFormDropDown:
			return "";
		case FieldType.FieldAdvance:
			return "";
		case FieldType.FieldDocProperty:
			return "";
		case FieldType.FieldHyperlink:
			return "";
		case FieldType.FieldAutoTextList:
			return "";
		case FieldType.FieldListNum:
			return "";
		case FieldType.FieldBidiOutline:
			return "";
		case FieldType.FieldAddressBlock:
			return "";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Writes one section-properties element whose children follow the fixed order of the calls
	/// below, ending with the document grid.
	/// </summary>
	private void WriteSection(Section A_0)
	{
		xmlWriter.WriteStartElement("", "", "");
		WriteHeadersFooters(A_0.HeadersFooters);
		WriteSectionFormat(A_0, true);
		WriteSectionBreak(A_0.BreakCode);
		WritePageSetup(A_0.PageSetup);
		WriteColumns(A_0);
		WriteFormProtection(A_0);
		// A top-aligned section writes no vertical alignment element. Any other alignment writes
		// the element with the attribute chosen by the switch.
		if (A_0.PageSetup.VerticalAlignment != PageAlignment.Top)
		{
			xmlWriter.WriteStartElement("", "");
			PageAlignment pageAlignment = A_0.PageSetup.VerticalAlignment;
			switch (pageAlignment)
			{
			case PageAlignment.Top:
				xmlWriter.WriteAttributeString("", "", "");
				break;
			case PageAlignment.Middle:
				xmlWriter.WriteAttributeString("", "", "");
				break;
			case PageAlignment.Justified:
				xmlWriter.WriteAttributeString("", "", "");
				break;
			case PageAlignment.Bottom:
				xmlWriter.WriteAttributeString("", "", "");
				break;
			}
			xmlWriter.WriteEndElement();
		}
		// This child has no attributes or content. Its presence alone records that the first page
		// uses a different header and footer.
		if (A_0.PageSetup.DifferentFirstPageHeaderFooter)
		{
			xmlWriter.WriteStartElement("", "");
			xmlWriter.WriteEndElement();
		}
		WriteTextDirection(A_0);
		// As above, an empty element whose presence alone marks the section as bidirectional.
		if (A_0.PageSetup.Bidi)
		{
			xmlWriter.WriteStartElement("", "");
			xmlWriter.WriteEndElement();
		}
		WriteDocGrid(A_0);
		// Closes the element opened at the start of the method, so every helper call above writes
		// inside it.
		xmlWriter.WriteEndElement();
	}
}
