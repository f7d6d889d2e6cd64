/// <summary>
/// Tree node that holds parent, state, sibling and child links and takes part in visitor traversal.
/// Accept wraps the base traversal in two visitor callbacks. It tests Current against visitor.hlm
/// to decide whether to visit at all and whether to drop Next. DeepCopy adds fresh copies of Next
/// and Child to the base copy.
/// </summary>
class ChildNode : ElementBase, IVisitable
{
    public ParentBlock Parent
    {
        get
        {
            return aety;
        }
        set
        {
            aety = value;
        }
    }

    public NodeState Current
    {
        get
        {
            return aetx;
        }
        set
        {
            aetx = value;
        }
    }

    public SiblingLink Next
    {
        get
        {
            return aetw;
        }
        set
        {
            aetw = value;
        }
    }

    public ChildLink Child
    {
        get
        {
            return aetz;
        }
        set
        {
            aetz = value;
        }
    }

    public override void Accept(Visitor visitor)
    {
        // With no state the node is always visited and Next is left as it is.
        if (Current == null)
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.hwm(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }
        if (Current.aajp(visitor.hlm))
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.hwm(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            if (Next != null)
            {
                Next = null;
            }
            return;
        }
        // When aajr fails the node is not visited, but Next is still cleared.
        if (!Current.aajr(visitor.hlm))
        {
            if (Next != null)
            {
                Next = null;
            }
            return;
        }
        if (Current.aajn == 0)
        {
            int num = Current.aajq(visitor.hlm);
            // Example: if aajq returns 3, aajn becomes 3 and aajo 1, and the node is added to hll,
            // so the check after the visit keeps Next.
            if (num <= 1)
            {
                Current.aajn = 1;
                Current.aajo = 1;
            }
            else
            {
                Current.aajn = num;
                Current.aajo = 1;
                visitor.hll.Add(this);
            }
        }
        visitor.__n9400f1b21cb527d7fa3d3eab(this);
        base.hwm(visitor);
        visitor.__nf5ca38f748a1d6eaf726b8a4(this);
        if (Current.aajn <= Current.aajo && Next != null)
        {
            Next = null;
        }
    }

    public ChildNode ShallowCopy()
    {
        // Unlike DeepCopy, Next and Child are not duplicated here.
        return (ChildNode)MemberwiseClone();
    }
    public override Snapshot DeepCopy()
    {
        ChildNode copy = (ChildNode)base.DeepCopy();
        if (Next != null)
        {
            copy.Next = Next.ahba();
        }
        if (Child != null)
        {
            copy.Child = (ChildLink)Child.DeepCopy();
        }
        return copy;
    }

    public ChildNode()
    {
    }
}
