internal partial class LabelPart : Element2, IVisitable
{
    public CacheOwner GetOwner()
    {
        return this.aetp;
    }

    public void SetOwner(CacheOwner owner)
    {
        this.aetp = owner;
    }

    public Counter GetTracker()
    {
        return this.aeto;
    }

    public void SetTracker(Counter tracker)
    {
        this.aeto = tracker;
    }

    public OffsetVector GetTarget()
    {
        return this.aetn;
    }

    public void SetTarget(OffsetVector target)
    {
        this.aetn = target;
    }

    public PathSource GetSuccessor()
    {
        return this.aetq;
    }

    public void SetSuccessor(PathSource successor)
    {
        this.aetq = successor;
    }

    /// <summary>
    /// Without a tracker the visit (enter call, base.hwb, exit call) always runs; with one,
    /// visitor.hlb decides whether to visit and whether the target is then set to null.
    /// </summary>
    public override void Accept(ShapeVisitor visitor)
    {
        if (GetTracker() == null)
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.hwb(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }

        // When aajb passes, visit, then set the target to null if OffsetVector.ahak(target, null)
        // holds.
        if (GetTracker().aajb(visitor.hlb))
        {
            visitor.__n9400f1b21cb527d7fa3d3eab(this);
            base.hwb(visitor);
            visitor.__nf5ca38f748a1d6eaf726b8a4(this);
            if (OffsetVector.ahak(GetTarget(), null))
            {
                SetTarget((OffsetVector)null);
            }
            return;
        }

        // When aajd fails, the label is not visited at all, yet its target may still be set to
        // null.
        if (!GetTracker().aajd(visitor.hlb))
        {
            if (OffsetVector.ahak(GetTarget(), null))
            {
                SetTarget((OffsetVector)null);
            }
            return;
        }

        // An aaiz of 0 means the counts are unset: aajc returning 3 gives aaiz 3, aaja 1 and adds
        // this label to visitor.hla, while 0 or 1 gives aaiz 1, aaja 1.
        if (GetTracker().aaiz == 0)
        {
            int count = GetTracker().aajc(visitor.hlb);
            if (count <= 1)
            {
                GetTracker().aaiz = 1;
                GetTracker().aaja = 1;
            }
            else
            {
                GetTracker().aaiz = count;
                GetTracker().aaja = 1;
                visitor.hla.Add(this);
            }
        }

        visitor.__n9400f1b21cb527d7fa3d3eab(this);
        base.hwb(visitor);
        visitor.__nf5ca38f748a1d6eaf726b8a4(this);
        // With aaiz 3 and aaja 1 the target is kept; with both at 1 it is set to null.
        if (GetTracker().aaiz <= GetTracker().aaja && OffsetVector.ahak(GetTarget(), null))
        {
            SetTarget((OffsetVector)null);
        }
    }

    public LabelPart ShallowCopy()
    {
        // MemberwiseClone shares the target, successor, owner and tracker references with this
        // label.
        return (LabelPart)MemberwiseClone();
    }

    public override DrawingObject Clone()
    {
        // The copy's target and successor come from ahau() and Clone() on this label's; owner and
        // tracker stay as base.Clone left them.
        LabelPart copy = (LabelPart)base.Clone();
        if (OffsetVector.ahak(GetTarget(), null))
        {
            copy.SetTarget(GetTarget().ahau());
        }
        if (GetSuccessor() != null)
        {
            copy.SetSuccessor((PathSource)GetSuccessor().Clone());
        }
        return copy;
    }

    public LabelPart()
    {
    }
}
