/*
 * Holds a chain of pseudo-element types as a doubly linked list. LinkNext joins nodes in both
 * directions, and FirstNode and LastNode follow those links to either end. Comparison, cloning and
 * text output start at the current node and recurse forward, so earlier nodes take no part.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class CssPseudoNode
{
    private readonly PseudoElementType elementType;
    private CssPseudoNode next;
    private CssPseudoNode previous;

    public CssPseudoNode(PseudoElementType type)
    {
        elementType = type;
    }

    public CssPseudoNode NextNode()
    {
        return next;
    }

    internal CssPseudoNode FirstNode()
    {
        CssPseudoNode node = this;
        // NotEqual against null is true only for a non-null node, because Equal treats two nulls
        // as equal.
        while (NotEqual(node.previous, null))
        {
            node = node.previous;
        }

        return node;
    }

    internal CssPseudoNode LastNode()
    {
        CssPseudoNode node = this;
        while (NotEqual(node.next, null))
        {
            node = node.next;
        }

        return node;
    }

    public bool HasNext()
    {
        return NotEqual(next, null);
    }

    public PseudoElementType ElementType()
    {
        return elementType;
    }

    /// <summary>
    /// Also sets node's back link, so node must not be null; returning node allows
    /// a.LinkNext(b).LinkNext(c).
    /// </summary>
    internal CssPseudoNode LinkNext(CssPseudoNode node)
    {
        next = node;
        node.previous = this;
        return next;
    }

    /// <summary>
    /// True when other's chain matches the leading nodes of this chain: this A→B against other A
    /// gives true, while this A against other A→B gives false.
    /// </summary>
    internal bool MatchesStructure(CssPseudoNode other)
    {
        if (ElementType() != other.ElementType())
        {
            return false;
        }

        if (HasNext() != other.HasNext())
        {
            return !other.HasNext();
        }

        if (!HasNext())
        {
            return true;
        }

        return NextNode().MatchesStructure(other.NextNode());
    }

    /// <summary>
    /// The same reference or two nulls count as equal; otherwise the chains must hold the same
    /// types in the same order and have the same length.
    /// </summary>
    [SpecialName]
    public static bool Equal(CssPseudoNode left, CssPseudoNode right)
    {
        if (object.ReferenceEquals((object)left, (object)right))
        {
            return true;
        }

        if (object.ReferenceEquals(null, (object)left))
        {
            return false;
        }

        if (object.ReferenceEquals(null, (object)right))
        {
            return false;
        }

        return ChainsEqual(left, right);
    }

    [SpecialName]
    public static bool NotEqual(CssPseudoNode left, CssPseudoNode right)
    {
        return !Equal(left, right);
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }

        CssPseudoNode other = obj as CssPseudoNode;
        if (!Equal(other, null))
        {
            return ChainsEqual(other, this);
        }

        return false;
    }

    /// <summary>
    /// Deep-copies this node and every later node; the copy has no previous link because earlier
    /// nodes are not copied.
    /// </summary>
    internal CssPseudoNode Clone()
    {
        CssPseudoNode copy = new CssPseudoNode(ElementType());
        if (HasNext())
        {
            copy.LinkNext(NextNode().Clone());
        }

        return copy;
    }

    private static bool ChainsEqual(CssPseudoNode left, CssPseudoNode right)
    {
        if (left.ElementType() != right.ElementType())
        {
            return false;
        }

        if (left.HasNext() != right.HasNext())
        {
            return false;
        }

        if (!left.HasNext())
        {
            return true;
        }

        return ChainsEqual(left.NextNode(), right.NextNode());
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        int Code = 10;
        // Each node adds a looked-up prefix and its enum text, then appends the rest of the chain.
        string text = PdfNamedAction.b("", Code) + EnumParser.ᜁ<PseudoElementType>().ᜆ(ElementType());
        if (HasNext())
        {
            text += next.ToString();
        }

        return text;
    }
}
