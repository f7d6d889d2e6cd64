/*
 * Represents the rest-after CSS property as a LengthProperty2, built from tokens after validation
 * or from a value given directly, with a default from LengthProperty2.CreateDefault.
 */
using System.Collections.Generic;

/// <summary>
/// Sets the amount of rest time or an additional time cost appearing immediately after a cue.
/// </summary>
internal partial class RestAfterProperty : CssPropertyValue<LengthProperty2>
{
    internal RestAfterProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RestAfter, rule, values)
    {
    }

    internal RestAfterProperty(LengthProperty2 value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RestAfter, value) { }

    private RestAfterProperty() { ; }

    /// <summary>
    /// Validate runs on the whole declaration before the first value is taken; only that first
    /// token then becomes the LengthProperty2.
    /// </summary>
    internal override LengthProperty2 ParseValue(IList<Token> values)
    {
        DeclarationValues declaration = new DeclarationValues(this.Reader(), values);
        declaration.Validate();
        return new LengthProperty2(declaration.FirstValue);
    }

    /// <summary>
    /// Returns a blank instance of this type made by the private constructor.
    /// </summary>
    protected override CssPropertyValue<LengthProperty2> CreateInstance()
    {
        return new RestAfterProperty();
    }

    /// <summary>
    /// Each access builds a new property around a new default LengthProperty2.
    /// </summary>
    public static RestAfterProperty CreateDefault
    {
        get { return new RestAfterProperty(LengthProperty2.CreateDefault()); }
    }
}
