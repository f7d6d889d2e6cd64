internal partial class XmlParagraph : WelriTec.Fields.ParagraphBase, FieldSource, WelriTec.Interface.IDocumentObject
{
    protected override object CloneImpl()
    {
        // The base clone is completed with its own copy of the content stream and of the
        // image-path entries.
        XmlParagraph clone = base.CloneImpl() as XmlParagraph;
        if (m_content != null)
        {
            clone.m_content = DocumentConversionHelpers.CloneStream(m_content as System.IO.MemoryStream);
        }
        // A new dictionary is always created, so the clone never shares the original's entries.
        // Each pair is rebuilt with its Key and Value cast to string, and any value that is not a
        // string becomes null.
        clone.m_imageEntries = new System.Collections.Generic.Dictionary<string, System.Collections.DictionaryEntry>();
        if (m_imageEntries != null)
        {
            foreach (string key in m_imageEntries.Keys)
            {
                System.Collections.DictionaryEntry entry = m_imageEntries[key];
                System.Collections.DictionaryEntry copy = new System.Collections.DictionaryEntry(entry.Key as string, entry.Value as string);
                clone.ImageEntries().Add(key, copy);
            }
        }
        // The base character format is imported into the clone's own CharFormat container.
        if (m_charFormat != null)
        {
            clone.CharFormat().ImportContainer(m_charFormat);
        }
        return clone;
    }
}
