internal partial class LayoutResult : spr5981, spr4023
{
    #region Properties
    public spr4836 Outline
    {
        get { return format; }
        set { format = value; }
    }

    public spr3268 Fill
    {
        get { return fill; }
        set { fill = value; }
    }

    public LabelOffset Shape
    {
        get { return shape; }
        set { shape = value; }
    }


    public BarShape Marker
    {
        get { return marker; }
        set { marker = value; }
    }
    #endregion

    #region Override methods
    /// <summary>
    /// Calls base.iev, bracketed by the two visitor calls, only when Fill is null or Fill accepts
    /// A_0.hqy through acii or acik; if Fill is set but neither check passes, only the Shape check
    /// at the end runs.
    /// </summary>
    public override void AcceptVisitor(spr832 A_0)
    {
        if (Fill == null)
        {
            A_0.__n9400f1b21cb527d7fa3d3eab(this);
            base.iev(A_0);
            A_0.__nf5ca38f748a1d6eaf726b8a4(this);
            return;
        }

        if (Fill.acii(A_0.hqy))
        {
            A_0.__n9400f1b21cb527d7fa3d3eab(this);
            base.iev(A_0);
            A_0.__nf5ca38f748a1d6eaf726b8a4(this);

            if (LabelOffset.ajso(Shape, null))
            {
                Shape = null;
            }
            return;
        }

        if (Fill.acik(A_0.hqy))
        {
            // When acig is still 0 it is set from acij, raised to at least 1, and acih is set to
            // 1; a count above 1 also adds this object to A_0.hqx. Example: acij gives 3, so acig
            // is 3, acih 1, and 3 <= 1 fails, keeping Shape; acij gives 0, so acig is 1 and Shape
            // may be cleared.
            if (Fill.acig == 0)
            {
                int fieldNum = Fill.acij(A_0.hqy);

                if (fieldNum <= 1)
                {
                    Fill.acig = 1;
                    Fill.acih = 1;
                }
                else
                {
                    Fill.acig = fieldNum;
                    Fill.acih = 1;
                    A_0.hqx.Add((object)this);
                }
            }

            A_0.__n9400f1b21cb527d7fa3d3eab(this);
            base.iev(A_0);
            A_0.__nf5ca38f748a1d6eaf726b8a4(this);

            if (Fill.acig <= Fill.acih && LabelOffset.ajso(Shape, null))
            {
                Shape = null;
            }
            return;
        }

        if (LabelOffset.ajso(Shape, null))
        {
            Shape = null;
        }
    }

    /// <summary>
    /// Inserts each item at consecutive positions from A_0, so A_1 keeps its order; an empty array
    /// changes nothing.
    /// </summary>
    public void InsertItems(int A_0,IRenderable[] A_1)
    {
        if (A_1.Length != 0)
        {
            int i=0;
            while (i<A_1.Length)
            {
                iev(A_0++,A_1[i]);
                i++;
            }
        }
    }

    /// <summary>
    /// MemberwiseClone copies fields only, so the copy shares Shape, Marker and other referenced
    /// objects with this one.
    /// </summary>
    public LayoutResult ShallowCopy()
    {
        return (LayoutResult)(MemberwiseClone());
    }

    /// <summary>
    /// Shape and Marker get their own copies here, on top of whatever base.DeepCopy already
    /// duplicates.
    /// </summary>
    public override IRenderable DeepCopy()
    {
        LayoutResult a=(LayoutResult)(base.DeepCopy());
        if (LabelOffset.ajso(Shape, null))
        {
            a.Shape = Shape.ajsy();
        }
        if (null!=Marker)
        {
            a.Marker = (BarShape)(Marker.DeepCopy());
        }
        return a;
    }
    #endregion
}
