/*
 * Reads a list level's settings from the current element of the StreamDocumentReader held by a
 * DocumentContext8. ApplyListLevel first scans the element's attributes into the ListLevel and
 * derives paragraph indents from the number position, text position and number width. Only when
 * one particular attribute is present does it go on to read child elements. There, the attributes
 * of a matching child set the tab space and indents directly, overriding the derived values.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using WelriTec;
using WelriTec.Documents;

internal class ListLevelFormatter
{
	/// <summary>
	/// The private constructor keeps the class usable only through its static methods.
	/// </summary>
	private ListLevelFormatter()
	{
	}

	internal static void ApplyListLevel(DocumentContext8 A, ListLevel A_2)
	{
		if (ReadLevelAttributes(A, A_2))
		{
			ReadChildElements(A, A_2);
		}
	}

	private static bool ReadLevelAttributes(DocumentContext8 A, ListLevel A_2)
	{
		int key = 17;
		StreamDocumentReader reader = A.GetReader();
		// These measurements default to zero, so an absent attribute adds nothing to the indent
		// arithmetic after the loop.
		float numberPosition = 0f;
		float textPosition = 0f;
		float numberWidth = 0f;
		bool result = false;
		while (reader.MoveToNextAttribute())
		{
			string text = reader.GetLocalName();
			if (text == null)
			{
				continue;
			}
			// The name-to-index table is built on first use and cached in LookupTables for later
			// calls, and the switch below relies on the index assigned to each name.
			if (LookupTables.ListLevelAttributeIndexes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(BookmarkStart.b("", key), 0);
				dictionary.Add(BookmarkStart.b("", key), 1);
				dictionary.Add(BookmarkStart.b("", key), 2);
				dictionary.Add(BookmarkStart.b("", key), 3);
				dictionary.Add(BookmarkStart.b("", key), 4);
				dictionary.Add(BookmarkStart.b("", key), 5);
				dictionary.Add(BookmarkStart.b("", key), 6);
				LookupTables.ListLevelAttributeIndexes = dictionary;
			}
			int index;
			// Attributes not in the table are ignored.
			if (!LookupTables.ListLevelAttributeIndexes.TryGetValue(text, out index))
			{
				continue;
			}
			switch (index)
			{
			case 0:
				numberPosition = (float)UnitConverter3.ParseMeasure(reader.GetValue());
				break;
			case 1:
				textPosition = (float)UnitConverter3.ParseMeasure(reader.GetValue());
				break;
			case 2:
				numberWidth = (float)UnitConverter3.ParseMeasure(reader.GetValue());
				break;
			case 3:
				A_2.NumberAlignment = DocEnumConverter2.ParseListNumberAlignment(reader.GetValue());
				break;
			case 4:
				// Picture-bullet size values are applied only when the level has a picture bullet,
				// and are otherwise dropped.
				if (A_2.HasPictureBullet)
				{
					A_2.PicBullet.ShapePr.SetAttr(4131, UnitConverter3.ParseMeasure(reader.GetValue()));
				}
				break;
			case 5:
				if (A_2.HasPictureBullet)
				{
					A_2.PicBullet.ShapePr.SetAttr(4132, UnitConverter3.ParseMeasure(reader.GetValue()));
				}
				break;
			case 6:
				// The mere presence of this attribute, whatever its value, is what makes
				// ApplyListLevel read child elements.
				result = true;
				break;
			}
		}
		// For any alignment other than Right, the left indent is the sum of both positions and the
		// first line starts at the number position, so numberPosition 18 and textPosition 36 give
		// LeftIndent 54 and FirstLineIndent -36.
		if (A_2.NumberAlignment != ListNumberAlignment.Right)
		{
			if (textPosition + numberPosition != 0f)
			{
				A_2.ParagraphFormat.LeftIndent = textPosition + numberPosition;
			}
			A_2.ParagraphFormat.FirstLineIndent = numberPosition - A_2.ParagraphFormat.LeftIndent;
		}
		else
		{
			// With Right alignment the number ends at the text position, so textPosition 36 and
			// numberWidth 18 give LeftIndent 36 and FirstLineIndent -18. A zero here keeps the
			// existing LeftIndent as the base.
			if (textPosition != 0f)
			{
				A_2.ParagraphFormat.LeftIndent = textPosition;
			}
			A_2.ParagraphFormat.FirstLineIndent = textPosition - numberWidth - A_2.ParagraphFormat.LeftIndent;
		}
		return result;
	}

	private static void ReadChildElements(DocumentContext8 A, ListLevel A_2)
	{
		int key = 10;
		StreamDocumentReader obj = A.GetReader();
		// The loop runs while ReadNext with the element name reports another child, and children
		// with other names are passed over by a plain ReadNext call.
		while (obj.ReadNext(BookmarkStart.b("", key)))
		{
			string text = obj.GetLocalName();
			if (text != null && text == BookmarkStart.b("", key))
			{
				ReadIndentAttributes(A, A_2);
			}
			else
			{
				obj.ReadNext();
			}
		}
	}

	private static void ReadIndentAttributes(DocumentContext8 A, ListLevel A_2)
	{
		int key = 10;
		StreamDocumentReader obj = A.GetReader();
		while (obj.MoveToNextAttribute())
		{
			string text = obj.GetLocalName();
			if (text == null)
			{
				continue;
			}
			// These values replace any indents derived in ReadLevelAttributes, because this method
			// runs after it.
			if (text == BookmarkStart.b("", key))
			{
				A_2.TabSpaceAfter = (float)UnitConverter3.ParseMeasure(obj.GetValue());
			}
			else if (text == BookmarkStart.b("", key))
			{
				A_2.ParagraphFormat.FirstLineIndent = (float)UnitConverter3.ParseMeasure(obj.GetValue());
			}
			else if (text == BookmarkStart.b("", key))
			{
				A_2.ParagraphFormat.LeftIndent = (float)UnitConverter3.ParseMeasure(obj.GetValue());
			}
		}
	}
}
