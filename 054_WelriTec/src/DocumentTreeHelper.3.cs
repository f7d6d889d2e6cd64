/*
 * Classifies and navigates the nodes of a document object tree. Static predicates sort each
 * DocumentObject by its DocumentObjectType into annotation markers, markup containers, and block,
 * row, cell or inline levels; CustomXml nodes are resolved through their own markup level.
 * IsAtMarkupLevel builds on those level tests, and FindFirstContent and FindLastContent use the
 * markup-container test to skip wrapper nodes and reach real content. Other helpers follow parent
 * links for depth, ancestors and tables, or sibling links for a child's index. The class holds no
 * state, so calls may come in any order.
 */
using System.Xml.Serialization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Fields;

internal class DocumentTreeHelper
{
    // Methods
    private DocumentTreeHelper()
    {
    }

	/// <summary>
	/// Measures an object in characters: a TextRange counts its text length ("Hello" gives 5),
	/// annotation markers count 0, and any other object counts as one character.
	/// </summary>
	internal static int CharacterCount(DocumentObject obj)
	{
		switch (obj.DocumentObjectType)
		{
			case DocumentObjectType.TextRange:
				{
					return (obj as WelriTec.Fields.TextRange).Text.Length;
				}
			default:
				{
					if (DocumentTreeHelper.IsAnnotationMarker(obj))
					{
						return 0;
					}
					return 1;
				}
		}
	}

	internal static bool AreSameObject(DocumentObject obj, DocumentObject other)
	{
		// Reference equality is checked first, so IsSameAs runs only for distinct instances.
		if (obj == other)
		{
			return true;
		}
		return obj.IsSameAs(other);
	}

	internal static DocumentObject GetOwnerOrSelf(DocumentObject obj, DocumentObjectType type)
	{
		DocumentObject documentObject = obj.GetOwnerOfType(type);
		// When no owner of the requested type exists, the object itself is used instead of null.
		if (documentObject == null)
		{
			return obj;
		}
		return documentObject;
	}

    /// <summary>
    /// Counts Table objects among obj and its ancestors, for example a cell inside a table nested
    /// in another table gives 2. The walk stops at the first Shape, ShapeGroup, Comment or Footnote
    /// parent, so tables outside a text box or note are not counted.
    /// </summary>
    internal static int CountTableRows(DocumentObject obj)
    {
        int num = 0;
        while(obj != null)
        {
            if(obj.DocumentObjectType == DocumentObjectType.Table)
            {
                num++;
            }
            obj = obj.ParentObject;
            if(obj != null)
            {
                switch(obj.DocumentObjectType)
                {
                    case DocumentObjectType.Shape:
                    case DocumentObjectType.ShapeGroup:
                    case DocumentObjectType.Comment:
                    case DocumentObjectType.Footnote:
                        {
                            return num;
                        }
                }
            }
        }
        return num;
    }

	/// <summary>
	/// Marker objects carry no text and no layout of their own, which is why CharacterCount gives
	/// them 0 and HasVisibleContent treats them as invisible.
	/// </summary>
	internal static bool IsAnnotationMarker(DocumentObject obj)
	{
		switch (obj.DocumentObjectType)
		{
			case DocumentObjectType.CommentMark:
			case DocumentObjectType.CommentEnd:
			case DocumentObjectType.CustomXml:
			case DocumentObjectType.SmartTag:
			case DocumentObjectType.Comment:
			case DocumentObjectType.StructureDocumentTag:
			case DocumentObjectType.BookmarkStart:
			case DocumentObjectType.BookmarkEnd:
				{
					return true;
				}
			default:
				{
					return false;
				}
		}
	}

	internal static bool HasVisibleContent(DocumentObject obj)
	{
		if (obj.DocumentObjectType == DocumentObjectType.TextRange)
		{
			// A TextRange is visible only if its text is neither null nor whitespace alone.
			return !StringChecks.IsNullOrWhiteSpace((obj as WelriTec.Fields.TextRange).Text);
		}
		return !DocumentTreeHelper.IsAnnotationMarker(obj);
	}

	/// <summary>
	/// Matches the story-like containers. Shape, ShapeGroup, Comment and Footnote are the same
	/// types that end the walk in CountTableRows.
	/// </summary>
	internal static bool IsBodyContent(DocumentObject obj)
	{
		switch (obj.DocumentObjectType)
		{
			case DocumentObjectType.Document:
			case DocumentObjectType.HeaderFooter:
			case DocumentObjectType.Shape:
			case DocumentObjectType.ShapeGroup:
			case DocumentObjectType.Comment:
			case DocumentObjectType.Footnote:
				{
					return true;
				}
			default:
				{
					return false;
				}
		}
	}

	internal static bool IsBlockLevel(DocumentObject obj)
	{
		switch (obj.DocumentObjectType)
		{
			case DocumentObjectType.Table:
			case DocumentObjectType.Paragraph:
				{
					return true;
				}
			case DocumentObjectType.CustomXml:
				{
					// CustomXml objects are expected to be MarkupElement instances; if one were
					// not, the as cast would give null and the call would throw. The same holds in
					// the row, cell and inline checks.
					return (obj as MarkupElement).GetMarkupLevel() == MarkupLevel.Block;
				}
			default:
				{
					return false;
				}
		}
	}

	internal static bool IsRowLevel(DocumentObject obj)
	{
		switch (obj.DocumentObjectType)
		{
			case DocumentObjectType.TableRow:
				{
					return true;
				}
			case DocumentObjectType.CustomXml:
				{
					return (obj as MarkupElement).GetMarkupLevel() == MarkupLevel.Row;
				}
			default:
				{
					return false;
				}
		}
	}

	internal static bool IsCellLevel(DocumentObject obj)
	{
		switch (obj.DocumentObjectType)
		{
			case DocumentObjectType.TableCell:
				{
					return true;
				}
			case DocumentObjectType.CustomXml:
				{
					return (obj as MarkupElement).GetMarkupLevel() == MarkupLevel.Cell;
				}
			default:
				{
					return false;
				}
		}
	}

	/// <summary>
	/// Bookmarks, comments, footnotes and shapes count as inline because they sit inside a
	/// paragraph's run sequence.
	/// </summary>
	internal static bool IsInlineLevel(DocumentObject obj)
	{
		switch (obj.DocumentObjectType)
		{
			case DocumentObjectType.TextRange:
			case DocumentObjectType.FieldMark:
			case DocumentObjectType.TextFormField:
			case DocumentObjectType.DropDownFormField:
			case DocumentObjectType.BookmarkStart:
			case DocumentObjectType.BookmarkEnd:
			case DocumentObjectType.Shape:
			case DocumentObjectType.ShapeGroup:
			case DocumentObjectType.Comment:
			case DocumentObjectType.Footnote:
			case DocumentObjectType.CommentMark:
			case DocumentObjectType.CommentEnd:
			case DocumentObjectType.SmartTag:
				{
					return true;
				}
			case DocumentObjectType.CustomXml:
				{
					return (obj as MarkupElement).GetMarkupLevel() == MarkupLevel.Inline;
				}
			default:
				{
					return false;
				}
		}
	}

	internal static bool IsAtMarkupLevel(MarkupNode node, DocumentObject obj)
	{
		// A plain object is tested against the node's level with the matching IsXLevel predicate.
		// Two markup nodes are compared directly by their levels instead.
		if (!(obj is MarkupNode))
		{
			MarkupLevel markupLevel = node.GetMarkupLevel();
			switch (markupLevel)
			{
				case MarkupLevel.Inline:
					{
						return DocumentTreeHelper.IsInlineLevel(obj);
					}
				case MarkupLevel.Block:
					{
						return DocumentTreeHelper.IsBlockLevel(obj);
					}
				case MarkupLevel.Row:
					{
						return DocumentTreeHelper.IsRowLevel(obj);
					}
				case MarkupLevel.Cell:
					{
						return DocumentTreeHelper.IsCellLevel(obj);
					}
			}
			// Reached only for a markup level that none of the four cases covers.
			return false;
		}
		return node.GetMarkupLevel() == (obj as MarkupNode).GetMarkupLevel();
	}

	internal static bool IsNotMarkupType(DocumentObjectType type)
	{
		// Any is treated as possibly markup, so it gives false. Every other type is non-markup
		// unless it is StructureDocumentTag, CustomXml or SmartTag.
		if (type != DocumentObjectType.Any)
		{
			return !DocumentTreeHelper.IsInlineContainerType(type);
		}
		return false;
	}

	internal static bool IsInlineContainerType(DocumentObjectType type)
	{
		if (type == DocumentObjectType.StructureDocumentTag)
		{
			return true;
		}
		if (type == DocumentObjectType.CustomXml)
		{
			return true;
		}
		return type == DocumentObjectType.SmartTag;
	}

	internal static bool IsMarkupObject(DocumentObject obj)
	{
		if (obj != null)
		{
			return DocumentTreeHelper.IsInlineContainerType(obj.DocumentObjectType);
		}
		return false;
	}

	internal static DocumentObject FindFirstContent(DocumentObject obj)
	{
		DocumentObject documentObject = null;
		// The loop stops at the first non-null result. A markup container with no non-markup
		// descendant yields null, so the search moves on to the next sibling.
		for (DocumentObject current = obj; documentObject == null && current != null; current = (DocumentObject)current.NextSibling)
		{
			if (DocumentTreeHelper.IsMarkupObject(current))
			{
				documentObject = current.FirstNonMarkupDescendant;
			}
			else
			{
				documentObject = current;
			}
		}
		return documentObject;
	}

	internal static DocumentObject FindLastContent(DocumentObject obj)
	{
		DocumentObject documentObject = null;
		// Mirrors FindFirstContent, walking backward through previous siblings and taking each
		// container's last non-markup descendant.
		for (DocumentObject current = obj; documentObject == null && current != null; current = (DocumentObject)current.PreviousSibling)
		{
			if (DocumentTreeHelper.IsMarkupObject(current))
			{
				documentObject = current.LastNonMarkupDescendant;
			}
			else
			{
				documentObject = current;
			}
		}
		return documentObject;
	}

	internal static Table GetContainingTable(DocumentObject obj)
	{
		if (obj.DocumentObjectType == DocumentObjectType.Table)
		{
			return obj as Table;
		}
		// A Table passed in is returned as is, not its outer table.
		return obj.GetAncestorOfType(DocumentObjectType.Table) as Table;
	}

	internal static int GetChildIndex(DocumentObject obj)
	{
		if (obj.ParentObject == null)
		{
			// A root object and an object not found among its parent's children both give 0, so 0
			// does not prove the object is the first child.
			return 0;
		}
		int num = 0;
		for (DocumentObject documentObject = obj.ParentObject.FirstChild; documentObject != null; documentObject = (DocumentObject)documentObject.NextSibling)
		{
            if (documentObject == obj)
			{
				return num;
			}
			num++;
		}
		return 0;
	}

	/// <summary>
	/// The object itself counts, so a root gives 1 and a child of the root gives 2; null gives 0.
	/// </summary>
	internal static int GetDepth(DocumentObject obj)
	{
		int num = 0;
		while (obj != null)
		{
			obj = obj.ParentObject;
			num++;
		}
		return num;
	}

	internal static DocumentObject GetAncestor(DocumentObject obj, int depth)
	{
		// Climbs at most depth parent links; it returns null if the root is passed first, and
		// returns obj unchanged when depth is 0 or less.
		while (obj != null && depth > 0)
		{
			depth--;
			obj = obj.ParentObject;
		}
		return obj;
	}

    internal static bool HasVisibleParagraphText(DocumentObject obj)
    {
        // Anything other than a Paragraph gives false right away.
        if(obj.DocumentObjectType != DocumentObjectType.Paragraph)
        {
            return false;
        }
        DocumentObject documentObject = (obj as Paragraph).FirstNonMarkupDescendant;
        while(documentObject != null)
        {
            if(documentObject.DocumentObjectType == DocumentObjectType.Shape)
            {
                ShapeObject shape = documentObject as ShapeObject;
                // An inline shape that is not hidden ends the walk with false.
                if(shape.TextWrappingStyle == TextWrappingStyle.Inline && !shape.Hidden)
                {
                    return false;
                }
            }
            else if(documentObject.DocumentObjectType == DocumentObjectType.Paragraph)
            {
                // Reaching a Paragraph in the walk makes that paragraph's IsEmpty result the
                // answer.
                return (documentObject as Paragraph).IsEmpty();
            }
            documentObject = documentObject.NextNonMarkupElementLimited;
        }
        // The walk ran out of elements without meeting a visible inline shape or a paragraph.
        return true;
    }
}
