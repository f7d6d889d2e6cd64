/*
 * Turns parsed field groups into runs of paragraph items: a field object, its code items, a
 * separator mark, result items and an end mark. CreateField lays down the skeleton, and BuildField
 * fills it by finding the separator and end marks in the current paragraph. BuildIfField instead
 * appends everything to the end of the paragraph. Nested field groups recurse, so insert positions
 * are re-read or shifted after each nested build.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Data;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
	#region Fields
	#endregion
	#region Methods
	/// <summary>
	/// Builds a field at position index in the current paragraph. When the first child's first
	/// value is a string, it becomes the field's parameter string, and the rest of that child's
	/// values become the result.
	/// </summary>
	private IField BuildField(FieldGroup node, int index)
	{
		ValueGroup paraNode = null;
		Field field = null;
		string str = string.Empty;
		bool skipFirstValue = false;
		int fieldStart = 0;
		int i = 1;
		if (node.GetChildren().Count > 0)
		{
			paraNode = node.GetChildren()[0] as ValueGroup;
		}
		// That leading string is passed to CreateField, so it is skipped when the result values
		// are copied below.
		if (paraNode != null && paraNode.GetValues()[0] is string)
		{
			skipFirstValue = true;
			str = paraNode.GetValues()[0].ToString();
		}
		field = CreateField(str, node.GetFieldType(), index) as Field;
		field.Code = node.GetCode();
		// CreateField advances only its own copy of the position, so the separator is located
		// again here; inserting at its index puts items before it, in the code part.
		fieldStart = GetOrCreateParagraph().Items.IndexOf(field.Separator);
		// Items are copied from the second one onward; the first item is not inserted here.
		for (i = 1; i < node.GetItems().Count; i++)
		{
			if (node.GetItems()[i] is string)
			{
				TextRange range = new TextRange(document);
				range.Text = node.GetItems()[i].ToString();
				InsertItem(fieldStart, range);
			}
			else if (node.GetItems()[i] is FieldGroup)
			{
				// The paragraph size is recorded so the insert position can skip whatever the
				// nested field adds.
				int count = GetOrCreateParagraph().Items.Count;
				BuildField(node.GetItems()[i] as FieldGroup, fieldStart);
				// If the nested build adds 4 items, fieldStart grows by 3 here and by 1 below,
				// landing just past the nested field.
				fieldStart += GetOrCreateParagraph().Items.Count - count - 1;
			}
			else
			{
				InsertItem(fieldStart, node.GetItems()[i] as IDocumentObject);
			}
			fieldStart++;
		}
		// Result values go before the end mark; each insert pushes the end mark one place further
		// on.
		fieldStart = GetOrCreateParagraph().Items.IndexOf(field.End);
		if (paraNode != null)
		{
			for (i = 0; i < paraNode.GetValues().Count; i++)
			{
				if (skipFirstValue)
				{
					skipFirstValue = false;
					continue;
				}
				if (paraNode.GetValues()[i] is string)
				{
					TextRange range2 = new TextRange(document);
					range2.Text = paraNode.GetValues()[i].ToString();
					InsertItem(fieldStart, range2);
				}
				else
				{
					InsertItem(fieldStart, paraNode.GetValues()[i] as IDocumentObject);
				}
				fieldStart++;
			}
		}
		return field;
	}

	/// <summary>
	/// Appends an IF field at the end of the paragraph: code items first, then a separator and the
	/// child values, then an end mark.
	/// </summary>
	private IField BuildIfField(FieldGroup btNode)
	{
		Field field = null;
		field = new IfField(document);
		field.Code = btNode.GetCode();
		field.Type = btNode.GetFieldType();
		AppendItem(field);
		int num = 1;
		for (; num < btNode.GetItems().Count; num++)
		{
			if (btNode.GetItems()[num] is string)
			{
				TextRange range = new TextRange(document);
				range.Text = btNode.GetItems()[num].ToString();
				AppendItem(range);
			}
			else if (btNode.GetItems()[num] is FieldGroup)
			{
				BuildField(btNode.GetItems()[num] as FieldGroup, GetOrCreateParagraph().Items.Count);
			}
			else
			{
				AppendItem(btNode.GetItems()[num] as IDocumentObject);
			}
		}
		num = 0;
		ValueGroup node;
		for (; num < btNode.GetChildren().Count; num++)
		{
			// The separator is added only when there is at least one child, just before the first
			// child's values.
			if (num == 0)
			{
				FieldMark fieldSeparator = new FieldMark(document, FieldMarkType.FieldSeparator);
				AppendItem(fieldSeparator);
				field.Separator = fieldSeparator;
			}
			node = btNode.GetChildren()[num] as ValueGroup;
			// A child that is not a ValueGroup is built as a nested field at the current end of
			// the paragraph.
			if (node == null)
			{
				BuildField(btNode.GetChildren()[num] as FieldGroup, GetOrCreateParagraph().Items.Count);
				continue;
			}
			for (int j = 0; j < node.GetValues().Count; j++)
			{
				if (node.GetValues()[j] is string)
				{
					TextRange range2 = new TextRange(document);
					range2.Text = node.GetValues()[j].ToString();
					AppendItem(range2);
				}
				else
				{
					AppendItem(node.GetValues()[j] as IDocumentObject);
				}
			}
		}
		FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
		AppendItem(fieldEnd);
		field.End = fieldEnd;
		return field;
	}

	/// <summary>
	/// Creates a field of the type-specific class and inserts its marks starting at fieldStart. For
	/// example, a plain field at 5 gives field 5, separator 6, text 7, end 8.
	/// </summary>
	private IField CreateField(string str, WelriTec.FieldType type, int fieldStart)
	{
		Field field = null;
		// A null parameter string is rejected before any item is inserted.
		if (str == null)
		{
			throw new ArgumentNullException(BookmarkStart.DecryptString("\"鰦\"ﭔ睗粥힟壅⟍緯짟瞳姵蝐튱높거䥟䣯녩쀼훡", 8));
		}
		if (type == WelriTec.FieldType.FieldMergeField)
		{
			MergeField mergeField = new MergeField(document);
			mergeField.FieldName = str;
			field = mergeField;
		}
		else if (type == WelriTec.FieldType.FieldSequence)
		{
			field = new SequenceField(document);
		}
		else
		{
			field = new Field(document);
		}
		field.Type = type;
		// For formula fields, three characters are removed from the parameter before it is stored
		// and shown.
		if (field.Type == WelriTec.FieldType.FieldFormula)
		{
			str = str.Replace(BookmarkStart.DecryptString("怈", 8), string.Empty);
			str = str.Replace(BookmarkStart.DecryptString("專", 8), string.Empty);
			str = str.Replace(BookmarkStart.DecryptString("瀈", 8), string.Empty);
		}
		// A parameter with no space, or any index field's parameter, is stored as is; any other is
		// wrapped before and after.
		if (str.IndexOf(' ') == -1 || field.Type == WelriTec.FieldType.FieldIndex)
		{
			field.m_fieldValue = str;
		}
		else
		{
			field.m_fieldValue = BookmarkStart.DecryptString("", 8) + str + BookmarkStart.DecryptString("", 8);
		}
		if (type == WelriTec.FieldType.FieldDocVariable)
		{
			field.m_formattingString = BookmarkStart.DecryptString("", 8);
		}
		InsertItem(fieldStart++, field);
		// Merge and next fields get no separator and, through the return below, no text or end
		// mark either.
		if (field.Type != WelriTec.FieldType.FieldMergeField && field.Type != WelriTec.FieldType.FieldNext)
		{
			FieldMark inTextSeprator = new FieldMark(document, FieldMarkType.FieldSeparator);
			InsertItem(fieldStart++, inTextSeprator);
			field.Separator = inTextSeprator;
		}
		if (type == WelriTec.FieldType.FieldMergeField || type == WelriTec.FieldType.FieldNext)
		{
			return field;
		}
		// Sequence fields get no visible text, only the separator followed by the end mark.
		if (type != WelriTec.FieldType.FieldSequence)
		{
			TextRange textRange = new TextRange(document);
			textRange.Text = str;
			InsertItem(fieldStart++, textRange);
			if (type == WelriTec.FieldType.FieldHyperlink)
			{
				textRange.CharacterFormat.TextColor = Color.Blue;
				textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
			}
		}
		FieldMark inTextEnd = new FieldMark(document, FieldMarkType.FieldEnd);
		InsertItem(fieldStart++, inTextEnd);
		field.End = inTextEnd;
		return field;
	}
	#endregion
}
