using System.Collections;

internal abstract class CompositeNode : VisitableStyle
{
    private ArrayList children = new ArrayList();
    private sprṽ state;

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
}
