/// <summary>
/// Classifies document tree nodes by their DocumentObjectType and walks parent and sibling links to
/// measure or find related nodes. The type tests feed one another: CountCharacters and
/// HasVisibleContent build on IsInlineMarkup, MatchesMarkupLevel dispatches to the four level
/// tests, and the sibling walks rely on IsWrapperObject. For CustomXml, a node's level is not fixed
/// by its type; it is read from the node through a CellInfo cast. The helpers keep no state, and
/// every member is static, so calls can come in any order.
/// </summary>
internal class DocumentNodeHelper {

	private DocumentNodeHelper() {
	}

	/// <summary>
	/// A TextRange counts as its text length, inline markup as nothing, and any other node as one.
	/// For example, a TextRange "abc" gives 3, a BookmarkStart gives 0 and a Paragraph gives 1.
	/// </summary>
	internal static int CountCharacters(WelriTec.DocumentObject node) {

		WelriTec.Documents.DocumentObjectType type = node.DocumentObjectType;

		if((type == WelriTec.Documents.DocumentObjectType.TextRange )) {

			return ((WelriTec.Fields.TextRange)node).Text.Length;
		}

		if((IsInlineMarkup(node)))
		{ return 0; }
		else
		{ return 1; }
	}

	internal static bool IsSameOrRelated(WelriTec.DocumentObject first,WelriTec.DocumentObject second) {

		// Reference equality is checked first, so a node always matches itself without calling
		// ans.
		if(((object)first == (object)second)) {

			return true;
		}

		return first.ans(second);
	}

	internal static WelriTec.DocumentObject FindOfTypeOrSelf(WelriTec.DocumentObject node,WelriTec.Documents.DocumentObjectType type) {

		// When ann finds nothing, the starting node itself is returned, so the result is never
		// null for a non-null node.
		WelriTec.DocumentObject found = node.ann(type);

		if((found == null)) {

			return node;
		}

		return found;
	}

	/// <summary>
	/// Counts the Table nodes among the node and its ancestors, as with nested tables. A cell in a
	/// table inside another table's cell gives 2.
	/// </summary>
	internal static int CountTextUnits(WelriTec.DocumentObject node) {

		int count = 0;

		while((node != null)) {

			if((node.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)) {

				++count;
			}

			node = node.ParentObject;

			if((node == null)) {

				break;
			}

			// The climb ends on reaching a Shape, ShapeGroup, Comment or Footnote ancestor, so
			// tables outside that ancestor are not counted. That ancestor is not itself checked
			// for being a Table.
			switch(node.DocumentObjectType) {

				case  WelriTec.Documents.DocumentObjectType.Shape:
				case  WelriTec.Documents.DocumentObjectType.ShapeGroup:
				case  WelriTec.Documents.DocumentObjectType.Comment:
				case  WelriTec.Documents.DocumentObjectType.Footnote:
					node = null;
					break;
			}
		}

		return count;
	}

	internal static bool IsInlineMarkup(WelriTec.DocumentObject node) {

		switch(node.DocumentObjectType) {

			case  WelriTec.Documents.DocumentObjectType.Comment:
			case  WelriTec.Documents.DocumentObjectType.CommentMark:
			case  WelriTec.Documents.DocumentObjectType.CommentEnd:
			case  WelriTec.Documents.DocumentObjectType.CustomXml:
			case  WelriTec.Documents.DocumentObjectType.SmartTag:
			case  WelriTec.Documents.DocumentObjectType.StructureDocumentTag:
			case  WelriTec.Documents.DocumentObjectType.BookmarkStart:
			case  WelriTec.Documents.DocumentObjectType.BookmarkEnd:
				return true;

			default:
				return false;
		}
	}

	/// <summary>
	/// A TextRange is visible depending on StringHelper.gnu applied to its text. Any other node is
	/// visible unless it is inline markup.
	/// </summary>
	internal static bool HasVisibleContent(WelriTec.DocumentObject node) {

		if((node.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)) {

			return !StringHelper.gnu(((WelriTec.Fields.TextRange)node).Text);
		}

		return !IsInlineMarkup(node);
	}

	internal static bool IsTopLevelContainer(WelriTec.DocumentObject node) {

		switch(node.DocumentObjectType) {

			case  WelriTec.Documents.DocumentObjectType.Document:
			case  WelriTec.Documents.DocumentObjectType.HeaderFooter:
			case  WelriTec.Documents.DocumentObjectType.Shape:
			case  WelriTec.Documents.DocumentObjectType.ShapeGroup:
			case  WelriTec.Documents.DocumentObjectType.Comment:
			case  WelriTec.Documents.DocumentObjectType.Footnote:
				return true;

			default:
				return false;
		}
	}

	internal static bool IsBlockLevel(WelriTec.DocumentObject node) {

		switch(node.DocumentObjectType) {

			case  WelriTec.Documents.DocumentObjectType.Paragraph:
			case  WelriTec.Documents.DocumentObjectType.Table:
				return true;

			case  WelriTec.Documents.DocumentObjectType.CustomXml:
				// A CustomXml node has no level of its own type, so its reported MarkupLevel
				// decides. The same rule is used in IsRowLevel, IsCellLevel and IsInlineLevel.
				return ((CellInfo)node).__n6b86b273ff34fce19d6b804e() == WelriTec.Documents.Markup.MarkupLevel.Block;

			default:
				return false;
		}
	}

	internal static bool IsRowLevel(WelriTec.DocumentObject node) {

		switch(node.DocumentObjectType) {

			case  WelriTec.Documents.DocumentObjectType.TableRow:
				return true;

			case  WelriTec.Documents.DocumentObjectType.CustomXml:
				return ((CellInfo)node).__n6b86b273ff34fce19d6b804e() == WelriTec.Documents.Markup.MarkupLevel.Row;

			default:
				return false;
		}
	}

	internal static bool IsCellLevel(WelriTec.DocumentObject node) {

		switch(node.DocumentObjectType) {

			case  WelriTec.Documents.DocumentObjectType.TableCell:
				return true;

			case  WelriTec.Documents.DocumentObjectType.CustomXml:
				return ((CellInfo)node).__n6b86b273ff34fce19d6b804e() == WelriTec.Documents.Markup.MarkupLevel.Cell;

			default:
				return false;
		}
	}

	internal static bool IsInlineLevel(WelriTec.DocumentObject node) {

		switch(node.DocumentObjectType) {

			case  WelriTec.Documents.DocumentObjectType.TextRange:
			case  WelriTec.Documents.DocumentObjectType.FieldMark:
			case  WelriTec.Documents.DocumentObjectType.TextFormField:
			case  WelriTec.Documents.DocumentObjectType.DropDownFormField:
			case  WelriTec.Documents.DocumentObjectType.BookmarkStart:
			case  WelriTec.Documents.DocumentObjectType.BookmarkEnd:
			case  WelriTec.Documents.DocumentObjectType.Shape:
			case  WelriTec.Documents.DocumentObjectType.ShapeGroup:
			case  WelriTec.Documents.DocumentObjectType.Comment:
			case  WelriTec.Documents.DocumentObjectType.Footnote:
			case  WelriTec.Documents.DocumentObjectType.CommentMark:
			case  WelriTec.Documents.DocumentObjectType.CommentEnd:
			case  WelriTec.Documents.DocumentObjectType.SmartTag:
				return true;

			case  WelriTec.Documents.DocumentObjectType.CustomXml:
				return ((CellInfo)node).__n6b86b273ff34fce19d6b804e() == WelriTec.Documents.Markup.MarkupLevel.Inline;

			default:
				return false;
		}
	}

	/// <summary>
	/// When the node is also an IDocumentElement, the two MarkupLevel values are compared directly.
	/// Otherwise the element's level picks which type-based test is applied to the node, and an
	/// unhandled level gives false.
	/// </summary>
	internal static bool MatchesMarkupLevel(IDocumentElement element,WelriTec.DocumentObject node) {

		if((node is IDocumentElement)) {

			return element.__n5feceb66ffc86f38d952786c() == ((IDocumentElement)node).__n5feceb66ffc86f38d952786c();
		}

		switch(element.__n5feceb66ffc86f38d952786c()) {

			case  WelriTec.Documents.Markup.MarkupLevel.Inline:
				return IsInlineLevel(node);

			case  WelriTec.Documents.Markup.MarkupLevel.Block:
				return IsBlockLevel(node);

			case  WelriTec.Documents.Markup.MarkupLevel.Row:
				return IsRowLevel(node);

			case  WelriTec.Documents.Markup.MarkupLevel.Cell:
				return IsCellLevel(node);

			default:
				return false;
		}
	}

	/// <summary>
	/// Returns false for Any and for the three wrapper types, and true for every other type.
	/// </summary>
	internal static bool IsConcreteNonWrapper(WelriTec.Documents.DocumentObjectType type) {

		if((type == WelriTec.Documents.DocumentObjectType.Any)) {

			return false;
		}

		return !IsWrapperType(type);
	}

	internal static bool IsWrapperType(WelriTec.Documents.DocumentObjectType type) {

		return type == WelriTec.Documents.DocumentObjectType.StructureDocumentTag
			|| type == WelriTec.Documents.DocumentObjectType.CustomXml
			|| type == WelriTec.Documents.DocumentObjectType.SmartTag;
	}

	internal static bool IsWrapperObject(WelriTec.DocumentObject node) {

		if((node == null)) {

			return false;
		}

		return IsWrapperType(node.DocumentObjectType);
	}

	/// <summary>
	/// Stops at the first sibling that yields a node. A wrapper yields its first non-markup
	/// descendant, and any other node yields itself. A wrapper with no such descendant is skipped,
	/// and the walk goes on to the next sibling. Running out of siblings gives null.
	/// </summary>
	internal static WelriTec.DocumentObject NextNonMarkupNode(WelriTec.DocumentObject node) {

		WelriTec.DocumentObject result = null;

		WelriTec.DocumentObject current = node;

		while((current != null && result == null)) {

			if((IsWrapperObject(current))) {

				result = current.FirstNonMarkupDescendant;
			}
			else {

				result = current;
			}

			current = (WelriTec.DocumentObject)current.NextSibling;
		}

		return result;
	}

	/// <summary>
	/// Mirrors NextNonMarkupNode, but walks backwards and takes a wrapper's last non-markup
	/// descendant.
	/// </summary>
	internal static WelriTec.DocumentObject PreviousNonMarkupNode(WelriTec.DocumentObject node) {

		WelriTec.DocumentObject result = null;

		WelriTec.DocumentObject current = node;

		while((current != null && result == null)) {

			if((IsWrapperObject(current))) {

				result = current.LastNonMarkupDescendant;
			}
			else {

				result = current;
			}

			current = (WelriTec.DocumentObject)current.PreviousSibling;
		}

		return result;
	}

	internal static WelriTec.Table FindEnclosingTable(WelriTec.DocumentObject node) {

		// A Table is its own enclosing table. Otherwise the result of ano is cast to Table.
		if((node.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)) {

			return (WelriTec.Table)node;
		}

		return (WelriTec.Table)node.ano(WelriTec.Documents.DocumentObjectType.Table);
	}

	/// <summary>
	/// A node with no parent gets index 0. Otherwise the parent's children are counted from the
	/// first child until this node is reached by reference.
	/// </summary>
	internal static int GetChildIndex(WelriTec.DocumentObject node) {

		if((node.ParentObject == null)) {

			return 0;
		}

		int index = 0;

		WelriTec.DocumentObject current = node.ParentObject.FirstChild;

		while(((object)current != (object)node)) {

			++index;

			current = (WelriTec.DocumentObject)current.NextSibling;
		}

		return index;
	}

	/// <summary>
	/// Counts the node itself and each ancestor. A root node gives 1, its child gives 2, and a null
	/// node gives 0.
	/// </summary>
	internal static int GetDepth(WelriTec.DocumentObject node) {

		int depth = 0;

		while((node != null)) {

			node = node.ParentObject;

			++ depth;

		}

		return depth;
	}

	/// <summary>
	/// A levels value of zero or less returns the node unchanged. Climbing past the root returns
	/// null.
	/// </summary>
	internal static WelriTec.DocumentObject GetAncestor(WelriTec.DocumentObject node,int levels) {

		while(((levels > 0) && (node != null))) {

			--levels;

			node = node.ParentObject;
		}

		return node;
	}

	/// <summary>
	/// Walks a paragraph's non-markup content and returns false on the first inline shape that is
	/// not hidden. A nested Paragraph ends the walk with that paragraph's wgz result. A
	/// non-paragraph node gives false, and a walk that reaches the end gives true.
	/// </summary>
	internal static bool HasVisibleInlineShape(WelriTec.DocumentObject node) {

		if((node.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Paragraph)) {

			return false;
		}

		WelriTec.Documents.Paragraph paragraph = ((WelriTec.Documents.Paragraph)node);

		WelriTec.DocumentObject current = paragraph.FirstNonMarkupDescendant;

		while((current != null)) {

			if((current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape)) {

				WelriTec.Fields.ShapeObject shape = ((WelriTec.Fields.ShapeObject)current);

				if((shape.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline && !shape.Hidden)) {

					return false;
				}
			}
			else if((current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)) {

				return ((WelriTec.Documents.Paragraph)current).wgz();
			}

			current = current.NextNonMarkupElementLimited;
		}

		return true;
	}
}
