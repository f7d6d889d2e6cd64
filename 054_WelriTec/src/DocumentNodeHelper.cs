/*
 * Classifies document nodes by their DocumentObjectType and walks the node tree through parent and
 * sibling links to count, locate or test nodes. The predicates sort nodes into marker elements,
 * container roots and the four markup levels (block, row, cell and inline). IsAtMarkupLevel picks
 * among the level predicates by a marker's level. CountCharacters and HasVisibleContent both use
 * IsMarkerElement, so changing that list affects all three. BoundsProvider returns an empty
 * rectangle, and PreSubSuperscriptMatcher widens its base match to certain OfficeMath parts.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Fields;
using WelriTec.Fields.Caculation;

internal class DocumentNodeHelper
{
    private DocumentNodeHelper() { }

    /// <summary>
    /// A text range counts as its text length, marker elements count zero, and every other node
    /// counts one; for example "abc" gives 3, a BookmarkStart 0 and a Table 1.
    /// </summary>
    internal static int CountCharacters(DocumentObject node)
    {
        switch (node.DocumentObjectType)
        {
            case DocumentObjectType.TextRange: return (node as TextRange).Text.Length;
            default:
                if (IsMarkerElement(node)) return 0;
                return 1;
        }
    }

    /// <summary>
    /// Identity is checked first, so a node always matches itself whatever ᜈ returns for it.
    /// </summary>
    internal static bool IsSameOrContains(DocumentObject first, DocumentObject second)
    {
        if (first == second) return true;
        return first.ᜈ(second);
    }

    /// <summary>
    /// Falls back to the node itself when ᜁ finds nothing, so a non-null node never yields null.
    /// </summary>
    internal static DocumentObject FindDescendantOrSelf(DocumentObject node, DocumentObjectType type)
    {
        var found = node.ᜁ(type);
        if (found != null) return found;
        return node;
    }

    /// <summary>
    /// Counts Table nodes from the node itself upward. The climb stops on entering a Shape,
    /// ShapeGroup, Comment or Footnote, and that node is not tested. For example, a paragraph in a
    /// table nested inside another body table gives 2.
    /// </summary>
    internal static int CountMatchingAncestors(DocumentObject node)
    {
        var count = 0;
        while (node != null)
        {
            if (node.DocumentObjectType == DocumentObjectType.Table)
                ++count;
            node = node.ParentObject;
            // Without this break, the switch below would read the type of a null parent.
            if (node == null)
                break;
            switch (node.DocumentObjectType)
            {
                case DocumentObjectType.Shape:
                case DocumentObjectType.ShapeGroup:
                case DocumentObjectType.Comment:
                case DocumentObjectType.Footnote:
                    node = null;
                    break;
            }
        }
        return count;
    }

    /// <summary>
    /// These eight types carry no content of their own, so CountCharacters gives them zero length.
    /// </summary>
    internal static bool IsMarkerElement(DocumentObject node)
    {
        switch (node.DocumentObjectType)
        {
            case DocumentObjectType.BookmarkStart:
            case DocumentObjectType.BookmarkEnd:
            case DocumentObjectType.CommentMark:
            case DocumentObjectType.CommentEnd:
            case DocumentObjectType.Comment:
            case DocumentObjectType.StructureDocumentTag:
            case DocumentObjectType.CustomXml:
            case DocumentObjectType.SmartTag:
                return true;
        }
        return false;
    }

    /// <summary>
    /// A text range counts only if it has a non-whitespace character; any other node counts unless
    /// it is a marker element.
    /// </summary>
    internal static bool HasVisibleContent(DocumentObject node)
    {
        var o = node;
        if (o.DocumentObjectType == DocumentObjectType.TextRange)
            return !CommonHelper.IsAllWhiteSpace((o as TextRange).Text);
        return !IsMarkerElement(o);
    }

    /// <summary>
    /// Shape, ShapeGroup, Comment and Footnote are also the types where CountMatchingAncestors
    /// stops climbing; this list adds HeaderFooter and Document.
    /// </summary>
    internal static bool IsContainerRoot(DocumentObject node)
    {
        var t = node.DocumentObjectType;
        switch (t)
        {
            case DocumentObjectType.Shape:
            case DocumentObjectType.ShapeGroup:
            case DocumentObjectType.Comment:
            case DocumentObjectType.Footnote:
            case DocumentObjectType.HeaderFooter:
            case DocumentObjectType.Document:
                return true;
        }
        return false;
    }

    internal static bool IsParagraphBlock(DocumentObject node)
    {
        var type = node.DocumentObjectType;
        // A CustomXml element counts as a block only when its markup level says Block.
        if (type == DocumentObjectType.Paragraph || type == DocumentObjectType.Table || type == DocumentObjectType.CustomXml && ((BookmarkSource)node).Markup == MarkupLevel.Block)
            return true;
        return false;
    }

    /// <summary>
    /// Same pattern as IsParagraphBlock: a TableRow always counts, and a CustomXml counts only when
    /// its markup is Row.
    /// </summary>
    internal static bool IsRowLevel(DocumentObject node)
    {
        var type = node.DocumentObjectType;
        if (type == DocumentObjectType.TableRow || type == DocumentObjectType.CustomXml && ((BookmarkSource)node).Markup == MarkupLevel.Row)
            return true;
        return false;
    }

    /// <summary>
    /// A TableCell always counts, and a CustomXml counts only when its markup is Cell.
    /// </summary>
    internal static bool IsCellLevel(DocumentObject node)
    {
        var type = node.DocumentObjectType;
        if (type == DocumentObjectType.TableCell || type == DocumentObjectType.CustomXml && ((BookmarkSource)node).Markup == MarkupLevel.Cell)
            return true;
        return false;
    }

    /// <summary>
    /// Comment, Footnote and shapes count as inline here, but a CustomXml counts only at the Inline
    /// markup level.
    /// </summary>
    internal static bool IsInlineElement(DocumentObject node)
    {
        var type = node.DocumentObjectType;
        if (type == DocumentObjectType.CommentMark || type == DocumentObjectType.CommentEnd || type == DocumentObjectType.Comment || type == DocumentObjectType.SmartTag || type == DocumentObjectType.BookmarkStart || type == DocumentObjectType.BookmarkEnd || type == DocumentObjectType.TextFormField || type == DocumentObjectType.DropDownFormField || type == DocumentObjectType.FieldMark || type == DocumentObjectType.CustomXml && ((BookmarkSource)node).Markup == MarkupLevel.Inline || type == DocumentObjectType.Footnote || type == DocumentObjectType.TextRange || type == DocumentObjectType.Shape || type == DocumentObjectType.ShapeGroup)
            return true;
        return false;
    }

    /// <summary>
    /// Two ContainerMarkers match when their ᜀ levels are equal. Any other node is tested by the
    /// predicate for the marker's level, and an unlisted level gives false.
    /// </summary>
    internal static bool IsAtMarkupLevel(ContainerMarker marker, DocumentObject node)
    {
        if (node is ContainerMarker)
            return marker.ᜀ == ((ContainerMarker)node).ᜀ;
        switch (marker.ᜀ)
        {
            case MarkupLevel.Inline:
                return IsInlineElement(node);
            case MarkupLevel.Block:
                return IsParagraphBlock(node);
            case MarkupLevel.Row:
                return IsRowLevel(node);
            case MarkupLevel.Cell:
                return IsCellLevel(node);
            default: return false;
        }
    }

    /// <summary>
    /// Any and the three XML wrapper types are rejected; every other type passes.
    /// </summary>
    internal static bool IsConcreteWrapperType(DocumentObjectType type)
    {
        if (type != DocumentObjectType.Any)
        {
            return !IsXmlWrapperType(type);
        }
        return false;
    }

    internal static bool IsXmlWrapperType(DocumentObjectType type)
    {
        if (type == DocumentObjectType.StructureDocumentTag || type == DocumentObjectType.CustomXml || type == DocumentObjectType.SmartTag)
            return true;
        return false;
    }

    /// <summary>
    /// A null node is not a wrapper.
    /// </summary>
    internal static bool IsXmlWrapper(DocumentObject node) { if (node != null) return IsXmlWrapperType(node.DocumentObjectType); return false; }

    /// <summary>
    /// Walks forward from the node through its siblings. A non-wrapper is returned as is, and a
    /// wrapper gives its FirstNonMarkupDescendant. An empty wrapper yields null, so the walk moves
    /// on. For example, [empty SmartTag, SmartTag holding a run, Paragraph] gives the run. The
    /// result is null if every sibling is an empty wrapper.
    /// </summary>
    internal static DocumentObject GetFirstNonMarkupDescendant(DocumentObject node)
    {
        DocumentObject result = null;
        var current = node;
        while (current != null && result == null)
        {
            if (IsXmlWrapper(current))
                result = current.FirstNonMarkupDescendant;
            else
                result = current;
            current = current.NextSibling as DocumentObject;
        }
        return result;
    }

    /// <summary>
    /// Mirror of GetFirstNonMarkupDescendant: walks backward through previous siblings and takes
    /// each wrapper's LastNonMarkupDescendant.
    /// </summary>
    internal static DocumentObject GetLastNonMarkupDescendant(DocumentObject node)
    {
        DocumentObject result = null;
        var current = node;
        while (current != null && result == null)
        {
            if (IsXmlWrapper(current))
                result = current.LastNonMarkupDescendant;
            else
                result = current;
            current = current.PreviousSibling as DocumentObject;
        }
        return result;
    }

    /// <summary>
    /// A table returns itself; otherwise the ᜂ result is cast to Table.
    /// </summary>
    internal static Table FindAncestorTable(DocumentObject node)
    {
        if (node.DocumentObjectType == DocumentObjectType.Table)
            return (Table)node;
        return (Table)node.ᜂ(DocumentObjectType.Table);
    }

    /// <summary>
    /// Counts siblings from the parent's first child up to the node, so a third child gives 2. A
    /// node without a parent gives 0.
    /// </summary>
    internal static int GetChildIndex(DocumentObject node)
    {
        if (node.ParentObject == null)
            return 0;
        var index = 0;
        for (DocumentObject sibling = node.ParentObject.FirstChild;
        sibling != node; sibling = sibling.NextSibling as DocumentObject)
        {
            ++index;
        }
        return index;
    }

    /// <summary>
    /// Counts the node and each ancestor, so a parentless node gives 1 and null gives 0.
    /// </summary>
    internal static int GetNestingDepth(DocumentObject node)
    {
        var depth = 0;
        for (;
        node != null; node = node.ParentObject)
        {
            ++depth;
        }
        return depth;
    }

    /// <summary>
    /// Climbs at most levels parents and returns null if it passes the root. A zero or negative
    /// count returns the node unchanged.
    /// </summary>
    internal static DocumentObject GetAncestor(DocumentObject node, int levels)
    {
        while (node != null && levels > 0)
        {
            levels--;
            node = node.ParentObject;
        }
        return node;
    }

    /// <summary>
    /// Only paragraphs qualify. The walk through non-markup elements returns false at the first
    /// visible inline shape. On reaching a Paragraph, it returns that paragraph's ksa result. If
    /// neither occurs, it returns true.
    /// </summary>
    internal static bool IsVisibleParagraphContent(DocumentObject node)
    {
        if (node.DocumentObjectType != DocumentObjectType.Paragraph)
            return false;
        Paragraph paragraph = node as Paragraph;
        DocumentObject current = paragraph.FirstNonMarkupDescendant;
        while (current != null)
        {
            if (current.DocumentObjectType == DocumentObjectType.Shape)
            {
                ShapeObject shape = current as ShapeObject;
                if (shape.TextWrappingStyle == TextWrappingStyle.Inline && !shape.Hidden)
                    return false;
            }
            else if (current.DocumentObjectType == DocumentObjectType.Paragraph)
            {
                return (current as Paragraph).ksa();
            }
            current = current.NextNonMarkupElementLimited;
        }
        return true;
    }
}

internal sealed class BoundsProvider
{
    /// <summary>
    /// Always returns the default rectangle, whose position and size are all zero.
    /// </summary>
    public System.Drawing.Rectangle GetBounds()
    {
        return default(System.Drawing.Rectangle);
    }

    public BoundsProvider() { }
}

internal class PreSubSuperscriptMatcher : al
{
    /// <summary>
    /// Anything the base matcher accepts passes. Otherwise, only an OfficeMath node whose part
    /// type, read through hg and ᜄ().ᜀ(), is a subscript or superscript part is accepted.
    /// </summary>
    internal override bool ᜀ(DocumentObject node)
    {
        if (base.ᜀ(node))
            return true;
        if (node.DocumentObjectType != DocumentObjectType.OfficeMath)
            return false;
        MathObjectType partType = ((hg)node).ᜄ().ᜀ();
        return partType == MathObjectType.SubscriptPart || partType == MathObjectType.SuperscriptPart;
    }
    /// <summary>
    /// Reports PreSubSuperscript as the math type this matcher stands for.
    /// </summary>
    internal override MathObjectType ᜀ()
    {
        return MathObjectType.PreSubSuperscript;
    }
}
