/*
 * Represents a three-way boolean setting: an explicit false or true, or a deferral to an inherited
 * value, which may also be inverted. Explicit states can be read with ToBool or flipped with
 * Invert. The two inherit states must first be turned into an explicit value by one of the Resolve
 * methods, which fetch the inherited attribute for a key from a format or a run-attribute source.
 */
using System;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class InheritableBool
{
    /// <summary>
    /// These are shared instances for the four states. The bool constructor builds new objects, so
    /// a reference comparison with True or False can fail even where Value matches.
    /// </summary>
    internal static readonly InheritableBool False = new InheritableBool(0);
    internal static readonly InheritableBool True = new InheritableBool(1);
    internal static readonly InheritableBool Inherit = new InheritableBool(128);
    internal static readonly InheritableBool InheritInverted = new InheritableBool(129);

    private const int FalseValue = 0;
    private const int TrueValue = 1;
    private const int InheritValue = 128;
    private const int InheritInvertedValue = 129;

    readonly int state;

    private InheritableBool(int value)
    {
        state = value;
    }

    internal InheritableBool(bool value)
    {
        state = value ? TrueValue : FalseValue;
    }

    internal static InheritableBool FromBool(bool value)
    {
        if (value)
            return True;

        return False;
    }

    internal int Value
    {
        get { return state; }
    }


    internal bool ToBool()
    {
        switch (state)
        {
            case FalseValue:
                return false;
            case TrueValue:
                return true;
        }
        // Inherit and InheritInverted have no boolean meaning until resolved, so they throw here,
        // as does any other state.
        throw new InvalidOperationException();
    }

    internal InheritableBool Invert()
    {
        switch (state)
        {
            case FalseValue:
                return True;
            case TrueValue:
                return False;
        }
        throw new InvalidOperationException();
    }

    internal InheritableBool Resolve(FormatBase attrs, int key)
    {
        switch (state)
        {
            case FalseValue:
            case TrueValue:
                return this;
            case InheritValue:
                // The fetched attribute must itself be an InheritableBool. In the inverted case it
                // must also be explicit, since Invert throws on an inherit state.
                return (InheritableBool)attrs.FetchInheritedAttr(key);
            case InheritInvertedValue:
                return ((InheritableBool)attrs.FetchInheritedAttr(key)).Invert();
        }
        throw new InvalidOperationException();
    }

    internal InheritableBool Resolve(CharacterFormat format, int key)
    {
        switch (state)
        {
            case FalseValue:
            case TrueValue:
                return this;
            case InheritValue:
                return (InheritableBool)format.FetchInheritedAttr(key);
            case InheritInvertedValue:
                return ((InheritableBool)format.FetchInheritedAttr(key)).Invert();
        }

        throw new InvalidOperationException();
    }

    internal InheritableBool ResolveInherited(IRunAttrSource source, int key)
    {
        switch (state)
        {
            case FalseValue:
            case TrueValue:
                return this;
            case InheritValue:
                return (InheritableBool)source.FetchInheritedRunAttr(key);
            case InheritInvertedValue:
                return ((InheritableBool)source.FetchInheritedRunAttr(key)).Invert();
        }
        throw new InvalidOperationException();
    }

    internal object ResolveInheritedValue(IRunAttrSource source, int key)
    {
        switch (state)
        {
            case FalseValue:
                return false;
            case TrueValue:
                return true;
            case InheritValue:
                // Plain Inherit yields null without consulting source. Under InheritInverted, a
                // fetched value of true gives false.
                return null;
            case InheritInvertedValue:
                if (source == null)
                {
                    return null;
                }
                return ((InheritableBool)source.FetchInheritedRunAttr(key)).Invert().ToBool();
        }

        throw new InvalidOperationException();
    }
}
