/*
 * Parses the flex shorthand into up to three component values, added in the order spr1904, then
 * spr619 or spr634, then spr634. The none keyword and the default each fill all three slots from
 * fixed factories.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class FlexProperty : CssListProperty
{
    #region 实例构造函数
    internal FlexProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.Flex, token, tokens)
    {
    }

    private FlexProperty()
    {
    }
    #endregion
    #region 方法
    /// <summary>
    /// Empty input throws at jez(). Otherwise the first token is passed to spr2752.wrg with
    /// TokenType.Number and becomes the spr1904 value. Tokens after the third are never read.
    /// </summary>
    protected override ComponentValueList ParseInto(IList<CssToken> tokens, ComponentValueList values)
    {
        IEnumerator<CssToken> enumerator = tokens.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            throw new CssParseException2(jez());
        }
        // none returns at once with three values built from CssValue4.jgq, jgq and jgt, and any
        // later tokens are ignored.
        if (enumerator.Current.yrr() == TokenType.KeywordNone)
        {
            values.Add(new spr1904(CssValue4.jgq()));
            values.Add(new spr619(CssValue4.jgq()));
            values.Add(new spr634(CssValue4.jgt()));
            return values;
        }
        spr2752.wrg(enumerator.Current, TokenType.Number);
        values.Add(new spr1904(jez(), new CssToken[]
        {
            enumerator.Current
        }));
        // A single number yields one value; the other slots are left out rather than defaulted.
        if (!enumerator.MoveNext())
        {
            return values;
        }
        // A numeric second token becomes spr619 and any other second token becomes spr634; a third
        // token, if present, becomes spr634. Example: 1 0 auto gives spr1904(1), spr619(0),
        // spr634(auto), while 2 10px gives spr1904(2), spr634(10px).
        if (enumerator.Current.yrr() != TokenType.Number)
        {
            values.Add(new spr634(jez(), new CssToken[]
            {
                enumerator.Current
            }));
        }
        else
        {
            values.Add(new spr619(jez(), new CssToken[]
            {
                enumerator.Current
            }));
        }
        if (enumerator.MoveNext())
        {
            values.Add(new spr634(jez(), new CssToken[]
            {
                enumerator.Current
            }));
        }
        return values;
    }

    /// <summary>
    /// Builds the same three slots, in the same order, from each type's own factory.
    /// </summary>
    protected override ComponentValueList CreateDefaultValues()
    {
        ComponentValueList values = new ComponentValueList();
        values.Add(spr1904.aewt());
        values.Add(spr619.ltx());
        values.Add(spr634.jgn());
        return values;
    }

    protected override CssPropertyBase2<CssValue3> CreateInstance()
    {
        return new FlexProperty();
    }
    #endregion
}
