/*
 * Attribute pair type built on sprṀ whose constructors hand key and value straight to the base,
 * while overriding Name to return a constant and Value to return a decoded string.
 */
using System;
using LanvoDex.Actions;

internal class sprḜ : sprṀ
{
    [System.Runtime.CompilerServices.SpecialName]
    public override string Name()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Value()
    {
        int newSprm = 8;
        return PdfNamedAction.DecodeString("", newSprm);
    }

    internal sprḜ(string key, string sprm)
        : base(key, sprm)
    {
    }

    internal sprḜ(string key, Enum sprm)
        : base(key, sprm)
    {
    }

    internal sprḜ(string key)
        : base(key)
    {
    }

    internal sprḜ(string key, sprᩞ sprm)
        : base(key, sprm)
    {
    }
}
