internal partial class DataLabel : NodeBase, INode {
    [System.Runtime.CompilerServices.SpecialName]
    public Style GetStyle()
    {
        return afmb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetStyle(Style style)
    {
        afmb = style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Layout GetLayout()
    {
        return afma;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLayout(Layout layout)
    {
        afma = layout;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LabelPosition GetTarget()
    {
        return aflz;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetTarget(LabelPosition target)
    {
        aflz = target;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public SlicePath GetChild()
    {
        return afmc;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild(SlicePath child)
    {
        afmc = child;
    }
    public override void Visit(TraversalContext context)
    {
        // Without a layout, the label only brackets the base traversal between the two context
        // calls and leaves its target as it is.
        if (GetLayout() == null) {
            context.__n9400f1b21cb527d7fa3d3eab(this);
            base.ice(context);
            context.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }
        // When abbn holds for context.hre, children are still visited, and afterwards the target
        // is set to null whenever ahwe holds for the target and null.
        if (GetLayout().abbn(context.hre)) {
            context.__n9400f1b21cb527d7fa3d3eab(this);
            base.ice(context);
            context.__nf5ca38f748a1d6eaf726b8a4(this);
            if (LabelPosition.ahwe(GetTarget(), null)) {
                SetTarget(null);
            }
            return;
        }
        // If abbp fails for context.hre, the base traversal is skipped entirely; only the target
        // may be set to null.
        if (!GetLayout().abbp(context.hre)) {
            if (LabelPosition.ahwe(GetTarget(), null)) {
                SetTarget(null);
            }
            return;
        }
        // An abbl of 0 means abbo has not yet been applied to this layout. A count of 3 gives abbl
        // 3 and abbm 1 and adds this label to context.hrd, while a count of 0 or 1 sets both to 1
        // and adds nothing.
        if (GetLayout().abbl == 0) {
            int count = GetLayout().abbo(context.hre);
            if (count > 1) {
                GetLayout().abbl = count;
                GetLayout().abbm = 1;
                context.hrd.Add(this);
            } else {
                GetLayout().abbl = 1;
                GetLayout().abbm = 1;
            }
        }
        context.__n9400f1b21cb527d7fa3d3eab(this);
        base.ice(context);
        context.__nf5ca38f748a1d6eaf726b8a4(this);
        // The target survives while abbl exceeds abbm, for example 3 against 1. Once they are
        // equal, the target is set to null as in the other branches.
        if (GetLayout().abbl > GetLayout().abbm) {
            return;
        }
        if (LabelPosition.ahwe(GetTarget(), null)) {
            SetTarget(null);
        }
    }
    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the duplicate shares its style, layout, target and
    /// child objects with this label.
    /// </summary>
    public DataLabel Duplicate()
    {
        return (DataLabel)MemberwiseClone();
    }
    public override IChartElement CreateCopy()
    {
        // The copy starts from the base copy. When ahwe holds, the copy's target is replaced with
        // the target's ahwo result, and a non-null child is replaced with its own CreateCopy.
        DataLabel copy = (DataLabel)base.CreateCopy();
        if (LabelPosition.ahwe(GetTarget(), null)) {
            copy.SetTarget(GetTarget().ahwo());
        }
        if (GetChild() != null) {
            copy.SetChild((SlicePath)GetChild().CreateCopy());
        }
        return copy;
    }
    public DataLabel()
    {
    }
}
