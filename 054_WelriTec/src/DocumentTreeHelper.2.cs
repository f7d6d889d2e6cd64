/*
 * Stateless static helpers that classify and walk the document object tree. The type tests sort
 * nodes into page, paragraph, row, cell and inline levels. Custom XML nodes are placed by their
 * own Level, and structure tags never count at any level. MatchesTarget sends a key's kind to the
 * matching level test. Other helpers climb ParentObject chains to count depth or enclosing tables,
 * or step through siblings to see past smart-tag, custom XML and structure-tag wrappers. The
 * private constructor keeps the class from being instantiated.
 */
using System.Linq;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using spr = WelriTec;

internal class DocumentTreeHelper
{
    private DocumentTreeHelper()
    {
    }

    #region Methods

    /// <summary>
    /// Gives the length a node takes up in running text: a text range counts its characters, a
    /// markup element counts 0, and any other node counts 1. For example, text "abc" gives 3, a
    /// bookmark start gives 0 and a shape gives 1.
    /// </summary>
    internal static int GetTextRangeLength(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.TextRange:
                return (obj as TextRange).Text.Length;
            default:
                return IsMarkupElement(obj) ? 0 : 1;
        }
    }

    /// <summary>
    /// Reference identity returns true at once, so IsRelatedTo is called only when the two nodes
    /// differ.
    /// </summary>
    internal static bool IsSameOrRelated(DocumentObject obj, DocumentObject other)
    {
        if (obj == other)
        {
            return true;
        }
        return obj.IsRelatedTo(other);
    }

    /// <summary>
    /// Returns the ancestor of type val found by GetAncestor, or obj itself when there is none, so
    /// a non-null obj never yields null.
    /// </summary>
    internal static DocumentObject FindChildOrSelf(DocumentObject obj, DocumentObjectType val)
    {
        DocumentObject ancestor = obj.GetAncestor(val);
        if (ancestor == null)
        {
            return obj;
        }
        return ancestor;
    }

    /// <summary>
    /// Counts tables on the path upward, including obj itself if it is a table. For example, a
    /// paragraph in a table nested in another table gives 2, while a paragraph inside a shape that
    /// sits in a table gives 0.
    /// </summary>
    internal static int CountAncestorTables(DocumentObject obj)
    {
        int count = 0;
        while (obj != null)
        {
            if (obj.DocumentObjectType == DocumentObjectType.Table)
            {
                count++;
            }
            obj = obj.ParentObject;
            if (obj != null)
            {
                switch (obj.DocumentObjectType)
                {
                    case DocumentObjectType.Shape:
                    case DocumentObjectType.ShapeGroup:
                    case DocumentObjectType.Comment:
                    case DocumentObjectType.Footnote:
                        // Setting obj to null ends the loop, so tables above a shape, shape group,
                        // comment or footnote are never counted.
                        obj = null;
                        break;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// These eight types are the ones GetTextRangeLength counts as 0 and HasVisibleText treats as
    /// invisible.
    /// </summary>
    internal static bool IsMarkupElement(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.BookmarkStart:
            case DocumentObjectType.BookmarkEnd:
            case DocumentObjectType.Comment:
            case DocumentObjectType.CommentMark:
            case DocumentObjectType.CommentEnd:
            case DocumentObjectType.StructureDocumentTag:
            case DocumentObjectType.CustomXml:
            case DocumentObjectType.SmartTag:
                return true;
        }
        return false;
    }

    /// <summary>
    /// A text range counts only if Utilities.IsAllWhitespace rejects its text. Any other non-markup
    /// node, such as a shape, counts as visible.
    /// </summary>
    internal static bool HasVisibleText(DocumentObject obj)
    {
        if (obj.DocumentObjectType != DocumentObjectType.TextRange)
        {
            return !IsMarkupElement(obj);
        }
        return !Utilities.IsAllWhitespace((obj as TextRange).Text);
    }

    /// <summary>
    /// The last four types are also the ones at which CountAncestorTables stops climbing.
    /// </summary>
    internal static bool IsPageLevelObject(DocumentObject obj)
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

    /// <summary>
    /// Structure tags are explicitly not paragraph-level, so callers must look through them. Custom
    /// XML qualifies only when its Level is Block.
    /// </summary>
    internal static bool IsParagraphLevelObject(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.Paragraph:
            case DocumentObjectType.Table:
                return true;
            case DocumentObjectType.StructureDocumentTag:
                return false;
            case DocumentObjectType.CustomXml:
                return ((ContentNode2)obj).Level == CustomXmlKind.Block;
            default:
                return false;
        }
    }

    /// <summary>
    /// Same pattern as IsParagraphLevelObject, using TableRow and the Row level.
    /// </summary>
    internal static bool IsRowLevelObject(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.TableRow:
                return true;
            case DocumentObjectType.StructureDocumentTag:
                return false;
            case DocumentObjectType.CustomXml:
                return ((ContentNode2)obj).Level == CustomXmlKind.Row;
            default:
                return false;
        }
    }

    /// <summary>
    /// Same pattern as IsParagraphLevelObject, using TableCell and the Cell level.
    /// </summary>
    internal static bool IsCellLevelObject(DocumentObject obj)
    {
        switch (obj.DocumentObjectType)
        {
            case DocumentObjectType.TableCell:
                return true;
            case DocumentObjectType.StructureDocumentTag:
                return false;
            case DocumentObjectType.CustomXml:
                return ((ContentNode2)obj).Level == CustomXmlKind.Cell;
            default:
                return false;
        }
    }

    /// <summary>
    /// Covers text, field marks, form fields, bookmarks, shapes, comments, footnotes and smart
    /// tags, plus custom XML at Run level. Structure tags are excluded.
    /// </summary>
    internal static bool IsInlineElement(DocumentObject obj)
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
                return ((ContentNode2)obj).Level == CustomXmlKind.Run;
            default:
                return false;
        }
    }

    /// <summary>
    /// A key compared with another key matches only on equal Kind. Otherwise the key's kind picks
    /// the level test: a Block key matches a paragraph, a table or block-level custom XML, and a
    /// Row key matches a table row. Unknown kinds never match.
    /// </summary>
    internal static bool MatchesTarget(DocumentObjectKey key, DocumentObject obj)
    {
        DocumentObjectKey otherKey = obj as DocumentObjectKey;
        if (otherKey != null)
        {
            return key.Kind == otherKey.Kind;
        }
        switch (key.Kind)
        {
            case CustomXmlKind.Run:
                return IsInlineElement(obj);
            case CustomXmlKind.Block:
                return IsParagraphLevelObject(obj);
            case CustomXmlKind.Row:
                return IsRowLevelObject(obj);
            case CustomXmlKind.Cell:
                return IsCellLevelObject(obj);
            default:
                return false;
        }
    }

    /// <summary>
    /// True for a concrete type that is neither the Any wildcard nor a wrapper type. For example,
    /// Paragraph gives true, while Any and SmartTag give false.
    /// </summary>
    internal static bool IsNotAnyType(DocumentObjectType type)
    {
        if (type != DocumentObjectType.Any)
        {
            return !IsSmartOrStructuredType(type);
        }
        return false;
    }

    internal static bool IsSmartOrStructuredType(DocumentObjectType type)
    {
        return type == DocumentObjectType.StructureDocumentTag
            || type == DocumentObjectType.CustomXml
            || type == DocumentObjectType.SmartTag;
    }

    /// <summary>
    /// Null yields false. A non-null node is tested with IsSmartOrStructuredType.
    /// </summary>
    internal static bool IsMarkupOrNull(DocumentObject obj)
    {
        if (obj != null)
        {
            return IsSmartOrStructuredType(obj.DocumentObjectType);
        }
        return false;
    }

    /// <summary>
    /// Walks forward through obj and its following siblings. A non-wrapper node is returned as it
    /// is, and a wrapper yields its FirstNonMarkupDescendant. The walk continues past a wrapper
    /// whose descendant is null. For example, [empty SmartTag, SmartTag holding a run, paragraph]
    /// returns the run. Returns null once the siblings run out.
    /// </summary>
    internal static DocumentObject FindFirstNonMarkupDescendant(DocumentObject obj)
    {
        DocumentObject result = null;
        DocumentObject node = obj;
        while (node != null && result == null)
        {
            if (IsMarkupOrNull(node))
            {
                result = node.FirstNonMarkupDescendant;
            }
            else
            {
                result = node;
            }
            node = node.NextSibling as DocumentObject;
        }
        return result;
    }

    /// <summary>
    /// Mirror of FindFirstNonMarkupDescendant: it walks backward through PreviousSibling and takes
    /// a wrapper's LastNonMarkupDescendant.
    /// </summary>
    internal static DocumentObject FindLastNonMarkupDescendant(DocumentObject obj)
    {
        DocumentObject result = null;
        DocumentObject node = obj;
        while (node != null && result == null)
        {
            if (IsMarkupOrNull(node))
            {
                result = node.LastNonMarkupDescendant;
            }
            else
            {
                result = node;
            }
            node = node.PreviousSibling as DocumentObject;
        }
        return result;
    }

    /// <summary>
    /// Returns obj when it is a table. Otherwise it returns the nearest ancestor found by
    /// FindAncestor, or null when there is none.
    /// </summary>
    internal static Table GetContainingTable(DocumentObject obj)
    {
        if (obj.DocumentObjectType == DocumentObjectType.Table)
        {
            return obj as Table;
        }
        return obj.FindAncestor(DocumentObjectType.Table) as Table;
    }

    /// <summary>
    /// Steps from the parent's first child until it reaches obj, giving obj's zero-based position
    /// among its siblings. A node with no parent gives 0. obj must appear in its parent's sibling
    /// chain for the loop to stop.
    /// </summary>
    internal static int GetChildIndex(DocumentObject obj)
    {
        if (obj.ParentObject == null)
        {
            return 0;
        }
        int index = 0;
        DocumentObject node = obj.ParentObject.FirstChild as DocumentObject;
        while (node != obj)
        {
            index++;
            node = node.NextSibling as DocumentObject;
        }
        return index;
    }

    /// <summary>
    /// Counts obj itself plus each ancestor: a root gives 1, its child gives 2, and null gives 0.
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
    /// Climbs depth parents. A depth of 0 or less returns obj unchanged, and climbing past the root
    /// returns null.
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
    /// Scans a paragraph's non-markup elements. A shape that is inline and not hidden makes the
    /// result false. Text alone, floating shapes and hidden shapes leave it true, and so does an
    /// empty paragraph. A non-paragraph always gives false.
    /// </summary>
    internal static bool IsInFloatingShapeText(DocumentObject obj)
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
                // A nested paragraph ends the scan, and the answer then depends only on whether
                // that paragraph has content.
                return !(child as Paragraph).HasContent();
            }
            child = child.NextNonMarkupElementLimited;
        }
        return true;
    }
    #endregion
}
