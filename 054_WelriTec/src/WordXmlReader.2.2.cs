/*
 * Turns permission-end markers and two enumerated attributes into document-model values while the
 * XML is being read. Each permission end becomes a PermissionEnd carrying its id and
 * displaced-by-custom-XML setting. It is attached to a paragraph or item collection when one is
 * available; otherwise it is parked in permissionEnds under its id. Editing-group text is mapped
 * through a lookup table built on first use.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec;
using WelriTec.Collections;

internal partial class WordXmlReader : IDisposable
{
	private void ReadPermissionEnd(XmlReader reader, IDocumentObject owner)
	{
		string text = reader.GetAttribute(BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊豵\u2f64豢", 16), attributeNames[BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊豵\u2f64豢", 16)]);
		PermissionEnd item = new PermissionEnd(document, text)
		{
			DisplacedByCustomXml = ReadDisplacedByCustomXml(reader)
		};
		// Picks the target paragraph: a Paragraph owner is used directly, and a null owner falls
		// back to the document's last paragraph. For a StructureDocumentTag, the last child of the
		// last object under the tag's owner is used, but only if that child is a Paragraph.
		Paragraph paragraph = null;
		if (owner is Paragraph)
		{
			paragraph = (Paragraph)owner;
		}
		else if (owner == null)
		{
			paragraph = document.LastParagraph;
		}
		else if (owner is StructureDocumentTag)
		{
			paragraph = owner.Owner.ChildObjects.LastItem.LastChild as Paragraph;
		}
		if (paragraph != null)
		{
			paragraph.Items.Add(item);
		}
		else
		{
			// Any other owner, or no paragraph found, leaves the end unattached and stored by id.
			permissionEnds.Add(text, item);
		}
	}

	private void ReadPermissionEndItem(XmlReader reader, ParagraphItemCollection items)
	{
		string text = reader.GetAttribute(BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊直\u2f78貾", 14), attributeNames[BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊直\u2f78貾", 14)]);
		PermissionEnd permissionEnd = new PermissionEnd(document, text);
		permissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
		if (items != null)
		{
			items.Add(permissionEnd);
		}
		else
		{
			// A null collection gets the same treatment, keyed by id.
			permissionEnds.Add(text, permissionEnd);
		}
	}

	private EditingGroup ReadEditingGroup(XmlReader reader)
	{
		string text = reader.GetAttribute(BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊銱谹", 1), attributeNames[BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹豵谵设豹豵谶谶讲贵谮讷貊銱谹", 1)]);
		if (text == null || text == string.Empty)
		{
			return EditingGroup.None;
		}
		// The table is kept in the static ElementIndexTable, so it is built once and reused by
		// later calls.
		if (ElementIndexTable.EditingGroupIndex == null)
		{
			ElementIndexTable.EditingGroupIndex = new Dictionary<string, int>(6)
			{
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设设豹豵谶谶讲贵谮讷", 1),
					0
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹設设讲讲讲", 1),
					1
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设货谴讲讲", 1),
					2
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设貉豵讶谸讲讲", 1),
					3
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设貇誇設讲讲", 1),
					4
				},
				{
					BookmarkStart.DecodeString("讲谮谯谮贱贳谯谵谫谰谸豹设貇讼貾", 1),
					5
				}
			};
		}
		int value;
		// Text not in the table falls through to None, as missing or empty text does.
		if (ElementIndexTable.EditingGroupIndex.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return EditingGroup.Administrators;
			case 1:
				return EditingGroup.Contributors;
			case 2:
				return EditingGroup.Current;
			case 3:
				return EditingGroup.Editors;
			case 4:
				return EditingGroup.Everyone;
			case 5:
				return EditingGroup.Owners;
			}
		}
		return EditingGroup.None;
	}

	private DisplacedByCustomXml ReadDisplacedByCustomXml(XmlReader reader)
	{
		string text = reader.GetAttribute(BookmarkStart.DecodeString("讲谮谯谮贱貱貿貯貼豹豵", 13), attributeNames[BookmarkStart.DecodeString("讲谮谯谮贱貱貿貯貼豹豵", 13)]);
		if (text == null || text == string.Empty)
		{
			return DisplacedByCustomXml.None;
		}
		// Only these two exact values give Prev or Next; any other non-empty text yields None.
		if (text == BookmarkStart.DecodeString("叧句叿口叡叄叉叉叭史", 13))
		{
			return DisplacedByCustomXml.Prev;
		}
		if (text == BookmarkStart.DecodeString("叧句叿口叡口叄叉叭史", 13))
		{
			return DisplacedByCustomXml.Next;
		}
		return DisplacedByCustomXml.None;
	}

	private void ReadParagraphItems(XmlReader reader, ParagraphItemCollection items)
	{
		// Calls the full overload with both flags false and a null final argument.
		ReadParagraphItems(reader, items, false, false, null);
	}
}
