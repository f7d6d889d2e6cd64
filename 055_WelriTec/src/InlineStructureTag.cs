/*
 * Ties a paragraph-level tag to its properties, which hold the contained paragraph items and point
 * back to the tag, and to its content settings and character format. ApplyStyleToRanges takes the
 * owner paragraph's style character format and sets it as the base format of the tag and of each
 * contained item. CloneList hands those same items to another collection. The explicit interface
 * members only forward to the public properties.
 */
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec;

/// <summary>
/// Represent the StructureDocumentTag that appeared in paragraph.
/// </summary>
internal partial class InlineStructureTag : ParagraphBase, IInlineStructureTag
{
    /// <summary>
    /// Gets or sets the SdtProperties.
    /// </summary>
    public SdtProperties SDTProperties
    {
        get
        {
            return this.sdtProperties;
        }
        set
        {
            this.sdtProperties = value;
        }
    }

    /// <summary>
    /// Gets or sets the content settings.
    /// </summary>
    public SdtContentSettings ContentSettings
    {
        get
        {
            return this.contentSettings;
        }
        set
        {
            this.contentSettings = value;
        }
    }

    /// <summary>
    /// Gets the character format of this StructureDocumentTag.
    /// </summary>
    public CharacterFormat CharacterFormat
    {
        get
        {
            return this.ParaItemCharFormat;
        }
    }

    SdtProperties IInlineStructureTag.StructureDocumentTagProperties
    {
        get
        {
            return this.SDTProperties;
        }
    }

    SdtContentSettings IInlineStructureTag.ContentSettings
    {
        get
        {
            return this.ContentSettings;
        }
    }

    CharacterFormat IInlineStructureTag.ParaItemCharFormat
    {
        get
        {
            return this.CharacterFormat;
        }
    }

    /// <summary>
    /// Gets the type of the document object.
    /// </summary>
    /// <returns>DocumentObjectType.</returns>
    public override DocumentObjectType DocumentObjectType
    {
        get
        {
            return DocumentObjectType.StructureDocumentTagInline;
        }
    }

    #region Constructors
    internal InlineStructureTag(Document doc)
        : base(doc)
    {
        this.contentSettings = new SdtContentSettings();
        // The properties object is given this tag at construction and again through SDTControl, so
        // it can reach the control that owns it.
        this.sdtProperties = new SdtProperties(doc, this);
        this.sdtProperties.SDTControl = this;
        this.m_charFormat = new CharacterFormat(doc);
    }
    #endregion
    protected override void CreateLayoutInfo()
    {
    }
    #region Cloning
    /// <summary>
    /// Creates a clone of this instance.
    /// </summary>
    /// <returns>A clone of this instance.</returns>
    internal InlineStructureTag Clone()
    {
        return (InlineStructureTag)CloneImpl();
    }

    protected override object CloneImpl()
    {
        InlineStructureTag newObj = (InlineStructureTag)base.CloneImpl();
        return newObj;
    }
    #endregion
    internal void ApplyStyleToRanges()
    {
        IParagraphStyle style = this.OwnerParagraph.GetStyle() as IParagraphStyle;
        // GetStyle results that are not an IParagraphStyle become null through the as cast, and
        // then no format is changed.
        if (style != null)
        {
            this.ParaItemCharFormat.ApplyBase(style.CharacterFormat);
            // Each contained item gets the same style base as the tag, so runs inside the tag
            // inherit from the paragraph style as the tag does.
            for (int i = 0; i < this.SDTProperties.ParagraphItems.Count; i++)
            {
                this.SDTProperties.ParagraphItems[i].ParaItemCharFormat.ApplyBase(style.CharacterFormat);
            }
        }

    }

    internal void CloneList(ParagraphItemCollection listItem)
    {
        for (int i = 0; i < this.SDTProperties.ParagraphItems.Count; i++)
        {
            // Adds the same item references, not copies, and keeps what the target already holds,
            // so two calls list every item twice.
            listItem.InnerList.Add(this.SDTProperties.ParagraphItems[i]);
        }
    }
}
