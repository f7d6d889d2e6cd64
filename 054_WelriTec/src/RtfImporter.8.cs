/*
 * Turns parsed RTF field results into document fields: a field object, then its separator, content
 * and end marks in the item list returned by jho(). BuildField and BuildIfField walk a
 * FieldResult's values and pending values, adding text ranges, objects and nested fields, with
 * nested results handled by recursive BuildField calls. CreateField picks the field class by type
 * and inserts the field's own items starting at a given index. Positions are read again from
 * jho().Items after insertions, so the methods share that list as working state.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfImporter : IDisposable
{
	/// <summary>
	/// Builds a field at position A_1. A_0 values from index 1 go in before the separator, and the
	/// items of the first pending FieldContext go in before the end mark.
	/// </summary>
	private IField BuildField(FieldResult A_0, int A_1)
	{
		IField iField = null;
		string text = string.Empty;
		bool flag = false;
		FieldContext context = null;
		if (A_0.PendingValues().Count > 0)
		{
			context = A_0.PendingValues()[0] as FieldContext;
		}
		// If the first context item is a string, it becomes the field code, and flag tells the
		// later loop to skip that item so it is not inserted a second time.
		if (context != null && context.joi()[0] is string)
		{
			flag = true;
			text = context.joi()[0].ToString();
		}
		iField = CreateField(text, A_0.FieldKind(), A_1);
		((Field)iField).Code = A_0.ResultText();
		// Each insert at the separator's index pushes the separator one place right, so the values
		// end up before it in their original order.
		int index = jho().Items.IndexOf(((Field)iField).Separator);
		for (int i = 1; i < A_0.Values().Count; i++)
		{
			if (A_0.Values()[i] is string)
			{
				TextRange textRange = new TextRange(document);
				textRange.Text = A_0.Values()[i].ToString();
				InsertItem(index, (IDocumentObject)textRange);
			}
			else if (A_0.Values()[i] is FieldResult)
			{
				int count = jho().Items.Count;
				BuildField(A_0.Values()[i] as FieldResult, index);
				// The index moves past everything the nested call inserted. For example, a nested
				// field that adds 4 items gives index += 3, and the index++ below adds 1, so 4 in
				// total.
				index += jho().Items.Count - count - 1;
			}
			else
			{
				InsertItem(index, A_0.Values()[i] as IDocumentObject);
			}
			index++;
		}
		// The position is read again because the inserts above moved the end mark.
		index = jho().Items.IndexOf(((Field)iField).End);
		for (int j = 0; j < context.joi().Count; j++)
		{
			if (flag)
			{
				flag = false;
			}
			else
			{
				if (context.joi()[j] is string)
				{
					TextRange textRange2 = new TextRange(document);
					textRange2.Text = context.joi()[j].ToString();
					InsertItem(index, (IDocumentObject)textRange2);
				}
				else
				{
					InsertItem(index, context.joi()[j] as IDocumentObject);
				}
				index++;
			}
		}
		return iField;
	}

	/// <summary>
	/// Unlike BuildField, this method appends to the end of the list, so nested fields are built at
	/// jho().Items.Count.
	/// </summary>
	private IField BuildIfField(FieldResult A_0)
	{
		IField iField = null;
		iField = new IfField(document);
		((Field)iField).Code = A_0.ResultText();
		((Field)iField).Type = A_0.FieldKind();
		AddItem((IDocumentObject)iField);
		for (int num = 1; num < A_0.Values().Count; num++)
		{
			if (A_0.Values()[num] is string)
			{
				TextRange textRange = new TextRange(document);
				textRange.Text = A_0.Values()[num].ToString();
				AddItem((IDocumentObject)textRange);
			}
			else if (A_0.Values()[num] is FieldResult)
			{
				BuildField(A_0.Values()[num] as FieldResult, jho().Items.Count);
			}
			else
			{
				AddItem(A_0.Values()[num] as IDocumentObject);
			}
		}
		for (int i = 0; i < A_0.PendingValues().Count; i++)
		{
			// The separator is added only once, before the first pending value.
			if (i == 0)
			{
				FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
				AddItem((IDocumentObject)fieldMark);
				((Field)iField).Separator = fieldMark;
			}
			FieldContext spr = A_0.PendingValues()[i] as FieldContext;
			if (spr != null)
			{
				int num2 = 0;
				while (num2 < spr.joi().Count)
				{
					if (spr.joi()[num2] is string)
					{
						TextRange textRange2 = new TextRange(document);
						textRange2.Text = spr.joi()[num2].ToString();
						AddItem((IDocumentObject)textRange2);
					}
					else
					{
						AddItem(spr.joi()[num2] as IDocumentObject);
					}
					num2++;
				}
			}
			else
			{
				// A pending value that is not a FieldContext is taken to be a nested FieldResult.
				BuildField(A_0.PendingValues()[i] as FieldResult, jho().Items.Count);
			}
		}
		FieldMark fieldMark2 = new FieldMark(document, FieldMarkType.FieldEnd);
		AddItem((IDocumentObject)fieldMark2);
		((Field)iField).End = fieldMark2;
		return iField;
	}

	private IField CreateField(string A_0, FieldType A_1, int A_2)
	{
		IField iField = null;
		if (A_0 == null)
		{
			throw new ArgumentNullException("fieldCode");
		}
		if (A_1 == FieldType.FieldMergeField)
		{
			MergeField mergeField = new MergeField(document);
			mergeField.FieldName = A_0;
			iField = mergeField;
		}
		else if (A_1 == FieldType.FieldSequence)
		{
			iField = new SequenceField(document);
		}
		else
		{
			iField = new Field(document);
		}
		iField.Type = A_1;
		if (iField.Type == FieldType.FieldFormula)
		{
			// Formula field codes have every double quote, asterisk and slash removed.
			A_0 = A_0.Replace("\"", string.Empty);
			A_0 = A_0.Replace("*", string.Empty);
			A_0 = A_0.Replace("/", string.Empty);
		}
		// A code with a space is wrapped in quotes, so a b becomes "a b". Index fields keep the
		// raw text.
		if (A_0.IndexOf(' ') == -1 || iField.Type == FieldType.FieldIndex)
		{
			((Field)iField).m_fieldValue = A_0;
		}
		else
		{
			((Field)iField).m_fieldValue = "\"" + A_0 + "\"";
		}
		if (A_1 == FieldType.FieldDocVariable)
		{
			((Field)iField).m_formattingString = "\"";
		}
		// A_2 advances after each insert, so the field, separator, text and end mark sit in
		// consecutive positions.
		InsertItem(A_2++, (IDocumentObject)iField);
		if (iField.Type != FieldType.FieldMergeField && iField.Type != FieldType.FieldNext)
		{
			FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
			InsertItem(A_2++, (IDocumentObject)fieldMark);
			((Field)iField).Separator = fieldMark;
		}
		// Merge and Next fields return here with only the field item inserted, so they get no
		// separator, text or end mark.
		if (A_1 == FieldType.FieldMergeField || A_1 == FieldType.FieldNext)
		{
			return iField;
		}
		if (A_1 != FieldType.FieldSequence)
		{
			TextRange textRange = new TextRange(document);
			textRange.Text = A_0;
			InsertItem(A_2++, (IDocumentObject)textRange);
			if (A_1 == FieldType.FieldHyperlink)
			{
				textRange.CharacterFormat.TextColor = System.Drawing.Color.Blue;
				textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
			}
		}
		FieldMark fieldMark3 = new FieldMark(document, FieldMarkType.FieldEnd);
		InsertItem(A_2++, (IDocumentObject)fieldMark3);
		((Field)iField).End = fieldMark3;
		return iField;
	}
}
