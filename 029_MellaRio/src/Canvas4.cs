using System;
using System.Collections;

internal class Canvas4 : CollectionBase
{
    private object owner;

    internal Canvas4(object owner)
    {
        this.owner = owner;
    }

    public DiagramShape this[int index]
    {
        get
        {
            return (DiagramShape)this.InnerList[index];
        }
    }

    public int Add(DiagramShape shape)
    {
        return this.InnerList.Add(shape);
    }

    public DiagramShape Add(ShapeKind source)
    {
        DiagramShape shape = new DiagramShape(this, source);
        this.InnerList.Add(shape);
        return shape;
    }

#if MELLARIO_DIAGRAMSHAPE_DRAW // draws through DiagramShape.Draw (see DiagramShape.cs); Canvas4 is constructed by no file.
    public void AttachAll(Canvas context)
    {
        IEnumerator enumerator = this.InnerList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DiagramShape shape = (DiagramShape)enumerator.Current;
                shape.Draw(context, false);
            }
        }
        finally
        {
            IDisposable disposable;
            if ((disposable = (enumerator as IDisposable)) != null)
            {
                disposable.Dispose();
            }
        }
    }
#endif
}
