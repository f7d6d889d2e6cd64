/// <summary>
/// Static helpers that classify document nodes by their DocumentObjectType and walk parent and
/// sibling links, with no shared state. The private constructor means callers use only the static
/// members. The inline, block, row and cell predicates feed MatchesNode, which maps a source's
/// ArgumentSpec onto one of them. For a CustomXml node those predicates answer from pkl() on the
/// node cast to BookmarkSource, not from its type alone. The walkers climb ancestors, step through
/// siblings past StructureDocumentTag, CustomXml and SmartTag wrappers, or count positions and
/// depths.
/// </summary>
internal class DocumentTreeHelper
{
	/// <summary>
	/// Private so the class cannot be instantiated; every member is static.
	/// </summary>
	private DocumentTreeHelper()
	{
	}

	/// <summary>
	/// A TextRange counts its text length, markup elements count zero and any other node counts
	/// one; for example TextRange "abc" gives 3, BookmarkStart gives 0, Paragraph gives 1.
	/// </summary>
	internal static int CountCharacters(WelriTec.DocumentObject node)
	{
		if (node.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
		{
			return (node as WelriTec.Fields.TextRange).Text.Length;
		}
		if (IsMarkupElement(node))
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Reference-equal nodes return true without calling aps; otherwise the answer is
	/// node.aps(other).
	/// </summary>
	internal static bool AreEqualNodes(WelriTec.DocumentObject node, WelriTec.DocumentObject other)
	{
		if ((object)node != other)
		{
			return node.aps(other);
		}
		return true;
	}

	/// <summary>
	/// Falls back to the node itself when apn finds nothing, so a non-null node never yields null.
	/// </summary>
	internal static WelriTec.DocumentObject FindDescendantOrSelf(WelriTec.DocumentObject node, WelriTec.Documents.DocumentObjectType type)
	{
		WelriTec.DocumentObject documentObject = node.apn(type);
		if (documentObject == null)
		{
			return node;
		}
		return documentObject;
	}

	/// <summary>
	/// Counts Table nodes from the node itself upward; the climb ends at the root or after moving
	/// onto a Shape, ShapeGroup, Comment or Footnote ancestor. For example, a cell in a table
	/// inside a table inside a shape gives 2.
	/// </summary>
	internal static int CountTableNestingDepth(WelriTec.DocumentObject node)
	{
		int num = 0;
		while (node != null)
		{
			if (WelriTec.Documents.DocumentObjectType.Table == node.DocumentObjectType)
			{
				num++;
			}
			node = node.ParentObject;
			if (node == null)
			{
				break;
			}
			switch (node.DocumentObjectType)
			{
			case WelriTec.Documents.DocumentObjectType.Shape:
			case WelriTec.Documents.DocumentObjectType.ShapeGroup:
			case WelriTec.Documents.DocumentObjectType.Comment:
			case WelriTec.Documents.DocumentObjectType.Footnote:
				// Clearing node ends the loop, so tables outside the shape or note are not
				// counted.
				node = null;
				break;
			}
		}
		return num;
	}

	/// <summary>
	/// These eight types are the ones CountCharacters counts as zero and HasVisibleContent treats
	/// as invisible.
	/// </summary>
	internal static bool IsMarkupElement(WelriTec.DocumentObject node)
	{
		switch (node.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.StructureDocumentTag:
		case WelriTec.Documents.DocumentObjectType.BookmarkStart:
		case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
		case WelriTec.Documents.DocumentObjectType.Comment:
		case WelriTec.Documents.DocumentObjectType.CommentMark:
		case WelriTec.Documents.DocumentObjectType.CommentEnd:
		case WelriTec.Documents.DocumentObjectType.CustomXml:
		case WelriTec.Documents.DocumentObjectType.SmartTag:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// A TextRange is visible only if SupportUtils.IsAllWhitespace rejects its text; any other node
	/// is visible unless it is a markup element.
	/// </summary>
	internal static bool HasVisibleContent(WelriTec.DocumentObject node)
	{
		if (node.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
		{
			return !SupportUtils.IsAllWhitespace((node as WelriTec.Fields.TextRange).Text);
		}
		return !IsMarkupElement(node);
	}

	/// <summary>
	/// True for the document, headers and footers, and the shape, group, comment and footnote types
	/// at which CountTableNestingDepth stops.
	/// </summary>
	internal static bool IsPositionedContainer(WelriTec.DocumentObject node)
	{
		switch (node.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.Document:
		case WelriTec.Documents.DocumentObjectType.HeaderFooter:
		case WelriTec.Documents.DocumentObjectType.Shape:
		case WelriTec.Documents.DocumentObjectType.ShapeGroup:
		case WelriTec.Documents.DocumentObjectType.Comment:
		case WelriTec.Documents.DocumentObjectType.Footnote:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Paragraph and Table always qualify; CustomXml qualifies only when pkl() reports Block.
	/// </summary>
	internal static bool IsBlockContainer(WelriTec.DocumentObject node)
	{
		switch (node.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.Paragraph:
		case WelriTec.Documents.DocumentObjectType.Table:
			return true;
		case WelriTec.Documents.DocumentObjectType.CustomXml:
			return ((BookmarkSource)node).pkl() == ArgumentSpec.Block;
		default:
			return false;
		}
	}

	internal static bool IsTableRowLike(WelriTec.DocumentObject node)
	{
		switch (node.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.TableRow:
			return true;
		case WelriTec.Documents.DocumentObjectType.CustomXml:
			return ((BookmarkSource)node).pkl() == ArgumentSpec.Row;
		default:
			return false;
		}
	}

	internal static bool IsCellLike(WelriTec.DocumentObject node)
	{
		switch (node.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.TableCell:
			return true;
		case WelriTec.Documents.DocumentObjectType.CustomXml:
			return ((BookmarkSource)node).pkl() == ArgumentSpec.Cell;
		default:
			return false;
		}
	}

	/// <summary>
	/// StructureDocumentTag is absent from this list and returns false; CustomXml depends on pkl()
	/// reporting Inline.
	/// </summary>
	internal static bool IsInlineContent(WelriTec.DocumentObject node)
	{
		switch (node.DocumentObjectType)
		{
		case WelriTec.Documents.DocumentObjectType.TextRange:
		case WelriTec.Documents.DocumentObjectType.FieldMark:
		case WelriTec.Documents.DocumentObjectType.TextFormField:
		case WelriTec.Documents.DocumentObjectType.DropDownFormField:
		case WelriTec.Documents.DocumentObjectType.BookmarkStart:
		case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
		case WelriTec.Documents.DocumentObjectType.Shape:
		case WelriTec.Documents.DocumentObjectType.ShapeGroup:
		case WelriTec.Documents.DocumentObjectType.Comment:
		case WelriTec.Documents.DocumentObjectType.Footnote:
		case WelriTec.Documents.DocumentObjectType.CommentMark:
		case WelriTec.Documents.DocumentObjectType.CommentEnd:
		case WelriTec.Documents.DocumentObjectType.SmartTag:
			return true;
		case WelriTec.Documents.DocumentObjectType.CustomXml:
			return ((BookmarkSource)node).pkl() == ArgumentSpec.Inline;
		default:
			return false;
		}
	}

	/// <summary>
	/// When the node is itself an IContentSource, the two __n5feceb66ffc86f38d952786c values must
	/// be equal; otherwise the source's value selects a predicate, and any other ArgumentSpec gives
	/// false.
	/// </summary>
	internal static bool MatchesNode(IContentSource source, WelriTec.DocumentObject node)
	{
		if (node is IContentSource)
		{
			return source.__n5feceb66ffc86f38d952786c() == ((IContentSource)node).__n5feceb66ffc86f38d952786c();
		}
		switch (source.__n5feceb66ffc86f38d952786c())
		{
		case ArgumentSpec.Inline:
			return IsInlineContent(node);
		case ArgumentSpec.Block:
			return IsBlockContainer(node);
		case ArgumentSpec.Row:
			return IsTableRowLike(node);
		case ArgumentSpec.Cell:
			return IsCellLike(node);
		default:
			return false;
		}
	}

	/// <summary>
	/// Any and the three custom markup types are not plain.
	/// </summary>
	internal static bool IsPlainNodeType(WelriTec.Documents.DocumentObjectType type)
	{
		if (type != WelriTec.Documents.DocumentObjectType.Any)
		{
			return !IsCustomMarkupType(type);
		}
		return false;
	}

	internal static bool IsCustomMarkupType(WelriTec.Documents.DocumentObjectType type)
	{
		if (type == WelriTec.Documents.DocumentObjectType.StructureDocumentTag)
		{
			return true;
		}
		if (type == WelriTec.Documents.DocumentObjectType.CustomXml)
		{
			return true;
		}
		return type == WelriTec.Documents.DocumentObjectType.SmartTag;
	}

	internal static bool HasCustomMarkupType(WelriTec.DocumentObject node)
	{
		if (node != null)
		{
			return IsCustomMarkupType(node.DocumentObjectType);
		}
		return false;
	}

	/// <summary>
	/// Scans the node and then its following siblings. A sibling that is not custom markup is
	/// returned as is; a custom markup sibling yields its FirstNonMarkupDescendant, and if that is
	/// null the scan moves on. For example, [empty SmartTag, Paragraph] gives the Paragraph; the
	/// result is null when nothing qualifies.
	/// </summary>
	internal static WelriTec.DocumentObject FirstContentNode(WelriTec.DocumentObject node)
	{
		WelriTec.DocumentObject documentObject = null;
		WelriTec.DocumentObject documentObject2 = node;
		while (documentObject2 != null && documentObject == null)
		{
			if (!HasCustomMarkupType(documentObject2))
			{
				documentObject = documentObject2;
			}
			else
			{
				WelriTec.DocumentObject documentObject3 = documentObject2;
				documentObject = documentObject3.FirstNonMarkupDescendant;
			}
			documentObject2 = (WelriTec.DocumentObject)documentObject2.NextSibling;
		}
		return documentObject;
	}

	/// <summary>
	/// Mirror of FirstContentNode, stepping through PreviousSibling and taking
	/// LastNonMarkupDescendant from custom markup siblings.
	/// </summary>
	internal static WelriTec.DocumentObject LastContentNode(WelriTec.DocumentObject node)
	{
		WelriTec.DocumentObject documentObject = null;
		WelriTec.DocumentObject documentObject2 = node;
		while (documentObject2 != null && documentObject == null)
		{
			if (!HasCustomMarkupType(documentObject2))
			{
				documentObject = documentObject2;
			}
			else
			{
				WelriTec.DocumentObject documentObject3 = documentObject2;
				documentObject = documentObject3.LastNonMarkupDescendant;
			}
			documentObject2 = (WelriTec.DocumentObject)documentObject2.PreviousSibling;
		}
		return documentObject;
	}

	/// <summary>
	/// The node itself if it is a Table, otherwise the result of apo(Table) cast to Table.
	/// </summary>
	internal static WelriTec.Table FindContainingTable(WelriTec.DocumentObject node)
	{
		if (node.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
		{
			return (WelriTec.Table)node;
		}
		return (WelriTec.Table)node.apo(WelriTec.Documents.DocumentObjectType.Table);
	}

	/// <summary>
	/// Zero-based position among the parent's children, found by walking from FirstChild, so cost
	/// grows with the index; a parentless node gives 0 and a third child gives 2.
	/// </summary>
	internal static int GetChildIndex(WelriTec.DocumentObject node)
	{
		if (node.ParentObject == null)
		{
			return 0;
		}
		int num = 0;
		WelriTec.DocumentObject documentObject = node.ParentObject.FirstChild;
		while ((object)documentObject != node)
		{
			num++;
			documentObject = (WelriTec.DocumentObject)documentObject.NextSibling;
		}
		return num;
	}

	/// <summary>
	/// The node itself is counted too, so a root gives 1, its child 2 and null 0.
	/// </summary>
	internal static int CountAncestors(WelriTec.DocumentObject node)
	{
		int num = 0;
		while (node != null)
		{
			node = node.ParentObject;
			num++;
		}
		return num;
	}

	/// <summary>
	/// Climbs up to level parents and returns null if the root is passed first; a level of zero or
	/// less returns the node unchanged.
	/// </summary>
	internal static WelriTec.DocumentObject GetAncestorAt(WelriTec.DocumentObject node, int level)
	{
		while (level > 0 && node != null)
		{
			level--;
			node = node.ParentObject;
		}
		return node;
	}

	/// <summary>
	/// Only paragraphs qualify. Non-markup descendants are visited in order: a non-hidden shape
	/// with Inline wrapping returns false, a nested Paragraph returns its ados() result, and other
	/// nodes are skipped. True when the walk ends.
	/// </summary>
	internal static bool StartsWithInlineContent(WelriTec.DocumentObject node)
	{
		if (node.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Paragraph)
		{
			return false;
		}
		WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)node;
		for (WelriTec.DocumentObject documentObject = paragraph.FirstNonMarkupDescendant; documentObject != null; documentObject = documentObject.NextNonMarkupElementLimited)
		{
			if (documentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape)
			{
				WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)documentObject;
				if (shapeObject.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline && !shapeObject.Hidden)
				{
					return false;
				}
			}
			else if (documentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
			{
				return (documentObject as WelriTec.Documents.Paragraph).ados();
			}
		}
		return true;
	}
}
