/*
 * Models an inline structure tag as a paragraph item that owns its tag data, tag options and
 * character format. It exposes them through public properties and through the IStructureTagHolder
 * methods. Its two helpers walk the items returned by TagData.ᜃ(): one pushes the owning
 * paragraph's style formatting onto them, and the other flattens nested inline tags into a flat
 * item list.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class InlineStructureTag : ParagraphBase, IStructureTagHolder
{
    private StructureTagData m_tagData;
    private StructureTagOptions m_tagOptions;

    public StructureTagData TagData
    {
        get
        {
            return m_tagData;
        }
        set
        {
            m_tagData = value;
        }
    }

    StructureTagData IStructureTagHolder.ᜀ()
    {
        return this.TagData;
    }

    public StructureTagOptions TagOptions
    {
        get
        {
            return m_tagOptions;
        }
        set
        {
            m_tagOptions = value;
        }
    }

    StructureTagOptions IStructureTagHolder.ᜁ()
    {
        return this.TagOptions;
    }

    public CharacterFormat ItemCharFormat
    {
        get
        {
            return ParaItemCharFormat;
        }
    }

    CharacterFormat IStructureTagHolder.ᜂ()
    {
        return this.ItemCharFormat;
    }

    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.StructureDocumentTagInline; }
    }

    /// <summary>
    /// Every new tag starts with empty options, tag data bound to this document and this tag, and
    /// its own character format.
    /// </summary>
    internal InlineStructureTag(Document document) : base(document)
    {
        m_tagOptions = new StructureTagOptions();
        m_tagData = new StructureTagData(document, this);
        m_tagData.ᜀ(this);
        m_charFormat = new CharacterFormat((IDocument)document);
    }

    /// <summary>
    /// Left empty, so this item builds no layout info of its own.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
    }

    internal InlineStructureTag Clone()
    {
        return (InlineStructureTag)CloneImpl();
    }

    protected override object CloneImpl()
    {
        InlineStructureTag clone = (InlineStructureTag)base.CloneImpl();
        return clone;
    }

    internal void ApplyStyle()
    {
        IParagraphStyle style = OwnerParagraph.GetStyle();
        // With no paragraph style there is nothing to inherit, so no format is touched.
        if (style == null)
        {
            return;
        }
        // The style's character format becomes the base both of this tag's format and of each
        // contained item's format.
        ParaItemCharFormat.ApplyBase(style.CharacterFormat);
        for (int i = 0; i < TagData.ᜃ().Count; i++)
        {
            TagData.ᜃ()[i].ParaItemCharFormat.ApplyBase(style.CharacterFormat);
        }
    }

    /// <summary>
    /// Depth-first flattening: a nested inline tag is replaced by its own contents and never added
    /// itself. For example, a tag holding [text, tag[a, b]] appends text, a, b in that order.
    /// </summary>
    internal void CollectInlineTags(ParagraphItemCollection items)
    {
        for (int i = 0; i < TagData.ᜃ().Count; i++)
        {
            InlineStructureTag nestedTag = TagData.ᜃ()[i] as InlineStructureTag;
            if (nestedTag != null)
            {
                nestedTag.CollectInlineTags(items);
            }
            else
            {
                items.InnerList.Add(TagData.ᜃ()[i]);
            }
        }
    }
}
