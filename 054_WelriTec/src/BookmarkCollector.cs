/*
 * Builds a paragraph that holds pending bookmark and permission markers, then reads its child
 * elements from the document reader and reports whether any child read returned true.
 * WriteParagraphRanges applies the default paragraph style when one exists, moves the marker lists
 * into the paragraph and empties them, then opens the paragraph on the context. It hands each
 * child element to ReadParagraphChild and finally closes the paragraph. ReadParagraphChild calls
 * itself for inline custom XML wrappers, opening and closing its own object around them.
 */
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec;

internal partial class BookmarkCollector
{
	private BookmarkCollector()
	{
	}

	/// <summary>
	/// Any list may be null. Non-null lists end up empty, so the same markers are not added to a
	/// later paragraph.
	/// </summary>
	internal static bool WriteParagraphRanges(DocumentContext4 context, List<BookmarkStart> bookmarkStarts, List<BookmarkEnd> bookmarkEnds, List<PermissionStart> permissionStarts, List<PermissionEnd> permissionEnds)
	{
		bool result;
		DocumentReader currentNode;
		Paragraph paragraph;
		result = false;
		paragraph = new Paragraph(context.__n5feceb66ffc86f38d952786c());
		if (context.__n5feceb66ffc86f38d952786c().Styles.DefaultParaStyle != null)
		{
			paragraph.ApplyStyle((IParagraphStyle)context.__n5feceb66ffc86f38d952786c().Styles.DefaultParaStyle);
		}
		// The call order fixes item order: bookmark starts, bookmark ends, permission starts, then
		// permission ends.
		AddItems(paragraph, bookmarkStarts);
		AddItems(paragraph, bookmarkEnds);
		AddItems(paragraph, permissionStarts);
		AddItems(paragraph, permissionEnds);
		// This is paired with the nxb call after the loop, which closes by
		// DocumentObjectType.Paragraph.
		context.nxe((DocumentObject)paragraph);
		context.nxg();
		currentNode = context.__nb17ef6d19c7a5b1ee83b907c();
		// One true child read is enough to make the whole result true; a later false does not
		// reset it.
		while (currentNode.jht(BookmarkStart.b("", 9)))
		{
			if (ReadParagraphChild(context, paragraph))
			{
				result = true;
			}
		}
		context.nxb(DocumentObjectType.Paragraph);
		return result;
	}

	/// <summary>
	/// Null lists are skipped entirely.
	/// </summary>
	private static void AddItems(Paragraph paragraph, List<BookmarkStart> items)
	{
		if (items != null)
		{
			int index = 0;
			while (index < items.Count)
			{
				paragraph.Items.Add(items[index]);
				index++;
			}
			items.Clear();
		}
	}

	private static void AddItems(Paragraph paragraph, List<BookmarkEnd> items)
	{
		if (items != null)
		{
			using (List<BookmarkEnd>.Enumerator enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					BookmarkEnd current = enumerator.Current;
					paragraph.Items.Add(current);
				}
			}
			items.Clear();
		}
	}

	private static void AddItems(Paragraph paragraph, List<PermissionStart> items)
	{
		if (items != null)
		{
			int index = 0;
			while (index < items.Count)
			{
				paragraph.Items.Add(items[index]);
				index++;
			}
			items.Clear();
		}
	}

	private static bool IsKnownElement(DocumentContext4 context)
	{
		// Only a DocumentLoader2 context whose abhi returns true can match; any other context
		// gives false.
		DocumentLoader2 loader = context as DocumentLoader2;
		if (loader != null)
		{
			if (loader.abhi())
			{
				return context.__nb17ef6d19c7a5b1ee83b907c().jhl() == BookmarkStart.b("", 12);
			}
		}
		return false;
	}

	private static bool ReadParagraphChild(DocumentContext4 context, Paragraph paragraph)
	{
		bool result;
		ContentNode2 customXml;
		string elementName;
		DocumentReader currentNode;
		result = false;
		currentNode = context.__nb17ef6d19c7a5b1ee83b907c();
		if (context.nxd() && !IsKnownElement(context))
		{
			customXml = ElementFactory.jjm(context, CustomXmlKind.Inline);
			context.nxe((DocumentObject)customXml);
			// Children of the wrapper go into the same paragraph, but result keeps only the last
			// child's value, not an OR of all of them.
			while (currentNode.jht(customXml.pld()))
			{
				result = ReadParagraphChild(context, paragraph);
			}
			context.nxb(DocumentObjectType.CustomXml);
		}
		else if ((elementName = currentNode.jhl()) == null)
		{
			ParagraphPreparer.khv(context);
		}
		else if (elementName == BookmarkStart.b("", 14))
		{
			// Only this branch and the custom XML branch set result; every other branch leaves it
			// false.
			result = ParagraphFormatApplier.ApplyParagraphProperties(context, paragraph.Format, paragraph.BreakCharacterFormat);
		}
		else if (elementName == BookmarkStart.b("", 14))
		{
			ParagraphFormatApplier.ApplyListFormat(context, paragraph.Format);
		}
		else if (elementName == BookmarkStart.b("", 14))
		{
			ParagraphPreparer.khv(context);
		}
		else if (elementName == BookmarkStart.b("", 14))
		{
			ParagraphPreparer.khv(context);
		}
		else if (elementName == BookmarkStart.b("", 14))
		{
			AttributeWriter.ltw(context, paragraph);
		}
		else
		{
			ParagraphPreparer.khv(context);
		}
		return result;
	}
}
