/*
 * Binds a node to a FontContext whose Data() array becomes the scanned bytes, and turns failures
 * into ParserException. Construction fails when the context supplies no data. Any exception raised
 * while locating is wrapped with the node's type name plus a description from EmptyContentBuilder,
 * and the original is kept as the inner exception.
 */
using System;
using LanvoDex.Actions;

internal abstract class SourcedNode : PatternNode
{
    private FontContext m_source;
    protected SourcedNode(FontContext proxy, SourcedNode parent) : base(parent, proxy.Data())
    {
        m_source = proxy;

        if (proxy.Data() == null)
        {
            throw new ParserException(string.Format(PdfNamedAction.b("\x0042", 12), GetType().Name));
        }
    }

    public FontContext GetSource()
    {
        return m_source;
    }

    public override void Locate(int offset, out int next)
    {
        try
        {
            base.Locate(offset, out next);
        }
        catch (Exception e)
        {
            throw new ParserException(string.Format(PdfNamedAction.b("\x0042", 17),
                string.Concat(GetType().Name, new EmptyContentBuilder().DescribeEmpty(this))),
                e);
        }
    }
}
