/*
 * Reads the color, width and style of one border side from an ElementStyle; the side is chosen
 * once by the ElementType passed to the constructor. Every getter switches on that side to pick
 * which side-specific property type to resolve through the PropertyResolverBase helpers.
 * BorderWidth calls BorderStyle first, because the width used when none is set depends on the
 * side's style.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591

internal class BorderResolver : PropertyResolverBase
{
    internal enum ElementType
    {
        Left,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// Fixed at construction; it decides which of the four side-specific property types every
    /// getter reads.
    /// </summary>
    private ElementType elementType;

    internal BorderResolver(ElementStyle style, ElementType elementType) : base(style) { this.elementType = elementType; }

    [SpecialName()]
    public System.Drawing.Color BorderColor()
    {
        // Uses the one-argument Resolve, which takes no default, so a null result means the side's
        // color was not found and the switch falls through to the style-wide color below.
        switch (this.elementType)
        {
            case ElementType.Left:
                {
                    BorderLeftColorValue left = this.Resolve<BorderLeftColorValue>(PropertyType.BorderLeftColor);
                    if (left != null)
                    {
                        // The found value's color is turned into a Color through a ColorSource
                        // built with the same ElementStyle.
                        return new ColorSource(left.Value().ColorValue(), this.Provider()).Color();
                    }
                    break;
                }

            case ElementType.Right:
                {
                    BorderRightColorProperty right = this.Resolve<BorderRightColorProperty>(PropertyType.BorderRightColor);
                    if (right != null)
                    {
                        return new ColorSource(right.Value().ColorValue(), this.Provider()).Color();
                    }
                    break;
                }

            case ElementType.Top:
                {
                    BorderTopColorProperty top = this.Resolve<BorderTopColorProperty>(PropertyType.BorderTopColor);
                    if (top != null)
                    {
                        return new ColorSource(top.Value().ColorValue(), this.Provider()).Color();
                    }
                    break;
                }

            case ElementType.Bottom:
                {
                    BorderBottomColorProperty bottom = this.Resolve<BorderBottomColorProperty>(PropertyType.BorderBottomColor);
                    if (bottom != null)
                    {
                        return new ColorSource(bottom.Value().ColorValue(), this.Provider()).Color();
                    }
                    break;
                }
        }
        // Reached when the side has no color property, or when elementType holds a value outside
        // the four sides; the style's own Color is returned then.
        return this.Provider().Color;
    }

    [SpecialName()]
    public BorderWidthProperty BorderWidth()
    {
        BorderWidthProperty width;
        // The fallback width comes from the side's style: Hidden or None give a zero width, and
        // every other style gives medium. For example, a top side with style hidden and no width
        // of its own is handed a zero default.
        switch (this.BorderStyle())
        {
            case LanvoDex.General.Paper.Css.Model.BorderStyle.Hidden:
            case LanvoDex.General.Paper.Css.Model.BorderStyle.None:
                {
                    width = BorderWidthProperty.CreateZero();
                    break;
                }

            default:
                {
                    width = BorderWidthProperty.CreateMedium();
                    break;
                }
        }
        switch (this.elementType)
        {
            case ElementType.Left:
                {
                    // The computed width is wrapped in the side's own width property type and
                    // passed to Resolve as the default for this lookup.
                    return this.Resolve<BorderLeftWidthProperty>(PropertyType.BorderLeftWidth, new BorderLeftWidthProperty(width)).Value();
                }
            case ElementType.Right:
                {
                    return this.Resolve<BorderRightWidthProperty>(PropertyType.BorderRightWidth, new BorderRightWidthProperty(width)).Value();
                }
            case ElementType.Top:
                {
                    return this.Resolve<BorderTopWidthProperty>(PropertyType.BorderTopWidth, new BorderTopWidthProperty(width)).Value();
                }
            case ElementType.Bottom:
                {
                    return this.Resolve<BorderBottomWidthProperty>(PropertyType.BorderBottomWidth, new BorderBottomWidthProperty(width)).Value();
                }
        }
        // Reached only for an elementType outside the four sides, returning the style-derived
        // width unwrapped.
        return width;
    }

    [SpecialName()]
    public LanvoDex.General.Paper.Css.Model.BorderStyle BorderStyle()
    {
        // Each side supplies its own initial-style value as the default, and EnumValue turns the
        // resolved value into a BorderStyle.
        switch (this.elementType)
        {
            case ElementType.Left:
                {
                    return this.Resolve<BorderLeftStyleProperty>(PropertyType.BorderLeftStyle, BorderLeftStyleProperty.InitialBorderLeftStyle()).Value().EnumValue();
                }
            case ElementType.Right:
                {
                    return this.Resolve<BorderRightStyleProperty>(PropertyType.BorderRightStyle, BorderRightStyleProperty.CreateInitial()).Value().EnumValue();
                }
            case ElementType.Top:
                {
                    return this.Resolve<BorderTopStyleProperty>(PropertyType.BorderTopStyle, BorderTopStyleProperty.GetInitial()).Value().EnumValue();
                }
            case ElementType.Bottom:
                {
                    return this.Resolve<BorderBottomStyleValue>(PropertyType.BorderBottomStyle, BorderBottomStyleValue.CreateNone()).Value().EnumValue();
                }
        }
        // Reached only when elementType is not one of the four defined sides.
        return LanvoDex.General.Paper.Css.Model.BorderStyle.None;
    }
}
