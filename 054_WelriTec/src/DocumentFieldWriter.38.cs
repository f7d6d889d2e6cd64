/*
 * Serializes parts of a document as XML through the shared writer, looking up each element's
 * namespace in namespaceMap, and moves children between paragraphs. MoveParagraphChild shifts the
 * trailing children of one paragraph into another. Fields that it moves by hand get a start
 * position that follows the sibling before them. WriteTableOfContents emits two element groups,
 * each led by the field's character properties; the second carries the code from GetFieldCode for
 * FieldTOC and the formatting string. WriteSection writes a section's properties, and when they
 * hold a format change it calls itself once with the shared inRevisionBlock flag set.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Moves the children from position index to the end of source into target, appending them to
	/// target in order.
	/// </summary>
	private void MoveParagraphChild(Paragraph target, Paragraph source, int index)
	{
		// The count is fixed before the loop: 5 items with index 2 gives 3 passes. Each pass reads
		// the child at the same position index, and in the field branch RemoveAt brings the next
		// child into that position.
		int count = source.Items.Count - index;
		for (int i = 0; i < count; i++)
		{
			IDocumentObject child = source.ChildObjects[index];
			// Plain fields other than merge fields, and form fields, skip ChildObjects.Add and go
			// straight into the inner lists. Removal from source and the aou call on the new last
			// child are therefore done here by hand.
			if ((child is Field && !(child is MergeField)) || child is FormField)
			{
				target.ChildObjects.InnerList.Add((object)child);
				source.ChildObjects.InnerList.RemoveAt(index);
				target.LastChild.aou(target);
				ParagraphBase item = child as ParagraphBase;
				// The moved field starts where the sibling before it in target ends; a sibling
				// with EndPos 40 gives StartPos 40. The count already includes the new child, so
				// more than one means such a sibling sits at Count - 2; otherwise the start stays
				// 0.
				int startPos = 0;
				if (target.ChildObjects.Count > 1)
				{
					startPos = (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
				}
				item.StartPos = startPos;
			}
			else
			{
				// Other children go through ChildObjects.Add, unlike the branch above.
				target.ChildObjects.Add(child);
			}
		}
	}

	/// <summary>
	/// Writes the text as one element with a single attribute, opened, filled and closed within
	/// this call so no element is left open.
	/// </summary>
	private void WriteTextRun(string text, bool deleted)
	{
		if (deleted)
		{
			writer.StartElementInNamespace(BookmarkStart.b("movetable7", 16), namespaceMap[BookmarkStart.b("movetable7", 16)]);
		}
		else
		{
			writer.StartElementInNamespace(BookmarkStart.b("movetable7", 16), namespaceMap[BookmarkStart.b("movetable7", 16)]);
		}
		writer.WriteFullAttribute(BookmarkStart.b("movetable7", 16), BookmarkStart.b("movetable8", 16), BookmarkStart.b("YieldColor", 16), BookmarkStart.b("inlinergb", 16));
		writer.AddText(text);
		writer.EndElement();
	}

	private void WriteTableOfContents(TableOfContent toc)
	{
		// The first group holds the field's character properties, then an inner element whose
		// attributes depend on the field's state.
		writer.StartFullElement(BookmarkStart.b("MergeLink", 11), BookmarkStart.b("movetable1", 11), namespaceMap[BookmarkStart.b("movetable1", 11)]);
		WriteCharacterProperties(toc.TOCField.CharacterFormat);
		writer.StartFullElement(BookmarkStart.b("MergeLink", 11), BookmarkStart.b("movetable1", 11), namespaceMap[BookmarkStart.b("movetable1", 11)]);
		writer.WriteFullAttribute(BookmarkStart.b("MergeLink", 11), BookmarkStart.b("movetable1", 11), namespaceMap[BookmarkStart.b("movetable1", 11)], BookmarkStart.b("ApplyFormation", 11));
		// The extra attribute is written only for a locked field; an unlocked field gets just the
		// one above.
		if (toc.TOCField.IsLocked)
		{
			writer.WriteFullAttribute(BookmarkStart.b("MergeLink", 11), BookmarkStart.b("movetable1", 11), namespaceMap[BookmarkStart.b("movetable1", 11)], BookmarkStart.b("ApplyFormation", 11));
		}
		writer.EndElement();
		writer.EndElement();
		// The second group repeats the same character properties ahead of the field code text.
		writer.StartFullElement(BookmarkStart.b("MergeLink", 11), BookmarkStart.b("movetable1", 11), namespaceMap[BookmarkStart.b("movetable1", 11)]);
		WriteCharacterProperties(toc.TOCField.CharacterFormat);
		writer.StartFullElement(BookmarkStart.b("MergeLink", 11), BookmarkStart.b("movetable1", 11), namespaceMap[BookmarkStart.b("movetable1", 11)]);
		writer.AddText(GetFieldCode(FieldType.FieldTOC));
		// toc.aci() runs after the field code is written and before FormattingString is read. The
		// formatting string is then joined to a fixed prefix and written by one AddText call.
		toc.aci();
		writer.AddText(BookmarkStart.b("movetable6", 11) + toc.FormattingString);
		writer.EndElement();
		writer.EndElement();
	}

	/// <summary>
	/// Maps a field type to its code text through a switch; WriteTableOfContents calls it with
	/// FieldTOC.
	/// </summary>
	private string GetFieldCode(FieldType fieldType)
	{
		switch (fieldType)
		{
		case FieldType.FieldRef:
			return BookmarkStart.b("", 13);
		case FieldType.FieldIndexEntry:
			return BookmarkStart.b("embedd.bin", 13);
		case FieldType.FieldSet:
			return BookmarkStart.b("", 13);
		case FieldType.FieldIf:
			return BookmarkStart.b("", 13);
		case FieldType.FieldIndex:
			return BookmarkStart.b("", 13);
		case FieldType.FieldStyleRef:
			return BookmarkStart.b("", 13);
		case FieldType.FieldSequence:
			return BookmarkStart.b("", 13);
		case FieldType.FieldTOC:
			return BookmarkStart.b("core.xml", 13);
		case FieldType.FieldInfo:
			return BookmarkStart.b("res.doc", 13);
		case FieldType.FieldTitle:
			return BookmarkStart.b("WelriTec.Abstract.dll", 13);
		case FieldType.FieldSubject:
			return BookmarkStart.b("", 13);
		case FieldType.FieldAuthor:
			return BookmarkStart.b("", 13);
		case FieldType.FieldKeyWord:
			return BookmarkStart.b("", 13);
		case FieldType.FieldComments:
			return BookmarkStart.b("", 13);
		case FieldType.FieldLastSavedBy:
			return BookmarkStart.b("", 13);
		case FieldType.FieldCreateDate:
			return BookmarkStart.b("", 13);
		case FieldType.FieldSaveDate:
			return BookmarkStart.b("", 13);
		case FieldType.FieldPrintDate:
			return BookmarkStart.b("", 13);
		case FieldType.FieldRevisionNum:
			return BookmarkStart.b("setting.xml", 13);
		case FieldType.FieldEditTime:
			return BookmarkStart.b("", 13);
		case FieldType.FieldNumPages:
			return BookmarkStart.b("", 13);
		case FieldType.FieldNumWords:
			return BookmarkStart.b("", 13);
		case FieldType.FieldNumChars:
			return BookmarkStart.b("", 13);
		case FieldType.FieldFileName:
			return BookmarkStart.b("", 13);
		case FieldType.FieldTemplate:
			return BookmarkStart.b("", 13);
		case FieldType.FieldDate:
			return BookmarkStart.b("", 13);
		case FieldType.FieldTime:
			return BookmarkStart.b("", 13);
		case FieldType.FieldPage:
			return BookmarkStart.b("", 13);
		case FieldType.FieldQuote:
			return BookmarkStart.b("", 13);
		case FieldType.FieldPageRef:
			return BookmarkStart.b("", 13);
		case FieldType.FieldAsk:
			return BookmarkStart.b("", 13);
		case FieldType.FieldFillIn:
			return BookmarkStart.b("", 13);
		case FieldType.FieldPrint:
			return BookmarkStart.b("Settings.bin", 13);
		case FieldType.FieldFormula:
			return BookmarkStart.b("image.png", 13);
		case FieldType.FieldGoToButton:
			return BookmarkStart.b("Kpathsea.dll", 13);
		case FieldType.FieldMacroButton:
			return BookmarkStart.b("WelriTec.Strings.EN.resources.dll", 13);
		case FieldType.FieldAutoNumOutline:
			return BookmarkStart.b("theme1.xml", 13);
		case FieldType.FieldAutoNumLegal:
			return BookmarkStart.b("", 13);
		case FieldType.FieldAutoNum:
			return BookmarkStart.b("", 13);
		case FieldType.FieldLink:
			return BookmarkStart.b("app.xml", 13);
		case FieldType.FieldSymbol:
			return BookmarkStart.b("", 13);
		case FieldType.FieldMergeField:
			return BookmarkStart.b("", 13);
		case FieldType.FieldUserName:
			return BookmarkStart.b("", 13);
		case FieldType.FieldUserInitials:
			return BookmarkStart.b("Styles.xml", 13);
		case FieldType.FieldUserAddress:
			return BookmarkStart.b("image.bmp", 13);
		case FieldType.FieldBarCode:
			return BookmarkStart.b("document.xml", 13);
		case FieldType.FieldDocVariable:
			return BookmarkStart.b("", 13);
		case FieldType.FieldSection:
			return BookmarkStart.b("image.jpeg", 13);
		case FieldType.FieldSectionPages:
			return BookmarkStart.b("", 13);
		case FieldType.FieldIncludePicture:
			return BookmarkStart.b("", 13);
		case FieldType.FieldIncludeText:
			return BookmarkStart.b("docProps/thumbnail.jpeg", 13);
		case FieldType.FieldFileSize:
			return BookmarkStart.b("", 13);
		case FieldType.FieldFormTextInput:
			return BookmarkStart.b("image.tif", 13);
		case FieldType.FieldFormCheckBox:
			return BookmarkStart.b("", 13);
		case FieldType.FieldNoteRef:
			return BookmarkStart.b("res.dll", 13);
		case FieldType.FieldTOA:
			return BookmarkStart.b("", 13);
		case FieldType.FieldPrivate:
			return BookmarkStart.b("", 13);
		case FieldType.FieldAutoText:
			return BookmarkStart.b("", 13);
		case FieldType.FieldAddin:
			return BookmarkStart.b("", 13);
		case FieldType.FieldFormDropDown:
			return BookmarkStart.b("", 13);
		case FieldType.FieldAdvance:
			return BookmarkStart.b("", 13);
		case FieldType.FieldDocProperty:
			return BookmarkStart.b("", 13);
		case FieldType.FieldHyperlink:
			return BookmarkStart.b("", 13);
		case FieldType.FieldAutoTextList:
			return BookmarkStart.b("", 13);
		case FieldType.FieldListNum:
			return BookmarkStart.b("", 13);
		case FieldType.FieldBidiOutline:
			return BookmarkStart.b("WelriTec.Presentation.dll", 13);
		case FieldType.FieldAddressBlock:
			return BookmarkStart.b("Chart/colors0.xml", 13);
		// Any FieldType without a case here yields string.Empty instead of throwing.
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Writes one section's property element. The element opened first is closed by the final
	/// EndElement, and every step in between writes inside it.
	/// </summary>
	private void WriteSection(Section section)
	{
		writer.StartFullElement(BookmarkStart.b("MergeLink", 2), BookmarkStart.b("movetable1", 2), namespaceMap[BookmarkStart.b("movetable1", 2)]);
		SectionProperties sectionProperties = section.SectPr;
		// When inRevisionBlock is set, the properties come from the format revision and headers
		// and footers are skipped. Headers and footers are therefore written only while the flag
		// is false.
		if (inRevisionBlock)
		{
			sectionProperties = section.SectPr.FormatRevision.abvj() as SectionProperties;
		}
		else
		{
			WriteHeadersAndFooters(section.HeadersFooters);
		}
		// Because the writer emits in call order, the order of these calls sets the order of the
		// child elements.
		WriteSection(section, true);
		WriteSectionBreak(sectionProperties.agvc());
		WriteSectionBody(sectionProperties);
		WriteColumns(section);
		WriteFormProtection(section);
		// Each flag check like this writes an empty element only when its flag is set, so a
		// cleared flag leaves no element at all.
		if (sectionProperties.agws())
		{
			writer.StartElementInNamespace(BookmarkStart.b("movetable7", 2), namespaceMap[BookmarkStart.b("movetable7", 2)]);
			writer.EndElement();
		}
		// An alignment of Top writes nothing; any other alignment opens an element, and the switch
		// picks its attribute.
		if (sectionProperties.agwm() != PageAlignment.Top)
		{
			writer.StartElementInNamespace(BookmarkStart.b("movetable7", 2), namespaceMap[BookmarkStart.b("movetable7", 2)]);
			switch (sectionProperties.agwm())
			{
			case PageAlignment.Top:
				writer.WriteEncodedAttribute(BookmarkStart.b("MergeLink", 2), namespaceMap[BookmarkStart.b("movetable1", 2)], BookmarkStart.b("Hyperlink", 2));
				break;
			case PageAlignment.Middle:
				writer.WriteEncodedAttribute(BookmarkStart.b("MergeLink", 2), namespaceMap[BookmarkStart.b("movetable1", 2)], BookmarkStart.b("Hyperlink", 2));
				break;
			case PageAlignment.Justified:
				writer.WriteEncodedAttribute(BookmarkStart.b("MergeLink", 2), namespaceMap[BookmarkStart.b("movetable1", 2)], BookmarkStart.b("Hyperlink", 2));
				break;
			case PageAlignment.Bottom:
				writer.WriteEncodedAttribute(BookmarkStart.b("MergeLink", 2), namespaceMap[BookmarkStart.b("movetable1", 2)], BookmarkStart.b("Hyperlink", 2));
				break;
			}
			writer.EndElement();
		}
		if (sectionProperties.agvd())
		{
			writer.StartElementInNamespace(BookmarkStart.b("movetable7", 2), namespaceMap[BookmarkStart.b("movetable7", 2)]);
			writer.EndElement();
		}
		WriteTextDirection(section);
		if (sectionProperties.agwj())
		{
			writer.StartElementInNamespace(BookmarkStart.b("movetable7", 2), namespaceMap[BookmarkStart.b("movetable7", 2)]);
			writer.EndElement();
		}
		WriteGridLayout(section);
		// Trace: on the outer call the flag is false, so a changed format sets it, writes the
		// revision and calls WriteSection again. That inner call reads properties from
		// FormatRevision and skips headers and footers. It cannot recurse again because the flag
		// is already true.
		if (sectionProperties.IsChangedFormat && !inRevisionBlock)
		{
			inRevisionBlock = true;
			WriteRevision(BookmarkStart.b("movetable9", 2), sectionProperties.FormatRevision);
			WriteSection(section);
			// The flag is cleared only after this EndElement, so later sections are written
			// outside the revision pass.
			writer.EndElement();
			inRevisionBlock = false;
		}
		writer.EndElement();
	}
}
