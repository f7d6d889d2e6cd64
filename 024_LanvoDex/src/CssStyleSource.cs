/*
 * Represents a chain of pseudo-element types as a doubly linked list of nodes, where each node
 * holds one type and links to its neighbours. SetNextSibling builds the chain by setting both
 * links. FirstSibling and LastSibling walk to either end. Equality and MatchesChain compare only
 * from the given nodes forward, type by type. CloneChain copies that forward part, and ToString
 * concatenates the text of each node from this one to the end.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class CssStyleSource
{
    private readonly PseudoElementType elementType;

    /// <summary>
    /// Forward link; null marks the end of the chain.
    /// </summary>
    private CssStyleSource next;

    /// <summary>
    /// Backward link, set only by SetNextSibling on the node before.
    /// </summary>
    private CssStyleSource previous;

    public CssStyleSource(PseudoElementType elementType)
    {
        this.elementType = elementType;
    }

    public CssStyleSource NextSibling
    {
        get
        {
            return next;
        }
    }

    internal CssStyleSource FirstSibling
    {
        get
        {
            CssStyleSource current = this;
            // AreNotEqual with null reduces to a plain non-null test, because AreEqual is true
            // against null only when both are null.
            while (AreNotEqual(current.previous, null))
            {
                current = current.previous;
            }
            return current;
        }
    }

    internal CssStyleSource LastSibling
    {
        get
        {
            CssStyleSource current = this;
            while (AreNotEqual(current.next, null))
            {
                current = current.next;
            }
            return current;
        }
    }

    public bool HasNextSibling()
    {
        return AreNotEqual(next, null);
    }

    public PseudoElementType ElementType
    {
        get
        {
            return elementType;
        }
    }

    /// <summary>
    /// The sibling must be non-null, or setting its back link throws. Returns the sibling, so calls
    /// can be chained to append nodes in order.
    /// </summary>
    internal CssStyleSource SetNextSibling(CssStyleSource sibling)
    {
        next = sibling;
        sibling.previous = this;
        return next;
    }

    /// <summary>
    /// Treats other as a prefix pattern: this A-&gt;B matches other A, but this A does not match
    /// other A-&gt;B.
    /// </summary>
    internal bool MatchesChain(CssStyleSource other)
    {
        if (ElementType != other.ElementType)
        {
            return false;
        }
        if (this.HasNextSibling() != other.HasNextSibling())
        {
            // When the lengths differ, the result is true only if other is the one that ends here.
            return !other.HasNextSibling();
        }
        if (!this.HasNextSibling())
        {
            return true;
        }
        return this.NextSibling.MatchesChain(other.NextSibling);
    }

    public static bool AreEqual(CssStyleSource left, CssStyleSource right)
    {
        if (object.ReferenceEquals(left, right))
        {
            return true;
        }
        if (object.ReferenceEquals(null, left) || object.ReferenceEquals(null, right))
        {
            return false;
        }
        return ChainsEqual(left, right);
    }

    public static bool AreNotEqual(CssStyleSource left, CssStyleSource right)
    {
        return !AreEqual(left, right);
    }

    public override bool Equals(object obj)
    {
        if (object.ReferenceEquals(null, obj))
        {
            return false;
        }
        CssStyleSource other = obj as CssStyleSource;
        // A non-CssStyleSource object casts to null and fails here.
        if (AreEqual(other, null))
        {
            return false;
        }
        return ChainsEqual(other, this);
    }

    /// <summary>
    /// Recursively copies this node and all nodes after it. The copy's first node has no previous
    /// node, even when this one does.
    /// </summary>
    internal CssStyleSource CloneChain()
    {
        CssStyleSource clone = new CssStyleSource(ElementType);
        if (this.HasNextSibling())
        {
            clone.SetNextSibling(this.NextSibling.CloneChain());
        }
        return clone;
    }

    /// <summary>
    /// Both chains must have the same length and the same type at each position. Nodes before the
    /// starting ones are ignored.
    /// </summary>
    private static bool ChainsEqual(CssStyleSource left, CssStyleSource right)
    {
        if (left.ElementType != right.ElementType)
        {
            return false;
        }
        if (left.HasNextSibling() != right.HasNextSibling())
        {
            return false;
        }
        if (!left.HasNextSibling())
        {
            return true;
        }
        return ChainsEqual(left.NextSibling, right.NextSibling);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Each node contributes its own text, then recursion appends the text of the rest of the
    /// chain.
    /// </summary>
    public override string ToString()
    {
        int key = 0;
        string text = PdfNamedAction.b(@"", key) + EnumConverter.xgk<PseudoElementType>().__n6b51d431df5d7f141cbececc(ElementType);
        if (this.HasNextSibling())
        {
            text += next.ToString();
        }
        return text;
    }
}
