using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
#if WELRITEC_TEXTBOXPARSER_17_REPEATS // GetContentKind, ReadParagraphBody, ReadParagraphItems, ProcessFieldInstruction, ProcessFieldElement, HasTocElement: repeats of DocxReader.ReadRubyContainer ParseRubyAlign/ReadRubyContainer/ReadRubyText/ProcessFieldContent/ReadFieldInstruction/HasDocumentElement, called only from TextBoxParser.16 (out) and DocxReader.ParseVerticalOrigin ReadStyledTextRun (no built caller); the docx load (WordXmlReader.7.3 ReadRunElement, DocxReader.ReadRun ReadTextRun) reaches the .ReadRubyContainer ones; ProcessTocField below stays
	private RubyAlign GetContentKind(string tagName)
	{
		switch (tagName)
		{
			case "footnote":
				{
					return RubyAlign.DistributeLetter;
				}

			case "endnote":
				return RubyAlign.DistributeSpace;

			case "tc":
				return RubyAlign.Left;

			case "hlinkClick":
				return RubyAlign.Right;

			case "m:oMath":
				return RubyAlign.RightVertical;

			case "m:oMathPara":
				return RubyAlign.Center;

			default:
				break;
		}
		return RubyAlign.Center;
	}

	private void ReadParagraphBody(XmlReader node, RubyAnnotation ruby, ParagraphItemCollection ownerBase)
	{
		if (node.IsEmptyElement)
		{
			return;
		}
		string endTagName = node.LocalName;
		node.Read();
		SkipWhitespace(node);
		while (node.LocalName != endTagName)
		{
			if (node.LocalName == "")
			{
				ReadRunElement(node, ownerBase, true, false, ruby);
			}
			node.Read();
		}
	}

	private void ReadParagraphItems(XmlReader node, RubyAnnotation ruby, ParagraphItemCollection ownerBase)
	{
		if (node.IsEmptyElement)
		{
			return;
		}
		string endTagName = node.LocalName;
		node.Read();
		SkipWhitespace(node);
		while (node.LocalName != endTagName)
		{
			if (node.LocalName == "")
			{
				ReadRunElement(node, ownerBase, false, true, ruby);
			}
			node.Read();
		}
	}

	private void ProcessFieldInstruction(XmlReader node, ParagraphItemCollection OwnerBase)
	{
		string fieldText = node.ReadString();
		if (fieldText == null || fieldText == string.Empty)
		{
			return;
		}

		Field newField = CreateField(fieldText);
		if (fieldBegun || CurrentField == null || (IsFormField() && newField == CurrentField))
		{
			if (newField.Type == FieldType.FieldMergeField)
			{
				fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
				if (characterFormat != null)
				{
					newField.ApplyCharacterFormat(characterFormat);
				}
				newField.IsLocked = isFieldEnd;
				isFieldEnd = false;
				AppendItem(newField, OwnerBase);
				FieldStack.Push(newField);
				return;
			}

			newField.Code = fieldText;
			FormField lastFormField = OwnerBase.LastItem as FormField;
			if (lastFormField != null && lastFormField.Type == newField.Type && lastFormField.Code != newField.Code)
			{
				lastFormField.Code = lastFormField.Code + newField.Code;
				return;
			}

			fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
			if (characterFormat != null)
			{
				newField.ApplyCharacterFormat(characterFormat);
			}
			newField.IsLocked = isFieldEnd;
			isFieldEnd = false;
			AppendItem(newField, OwnerBase);
			ApplyRevisionMarks(newField);
			if (!(newField is FormField))
			{
				FieldStack.Push(newField);
			}
			return;
		}

		ParagraphBase lastItem = OwnerBase.LastItem as ParagraphBase;
		IDocumentObject bookmarkEnds = SkipBookmarks(CurrentField.NextSibling);
		int fieldIndex = -1;
		if (CurrentField != null && bookmarkEnds == null)
		{
			lastItem = CurrentField;
			if (CurrentField.NextSibling == null)
			{
				fieldIndex = OwnerBase.IndexOf(CurrentField);
			}
			else
			{
				fieldIndex = OwnerBase.IndexOf(OwnerBase.LastItem);
			}
		}

		if ((fieldCharType == FieldCharType.Seperate || fieldCharType == FieldCharType.SimpleField)
			&& lastItem is MergeField)
		{
			Field mergeField = CurrentField;
			mergeField.Text = mergeField.Text + fieldText;
			if (characterFormat != null)
			{
				CurrentField.ApplyCharacterFormat(characterFormat);
			}
			return;
		}

		if (CurrentField != null
			&& ((fieldIndex >= 0 && fieldIndex == OwnerBase.Count - 1) || IsFormField())
			&& fieldCharType != FieldCharType.Seperate
			&& ((characterFormat != null && CurrentField.CharacterFormat.IsSameAs(characterFormat))
				|| string.IsNullOrEmpty(CurrentField.Code)
				|| CurrentField.Type == FieldType.FieldMergeField
				|| CurrentField.Type == FieldType.FieldTOC))
		{
			Field currentField = CurrentField;
			currentField.Code = currentField.Code + fieldText;
			if (CurrentField.Type != FieldType.FieldUnknown)
			{
				if (IsFormField())
				{
					OwnerBase.Add(CurrentField);
				}
				return;
			}

			Field replacedField = FieldStack.Pop();
			OwnerBase.Remove(replacedField);
			replacedField = CreateField(replacedField.Code);
			if (characterFormat != null)
			{
				replacedField.ApplyCharacterFormat(characterFormat);
			}
			replacedField.IsLocked = isFieldEnd;
			isFieldEnd = false;
			OwnerBase.Add(replacedField);
			if (CurrentField != replacedField)
			{
				FieldStack.Push(replacedField);
			}
			return;
		}

		if (CurrentField != null && fieldCharType != FieldCharType.Seperate)
		{
			Field previousField = CurrentField;
			string fieldCode = previousField.Code + fieldText;
			if (CurrentField.Type == FieldType.FieldUnknown)
			{
				Field replacedField = FieldStack.Pop();
				int insertIndex = replacedField.Index;
				ParagraphItemCollection ownerItems = replacedField.OwnerParagraph.Items;
				ownerItems.Remove(replacedField);
				replacedField = CreateField(fieldCode);
				replacedField.Code = previousField.Code;
				replacedField.ApplyCharacterFormat(previousField.CharacterFormat);
				replacedField.IsLocked = isFieldEnd;
				isFieldEnd = false;
				ownerItems.Insert(insertIndex, replacedField);
				if (CurrentField != replacedField)
				{
					FieldStack.Push(replacedField);
				}
			}
		}

		if (CurrentField.Type == FieldType.FieldMergeField)
		{
			CurrentField.Code += fieldText;
			int startIndex = CurrentField.Index;
			if (OwnerBase.Count > startIndex + 1)
			{
				OwnerBase.RemoveAt(startIndex + 1);
			}
			return;
		}

		TextRange textRange = new TextRange(document);
		if (characterFormat != null)
		{
			textRange.ApplyCharacterFormat(characterFormat);
		}
		textRange.Text = fieldText;
		AppendItem(textRange, OwnerBase);
	}

	private void ProcessFieldElement(XmlReader node, ParagraphItemCollection OwnerBase)
	{
		string attrValue = node.GetAttribute("w:name", (namespaceUris[""]));
		string lockValue = node.GetAttribute("w:name", (namespaceUris[""]));

		if (attrValue == "" && lockValue != null)
		{
			isFieldEnd = IsKnownTableElement(lockValue);
		}

		if (attrValue == null)
		{
			return;
		}

		Stream content = CopyNodeToStream(node);
		if (HasTocElement(content))
		{
			XmlReader contentReader = DocumentIoHelpers.CreateXmlReader(content);
			ReadFieldXml(contentReader, OwnerBase);
			return;
		}

		if (attrValue == "")
		{
			BeginField();
		}
		else if (attrValue == "separate")
		{
			ProcessTocField(OwnerBase);
		}
		else if (attrValue == "")
		{
			ProcessFields(OwnerBase);
		}
	}

	private bool HasTocElement(Stream stream)
	{
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		while (reader.Read())
		{
			if (reader.LocalName == "")
			{
				return true;
			}
		}
		return false;
	}
#endif

	private void ProcessTocField(ParagraphItemCollection OwnerBase)
	{
		fieldBegun = false;
		fieldCharType = FieldCharType.Seperate;
		ParagraphBase tempF = OwnerBase.LastItem as ParagraphBase;
		if (CurrentField != null)
		{
			tempF = CurrentField;
		}

		if ((tempF is Field || tempF is TextRange) && !(tempF is MergeField))
		{
			bool isToc = tempF is Field && (tempF as Field).Type == FieldType.FieldTOC;
			bool isText = tempF is TextRange;
			string fieldCode = fieldCodeBuffer.ToString();

			if (isToc)
			{
				if (tempF.Owner == null)
				{
					return;
				}
				Field paragraphB = tempF as Field;
				paragraphB.UpdateFieldCode(paragraphB.Code);
				TableOfContent toc = new TableOfContent(document, CurrentField.FormattingString);
				document.TOC = toc;
				toc.FormattingString = CurrentField.FormattingString;
				OwnerBase.Remove(tempF);
				AppendItem(toc, OwnerBase);
				if (OwnerBase.OwnerBase is Paragraph)
				{
					(OwnerBase.OwnerBase as Paragraph).IsTOCPara = true;
				}
				else
				{
					(OwnerBase.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
				}
				tempF = toc.TOCField;
			}
			else if (!isText)
			{
				Field field = tempF as Field;
				if (field != null && field.FormattingString.Contains(fieldCode))
				{
					field.FormattingString = field.FormattingString + fieldCodeBuffer;
				}
			}

			FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
			AddParagraphItem(separator, OwnerBase);
			if (tempF is Field)
			{
				(tempF as Field).Separator = separator;
			}
			return;
		}

		if (tempF is MergeField && fieldCodeBuffer.Length > 0)
		{
			MergeField tempMergeField = tempF as MergeField;
			string mergeFieldName = tempMergeField.FieldName;
			tempMergeField.UpdateFieldCode(tempMergeField.Value + fieldCodeBuffer.ToString());
			if (!string.IsNullOrEmpty(mergeFieldName))
			{
				tempMergeField.FieldName = mergeFieldName;
			}
			fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
		}
	}
}
