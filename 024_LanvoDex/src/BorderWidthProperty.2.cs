/*
 * Expands the 'border-width' shorthand into the four per-side width properties. ParseValue assigns
 * one to four tokens to the sides and appends top, bottom, left and right to parts in that fixed
 * order. Each per-side property is built from a single token and shares this shorthand's Current
 * token. DefaultValues supplies the four side defaults in the same order.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderWidthProperty : ShorthandProperty
{
    internal BorderWidthProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.BorderWidth, current, values)
    {
    }

    private BorderWidthProperty()
    {
    }

    protected override ValueList ParseValue(
      IList<CssToken> values,
      ValueList parts)
    {
        // Zero tokens or more than four cannot be spread over the sides, so both throw with the
        // shorthand's current token.
        switch (values.Count)
        {
            case 0:
                throw new CssParseException(this.Current);
            // One width applies to all four sides.
            case 1:
                parts.Add((ValueItem)new BorderTopWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                parts.Add((ValueItem)new BorderBottomWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                parts.Add((ValueItem)new BorderLeftWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                parts.Add((ValueItem)new BorderRightWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                break;
            // With "1px 2px", the first token sets top and bottom and the second sets left and
            // right.
            case 2:
                parts.Add((ValueItem)new BorderTopWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                parts.Add((ValueItem)new BorderBottomWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                parts.Add((ValueItem)new BorderLeftWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[1]
                }));
                parts.Add((ValueItem)new BorderRightWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[1]
                }));
                break;
            // With "1px 2px 3px", top is 1px, left and right share 2px, and bottom is 3px.
            case 3:
                parts.Add((ValueItem)new BorderTopWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                parts.Add((ValueItem)new BorderBottomWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[2]
                }));
                parts.Add((ValueItem)new BorderLeftWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[1]
                }));
                parts.Add((ValueItem)new BorderRightWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[1]
                }));
                break;
            // Tokens run clockwise from top: "1px 2px 3px 4px" gives top 1px, right 2px, bottom
            // 3px and left 4px, so bottom reads values[2] and left reads values[3].
            case 4:
                parts.Add((ValueItem)new BorderTopWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[0]
                }));
                parts.Add((ValueItem)new BorderBottomWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[2]
                }));
                parts.Add((ValueItem)new BorderLeftWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[3]
                }));
                parts.Add((ValueItem)new BorderRightWidthProperty(this.Current, (IList<CssToken>)new CssToken[1]
                {
        values[1]
                }));
                break;
            default:
                throw new CssParseException(this.Current);
        }
        return parts;
    }

    /// <summary>
    /// The order matches the one ParseValue produces, so parsed and default lists line up side by
    /// side.
    /// </summary>
    protected override ValueList DefaultValues()
    {
        return new ValueList()
        {
      (ValueItem) BorderTopWidthProperty.CreateDefault(),
      (ValueItem) BorderBottomWidthProperty.CreateDefault(),
      (ValueItem) BorderLeftWidthProperty.CreateDefault(),
      (ValueItem) BorderRightWidthProperty.CreateDefault()
        };
    }

    protected override PropertyBase2<BackgroundValue> CreateEmpty()
    {
        return (PropertyBase2<BackgroundValue>)new BorderWidthProperty();
    }
}
