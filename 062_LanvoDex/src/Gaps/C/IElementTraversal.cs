// The element-traversal interface of the DOM element 015 ElementNode2 (its second base, under the coded
// name sprἡ, which the shared alias list maps to another class): first/last element child,
// previous/next element sibling and the child element count, in the order ElementNode2 implements them.
// No folder holds it under a readable name; written from ElementNode2's implementations.
internal interface IElementTraversal
{
    ElementNode2 FirstElementChild();

    ElementNode2 LastElementChild();

    ElementNode2 PreviousElementSibling();

    ElementNode2 NextElementSibling();

    long ChildElementCount();
}
