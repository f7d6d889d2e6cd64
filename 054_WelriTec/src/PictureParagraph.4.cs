/*
 * Represents a paragraph-level item that holds a shape or picture along with a raw source stream,
 * a map of string attributes and a set of image relations. Measuring and drawing pass through to
 * the Shape, and CreatePicture turns a ShapeObject into a DocPicture once it is attached to this
 * item. CloneImpl copies the source stream and rebuilds the attribute entries. CloneRelationsTo,
 * run when the item is cloned into another document, re-registers each image with that document's
 * image collection. If both documents have docx packages, it also copies the package files named
 * by each attribute path and rewrites that path when a file has to be renamed.
 */
using System;
using WelriTec.Formatting;
using WelriTec;
using WelriTec.Interface;
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using System.IO;
using System.Collections;
using System.Xml;
using WelriTec.Fields;
using System.Drawing;

/// <summary>
/// Represents optional XML that maps to individual paragraph in a Word document.
/// </summary>
internal class PictureParagraph : ParagraphBase, ILayoutMeasurable
{
	#region Fields

	/// <summary>
	/// Set only by the constructor; CloneImpl gives a clone its own copy.
	/// </summary>
	private Stream m_sourceStream;
	private CharacterFormat m_textFormat;
	/// <summary>
	/// Each entry's Value is a '/'-separated path into a package content tree whose last segment is
	/// a file name; CloneRelationsFromDocxPackageToDoc may rewrite that segment.
	/// </summary>
	private Dictionary<string, DictionaryEntry> m_attributes;
	private Dictionary<string, ImageData2> m_imageRelations;
	private Stream m_imageStream;
	private DocPicture m_picture;
	private ShapeBase m_shape;
	private bool m_isLayoutCreated;
	private LayoutData m_layoutInfo;
	private FormattingInfo m_formatting;
	private string m_text;
	private string m_title;
	private bool m_isHidden;
	#endregion
	#region Properties

	internal DocPicture Picture
	{
		get { return m_picture; }
		set { m_picture = value; }
	}

	internal ShapeBase Shape
	{
		get { return m_shape; }
		set { m_shape = value; }
	}

	internal bool IsLayoutCreated
	{
		get { return m_isLayoutCreated; }
		set { m_isLayoutCreated = value; }
	}

	internal LayoutData LayoutInfo
	{
		get { return m_layoutInfo; }
		set { m_layoutInfo = value; }
	}

	internal FormattingInfo Formatting
	{
		get { return m_formatting; }
		set { m_formatting = value; }
	}

	internal string Text
	{
		get { return m_text; }
		set { m_text = value; }
	}

	internal string Title
	{
		get { return m_title; }
		set { m_title = value; }
	}

	internal bool IsHidden
	{
		get { return m_isHidden; }
		set { m_isHidden = value; }
	}

	/// <summary>
	/// Created on first access, so callers never get null; even reading Count here creates an empty
	/// dictionary.
	/// </summary>
	internal Dictionary<string, ImageData2> ImageRelations
	{
		get
		{
			if (m_imageRelations == null)
				m_imageRelations = new Dictionary<string, ImageData2>();
			return m_imageRelations;
		}
	}

	internal Dictionary<string, DictionaryEntry> Attributes
	{
		get
		{
			if (m_attributes == null)
				m_attributes = new Dictionary<string, DictionaryEntry>();
			return m_attributes;
		}
	}

	internal Stream SourceStream
	{
		get { return m_sourceStream; }
	}

	internal Stream ImageStream
	{
		get { return m_imageStream; }
		set { m_imageStream = value; }
	}

	internal CharacterFormat TextFormat
	{
		get { return m_textFormat; }
	}

	/// <summary>
	/// Gets the document object.
	/// </summary>
	public override DocumentObjectType ObjectType
	{
		get { return DocumentObjectType.XmlParaItem; }
	}
	#endregion
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the PictureParagraph class.
    /// </summary>
    /// <param name="doc">The document.</param>
    public PictureParagraph(Stream stream, IDocument doc)
        : base(doc as Document)
    {
        this.m_sourceStream = stream;
        // Starts as a fresh CharacterFormat for doc until CopyFormatFrom replaces it.
        this.m_textFormat = new CharacterFormat(doc);
    }
	#endregion
	#region Internal Methods

	/// <summary>
	/// Set text format.
	/// </summary>
	/// <param name="charFormat">Character format.</param>
	internal void CopyFormatFrom(CharacterFormat charFormat)
	{
		// A null argument keeps the current format; otherwise a deep clone is stored, so later
		// edits to the argument do not reach this item.
		if (charFormat != null)
			m_textFormat = charFormat.DeepClone() as CharacterFormat;
	}

	internal DocPicture CreatePicture(bool flag)
	{
		// Returns null when Shape is null or is not a ShapeObject.
		ShapeObject shapeObject = this.Shape as ShapeObject;
		if (shapeObject == null)
			return null;

		// Owner and parent container are assigned before ConvertToPicture runs; flag is passed
		// through unchanged.
		this.Shape.SetOwner(this.Owner);
		shapeObject.ParentContainer = this;
		return shapeObject.ConvertToPicture(flag);
	}

	#endregion

	#region Layout

	public SizeF MeasureSize(RenderContext context)
	{
		// An item with no shape measures as SizeF.Empty and so takes no space.
		if (this.Shape != null)
			return this.Shape.Size;
		return SizeF.Empty;
	}

	SizeF ILayoutMeasurable.Measure(RenderContext context)
	{
		return this.MeasureSize(context);
	}

	void CellLayout.Draw(RenderContext context, LayoutNode node)
	{
		if (this.Shape != null)
			this.Shape.DrawImpl(context, node);
	}

	/// <summary>
	/// Nothing is drawn in the second pass.
	/// </summary>
	void CellLayout.DrawAfter(RenderContext context, LayoutNode node)
	{
	}

	#endregion

    #region ICloneable Members

    protected override object CloneImpl()
    {
        PictureParagraph item = base.CloneImpl() as PictureParagraph;
        if (this.m_charFormat != null)
            item.TextFormat.ImportContainer(this.m_charFormat);

        // The test is on the clone's stream from the base clone, but the copy is made from this
        // instance's stream cast to MemoryStream.
        if (null != item.m_sourceStream)
        {
            item.m_sourceStream = StreamConverter.CopyMemory((m_sourceStream as MemoryStream));
        }

        // The clone always gets a new dictionary, even when this instance has none, so the two
        // never share one. Casting each key and value to string throws InvalidCastException for
        // non-string entries.
        item.m_attributes = new Dictionary<string, DictionaryEntry>();
        if (null != this.m_attributes)
        {
            foreach (string key in this.m_attributes.Keys)
            {
                DictionaryEntry dic = this.m_attributes[key];
                DictionaryEntry dicNew = new DictionaryEntry((string)dic.Key, (string)dic.Value);
                item.Attributes.Add(key, dicNew);
            }                
        }

        return item;
    }

    #endregion

    #region Layout info
    protected override void CreateLayoutInfo()
    {
        this.Layout = new DocumentContainer();

        // IsSkip is cleared only when there is a picture or shape; otherwise the container keeps
        // its default.
        if (this.Picture != null || this.Shape != null)
            this.Layout.IsSkip = false;
    }

    #endregion
    #region Clone core methods
    internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
    {
        // Order matters: base relations first, then images, then the package, then package
        // contents.
        base.CloneRelationsTo(doc, nextOwner);

        if (this.ImageRelations.Count > 0)
        {
            // Keys are copied to an array first so that entries can be replaced while looping.
            string[] keyCollection = new string[this.ImageRelations.Count];
            this.ImageRelations.Keys.CopyTo(keyCollection, 0);

            for (int i = 0; i < keyCollection.Length; i++)
            {
                ImageData2 image = this.ImageRelations[keyCollection[i]];
                // Imported images are cloned from their ImageRecord, others from their raw data;
                // the result replaces the entry under the same key.
                if (image.IsImported)
                {
                    image = doc.Images.ClonePicutreFoImportCustomPara(image.ImageRecord, true);
                }
                else
                {
                    image = doc.Images.ClonePictureFoCustomPara(image.GetImageData());
                }

                this.ImageRelations[keyCollection[i]] = image;
            }
        }

        // If the target has no package it receives a clone of this one, so the next condition also
        // holds and contents are copied in that case too.
        if (doc.DocxPackage == null && this.Document.DocxPackage != null)
        {
            doc.DocxPackage = this.Document.DocxPackage.Clone();
        }

        if (doc.DocxPackage != null && this.Document.DocxPackage != null)
        {
            this.CloneRelationsFromDocxPackageToDoc(doc);
        }
    }

    private void CloneRelationsFromDocxPackageToDoc(Document doc)
    {
        // With no attributes there is nothing to copy.
        if (this.Attributes.Count == 0)
        {
            return;
        }

        // The same value selects the content tree name in both packages.
        int p = 11;

        string[] keyCollection = new string[this.Attributes.Count];
        this.Attributes.Keys.CopyTo(keyCollection, 0);

        for (int i = 0; i < keyCollection.Length; i++)
        {
            DictionaryEntry de = this.Attributes[keyCollection[i]];
            string[] root = de.Value.ToString().Split('/');
            ContentTree sourceTree = this.Document.DocxPackage.GetContentTree(BookmarkStart.b("", p));
            ContentTree targetTree = doc.DocxPackage.GetContentTree(BookmarkStart.b("", p));
            string rootStr = this.DoCloneContents(sourceTree, targetTree, root, 0);

            // Replace swaps every occurrence of the old file name in the value, not only the last
            // segment. For example, a path ending "image1.png" becomes "image3.png" when the
            // target already holds image1.png and image2.png.
            de.Value = de.Value.ToString().Replace(root[root.Length - 1], rootStr);
            this.Attributes[keyCollection[i]] = de;
        }
    }

    /// <summary>
    /// Walks the path segments from index leaf. Every segment but the last names a folder, and the
    /// last names the file to copy. The file's final name is returned.
    /// </summary>
    private string DoCloneContents(ContentTree source, ContentTree target, string[] content, int leaf)
    {
        string ret = string.Empty;

        for (int i = leaf; i < content.Length; i++)
        {
            // Only the final segment sets the result.
            if (i >= content.Length - 1)
            {
                ret = this.CloneContents(source, target, content[i]);
                continue;
            }

            string tmp = content[i] + BookmarkStart.b("", 3);

            // An existing target folder is entered, and the walk recurses from the next segment
            // and returns that result directly.
            if (target.Folders.ContainsKey(tmp))
            {
                target = target.Folders[tmp];
                source = source.Folders[tmp];
                return this.DoCloneContents(source, target, content, i + 1);
            }

            // A missing folder is cloned from the source with its files cleared, so only the files
            // reached through paths are copied later.
            ContentTree copyPart = source.Folders[tmp].Clone();
            copyPart.Files.Clear();
            target.Folders.Add(tmp, copyPart);

            foreach (string key in copyPart.Entries.Keys)
            {
                NamedNode node = copyPart.Entries[key];
                // Entries without content are skipped.
                if (node.Stream == null || node.Stream.Length <= 0)
                    continue;

                // The stream is rewound because it may have been read before.
                node.Stream.Position = 0;
                XmlReader xr = XmlReader.Create(node.Stream);
                Dictionary<string, DictionaryEntry> dic = new Dictionary<string, DictionaryEntry>();
                this.GetValueProperty(xr, dic);

                foreach (DictionaryEntry de in dic.Values)
                {
                    string name = (string)de.Key;

                    // Matching property values are treated as further paths and copied from the
                    // current level; the results of these nested copies are ignored.
                    if (name == BookmarkStart.b("", 3))
                    {
                        string value = ((string)de.Value).Replace(BookmarkStart.b("", 3), string.Empty);
                        string[] conts = value.Split('/');
                        this.DoCloneContents(source, target, conts, 0);
                    }
                }
            }

            target = target.Folders[tmp];
            source = source.Folders[tmp];
        }

        return ret;
    }


    /// <summary>
    /// Fills dic only when the root element has the expected local name; otherwise it consumes the
    /// inner XML and returns with dic empty.
    /// </summary>
    private void GetValueProperty(XmlReader xr, Dictionary<string, DictionaryEntry> dic)
    {
        int p = 3;

        xr.MoveToContent();
        if (xr.LocalName != BookmarkStart.b("", p))
        {
            xr.ReadInnerXml();
            return;
        }

        string key = null, value = null, type = null;
        // Reads nodes until one with the root's local name appears again. An entry is added only
        // when all three attributes are present, with type as Key and value as Value. A duplicate
        // key makes Add throw ArgumentException.
        do
        {
            xr.Read();
            key = xr.GetAttribute(BookmarkStart.b("", p));
            value = xr.GetAttribute(BookmarkStart.b("", p));
            type = xr.GetAttribute(BookmarkStart.b("", p));
            if ((key != null) && (value != null) && (type != null))
            {
                DictionaryEntry de = new DictionaryEntry(type, value);
                dic.Add(key, de);
            }
        }
        while (xr.LocalName != BookmarkStart.b("", p));
    }

    private string CloneContents(ContentTree source, ContentTree target, string currentFileName)
    {
        string retValue = currentFileName;

        // A name that is free in the target is kept as is, and its companion entry, named with the
        // suffix from BookmarkStart.b, is copied too.
        if (!target.Files.ContainsKey(currentFileName))
        {
            target.Files.Add(currentFileName, source.Files[currentFileName].Clone());

            string copyName = currentFileName + BookmarkStart.b("", 10);
            this.CopyFilesToNewPackagePart(source, target, copyName, copyName);

            return retValue;
        }

        string extion = Path.GetExtension(currentFileName);
        string originFileName = currentFileName.Replace(extion, "");

        // Trailing digits are stripped to form the base name. With no digits, TryParse leaves
        // index at 0, so "chart.xml" is first retried as "chart0.xml".
        string baseName = originFileName.TrimEnd("0123456789".ToCharArray());
        int index = 0;
        int.TryParse(originFileName.Replace(baseName, ""), out index);
        retValue = baseName + index.ToString() + extion;

        // The index climbs until it finds a name not used in the target.
        while (target.Files.ContainsKey(retValue))
        {
            index++;
            retValue = baseName + index.ToString() + extion;
        }

        BookmarkRef file = source.Files[currentFileName].Clone();
        file.Name = retValue;
        target.Files.Add(retValue, file);

        string oldName = currentFileName + BookmarkStart.b("", 10);
        string newName = retValue + BookmarkStart.b("", 10);
        this.CopyFilesToNewPackagePart(source, target, oldName, newName);

        return retValue;
    }

    /// <summary>
    /// Copies only the first source entry whose key ends with oldName, renaming that part to
    /// newName. It returns after this first match even when the target already had the renamed
    /// entry and nothing was added.
    /// </summary>
    private void CopyFilesToNewPackagePart(ContentTree source, ContentTree target, string oldName, string newName)
    {
        foreach (KeyValuePair<string, NamedNode> name in source.Entries)
        {
            if (!name.Key.EndsWith(oldName)) continue;

            NamedNode node = (NamedNode)name.Value.Clone();
            node.Name = name.Key.Replace(oldName, newName);

            if (!target.Entries.ContainsKey(node.Name))
            {
                target.Entries.Add(node.Name, node);
            }

            return;
        }
    }

    #endregion
}
