/*
 * Keeps the ActionHost it was built with and passes the host's agkt() result to the base
 * constructor. The override below turns any failure of the base hqe call into a DocumentException.
 */
using System;

#pragma warning disable

internal abstract class ActionNode : ActionBase
{
    private ActionHost host;
    protected ActionNode(ActionHost host, ActionNode parent) : base(parent, host.agkt())
    {
        int key = 14;
        this.host = host;
        // Construction throws when agkt() returns null. The base constructor has already received
        // that null value by this point.
        if (host.agkt() == null)
        {
            throw new DocumentException(string.Format(spr6026.vwq(400, key), GetType().Name));
        }
    }
    public ActionHost Context()
    {
        return host;
    }
    public override void __n0e17daca5f3e175f448bacac(int value, out int result)
    {
        int key = 8;
        try
        {
            base.hqe(value, out result);
        }
        catch (Exception ex)
        {
            // The message carries the runtime type name plus the NameFormatter text for this node,
            // and the caught exception is kept as the inner exception.
            throw new DocumentException(string.Format(spr6026.vwq(353, key), GetType().Name + new NameFormatter().vsv(this)), ex);
        }
    }
}
