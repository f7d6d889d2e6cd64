using System;

// The sibling cursor of the Get*-method DOM (015 NodeWalker implements it; the document's INodeFactory.CreateCursor
// returns it): DomElement and DomDocument take the first/last matching node from it inside a using. Held by no folder.
internal interface IElementCursor : IDisposable
{
    DomNode2 FindFirst();

    DomNode2 FindLast();
}
