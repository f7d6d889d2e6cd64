/*
 * Wraps a raw OpenXML item so it can sit in a paragraph, holding its source stream, a character
 * format, a lazily created attribute map and an image cache, plus an optional shape or picture.
 * When the item is cloned into another document, CloneRelationsTo registers each cached image with
 * the target document. If both documents have a package, UpdateRelationIDs then sends every
 * attribute path through GetNewKey. GetNewKey copies missing folders and parts into the target
 * package, GetMinKey renames parts whose names are taken, and UpdateMoveItemsRef copies the
 * matching relation part. Measuring and drawing are handed to Shape when one is set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields.Shape;

/// <summary>
/// The paragraph item represents a Word OpenXML element.
/// </summary>
internal class XmlParagraph : ParagraphBase, IMeasurable, IDocumentObject
{
    private DocPicture m_picture = null;
    internal ShapeBase shape = null;

    internal DocPicture Picture
    {
        get { return m_picture; }
        set
        {
            m_picture = value;
        }
    }

    internal ShapeBase Shape
    {
        get { return shape; }
        set
        {
            shape = value;
        }
    }

    private bool m_isFloating = false;

    internal bool IsFloating
    {
        get { return m_isFloating; }
        set
        {
            m_isFloating = value;
        }
    }

    private BorderInfo m_border = null;

    internal BorderInfo Border
    {
        get { return m_border; }
        set
        {
            m_border = value;
        }
    }

    private FillInfo m_fill = null;

    internal FillInfo Fill
    {
        get { return m_fill; }
        set
        {
            m_fill = value;
        }
    }

    private string m_title = null;

    internal string Title
    {
        get { return m_title; }
        set
        {
            m_title = value;
        }
    }

    private string m_description = null;

    internal string Description
    {
        get { return m_description; }
        set
        {
            m_description = value;
        }
    }

    private bool m_isHidden = false;

    internal bool IsHidden
    {
        get { return m_isHidden; }
        set
        {
            m_isHidden = value;
        }
    }

    /// <summary>
    /// Created on first use by Attributes. Each entry's Value is a slash-separated path whose last
    /// segment names a package part, and UpdateRelationIDs rewrites that segment.
    /// </summary>
    Dictionary<string, DictionaryEntry> m_attributes;

    /// <summary>
    /// Set only by the constructor and exposed read-only through Source. CloneImpl gives the copy
    /// its own stream built from this one.
    /// </summary>
    private Stream m_source;
    private Stream m_buffer;
    /// <summary>
    /// Starts as a new CharacterFormat for the owning document and is replaced only through
    /// ImportFormat.
    /// </summary>
    private CharacterFormat m_textFormat;

    /// <summary>
    /// Item type
    /// </summary>
    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.XmlParaItem; }
    }

    /// <summary>
    /// Because the map is created on demand, this getter never returns null, so UpdateRelationIDs
    /// and CloneImpl can read Count or call Add directly.
    /// </summary>
    internal Dictionary<string, DictionaryEntry> Attributes
    {
        get
        {
            if (m_attributes == null)
                m_attributes = new Dictionary<string, DictionaryEntry>();
            return m_attributes;
        }
    }

    /// <summary>
    /// Xml item data as stream
    /// </summary>
    internal Stream Source
    {
        get
        {
            return m_source;
        }
    }

    internal Stream Buffer
    {
        get
        {
            return m_buffer;
        }
        set
        {
            m_buffer = value;
        }
    }

    internal CharacterFormat TextFormat
    {
        get { return m_textFormat; }
    }

    /// <summary>
    /// Each cache entry is swapped in CloneRelationsTo for the entry that the target document's
    /// image collection returns.
    /// </summary>
    Dictionary<string, CacheEntry> m_pages = null;
    internal Dictionary<string, CacheEntry> Pages
    {
        get
        {
            if (m_pages == null)
                m_pages = new Dictionary<string, CacheEntry>();
            return m_pages;
        }
    }

    /// <summary>
    /// Initializes a new instance of the XmlParagraph class
    /// </summary>
    public XmlParagraph(Stream stream, IDocument doc)
        : base(doc as Document)
    {
        m_source = stream;
        m_textFormat = new CharacterFormat(doc);
    }

    internal void ImportFormat(CharacterFormat CharacterFormat)
    {
        // A null argument leaves the current format in place. Otherwise the item keeps the result
        // of Clone, not the argument itself.
        if (CharacterFormat != null)
        {
            this.m_textFormat = CharacterFormat.Clone() as CharacterFormat;
        }
    }

    protected override object CloneImpl()
    {
        XmlParagraph copy = base.CloneImpl() as XmlParagraph;
        if (m_charFormat != null)
        {
            copy.TextFormat.ImportContainer(m_charFormat);
        }
        if (copy.m_source != null)
        {
            copy.m_source = StreamConverter.CloneStream(this.m_source as MemoryStream);
        }
        // The copy always gets its own dictionary, even when the original never created one.
        // Rebuilding each entry with string casts requires keys and values to be strings, or the
        // cast throws.
        copy.m_attributes = new Dictionary<string, DictionaryEntry>();
        if (m_attributes != null)
        {
            foreach (string key in m_attributes.Keys)
            {
                DictionaryEntry item = m_attributes[key];
                DictionaryEntry copyItem = new DictionaryEntry((string)item.Key, (string)item.Value);
                copy.Attributes.Add(key, copyItem);
            }
        }
        return copy;
    }

    protected override void CreateLayoutInfo()
    {
        // A new context is made on every call. IsSkip is set to false only when a picture or shape
        // is present; otherwise it keeps whatever LayoutContext starts with.
        layoutInfo = new LayoutContext();
        if (Picture != null || Shape != null)
        {
            layoutInfo.IsSkip = false;
        }
    }

    internal override void CloneRelationsTo(Document document, OwnerHolder nextOwner)
    {
        base.CloneRelationsTo(document, nextOwner);
        if (this.Pages.Count > 0)
        {
            // The keys are copied to an array first, because assigning Pages[key] while
            // enumerating Keys would invalidate the enumerator.
            string[] keys = new string[this.Pages.Count];
            this.Pages.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                CacheEntry item = this.Pages[keys[i]];

                // Entries that carry image data are re-added by their data; all others are
                // re-added by name.
                if (item.HasImageData)
                    item = document.Images.AddImageData(item.ImageData, true);
                else
                    item = document.Images.AddImageByName(item.ImageName);

                this.Pages[keys[i]] = item;
            }
        }

        // A target without a package receives a clone of the source package. This makes the next
        // check pass, so relation IDs get updated in that case too.
        if (document.DocxPackage == null && Document.DocxPackage != null)
            document.DocxPackage = Document.DocxPackage.Clone();

        if (document.DocxPackage != null && Document.DocxPackage != null)
            UpdateRelationIDs(document);
    }

    /// <summary>
    /// Copies the related parts into the target document and changes the item names to unused ones.
    /// </summary>
    private void UpdateRelationIDs(Document document)
    {
        // An empty attribute map means no parts need copying.
        if (this.Attributes.Count == 0)
            return;

        string[] keys = new string[this.Attributes.Count];

        // The keys are copied to an array because each entry is written back inside the loop.
        this.Attributes.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            DictionaryEntry dic = this.Attributes[keys[i]];
            // Example: the value "word/media/image3.png" splits into three segments; if GetNewKey
            // returns "image4.png", the stored value becomes "word/media/image4.png".
            string name = dic.Value.ToString();
            string[] textPaths = name.Split('/');
            // The same named part is looked up in this item's package and in the target package,
            // so both trees start at matching roots.
            DocxPackage2 part = Document.DocxPackage.GetPart(BookmarkStart.b("", 12));
            DocxPackage2 currentPart = document.DocxPackage.GetPart(BookmarkStart.b("", 12));
            string newKey = GetNewKey(part, currentPart, textPaths, 0);
            dic.Value = dic.Value.ToString().Replace(textPaths[textPaths.Length - 1], newKey);
            this.Attributes[keys[i]] = dic;
        }
    }

    /// <summary>
    /// Walks the folder segments in step through the source tree and the target tree. When the
    /// target already has a folder, it recurses into it. Otherwise it clones the source folder
    /// without its parts, adds it, and copies targets named by that folder's relationships. The
    /// last segment is resolved by GetMinKey, whose name is returned.
    /// </summary>
    private string GetNewKey(DocxPackage2 partItem, DocxPackage2 currentItem, string[] textPaths, int startIndex)
    {
        string key = string.Empty;
        for (int i = startIndex; i < textPaths.Length; i++)
        {
            // The last position holds the item name itself.
            if (i >= textPaths.Length - 1)
            {
                key = GetMinKey(partItem, currentItem, textPaths[i]);
                continue;
            }

            // Folder keys are the segment with a fixed suffix appended, so the same key indexes
            // both trees.
            string folderName = textPaths[i] + BookmarkStart.b("", 14);
            if (currentItem.Folders.ContainsKey(folderName))
            {
                currentItem = currentItem.Folders[folderName];
                partItem = partItem.Folders[folderName];
                return GetNewKey(partItem, currentItem, textPaths, i + 1);
            }

            DocxPackage2 folder = partItem.Folders[folderName].Clone();
            // Parts are cleared so they arrive only through GetMinKey, which copies each one and
            // renames it on a clash.
            folder.Parts.Clear();
            currentItem.Folders.Add(folderName, folder);
            foreach (string relationName in folder.Relations.Keys)
            {
                NamedPart relation = folder.Relations[relationName];
                if (relation.Data == null || relation.Data.Length <= 0)
                    continue;

                // The stream is rewound because XmlReader starts at the current position, and the
                // data may have been read before.
                relation.Data.Position = 0;
                XmlReader reader = XmlReader.Create(relation.Data);
                Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
                ReadRelationships(reader, relations);
                foreach (DictionaryEntry entry in relations.Values)
                {
                    if ((string)entry.Key == BookmarkStart.b("", 14))
                    {
                        string path = ((string)entry.Value).Replace(BookmarkStart.b("", 14), string.Empty);
                        // This is resolved against the level being processed, before descending
                        // into the new folder. The return value is dropped; the call is made only
                        // for the parts it copies.
                        GetNewKey(partItem, currentItem, path.Split('/'), 0);
                    }
                }
            }

            // Both cursors descend together so that the next segment is looked up at matching
            // depths.
            currentItem = currentItem.Folders[folderName];
            partItem = partItem.Folders[folderName];
        }
        return key;
    }

    /// <summary>
    /// Moves to the root element. If its name differs, the element is consumed and nothing is
    /// added. Otherwise it reads node by node and stores id -&gt; (type, target) wherever all three
    /// attributes are present. A repeated id makes Add throw.
    /// </summary>
    private void ReadRelationships(XmlReader reader, Dictionary<string, DictionaryEntry> relations)
    {
        reader.MoveToContent();
        if (reader.LocalName != BookmarkStart.b("", 14))
        {
            reader.ReadInnerXml();
            return;
        }

        do
        {
            if (!reader.Read())
                break;
            string id = reader.GetAttribute(BookmarkStart.b("", 14));
            string target = reader.GetAttribute(BookmarkStart.b("", 14));
            string type = reader.GetAttribute(BookmarkStart.b("", 14));
            if (id != null && target != null && type != null)
                relations.Add(id, new DictionaryEntry(type, target));
        }
        while (reader.LocalName != BookmarkStart.b("", 14));
    }

    /// <summary>
    /// Example: "image3.png" already present gives extension ".png", stem "image" and i = 3. The
    /// loop tries "image3.png", then "image4.png", and so on until it finds a free name.
    /// "image.png" has no digits, so TryParse leaves i at 0 and the first try is "image0.png".
    /// </summary>
    private string GetMinKey(DocxPackage2 partItem, DocxPackage2 currentItem, string key)
    {
        string newKey = key;
        if (!currentItem.Parts.ContainsKey(key))
        {
            // When the name is free, the part is cloned under the same name and its relation part
            // is copied unrenamed.
            currentItem.Parts.Add(key, partItem.Parts[key].Clone());
            string relationKey = key + BookmarkStart.b("", 16);
            UpdateMoveItemsRef(partItem, currentItem, relationKey, relationKey);
            return newKey;
        }

        string extension = System.IO.Path.GetExtension(key);
        string itemName = key.Replace(extension, "");
        string strName = itemName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        int i = 0;
        int.TryParse(itemName.Replace(strName, ""), out i);
        newKey = strName + i + extension;
        while (currentItem.Parts.ContainsKey(newKey))
        {
            i++;
            newKey = strName + i + extension;
        }
        PartNode part = partItem.Parts[key].Clone();
        part.Name = newKey;
        // The renamed clone is added, and the relation part is copied with the old name in its key
        // replaced by the new one.
        currentItem.Parts.Add(newKey, part);
        string oldKey = key + BookmarkStart.b("", 16);
        string newNewKey = newKey + BookmarkStart.b("", 16);
        UpdateMoveItemsRef(partItem, currentItem, oldKey, newNewKey);
        return newKey;
    }

    /// <summary>
    /// Copies the first relation part ending with the old name under the new name
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="oldRId"></param>
    /// <param name="newRId"></param>
    private void UpdateMoveItemsRef(DocxPackage2 source, DocxPackage2 target, string oldRId, string newRId)
    {
        // Copies only the first relation whose key ends with oldRId and stops there. An existing
        // entry under the new name in the target is left untouched.
        foreach (KeyValuePair<string, NamedPart> pair in source.Relations)
        {
            if (!pair.Key.EndsWith(oldRId))
                continue;

            NamedPart item = (NamedPart)pair.Value.Clone();
            item.Name = pair.Key.Replace(oldRId, newRId);
            if (!target.Relations.ContainsKey(item.Name))
                target.Relations.Add(item.Name, item);
            break;
        }
    }

    public SizeF GetSize(DrawingSurface graphics)
    {
        // The graphics argument is not used; the size comes from Shape, or is empty when no shape
        // is set.
        if (Shape != null)
        {
            return Shape.Size;
        }
        return SizeF.Empty;
    }

    SizeF IMeasurable.GetImageSize(DrawingSurface graphics)
    {
        return this.GetSize(graphics);
    }

    /// <summary>
    /// Draws the shape
    /// </summary>
    /// <param name="graphics">The graphics of the image</param>
    /// <param name="position">The position of the shape</param>
    void CellAdapter.DrawImpl(DrawingSurface graphics, LayoutContext2 position)
    {
        // Drawing happens only when a shape is set.
        if (Shape != null)
            Shape.DrawImpl(graphics, position);
    }

    /// <summary>
    /// Not used
    /// </summary>
    void CellAdapter.Draw(DrawingSurface graphics, LayoutContext2 position)
    {

    }

    //if it is a shape, convert it to a picture
    internal DocPicture GetPicture(bool convertToDocPicture)
    {
        // Works only when Shape is a ShapeObject. Owner and ParentContainer are set before
        // ConvertToPicture, and the flag is passed through unchanged. Any other case yields null.
        if ((this.Shape as ShapeObject) != null)
        {
            this.Shape.SetOwner(this.Owner);
            (this.Shape as ShapeObject).ParentContainer = this;
            return (this.Shape as ShapeObject).ConvertToPicture(convertToDocPicture);
        }
        return null;
    }
}
