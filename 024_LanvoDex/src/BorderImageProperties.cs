/*
 * Exposes the border-image longhands of a StyleContext as typed values. Each getter asks GetValue
 * for the declaration stored under its PropertyType, passing a newly built default declaration,
 * and returns that declaration's Header result.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageProperties : StyleBase
{
    internal BorderImageProperties(StyleContext styleDeclaration)
        : base(styleDeclaration)
    {
    }
    public BorderImageSliceValue BorderImageSlice
    {
        get
        {
            // A new default declaration is built on every read, even when a declaration for the
            // property already exists.
            return GetValue<ColorValue>(PropertyType.BorderImageSlice, ColorValue.CreateDefault()).Header();
        }
    }

    public BorderImageWidthValue BorderImageWidth
    {
        get
        {
            return GetValue<BorderImageWidthProperty>(PropertyType.BorderImageWidth, BorderImageWidthProperty.CreateDefault()).Header();
        }
    }

    public ListStyleImageValue BorderImageSource
    {
        get
        {
            return GetValue<BorderImageSourceProperty>(PropertyType.BorderImageSource, BorderImageSourceProperty.CreateDefault()).Header();
        }
    }

    public BorderImageRepeatValue BorderImageRepeat
    {
        get
        {
            // Unlike the other getters, the repeat default is built with Initial() and not
            // CreateDefault().
            return GetValue<BorderImageRepeatProperty>(PropertyType.BorderImageRepeat, BorderImageRepeatProperty.Initial()).Header();
        }
    }
    public BorderImageOutsetValue BorderImageOutset
    {
        get
        {
            return GetValue<BorderImageOutsetProperty>(PropertyType.BorderImageOutset, BorderImageOutsetProperty.CreateDefault()).Header();
        }
    }
}
