using System;
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssPropertyValue : CssProperty
{
    private CssLength top;

    private CssLength right;

    private CssLength bottom;

    private CssLength left;

    private bool important;

    internal CssPropertyValue(IList<TokenReader> tokens)
        : base(tokens[0])
    {
        IList<TokenReader> list = new List<TokenReader>();
        foreach (var token in tokens)
        {
            if (token.wlx() == TokenType.KeywordFill)
            {
                if (this.important)
                {
                    throw new CssParseException(token);
                }

                this.important = true;
            }
            else
            {
                list.Add(token);
            }
        }

        if (list.Count > 4)
        {
            throw new CssParseException(list[4]);
        }

        list = CheckTokens(list);

        IValueConverter<CssLength> processor = new CssLengthConverter();
        this.top = processor.__n5feceb66ffc86f38d952786c(list[0]);
        this.right = processor.__n5feceb66ffc86f38d952786c(list[1]);
        this.bottom = processor.__n5feceb66ffc86f38d952786c(list[2]);
        this.left = processor.__n5feceb66ffc86f38d952786c(list[3]);
    }

    internal CssPropertyValue()
        : base(TokenReader.wlz())
    {
        var unit = new CssLength(100.0F, CssUnitType.Percent);
        this.top = this.right = this.bottom = this.left = unit;
    }

    /// <summary>
    /// Convert according to the rule defined below until the value contains four values.
    /// Add the first value if only one value is defined.
    /// Making the second value by 1st value if the second value undefined.
    /// Add the third value by 1st value if the third value undefined.
    /// Making the fourth value by 2nd value if the fourth value undefined.
    /// </summary>
    /// <param name="tokens">One to four spacing values.</param>
    /// <returns>Four values collection.</returns>
    private static IList<TokenReader> CheckTokens(IList<TokenReader> tokens)
    {
        var result = new TokenReader[4];
        tokens.CopyTo(result, 0);

        switch (tokens.Count)
        {
            case 1:
                result[3] = result[2] = result[1] = tokens[0];
                break;
            case 2:
                result[2] = tokens[0];
                result[3] = tokens[1];
                break;
            case 3:
                result[3] = tokens[1];
                break;
        }

        return result;
    }

    protected override string FormatValue()
    {
        var list = new StringBuilder();
        list.AppendFormat(Properties.Resources.BACKGROUND_POSITION, this.Top(), this.Right(), this.Bottom(), this.Left());
        if (this.GetImportant())
        {
            list.Append(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }

        return list.ToString();
    }

    public static CssPropertyValue CreateDefault()
    {
        return new CssPropertyValue();
    }

    public CssLength Top()
    {
        return this.top;
    }

    public CssLength Right()
    {
        return this.right;
    }

    public CssLength Bottom()
    {
        return this.bottom;
    }

    public CssLength Left()
    {
        return this.left;
    }

    public bool GetImportant()
    {
        return this.important;
    }

    public void SetImportant(bool value)
    {
        this.important = value;
    }
}
