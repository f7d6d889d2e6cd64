/*
 * Expands a font shorthand into separate font declarations. If the first token names a system
 * font, the matching System.Drawing.SystemFonts font supplies the family, size, italic style and
 * bold weight. Any other value is handed to FontValueParser. CreateDefaultValues lists defaults
 * for family, size, style and weight.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal partial class FontProperty : CssMultiPartProperty
{
    internal FontProperty(CssTerm directToken, IList<CssTerm> childTokens)
        : base(PropertyType.Font, directToken, childTokens)
    {

    }

    private FontProperty()
    {

    }

    protected override DeclarationList ExpandFontValues(IList<CssTerm> tokens, DeclarationList terms)
    {
        CssTerm systemFontToken;
        ReferToSystemFont referToSystemFont;
        System.Drawing.Font systemFont;

        if (tokens.Count == 0)
            throw new CssParseException(GetDirectToken());

        // Only the first token is checked for a system-font keyword; when it matches, the tokens
        // after it are not read.
        systemFontToken = tokens[0];

        if (!new CssEnumReader<ReferToSystemFont>().TryRead(systemFontToken, out referToSystemFont))
        {
            foreach (Declaration2 declaration in new FontValueParser(GetDirectToken(), tokens).BuildFontDeclarations())
                terms.Add(declaration);

            return terms;
        }

        switch (referToSystemFont)
        {
            case ReferToSystemFont.Caption:
                systemFont = System.Drawing.SystemFonts.CaptionFont;
                break;
            case ReferToSystemFont.Icon:
                systemFont = System.Drawing.SystemFonts.IconTitleFont;
                break;
            case ReferToSystemFont.Menu:
                systemFont = System.Drawing.SystemFonts.MenuFont;
                break;
            case ReferToSystemFont.MessageBox:
                systemFont = System.Drawing.SystemFonts.MessageBoxFont;
                break;
            case ReferToSystemFont.SmallCaption:
                systemFont = System.Drawing.SystemFonts.SmallCaptionFont;
                break;
            case ReferToSystemFont.StatusBar:
                systemFont = System.Drawing.SystemFonts.StatusFont;
                break;
            default:
                systemFont = null;
                break;
        }

        terms.Add(new FontFamilyDeclaration(new FontFamilyNames(new string[] { systemFont.FontFamily.Name })));
        // The system font's Size is recorded as a length in points, tied to the keyword token.
        terms.Add(new FontSizeDeclaration(new LengthDeclaration(systemFontToken, new CssLength(systemFont.Size, CssUnitType.Pt))));

        // Style and weight declarations are added only when the system font has those flags, so a
        // regular font yields just family and size.
        if ((systemFont.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            terms.Add(new FontStyleDeclaration(FontStyle.Italic));

        if ((systemFont.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            terms.Add(new FontWeightDeclaration(new FontWeightValue(systemFontToken, FontWeight.Bold)));

        // The font object is disposed once its family, size and style have been copied into
        // declarations.
        systemFont.Dispose();
        return terms;
    }

    protected override DeclarationList CreateDefaultValues()
    {
        DeclarationList defaults = new DeclarationList();

        defaults.Add(FontFamilyDeclaration.CreateDefault());
        defaults.Add(FontSizeDeclaration.CreateDefault());
        defaults.Add(FontStyleDeclaration.CreateDefault());
        defaults.Add(FontWeightDeclaration.CreateDefault());

        return defaults;
    }

    protected override CssPropertyBase<AnimationValue> CreateInstance()
    {
        return new FontProperty();
    }
}
