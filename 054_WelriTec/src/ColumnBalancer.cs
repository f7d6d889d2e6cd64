/*
 * Reads the child elements of a body one at a time by the index owz and replaces some of them for
 * layout. Hyperlink fields are remembered until their end mark is reached. Unknown fields with no
 * matching bookmark become plain text. Certain field spans are skipped to the element after their
 * end mark. OLE objects with a wrapping style give their picture. Index moves only in the skip
 * case, so callers use GetPosition and SetPosition to move or restore it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;

internal class ColumnBalancer : LayoutBase2
{
	protected BodyElement GetElementCollection()
	{
		return ovw as BodyElement;
	}

	protected LayoutItem2 NextFieldElement()
	{
		LayoutItem2 item = null;
		// An index outside the collection leaves item null, and null then falls through every
		// check and is returned.
		if (owz > -1 && owz < GetElementCollection().__nd4735e3a265e16eee03f5971())
		{
			item = GetElementCollection().__n5feceb66ffc86f38d952786c(owz);
		}
		Field field = item as Field;
		FieldMark fieldMark = item as FieldMark;
		// owl().ekh holds a clone of the open hyperlink; the branch below clears it only at that
		// hyperlink's own end mark.
		if (field != null && field.Type == FieldType.FieldHyperlink)
		{
			owl().ekh = field.Clone() as Field;
		}
		else if (fieldMark != null && fieldMark.Type == FieldMarkType.FieldEnd && owl().ekh != null && owl().ekh.End == fieldMark)
		{
			owl().ekh = null;
		}
		if (field != null && field.Type == FieldType.FieldUnknown && !string.IsNullOrEmpty(field.Code) && !(field.NextSibling is FieldMark))
		{
			// Only the first token is looked up, e.g. "Sec1 \h" gives "Sec1".
			string text = field.pm().Trim();
			string[] array = text.Split(new char[1]
			{
				' '
			}, StringSplitOptions.RemoveEmptyEntries);
			if (array.Length > 1)
			{
				text = array[0];
			}
			Bookmark bookmark = field.Document.Bookmarks.FindByName(text);
			// With no bookmark of that name, the field code is shown as literal text in the
			// field's formatting.
			if (bookmark == null)
			{
				TextRange textRange = new TextRange(field.Document);
				textRange.Text = field.Code;
				textRange.ApplyCharacterFormat(field.CharacterFormat);
				textRange.IsFieldToTextRange = true;
				textRange.FieldOwner = field.Owner;
				if (field.hj != null)
				{
					textRange.hj = field.hj;
				}
				return textRange;
			}
		}
		if (fieldMark != null && fieldMark.Type == default(FieldMarkType) && !(fieldMark.PreviousSibling is Field))
		{
			TextRange nextRange = fieldMark.NextSibling as TextRange;
			if (nextRange != null && nextRange.DocumentObjectType == DocumentObjectType.TextRange && nextRange.hj != null && nextRange.hj.__n6b86b273ff34fce19d6b804e())
			{
				// Scans forward to the first FieldMark; if it is an end mark, e.g. owz 3 and end
				// at 6, owz becomes 7 and element 7, or null past the end, is returned.
				int num = owz + 1;
				int num2 = GetElementCollection().__nd4735e3a265e16eee03f5971();
				FieldMark fieldMark2 = null;
				while (num < num2)
				{
					fieldMark2 = GetElementCollection().__n5feceb66ffc86f38d952786c(num) as FieldMark;
					if (fieldMark2 != null)
					{
						break;
					}
					num++;
				}
				if (fieldMark2 != null && fieldMark2.Type == FieldMarkType.FieldEnd)
				{
					owz = num + 1;
					if (owz >= num2)
					{
						return null;
					}
					return GetElementCollection().__n5feceb66ffc86f38d952786c(owz);
				}
			}
		}
		DocOleObject oleObject = item as DocOleObject;
		if (oleObject != null && oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle != default(TextWrappingStyle))
		{
			return oleObject.OlePicture;
		}
		return item;
	}

	private LayoutItem2 PeekNextElement()
	{
		// Looks one element ahead without moving owz.
		if (owz + 1 > -1 && owz + 1 < GetElementCollection().__nd4735e3a265e16eee03f5971())
		{
			return GetElementCollection().__n5feceb66ffc86f38d952786c(owz + 1);
		}
		return null;
	}

	internal int GetPosition()
	{
		return owz;
	}

	internal void SetPosition(int position)
	{
		owz = position;
	}

	public ColumnBalancer(BodyElement body, LayoutElement element)
		: base(body, element)
	{
	}
}
