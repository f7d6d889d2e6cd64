/*
 * Writes a table of contents into the XML stream held by xmlWriter, as part of the partial
 * DocumentXmlWriter class. WriteTableOfContents writes two sibling elements, and each begins with
 * the TOC field's character format. The first element carries attributes, one of which is added
 * only when the field is locked. The second carries the field's instruction text, built from
 * GetFieldTypeKeyword's result for FieldTOC followed by the table's formatting string. Every
 * element name, attribute and literal comes from ClipboardData.b.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Fields;
using System;

internal partial class DocumentXmlWriter : IDisposable
{
	/// <summary>
	/// Both start elements are closed by matching WriteEndElement calls before returning, so the
	/// writer ends at the nesting depth it started at. Reading tableOfContent.TOCField requires a
	/// non-null tableOfContent and TOCField, or a NullReferenceException is thrown.
	/// </summary>
	private void WriteTableOfContents(TableOfContent tableOfContent)
	{
		// One selector value is passed to every ClipboardData.b call in this method, so changing
		// it alters every name and literal written here.
		int num = 16;
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num));
		// The character format is written as the first child of the outer element, ahead of the
		// nested element.
		WriteCharacterFormat3(tableOfContent.TOCField.CharacterFormat);
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num));
		xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num));
		// The optional attribute must be written while the nested element's start tag is still
		// open, because XmlWriter accepts attributes only before content or an end element.
		if (tableOfContent.TOCField.IsLocked)
		{
			xmlWriter.WriteAttributeString(ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num));
		}
		// WriteEndElement always closes the innermost open element, so this pair closes the nested
		// element first and then the outer one.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num));
		// The same character format is repeated so that the second element carries identical
		// formatting.
		WriteCharacterFormat3(tableOfContent.TOCField.CharacterFormat);
		xmlWriter.WriteStartElement(ClipboardData.b("", num), ClipboardData.b("", num), ClipboardData.b("", num));
		// The instruction text begins with the keyword for FieldTOC, and the formatting text is
		// appended to it.
		xmlWriter.WriteString(GetFieldTypeKeyword(FieldType.FieldTOC));
		// ddj is invoked before FormattingString is read, so anything it changes on the table is
		// in place when the string is appended.
		tableOfContent.ddj();
		// In C#, a null FormattingString concatenates as empty, so only the prefix from
		// ClipboardData.b would be written in that case.
		xmlWriter.WriteString(ClipboardData.b("", num) + tableOfContent.FormattingString);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Maps a field type to the keyword written at the start of a field instruction. Each listed
	/// case returns ClipboardData.b's result for the same selector, and any type not listed falls
	/// through to the default branch.
	/// </summary>
	private string GetFieldTypeKeyword(FieldType fieldType)
	{
		// This selector is shared by every case in the switch.
		int num = 0;
		switch (fieldType)
		{
		case FieldType.FieldRevisionNum:
			return ClipboardData.b("", num);
		case FieldType.FieldNumPages:
			return ClipboardData.b("", num);
		case FieldType.FieldDocVariable:
			return ClipboardData.b("", num);
		case FieldType.FieldSymbol:
			return ClipboardData.b("", num);
		case FieldType.FieldAsk:
			return ClipboardData.b("", num);
		case FieldType.FieldRef:
			return ClipboardData.b("", num);
		case FieldType.FieldUserInitials:
			return ClipboardData.b("", num);
		case FieldType.FieldNumWords:
			return ClipboardData.b("", num);
		case FieldType.FieldIf:
			return ClipboardData.b("", num);
		case FieldType.FieldTOA:
			return ClipboardData.b("", num);
		case FieldType.FieldBidiOutline:
			return ClipboardData.b("", num);
		case FieldType.FieldInfo:
			return ClipboardData.b("", num);
		case FieldType.FieldTOC:
			return ClipboardData.b("", num);
		case FieldType.FieldStyleRef:
			return ClipboardData.b("", num);
		case FieldType.FieldDate:
			return ClipboardData.b("", num);
		case FieldType.FieldComments:
			return ClipboardData.b("", num);
		case FieldType.FieldFillIn:
			return ClipboardData.b("", num);
		case FieldType.FieldIndex:
			return ClipboardData.b("", num);
		case FieldType.FieldTitle:
			return ClipboardData.b("", num);
		case FieldType.FieldAutoTextList:
			return ClipboardData.b("", num);
		case FieldType.FieldAdvance:
			return ClipboardData.b("", num);
		case FieldType.FieldUserName:
			return ClipboardData.b("", num);
		case FieldType.FieldFormTextInput:
			return ClipboardData.b("", num);
		case FieldType.FieldBarCode:
			return ClipboardData.b("", num);
		case FieldType.FieldSet:
			return ClipboardData.b("", num);
		case FieldType.FieldAutoNumOutline:
			return ClipboardData.b("", num);
		case FieldType.FieldDocProperty:
			return ClipboardData.b("", num);
		case FieldType.FieldPrivate:
			return ClipboardData.b("", num);
		case FieldType.FieldHyperlink:
			return ClipboardData.b("", num);
		case FieldType.FieldTime:
			return ClipboardData.b("", num);
		case FieldType.FieldSectionPages:
			return ClipboardData.b("", num);
		case FieldType.FieldUserAddress:
			return ClipboardData.b("", num);
		case FieldType.FieldAddin:
			return ClipboardData.b("", num);
		case FieldType.FieldCreateDate:
			return ClipboardData.b("", num);
		case FieldType.FieldAutoNumLegal:
			return ClipboardData.b("", num);
		case FieldType.FieldAutoNum:
			return ClipboardData.b("", num);
		case FieldType.FieldIncludePicture:
			return ClipboardData.b("", num);
		case FieldType.FieldSection:
			return ClipboardData.b("", num);
		case FieldType.FieldLink:
			return ClipboardData.b("", num);
		case FieldType.FieldPageRef:
			return ClipboardData.b("", num);
		case FieldType.FieldFileSize:
			return ClipboardData.b("", num);
		case FieldType.FieldTemplate:
			return ClipboardData.b("", num);
		case FieldType.FieldSubject:
			return ClipboardData.b("", num);
		case FieldType.FieldAuthor:
			return ClipboardData.b("", num);
		case FieldType.FieldNoteRef:
			return ClipboardData.b("", num);
		case FieldType.FieldFileName:
			return ClipboardData.b("", num);
		case FieldType.FieldGoToButton:
			return ClipboardData.b("", num);
		case FieldType.FieldFormDropDown:
			return ClipboardData.b("", num);
		case FieldType.FieldSave:
			return ClipboardData.b("", num);
		case FieldType.FieldKeyWord:
			return ClipboardData.b("", num);
		case FieldType.FieldNumChars:
			return ClipboardData.b("", num);
		case FieldType.FieldFormula:
			return ClipboardData.b("", num);
		case FieldType.FieldQuote:
			return ClipboardData.b("", num);
		case FieldType.FieldFormCheckBox:
			return ClipboardData.b("", num);
		case FieldType.FieldPage:
			return ClipboardData.b("", num);
		case FieldType.FieldEditTime:
			return ClipboardData.b("", num);
		case FieldType.FieldAddressBlock:
			return ClipboardData.b("", num);
		case FieldType.FieldPrint:
			return ClipboardData.b("", num);
		case FieldType.FieldIncludeText:
			return ClipboardData.b("", num);
		case FieldType.FieldIndexEntry:
			return ClipboardData.b("", num);
		case FieldType.FieldMergeField:
			return ClipboardData.b("", num);
		case FieldType.FieldMacroButton:
			return ClipboardData.b("", num);
		case FieldType.FieldAutoText:
			return ClipboardData.b("", num);
		case FieldType.FieldPrintDate:
			return ClipboardData.b("", num);
		case FieldType.FieldListNum:
			return ClipboardData.b("", num);
		case FieldType.FieldLastSavedBy:
			return ClipboardData.b("", num);
		case FieldType.FieldSaveDate:
			return ClipboardData.b("", num);
		case FieldType.FieldSequence:
			return ClipboardData.b("", num);
		// Unlisted field types return string.Empty instead of throwing, so callers can receive an
		// empty keyword and should not rely on a non-empty result.
		default:
			return string.Empty;
		}
	}
}
