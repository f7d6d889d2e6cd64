/*
 * A named action whose Save returns the stream unchanged and whose ObtainPrimitive returns null.
 * Its Uri comes from PdfNamedAction.b.
 */
using System;
using System.IO;

internal class NamedActionHandler2 : ActionBase
{
    public NamedActionHandler2()
    {
    }

    internal override MemoryStream Save(MemoryStream stream)
    {
        return stream;
    }

    protected override ActionResult ObtainPrimitive(Stream stream)
    {
        return null;
    }

    protected override string Uri
    {
        get 
        {
            int d = 3;
            return LanvoDex.Actions.PdfNamedAction.b(@"", d);
        }
    }
}
