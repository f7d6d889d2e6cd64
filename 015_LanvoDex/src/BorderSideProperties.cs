/*
 * Reads the computed border color, width and line style for one side of a box, with the side fixed
 * at construction. Each method switches on that side to pick the matching per-side property type
 * and passes it to ivd. Width calls LineStyle first to choose its default, so the style result
 * shapes the width result.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;

internal class BorderSideProperties : ComputedStyleAccessor
{
    /// <summary>
    /// Set once in the constructor and read by every method's switch. A value outside the four enum
    /// members falls through to each method's final return.
    /// </summary>
    private ElementType side;

    internal BorderSideProperties(StyleContext context, ElementType side) : base(context)
    {
        this.side = side;
    }

    /// <summary>
    /// If the side's color property is found, its ilo().iks() value is converted together with
    /// this.ivc() through ColorConverter3. If the lookup returns null, or the side matches no case,
    /// the break leads to the fallback, this.ivc().iqi().
    /// </summary>
    public Color Color()
    {
        switch (this.side)
        {
            case ElementType.Left:
            {
                BorderLeftColorProperty leftColor = base.ivd<BorderLeftColorProperty>(PropertyType.BorderLeftColor);
                if (leftColor != null)
                {
                    return new ColorConverter3(leftColor.ilo().iks(), this.ivc()).ksu();
                }
                break;
            }
            case ElementType.Top:
            {
                BorderTopColorProperty topColor = base.ivd<BorderTopColorProperty>(PropertyType.BorderTopColor);
                if (topColor != null)
                {
                    return new ColorConverter3(topColor.ilo().iks(), this.ivc()).ksu();
                }
                break;
            }
            case ElementType.Right:
            {
                BorderRightColorProperty rightColor = base.ivd<BorderRightColorProperty>(PropertyType.BorderRightColor);
                if (rightColor != null)
                {
                    return new ColorConverter3(rightColor.ilo().iks(), this.ivc()).ksu();
                }
                break;
            }
            case ElementType.Bottom:
            {
                BorderBottomColorProperty bottomColor = base.ivd<BorderBottomColorProperty>(PropertyType.BorderBottomColor);
                if (bottomColor != null)
                {
                    return new ColorConverter3(bottomColor.ilo().iks(), this.ivc()).ksu();
                }
                break;
            }
        }
        return this.ivc().iqi();
    }

    /// <summary>
    /// The default depends on the line style: None or Hidden picks nqg(), and any other style picks
    /// nqf(). That default is wrapped in the per-side declaration passed as ivd's second argument,
    /// and the result's ilo() is returned.
    /// </summary>
    public BorderWidthValue Width()
    {
        BorderWidthValue defaultWidth;
        // LineStyle can be evaluated twice here, once for each comparison, and each call repeats
        // the lookup.
        if ((this.LineStyle() == BorderStyle.None) || (this.LineStyle() == BorderStyle.Hidden))
        {
            defaultWidth = BorderWidthValue.nqg();
        }
        else
        {
            defaultWidth = BorderWidthValue.nqf();
        }
        switch (this.side)
        {
            case ElementType.Left:
                return base.ivd<BorderBottomWidth2>(PropertyType.BorderLeftWidth, new BorderBottomWidth2(defaultWidth)).ilo();

            case ElementType.Top:
                return base.ivd<BorderTopWidthProperty>(PropertyType.BorderTopWidth, new BorderTopWidthProperty(defaultWidth)).ilo();

            case ElementType.Right:
                return base.ivd<BorderLeftWidth2>(PropertyType.BorderRightWidth, new BorderLeftWidth2(defaultWidth)).ilo();

            case ElementType.Bottom:
                return base.ivd<BorderBottomWidthDeclaration>(PropertyType.BorderBottomWidth, new BorderBottomWidthDeclaration(defaultWidth)).ilo();
        }
        // Reached only when the side is none of the four enum members.
        return defaultWidth;
    }

    /// <summary>
    /// Each side passes its own declaration type's factory result as ivd's second argument, and the
    /// style is read through ilo().ils(). An unmatched side yields BorderStyle.None, which in turn
    /// makes Width choose nqg().
    /// </summary>
    public BorderStyle LineStyle()
    {
        switch (this.side)
        {
            case ElementType.Left:
                return base.ivd<BorderLeftStyleProperty>(PropertyType.BorderLeftStyle, BorderLeftStyleProperty.ahfk()).ilo().ils();

            case ElementType.Top:
                return base.ivd<BorderStyleDeclaration>(PropertyType.BorderTopStyle, BorderStyleDeclaration.npw()).ilo().ils();

            case ElementType.Right:
                return base.ivd<BorderRightStyleProperty>(PropertyType.BorderRightStyle, BorderRightStyleProperty.inv()).ilo().ils();

            case ElementType.Bottom:
                return base.ivd<BorderBottomStyleDeclaration>(PropertyType.BorderBottomStyle, BorderBottomStyleDeclaration.adve()).ilo().ils();
        }
        return BorderStyle.None;
    }

    /// <summary>
    /// Member order gives Left=0, Right=1, Top=2, Bottom=3. The switches above list their cases in
    /// a different order, which has no effect on matching.
    /// </summary>
    internal enum ElementType
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
