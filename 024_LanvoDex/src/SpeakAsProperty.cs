/*
 * Defines a speak-as declaration as a keyword property over the SpeakAs enum, so no parsing is
 * written in this class. It supplies only constructors, CreateEmpty, and an Initial value of
 * SpeakAs.Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class SpeakAsProperty : KeywordProperty<SpeakAs>
{
    internal SpeakAsProperty(TokenReader source, IList<TokenReader> widthValues)
        : base(PropertyType.SpeakAs, source, widthValues)
    { }

    internal SpeakAsProperty(SpeakAs speakAs)
        : base(PropertyType.SpeakAs, speakAs)
    { }

    private SpeakAsProperty()
    { }

    /// <summary>
    /// The return type shows that the keyword is stored inside a KeywordValue&lt;SpeakAs&gt;, which
    /// is the value type that TypedProperty carries.
    /// </summary>
    protected override TypedProperty<KeywordValue<SpeakAs>> CreateEmpty()
    {
        return new SpeakAsProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static SpeakAsProperty Initial()
    {
        return new SpeakAsProperty(SpeakAs.Normal);
    }
}
