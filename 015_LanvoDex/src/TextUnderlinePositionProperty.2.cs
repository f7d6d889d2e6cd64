/*
 * An enum-valued style property for text underline position. One constructor reads the value from
 * tokens and passes jumpTo to the base, another wraps a given value, and the private parameterless
 * one serves CreateInstance when the base needs a new instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextUnderlinePositionProperty : EnumProperty<TextUnderlinePosition>
{
    internal TextUnderlinePositionProperty(TokenReader tokenizer, IList<TokenReader> jumpTo)
        : base(PropertyType.TextUnderlinePosition, tokenizer, jumpTo)
    {
    }

    internal TextUnderlinePositionProperty(TextUnderlinePosition type)
        : base(PropertyType.TextUnderlinePosition, type)
    {
    }

    private TextUnderlinePositionProperty()
    {
    }

    protected override TypedStyleProperty<EnumPropertyValue<TextUnderlinePosition>> CreateInstance()
    {
        return new TextUnderlinePositionProperty();
    }

    /// <summary>
    /// Builds a new instance set to Auto on every access, so no instance is shared between callers.
    /// </summary>
    public static TextUnderlinePositionProperty InitialValue
    {
        get { return new TextUnderlinePositionProperty(TextUnderlinePosition.Auto); }
    }
}
