/*
 * Defines a table style for one conditional formatting code, holding its own paragraph, character,
 * shading and border formats, each of which is given an owner when created. Cloning builds fresh
 * format objects and imports the source's values into them, so a clone does not share format
 * instances with its source. Close releases each format and clears its field before handing over
 * to the base style.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;

internal class TableStyleDefinition : Style, IStyle
{
    #region Fields
    ParagraphFormat       m_paragraphFormat;
    CharacterFormat2      m_characterFormat;
    ShadingFormat         m_shadingFormat;
    BorderFormat          m_borderFormat;
    ConditionalFormattingCode m_type;
    #endregion;
    #region Construction
    /// <summary>
    /// The conditional formatting code is stored here and read back through ConditionalFormatting.
    /// </summary>
    internal TableStyleDefinition(ConditionalFormattingCode type, IDocument doc)
        :
        base((Document)doc)
    {
        m_type = type;
        // Each format is created against the style's document and then given this style as owner.
        this.m_paragraphFormat = new ParagraphFormat(Document);
        ((OwnerHolder)this.m_paragraphFormat).SetOwner(this);
        this.m_characterFormat = new CharacterFormat2(Document);
        ((OwnerHolder)this.m_characterFormat).SetOwner(this);
        this.m_shadingFormat = new ShadingFormat(Document);
        ((OwnerHolder)this.m_shadingFormat).SetOwner(this);
        this.m_borderFormat = new BorderFormat(Document);
        ((OwnerHolder)this.m_borderFormat).SetOwner(this);
    }
    /// <summary>
    /// Deep clone of the style
    /// </summary>
    public override IStyle Clone()
    {
        // Delegates to CloneImpl, where the format copies are made, and narrows the result to this
        // type.
        return (TableStyleDefinition)CloneImpl();
    }

    IStyle IStyle.Clone()
    {
        // The explicit interface member forwards to the public Clone, so both entry points return
        // the same kind of copy.
        return Clone();
    }

    protected override object CloneImpl()
    {
        // Starts from the base clone, then replaces each format field with a new object that
        // imports values from the matching property of this style, so edits to the clone's formats
        // leave this style's formats untouched.
        TableStyleDefinition style = (TableStyleDefinition)base.CloneImpl();

        style.m_paragraphFormat = new ParagraphFormat(Document);
        style.m_paragraphFormat.ImportContainer(this.ParagraphFormatting);
        ((OwnerHolder)style.m_paragraphFormat).SetOwner(style);

        style.m_characterFormat = new CharacterFormat2(Document);
        style.m_characterFormat.ImportContainer(this.CharacterFormatting);
        ((OwnerHolder)style.m_characterFormat).SetOwner(this);

        style.m_shadingFormat = new ShadingFormat(Document);
        style.m_shadingFormat.ImportContainer(this.TableFormatting);
        ((OwnerHolder)style.m_shadingFormat).SetOwner(this);

        style.m_borderFormat = new BorderFormat(Document);
        style.m_borderFormat.ImportContainer(this.ShadingFormatting);
        ((OwnerHolder)style.m_borderFormat).SetOwner(this);
        return style;
    }
    #endregion
    #region Properties
    internal ParagraphFormat ParagraphFormatting
    {
        get
        {
            return this.m_paragraphFormat;
        }
    }
    internal CharacterFormat2 CharacterFormatting
    {
        get
        {
            return this.m_characterFormat;
        }
    }
    internal ShadingFormat TableFormatting
    {
        get
        {
            return this.m_shadingFormat;
        }
    }
    internal BorderFormat ShadingFormatting
    {
        get
        {
            return this.m_borderFormat;
        }
    }
    internal ConditionalFormattingCode ConditionalFormatting
    {
        get { return this.m_type; }
    }

    /// <summary>
    /// Type of style
    /// </summary>
    public override StyleType StyleKind
    {
        get
        {
            // Reports TableStyle whatever the conditional formatting code is.
            return StyleType.TableStyle;
        }
    }
    #endregion

    internal override void Close()
    {
        // Each format is closed and its field set to null; the null checks skip any format already
        // released before base.Close runs.
        if (m_paragraphFormat != null)
        {
            m_paragraphFormat.Close();
            m_paragraphFormat = null;
        }
        if (m_characterFormat != null)
        {
            m_characterFormat.Close();
            m_characterFormat = null;
        }
        if (m_shadingFormat != null)
        {
            m_shadingFormat.Close();
            m_shadingFormat = null;
        }
        if (m_borderFormat != null)
        {
            m_borderFormat.Close();
            m_borderFormat = null;
        }
        base.Close();
    }
}
