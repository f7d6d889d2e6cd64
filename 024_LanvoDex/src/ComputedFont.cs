/*
 * Exposes the font values of a cascade result as typed properties. Each getter asks the base
 * class's Get for one property type and supplies a default property instance. It then casts the
 * returned object and unwraps the part callers need, and a result of another type makes that cast
 * throw. Nothing is cached, so every read goes through Get again.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class ComputedFont : StyleBase
{
    internal ComputedFont(CascadeResult source)
        : base(source)
    { 
    }

    public IList<string> FontFamilies
    {
        get
        {
           // Only the list of family names is handed out, not the property itself.
           return ((FontFamilyProperty)Get<FontFamilyProperty>(PropertyType.FontFamily, FontFamilyProperty.Empty)).Value.FontNames;
        }
    }
    public FontSizeValue FontSize
    {
        get
        {
            return ((FontSizeProperty)Get<FontSizeProperty>(PropertyType.FontSize, FontSizeProperty.Default)).Value;
        }
    }
    public CssExpression FontSizeAdjust
    {
        get
        {
            // Callers get the expression inside the value rather than the font-size-adjust value
            // as a whole.
            return ((FontSizeAdjustProperty)Get<FontSizeAdjustProperty>(PropertyType.FontSizeAdjust, FontSizeAdjustProperty.None)).Value.Number;
        }
    }
    public FontStyle FontStyle
    {
        get
        {
            return ((FontStyleProperty)Get<FontStyleProperty>(PropertyType.FontStyle, FontStyleProperty.Default)).Value.Style;
        }
    }
    public FontShorthandValue Font
    {
        get
        {
            // Built anew on each read from the base class's Combines value, without going through
            // Get.
            return new FontShorthandValue(Combines);
        }
    }
    public FontWeightValue FontWeight
    {
        get
        {
            return ((FontWeightProperty)Get<FontWeightProperty>(PropertyType.FontWeight, FontWeightProperty.Default)).Value;
        }
    }

    public FontStretch FontStretch
    {
        get
        {
            return ((FontStretchProperty)Get<FontStretchProperty>(PropertyType.FontStretch, FontStretchProperty.Default)).Value.Stretch;
        }
    }

    public FontLanguageOverrideValue FontLanguageOverride
    {
        get
        {
            return ((FontLanguageOverrideProperty)Get<FontLanguageOverrideProperty>(PropertyType.FontLanguageOverride, FontLanguageOverrideProperty.Default)).Value;
        }
    }
}
