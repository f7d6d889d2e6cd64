/*
 * Holds four length values plus a fill flag, either parsed from tokens or defaulted to 100 percent
 * on every side, and writes them back as a rect(...) string. The constructor separates the fill
 * keyword from the lengths, pads the lengths to four, and converts each one through
 * LengthValueParser.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusValues : CssBoxPositionBase
{
    /// <summary>
    /// Side lengths in top, right, bottom, left order, matching the positions of the padded token
    /// list.
    /// </summary>
    private CssLength topValue;
    private CssLength rightValue;
    private CssLength bottomValue;
    private CssLength leftValue;
    private bool filled;

    #region Constructors

    /// <summary>
    /// The first token becomes the base token, so the list must not be empty.
    /// </summary>
    internal BorderRadiusValues(IList<CssValue2> tokens)
        : base(tokens[0])
    {
        IList<CssValue2> nums = new List<CssValue2>();

        foreach (var item in tokens)
        {
            // The fill keyword may appear in any position but only once; a repeat throws at that
            // token.
            if (item.Type == TokenType.KeywordFill)
            {
                if (this.filled)
                {
                    throw new CssParseException(item);
                }
                this.filled = true;
                continue;
            }
            nums.Add(item);
        }


        // One to three lengths are padded as in CSS box shorthands, so 10% 20% becomes 10% 20% 10%
        // 20%. A fifth length throws at that token.
        if (nums.Count <= 4)
        {
            nums = UniformList(nums);
            var valueTranslator = new LengthValueParser();
            this.topValue = valueTranslator.ParseValue(nums[0]);
            this.rightValue = valueTranslator.ParseValue(nums[1]);
            this.bottomValue = valueTranslator.ParseValue(nums[2]);
            this.leftValue = valueTranslator.ParseValue(nums[3]);
        }
        else
        {
            throw new CssParseException(nums[4]);
        }
    }

    /// <summary>
    /// The default uses a synthetic token and shares one 100% length object across all four sides,
    /// with the fill flag left false.
    /// </summary>
    internal BorderRadiusValues()
        : base(CssValue2.CreateSyntaxToken())
    {
        var percent = new CssLength(100f, CssUnitType.Percent);
        this.topValue = this.rightValue = this.bottomValue = this.leftValue = percent;
    }

    #endregion

    #region Private static methods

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

    #region Override methods

    /// <summary>
    /// Emits rect(top right bottom left) from the accessors. When the fill flag is set, it appends
    /// none directly after the closing parenthesis.
    /// </summary>
    protected override string ToCssString()
    {
        var sb = new StringBuilder();
        sb.AppendFormat("rect({0} {1} {2} {3})", this.Top(), this.Right(), this.Bottom(), this.Left());
        if (this.IsFilled())
        {
            sb.Append("none");
        }
        return sb.ToString();
    }

    #endregion

    #region Methods

    public static BorderRadiusValues CreateDefaultValue()
    {
        return new BorderRadiusValues();
    }

    public CssLength Top()
    {
        return this.topValue;
    }

    public CssLength Right()
    {
        return this.rightValue;
    }

    public CssLength Bottom()
    {
        return this.bottomValue;
    }

    public CssLength Left()
    {
        return this.leftValue;
    }

    public bool IsFilled()
    {
        return this.filled;
    }

    public void SetFilled(bool value)
    {
        this.filled = value;
    }

    #endregion
}
