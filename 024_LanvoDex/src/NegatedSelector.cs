/*
 * Inverts a wrapped acceptor: Matches is true exactly when the acceptor given to the constructor
 * rejects the item.
 */
using LanvoDex;
using LanvoDex.Actions;
using System;

internal partial class NegatedSelector : MediaQuery2, IAcceptor
{
    public NegatedSelector(IAcceptor acceptor)
    {
        inner = acceptor;
    }

    public override Boolean Matches(AcceptItem item)
    {
        return !inner.Accepts(item);
    }

    public override String ToString()
    {
        return PdfNamedAction.b("", 10) + inner;
    }
}
