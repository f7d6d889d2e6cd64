/*
 * Represents a paragraph item holding a raw content stream with an optional picture or shape, its
 * placement, wrapping and character format. It also keeps two lazily created maps: image
 * references keyed by name, and XML attributes whose values are slash-separated relation paths.
 * When the item is copied into another document, CloneRelationsTo re-registers each referenced
 * image in the target document. It clones the source package onto the target if the target has
 * none, then walks each attribute path through package folders, copying what is missing and
 * renaming colliding files. Layout, sizing and drawing depend only on whether a picture or shape
 * is set.
 */
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields.Shape;
using WelriTec.Fields;

internal class XmlParagraphItem : ParagraphBase, IPictureContainer, IDocumentObject {
    private Stream contentStream;
    private CharacterFormat charFormat;
    private Dictionary<string, DictionaryEntry> m_xmlAttributes;
    private Dictionary<string, PageEntry> m_imageReferences;
    private Stream msContentStream;
    private DocPicture picture;
    private ShapeBase shape;
    private bool isShapeAnchored;
    private PlacementInfo placement;
    private Spacing textWrap;
    private string imageName;
    private string description;
    private bool isHidden;

	/// <summary>
	/// Gets or sets the picture.
	/// </summary>
	///<value>The picture.</value>
    internal DocPicture Picture
    {
        get { return picture; }
        set { picture = value; }
    }
    /// <summary>
    /// Gets or sets the shape.
    /// </summary>
    /// <value>The shape.</value>
    internal ShapeBase Shape
	{
		get { return shape; }
		set { shape = value; }
    }
    /// <summary>
    /// Gets or sets a value indicating whether the shape is anchored.
    /// </summary>
    ///<value><c>true</c> if the shape is anchored; otherwise, <c>false</c>.</value>
	internal bool IsShapeAnchored
	{
		get { return isShapeAnchored; }
		set { isShapeAnchored = value; }
	}
	/// <summary>
	/// Gets or sets the placement.
	/// </summary>
	///<value>The placement.</value>
	internal PlacementInfo Placement
	{
		get { return placement; }
		set { placement = value; }
	}
	/// <summary>
	/// Gets or sets the text wrapping.
	/// </summary>
	///<value>The text wrapping.</value>
	internal Spacing TextWrap
	{
		get { return textWrap; }
		set { textWrap = value; }
	}

	/// <summary>
	/// Gets or sets the name of the image.
	/// </summary>
	/// <value>The name of the image.</value>
	internal string ImageName
	{
		get { return imageName; }
        set { imageName = value; }
    }
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description.</value>
    internal string Description
    {
        get { return description; }
        set { description = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this item is hidden.
    /// </summary>
    /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    /// <summary>
    /// Created on first access, so reading Count never fails on a fresh item; CloneRelationsTo
    /// replaces each value with the entry registered in the target document.
    /// </summary>
    internal Dictionary<string, PageEntry> ImageReferences
    {
        get
        {
            if (m_imageReferences == null)
                m_imageReferences = new Dictionary<string, PageEntry>();
            return m_imageReferences;
        }
    }

    /// <summary>
    /// Created on first access; each entry's Value holds a path of segments separated by '/', whose
    /// last segment CloneSubDocumentsRelations rewrites when the item moves to another document.
    /// </summary>
    internal Dictionary<string, DictionaryEntry> XmlAttributes
    {
        get
        {
            if (m_xmlAttributes == null)
                m_xmlAttributes = new Dictionary<string, DictionaryEntry>();
            return m_xmlAttributes;
        }
    }


	/// <summary>
	/// Gets the XML stream.
	/// </summary>
	/// <value>The XML stream.</value>
	internal Stream ImageData
	{
		// Returns the stream passed to the constructor, which is separate from ContentStream with
		// its own field and setter.
		get { return contentStream; }
	}

	/// <summary>
	/// Gets or sets the content stream.
	/// </summary>
	/// <value>The content stream.</value>
	internal Stream ContentStream
	{
		get { return msContentStream; }
		set { msContentStream = value; }
	}

	/// <summary>
	/// Gets the character format.
	/// </summary>
	/// <value>The character format.</value>
	internal CharacterFormat CharFormat
	{
		get { return charFormat; }
	}

	/// <summary>
	/// Gets the type of the entity.
	/// </summary>
	/// <value></value>
	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.XmlParaItem; }
	}

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="XmlParagraphItem"/> class.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <param name="document">The document.</param>
    public XmlParagraphItem(System.IO.Stream stream, WelriTec.Interface.IDocument document)
		: base(document as Document)
	{
		contentStream = stream;
		charFormat = new CharacterFormat(document);
	}

	#endregion

	#region Methods

    internal void ApplyCharFormat(CharacterFormat charFormat)
	{
		// A null argument leaves the current format in place; otherwise the stored value is the
		// result of CloneFormat rather than the caller's instance.
		if (charFormat != null)
            this.charFormat = charFormat.CloneFormat() as CharacterFormat;
	}


	protected override object CloneImpl()
	{
		// Starts from the base clone and then rebuilds the parts that must not be shared with this
		// item.
		XmlParagraphItem xmlPara = base.CloneImpl() as XmlParagraphItem;

		if (m_charFormat != null)
			xmlPara.CharFormat.ImportContainer(m_charFormat);

		// Only when the clone already holds a content stream is it replaced by a copy of this
		// item's stream, made through StreamFactory and treated as a MemoryStream.
		if (xmlPara.contentStream != null)
			xmlPara.contentStream = StreamFactory.CloneStream(contentStream as MemoryStream);
        // The clone always receives its own attribute map, so rewriting attributes on it leaves
        // this map untouched; each entry is rebuilt from its key and value cast to string.
        xmlPara.m_xmlAttributes = new Dictionary<string, DictionaryEntry>();
        if (m_xmlAttributes != null)
        {
            foreach (string key in m_xmlAttributes.Keys)
            {
                DictionaryEntry entry = m_xmlAttributes[key];
                DictionaryEntry clonedEntry = new DictionaryEntry((string)entry.Key, (string)entry.Value);
                xmlPara.XmlAttributes.Add(key, clonedEntry);
            }

        }

		return xmlPara;
	}

	protected override void CreateLayoutInfo()
	{
        // A fresh layout state is created on every call; IsSkip is set to false only when a
        // picture or shape exists, otherwise LayoutState keeps its own default.
        this.layoutInfo = new LayoutState();

        if (this.Picture != null)
		{
			this.layoutInfo.IsSkip = false;
		}
        else if (this.Shape != null)
        {
             this.layoutInfo.IsSkip = false;
        }
	}

	/// <summary>
	/// Clones the relations to.
	/// </summary>
	/// <param name="doc">The doc.</param>
	internal override void CloneRelationsTo(Document doc, OwnerHolder ownerHolder)
    {
        base.CloneRelationsTo(doc, ownerHolder);
        // Keys are copied to an array first, so the loop can replace values without enumerating
        // the dictionary it modifies.
        if (ImageReferences.Count > 0)
        {

            string[] names = new string[ImageReferences.Count];
            ImageReferences.Keys.CopyTo(names, 0);
            for (int i = 0; i < names.Length; i++)
            {
                PageEntry item = ImageReferences[names[i]];
                // Entries with raw bytes are added by bytes and others by a copy of their image;
                // the entry returned by the target's collection replaces the original under the
                // same name.
                if (item.HasImageBytes())
                    item = doc.Images.AddImageBytes(item.imageBytes, true);
                else
                    item = doc.Images.AddImageCopy(item.GetImage());

				ImageReferences[names[i]] = item;
            }
        }
        // If the target has no package but the source does, the source package is cloned into it,
        // and the next check then holds, so sub-document relations are copied too.
        if (doc.DocxPackage == null && this.Document.DocxPackage != null)
        {
            doc.DocxPackage = this.Document.DocxPackage.Clone();
        }
        if (doc.DocxPackage != null && this.Document.DocxPackage != null)
        {
            CloneSubDocumentsRelations(doc);
        }

    }

    /// <summary>
    /// For each attribute, splits its value on '/', starts both walks at the same named folder of
    /// each package, copies the chain and final file into the target, and swaps the last segment
    /// for the file name used there.
    /// </summary>
    private void CloneSubDocumentsRelations(Document doc)
    {
        if (XmlAttributes.Count == 0)
            return;

        string[] attachmentNames = new string[XmlAttributes.Count];
        XmlAttributes.Keys.CopyTo(attachmentNames, 0);

        for (int i = 0; i < attachmentNames.Length; i++)
        {
            DictionaryEntry sourceAttachment = XmlAttributes[attachmentNames[i]];
            string[] relationIDs = sourceAttachment.Value.ToString().Split(new char[] { '/' });

            PartContainer srcSubPackagePart = this.Document.DocxPackage.GetFolder(WelriTec.BookmarkStart.GetString("", 15));
            PartContainer destiSubPackagePart = doc.DocxPackage.GetFolder(WelriTec.BookmarkStart.GetString("", 15));

            string destiAttachmentValue = MakeReferenceRelationsAffected(srcSubPackagePart, destiSubPackagePart,
                relationIDs, 0);

            sourceAttachment.Value = sourceAttachment.Value.ToString().Replace(relationIDs[relationIDs.Length - 1],
                destiAttachmentValue);

            // DictionaryEntry is a struct, so the changed copy must be stored back under its key
            // for the new value to persist.
            XmlAttributes[attachmentNames[i]] = sourceAttachment;
        }
    }

    /// <summary>
    /// Walks relationIDs from index; each non-final segment joined with a fixed suffix names a
    /// child folder. If the target already has it, both cursors descend and the walk recurses from
    /// the next segment. Otherwise the source folder is cloned without files and added, and chunks
    /// found in its relation streams are followed as new paths before descending. The final segment
    /// is copied as a file and its target name returned; if index is past the end, the empty string
    /// is returned.
    /// </summary>
    private string MakeReferenceRelationsAffected(PartContainer srcPackagePart, PartContainer destPackagePart, string[] relationIDs, int index)
    {
        string destAttachmentValue = string.Empty;
        for (int i = index; i < relationIDs.Length; i++)
        {
            // The last segment is a file name rather than a folder, and since i is the final
            // index, continue ends the loop.
            if (i >= relationIDs.Length - 1)
            {
                destAttachmentValue = MakeRelsAffectedByIDs(srcPackagePart, destPackagePart, relationIDs[i]);
                continue;
            }

            string srcID = string.Concat(relationIDs[i], WelriTec.BookmarkStart.GetString("", 17));
            if (destPackagePart.GetFolders().ContainsKey(srcID))
            {
                destPackagePart = destPackagePart.GetFolders()[srcID];
                srcPackagePart = srcPackagePart.GetFolders()[srcID];
                return MakeReferenceRelationsAffected(srcPackagePart, destPackagePart, relationIDs, i + 1);
            }

            PartContainer destFolder = srcPackagePart.GetFolders()[srcID].CloneContainer();
            // Files are cleared so that only files reached through a path, via
            // MakeRelsAffectedByIDs, end up in the new folder.
            destFolder.GetFiles().Clear();
            destPackagePart.GetFolders().Add(srcID, destFolder);
            foreach (string relationName in destFolder.GetRelations().Keys)
            {
                NamedPart relation = destFolder.GetRelations()[relationName];
                // Missing or empty relation streams are skipped; others are rewound so parsing
                // starts at the beginning regardless of earlier reads.
                if (relation.GetStream() == null || relation.GetStream().Length <= 0)
                    continue;

                relation.GetStream().Position = 0;
                XmlReader reader = XmlReader.Create(relation.GetStream());
                Dictionary<string, DictionaryEntry> chunks = new Dictionary<string, DictionaryEntry>();
                ReadAlternateChunksInnerText(reader, chunks);
                foreach (DictionaryEntry chunk in chunks.Values)
                {
                    string chunkType = (string)chunk.Key;
                    // Only chunks whose key equals the suffix are followed; the suffix is stripped
                    // from the value and the rest split on '/', and the returned name is discarded
                    // because only the copying matters here.
                    if (chunkType != WelriTec.BookmarkStart.GetString("", 17))
                        continue;
                    string target = ((string)chunk.Value).Replace(WelriTec.BookmarkStart.GetString("", 17), string.Empty);
                    MakeReferenceRelationsAffected(srcPackagePart, destPackagePart, target.Split(new char[] { '/' }), 0);
                }
            }

            destPackagePart = destPackagePart.GetFolders()[srcID];
            srcPackagePart = srcPackagePart.GetFolders()[srcID];
        }

        return destAttachmentValue;
    }

    /// <summary>
    /// Moves to the root element; if it is not the expected one its content is consumed and nothing
    /// is added. Otherwise nodes are read one by one, adding an entry keyed by id with extension as
    /// Key and type as Value whenever all three attributes are present, until the expected element
    /// name comes up again. A repeated id makes Add throw.
    /// </summary>
    private void ReadAlternateChunksInnerText(XmlReader reader, Dictionary<string, DictionaryEntry> containedAlternateChunks)
    {
        reader.MoveToContent();
        if (reader.LocalName != WelriTec.BookmarkStart.GetString("", 19))
        {
            reader.ReadInnerXml();
            return;
        }

        string id = null;
        string type = null;
        string extension = null;
        do
        {
            reader.Read();
            id = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 19));
            type = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 19));
            extension = reader.GetAttribute(WelriTec.BookmarkStart.GetString("", 19));
            if (id != null && type != null && extension != null)
            {
                DictionaryEntry entry = new DictionaryEntry(extension, type);
                containedAlternateChunks.Add(id, entry);
            }
        }
        while (reader.LocalName != WelriTec.BookmarkStart.GetString("", 19));
    }

    /// <summary>
    /// Copies fileName into the target and returns the name used. On a collision, the non-digit
    /// prefix is kept and its trailing number counted up: with img3.png taken, img3.png is tried
    /// first, then img4.png, img5.png until free. A name without digits such as logo.png parses as
    /// 0, so logo0.png is tried first. The matching relation part, named after the file plus a
    /// fixed suffix, is copied under the new name.
    /// </summary>
    private string MakeRelsAffectedByIDs(PartContainer srcPackagePart, PartContainer destPackagePart, string fileName)
    {
        string destFileName = fileName;
        if (destPackagePart.GetFiles().ContainsKey(fileName))
        {
            string extension = Path.GetExtension(fileName);
            string nameWithoutExtension = fileName.Replace(extension, "");
            string prefix = nameWithoutExtension.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            int number = 0;
            int.TryParse(nameWithoutExtension.Replace(prefix, ""), out number);
            destFileName = string.Concat(prefix, number.ToString(), extension);
            while (destPackagePart.GetFiles().ContainsKey(destFileName))
            {
                number++;
                destFileName = string.Concat(prefix, number.ToString(), extension);
            }

            PartReference file = srcPackagePart.GetFiles()[fileName].ClonePart();
            file.SetName(destFileName);
            destPackagePart.GetFiles().Add(destFileName, file);
            CopyRelationParts(srcPackagePart, destPackagePart,
                string.Concat(fileName, WelriTec.BookmarkStart.GetString("", 12)),
                string.Concat(destFileName, WelriTec.BookmarkStart.GetString("", 12)));
        }
        else
        {
            destPackagePart.GetFiles().Add(fileName, srcPackagePart.GetFiles()[fileName].ClonePart());
            string relationName = string.Concat(fileName, WelriTec.BookmarkStart.GetString("", 12));
            CopyRelationParts(srcPackagePart, destPackagePart, relationName, relationName);
        }
        return destFileName;
    }

    /// <summary>
    /// Copies the first source relation whose key ends with oldName, renamed by replacing oldName
    /// with newName, unless the target already has that name; the method returns after that first
    /// match, so at most one relation is copied.
    /// </summary>
    private void CopyRelationParts(PartContainer srcPackagePart, PartContainer destPackagePart, string oldName, string newName)
    {
        foreach (KeyValuePair<string, NamedPart> pair in srcPackagePart.GetRelations())
        {
            if (!pair.Key.EndsWith(oldName))
                continue;

            NamedPart relation = (NamedPart)pair.Value.ClonePart();
            relation.SetName(pair.Key.Replace(oldName, newName));
            if (!destPackagePart.GetRelations().ContainsKey(relation.GetName()))
                destPackagePart.GetRelations().Add(relation.GetName(), relation);
            return;
        }
    }
	#endregion

	#region IShapeDrawer Members

	/// <summary>
	/// Calculates the size.
	/// </summary>
	/// <param name="graphics">The graphics.</param>
	/// <returns></returns>
	public SizeF GetSize(GraphicsProvider graphics)
	{
		// Size comes from the shape alone and graphics is not used; with no shape the item
		// measures as empty.
		return this.Shape != null?this.Shape.Size:SizeF.Empty;
    }

    /// <summary>
    /// Draws the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="target">The render target.</param>
    void CellFormat2.Draw(GraphicsProvider graphics, RenderTarget target)
	{
        // Drawing is delegated to the shape; with no shape nothing is drawn.
        if (this.Shape != null)
            this.Shape.DrawImpl(graphics, target);
    }
    /// <summary>
    /// Arranges the specified graphics.
    /// </summary>
    /// <param name="graphics">The graphics.</param>
    /// <param name="target">The render target.</param>
    void CellFormat2.Arrange(GraphicsProvider graphics, RenderTarget target)
	{
	}
	#endregion
    /// <summary>
    /// Converts the shape to a picture.
    /// </summary>
    /// <param name="makeClone"></param>
    /// <returns></returns>
    internal DocPicture ToPicture(bool makeClone)
    {
        // Only a ShapeObject is converted, with its owner and parent container set before
        // CreatePicture runs; any other shape, or none, returns null.
        if (Shape is ShapeObject)
        {
            Shape.SetOwner(Owner);
            (Shape as ShapeObject).ParentContainer = this;
            return (Shape as ShapeObject).CreatePicture(makeClone);
        }
        return null;
    }
}
