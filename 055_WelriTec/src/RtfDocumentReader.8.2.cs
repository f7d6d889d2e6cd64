/*
 * Turns parsed RTF field groups into document objects in the current paragraph: a field start, its
 * code objects, an optional separator, result objects and an end mark. CreateField inserts the
 * skeleton at a given position, and BuildField then fills code objects in before the separator and
 * result objects in before the end, recursing for nested field groups. BuildIfField appends
 * everything at the end of the paragraph instead and builds nested fields through BuildField.
 */
using System;
using System.Drawing;

using WelriTec.Fields;

using WelriTec.Interface;

using WelriTec;

using WelriTec.Documents;



internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Returns the outer field once its nested fields and result objects are in place; a nested
	/// field adds all of its own marks, so the outer insertion point must be re-measured after each
	/// one.
	/// </summary>
	private IField BuildField(RtfFieldGroup fieldGroup, int position)
	{
		IField field = null;
		string fieldText = string.Empty;
		bool skipFirstResult = false;
		RtfFieldResult result = null;
		if (fieldGroup.GetResultItems().Count > 0)
		{
			result = fieldGroup.GetResultItems()[0] as RtfFieldResult;
		}
		// A leading result string becomes the field text passed to CreateField, which already
		// inserts it as a text range, so the result loop below skips it to avoid inserting it
		// twice.
		if (result != null && result.GetItems()[0] is string)
		{
			skipFirstResult = true;
			fieldText = result.GetItems()[0].ToString();
		}
		field = this.CreateField(fieldText, fieldGroup.GetFieldType(), position);
		((Field)field).Code = fieldGroup.GetCode();
		// Code items go before the separator. Item 0 of the code items is never inserted; the loop
		// starts at 1.
		int index = this.GetCurrentParagraph().Items.IndexOf(((Field)field).Separator);
		for (int i = 1; i < fieldGroup.GetCodeItems().Count; i++)
		{
			if (fieldGroup.GetCodeItems()[i] is string)
			{
				TextRange textRange = new TextRange(this.document);
				textRange.Text = fieldGroup.GetCodeItems()[i].ToString();
				this.InsertObject(index, textRange);
			}
			else if (fieldGroup.GetCodeItems()[i] is RtfFieldGroup)
			{
				int countBefore = this.GetCurrentParagraph().Items.Count;
				this.BuildField(fieldGroup.GetCodeItems()[i] as RtfFieldGroup, index);
				// Moves the insertion point past everything the nested build added. For example,
				// if the count goes from 10 to 14, this adds 3 and the index++ below adds 1, so
				// insertion resumes just after the nested end mark.
				index += this.GetCurrentParagraph().Items.Count - countBefore - 1;
			}
			else
			{
				this.InsertObject(index, fieldGroup.GetCodeItems()[i] as IDocumentObject);
			}
			index++;
		}
		// Re-read after the code insertions, because those shifted the end mark; result objects go
		// just before it.
		index = this.GetCurrentParagraph().Items.IndexOf(((Field)field).End);
		if (result != null)
		{
			for (int i = 0; i < result.GetItems().Count; i++)
			{
				if (skipFirstResult)
				{
					skipFirstResult = false;
					continue;
				}
				if (result.GetItems()[i] is string)
				{
					TextRange textRange2 = new TextRange(this.document);
					textRange2.Text = result.GetItems()[i].ToString();
					this.InsertObject(index, textRange2);
				}
				else
				{
					this.InsertObject(index, result.GetItems()[i] as IDocumentObject);
				}
				index++;
			}
		}
		return field;
	}

	/// <summary>
	/// Unlike BuildField, appends at the paragraph end via AddObject, so no index bookkeeping is
	/// needed. The separator is created here only if result items exist.
	/// </summary>
	private IField BuildIfField(RtfFieldGroup fieldGroup)
	{
		IField field = new IfField(this.document);
		((Field)field).Code = fieldGroup.GetCode();
		((Field)field).Type = fieldGroup.GetFieldType();
		this.AddObject((IDocumentObject)field);
		for (int i = 1; i < fieldGroup.GetCodeItems().Count; i++)
		{
			if (fieldGroup.GetCodeItems()[i] is string)
			{
				TextRange textRange = new TextRange(this.document);
				textRange.Text = fieldGroup.GetCodeItems()[i].ToString();
				this.AddObject(textRange);
			}
			else if (fieldGroup.GetCodeItems()[i] is RtfFieldGroup)
			{
				// Passing the current item count makes the nested field start at the paragraph
				// end, matching the appends around it.
				this.BuildField(fieldGroup.GetCodeItems()[i] as RtfFieldGroup, this.GetCurrentParagraph().Items.Count);
			}
			else
			{
				this.AddObject(fieldGroup.GetCodeItems()[i] as IDocumentObject);
			}
		}
		for (int i = 0; i < fieldGroup.GetResultItems().Count; i++)
		{
			// The separator is added once, before the first result item, so an IF field without
			// results gets no separator at all.
			if (i == 0)
			{
				FieldMark separator = new FieldMark(this.document, FieldMarkType.FieldSeparator);
				this.AddObject(separator);
				((Field)field).Separator = separator;
			}
			RtfFieldResult result = fieldGroup.GetResultItems()[i] as RtfFieldResult;
			// Result items that are not RtfFieldResult are treated as nested field groups.
			if (result == null)
			{
				this.BuildField(fieldGroup.GetResultItems()[i] as RtfFieldGroup, this.GetCurrentParagraph().Items.Count);
			}
			else
			{
				for (int j = 0; j < result.GetItems().Count; j++)
				{
					if (result.GetItems()[j] is string)
					{
						TextRange textRange2 = new TextRange(this.document);
						textRange2.Text = result.GetItems()[j].ToString();
						this.AddObject(textRange2);
					}
					else
					{
						this.AddObject(result.GetItems()[j] as IDocumentObject);
					}
				}
			}
		}
		FieldMark value = new FieldMark(this.document, FieldMarkType.FieldEnd);
		this.AddObject(value);
		((Field)field).End = value;
		return field;
	}

	/// <summary>
	/// Inserts the field and its marks in sequence from position, using post-increment so each
	/// object lands after the previous one.
	/// </summary>
	private IField CreateField(string fieldText, FieldType fieldType, int position)
	{
		IField field = null;
		if (fieldText == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("ᜀ", 16));
		}
		if (fieldType == FieldType.FieldMergeField)
		{
			MergeField mergeField = new MergeField(this.document);
			mergeField.FieldName = fieldText;
			field = mergeField;
		}
		else if (fieldType == FieldType.FieldSequence)
		{
			field = new SequenceField(this.document);
		}
		else
		{
			field = new Field(this.document);
		}
		field.Type = fieldType;
		if (field.Type == FieldType.FieldFormula)
		{
			fieldText = fieldText.Replace(BookmarkStart.b("ᜀ", 16), string.Empty);
			fieldText = fieldText.Replace(BookmarkStart.b("ᜀ", 16), string.Empty);
			fieldText = fieldText.Replace(BookmarkStart.b("ᜀ", 16), string.Empty);
		}
		// Text is stored unchanged when it has no space or the field is an index field; otherwise
		// it is stored wrapped.
		if (fieldText.IndexOf(' ') == -1 || field.Type == FieldType.FieldIndex)
		{
			((Field)field).m_fieldValue = fieldText;
		}
		else
		{
			((Field)field).m_fieldValue = BookmarkStart.b("ᜀ", 16) + fieldText + BookmarkStart.b("ᜀ", 16);
		}
		if (fieldType == FieldType.FieldDocVariable)
		{
			((Field)field).m_formattingString = "MergeFormat";
		}
		this.InsertObject(position++, (IDocumentObject)field);
		// Merge and Next fields get no separator.
		if (field.Type != FieldType.FieldMergeField && field.Type != FieldType.FieldNext)
		{
			FieldMark value = new FieldMark(this.document, FieldMarkType.FieldSeparator);
			this.InsertObject(position++, value);
			((Field)field).Separator = value;
		}
		// Merge and Next fields also get no visible text and no end mark; they return with only
		// the field object inserted.
		if (fieldType == FieldType.FieldMergeField || fieldType == FieldType.FieldNext)
		{
			return field;
		}
		// Sequence fields get a separator and end mark but no text range between them.
		if (fieldType != FieldType.FieldSequence)
		{
			TextRange textRange = new TextRange(this.document);
			textRange.Text = fieldText;
			this.InsertObject(position++, textRange);
			if (fieldType == FieldType.FieldHyperlink)
			{
				// Hyperlink text is shown blue with a single underline.
				textRange.CharacterFormat.TextColor = Color.Blue;
				textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
			}
		}
		FieldMark value2 = new FieldMark(this.document, FieldMarkType.FieldEnd);
		this.InsertObject(position++, value2);
		((Field)field).End = value2;
		return field;
	}
}
