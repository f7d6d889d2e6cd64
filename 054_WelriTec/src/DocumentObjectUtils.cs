/*
 * Static helpers that classify document objects by their DocumentObjectType and walk the object
 * tree through ParentObject and sibling links. One group sorts objects into inline, block, row and
 * cell levels, where CustomXml takes its level from its markup. Another treats
 * StructureDocumentTag, CustomXml and SmartTag as wrappers to look through. A third counts content
 * length, ancestors, sibling index and table nesting. The class keeps no state, so its methods can
 * be called in any order.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Fields;

internal class DocumentObjectUtils
{
    private DocumentObjectUtils()
    {
    }

    /// <summary>
    /// A text range counts one per character, annotation markers count zero and any other object
    /// counts one: "abc" gives 3, a BookmarkStart gives 0 and a Table gives 1.
    /// </summary>
    internal static int GetContentLength(DocumentObject obj)
    {
        DocumentObjectType type = obj.DocumentObjectType;
        if (type == DocumentObjectType.TextRange)
        {
            return (obj as TextRange).Text.Length;
        }
        if (IsAnnotationMarker(obj))
        {
            return 0;
        }
        return 1;
    }

    internal static bool IsSameOrNested(DocumentObject obj, DocumentObject other)
    {
        if (obj == other)
        {
            return true;
        }
        return obj.ᜈ(other);
    }

    internal static DocumentObject GetAncestorOfTypeOrSelf(DocumentObject obj, DocumentObjectType type)
    {
        DocumentObject ancestor = obj.ᜁ(type);
        if (ancestor != null)
        {
            return ancestor;
        }
        return obj;
    }

    /// <summary>
    /// Counts obj itself if it is a table, then each Table ancestor, and stops after stepping onto
    /// a Shape, ShapeGroup, Comment or Footnote. A table in a cell of another table gives 2, but a
    /// table in a shape inside a table gives 1.
    /// </summary>
    internal static int CountTableNestingLevel(DocumentObject obj)
    {
        int count = 0;
        while (obj != null)
        {
            if (obj.DocumentObjectType == DocumentObjectType.Table)
            {
                count++;
            }
            obj = obj.ParentObject;
            // Without this check, reading DocumentObjectType on the root's missing parent would
            // throw.
            if (obj == null)
            {
                break;
            }
            switch (obj.DocumentObjectType)
            {
                case DocumentObjectType.Shape:
                case DocumentObjectType.ShapeGroup:
                case DocumentObjectType.Comment:
                case DocumentObjectType.Footnote:
                    // Clearing obj ends the loop, so tables outside the shape or note are not
                    // counted.
                    obj = null;
                    break;
            }
        }
        return count;
    }

    /// <summary>
    /// Comment appears here as well as its marks, so GetContentLength gives a comment zero length.
    /// </summary>
    internal static bool IsAnnotationMarker(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.Comment:
            case DocumentObjectType.CommentMark:
            case DocumentObjectType.CommentEnd:
            case DocumentObjectType.CustomXml:
            case DocumentObjectType.SmartTag:
            case DocumentObjectType.StructureDocumentTag:
            case DocumentObjectType.BookmarkStart:
            case DocumentObjectType.BookmarkEnd:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Any non-text object counts as content unless it is an annotation marker, so an empty
    /// paragraph still returns true.
    /// </summary>
    internal static bool HasNonWhitespaceContent(DocumentObject obj)
    {
        if (obj.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return !IsAnnotationMarker(obj);
        }
        return !Utilities2.IsAllWhiteSpace((obj as TextRange).Text);
    }

    internal static bool IsPageLevelContainer(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.Document:
            case DocumentObjectType.HeaderFooter:
            case DocumentObjectType.Shape:
            case DocumentObjectType.ShapeGroup:
            case DocumentObjectType.Comment:
            case DocumentObjectType.Footnote:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsBlockLevelElement(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.Paragraph:
            case DocumentObjectType.Table:
                return true;
            // Structure document tags are never given a level here, while CustomXml takes the
            // level stored in its markup; the same pattern repeats in the row, cell and inline
            // checks.
            case DocumentObjectType.StructureDocumentTag:
                return false;
            case DocumentObjectType.CustomXml:
                return ((MarkupLevelProvider)(object)obj).ᜁ() == MarkupLevel.Block;
            default:
                return false;
        }
    }

    internal static bool IsRowLevelElement(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.StructureDocumentTag:
                return false;
            case DocumentObjectType.TableRow:
                return true;
            case DocumentObjectType.CustomXml:
                return ((MarkupLevelProvider)(object)obj).ᜁ() == MarkupLevel.Row;
            default:
                return false;
        }
    }

    internal static bool IsCellLevelElement(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.StructureDocumentTag:
                return false;
            case DocumentObjectType.TableCell:
                return true;
            case DocumentObjectType.CustomXml:
                return ((MarkupLevelProvider)(object)obj).ᜁ() == MarkupLevel.Cell;
            default:
                return false;
        }
    }

    internal static bool IsInlineLevelElement(DocumentObject obj)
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
                return true;
            case DocumentObjectType.CustomXml:
                return ((MarkupLevelProvider)(object)obj).ᜁ() == MarkupLevel.Inline;
            default:
                return false;
        }
    }

    /// <summary>
    /// When obj is itself a markup node, the two markup levels are compared directly; otherwise obj
    /// is tested against the structural level that node reports.
    /// </summary>
    internal static bool MatchesMarkupLevel(MarkupNode node, DocumentObject obj)
    {
        if (obj is MarkupNode)
        {
            return node.ᜀ() == ((MarkupNode)(object)obj).ᜀ();
        }
        switch (node.ᜀ())
        {
            case MarkupLevel.Inline:
                return IsInlineLevelElement(obj);
            case MarkupLevel.Block:
                return IsBlockLevelElement(obj);
            case MarkupLevel.Row:
                return IsRowLevelElement(obj);
            case MarkupLevel.Cell:
                return IsCellLevelElement(obj);
            default:
                return false;
        }
    }

    internal static bool IsNonWrapperType(DocumentObjectType type)
    {
        // Any is excluded so that the wildcard counts as neither a wrapper nor a non-wrapper type.
        if (type == DocumentObjectType.Any)
        {
            return false;
        }
        return !IsWrapperType(type);
    }

    internal static bool IsWrapperType(DocumentObjectType type)
    {
        if (type == DocumentObjectType.StructureDocumentTag || type == DocumentObjectType.CustomXml)
        {
            return true;
        }
        return type == DocumentObjectType.SmartTag;
    }

    internal static bool IsWrapperObject(DocumentObject obj)
    {
        if (obj == null)
        {
            return false;
        }
        return IsWrapperType(obj.DocumentObjectType);
    }

    /// <summary>
    /// Scans obj and then its following siblings; a wrapper contributes its
    /// FirstNonMarkupDescendant, and if that is null the scan moves on to the next sibling. Returns
    /// null when every candidate is an empty wrapper.
    /// </summary>
    internal static DocumentObject FindFirstNonMarkupDescendant(DocumentObject obj)
    {
        DocumentObject result = null;
        DocumentObject current = obj;
        while (current != null && result == null)
        {
            if (IsWrapperObject(current))
            {
                result = current.FirstNonMarkupDescendant;
            }
            else
            {
                result = current;
            }
            current = (DocumentObject)current.NextSibling;
        }
        return result;
    }

    /// <summary>
    /// Mirror of FindFirstNonMarkupDescendant that scans obj and its preceding siblings, taking
    /// each wrapper's LastNonMarkupDescendant.
    /// </summary>
    internal static DocumentObject FindLastNonMarkupDescendant(DocumentObject obj)
    {
        DocumentObject result = null;
        DocumentObject current = obj;
        while (current != null && result == null)
        {
            if (IsWrapperObject(current))
            {
                result = current.LastNonMarkupDescendant;
            }
            else
            {
                result = current;
            }
            current = (DocumentObject)current.PreviousSibling;
        }
        return result;
    }

    internal static Table FindContainingTable(DocumentObject obj)
    {
        if (obj.DocumentObjectType == DocumentObjectType.Table)
        {
            return (Table)obj;
        }
        return (Table)obj.ᜂ(DocumentObjectType.Table);
    }

    /// <summary>
    /// Linear scan from the parent's first child, so the cost grows with the index; obj must be
    /// reachable from FirstChild through NextSibling. An object without a parent gets index 0.
    /// </summary>
    internal static int GetIndexInParent(DocumentObject obj)
    {
        if (obj.ParentObject == null)
        {
            return 0;
        }
        int index = 0;
        DocumentObject sibling = obj.ParentObject.FirstChild;
        while (sibling != obj)
        {
            index++;
            sibling = (DocumentObject)sibling.NextSibling;
        }
        return index;
    }

    /// <summary>
    /// The count includes obj itself: a root gives 1, its child gives 2 and null gives 0.
    /// </summary>
    internal static int CountAncestors(DocumentObject obj)
    {
        int count = 0;
        while (obj != null)
        {
            obj = obj.ParentObject;
            count++;
        }
        return count;
    }

    /// <summary>
    /// Depth 0 returns obj, and a depth past the root returns null, so CountAncestors(obj) - 1
    /// reaches the root.
    /// </summary>
    internal static DocumentObject GetAncestorAtDepth(DocumentObject obj, int depth)
    {
        while (depth > 0 && obj != null)
        {
            depth--;
            obj = obj.ParentObject;
        }
        return obj;
    }

    /// <summary>
    /// Walks the paragraph's non-markup elements from the first one. A visible inline shape makes
    /// the result false, and a nested paragraph decides the result through its own check. Other
    /// elements are skipped, so an empty paragraph returns true.
    /// </summary>
    internal static bool HasLeadingVisibleText(DocumentObject obj)
    {
        if (obj.DocumentObjectType != DocumentObjectType.Paragraph)
        {
            return false;
        }
        Paragraph paragraph = (Paragraph)obj;
        DocumentObject child = paragraph.FirstNonMarkupDescendant;
        while (child != null)
        {
            if (child.DocumentObjectType == DocumentObjectType.Shape)
            {
                ShapeObject shape = (ShapeObject)child;
                if (shape.TextWrappingStyle == TextWrappingStyle.Inline && !shape.Hidden)
                {
                    return false;
                }
            }
            else if (child.DocumentObjectType == DocumentObjectType.Paragraph)
            {
                return (child as Paragraph).ksm();
            }
            child = child.NextNonMarkupElementLimited;
        }
        return true;
    }
}
