// NodeEnumerator2 on 015 FilteredNodeWalker under the walker's own moves: FirstNode = the first matching child
// (FindNextMatch), LastNode = the last matching child (FindPreviousMatch), NextNode = the next match in document order
// (Advance, as DomDocument.FindElement and NodeEnumerator call it).
internal partial class FilteredNodeWalker
{
    DomNode2 NodeEnumerator2.FirstNode()
    {
        return FindNextMatch();
    }

    DomNode2 NodeEnumerator2.LastNode()
    {
        return FindPreviousMatch();
    }

    DomNode2 NodeEnumerator2.NextNode()
    {
        return Advance();
    }
}
