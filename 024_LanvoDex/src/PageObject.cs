/// <summary>
/// A page element holding a transform target, a content node, a parent hyperlink annotation and a
/// sibling text element. Accept wraps base.Accept between two visitor callbacks, except when the
/// content exists and adaj rejects visitor.htp. On the first visit of content, the adaf/adag
/// counters are set from adai. When adai reports more than one, the element is also queued in
/// visitor.hto. Afterwards the target is cleared, through akpo, unless adaf still exceeds adag.
/// ShallowCopy shares every reference, while Duplicate gives the copy its own target and sibling.
/// </summary>
internal class PageObject : AnnotationStyle, BaseAnnotation
{
    private TransformMatrix target;
    private ContentNode content;
    private HyperlinkAnnotation parent;
    private TextElement sibling;

    public PageObject()
    {
    }

    public HyperlinkAnnotation GetParent()
    {
        return parent;
    }

    public void SetParent(HyperlinkAnnotation value)
    {
        parent = value;
    }

    public ContentNode GetContent()
    {
        return content;
    }

    public void SetContent(ContentNode value)
    {
        content = value;
    }

    public TransformMatrix GetTarget()
    {
        return target;
    }

    public void SetTarget(TransformMatrix value)
    {
        target = value;
    }

    public TextElement GetSibling()
    {
        return sibling;
    }

    public void SetSibling(TextElement value)
    {
        sibling = value;
    }

    public override void Accept(ElementVisitor visitor)
    {
        // Without content, the visit runs but the target is kept.
        if (GetContent() == null)
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.Accept(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }

        if (GetContent().adah(visitor.htp))
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.Accept(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            if (TransformMatrix.akpo(GetTarget(), (TransformMatrix)null))
            {
                SetTarget((TransformMatrix)null);
            }
            return;
        }

        // When adaj refuses the visitor's htp, nothing is visited and only the target may be
        // cleared.
        if (!GetContent().adaj(visitor.htp))
        {
            if (TransformMatrix.akpo(GetTarget(), (TransformMatrix)null))
            {
                SetTarget((TransformMatrix)null);
            }
            return;
        }

        // adaf is 0 only before this block first runs on the content, since it always sets adaf to
        // at least 1. Example: adai returning 3 gives adaf 3, adag 1 and queues this element;
        // returning 0 or 1 gives both 1.
        if (GetContent().adaf == 0)
        {
            int count = GetContent().adai(visitor.htp);
            if (count <= 1)
            {
                GetContent().adaf = 1;
                GetContent().adag = 1;
            }
            else
            {
                GetContent().adaf = count;
                GetContent().adag = 1;
                visitor.hto.Add((object)this);
            }
        }

        visitor.__n9400f1b21cb527d7fa3d3eab(this);
        base.Accept(visitor);
        visitor.__nf5ca38f748a1d6eaf726b8a4(this);

        // With adaf 3 and adag 1 the target survives. When they are equal, as in the count of at
        // most 1 case, it is cleared.
        if (GetContent().adaf > GetContent().adag)
        {
            return;
        }
        if (TransformMatrix.akpo(GetTarget(), (TransformMatrix)null))
        {
            SetTarget((TransformMatrix)null);
        }
    }

    /// <summary>
    /// Items go to consecutive positions starting at index. The index advances once per item, so
    /// their order is kept.
    /// </summary>
    public void InsertItems(int index, IElement[] items)
    {
        if (items.Length == 0)
        {
            return;
        }
        for (int i = 0; i < items.Length; i++)
        {
            ihm(index++, items[i]);
        }
    }

    /// <summary>
    /// MemberwiseClone copies field values, so target, content, parent and sibling are the same
    /// objects in both instances.
    /// </summary>
    public PageObject ShallowCopy()
    {
        return (PageObject)MemberwiseClone();
    }

    /// <summary>
    /// Everything except target and sibling is left as base.Duplicate produced it. The target is
    /// replaced with akpy() and the sibling with its own Duplicate.
    /// </summary>
    public override IElement Duplicate()
    {
        PageObject copy = (PageObject)(object)base.Duplicate();
        if (TransformMatrix.akpo(GetTarget(), (TransformMatrix)null))
        {
            copy.SetTarget(GetTarget().akpy());
        }
        if (GetSibling() != null)
        {
            copy.SetSibling((TextElement)(object)GetSibling().Duplicate());
        }
        return copy;
    }
}
