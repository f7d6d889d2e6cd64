/*
 * Represents a paragraph item that carries an embedded XML stream together with its picture,
 * shape, text box, border, image parts and bookmark-to-path entries, and exports such content
 * through a small node walker. Cloning copies the bookmark entries and the source stream, and
 * CloneRelationsTo then moves the item's image parts and package files into the target document.
 * ReplaceDocumentHeader, CreateItemContent, ReadRelationships and CreateRelsShip together copy the
 * package folders and files named by each bookmark path into the target package, renaming a file
 * when its name is taken. Layout measuring, drawing and picture creation all go through the
 * attached Shape and do nothing without it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Paragraph item which holds an embedded Xml fragment.
/// </summary>
internal class XmlParagraphItem : ParagraphBase, ILayoutElement, IDocumentObject
{
    /// <summary>
    /// Stream of the Xml fragment.
    /// </summary>
    private Stream sourceStream = null;
    /// <summary>
    /// Character format of the item.
    /// </summary>
    private CharacterFormat characterStyle = null;
    /// <summary>
    /// Maps a key to a DictionaryEntry whose Value is a '/'-separated package path;
    /// ReplaceDocumentHeader rewrites the last segment of that path when files are copied into
    /// another package.
    /// </summary>
    private Dictionary<string, DictionaryEntry> bookmarkEntries = null;
    /// <summary>
    /// Created lazily by PartsByName; CloneRelationsTo replaces each value with an image registered
    /// in the target document.
    /// </summary>
    private Dictionary<string, ImagePart> partsByName = null;
    private Stream embeddedStream = null;
    private DocPicture picture = null;
    private ShapeObject2 shape = null;
    private bool isHidden = false;
    private TextBox2 textBox = null;
    private Vector4 border = null;

    internal DocPicture Picture
    {
        get
        {
            return picture;
        }
        set
        {
            picture = value;
        }
    }

    /// <summary>
    /// Gets or sets the placeholder shape.
    /// </summary>
    internal ShapeObject2 Shape
    {
        get
        {
            return shape;
        }
        set
        {
            shape = value;
        }
    }

    internal bool IsHidden
    {
        get
        {
            return isHidden;
        }
        set
        {
            isHidden = value;
        }
    }

    internal TextBox2 TextBox
    {
        get
        {
            return textBox;
        }
        set
        {
            textBox = value;
        }
    }

    internal Vector4 Border
    {
        get
        {
            return border;
        }
        set
        {
            border = value;
        }
    }

    /// <summary>
    /// Gets the image parts referenced by the item.
    /// </summary>
    internal Dictionary<string, ImagePart> PartsByName
    {
        get
        {
            // Created on first access, so callers never get null and can add entries directly.
            if (partsByName == null)
            {
                partsByName = new Dictionary<string, ImagePart>();
            }
            return partsByName;
        }
    }

    internal Dictionary<string, DictionaryEntry> Bookmarks
    {
        get
        {
            // Lazily created like PartsByName; ReplaceDocumentHeader reads its Count, which forces
            // creation even when nothing was added.
            if (bookmarkEntries == null)
            {
                bookmarkEntries = new Dictionary<string, DictionaryEntry>();
            }
            return bookmarkEntries;
        }
    }

    /// <summary>
    /// Gets Stream of Xml Para Item
    /// </summary>
    internal Stream SourceStream
    {
        get
        {
            return sourceStream;
        }
    }

    internal Stream EmbeddedStream
    {
        get
        {
            return embeddedStream;
        }
        set
        {
            embeddedStream = value;
        }
    }

    internal CharacterFormat CharacterStyle
    {
        get
        {
            return this.characterStyle;
        }
    }

    /// <summary>
    /// Gets type of Document Object.
    /// </summary>
    public override DocumentObjectType ObjectType
    {
        get
        {
            return DocumentObjectType.XmlParaItem;
        }
    }

    /// <summary>
    /// Initializes a new instance of the XmlParagraphItem class with stream and owner document.
    /// </summary>
    public XmlParagraphItem(Stream stream, IDocument owner) : base(owner as Document)
    {
        // The stream is kept as given and is not copied here, so the caller's stream is shared
        // with this item.
        this.sourceStream = stream;
        // Starts with a fresh format tied to the owner; SetCharFormat can later replace it with a
        // clone.
        this.characterStyle = new CharacterFormat(owner);
    }

    /// <summary>
    /// Assigns the Character format.
    /// </summary>
    /// <param name="charFormat">The character format.</param>
    internal void SetCharFormat(CharacterFormat charFormat)
    {
        // A null format is ignored and the current one is kept; otherwise a clone is stored so
        // later edits to the caller's format do not reach this item.
        if (charFormat != null)
            characterStyle = charFormat.Clone() as CharacterFormat;
    }

    /// <summary>
    /// Creates a copy of the object.
    /// </summary>
    protected override object CloneImpl()
    {
        XmlParagraphItem xmlParaItem = base.CloneImpl() as XmlParagraphItem;

        if (m_charFormat != null)
        {
            // The clone's format imports the container's settings instead of sharing the original
            // object.
            xmlParaItem.CharacterStyle.ImportContainer(m_charFormat);
        }
        if (xmlParaItem.sourceStream != null)
        {
            // Gives the clone its own stream built from this item's stream read as a MemoryStream.
            xmlParaItem.sourceStream = StreamCacheHelper.ConvertToStream(this.sourceStream as MemoryStream);
        }
        // The clone always gets a new dictionary, even when this item has no bookmarks, so the two
        // never share entries.
        xmlParaItem.bookmarkEntries = new Dictionary<string, DictionaryEntry>();
        if (bookmarkEntries != null)
        {
            foreach (string item in bookmarkEntries.Keys)
            {
                DictionaryEntry entry = bookmarkEntries[item];
                // Key and Value are cast to string, so an entry holding any other type throws
                // InvalidCastException here.
                DictionaryEntry newEntry = new DictionaryEntry((string)entry.Key, (string)entry.Value);
                xmlParaItem.Bookmarks.Add(item, newEntry);
            }
        }
        return xmlParaItem;
    }

    protected override void CreateLayoutInfo()
    {
        LayoutInfo = new LayoutBase();
        // IsSkip is cleared only when there is something to draw; otherwise it keeps whatever
        // LayoutBase sets by default.
        if (Picture != null || Shape != null)
        {
            LayoutInfo.IsSkip = false;
        }
    }

    /// <summary>
    /// Deep clone the source relation to doc.
    /// </summary>
    /// <param name="doc">Doc.</param>
    /// <param name="newObject">New DocumentObject</param>
    internal override void CloneRelationsTo(Document doc, OwnerHolder newObject)
    {
        base.CloneRelationsTo(doc, newObject);
        if (this.PartsByName.Count > 0)
        {
            string[] keyArray = new string[this.PartsByName.Count];
            // Keys are copied to an array first so values can be reassigned without changing the
            // dictionary while its live key collection is enumerated.
            this.PartsByName.Keys.CopyTo(keyArray, 0);
            for (int i = 0; i < keyArray.Length; i++)
            {
                ImagePart entry = this.PartsByName[keyArray[i]];
                // Images that already have a record are reused in the target document; others are
                // added again from their raw bytes.
                if (entry.HasImageRecord())
                {
                    entry = doc.Images.ReuseImageRecord(entry.ImageRecord, true);
                }
                else
                {
                    entry = doc.Images.AddImage(entry.GetImageBytes());
                }
                this.PartsByName[keyArray[i]] = entry;
            }
        }
        // With no package in the target, the whole source package is cloned into it; with packages
        // on both sides, only the files named by the bookmarks are merged in.
        if (doc.DocxPackage == null)
        {
            if (Document.DocxPackage != null)
            {
                doc.DocxPackage = Document.DocxPackage.Clone();
            }
        }
        else if (Document.DocxPackage != null)
        {
            this.ReplaceDocumentHeader(doc);
        }
    }

    private void ReplaceDocumentHeader(Document doc)
    {
        // Nothing to merge when there are no bookmark paths.
        if (this.Bookmarks.Count == 0) return;
        string[] keyArray = new string[this.Bookmarks.Count];
        this.Bookmarks.Keys.CopyTo(keyArray, 0);

        for (int i = 0; i < keyArray.Length; i++)
        {
            DictionaryEntry entry = this.Bookmarks[keyArray[i]];
            string[] tempValue = entry.Value.ToString().Split('/');
            PackageFolder originalDocx = Document.DocxPackage.GetFolder(BookmarkStart.b("", 19));
            PackageFolder targetDocx = doc.DocxPackage.GetFolder(BookmarkStart.b("", 19));
            string targetLocation = CreateItemContent(originalDocx, targetDocx, tempValue, 0);
            // Only the file name changes: for a value such as "a/b/image3.png" copied as
            // image4.png, the last segment is replaced with the name CreateRelsShip returned.
            entry.Value = entry.Value.ToString().Replace(tempValue[tempValue.Length - 1], targetLocation);
            this.Bookmarks[keyArray[i]] = entry;
        }
    }

    private string CreateItemContent(PackageFolder originalDocx, PackageFolder targetDocx, string[] keyArray, int index)
    {
        string strValue = string.Empty;
        // Walks the path segments from index; every segment except the last names a subfolder,
        // looked up with a suffix added.
        for (int i = index; i < keyArray.Length; i++)
        {
            if (i < keyArray.Length - 1)
            {
                string originalKey = keyArray[i] + BookmarkStart.b("", 9);
                // A subfolder already in the target is reused: both folder cursors descend into it
                // and the rest of the path is handled by recursion.
                if (targetDocx.GetSubfolders().ContainsKey(originalKey))
                {
                    targetDocx = targetDocx.GetSubfolders()[originalKey];
                    originalDocx = originalDocx.GetSubfolders()[originalKey];
                    strValue = CreateItemContent(originalDocx, targetDocx, keyArray, i + 1);
                    return strValue;
                }
                // A missing subfolder is cloned from the source with its files cleared, so only
                // files requested later by name are copied in.
                PackageFolder newDocx = originalDocx.GetSubfolders()[originalKey].Clone();
                newDocx.GetFiles().Clear();
                targetDocx.GetSubfolders().Add(originalKey, newDocx);
                foreach (string item in newDocx.GetLinks().Keys)
                {
                    LinkEntry link = newDocx.GetLinks()[item];
                    // Links without a stream or with an empty stream carry no relationships and
                    // are skipped.
                    if (link.GetStream() == null || link.GetStream().Length <= 0L)
                    {
                        continue;
                    }
                    link.GetStream().Position = 0L;
                    XmlReader reader = XmlReader.Create(link.GetStream());
                    Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
                    ReadRelationships(reader, relations);
                    foreach (DictionaryEntry relation in relations.Values)
                    {
                        // Relationships of the matching type point at further content, whose path
                        // is copied as well, starting again from the current folders.
                        if ((string)relation.Key == BookmarkStart.b("", 9))
                        {
                            string target = ((string)relation.Value).Replace(BookmarkStart.b("", 9), string.Empty);
                            CreateItemContent(originalDocx, targetDocx, target.Split('/'), 0);
                        }
                    }
                }
            }
            else if (keyArray.Length == 1)
            {
                strValue = CreateRelsShip(originalDocx, targetDocx, keyArray[i]);
            }
            else
            {
                // For longer paths the file is copied into the subfolder named by the first
                // segment.
                string folderKey = keyArray[0] + BookmarkStart.b("", 9);
                strValue = CreateRelsShip(originalDocx.GetSubfolders()[folderKey], targetDocx.GetSubfolders()[folderKey], keyArray[i]);
            }
        }
        return strValue;
    }

    private void ReadRelationships(XmlReader reader, Dictionary<string, DictionaryEntry> relations)
    {
        reader.MoveToContent();
        // Any other root element is consumed and no relationships are collected.
        if (reader.LocalName != BookmarkStart.b("", 7))
        {
            reader.ReadInnerXml();
            return;
        }
        string id = null, target = null, type = null;
        do
        {
            reader.Read();
            id = reader.GetAttribute(BookmarkStart.b("", 7));
            target = reader.GetAttribute(BookmarkStart.b("", 7));
            type = reader.GetAttribute(BookmarkStart.b("", 7));
            // An element is recorded only when all three attributes are present; a repeated id
            // makes Add throw.
            if (id != null && target != null && type != null)
            {
                relations.Add(id, new DictionaryEntry(type, target));
            }
        }
        while (reader.LocalName != BookmarkStart.b("", 7) && !reader.EOF);
    }

    private string CreateRelsShip(PackageFolder originalDocx, PackageFolder targetDocx, string keyName)
    {
        string targetName = keyName;

        // A free name is used unchanged, with the source file cloned under it.
        if (!targetDocx.GetFiles().ContainsKey(keyName))
        {
            targetDocx.GetFiles().Add(keyName, originalDocx.GetFiles()[keyName].Clone());
            return targetName;
        }

        string extensionName = System.IO.Path.GetExtension(keyName);
        string str = keyName.Replace(extensionName, "");

        // Splits off trailing digits as a counter: "image3.png" gives pureName "image" and num 3,
        // and "image.png" gives num 0 because the parse of an empty string fails.
        string pureName = str.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        int num = 0;
        int.TryParse(str.Replace(pureName, ""), out num);
        targetName = pureName + num + extensionName;

        // Counts upward until a free name is found, so with image3.png taken the copy becomes
        // image4.png, or later if that one is taken too.
        while (targetDocx.GetFiles().ContainsKey(targetName))
        {
            num++;
            targetName = pureName + num + extensionName;
        }

        FileEntry file = originalDocx.GetFiles()[keyName].Clone();
        file.SetName(targetName);
        targetDocx.GetFiles().Add(targetName, file);
        return targetName;
    }

    /// <summary>
    /// Get the measurement of PlaceHolder.
    /// </summary>
    /// <param name="graphics">Graphics used to measure.</param>
    /// <returns>The measurement of PlaceHolder</returns>
    public SizeF GetSize(LayoutContext graphics)
    {
        // Without a shape the item takes no space in layout.
        if (Shape != null)
        {
            return Shape.GetBoundsSize();
        }
        return SizeF.Empty;
    }

    SizeF ILayoutElement.Measure(LayoutContext graphics)
    {
        // Measurement goes through GetSize, so it matches what Draw renders through the shape.
        return this.GetSize(graphics);
    }

    void ElementBase.Draw(LayoutContext graphics, LayoutPoint location)
    {
        // Drawing is handed to the shape; without one nothing is painted.
        if (Shape != null)
        {
            Shape.DrawImpl(graphics, location);
        }
    }

    /// <summary>
    /// No background is drawn for this item.
    /// </summary>
    void ElementBase.DrawBackground(LayoutContext graphics, LayoutPoint location)
    {
    }

    internal DocPicture CreatePicture(bool isTemporary)
    {
        // Only ShapeElement shapes can produce a picture; any other shape type, or no shape, gives
        // null.
        if (Shape is ShapeElement)
        {
            ((OwnerHolder)Shape).UpdateOwner(this.Owner);
            (Shape as ShapeElement).TextRange = this;
            // The owner and TextRange are set first so the picture is created in this item's
            // context.
            return (Shape as ShapeElement).CreatePicture(isTemporary);
        }
        return null;
    }
}

/// <summary>
/// Exports content by walking elements, converting each through StrokeOutliner.
/// </summary>
internal class XmlParagraphWriter : StackedNodeWalker
{
    internal static void Export(ExportContext context)
    {
        // A new writer is made for each export, so no walker state carries over between calls.
        XmlParagraphWriter writer = new XmlParagraphWriter();
        writer.AcceptInto(context);
    }

    protected override IElement[] ConvertItems(IElement element)
    {
        return StrokeOutliner.Outline(element);
    }

    protected override bool IsTerminal()
    {
        // Every node is reported as terminal to the base walker.
        return true;
    }

    protected override int GetStartValue()
    {
        return 2;
    }

    public XmlParagraphWriter()
    {
    }
}
