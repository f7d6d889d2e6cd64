// Written from its callers (the docx reader's cell properties DocxReader.ReadCell ReadCellProperties, w:textDirection):
// the cell text direction reader, taken from its WordXmlReader rendering (WordXmlReader.17.cs, out; twins DocxReader.5.3,
// spr_.11, out); its name table is AttributeLookup.TextDirectionMap.
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxReader : IDisposable
{
	private void ReadTextDirection(XmlReader A_0, CellFormat A_1)
	{
		string valueString = A_0.GetAttribute(BookmarkStart.b("", 6), this.attributeNames[BookmarkStart.b("", 6)]);
		if (!string.IsNullOrEmpty(valueString))
		{
			int num;
			if (AttributeLookup.TextDirectionMap == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(BookmarkStart.b("", 6), 0);
				dictionary.Add(BookmarkStart.b("", 6), 1);
				dictionary.Add(BookmarkStart.b("", 6), 2);
				dictionary.Add(BookmarkStart.b("", 6), 3);
				dictionary.Add(BookmarkStart.b("", 6), 4);
				dictionary.Add(BookmarkStart.b("", 6), 5);
				AttributeLookup.TextDirectionMap = dictionary;
			}
			if (AttributeLookup.TextDirectionMap.TryGetValue(valueString, out num))
			{
				switch (num)
				{
				case 0:
					A_1.TextDirection = TextDirection.LeftToRight;
					return;
				case 1:
					A_1.TextDirection = TextDirection.LeftToRightRotated;
					return;
				case 2:
					A_1.TextDirection = TextDirection.RightToLeft;
					return;
				case 3:
					A_1.TextDirection = TextDirection.RightToLeftRotated;
					return;
				case 4:
					A_1.TextDirection = TextDirection.TopToBottomRotated;
					return;
				case 5:
					A_1.TextDirection = TextDirection.TopToBottom;
					return;
				}
			}
			A_1.TextDirection = TextDirection.TopToBottom;
		}
	}
}
