/*
 * Holds a paragraph item that carries an image stream, an optional picture or shape, floating,
 * wrap and position settings, and its own image and hyperlink relation tables. CloneImpl
 * deep-copies the stream and hyperlink entries. CloneRelationsTo then moves those relations into a
 * target document: it re-registers each image in the target's Images collection, and it either
 * copies package targets along each hyperlink's '/'-separated path or clones the whole DOCX
 * package when the target has none. Sizing and drawing go to the shape when one is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ImageParagraph : ParagraphBase, ISizeProvider, IDocumentObject
{
    #region public override property

    /// <summary>
    /// Gets the type of this instance.
    /// </summary>
    /// <value></value>
    /// <returns>An <see cref="T:WelriTec.DocumentObjectType"></see></returns>
    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.XmlParaItem; }
    }

    internal DocPicture Picture()
    {
        return m_picture;
    }

    internal void SetPicture(DocPicture value)
    {
        m_picture = value;
    }

    internal ShapeBase Shape()
    {
        return m_shape;
    }

    internal void SetShape(ShapeBase value)
    {
        m_shape = value;
    }

    internal bool IsFloating()
    {
        return m_isFloating;
    }

    internal void SetIsFloating(bool value)
    {
        m_isFloating = value;
    }

    internal WrapFormat Wrapping()
    {
        return m_wrapping;
    }

    internal void SetWrapping(WrapFormat value)
    {
        m_wrapping = value;
    }

    internal PositionFormat Positioning()
    {
        return m_positioning;
    }

    internal void SetPositioning(PositionFormat value)
    {
        m_positioning = value;
    }

    internal Dictionary<string, ImageRelation> Images()
    {
        // Created on first access, so callers never get null and can add entries directly.
        if (m_images == null)
            m_images = new Dictionary<string, ImageRelation>();
        return m_images;
    }

    internal Dictionary<string, System.Collections.DictionaryEntry> Hyperlinks()
    {
        // Created on first access, like Images(), so this accessor never returns null.
        if (m_hyperlinks == null)
            m_hyperlinks = new Dictionary<string, System.Collections.DictionaryEntry>();
        return m_hyperlinks;
    }

    internal Stream ImageData()
    {
        return m_imageData;
    }

    internal Stream Thumbnail()
    {
        return m_thumbnail;
    }

    internal void SetThumbnail(Stream value)
    {
        m_thumbnail = value;
    }

    internal CharacterFormat CharFormat()
    {
        return m_itemCharFormat;
    }
    #endregion

    #region Constructor

    public ImageParagraph(Stream stream, IDocument doc)
        : base(doc as Document)
    {
        // The caller's stream reference is kept as is; CloneImpl is where a separate copy is made.
        m_imageData = stream;
        m_itemCharFormat = new CharacterFormat(doc);
    }

    internal void SetCharFormat(CharacterFormat charfomat)
    {
        // A null argument leaves the current format in place; otherwise a clone is stored, so
        // later edits to the caller's format do not reach this item.
        if (charfomat != null)
        {
            this.m_itemCharFormat = charfomat.Clone() as CharacterFormat;
        }
    }
    #endregion

    #region ICloneable Members

    protected override object CloneImpl()
    {
        ImageParagraph xptem = base.CloneImpl() as ImageParagraph;
        if (m_charFormat != null)
             xptem.CharFormat().ImportContainer(m_charFormat);
        // Cleared first so the clone never shares the original's stream; it stays null when the
        // original has no data.
        xptem.m_imageData = null;
        if (m_imageData != null)
            xptem.m_imageData = PackageWriter.CopyStream(m_imageData as MemoryStream);
        // A fresh dictionary is always assigned, so the clone and the original never share
        // hyperlink storage even when the original has none.
        xptem.m_hyperlinks = new Dictionary<string, System.Collections.DictionaryEntry>();
        if (m_hyperlinks != null)
        {
            foreach (string keys in m_hyperlinks.Keys)
            {
                System.Collections.DictionaryEntry entry = m_hyperlinks[keys];
                // Each entry is rebuilt so the clone's map holds its own entries;
                // CloneDocxPackageTo later rewrites them per target document.
                System.Collections.DictionaryEntry entryNew = new System.Collections.DictionaryEntry(entry.Key, entry.Value);
                xptem.Hyperlinks().Add(keys, entryNew);
            }
        }
        return xptem;
    }

    #endregion

    protected override void CreateLayoutInfo()
    {
        Layout = new LayoutOptions();
        // Line numbers are left unsuppressed only when a picture or shape is present; otherwise
        // the LayoutOptions defaults apply.
        if (Picture() != null || Shape() != null)
            Layout.IsSuppressLineNumbers = false;
    }

    internal override void CloneRelationsTo(Document doc, WelriTec.OwnerHolder nextOwner)
    {
        base.CloneRelationsTo(doc, nextOwner);
        if (Images().Count > 0)
        {
            // Keys are copied to an array so the loop can replace values without enumerating the
            // dictionary it is changing.
            string[] keys = new string[Images().Count];
            Images().Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                ImageRelation spPicture = Images()[keys[i]];
                // Images with raw bytes are reloaded from those bytes, others from their image
                // object; either way the stored relation is swapped for the one the target
                // document returns.
                if (spPicture.HasRawData())
                    spPicture = doc.Images.LoadImage(spPicture.ImageBytes, true);
                else
                    spPicture = doc.Images.AddImage(spPicture.GetImage());

                Images()[keys[i]] = spPicture;
            }
        }
        // If both documents have a package, only the targets reached by this item's hyperlinks are
        // copied across. If only the source has one, the whole package is cloned into the target.
        if (doc.DocxPackage != null)
        {
            if (Document.DocxPackage != null)
                CloneDocxPackageTo(doc);
        }
        else
        {
            if (Document.DocxPackage != null)
                doc.DocxPackage = Document.DocxPackage.Clone();
        }
    }

    private void CloneDocxPackageTo(Document nextDocument)
    {
        if (Hyperlinks().Count != 0)
        {
            string[] pairIDkeys = new string[Hyperlinks().Count];
            Hyperlinks().Keys.CopyTo(pairIDkeys, 0);
            for (int i = 0; i < pairIDkeys.Length; i++)
            {
                DictionaryEntry keyValuePair = Hyperlinks()[pairIDkeys[i]];
                // The hyperlink value is treated as a '/'-separated path: the leading segments
                // name nested parts below the PartName root, and the last segment names a target
                // file.
                string[] pathArray = keyValuePair.Value.ToString().Split('/');
                PackagePart sPackage = Document.DocxPackage.GetPart(XmlParseHelper.PartName);
                PackagePart dPackage = nextDocument.DocxPackage.GetPart(XmlParseHelper.PartName);
                string filePath = CloentoAttachedObject(sPackage, dPackage, pathArray, 0);
                // The last path segment is swapped for the name actually used in the destination,
                // which differs when CopyRelationTarget had to rename it to avoid a clash.
                keyValuePair.Value = keyValuePair.Value.ToString().Replace(pathArray[pathArray.Length - 1], filePath);
                // DictionaryEntry is a value type, so the modified copy must be written back or
                // the change is lost.
                Hyperlinks()[pairIDkeys[i]] = keyValuePair;
            }
        }
    }

    /// <summary>
    /// Walks name from index c, moving down matching child parts in source and destination
    /// together. Each key is the segment with the "xxxxl" suffix appended. The last segment is
    /// copied as a target and its possibly renamed file name is returned. The result is empty if c
    /// is already past the end.
    /// </summary>
    private string CloentoAttachedObject(PackagePart sourcePackage, PackagePart destinationPackage, string[] name, int c)
    {
        string fileName = string.Empty;
        for (int i = c; i < name.Length; i++)
        {
            if (i >= name.Length - 1)
            {
                fileName = CopyRelationTarget(sourcePackage, destinationPackage, name[i]);
                continue;
            }
            string key = name[i] + "xxxxl";
            // When the destination already has this child part, both cursors descend into it and
            // the rest of the path is handled by a recursive call whose result is returned at
            // once.
            if (destinationPackage.ChildParts().ContainsKey(key))
            {
                destinationPackage = destinationPackage.ChildParts()[key];
                sourcePackage = sourcePackage.ChildParts()[key];
                return CloentoAttachedObject(sourcePackage, destinationPackage, name, i + 1);
            }

            // A missing child part is cloned from the source with its targets cleared, so only
            // targets later reached by a path are copied in.
            PackagePart xmlPart = sourcePackage.ChildParts()[key].Clone();
            xmlPart.Targets().Clear();
            destinationPackage.ChildParts().Add(key, xmlPart);
            foreach (string relKey in xmlPart.Relations().Keys)
            {
                RelationPart s_part = xmlPart.Relations()[relKey];
                if (s_part.Content() != null
                    && s_part.Content().Length > 0)
                {

                    s_part.Content().Position = 0;
                    XmlReader s_reader = XmlReader.Create(s_part.Content());
                    Dictionary<string, System.Collections.DictionaryEntry> d_decalration = new Dictionary<string, System.Collections.DictionaryEntry>();
                    ReadRelations(s_reader, d_decalration);
                    foreach (System.Collections.DictionaryEntry declaration in d_decalration.Values)
                    {
                        // ReadRelations stores the relationship target as Key and the type as
                        // Value. Entries whose target equals "w:storeItemID" have their Value
                        // stripped of the suffix and followed as another path, starting from the
                        // current parent parts; that call's file name is discarded.
                        if ((string)(declaration.Key) == "w:storeItemID")
                        {
                            string value = ((string)declaration.Value).Replace("xxxxl", string.Empty);
                            string[] target = value.Split('/');
                            CloentoAttachedObject(sourcePackage, destinationPackage, target, 0);
                        }
                    }
                }
            }

            // Both cursors move into the child just handled so the next segment is looked up one
            // level deeper.
            destinationPackage = destinationPackage.ChildParts()[key];
            sourcePackage = sourcePackage.ChildParts()[key];
        }
        return fileName;

    }

    /// <summary>
    /// Fills declaration with Id mapped to (Target, Type) for every node that has all three
    /// attributes, reading until a node whose local name is EndTag. A document whose root is not
    /// RootTag is skipped whole. A repeated Id makes Dictionary.Add throw.
    /// </summary>
    private void ReadRelations(XmlReader docxXmlRelsReader, Dictionary<string, System.Collections.DictionaryEntry> declaration)
    {
        string key = null, relType = null, relTarget = null;
        docxXmlRelsReader.MoveToContent();
        if (docxXmlRelsReader.LocalName != XmlParseHelper.RootTag)
        {
            docxXmlRelsReader.ReadInnerXml();
            return;
        }
        do
        {
            docxXmlRelsReader.Read();
            key = docxXmlRelsReader.GetAttribute(XmlParseHelper.IdAttribute);
            relType = docxXmlRelsReader.GetAttribute(XmlParseHelper.TypeAttribute);
            relTarget = docxXmlRelsReader.GetAttribute(XmlParseHelper.TargetAttribute);
            if (key != null && relType != null && relTarget != null)
            {
                DictionaryEntry declareItem = new DictionaryEntry(relTarget, relType);
                declaration.Add(key, declareItem);
            }
        }
        while (docxXmlRelsReader.LocalName != XmlParseHelper.EndTag);
    }

    /// <summary>
    /// xPackage is the source and fromPackage the destination. A name not yet present is copied
    /// unchanged; a clashing name gets a numeric suffix.
    /// </summary>
    private string CopyRelationTarget(PackagePart xPackage, PackagePart fromPackage, string value)
    {
        string fileName = value;
        if (!fromPackage.Targets().ContainsKey(value))
        {
            fromPackage.Targets().Add(value, xPackage.Targets()[value].Clone());
            return fileName;
        }
        string extension = System.IO.Path.GetExtension(value);
        string name = value.Replace(extension, "");
        // The name is split into its stem and any trailing digits, which seed the counter. For
        // "image3.png", tName is "image" and lenIndex is 3, so "image3.png" is tried and, if
        // taken, "image4.png" follows. For "image.png", parsing "" fails, so lenIndex is 0 and
        // "image0.png" is tried first.
        string tName = name.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
        int lenIndex = 0;
        int.TryParse(name.Replace(tName, ""), out lenIndex);
        fileName = tName + lenIndex.ToString() + extension;
        // Counts up until the destination has no target of that name, so an existing target is
        // never overwritten.
        while (fromPackage.Targets().ContainsKey(fileName))
        {
            lenIndex++;
            fileName = tName + lenIndex.ToString() + extension;
        }
        RelationTarget target = xPackage.Targets()[value].Clone();
        target.SetName(fileName);
        fromPackage.Targets().Add(fileName, target);
        return fileName;
    }
    
    #region CustomObject Members

    /// <summary>
    /// Gets size of an element.
    /// </summary>
    /// <param name="g">Graphics instance, that may be used for size calculation.</param>
    /// <returns>Element's size (in points).</returns>
    public SizeF Measure(RenderContext g)
    {
        // The size comes only from the shape; with no shape the item measures as SizeF.Empty.
        if (this.Shape() != null)
        {
            return this.Shape().Size;
        }
        return SizeF.Empty;
    }

    /// <summary>
    /// Gets size of an element.
    /// </summary>
    /// <param name="g">Graphics instance, that may be used for size calculation.</param>
    SizeF ISizeProvider.GetSize(RenderContext g)
    {
        return this.Measure(g);
    }
    /// <summary>
    /// Draws the current element on the specified graphics.
    /// </summary>
    /// <param name="g">Graphics instance, that must be used for drawing.</param>
    /// <param name="origin">Element's drawing origin.</param>
    void IDrawable.Draw(RenderContext g, DrawBounds origin)
    {
        // Drawing is handed to the shape; with no shape nothing is drawn.
        if (this.Shape() != null)
        {
            this.Shape().DrawImpl(g, origin);
        }

    }
    /// <summary>
    /// Layouts the specified graphics.
    /// </summary>
    /// <param name="g">The g.</param>
    /// <param name="rect">The rectangle bounds.</param>
    void IDrawable.Arrange(RenderContext g, DrawBounds rect)
    {

    }
    #endregion
    internal DocPicture EnsureFloatingPicture(bool copyImage)
    {
        // Only a ShapeObject shape can produce a picture; any other shape, or no shape, gives
        // null.
        if ((Shape() as ShapeObject) != null)
        {
            // Owner and ParentContainer are set before CreatePicture, so the shape is attached to
            // this paragraph when the picture is created.
            this.Shape().SetOwner(Owner);
            (Shape() as ShapeObject).ParentContainer = this;
            return (Shape() as ShapeObject).CreatePicture(copyImage);
        }
        return null;
    }
}
