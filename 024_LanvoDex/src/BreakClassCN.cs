/*
 * Provides three small layout classes: a factory whose CreateNew returns a new DefaultLayoutSpan,
 * a BreakClassCP subclass reporting the Word span type, and a list view over the chain reached
 * from a span's GetFirst. The view stores no items; indexing and Count walk the GetNext chain on
 * each call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System.Collections.Generic;

internal class DefaultLayoutSpan : LayoutSpanFactoryBase
{
    public override EvalOptions CreateNew()
    {
        return new DefaultLayoutSpan();
    }
    public DefaultLayoutSpan() { }
}

internal class BreakClassCN : BreakClassCP
{
    public override BasicLayoutSpanType GetSpanType()
    {
        return BasicLayoutSpanType.Word;
    }
    public BreakClassCN() { }
}

internal class BreakClassContent : NodeListBase
{

    public override BasicLayoutSpanBase this[int index]
    {
        get
        {
            // A negative index returns null instead of throwing; an index at or beyond the chain
            // length also ends in null after the walk.
            if (index < 0)
            {
                return null;
            }
            BasicLayoutSpanBase ret = this._content.GetFirst();
            while (ret != null)
            {
                if (index == 0)
                {
                    return ret;
                }
                ret = ret.GetNext();
                index--;
            }
            return null;
        }
    }

    public BreakClassContent(BasicLayoutSpanBase content)
    {
        this._content = content;
    }

    public override int Count()
    {
        int count = 0;
        BasicLayoutSpanBase e = this._content.GetFirst();
        while (e != null)
        {
            count++;
            e = e.GetNext();
        }
        return count;
    }

    public override IEnumerator<BasicLayoutSpanBase> GetEnumerator()
    {
        return new SpanEnumerator(this._content);
    }
}
