internal partial class ShapeGroup : ShapeFrame, 
                        PdfTransformable {
    public PdfDestinationSpec GetFormat()
    {
        return aify;
    }

    public void SetFormat(PdfDestinationSpec A_0)
    {
        aify = A_0;
    }

    public spr3291 GetFont()
    {
        return aifx;
    }

    public void SetFont(spr3291 A_0)
    {
        aifx = A_0;
    }

    public IdentityMatrix GetParent()
    {
        return aifw;
    }

    public void SetParent(IdentityMatrix A_0)
    {
        aifw = A_0;
    }

    public BrushSource GetBorder()
    {
        return aifz;
    }

    public void SetBorder(BrushSource A_0)
    {
        aifz = A_0;
    }

    /// <summary>
    /// Brackets base.imf between the two A_0 callbacks, skipping the visit only when a font is set
    /// and neither adgp nor adgr accepts A_0.hyi.
    /// </summary>
    public override void Accept(spr831 A_0)
    {
        int i;
        if (GetFont() == null)
        {
            A_0.__n9400f1b21cb527d7fa3d3eab(this);
            base.imf(A_0);
            A_0.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }
        // After a visit, the parent is released when akwk holds for it and null; adgp accepting
        // A_0.hyi takes this path at once.
        if (GetFont().adgp(A_0.hyi))
        {
            A_0.__n9400f1b21cb527d7fa3d3eab(this);
            base.imf(A_0);
            A_0.__nf5ca38f748a1d6eaf726b8a4(this);
            if (IdentityMatrix.akwk(GetParent(), (IdentityMatrix) null))
                SetParent((IdentityMatrix) null);
            return;
        }
        if (!GetFont().adgr(A_0.hyi))
        {
            if (IdentityMatrix.akwk(GetParent(), (IdentityMatrix) null))
                SetParent((IdentityMatrix) null);
            return;
        }
        // A zero adgn marks first use: adgq's result becomes adgn and adgo starts at 1, and a
        // result above 1 also adds the group to A_0.hyh; e.g. 3 gives adgn 3, adgo 1.
        if (GetFont().adgn == 0)
        {
            i = GetFont().adgq(A_0.hyi);
            if (i > 1)
            {
                GetFont().adgn = i;
                GetFont().adgo = 1;
                A_0.hyh.Add(this);
            }
            else
            {
                GetFont().adgn = 1;
                GetFont().adgo = 1;
            }
        }
        A_0.__n9400f1b21cb527d7fa3d3eab(this);
        base.imf(A_0);
        A_0.__nf5ca38f748a1d6eaf726b8a4(this);
        // With adgn 3 and adgo 1 this returns early and the parent is kept.
        if (GetFont().adgn > GetFont().adgo)
            return;
        if (IdentityMatrix.akwk(GetParent(), (IdentityMatrix) null))
            SetParent((IdentityMatrix) null);
    }

    public void InsertItems(int A_0, ShapeElement[] A_1)
    {
		int i;
        if (A_1.Length != 0)
        {
            for (i = 0; i < A_1.Length; i++)
            {
                // A_0 advances after each insert, so items keep array order at consecutive
                // indices.
                imf(A_0++, A_1[i]);
            }
        }
    }

    public ShapeGroup Clone()
    {
        // MemberwiseClone is shallow: reference fields stay shared with this group.
        return (ShapeGroup) MemberwiseClone();
    }

    public override ShapeElement Copy()
    {
        var retVal = (ShapeGroup) base.Copy();
        // Unlike Clone, the copy gets its own duplicates of parent and border.
        if (IdentityMatrix.akwk(GetParent(), (IdentityMatrix) null))
            retVal.SetParent(GetParent().akwu());

        if (GetBorder() != null)  
            retVal.SetBorder((BrushSource) GetBorder().__n0fd42b3f73c448b34940b339());

        return retVal;
    }
}
