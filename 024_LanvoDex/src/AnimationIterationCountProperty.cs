/*
 * Resolves the animation-iteration-count value from a token list into a CssValue2 that holds a
 * CssLength. Parse reads one token through a TokenReader and accepts either a non-negative integer
 * or the infinite keyword. Any other token throws ParseException2. CreateDefault and the value
 * constructor build an instance from a ready value, and CreateInstance hands the base class an
 * empty instance made by the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This class represents the <code>animation-iteration-count</code> resolver:
/// </summary>
internal class AnimationIterationCountProperty : PropertyBase<CssValue2>
{
    /// <summary>
    /// Initialization a new instance of the animation-iteration-count property resolver. 
    /// </summary> 
    /// <param name="term">The value of the term shorthand represents.</param>
    /// <param name="termList">List of terms shorthand represents.</param>
    internal AnimationIterationCountProperty(CssToken term, IList<CssToken> termList) : base(PropertyType.AnimationIterationCount, term, termList) { }

    internal AnimationIterationCountProperty(CssValue2 defaultValue) : base(PropertyType.AnimationIterationCount,defaultValue)
    {
    }

    private AnimationIterationCountProperty() { }

    internal override CssValue2 Parse(IList<CssToken> definitions)
    {
        TokenReader reader = new TokenReader(jrx(), definitions);
        TokenType tp = reader.adwr().zcw();
        switch (tp)
        {
            case TokenType.Integer:
                {
                   // The integer token is turned into a CssLength by the expression parser. Zero
                   // passes the check below, so 0 is a valid count, while a parsed amount such as
                   // -1 throws.
                   CssLength count=new CssExpressionParser(true).__n5feceb66ffc86f38d952786c(reader.adwr());
                    if(count.Amount()<0)
                    {
                       throw new ParseException2(reader.adwr());
                    }
                    return new CssValue2(reader.adwr(), count);
                }
            case TokenType.KeywordInfinite:
                {
                    // Infinite is stored as a unitless length of float.PositiveInfinity, so it
                    // compares as larger than any finite count.
                    return new CssValue2(reader.adwr(),new CssLength(float.PositiveInfinity,CssUnitType.Number));
                }
            default:
                {
                    throw new ParseException2(reader.adwr());
                }
        }
    }

    protected override PropertyBase<CssValue2> CreateInstance()
    {
        return new AnimationIterationCountProperty();
    }

    public static AnimationIterationCountProperty CreateDefault()
    {
        return new AnimationIterationCountProperty(CssValue2.jto());
    }
} 
