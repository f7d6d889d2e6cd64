/*
 * Exposes a font descriptor whose family, PostScript and full names come from the FontData that
 * the inherited FontSource() returns, and whose style is worked out from that full name and the
 * italic angle. The constructor creates a StyleHandler bound to this instance, and DataSource
 * returns it. Resource, both GetModel overloads and Children always throw FontException, and
 * SetResource ignores its argument.
 */
using System;

internal class FontDescriptor4 : DataProvider, FontProgram3
{
    /// <summary>
    /// Created once in the constructor and returned unchanged by every DataSource call.
    /// </summary>
    private StyleHandler dataSource;

    internal FontDescriptor4(FieldDescriptor descriptor) : base(descriptor)
    {
        dataSource = new StyleHandler(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override FontResource Resource()
    {
        int key = 19;
        // Every call throws, with a message built from key 19.
        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetResource(FontResource resource)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ICharGlyphMap Owner()
    {
        // Ownership is taken from the base Parent() rather than stored here.
        return base.Parent();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string FamilyName()
    {
        // FontSource() is cast to FontData; any other source type raises InvalidCastException here
        // and in the two name getters below.
        return ((FontData)FontSource()).FamilyName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string PostScriptName()
    {
        return ((FontData)FontSource()).PostScriptName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string FullName()
    {
        return ((FontData)FontSource()).FullName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
    {
        // The style is recomputed on each call, not cached.
        return DetectStyle();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DataSourceBase DataSource()
    {
        return dataSource;
    }

    public override DocumentModel GetModel(string name)
    {
        int key = 15;
        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override DocumentModel GetModel(ComparableElement element)
    {
        int key = 5;
        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    public override ComparableElement[] Children()
    {
        int key = 6;
        throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    private LanvoDex.General.Paper.Font.Common.FontStyle DetectStyle()
    {
        int key = 12;
        LanvoDex.General.Paper.Font.Common.FontStyle style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
        string fullName = ((FontData)FontSource()).FullName();
        double italicAngle = ((FontData)FontSource()).ItalicAngle();

        // With a null full name the italic angle is never checked, so the result is Regular even
        // for a slanted font.
        if (fullName != null)
        {
            string lowerName = fullName.ToLower();

            // Lowercasing the name first means the substring test does not depend on the letter
            // case of the font name.
            if (lowerName.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", key)) != -1)
            {
                style |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
            }

            // Italic is set by any nonzero angle (for example -12.0) or by either name match, and
            // it can be combined with Bold.
            if (italicAngle != 0
                || lowerName.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", key)) != -1
                || lowerName.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", key)) != -1)
            {
                style |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
            }
        }

        // If no flag was set, as with a non-matching name and angle 0, Regular is returned instead
        // of the empty value.
        if (style == default(LanvoDex.General.Paper.Font.Common.FontStyle))
        {
            style = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
        }

        return style;
    }
}
