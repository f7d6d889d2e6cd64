/*
 * Expands the border-radius shorthand into four corner properties. Tokens are split at a single
 * slash into horizontal and vertical radius lists. Each list is padded to four entries in
 * top-left, top-right, bottom-right, bottom-left order. The corner at index i then receives the
 * pair taken from position i of both lists.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class BorderRadiusProperty : MultiValueCssProperty
{
    #region Constructors

    internal BorderRadiusProperty(CssValue2 token, IList<CssValue2> tokens)
        : base(PropertyType.BorderRadius, token, tokens)
    {
    }

    private BorderRadiusProperty()
    {
    }

    #endregion

    #region Override methods

    protected override CssPropertyList ExpandShorthand(IList<CssValue2> tokens, CssPropertyList properties)
    {
        // An empty value has nothing to expand, so the error is reported against the declaration's
        // parent token.
        if (tokens.Count == 0)
        {
            throw new CssParseException(base.ParentToken);
        }

        IList<CssValue2> nums = new List<CssValue2>();
        IList<CssValue2> softNums = new List<CssValue2>();

        bool existenceSolidus = false;
        foreach (var item in tokens)
        {
            // Tokens before the slash are horizontal radii and tokens after it are vertical radii.
            // A second slash throws at that token.
            if (item.Type == TokenType.OperatorDevide)
            {
                if (existenceSolidus)
                {
                    throw new CssParseException(item);
                }
                existenceSolidus = true;
            }
            else if (existenceSolidus)
            {
                softNums.Add(item);
            }
            else
            {
                nums.Add(item);
            }
        }

        #region Nums

        // A list holding a fifth token is rejected at that token, since UniformList copies into a
        // four-slot array.
        if (nums.Count <= 4)
        {
            if (softNums.Count > 4)
            {
                throw new CssParseException(softNums[4]);
            }
            //http://www.w3.org/TR/css3-background/#the-border-radius
            nums = UniformList(nums);
            #region Softs

            if (softNums.Count > 0)
            {
                softNums = UniformList(softNums);
            }
            else
            {
                // Without a slash, the vertical radii equal the horizontal ones, so both variables
                // refer to the same padded array.
                softNums = nums;
            }

            #endregion
        }
        else
        {
            throw new CssParseException(nums[4]);
        }

        #endregion

        // Each corner takes one horizontal and one vertical token. For example, 5px 10px / 2px
        // gives top-left 5px 2px and top-right 10px 2px.
        properties.Add(new TopLeftCorner(base.ParentToken, new CssValue2[] { nums[0], softNums[0] }));
        properties.Add(new TopRightCorner(base.ParentToken, new CssValue2[] { nums[1], softNums[1] }));
        properties.Add(new BottomRightCorner(base.ParentToken, new CssValue2[] { nums[2], softNums[2] }));
        properties.Add(new BottomLeftCorner(base.ParentToken, new CssValue2[] { nums[3], softNums[3] }));
        return properties;
    }

    /// <summary>
    /// Builds the four corners from their CreateDefault factories, in the same order that
    /// ExpandShorthand uses.
    /// </summary>
    protected override CssPropertyList CreateDefaultProperties()
    {
        var properties = new CssPropertyList();
        properties.Add(TopLeftCorner.CreateDefault());
        properties.Add(TopRightCorner.CreateDefault());
        properties.Add(BottomRightCorner.CreateDefault());
        properties.Add(BottomLeftCorner.CreateDefault());
        return properties;
    }

    protected override CssProperty<CssProperty2> CreateBorderRadiusParser()
    {
        return new BorderRadiusProperty();
    }

    #endregion

    #region Private static methods

    /// <summary>
    /// Pads one to three entries to four, copying a missing value from its opposite. One value
    /// fills all four, two give a b a b, and three give a b c b. Four entries pass through
    /// unchanged.
    /// </summary>
    private static IList<CssValue2> UniformList(IList<CssValue2> list)
    {
        var newList = new CssValue2[4];
        list.CopyTo(newList, 0);
        var count = list.Count;
        switch (count)
        {
            case 1:
                newList[3] = newList[2] = newList[1] = list[0];
                break;
            case 2:
                newList[2] = list[0];
                newList[3] = list[1];
                break;
            case 3:
                newList[3] = list[1];
                break;
        }

        return newList;
    }

    #endregion
}
