/*
 * Holds a paragraph item built around a raw stream, with an optional shape or picture, a character
 * format, an image table and a table of relation entries. Measuring and drawing go to the shape
 * when one is set, and GetPicture turns a ShapeObject into a picture. When the item is copied into
 * another document, CloneRelationsTo re-adds each image to that document and then walks each
 * relation path. Missing nested scopes are copied from the source package along the way. The last
 * segment of each path is renamed when its name is already taken in the target package.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class StreamParagraph : ParagraphBase, IMeasurable, IDocumentObject
{
    Stream stream;
    Stream buffer;
    CharacterFormat charFormat;
    DocPicture picture;
    ShapeBase shape;
    bool isFlagged;
    LayoutOptions options;
    ShapeMetrics metrics;
    Dictionary<string, DictionaryEntry> m_relationsList;
    Dictionary<string, PageEntry> m_imageList;
    internal DocPicture Picture { get { return picture; } set { picture = value; } }
    internal ShapeBase Shape { get { return shape; } set { shape = value; } }
    internal bool IsFlagged { get { return isFlagged; } set { isFlagged = value; } }
    internal LayoutOptions Options { get { return options; } set { options = value; } }
    internal ShapeMetrics Metrics { get { return metrics; } set { metrics = value; } }

    /// <summary>
    /// Created lazily on first read, so callers never see null; keys map to image entries that
    /// CloneRelationsTo replaces with entries owned by the target document.
    /// </summary>
    internal Dictionary<string, PageEntry> Pages
    {
        get
        {
            if (m_imageList == null)
                m_imageList = new Dictionary<string, PageEntry>();
            return m_imageList;
        }
    }
    internal Dictionary<string, DictionaryEntry> RelationsList
    {
        get
        {
            if (m_relationsList == null)
                m_relationsList = new Dictionary<string, DictionaryEntry>();
            return m_relationsList;
        }
    }
    internal Stream OriginalStream { get { return stream; } }
    internal Stream Buffer { get { return buffer; } set { buffer = value; } }
    internal CharacterFormat CharFormat { get { return charFormat; } }

    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.XmlParaItem; }
    }

    /// <summary>
    /// If doc is not a Document, the base constructor receives null, while the character format is
    /// still built from doc.
    /// </summary>
    public StreamParagraph(Stream stream, IDocument doc)
        : base(doc as Document)
    {
        this.stream = stream;
        charFormat = new CharacterFormat(doc);
    }

    /// <summary>
    /// A null format is ignored; otherwise a clone is stored, so later edits to the caller's format
    /// do not reach this item.
    /// </summary>
    internal void ApplyCharFormat(CharacterFormat format)
    {
        if (format != null)
        {
            charFormat = format.Clone() as CharacterFormat;
        }
    }
    protected override object CloneImpl()
    {
        StreamParagraph item = base.CloneImpl() as StreamParagraph;
        if (m_charFormat != null)
            item.CharFormat.ImportContainer(m_charFormat);
        // The clone gets its own dictionary, filled entry by entry from the source, so adding or
        // replacing relations on one item leaves the other untouched.
        item.m_relationsList = new Dictionary<string, DictionaryEntry>();
        if (this.m_relationsList != null)
        {
            foreach (string key in m_relationsList.Keys)
            {
                DictionaryEntry val = m_relationsList[key];
                DictionaryEntry copyVal = new DictionaryEntry(val.Key, val.Value);
                item.RelationsList.Add(key, copyVal);
            }
        }
        if (stream != null)
            item.stream = StreamUtil.CloneStream(this.stream as MemoryStream);
        return item;
    }

    protected override void CreateLayoutInfo()
    {
        // IsSkip is set to false only when a picture or shape exists; otherwise the layout keeps
        // whatever ParagraphLayout starts with.
        layoutInfo = new ParagraphLayout();
        if (this.Picture != null || Shape != null)
            layoutInfo.IsSkip = false;
    }
    internal override void CloneRelationsTo(Document doc, OwnerHolder owner)
    {
        base.CloneRelationsTo(doc, owner);
        if (Pages.Count > 0)
        {
            // Keys are copied to an array first because assigning Pages[key] while enumerating
            // Pages.Keys would invalidate the enumerator.
            string[] keys = new string[Pages.Count];
            Pages.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                PageEntry imageRel = Pages[keys[i]];
                // Linked images are re-added to the target by their URL, embedded ones by their
                // image data; either way the entry is swapped for the one the target document
                // returns.
                if (imageRel.IsLinked)
                    imageRel = doc.Images.Append(imageRel.NavigateUrl, true);
                else
                    imageRel = doc.Images.AppendImage(imageRel.GetImageData());
                Pages[keys[i]] = imageRel;
            }
        }
        // A target with no package simply receives a clone of the source package; relation paths
        // are rewritten only when both documents already have one.
        if (doc.DocxPackage == null)
        {
            if (Document.DocxPackage != null)
                doc.DocxPackage = Document.DocxPackage.Clone();
        }
        else if (Document.DocxPackage != null)
        {
            UpdateImageRelations(doc);
        }
    }

    private void UpdateImageRelations(Document doc)
    {
        if (RelationsList.Count == 0)
            return;
        string[] keys = new string[RelationsList.Count];
        RelationsList.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            DictionaryEntry copyValue = RelationsList[keys[i]];
            // The stored value is split on '/', and only its last segment is replaced with the
            // name returned by UpdateImageRelationsPath.
            string[] splitValue = copyValue.Value.ToString().Split('/');
            BookmarkScope tempPartsOriginal = Document.DocxPackage.GetParts(BookmarkStart.int_0(123));
            BookmarkScope tempPartsClone = doc.DocxPackage.GetParts(BookmarkStart.int_0(123));
            string dest = UpdateImageRelationsPath(tempPartsOriginal, tempPartsClone, splitValue, 0);
            copyValue.Value = copyValue.Value.ToString().Replace(splitValue[splitValue.Length - 1], dest);
            RelationsList[keys[i]] = copyValue;
        }
    }

    /// <summary>
    /// Walks relSplit one segment at a time in step through the source and clone scopes. Every
    /// segment but the last names a nested scope; the last names a relation, handled by
    /// CheckRelationType. An empty relSplit returns an empty string.
    /// </summary>
    private string UpdateImageRelationsPath(BookmarkScope tempPartsOriginal, BookmarkScope tempPartsClone, string[] relSplit, int splitIndex)
    {
        string temp = string.Empty;
        while (splitIndex < relSplit.Length)
        {
            if (splitIndex >= (relSplit.Length - 1))
            {
                temp = CheckRelationType(tempPartsOriginal, tempPartsClone, relSplit[splitIndex]);
            }
            else
            {
                string relName = relSplit[splitIndex] + BookmarkStart.int_0(0);
                // When the clone already has this nested scope, the walk descends into it and
                // recurses on the next segment, returning that result at once.
                if (tempPartsClone.TempRelationsList.ContainsKey(relName))
                {
                    tempPartsClone = tempPartsClone.TempRelationsList[relName];
                    tempPartsOriginal = tempPartsOriginal.TempRelationsList[relName];
                    temp = UpdateImageRelationsPath(tempPartsOriginal, tempPartsClone, relSplit, splitIndex + 1);
                    return temp;
                }

                // Otherwise the source's nested scope is copied into the clone with its relations
                // cleared, so CheckRelationType can re-add each one and rename any clashes.
                BookmarkScope tempPartClone = tempPartsOriginal.TempRelationsList[relName].Clone();
                tempPartClone.Relations.Clear();
                tempPartsClone.TempRelationsList.Add(relName, tempPartClone);
                // Each part with non-empty data is parsed, and each entry whose type matches is
                // followed recursively from the current pair of scopes.
                foreach (string relKey in tempPartClone.Parts.Keys)
                {
                    BookmarkNode ppg = tempPartClone.Parts[relKey];
                    if (ppg.DataStream != null && ppg.DataStream.Length > 0)
                    {
                        ppg.DataStream.Position = 0;
                        XmlReader xmlReader = XmlReader.Create(ppg.DataStream);
                        Dictionary<string, DictionaryEntry> relationShipDic = new Dictionary<string, DictionaryEntry>();
                        CreateDictionaryEntry(xmlReader, relationShipDic);
                        foreach (DictionaryEntry values in relationShipDic.Values)
                        {
                            if ((string)values.Key == BookmarkStart.int_0(0))
                            {
                                string[] splitPath = ((string)values.Value).Replace(BookmarkStart.int_0(0), string.Empty).Split('/');
                                UpdateImageRelationsPath(tempPartsOriginal, tempPartsClone, splitPath, 0);
                            }
                        }
                    }
                }
                // After copying, both cursors move into the nested scope so the loop continues
                // with the next segment.
                tempPartsClone = tempPartsClone.TempRelationsList[relName];
                tempPartsOriginal = tempPartsOriginal.TempRelationsList[relName];
            }
            splitIndex++;
        }

        return temp;
    }

    /// <summary>
    /// Fills relationsDic with relID mapped to (type, target). If the root element is not the
    /// expected one, that element is consumed and nothing is added.
    /// </summary>
    private void CreateDictionaryEntry(XmlReader reader, Dictionary<string, DictionaryEntry> relationsDic)
    {
        string relID = null;
        string target = null;
        string type = null;

        DictionaryEntry entry;
        reader.MoveToContent();
        if (reader.LocalName != BookmarkStart.int_0(0))
        {
            reader.ReadInnerXml();
            return;
        }
        do
        {
            reader.Read();
            relID = reader.GetAttribute(BookmarkStart.int_0(97));
            target = reader.GetAttribute(BookmarkStart.int_0(150));
            type = reader.GetAttribute(BookmarkStart.int_0(165));
            // Elements missing any of the three attributes are skipped; a repeated relID makes
            // Dictionary.Add throw.
            if (relID != null && target != null && type != null)
            {
                entry = new DictionaryEntry(type, target);
                relationsDic.Add(relID, entry);
            }
        }
        while (reader.LocalName != BookmarkStart.int_0(303));
    }

    /// <summary>
    /// Returns the name under which the source relation is stored in the clone: relName itself if
    /// free, otherwise the first free name with the same prefix and extension and a higher number.
    /// </summary>
    private string CheckRelationType(BookmarkScope tempPartsOriginal, BookmarkScope tempPartsClone, string relName)
    {
        BookmarkRef rel;
        string newTarget = relName;

        if (!tempPartsClone.Relations.ContainsKey(relName))
        {
            tempPartsClone.Relations.Add(relName, tempPartsOriginal.Relations[relName].Clone());
            return newTarget;
        }

        string extension = System.IO.Path.GetExtension(relName);
        string nameWithoutExtension = relName.Replace(extension, "");
        // Example: "image3.png" already taken gives extension ".png", prefix "image", number 3,
        // then tries "image3.png", "image4.png" and so on. A name with no trailing digits such as
        // "pic.png" fails the parse, so number stays 0 and "pic0.png" is tried first.
        string prefix = nameWithoutExtension.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });

        int number = 0;
        int.TryParse(nameWithoutExtension.Replace(prefix, ""), out number);
        newTarget = prefix + number.ToString() + extension;

        while (tempPartsClone.Relations.ContainsKey(newTarget))
        {
            number++;
            newTarget = prefix + number.ToString() + extension;
        }

        // The copied relation's NavigateUrl is set to the new name so that it matches the key
        // under which it is stored.
        rel = tempPartsOriginal.Relations[relName].Clone();
        rel.NavigateUrl = newTarget;
        tempPartsClone.Relations.Add(newTarget, rel);
        return newTarget;
    }

    /// <summary>
    /// Only a shape gives a size; without one the item measures as SizeF.Empty.
    /// </summary>
    public SizeF GetSize(MeasureContext context)
    {
        if (Shape != null)
            return Shape.Size;
        return SizeF.Empty;
    }

    SizeF IMeasurable.Measure(MeasureContext context)
    {
        return this.GetSize(context);
    }

    /// <summary>
    /// Without a shape nothing is drawn.
    /// </summary>
    void IRenderable.Draw(MeasureContext context, RenderTarget target)
    {
        if (Shape != null)
            Shape.DrawImpl(context, target);
    }

    void IRenderable.DrawDecorations(MeasureContext context, RenderTarget target)
    {
    }

    /// <summary>
    /// Owner and ParentContainer are set before CreatePicture so the new picture is attached to
    /// this item; any shape that is not a ShapeObject, including null, yields null.
    /// </summary>
    internal DocPicture GetPicture(bool initLayoutInfo)
    {
        if (this.Shape is ShapeObject)
        {
            this.Shape.SetOwner(this.Owner);
            (this.Shape as ShapeObject).ParentContainer = this;
            return (this.Shape as ShapeObject).CreatePicture(initLayoutInfo);
        }
        return null;
    }
}
