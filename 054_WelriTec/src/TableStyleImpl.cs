/*
 * A table style that owns four format objects for paragraph, character, border and shading
 * settings, each created against the owning document and passed this style through aou. Cloning
 * builds fresh instances of all four for the copy, imports this style's values into them and binds
 * them to the copy. Close releases them after the base style closes.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Fields;
using spr=WelriTec;

internal partial class TableStyleImpl:Style,IStyle
{
    internal override spr.Formatting.ParagraphFormat GetParagraphFormat()
    {
        return m_ParaPr;
    }
    internal spr.Formatting.ParagraphFormat ParagraphFormatAccessor
    {
        get
        {
            return m_ParaPr;
        }
    }
    internal CharacterFormat2 CharacterFormatAccessor
    {
        get
        {
            return characterFormat;
        }
    }
    internal BorderFormat BorderFormatAccessor
    {
        get
        {
            return borderFormat;
        }
    }
    internal BorderFormat3 ShadingFormatAccessor
    {
        get
        {
            return shadingFormat;
        }
    }
    internal BorderStyle3 StyleCollectionAccessor
    {
        get
        {
            return styleCollection;
        }
    }
    public override StyleType GetStyleType()
    {
        return StyleType.TableStyle;
    }
    /// <summary>
    /// The owner must be a spr.Document, because the base call casts it. The format objects are
    /// built after that call because they are created with Document.
    /// </summary>
    internal TableStyleImpl(BorderStyle3 ta, IDocument owner)
        : base((spr.Document)owner)
    {
        styleCollection = ta;
        m_ParaPr = new spr.Formatting.ParagraphFormat(Document);
        m_ParaPr.aou(this);
        characterFormat = new CharacterFormat2(Document);
        characterFormat.aou(this);
        borderFormat = new BorderFormat(Document);
        borderFormat.aou(this);
        shadingFormat = new BorderFormat3(Document);
        shadingFormat.aou(this);
    }
    public override IStyle Clone()
    {
        return (TableStyleImpl)CloneImpl();
    }
    protected override object CloneImpl()
    {
        // The four format fields are then replaced, so the copy gets its own objects, filled by
        // ImportContainer from this style and bound to the copy rather than this one.
        // styleCollection stays as base.CloneImpl left it.
        TableStyleImpl copy = (TableStyleImpl)base.CloneImpl();
        copy.m_ParaPr = new spr.Formatting.ParagraphFormat(Document);
        copy.m_ParaPr.ImportContainer(ParagraphFormatAccessor);
        copy.m_ParaPr.aou(copy);
        copy.characterFormat = new CharacterFormat2(Document);
        copy.characterFormat.ImportContainer(CharacterFormatAccessor);
        copy.characterFormat.aou(copy);
        copy.borderFormat = new BorderFormat(Document);
        copy.borderFormat.ImportContainer(BorderFormatAccessor);
        copy.borderFormat.aou(copy);
        copy.shadingFormat = new BorderFormat3(Document);
        copy.shadingFormat.ImportContainer(ShadingFormatAccessor);
        copy.shadingFormat.aou(copy);
        return copy;
    }
    internal override void Close()
    {
        base.Close();
        // Each format is closed and then nulled, so the null checks let a later Close skip formats
        // already released.
        if (m_ParaPr != null)
        {
            m_ParaPr.Close();
            m_ParaPr = null;
        }
        if (characterFormat != null)
        {
            characterFormat.Close();
            characterFormat = null;
        }
        if (borderFormat != null)
        {
            borderFormat.Close();
            borderFormat = null;
        }
        if (shadingFormat != null)
        {
            shadingFormat.Close();
            shadingFormat = null;
        }
    }
}
