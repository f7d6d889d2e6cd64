/*
 * Rebuilds fields from parsed blocks as runs of items in the current paragraph: the field object,
 * an optional separator mark, result content and an end mark. CreateField inserts that skeleton at
 * a given index. BuildField then puts the block's code items just before the separator and its
 * result items just before the end mark. BuildIfField instead appends everything at the
 * paragraph's end. Nested blocks recurse through BuildField, so positions are re-read from the
 * paragraph's item list after insertions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class ListFormatter : IDisposable
{
	private IField BuildField(DocElement2 block, int index)
	{
		IField result = null;
		string text = string.Empty;
		bool textTaken = false;
		FieldResult buffer = null;
		// The first result entry, if it is a FieldResult whose first item is a string, supplies
		// the field's text; textTaken marks that item so it is not inserted a second time below.
		if (block.GetResultItems().Count > 0)
		{
			buffer = block.GetResultItems()[0] as FieldResult;
		}
		if (buffer != null && buffer.GetItems()[0] is string)
		{
			textTaken = true;
			text = buffer.GetItems()[0].ToString();
		}
		result = CreateField(text, block.GetFieldType(), index);
		(result as Field).Code = block.GetCode();
		int position = GetCurrentParagraph().Items.IndexOf((result as Field).Separator);
		int partIndex = 1;
		// Code items start at 1, so item 0 is not emitted here. Each insert at position pushes the
		// separator right, so after position++ the next item lands after the previous one and
		// still before the separator.
		while (partIndex < block.GetCodeItems().Count)
		{
			if (block.GetCodeItems()[partIndex] is string)
			{
				TextRange textRange = new TextRange(document);
				textRange.Text = block.GetCodeItems()[partIndex].ToString();
				InsertItem(position, textRange);
			}
			else if (block.GetCodeItems()[partIndex] is DocElement2)
			{
				int countBefore = GetCurrentParagraph().Items.Count;
				BuildField(block.GetCodeItems()[partIndex] as DocElement2, position);
				// A nested field adds several items. Shifting by the count difference minus one,
				// plus the loop's position++, moves past all of them: a nested field of 4 items
				// gives +3, then +1.
				position += GetCurrentParagraph().Items.Count - countBefore - 1;
			}
			else
			{
				InsertItem(position, block.GetCodeItems()[partIndex] as IDocumentObject);
			}
			partIndex++;
			position++;
		}
		// The end mark's index is read again because the code insertions above moved it.
		position = GetCurrentParagraph().Items.IndexOf((result as Field).End);
		if (buffer != null)
		{
			int itemIndex = 0;
			while (itemIndex < buffer.GetItems().Count)
			{
				// Only the first result item can be skipped, since textTaken is cleared at once;
				// that item already became the field's text in CreateField.
				if (textTaken)
				{
					textTaken = false;
				}
				else if (buffer.GetItems()[itemIndex] is string)
				{
					TextRange textRange2 = new TextRange(document);
					textRange2.Text = buffer.GetItems()[itemIndex].ToString();
					InsertItem(position, textRange2);
					position++;
				}
				else
				{
					InsertItem(position, buffer.GetItems()[itemIndex] as IDocumentObject);
					position++;
				}
				itemIndex++;
			}
		}
		return result;
	}

	private IField BuildIfField(DocElement2 block)
	{
		IField result = null;
		result = new IfField(document);
		(result as Field).Code = block.GetCode();
		(result as Field).Type = block.GetFieldType();
		AppendItem(result as IDocumentObject);
		// As in BuildField, code items from index 1 are appended; nested blocks are built at the
		// current item count, which is the paragraph's end.
		for (int k = 1; k < block.GetCodeItems().Count; k++)
		{
			if (block.GetCodeItems()[k] is string)
			{
				TextRange textRange2 = new TextRange(document);
				textRange2.Text = block.GetCodeItems()[k].ToString();
				AppendItem(textRange2 as IDocumentObject);
			}
			else if (block.GetCodeItems()[k] is DocElement2)
			{
				BuildField(block.GetCodeItems()[k] as DocElement2, GetCurrentParagraph().Items.Count);
			}
			else
			{
				AppendItem(block.GetCodeItems()[k] as IDocumentObject);
			}
		}
		for (int i = 0; i < block.GetResultItems().Count; i++)
		{
			// The separator is appended once, before the first result entry, so an IF block with
			// no result entries gets no separator.
			if (i == 0)
			{
				FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
				AppendItem(fieldMark as IDocumentObject);
				(result as Field).Separator = fieldMark;
			}
			FieldResult buffer = block.GetResultItems()[i] as FieldResult;
			if (buffer != null)
			{
				for (int j = 0; j < buffer.GetItems().Count; j++)
				{
					if (buffer.GetItems()[j] is string)
					{
						TextRange textRange = new TextRange(document);
						textRange.Text = buffer.GetItems()[j].ToString();
						AppendItem(textRange as IDocumentObject);
					}
					else
					{
						AppendItem(buffer.GetItems()[j] as IDocumentObject);
					}
				}
			}
			else
			{
				// Result entries that are not FieldResult are built as nested fields at the end of
				// the paragraph.
				BuildField(block.GetResultItems()[i] as DocElement2, GetCurrentParagraph().Items.Count);
			}
		}
		FieldMark fieldMark2 = new FieldMark(document, FieldMarkType.FieldEnd);
		AppendItem(fieldMark2 as IDocumentObject);
		(result as Field).End = fieldMark2;
		return result;
	}

	private IField CreateField(string text, FieldType fieldType, int index)
	{
		IField result = null;
		if (text == null)
		{
			throw new ArgumentNullException(nameof(text));
		}
		switch (fieldType)
		{
		case FieldType.FieldMergeField:
		{
			MergeField mergeField = new MergeField(document);
			mergeField.FieldName = text;
			result = mergeField;
			break;
		}
		case FieldType.FieldSequence:
			result = new SequenceField(document);
			break;
		default:
			result = new Field(document);
			break;
		}
		result.Type = fieldType;
		// Formula text drops these control characters, which this method itself uses to wrap the
		// stored value and as the formatting string.
		if (result.Type == FieldType.FieldFormula)
		{
			text = text.Replace("\u0013", string.Empty);
			text = text.Replace("\u0014", string.Empty);
			text = text.Replace("\u0015", string.Empty);
		}
		// The text is stored bare when it has no space, or for index fields: "PAGE" stays as is,
		// while "DATE x" is wrapped in the begin and end characters.
		if (text.IndexOf(' ') == -1 || result.Type == FieldType.FieldIndex)
		{
			(result as Field).m_fieldValue = text;
		}
		else
		{
			(result as Field).m_fieldValue = "\u0013" + text + "\u0015";
		}
		if (fieldType == FieldType.FieldDocVariable)
		{
			(result as Field).m_formattingString = "\u0014";
		}
		// Post-increment places each mark at the next position after the field. MergeField and
		// Next fields get only the field object, with no separator, text or end.
		InsertItem(index++, result as IDocumentObject);
		if (result.Type != FieldType.FieldMergeField && result.Type != FieldType.FieldNext)
		{
			FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
			InsertItem(index++, fieldMark as IDocumentObject);
			(result as Field).Separator = fieldMark;
		}
		if (fieldType != FieldType.FieldMergeField && fieldType != FieldType.FieldNext)
		{
			// Sequence fields get a separator and an end mark but no text between them.
			if (fieldType != FieldType.FieldSequence)
			{
				TextRange textRange = new TextRange(document);
				textRange.Text = text;
				InsertItem(index++, textRange);
				if (fieldType == FieldType.FieldHyperlink)
				{
					textRange.CharacterFormat.SetTextColor(Color.Blue);
					textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
				}
			}
			FieldMark fieldMark2 = new FieldMark(document, FieldMarkType.FieldEnd);
			InsertItem(index++, fieldMark2 as IDocumentObject);
			(result as Field).End = fieldMark2;
		}
		return result;
	}
}
