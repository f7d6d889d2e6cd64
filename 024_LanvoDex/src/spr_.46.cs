/*
 * Defines a span that reports the Word type, and a factory whose CreateSpan returns a new object
 * on each call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordLayoutSpan:cq
{
    public WordLayoutSpan()
    {

    }

    /// <summary>
    /// Always returns Word, whatever the span's state.
    /// </summary>
    public override BasicLayoutSpanType ᜂ()
    {
        return BasicLayoutSpanType.Word;
    }
}

internal class DefaultSpanFactory:SpanFactoryBase
{
    public DefaultSpanFactory()
    {

    }

    public override LayoutSpan CreateSpan()
    {
        LayoutSpan span=new DefaultSpanFactory();
        return span;
    }
}
