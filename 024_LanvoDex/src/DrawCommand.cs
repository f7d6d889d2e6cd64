/*
 * An ActionItem whose prefix is empty and whose local name comes from PdfNamedAction.b; each
 * constructor only forwards its arguments to the matching base constructor.
 */
using System;
using LanvoDex.Actions;

internal class DrawCommand : ActionItem
{
    public override string ResolvePrefix()
    {
        return "";
    }

    public override string ResolveLocalName()
    {
        return PdfNamedAction.b("", 17);
    }

    internal DrawCommand(string text, string popupName) : base(text, popupName)
    {
    }

    internal DrawCommand(string text, Enum noteIcon)
        : base(text, noteIcon)
    {
    }

    internal DrawCommand(string text)
        : base(text)
    {
    }

    internal DrawCommand(string text, ActionOwner noteIcon)
        : base(text, noteIcon)
    {
    }

}
