// The node filter of the Get*-method DOM (015 DomNode2 naming): the walkers (015 NodeWalker, FilteredNodeWalker) keep a node
// when AcceptNode returns 1 (NodeNameFilter, NameMatcher2 implement it; 2 skips the node). Held by no folder.
internal interface ElementState
{
    short AcceptNode(DomNode2 node);
}
