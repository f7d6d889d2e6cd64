/*
 * Walks up from a paragraph through its parents to find the CustomXml containers that open or
 * close exactly at that paragraph, and reports each one to a visitor. VisitSelfAndAncestors
 * reports them as starts and VisitAncestors reports them as ends, and both go through Visit. Visit
 * asks CollectAncestors for the chain, which climbs only while each object sits at the same edge
 * of its parent. Starts are listed outermost first and ends innermost first.
 */
using System.Collections;
using WelriTec;
using WelriTec.Documents;

internal class AncestorWalker
{
    internal static void VisitSelfAndAncestors(Paragraph paragraph, ChainVisitor visitor)
    {
        Visit(paragraph, true, visitor);
    }

    internal static void VisitAncestors(Paragraph paragraph, ChainVisitor visitor)
    {
        Visit(paragraph, false, visitor);
    }

    private static ArrayList CollectAncestors(Paragraph paragraph, bool atStart)
    {
        ArrayList arrayList = null;
        // The walk begins only if the paragraph is the first child (for starts) or last child (for
        // ends) of its parent; with no parent, the loop below never runs and null is returned.
        bool isEdge = paragraph.ParentObject == null || (atStart ? paragraph.ParentObject.FirstChild == paragraph : paragraph.ParentObject.LastChild == paragraph);
        if (!isEdge)
        {
            return arrayList;
        }
        DocumentObject documentObject = paragraph.ParentObject;
        while (documentObject != null)
        {
            if (documentObject.DocumentObjectType == DocumentObjectType.CustomXml)
            {
                if (arrayList == null)
                {
                    arrayList = new ArrayList();
                }
                // Inserting at index 0 puts starts outermost first, while Add puts ends innermost
                // first: for a paragraph inside A inside B, starts come out B, A and ends come out
                // A, B.
                if (atStart)
                {
                    arrayList.Insert(0, documentObject);
                }
                else
                {
                    arrayList.Add(documentObject);
                }
            }
            // The current object has already been collected, so it is included; the climb stops
            // once it is not at the same edge of its parent, because later ancestors neither begin
            // nor end here.
            bool flag = documentObject.ParentObject != null && (atStart ? documentObject.ParentObject.FirstChild != documentObject : documentObject.ParentObject.LastChild != documentObject);
            if (flag)
            {
                break;
            }
            documentObject = documentObject.ParentObject;
        }
        return arrayList;
    }

    private static void Visit(Paragraph paragraph, bool atStart, ChainVisitor visitor)
    {
        ArrayList arrayList = CollectAncestors(paragraph, atStart);
        if (arrayList == null)
        {
            return;
        }
        // A null list means nothing to report; every item must be a BookmarkSource, or the cast
        // throws InvalidCastException.
        foreach (IContentSource item in arrayList)
        {
            if (atStart)
            {
                visitor.VisitStart((BookmarkSource)item);
            }
            else
            {
                visitor.VisitEnd((BookmarkSource)item);
            }
        }
    }
}
