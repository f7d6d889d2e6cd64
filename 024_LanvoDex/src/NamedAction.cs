/*
 * Subclasses FormField so that each of its two name getters returns PdfNamedAction.b called with
 * an empty string and a fixed index, while every constructor passes its arguments straight to the
 * matching base constructor.
 */
using System;

internal class NamedAction : FormField
{
    [System.Runtime.CompilerServices.SpecialName]
    public override string GetActionName()
    {
        // The two getters differ only in this index: 8 here, 3 below.
        int index = 8;
        return LanvoDex.Actions.PdfNamedAction.b("", index);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetNamedActionThree()
    {
        int index = 3;
        return LanvoDex.Actions.PdfNamedAction.b("", index);
    }

    /// <summary>
    /// No constructor adds state; the overload used picks the base constructor and whether an owner
    /// is set.
    /// </summary>
    internal NamedAction(string name, ActionBase4 owner) : base(name, owner)
    {
    }

    internal NamedAction(string name, string value, ActionBase4 owner) : base(name, value, owner)
    {
    }

    internal NamedAction(string name, string value) : base(name, value)
    {
    }

    internal NamedAction(string name, bool value) : base(name, value)
    {
    }

    internal NamedAction(string name, Enum value) : base(name, value)
    {
    }
}
