/*
 * Walks the children of one DomNode as an enumerator: the first Advance takes the parent's first
 * child, and each later call steps to the next sibling until a null sibling ends the walk. The
 * beforeFirst flag makes Current throw until the first move, even though the constructor already
 * loads the first child.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class DomChildEnumerator : IEnumerator<DomNode>, IDisposable, IEnumerator
{
    internal DomNode current;
    internal DomNode parent;
    internal bool beforeFirst;

    DomNode IEnumerator<DomNode>.Current
    {
        get
        {
            if (beforeFirst || current == null)
            {
                throw new InvalidOperationException();
            }
            return current;
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return ((IEnumerator<DomNode>)this).Current;
        }
    }

    internal DomChildEnumerator(DomNode node)
    {
        parent = node;
        current = node.FirstChild();
        beforeFirst = true;
    }

    /// <summary>
    /// Returns false once current is null, and keeps returning false on later calls because the
    /// null case leaves current unchanged.
    /// </summary>
    internal bool Advance()
    {
        if (beforeFirst)
        {
            current = parent.FirstChild();
            beforeFirst = false;
        }
        else if (current != null)
        {
            current = current.NextSibling();
        }
        return current != null;
    }

    bool IEnumerator.MoveNext()
    {
        return Advance();
    }

    void IEnumerator.Reset()
    {
        beforeFirst = true;
        current = parent.FirstChild();
    }

    public void Dispose()
    {
        parent = null;
        current = null;
    }
}
