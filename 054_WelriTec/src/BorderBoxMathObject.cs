/*
 * Border-box math object whose type override reports BorderBox and which keeps eight boolean
 * options, each under its own numeric key, through the base class's boc and SetAttr.
 */
using System.Runtime.CompilerServices;
using WelriTec.Fields.Caculation;
using WelriTec.Interface;

/// <summary>
/// Border box mathematical obcjet.
/// </summary>
internal class BorderBoxMathObject : al
{
    /// <summary>
    /// Gets math object type.
    /// </summary>
    [SpecialName]
    internal override MathObjectType ᜀ()
    {
        // A fixed result, so every instance of this class reports the same type.
        return MathObjectType.BorderBox;
    }

    [SpecialName]
    internal bool GetOption15050()
    {
        // Each getter casts what boc returns for its key to bool; only the key differs between the
        // eight getters.
        return (bool)boc(15050);
    }

    [SpecialName]
    internal void SetOption15050(bool value)
    {
        // Each setter passes its value twice to SetAttr, under the same key that its getter reads.
        SetAttr(15050, value, value);
    }

    [SpecialName]
    internal bool GetOption15060()
    {
        return (bool)boc(15060);
    }

    [SpecialName]
    internal void SetOption15060(bool value)
    {
        SetAttr(15060, value, value);
    }

    [SpecialName]
    internal bool GetOption15070()
    {
        return (bool)boc(15070);
    }

    [SpecialName]
    internal void SetOption15070(bool value)
    {
        SetAttr(15070, value, value);
    }

    [SpecialName]
    internal bool GetOption15080()
    {
        return (bool)boc(15080);
    }

    [SpecialName]
    internal void SetOption15080(bool value)
    {
        SetAttr(15080, value, value);
    }

    [SpecialName]
    internal bool GetOption15090()
    {
        return (bool)boc(15090);
    }

    [SpecialName]
    internal void SetOption15090(bool value)
    {
        SetAttr(15090, value, value);
    }

    [SpecialName]
    internal bool GetOption15100()
    {
        return (bool)boc(15100);
    }

    [SpecialName]
    internal void SetOption15100(bool value)
    {
        SetAttr(15100, value, value);
    }

    [SpecialName]
    internal bool GetOption15120()
    {
        return (bool)boc(15120);
    }

    [SpecialName]
    internal void SetOption15120(bool value)
    {
        SetAttr(15120, value, value);
    }

    [SpecialName]
    internal bool GetOption15110()
    {
        return (bool)boc(15110);
    }

    [SpecialName]
    internal void SetOption15110(bool value)
    {
        SetAttr(15110, value, value);
    }

    /// <summary>
    /// Public and empty, so instances are made with new and start with whatever the base class sets
    /// up.
    /// </summary>
    public BorderBoxMathObject()
    {
    }
}
