/*
 * Expands the border-radius shorthand into four corner declarations. ParseValues splits the tokens
 * at a single slash into horizontal and vertical radii and checks their counts. It then expands
 * each list to four with formatRadiuToFourValue and pairs the lists per corner. DefaultValues
 * supplies the four corner defaults, and CreateFactory returns a bare instance for the base class.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusProperty : ShorthandProperty
{
    #region 构造函数
    internal BorderRadiusProperty(CssToken2 token, IList<CssToken2> tokens)
        : base(PropertyType.BorderRadius, token, tokens)
    {
    }

    private BorderRadiusProperty()
    {
    }
    #endregion

    #region overrides
    protected override DeclarationList ParseValues(IList<CssToken2> tokens, DeclarationList list)
    {
        #region cond
        if (tokens.Count == 0)
        {
            throw new CssSyntaxException(jtl());
        }
        #endregion

        IList<CssToken2>
            horizontalRadii = new List<CssToken2>(),
            verticalRadii = new List<CssToken2>();

        // Tokens before the slash are horizontal radii and tokens after it are vertical; a second
        // slash throws at that slash token.
        bool horizontal = true;
        foreach (CssToken2 token in tokens)
        {
            if (token.zdu() != TokenType.OperatorDevide)
            {
                if (horizontal)
                    horizontalRadii.Add(token);
                else
                    verticalRadii.Add(token);
            }
            else
            {
                if (horizontal != true)
                    throw new CssSyntaxException(token);

                horizontal = false;
            }
        }

        if (horizontalRadii.Count > 4)
        {
            throw new CssSyntaxException(horizontalRadii[4]);
        }

        if (verticalRadii.Count > 4)
        {
            throw new CssSyntaxException(verticalRadii[4]);
        }

        // A list that starts with the slash, such as "/ 5px", leaves no horizontal radii and is
        // rejected.
        if (horizontalRadii.Count == 0)
        {
            throw new CssSyntaxException(jtl());
        }

        //Make sure that horizontalRadii and verticalRadii are exact four.
        horizontalRadii = formatRadiuToFourValue(horizontalRadii);
        // With no slash, or a trailing slash with nothing after it, the vertical radii reuse the
        // expanded horizontal list, so each corner gets the same value twice.
        if (verticalRadii.Count == 0)
        {
            verticalRadii = horizontalRadii;
        }
        else
        {
            verticalRadii = formatRadiuToFourValue(verticalRadii);
        }

        // Corners are added in top-left, top-right, bottom-right, bottom-left order. For "10px
        // 20px / 5px", horizontal expands to 10px 20px 10px 20px and vertical to 5px four times,
        // so top-left gets 10px 5px and top-right gets 20px 5px.
        list.Add(new BorderTopLeftRadius(jtl(), new CssToken2[] { horizontalRadii[0], verticalRadii[0] }));
        list.Add(new BorderTopRightRadius(jtl(), new CssToken2[] { horizontalRadii[1], verticalRadii[1] }));
        list.Add(new BorderBottomRightRadius(jtl(), new CssToken2[] { horizontalRadii[2], verticalRadii[2] }));
        list.Add(new BorderBottomLeftRadius(jtl(), new CssToken2[] { horizontalRadii[3], verticalRadii[3] }));

        return list;
    }

    //if tokens count less than 4, will duplicate values on tokens and add to 4
    static IList<CssToken2> formatRadiuToFourValue(IList<CssToken2> tokens)
    {
        CssToken2[] retVal = new CssToken2[4];
        tokens.CopyTo(retVal, 0);

        // A count of 4 needs no case because CopyTo has already filled the array. The caller has
        // already rejected counts above 4 and never passes an empty list.
        switch (tokens.Count)
        {
            case 1:
                retVal[1] = retVal[2] = retVal[3] = tokens[0];
                break;
            case 2:
                retVal[2] = tokens[0];
                retVal[3] = tokens[1];
                break;
            case 3:
                retVal[3] = tokens[1];
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Initializes the value with its default value.
    /// </summary>
    protected override DeclarationList DefaultValues()
    {
        DeclarationList listCerner = new DeclarationList();
        listCerner.Add(BorderTopLeftRadius.anmf());
        listCerner.Add(BorderTopRightRadius.taa());
        listCerner.Add(BorderBottomRightRadius.alpp());
        listCerner.Add(BorderBottomLeftRadius.alpq());

        return listCerner;
    }
    #endregion

    #region override
    protected override CssPropertyBase<CssPropertyItemBase> CreateFactory()
    {
        return new BorderRadiusProperty();
    }
    #endregion
}
