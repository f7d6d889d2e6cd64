/*
 * Holds the animation-iteration-count declaration as a single NumberProperty. Tokens go through
 * ParseValue, which accepts either a non-negative integer or the infinite keyword and throws for
 * anything else. The parameterless constructor exists only so CreateInstance can hand the base
 * class a fresh empty instance of the same type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class AnimationIterationCountValue : CssPropertyValue<NumberProperty>
{
    internal AnimationIterationCountValue(Token important, IList<Token> values)
        : base(PropertyType.AnimationIterationCount, important, values)
    {
    }

    internal AnimationIterationCountValue(NumberProperty value)
        : base(PropertyType.AnimationIterationCount, value)
    {
    }

    AnimationIterationCountValue()
        : base(PropertyType.AnimationIterationCount)
    {
    }

    internal override NumberProperty ParseValue(IList<Token> values)
    {
        // Only the first value is examined, so any tokens after it are not looked at here.
        var time = new DeclarationValues(Reader(), values);
        var token = time.FirstValue;
        switch (token.Kind())
        {
            case TokenType.Integer:
                var int_count = new CssValueParser(true).ParseLength(token);
                // A negative count such as -2 breaks out of the switch and reaches the throw
                // below, so only integers of zero or more are returned.
                if (int_count.Value() < 0)
                    break;
                return new NumberProperty(time.FirstValue, int_count);
            case TokenType.KeywordInfinite:
                // The infinite keyword is stored as float.PositiveInfinity with the Number unit.
                return new NumberProperty(time.FirstValue, new CssLength(float.PositiveInfinity, CssUnitType.Number));
        }

        throw new UnexpectedTokenException(time.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new AnimationIterationCountValue();
    }

    #region Static methods

    public static AnimationIterationCountValue CreateInfinite()
    {
        return new AnimationIterationCountValue(NumberProperty.CreateOne());
    }
    #endregion
}
