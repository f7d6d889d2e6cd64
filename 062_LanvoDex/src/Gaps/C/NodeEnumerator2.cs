using System;

// The filtered tree walker the Get*-naming DOM gets from INodeFactory.CreateEnumerator (015 FilteredNodeWalker implements it;
// held nowhere under this name: the compiled 024 NodeEnumerator2.cs was an IEnumerator<Node3> nothing built). Members from
// the callers: DomElement.FirstChildElement/LastChildElement (FirstNode/LastNode), NodeSequence's index/count loops (NextNode),
// DomDocument.FindElement (Advance), all disposed after use.
internal interface NodeEnumerator2 : IDisposable
{
    DomNode2 FirstNode();

    DomNode2 LastNode();

    DomNode2 NextNode();

    DomNode2 Advance();
}
