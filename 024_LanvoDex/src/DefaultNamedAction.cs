/*
 * An ActionItem subtype whose GetKind and GetFallbackNamedActionCode return the values of
 * PdfNamedAction.b with keys 4 and 10, and whose constructors each forward their arguments
 * unchanged to the matching ActionItem base constructor.
 */
using System;
using LanvoDex.Actions;

internal class DefaultNamedAction : ActionItem
{
    public override string GetKind()
    {
        int key = 4;
        return PdfNamedAction.b("###", key);
    }

    public override string GetFallbackNamedActionCode()
    {
        int key = 10;
        return PdfNamedAction.b("###", key);
    }

    internal DefaultNamedAction(string name, ElementBase target)
        : base(name, target)
    {
    }

    internal DefaultNamedAction(string name, string value, ElementBase target)
        : base(name, value, target)
    {
    }

    internal DefaultNamedAction(string name, string value)
        : base(name, value)
    {
    }

    internal DefaultNamedAction(string name, bool flag)
        : base(name, flag)
    {
    }

    internal DefaultNamedAction(string name, Enum value)
        : base(name, value)
    {
    }
}
