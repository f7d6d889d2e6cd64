using System.Collections;

internal abstract class CompositeNode : VisitableStyle
{
    private ArrayList children = new ArrayList();
#if LANVODEX_062_3D_SHAPES // the node's 3D transform (sprṽ: the Transform3D 062 PathConverter clones from State(); neither is built)
    private sprṽ state;
#endif

    public int Add(VisitableStyle item)
    {
        return this.children.Add(item);
    }

    public override VisitableStyle Clone()
    {
        CompositeNode strongType = (CompositeNode) base.MemberwiseClone();
        ArrayList list = new ArrayList();
        for (int i = 0; i < this.children.Count; i++)
        {
            VisitableStyle local = (VisitableStyle) this.children[i];
            list.Insert(i, local.Clone());
        }
        strongType.children = list;
        return strongType;
    }

    public override void Accept(Visitor visitor)
    {
        for (int i = 0; i < this.Count; i++)
        {
            this[i].Accept(visitor);
        }
    }

    public VisitableStyle this[int i]
    {
        get
        {
            return (VisitableStyle) this.children[i];
        }
    }

    public int Count
    {
        get
        {
            return this.children.Count;
        }
    }

#if LANVODEX_062_3D_SHAPES // the node's 3D transform (sprṽ: the Transform3D 062 PathConverter clones from State(); neither is built)
    public sprṽ State
    {
        get
        {
            return this.state;
        }
        set
        {
            this.state = value;
        }
    }
#endif
}
