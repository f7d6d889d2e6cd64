/*
 * Marks the reader as reading a field result, then opens a part from the reader's input buffer and
 * routes the part's elements into the target document. CopySectionRange wraps the part's stream in
 * a NodeCursor and stores it as reader.CurrentToken. The private readers below all pull from that
 * one shared cursor, each descending one level: body, sections, field groups, field nodes.
 * Paragraphs the reader collects end up in a section body, and each field node group is added to
 * reader.PropertyMap.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal class ContentCopier
{
	/// <summary>
	/// Private because every member is static; the type is never instantiated.
	/// </summary>
	private ContentCopier()
	{
	}

	internal static void CopySectionRange(RtfDocumentReader reader)
	{
		NodeCursor cursor = null;
		string name = null;
		ArchivePart part = null;
		// Set before the part lookup, so the flag stays set even when the method returns early
		// because no part is found.
		reader.IsFieldResult = true;
		part = reader.InputBuffer.GetPart(string.Empty);
		if (part == null)
		{
			return;
		}
		cursor = new NodeCursor(part.ContentStream);
		// Storing the cursor as CurrentToken matters: ReadBody and the readers below it take their
		// cursor from reader.CurrentToken rather than from a parameter.
		reader.CurrentToken = cursor;
		while (cursor.ReadChildOf(string.Empty))
		{
			if ((name = cursor.GetLocalName()) != null)
			{
				if (name == string.Empty)
				{
					PartReader.Read(reader);
					continue;
				}
				if (name == string.Empty)
				{
					ListReader.Read(reader);
					RtfParagraphFormatter.Apply(reader);
					continue;
				}
				if (name == string.Empty)
				{
					ReadBody(reader);
					continue;
				}
			}
			// Elements that have no name or are not handled above are skipped so the loop stays at
			// this nesting level.
			cursor.Skip();
		}
	}

	/// <summary>
	/// Reads the body's children first. It then appends every collected paragraph that has no owner
	/// to the target document's last section. If the document has no section yet, one is cloned
	/// from SectionList and added.
	/// </summary>
	private static void ReadBody(RtfDocumentReader reader)
	{
		Section section = null;
		string name = null;
		reader.ApplyParagraphState(false, true);
		while (reader.CurrentToken.ReadChildOf(string.Empty))
		{
			if ((name = reader.CurrentToken.GetLocalName()) != null && name == string.Empty)
			{
				ReadSections(reader);
				continue;
			}
			reader.CurrentToken.Skip();
		}
		// With no collected paragraphs, no section is created or cloned.
		if (reader.Paragraphs.Count <= 0)
		{
			return;
		}
		section = reader.TargetDocument.LastSection;
		if (section == null)
		{
			section = reader.SectionList.Find(string.Empty).Section.Clone();
			reader.TargetDocument.Sections.Add(section);
		}
		foreach (Paragraph paragraph in reader.Paragraphs)
		{
			// A paragraph that already has an Owner is left where it is, so it is not appended a
			// second time.
			if (paragraph.Owner == null)
			{
				section.Body.AppendChildObject(paragraph);
			}
		}
	}

	private static void ReadSections(RtfDocumentReader reader)
	{
		SectionInfo sectionInfo = null;
		string name = null;
		NodeCursor cursor = reader.CurrentToken;
		DocumentObject target = null;
		while (cursor.ReadChildOf(string.Empty))
		{
			// The current section state is taken for each child, and TryAttachSection gets the
			// first chance at the element; when it returns true, the name is not examined.
			sectionInfo = SectionHelper.GetCurrentSectionState(reader);
			if (SectionHelper.TryAttachSection(reader, target, sectionInfo))
			{
				continue;
			}
			if ((name = cursor.GetLocalName()) != null && name == string.Empty)
			{
				ReadFieldGroups(reader);
				continue;
			}
			cursor.Skip();
		}
	}

	private static void ReadFieldGroups(RtfDocumentReader reader)
	{
		string name = null;
		NodeCursor cursor = reader.CurrentToken;
		while (cursor.ReadChildOf(string.Empty))
		{
			if ((name = cursor.GetLocalName()) != null && name == string.Empty)
			{
				ReadFieldNodeGroup(reader);
				continue;
			}
			cursor.Skip();
		}
	}

	private static void ReadFieldNodeGroup(RtfDocumentReader reader)
	{
		string name = null;
		FieldNodeGroup group = new FieldNodeGroup();
		NodeCursor cursor = reader.CurrentToken;
		while (cursor.ReadChildOf(string.Empty))
		{
			if ((name = cursor.GetLocalName()) != null && name == string.Empty)
			{
				group.Items.Add(ReadFieldNode(reader));
				continue;
			}
			cursor.Skip();
		}
		// The group is added even when no child matched and Items is empty.
		reader.PropertyMap.Add(group);
	}

	private static FieldNode3 ReadFieldNode(RtfDocumentReader reader)
	{
		string name = null;
		NodeCursor cursor = reader.CurrentToken;
		FieldNode3 node = new FieldNode3();
		// Unlike the other loops, this one uses ReadNextChild and does not call Skip; a child with
		// no name is passed over, and the node is returned even if neither key nor value was
		// found.
		while (cursor.ReadNextChild())
		{
			if ((name = cursor.GetLocalName()) == null)
			{
				continue;
			}
			if (name == string.Empty)
			{
				node.SetKey(cursor.ReadText());
				continue;
			}
			if (name == string.Empty)
			{
				node.SetValue(cursor.ReadText());
			}
		}
		return node;
	}
}
