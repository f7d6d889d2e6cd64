internal partial class XmlParagraph : WelriTec.Fields.ParagraphBase, FieldSource, WelriTec.Interface.IDocumentObject
{
    /// <summary>
    /// The stream passed to the constructor. CloneImpl copies it through a MemoryStream cast.
    /// </summary>
    private System.IO.Stream m_content;
    private WelriTec.Formatting.CharacterFormat m_xmlCharFormat;
    /// <summary>
    /// Maps a key to a DictionaryEntry whose Value is a '/'-separated part path. CopyImageRelations
    /// rewrites these paths when relations move to another package.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> m_imageEntries;
    /// <summary>
    /// Images used by this paragraph. CloneRelationsTo re-registers them into the destination
    /// document.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, ImageEntry> m_entries;
    /// <summary>
    /// Either this or the frame being non-null makes CreateLayoutInfo hide the layout container.
    /// </summary>
    private WelriTec.Fields.DocPicture m_picture;
    /// <summary>
    /// The shape used for size, drawing and picture creation. Without it, those return empty or
    /// null.
    /// </summary>
    private ShapeObject2 m_frame;
    private bool m_isLocked;
    private ShapeTransform m_extent;
    private LineFormat m_spacing;

    internal WelriTec.Fields.DocPicture Picture()
    {
        return m_picture;
    }
    internal void SetPicture(WelriTec.Fields.DocPicture picture)
    {
        m_picture = picture;
    }

    internal ShapeObject2 Frame()
    {
        return m_frame;
    }
    internal void SetFrame(ShapeObject2 frame)
    {
        m_frame = frame;
    }

    internal bool IsLocked()
    {
        return m_isLocked;
    }
    internal void SetIsLocked(bool isLocked)
    {
        m_isLocked = isLocked;
    }

    internal ShapeTransform Extent()
    {
        return m_extent;
    }
    internal void SetExtent(ShapeTransform extent)
    {
        m_extent = extent;
    }

    internal LineFormat Spacing()
    {
        return m_spacing;
    }
    internal void SetSpacing(LineFormat spacing)
    {
        m_spacing = spacing;
    }

    /// <summary>
    /// Created on first access, so callers never get null and can add to it directly.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, ImageEntry> Entries()
    {
        if (m_entries == null)
        {
            m_entries = new System.Collections.Generic.Dictionary<string, ImageEntry>();
        }
        return m_entries;
    }
    /// <summary>
    /// Lazily created like Entries, so CopyImageRelations can read it even when nothing was ever
    /// stored.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry> ImageEntries()
    {
        if (m_imageEntries == null)
        {
            m_imageEntries = new System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>();
        }
        return m_imageEntries;
    }

    internal System.IO.Stream Content()
    {
        return m_content;
    }
    internal WelriTec.Formatting.CharacterFormat CharFormat()
    {
        return m_xmlCharFormat;
    }

    public override WelriTec.Documents.DocumentObjectType ObjectType()
    {
        return WelriTec.Documents.DocumentObjectType.XmlParaItem;
    }

    /// <summary>
    /// The base receives document cast with "as", so an IDocument that is not a WelriTec.Document
    /// reaches it as null. The character format is built from the original argument.
    /// </summary>
    public XmlParagraph(System.IO.Stream content, WelriTec.Interface.IDocument document) : base(document as WelriTec.Document)
    {
        m_content = content;
        m_xmlCharFormat = new WelriTec.Formatting.CharacterFormat(document);
    }
    internal void SetCharFormat(WelriTec.Formatting.CharacterFormat format)
    {
        // A null format is ignored and the current one is kept. Otherwise the result of
        // CloneFormat is stored, not the argument itself.
        if (format != null)
        {
            m_xmlCharFormat = format.CloneFormat() as WelriTec.Formatting.CharacterFormat;
        }
    }
}
