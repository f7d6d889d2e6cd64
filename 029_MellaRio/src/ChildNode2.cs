/*
 * Keeps a document reference and a list of child nodes that starts empty; CopyFrom appends another
 * instance's children after any already present, then takes its document.
 */
using System.Collections;

internal class ChildNode2
{
    private Document2 document;
    private ArrayList children;

    internal Document2 GetDocument()
    {
        return this.document;
    }

    internal void SetDocument(Document2 value)
    {
        this.document = value;
    }

    internal ArrayList Children()
    {
        return this.children;
    }

    internal ChildNode2()
    {
        this.children = new ArrayList();
    }

    internal void CopyFrom(ChildNode2 other)
    {
        // A source with a null child list adds nothing, but its document is still copied.
        if (other.children != null)
        {
            for (int i = 0; i < other.children.Count; i++)
            {
                Node item = (Node)other.children[i];
                this.children.Add(item);
            }
        }
        this.document = other.document;
    }
}
