/*
 * Writes document content as WordprocessingML-style XML through the shared xmlWriter.
 * WriteFormattedText splits a string at control characters, writing each plain segment through
 * WriteTextRun and each control character as an empty element for a break, tab, non-breaking
 * hyphen, positional tab or symbol. WriteTableOfContents wraps a simple TOC field in a structured
 * document tag. MoveParagraphItems shifts a paragraph's trailing children into another paragraph.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WriteFormattedText(string text, bool asRun)
	{
		// Any of these characters ends the current text segment and is written as an empty element
		// instead of as text.
		char[] specialChars = new char[6]
		{
			'\f',
			'\v',
			'\t',
			'\u001e',
			'\u001f',
			'\u0003'
		};
		int start = 0;
		int index = text.IndexOfAny(specialChars);
		while (index != -1)
		{
			// start stays 0 because text is cut after each match, so index is also the segment
			// length; for "a\tb" the first pass writes "a" and a tab element, and "b" is written
			// after the loop.
			string str = text.Substring(start, index);
			char ch = text[index];
			if (str != string.Empty)
			{
				WriteTextRun(str, asRun);
			}
			switch (ch)
			{
			case '\u0003':
				xmlWriter.WriteStartElement("w:br", "");
				xmlWriter.WriteEndElement();
				break;
			case '\t':
				xmlWriter.WriteStartElement(string.Empty, "w:tab", "");
				xmlWriter.WriteEndElement();
				break;
			case '\v':
				xmlWriter.WriteStartElement(string.Empty, "w:noBreakHyphen", "");
				xmlWriter.WriteEndElement();
				break;
			case '\f':
				xmlWriter.WriteStartElement(string.Empty, "w:br", "");
				xmlWriter.WriteAttributeString(string.Empty, "type", "", "page");
				xmlWriter.WriteEndElement();
				break;
			case '\u001e':
				xmlWriter.WriteStartElement("w:ptab", "");
				xmlWriter.WriteEndElement();
				break;
			case '\u001f':
				xmlWriter.WriteStartElement("w:sym", "");
				xmlWriter.WriteEndElement();
				break;
			}
			// Dropping the written prefix and its control character lets the next search start
			// from the beginning of text again.
			text = text.Substring(index + 1);
			index = text.IndexOfAny(specialChars);
		}
		if (text != string.Empty)
		{
			WriteTextRun(text, asRun);
		}
	}

	private void MoveParagraphItems(Paragraph target, Paragraph source, int index)
	{
		// The count is fixed up front while index stays the same; in the first branch each removal
		// at index shifts the next item into that position.
		int num = source.Items.Count - index;
		for (int num2 = 0; num2 < num; num2++)
		{
			IDocumentObject obj = source.ChildObjects[index];
			if ((obj is Field && !(obj is MergeField)) || obj is FormField)
			{
				target.ChildObjects.InnerList.Add(obj);
				source.ChildObjects.InnerList.RemoveAt(index);
				// The moved field's start position is taken from the end position of the item just
				// before it in target.
				int previous = target.ChildObjects.InnerList.Count - 2;
				(obj as ParagraphBase).StartPos = (target.ChildObjects.InnerList[previous] as ParagraphBase).EndPos;
			}
			else
			{
				target.ChildObjects.Add(obj);
			}
		}
	}

	private void WriteTextRun(string text, bool asRun)
	{
		if (asRun)
		{
			xmlWriter.WriteStartElement("w:r", "");
		}
		else
		{
			xmlWriter.WriteStartElement("w:sdtContent", "");
		}
		xmlWriter.WriteAttributeString(string.Empty, "rsidRPr", "", "00000000");
		xmlWriter.WriteString(text);
		xmlWriter.WriteEndElement();
	}

	private void WriteTableOfContents(TableOfContent toc)
	{
		xmlWriter.WriteStartElement(string.Empty, "w:sdt", "");
		WriteCharacterFormat(toc.TOCField.CharacterFormat);
		xmlWriter.WriteStartElement(string.Empty, "w:lock", "");
		xmlWriter.WriteAttributeString(string.Empty, "val", "", "unlocked");
		if (toc.TOCField.IsLocked)
		{
			xmlWriter.WriteAttributeString(string.Empty, "val", "", "1");
		}
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteStartElement(string.Empty, "w:sdtContent", "");
		WriteCharacterFormat(toc.TOCField.CharacterFormat);
		xmlWriter.WriteStartElement(string.Empty, "w:fldSimple", "");
		xmlWriter.WriteString(GetFieldCode(FieldType.FieldTOC));
		// The formatting string is rebuilt first and then written after the TOC field code inside
		// the fldSimple element.
		toc.UpdateFormattingString();
		xmlWriter.WriteString(string.Empty + toc.FormattingString);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}
}
