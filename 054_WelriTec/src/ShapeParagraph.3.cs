/*
 * Holds a paragraph item that carries a shape or inline picture, along with its content XML
 * stream, character format, image parts and path-valued attributes. Layout, measuring and drawing
 * defer to the attached shape when one is set. When the item is carried into another document,
 * CloneRelationsTo re-registers its images there. Once both documents have a package,
 * UpdateAttributeTargets uses CopyPackagePath, CopyPart and CopyRelation to copy each attribute's
 * package path into the target package, renaming parts that would collide and writing the new name
 * back into the attribute. CloneImpl gives each copy its own attribute dictionary and content
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;

/// <summary>
/// Represents the paragraph xml item(xml item for OpenXml paragraph).
/// </summary>
internal class ShapeParagraph : ParagraphBase, IMeasurable, IDocumentObject
{
    #region fields

    /// <summary>
    ///  Store Inline picture of this paragraph.
    /// </summary>
    DocPicture m_picture = null;
    /// <summary>
    /// Store the shape of this paragraph.
    /// </summary>
    ShapeBase m_shape = null;
    bool m_isVisible = false;
    ShapeOutline m_outline = null;
    ShapeShadow m_shadow = null;
    string m_title = null;
    string m_description;
    bool m_isLocked = false;
    /// <summary>
    /// Image parts keyed by name; CloneRelationsTo replaces each value with the part re-added to
    /// the target document's images.
    /// </summary>
    Dictionary<string, ImagePart> m_parts;
    /// <summary>
    /// Each entry's Value is a '/'-separated package path that UpdateAttributeTargets rewrites when
    /// the item moves to another document.
    /// </summary>
    Dictionary<string, System.Collections.DictionaryEntry> m_attributes;
    /// <summary>
    /// The stream of content xml.
    /// </summary>
    System.IO.Stream m_content = null;
    System.IO.Stream m_data = null;
    /// <summary>
    /// Created empty in the constructor and replaced by ApplyCharFormat.
    /// </summary>
    WelriTec.Formatting.CharacterFormat m_format = null;

    #endregion

    #region properties

    /// <summary>
    /// Returns inline picture
    /// </summary>
    internal DocPicture Picture
    {
        get { return m_picture; }
        set { m_picture = value; }
    }
    /// <summary>
    /// Returns the shape
    /// </summary>
    internal ShapeBase Shape
    {
        get { return m_shape; }
        set { m_shape = value; }
    }

    internal bool IsVisible
    {
        get { return m_isVisible; }
        set { m_isVisible = value; }
    }

    internal ShapeOutline Outline
    {
        get { return m_outline; }
        set { m_outline = value; }
    }

    internal ShapeShadow Shadow
    {
        get { return m_shadow; }
        set { m_shadow = value; }
    }

    internal string Title
    {
        get { return m_title; }
        set { m_title = value; }
    }

    internal string Description
    {
        get { return m_description; }
        set { m_description = value; }
    }

    internal bool IsLocked
    {
        get { return m_isLocked; }
        set { m_isLocked = value; }
    }

    /// <summary>
    /// Created on first access, so this getter never returns null; even reading Count allocates the
    /// dictionary.
    /// </summary>
    internal Dictionary<string, ImagePart> Parts
    {
        get
        {
            if (m_parts == null)
                m_parts = new Dictionary<string, ImagePart>();
            return m_parts;
        }
    }

    internal Dictionary<string, System.Collections.DictionaryEntry> Attributes
    {
        get
        {
            if (m_attributes == null)
                m_attributes = new Dictionary<string, System.Collections.DictionaryEntry>();
            return m_attributes;
        }
    }

    /// <summary>
    /// Gets the stream of content xml.
    /// </summary>
    internal System.IO.Stream Content
    {
        get { return this.m_content; }
    }

    internal System.IO.Stream Data
    {
        get { return this.m_data; }
        set { this.m_data = value; }
    }

    internal WelriTec.Formatting.CharacterFormat Format
    {
        get { return this.m_format; }
    }

    #endregion

    #region implement IDobject
    /// <summary>
    /// Gets the object type of Doc document.
    /// </summary>
    public override DocumentObjectType ObjectKind
    {
        get { return DocumentObjectType.XmlParaItem; }
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeParagraph"/> class.
    /// </summary>
    /// <param name="stream">The content stream.</param>
    /// <param name="dom">The dom.</param>
    public ShapeParagraph(System.IO.Stream stream, IDocument dom)
        : base(dom as Document)
    {
        // The stream is stored as given, so the caller's stream and this item share position and
        // content until a clone copies it.
        m_content = stream;
        // `dom as Document` in the base call yields null when dom is not a Document, but this
        // format still receives the original dom.
        m_format = new WelriTec.Formatting.CharacterFormat(dom);
    }

    /// <summary>
    /// Stores the result of Clone() on the argument rather than the argument itself; a null
    /// argument keeps the current format.
    /// </summary>
    internal void ApplyCharFormat(WelriTec.Formatting.CharacterFormat _charFormat)
    {
        if (_charFormat != null)
            m_format = _charFormat.Clone() as WelriTec.Formatting.CharacterFormat;
    }

    protected override object CloneImpl()
    {
        ShapeParagraph item = base.CloneImpl() as ShapeParagraph;
        if (m_charFormat != null)
            item.Format.ImportContainer(m_charFormat);

        // A new dictionary is built so the clone does not share the source's attribute table,
        // which UpdateAttributeTargets later rewrites in place.
        if (m_attributes != null)
        {
            item.m_attributes = new Dictionary<string, System.Collections.DictionaryEntry>();
            foreach (string key in m_attributes.Keys)
            {
                System.Collections.DictionaryEntry value = m_attributes[key];
                System.Collections.DictionaryEntry newvalue = new System.Collections.DictionaryEntry((string)value.Key, (string)value.Value);
                item.Attributes.Add(key, newvalue);
            }
        }

        // The copy is made from the stream cast to MemoryStream, so the clone's content does not
        // share the source's stream object.
        if (m_content != null)
            item.m_content = StreamHelper.CopyStream(m_content as System.IO.MemoryStream);
        return item;
    }
    /// <summary>
    /// Create layout information
    /// </summary>
    protected override void CreateLayoutInfo()
    {
        m_layoutInfo = new ChildrenLayout();

        // A picture or shape makes this item's layout start as not being a first line.
        if ((Picture != null) || ((Shape != null)))
        {
            m_layoutInfo.IsFirstLine = false;
        }
    }

    internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
    {
        base.CloneRelationsTo(doc, nextOwner);
        // Keys are copied to an array first so the loop does not enumerate the dictionary while it
        // assigns into it.
        if (Parts.Count > 0)
        {
            string[] keys = new string[Parts.Count];
            Parts.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                ImagePart part = Parts[keys[i]];
                // Raw bytes are re-added when present; otherwise the decoded image is added, and
                // either way the entry now points at the target document's part.
                if (part.HasImageBytes)
                {
                    part = doc.Images.AddImageBytes(part.ImageBytes, true);
                }
                else
                {
                    part = doc.Images.AddImage(part.GetImage());
                }
                Parts[keys[i]] = part;
            }
        }
        // A target with no package of its own receives a clone of the source package, so the path
        // copy below has somewhere to write.
        if (doc.DocxPackage == null && Document.DocxPackage != null)
        {
            doc.DocxPackage = Document.DocxPackage.Clone();
        }
        // Without a package on both sides there is nothing to copy, and attributes keep their old
        // paths.
        if (doc.DocxPackage == null || Document.DocxPackage == null)
        {
            return;
        }
        this.UpdateAttributeTargets(doc);
    }

    private void UpdateAttributeTargets(Document doc)
    {
        if (Attributes.Count == 0)
        {
            return;
        }

        // For example, a value "a/b/image3.png" is split into three segments; if image3.png
        // already exists in the target, CopyPart may return image4.png and the value becomes
        // "a/b/image4.png".
        string[] keys = new string[Attributes.Count];
        Attributes.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            System.Collections.DictionaryEntry value = Attributes[keys[i]];
            string id = value.Value.ToString();
            string[] arr = id.Split(new char[] { '/' });
            // Both lookups use the same fixed key, so source and target paths are resolved from
            // matching child packages.
            PackageView origindcio = Document.DocxPackage.GetPackage(WelriTec.BookmarkStart.b("\u0000\u0000\u0000\u0000", 0x1));
            PackageView targetdcio = doc.DocxPackage.GetPackage(WelriTec.BookmarkStart.b("\u0000\u0000\u0000\u0000", 0x1));
            string newFileName = CopyPackagePath(origindcio, targetdcio, arr, 0);
            // Replace affects every occurrence of the last segment's text in the value, not just
            // the trailing one.
            value.Value = value.Value.ToString().Replace(arr[arr.Length - 1], newFileName);
            // DictionaryEntry is a struct, so the modified copy must be written back or the change
            // would be lost.
            Attributes[keys[i]] = value;
        }
    }

    /// <summary>
    /// Walks ids from index current: each segment before the last names a child package (the
    /// segment plus a fixed suffix) and the last names a part, and the method returns the part's
    /// name in the target, possibly renamed.
    /// </summary>
    private string CopyPackagePath(PackageView originPack, PackageView addedPack, string[] ids, int current)
    {
        string id = string.Empty;

        for (int i = current; i < ids.Length; i++)
        {
            // A single-segment path reaches this branch at once and copies the part at the current
            // level.
            if (i == ids.Length - 1)
            {
                id = CopyPart(originPack, addedPack, ids[i]);
                continue;
            }
            string relationFileName = ids[i] + "\u0001";
            // A missing child package is cloned with its parts cleared, so only the parts along
            // the requested paths get copied into it.
            if (!addedPack.Packages.ContainsKey(relationFileName))
            {
                // The source must contain this child package, otherwise the indexer throws
                // KeyNotFoundException.
                PackageView package = originPack.Packages[relationFileName].Clone();
                package.Parts.Clear();
                addedPack.Packages.Add(relationFileName, package);
                foreach (string key in package.Relations.Keys)
                {
                    RelationPart relation = package.Relations[key];
                    // Empty relation streams are skipped because there is no XML to read.
                    if (relation.Content == null || relation.Content.Length <= 0)
                    {
                        continue;
                    }
                    relation.Content.Position = 0;
                    XmlReader reader = XmlReader.Create(relation.Content);
                    Dictionary<string, System.Collections.DictionaryEntry> targets = new Dictionary<string, System.Collections.DictionaryEntry>();
                    ReadRelations(reader, targets);
                    foreach (System.Collections.DictionaryEntry target in targets.Values)
                    {
                        string type = (string)target.Key;
                        // Relations of one fixed type name further parts; their target paths are
                        // copied too, from the current level before descending into the new child.
                        if (type == WelriTec.BookmarkStart.b("\u0001\u0000\u0000\u0000", 0x3))
                        {
                            string path = ((string)target.Value).Replace(WelriTec.BookmarkStart.b("\u0002\u0000\u0000\u0000", 0x3), string.Empty);
                            CopyPackagePath(originPack, addedPack, path.Split(new char[] { '/' }), 0);
                        }
                    }
                }
                // Descends into the new child so the next loop step handles the next segment
                // there.
                addedPack = addedPack.Packages[relationFileName];
                originPack = originPack.Packages[relationFileName];
            }
            else
            {
                // An existing child is reused, and recursion from the next index handles the rest
                // of the path; break stops this loop from walking the remaining segments a second
                // time.
                addedPack = addedPack.Packages[relationFileName];
                originPack = originPack.Packages[relationFileName];
                id = CopyPackagePath(originPack, addedPack, ids, i + 1);
                break;
            }
        }

        return id;
    }

    /// <summary>
    /// Fills dict from a relations XML document, with each key taken from oid and each value
    /// pairing type with id.
    /// </summary>
    private void ReadRelations(XmlReader reader, Dictionary<string, System.Collections.DictionaryEntry> dict)
    {
        string key = null;
        string id = null;
        string type = null;
        reader.MoveToContent();
        // If the root element has an unexpected name, it is consumed and dict stays unchanged.
        if (reader.LocalName != WelriTec.BookmarkStart.b("\u0003\u0000\u0000\u0000", 0x3))
        {
            reader.ReadInnerXml();
            return;
        }
        // The node named "info" is itself read for attributes before the loop condition stops, and
        // reaching the end of input also ends the loop.
        while (reader.LocalName != "info")
        {
            if (!reader.Read())
            {
                break;
            }
            key = reader.GetAttribute("oid");
            id = reader.GetAttribute("id");
            type = reader.GetAttribute("type");
            // Nodes missing any of the three attributes are ignored.
            if (key == null || id == null || type == null)
            {
                continue;
            }
            System.Collections.DictionaryEntry d = new System.Collections.DictionaryEntry(type, id);
            // A repeated oid makes Dictionary.Add throw ArgumentException.
            dict.Add(key, d);
        }
    }

    private string CopyPart(PackageView originPack, PackageView addedPack, string currentFileName)
    {
        string newFileName = currentFileName;
        // A name not yet used in the target is copied unchanged, along with its relation.
        if (!addedPack.Parts.ContainsKey(currentFileName))
        {
            addedPack.Parts.Add(currentFileName, originPack.Parts[currentFileName].Clone());
            string relationName = currentFileName + "\u0001";
            CopyRelation(originPack, addedPack, relationName, relationName);
            return newFileName;
        }
        string extension = System.IO.Path.GetExtension(currentFileName);
        string fileNameWithoutExtension = currentFileName.Replace(extension, "");
        // Trailing digits are split off as a counter: "image3.png" gives base "image" and number
        // 3, while "chart.xml" gives base "chart" and, since TryParse of an empty string fails,
        // number 0, so the first candidate is "chart0.xml".
        string baseFileName = fileNameWithoutExtension.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
        int addNumber = 0;
        int.TryParse(fileNameWithoutExtension.Replace(baseFileName, ""), out addNumber);
        newFileName = baseFileName + addNumber.ToString() + extension;
        // The counter rises until a free name is found, for example image3.png, then image4.png.
        while (addedPack.Parts.ContainsKey(newFileName))
        {
            addNumber = addNumber + 1;
            newFileName = baseFileName + addNumber.ToString() + extension;
        }
        // The cloned part is renamed before it is added, so its Name matches its new key.
        RelationContext value = originPack.Parts[currentFileName].Clone();
        value.Name = newFileName;
        addedPack.Parts.Add(newFileName, value);
        string relationFileName = currentFileName + "\u0001";
        string relationNewFileName = newFileName + "\u0001";
        CopyRelation(originPack, addedPack, relationFileName, relationNewFileName);
        return newFileName;
    }

    /// <summary>
    /// Copies only the first relation whose key ends with strre, renaming it by replacing strre
    /// with strfix; an existing entry under the new name is left in place, and with no match
    /// nothing is copied.
    /// </summary>
    private void CopyRelation(PackageView originPack, PackageView addedPack, string strre, string strfix)
    {
        foreach (var modified in originPack.Relations)
        {
            if (modified.Key.EndsWith(strre))
            {
                RelationPart item = modified.Value.Clone() as RelationPart;
                item.Name = modified.Key.Replace(strre, strfix);
                if (!addedPack.Relations.ContainsKey(item.Name))
                {
                    addedPack.Relations.Add(item.Name, item);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Measure item size
    /// </summary>
    /// <param name="graphics"></param>
    /// <returns></returns>
    public System.Drawing.SizeF MeasureSize(DrawTextState graphics)
    {
        // Without a shape the item takes no space.
        if (Shape != null)
            return Shape.Size;
        else
            return System.Drawing.SizeF.Empty;
    }

    System.Drawing.SizeF IMeasurable.Measure(DrawTextState graphics)
    {
        return this.MeasureSize(graphics);
    }

    /// <summary>
    /// Drawing is passed to the shape; without one nothing is drawn.
    /// </summary>
    void IChildProvider.Draw(DrawTextState graphics, DrawContext positon)
    {
        if (Shape != null)
            Shape.DrawImpl(graphics, positon);
    }

    void IChildProvider.DrawMask(DrawTextState graphics, DrawContext positon)
    {
        return;
    }

    /// <summary>
    /// Only a ShapeObject can yield a picture; any other shape, or none, gives null.
    /// </summary>
    internal DocPicture CreatePicture(bool isGetFloatingItemFromTextWrap)
    {
        if (this.Shape is ShapeObject)
        {
            (this.Shape as ShapeObject as OwnerHolder).SetOwner(this.Owner);
            (this.Shape as ShapeObject).ParentContainer = this;
            // Owner and parent container are set first, so the shape is tied to this paragraph
            // when it builds its picture.
            return (this.Shape as ShapeObject).GetCloneShapePicture(isGetFloatingItemFromTextWrap);
        }
        return null;
    }
}
