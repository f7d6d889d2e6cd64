/*
 * Holds constraints that test layout items and boxes. PositionTypeFilter accepts an item when its
 * container's position type is in the list given at construction. WidthFilter passes when the left
 * rule's value is at least the box's bounds width. AspectRatioConstraint reads two numbers from an
 * aspect-ratio token and passes when their quotient equals the box's width divided by its height.
 */
using System;

using System.Collections.Generic;


using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Css.Parser;



class PositionTypeFilter : LayoutFilterBase, ILayoutFilter<LayoutItem>

{

    public PositionTypeFilter(params PositionType[] keyNames)

    {

        PositionsName = new List<PositionType>(keyNames);

    }



    public override bool IsPositionAllowed(LayoutItem item)

    {

        // The as-cast yields null when the container is not a PositionedBox.
        PositionedBox _container = (object)item.GetContainer() as PositionedBox;

        return PositionsName.Contains(_container.GetPosition());

    }

}



class WidthFilter : BinaryConstraint

{

    /// <summary>

    /// 初始化宽度约束

    /// </summary>

    /// <param name="leftPercent">左约束</param>

    /// <param name="rightPercent">右约束</param>

    public WidthFilter(RuleContext leftPercent, RuleContext rightPercent)

        : base(leftPercent, rightPercent)

    { }



    /// <summary>

    /// 检查约束

    /// </summary>

    /// <returns>是否遵循的约束</returns>

    public override bool FitsWidth(BoxMetrics box)

    {

        return GetLeft().GetValue() >= box.GetBounds().Width;

    }

}



/// <summary>

/// Ratio类约束(长宽比例)

/// </summary>



class AspectRatioConstraint : StyleRuleBase, IRatioConstraint

{

    /// <summary>

    /// 初始化矩形块的长宽比约束

    /// </summary>

    public AspectRatioConstraint(RuleContext w, RuleContext h)

        : base(w, h)

    {

        // Only an aspect-ratio token is accepted; any other token type makes the constructor throw
        // CssProtocolException.
        if (h.GetTokenType() == TokenType.AspectRatio)

        {

            using (TokenEnumerator _in = TokenSelector.Select(h.GetChildren(), TokenSelector.NumberType.Number))

            {

                // The first number child becomes the numerator and the second the denominator, so
                // 16 and 9 give the ratio 16/9.
                _in.MoveNext();

                Numerator = new CssConstraintFactory(true).Parse(_in.GetCurrent()).GetValue();

                _in.MoveNext();

                Denominator = new CssConstraintFactory(true).Parse(_in.GetCurrent()).GetValue();

            }

        }

        else

            throw new CssProtocolException(h);

    }



    /// <summary>

    ///  约束检查

    /// </summary>

    /// <returns>符合长宽比返回true</returns>

    public override bool FitsWidth(BoxMetrics box)

    {

        // The comparison is exact, so a 16:9 ratio matches a 160 by 90 box only when both
        // quotients come out identical.
        return Numerator / Denominator == (float)box.GetSize().Width / (float)box.GetSize().Height;

    }

   

}
