/*
 * Holds a paragraph item that carries a picture or embedded shape, together with its raw data
 * stream, image entries and an XML attribute map keyed by relation id. When the item is copied
 * into another document, CloneRelationsTo re-adds each image to the target document's image
 * collection. When both documents have a Docx package, CloneStyleRelations walks each attribute's
 * slash-separated path through nested package parts, copying missing parts and files through
 * CloneStyleObject and ClonePart, and rewrites the path's last segment to the file name used in
 * the target. Layout takes its size from the shape and draws the shape as the background, and
 * CreatePicture hands picture creation to the shape when it is a ShapeObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class PictureParagraph : ParagraphBase, IPictureHolder, IDocumentObject
{
    #region private fields

    //image entries, keyed by relation id
    Dictionary<string, ImageData> _entries = null;

    //xml attributes, keyed by relation id
    Dictionary<string, DictionaryEntry> _xmlAttributes = null;

    //data stream
    Stream _data = null;

    //character format
    CharacterFormat _charFormat = null;

    //buffer stream
    Stream _buffer = null;

    //picture
    DocPicture _picture = null;

    //embedded shape
    ShapeBase _shape = null;

    //is behind text
    bool _isBehindText = false;

    //layout format
    FillTile _layoutFormat;

    //shape options
    Spacing _shapeOptions;

    //title
    string _title = null;

    //description
    string _description = null;

    //is hidden
    bool _isHidden = false;
    #endregion
    #region internal properties
    //picture
    internal DocPicture Picture
    {
        get { return _picture; }
        set { _picture = value; }
    }

    //embedded shape
    internal ShapeBase Shape
    {
        get { return _shape; }
        set { _shape = value; }
    }

    //is behind text
    internal bool IsBehindText
    {
        get { return _isBehindText; }
        set { _isBehindText = value; }
    }

    //layout format
    internal FillTile LayoutFormat
    {
        get { return _layoutFormat; }
        set { _layoutFormat = value; }
    }

    //shape options
    internal Spacing ShapeOptions
    {
        get { return _shapeOptions; }
        set { _shapeOptions = value; }
    }

    //title
    internal string Title
    {
        get { return _title; }
        set { _title = value; }
    }

    //description
    internal string Description
    {
        get { return _description; }
        set { _description = value; }
    }

    //is hidden
    internal bool IsHidden
    {
        get { return _isHidden; }
        set { _isHidden = value; }
    }

    /// <summary>
    /// Created on first read, so callers never get null, and an item with no images reports a Count
    /// of 0.
    /// </summary>
    internal Dictionary<string, ImageData> Entries
    {
        get
        {
            if (_entries == null)
                _entries = new Dictionary<string, ImageData>();
            return _entries;
        }
    }

    /// <summary>
    /// Also created on first read; CloneStyleRelations returns early when this map is empty, so no
    /// package parts are copied for such an item.
    /// </summary>
    internal Dictionary<string, DictionaryEntry> XmlAttributes
    {
        get
        {
            if (_xmlAttributes == null)
                _xmlAttributes = new Dictionary<string, DictionaryEntry>();
            return _xmlAttributes;
        }
    }

    //data stream
    internal Stream Data
    {
        // Read-only; it is set by the constructor and replaced with a memory copy only in
        // CloneImpl.
        get { return _data; }
    }

    //buffer stream
    internal Stream Buffer
    {
        get { return _buffer; }
        set { _buffer = value; }
    }

    //character format
    internal CharacterFormat CharFormat
    {
        // Read-only; it is replaced only through CopyFormatFrom, which stores a clone so later
        // edits to the caller's format don't reach this item.
        get { return _charFormat; }
    }
    #endregion
    #region public properties
    /// <summary>
    /// Get the Document object type .
    /// </summary>
    /// <value></value>
    public override DocumentObjectType DocumentObjectType
    {
        get
        {
#pragma warning disable CSE0003
            return DocumentObjectType.XmlParaItem;
#pragma warning restore CSE0003
        }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Init with data stream and document
    /// </summary>
    public PictureParagraph(Stream stream, IDocument doc)
        : base(doc as Document)
    {
        // The stream is kept as given, not copied. The character format starts as a fresh format
        // bound to the document, and because doc is cast with as, an IDocument that is not a
        // Document arrives as null.
        this._data = stream;
        this._charFormat = new CharacterFormat(doc as Document);
    }
    #endregion
    #region Overrides
    /// <summary>
    /// set character format
    /// </summary>
    internal void CopyFormatFrom(CharacterFormat value)
    {
        if (value != null)
            _charFormat = value.Clone() as CharacterFormat;
    }

    protected override object CloneImpl()
    {
        // The base clone supplies the new object; the steps below give it its own copy of the data
        // stream and attribute map instead of sharing this item's.
        PictureParagraph obj = base.CloneImpl() as PictureParagraph;
        //clone character format
        if (this.m_charFormat != null)
            obj.CharFormat.ImportContainer(this.m_charFormat);
        //clone data stream
        if (obj._data != null)
            obj._data = TextFormatHelpers.CopyToMemoryStream(this._data as MemoryStream);

        // A fresh map is always built so the copy never shares the dictionary; each entry is
        // rebuilt from its key and value cast with as string, so any non-string value becomes
        // null.
        obj._xmlAttributes = new Dictionary<string, DictionaryEntry>();
        if (this._xmlAttributes != null)
        {
            foreach (var item in this._xmlAttributes.Keys)
            {
                DictionaryEntry entry = this._xmlAttributes[item];
                DictionaryEntry newentry = new DictionaryEntry(entry.Key as string, entry.Value as string);

                obj.XmlAttributes.Add(item, newentry);
            }
        }

        return obj;
    }

    protected override void CreateLayoutInfo()
    {
        // New layout info is created on each call, and noLineBreaks is cleared only when a picture
        // or a shape is present.
        this.LayoutInfo = new ChildLayoutBase();
        if (this.Picture != null || this.Shape != null)
        {
            ((ChildLayoutBase)this.LayoutInfo).noLineBreaks = false;
        }
    }

    /// <summary>
    /// clone images and package parts into the document
    /// </summary>
    /// <param name="doc"></param>
    internal override void CloneRelationsTo(Document doc, OwnerHolder owner)
    {
        string[] keys;

        // Base relations are cloned first, then each image is re-added to the target's Images and
        // its entry is replaced by the returned ImageData, so the entries point at the target's
        // copy. Keys are copied to an array first because assigning into the dictionary while
        // enumerating Keys would invalidate the enumerator.
        base.CloneRelationsTo(doc, owner);
        if (this.Entries.Count > 0)
        {
            keys = new string[this.Entries.Count];
            this.Entries.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                ImageData image = this.Entries[keys[i]];
                // Stored images pass their bytes along with the true flag; other images are loaded
                // through LoadBytes first.
                if (image.IsStored())
                    image = doc.Images.Add(image.imageBytes, true);
                else
                    image = doc.Images.Add(image.LoadBytes());
                this.Entries[keys[i]] = image;
            }
        }

        //Docx
        if (doc.DocxPackage == null && Document.DocxPackage != null)
            doc.DocxPackage = Document.DocxPackage.Clone();

        // The target gets a clone of the source package only when it has none of its own. Style
        // relations are copied only when both packages exist, which after the previous step holds
        // whenever the source has one.
        if (doc.DocxPackage != null && Document.DocxPackage != null)
            CloneStyleRelations(doc);
    }

    /// <summary>
    /// For each attribute, the value is split on '/' and CloneStyleObject copies that path from the
    /// source part into the target part, returning the file name it used; the last segment of the
    /// value is then swapped for that name, for example a/b/image3.png becomes a/b/image4.png when
    /// image3.png is already taken.
    /// </summary>
    private void CloneStyleRelations(Document doc)
    {
        string[] keys;
        if (this.XmlAttributes.Count == 0)
            return;

        keys = new string[this.XmlAttributes.Count];
        this.XmlAttributes.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            DictionaryEntry entry = this.XmlAttributes[keys[i]];
            string sourcepath = entry.Value.ToString();
            string[] arr = sourcepath.Split(new char[] { '/' });

            DocxPart sourcePart = Document.DocxPackage.GetPart(BookmarkStart.b("", 18));
            DocxPart desPart = doc.DocxPackage.GetPart(BookmarkStart.b("", 18));
            string des = CloneStyleObject(sourcePart, desPart, arr, 0);
            // Replace swaps every occurrence of the last segment in the value, not only the
            // trailing one.
            entry.Value = entry.Value.ToString().Replace(arr[arr.Length - 1], des);
            this.XmlAttributes[keys[i]] = entry;
        }
    }

    /// <summary>
    /// Walks arr starting at index. Every segment but the last names a nested part, whose key is
    /// the segment plus a fixed suffix; the last segment names a file, which ClonePart copies, and
    /// the name it returns becomes the result.
    /// </summary>
    private string CloneStyleObject(DocxPart source, DocxPart des, string[] arr, int index)
    {
        string name = string.Empty;
        for (int i = index; i < arr.Length; i++)
        {
            if (i >= arr.Length - 1)
            {
                name = ClonePart(source, des, arr[i]);
                continue;
            }

            string ID = arr[i] + BookmarkStart.b("", 0);
            // If the target already holds this part, the method descends into it in both packages
            // and recurses on the remaining segments, returning that result directly.
            if (des.Parts.ContainsKey(ID))
            {
                des = des.Parts[ID];
                source = source.Parts[ID];
                return CloneStyleObject(source, des, arr, i + 1);
            }

            // Otherwise a clone of the source part is added with its files cleared, so files are
            // copied in only when a path reaches them.
            DocxPart desPart = source.Parts[ID].Clone();
            desPart.Files().Clear();
            des.Parts.Add(ID, desPart);

            // Each relation stream in the new part is parsed, and entries whose key matches the
            // marker have their paths cloned recursively from the current parts, so the parts this
            // part references are brought over as well.
            foreach (string key in desPart.Relations.Keys)
            {
                BookmarkItem relation = desPart.Relations[key];
                if (relation.Data != null && relation.Data.Length > 0L)
                {
                    // The position is reset so the XML reader starts at the beginning of the
                    // stream regardless of earlier reads.
                    relation.Data.Position = 0L;
                    XmlReader reader = XmlReader.Create(relation.Data);
                    Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
                    ReadRelationships(reader, relations);
                    foreach (DictionaryEntry entry in relations.Values)
                    {
                        if ((string)entry.Key == BookmarkStart.b("", 0))
                        {
                            string path = ((string)entry.Value).Replace(BookmarkStart.b("", 0), string.Empty);
                            string[] targetPath = path.Split(new char[] { '/' });
                            CloneStyleObject(source, des, targetPath, 0);
                        }
                    }
                }
            }

            // Descends into the part just added, in both packages, before handling the next
            // segment.
            des = des.Parts[ID];
            source = source.Parts[ID];
        }
        return name;
    }

    /// <summary>
    /// Reading starts at the first content node; if that is not a Relationship element, its inner
    /// XML is consumed and nothing is added. Otherwise the reader advances node by node and adds an
    /// entry keyed by Id, holding Target as the key and Source as the value, for each node that
    /// carries all three attributes, stopping at a node named pict. A repeated Id throws from
    /// Dictionary.Add.
    /// </summary>
    private void ReadRelationships(XmlReader reader, Dictionary<string, DictionaryEntry> relations)
    {
        string ID = null;
        string source = null;
        string target = null;

        reader.MoveToContent();
        if (reader.LocalName != "Relationship")
        {
            reader.ReadInnerXml();
            return;
        }

        do
        {
            reader.Read();
            ID = reader.GetAttribute("Id");
            source = reader.GetAttribute("Source");
            target = reader.GetAttribute("Target");

            if (ID == null || source == null || target == null)
                continue;
            DictionaryEntry entry = new DictionaryEntry(target, source);
            relations.Add(ID, entry);
        }
        while (reader.LocalName != "pict");
    }

    /// <summary>
    /// Copies one file into the target part, renaming it on a name clash, and returns the name
    /// used. For example, if image3.png exists, the stem is image and the counter is 3; image3.png
    /// is still taken, so the counter rises to 4 and image4.png is used.
    /// </summary>
    private string ClonePart(DocxPart source, DocxPart des, string fileName)
    {
        string name = fileName;
        if (des.Files().ContainsKey(fileName))
        {
            int i = 0;
            string path = Path.GetExtension(fileName);
            string baseName = fileName.Replace(path, "");
            // Trailing digits are stripped to get the stem, and the stripped digits are parsed as
            // the starting counter. TryParse leaves 0 when there are no digits, so image.png tries
            // image0.png first.
            string newName = baseName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            int.TryParse(baseName.Replace(newName, ""), out i);

            name = newName + i.ToString() + path;
            while (des.Files().ContainsKey(name))
            {
                i++;
                name = newName + i.ToString() + path;
            }

            PackagePart part = source.Files()[fileName].Clone();
            part.Name = name;
            des.Files().Add(name, part);
            // The related entry is keyed by file name plus a suffix, so the renamed file gets its
            // own relation key.
            string sourceKey = fileName + BookmarkStart.b("", 2);
            string desKey = name + BookmarkStart.b("", 2);
            CloneRelations(source, des, sourceKey, desKey);
        }
        else
        {
            des.Files().Add(fileName, source.Files()[fileName].Clone());
            string key = fileName + BookmarkStart.b("", 2);
            CloneRelations(source, des, key, key);
        }
        return name;
    }

    /// <summary>
    /// Copies only the first source relation whose key ends with sourcekey, giving it an id with
    /// that suffix swapped for desKey. A relation whose id already exists in the target is left
    /// unchanged.
    /// </summary>
    private void CloneRelations(DocxPart sourcePart, DocxPart desPart, string sourcekey, string desKey)
    {
        foreach (KeyValuePair<string, BookmarkItem> entry in sourcePart.Relations)
        {
            if (entry.Key.EndsWith(sourcekey))
            {
                BookmarkItem relation = (BookmarkItem)entry.Value.Duplicate();
                relation.Id = entry.Key.Replace(sourcekey, desKey);
                if (!desPart.Relations.ContainsKey(relation.Id))
                {
                    desPart.Relations.Add(relation.Id, relation);
                }
                break;
            }
        }
    }
    #endregion

    #region Drawing

    /// <summary>
    /// Get the size of the shape.
    /// </summary>
    /// <param name="layouter"></param>
    /// <returns></returns>
    public SizeF GetSize(FontResolver layouter)
    {
        // Returns an empty size when there is no shape, so an item holding only a picture measures
        // zero here.
        return Shape == null ? SizeF.Empty : Shape.Size;
    }

    /// <summary>
    /// Only the shape is drawn as the background; decorations draw nothing.
    /// </summary>
    void LayoutElement2.RenderBackground(FontResolver layouter, LayoutBlock block)
    {
        if (Shape != null)
        {
            Shape.DrawImpl(layouter, block);
        }
    }
    void LayoutElement2.RenderDecorations(FontResolver layouter, LayoutBlock block)
    {

    }
    #endregion

    #region Picture

    /// <summary>
    /// Create the picture of the embedded shape.
    /// </summary>
    /// <returns></returns>
    internal DocPicture CreatePicture(bool mc)
    {
        // Only a ShapeObject can produce a picture. It is first given this item's owner and this
        // item as its parent container, then asked to build the picture with mc passed through.
        // Any other shape, or no shape, yields null.
        if (_shape is ShapeObject)
        {
            this._shape.SetOwner(Owner);
            (this._shape as ShapeObject).ParentContainer = this;
            return (this._shape as ShapeObject).CreatePicture(mc);
        }
        return null;
    }
    #endregion
}
