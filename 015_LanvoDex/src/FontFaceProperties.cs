/*
 * Exposes the font-related values of a ComputedStyle as typed properties. Each getter hands
 * SetProperty a property type together with a freshly built default of the expected property
 * class, then unwraps the typed value from the result. FontFaceSource is the exception: it wraps
 * GetContext() in a new FontVariantFactory.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontFaceProperties : StyleNodeBase
{
    internal FontFaceProperties(ComputedStyle entity)
        : base(entity)
    {

    }

    public IList<string> FontFamilies
    {
        get
        {
            // Returns the Names collection of the family list value; no copy is made here.
            return this.SetProperty<FontFamilyListValue>(PropertyType.FontFamily, FontFamilyListValue.CreateStart()).TypedValue().Names;
        }
    }

    public LengthValue FontSize
    {
        get
        {
            return this.SetProperty<FontSizeProperty>(PropertyType.FontSize, FontSizeProperty.CreateMedium()).TypedValue();
        }
    }

    public FontSizeAdjustValue FontSizeAdjust
    {
        get
        {
            // Only the Ratio part of the typed value is returned, with CreateUnknow as the default
            // property.
            return this.SetProperty<FontSizeAdjustProperty>(PropertyType.FontSizeAdjust, FontSizeAdjustProperty.CreateUnknow()).TypedValue().Ratio;
        }
    }

    public FontStyle FontStyle
    {
        get
        {
            return this.SetProperty<FontStyleValue>(PropertyType.FontStyle, FontStyleValue.CreateNormal()).TypedValue().Style;
        }
    }

    public FontVariantFactory FontFaceSource
    {
        get
        {
            // Unlike the other getters, this skips SetProperty and creates a new
            // FontVariantFactory on every read.
            return new FontVariantFactory(GetContext());
        }
    }

    public FontWeightValue Weight
    {
        get
        {
            return this.SetProperty<FontWeightProperty>(PropertyType.FontWeight, FontWeightProperty.CreateNormal()).TypedValue();
        }
    }

    public FontStretch Stretch
    {
        get
        {
            // Like FontSizeAdjust, this returns one part of the typed value, its Stretch, rather
            // than the whole value.
            return this.SetProperty<FontStretchProperty>(PropertyType.FontStretch, FontStretchProperty.CreateNormal()).TypedValue().Stretch;
        }
    }

    public FontLanguageOverride LanguageOverride
    {
        get
        {
            return this.SetProperty<FontLanguageOverrideProperty>(PropertyType.FontLanguageOverride, FontLanguageOverrideProperty.CreateDefault()).TypedValue();
        }
    }
}
