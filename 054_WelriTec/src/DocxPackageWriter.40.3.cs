/*
 * Writes parts of a document package through the shared writer and namespaceMap fields: the table
 * of contents field, a field value, and the section properties, each as an ordered series of
 * writer calls whose order is the order of the output. MoveParagraphChild moves a paragraph's
 * children from a given position onward into another paragraph. GetFieldTypeName supplies the name
 * text that WriteTableOfContents writes before the TOC formatting string.
 */
using System;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;


internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Runs source.Items.Count - index times and reads the child at the same position each time, so
	/// the loop depends on every pass taking that child out of source's position index; for
	/// example, 5 items and index 2 gives three passes, and an index at or past the count gives
	/// none.
	/// </summary>
	private void MoveParagraphChild(WelriTec.Documents.Paragraph target, WelriTec.Documents.Paragraph source, int index)
	{
		int num = source.Items.Count - index;
		for (int num2 = 0; num2 < num; num2++)
		{
			IDocumentObject documentObject = source.ChildObjects[index];
			// Merge fields count as Field but are left to the ordinary Add path below; other
			// fields and form fields take the inner-list path.
			bool isPlainField = documentObject is Field && !(documentObject is MergeField);
			if (isPlainField || documentObject is WelriTec.Fields.FormField)
			{
				// The inner list is changed directly on both sides, so the child is appended to
				// target and taken out of source without going through ChildObjects.Add.
				target.ChildObjects.InnerList.Add(documentObject);
				source.ChildObjects.InnerList.RemoveAt(index);
				// After the direct list change, ams is called on the newly appended last child
				// with target as its argument.
				target.LastChild.ams(target);
				ParagraphBase paragraphBase = documentObject as ParagraphBase;
				// A moved field starts where the previous child of target ends, or at 0 when it is
				// the only child; for example, a previous child with EndPos 12 gives StartPos 12.
				int startPos = 0;
				if (target.ChildObjects.Count > 1)
				{
					startPos = (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
				}
				paragraphBase.StartPos = startPos;
			}
			else
			{
				// Everything other than the fields above is handed to ChildObjects.Add.
				target.ChildObjects.Add(documentObject);
			}
		}
	}

	/// <summary>
	/// Makes the opening call chosen by option, then writes value, then calls vcq.
	/// </summary>
	private void WriteFieldValue(string value, bool option)
	{
		if (option)
		{
			this.writer.vcr(string.Empty, this.namespaceMap[string.Empty]);
		}
		else
		{
			this.writer.vcr(string.Empty, this.namespaceMap[string.Empty]);
		}
		this.writer.vcp(string.Empty, string.Empty, string.Empty, string.Empty);
		this.writer.vcp(value);
		this.writer.vcq();
	}

	/// <summary>
	/// Writes two sequences, each of two vco calls closed by two vcq calls; both sequences write
	/// the TOC field's character format, and the first also writes a second entry when the field is
	/// locked.
	/// </summary>
	private void WriteTableOfContents(TableOfContent toc)
	{
		this.writer.vco(string.Empty, string.Empty, this.namespaceMap[string.Empty]);
		this.WriteCharacterFormat(toc.TOCField.CharacterFormat);
		this.writer.vco(string.Empty, string.Empty, this.namespaceMap[string.Empty]);
		this.writer.vcp(string.Empty, string.Empty, this.namespaceMap[string.Empty], string.Empty);
		if (toc.TOCField.IsLocked)
		{
			this.writer.vcp(string.Empty, string.Empty, this.namespaceMap[string.Empty], string.Empty);
		}
		this.writer.vcq();
		this.writer.vcq();
		this.writer.vco(string.Empty, string.Empty, this.namespaceMap[string.Empty]);
		this.WriteCharacterFormat(toc.TOCField.CharacterFormat);
		this.writer.vco(string.Empty, string.Empty, this.namespaceMap[string.Empty]);
		// The type name comes from GetFieldTypeName for FieldTOC and is written ahead of the
		// formatting string.
		this.writer.vcp(this.GetFieldTypeName(FieldType.FieldTOC));
		// ij runs before FormattingString is read, so the string written is the one present after
		// ij.
		toc.ij();
		// Concatenating with string.Empty makes a null FormattingString come out as an empty
		// string.
		this.writer.vcp(string.Empty + toc.FormattingString);
		this.writer.vcq();
		this.writer.vcq();
	}

	/// <summary>
	/// Each listed field type, and any type not listed through the default branch, returns a string
	/// and never null.
	/// </summary>
	private string GetFieldTypeName(FieldType fieldType)
	{
		switch (fieldType)
		{
		case FieldType.FieldRef:
			return string.Empty;
		case FieldType.FieldIndexEntry:
			return string.Empty;
		case FieldType.FieldSet:
			return string.Empty;
		case FieldType.FieldIf:
			return string.Empty;
		case FieldType.FieldIndex:
			return string.Empty;
		case FieldType.FieldStyleRef:
			return string.Empty;
		case FieldType.FieldSequence:
			return string.Empty;
		case FieldType.FieldTOC:
			return string.Empty;
		case FieldType.FieldInfo:
			return string.Empty;
		case FieldType.FieldTitle:
			return string.Empty;
		case FieldType.FieldSubject:
			return string.Empty;
		case FieldType.FieldAuthor:
			return string.Empty;
		case FieldType.FieldKeyWord:
			return string.Empty;
		case FieldType.FieldComments:
			return string.Empty;
		case FieldType.FieldLastSavedBy:
			return string.Empty;
		case FieldType.FieldCreateDate:
			return string.Empty;
		case FieldType.FieldSaveDate:
			return string.Empty;
		case FieldType.FieldPrintDate:
			return string.Empty;
		case FieldType.FieldRevisionNum:
			return string.Empty;
		case FieldType.FieldEditTime:
			return string.Empty;
		case FieldType.FieldNumPages:
			return string.Empty;
		case FieldType.FieldNumWords:
			return string.Empty;
		case FieldType.FieldNumChars:
			return string.Empty;
		case FieldType.FieldFileName:
			return string.Empty;
		case FieldType.FieldTemplate:
			return string.Empty;
		case FieldType.FieldDate:
			return string.Empty;
		case FieldType.FieldTime:
			return string.Empty;
		case FieldType.FieldPage:
			return string.Empty;
		case FieldType.FieldQuote:
			return string.Empty;
		case FieldType.FieldPageRef:
			return string.Empty;
		case FieldType.FieldAsk:
			return string.Empty;
		case FieldType.FieldFillIn:
			return string.Empty;
		case FieldType.FieldPrint:
			return string.Empty;
		case FieldType.FieldFormula:
			return string.Empty;
		case FieldType.FieldGoToButton:
			return string.Empty;
		case FieldType.FieldMacroButton:
			return string.Empty;
		case FieldType.FieldAutoNumOutline:
			return string.Empty;
		case FieldType.FieldAutoNumLegal:
			return string.Empty;
		case FieldType.FieldAutoNum:
			return string.Empty;
		case FieldType.FieldLink:
			return string.Empty;
		case FieldType.FieldSymbol:
			return string.Empty;
		case FieldType.FieldMergeField:
			return string.Empty;
		case FieldType.FieldUserName:
			return string.Empty;
		case FieldType.FieldUserInitials:
			return string.Empty;
		case FieldType.FieldUserAddress:
			return string.Empty;
		case FieldType.FieldBarCode:
			return string.Empty;
		case FieldType.FieldDocVariable:
			return string.Empty;
		case FieldType.FieldSection:
			return string.Empty;
		case FieldType.FieldSectionPages:
			return string.Empty;
		case FieldType.FieldIncludePicture:
			return string.Empty;
		case FieldType.FieldIncludeText:
			return string.Empty;
		case FieldType.FieldFileSize:
			return string.Empty;
		case FieldType.FieldFormTextInput:
			return string.Empty;
		case FieldType.FieldFormCheckBox:
			return string.Empty;
		case FieldType.FieldNoteRef:
			return string.Empty;
		case FieldType.FieldTOA:
			return string.Empty;
		case FieldType.FieldPrivate:
			return string.Empty;
		case FieldType.FieldAutoText:
			return string.Empty;
		case FieldType.FieldAddin:
			return string.Empty;
		case FieldType.FieldFormDropDown:
			return string.Empty;
		case FieldType.FieldAdvance:
			return string.Empty;
		case FieldType.FieldDocProperty:
			return string.Empty;
		case FieldType.FieldHyperlink:
			return string.Empty;
		case FieldType.FieldAutoTextList:
			return string.Empty;
		case FieldType.FieldListNum:
			return string.Empty;
		case FieldType.FieldBidiOutline:
			return string.Empty;
		case FieldType.FieldAddressBlock:
			return string.Empty;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Writes the section properties inside one vco/vcq pair; the nested parts appear in the output
	/// in the order of these calls, so moving a call changes where its part is written.
	/// </summary>
	private void WriteSection2(Section section)
	{
		this.writer.vco(string.Empty, string.Empty, this.namespaceMap[string.Empty]);
		this.WriteHeadersFooters(section.HeadersFooters);
		this.WriteSectionNoteOptions(section, true);
		this.WriteSectionBreak(section.BreakCode);
		this.WritePageSetup(section.PageSetup);
		this.WriteColumns(section);
		this.WriteFormProtection(section);
		// The vertical alignment entry is written only when the alignment is not Top.
		if (section.PageSetup.VerticalAlignment != PageAlignment.Top)
		{
			this.writer.vcr(string.Empty, this.namespaceMap[string.Empty]);
			WelriTec.Documents.PageAlignment verticalAlignment = section.PageSetup.VerticalAlignment;
			// With no default branch, an alignment value other than the four listed writes only
			// the opening vcr and the closing vcq.
			switch (verticalAlignment)
			{
			case PageAlignment.Top:
				this.writer.vcq(string.Empty, this.namespaceMap[string.Empty], string.Empty);
				break;
			case PageAlignment.Middle:
				this.writer.vcq(string.Empty, this.namespaceMap[string.Empty], string.Empty);
				break;
			case PageAlignment.Justified:
				this.writer.vcq(string.Empty, this.namespaceMap[string.Empty], string.Empty);
				break;
			case PageAlignment.Bottom:
				this.writer.vcq(string.Empty, this.namespaceMap[string.Empty], string.Empty);
				break;
			}
			this.writer.vcq();
		}
		// The different first page flag and the Bidi flag below each write an empty open/close
		// pair, and only when the flag is true.
		if (section.PageSetup.DifferentFirstPageHeaderFooter)
		{
			this.writer.vcr(string.Empty, this.namespaceMap[string.Empty]);
			this.writer.vcq();
		}
		this.WriteTextDirection(section);
		if (section.PageSetup.Bidi)
		{
			this.writer.vcr(string.Empty, this.namespaceMap[string.Empty]);
			this.writer.vcq();
		}
		// Grid settings are the last part written before the section's closing vcq.
		this.WriteGridSettings(section);
		this.writer.vcq();
	}
}
