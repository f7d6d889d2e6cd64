/*
 * Represents fit-position with a BackgroundPosition3 value, built from declaration tokens or from
 * a given position; ParseValue passes all tokens to the BackgroundPosition3 constructor, and
 * CreateInstance gives the base class an empty copy.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FitPositionProperty : CssPropertyValue<BackgroundPosition3>
{
    internal FitPositionProperty(Token name, IList<Token> tokens)
        : base(PropertyType.FitPosition, name, tokens) { }
    internal FitPositionProperty(BackgroundPosition3 value)
        : base(PropertyType.FitPosition, value) { }
    private FitPositionProperty() { }

    internal override BackgroundPosition3 ParseValue(IList<Token> tokens)
    {
        return new BackgroundPosition3(tokens);
    }

    protected override CssPropertyValue<BackgroundPosition3> CreateInstance()
    {
        return new FitPositionProperty();
    }

    public static FitPositionProperty CreateDefault()
    {
        // The default is the initial position.
        return new FitPositionProperty(BackgroundPosition3.CreateInitial());
    }
    
}
