using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

using System.Collections.Generic;
using System.Drawing;
using System.Collections;

/// <summary>
/// Represent a custom xml paragraph item in XmlPara
/// </summary>
class ShapeParagraph : ParagraphBase, IMeasurable, IDocumentObject
{
    private Dictionary<string, EmbeddedImage> images;
    private Dictionary<string, DictionaryEntry> links;
    private Stream innerStream;
    private Stream xmlContent;
    private CharacterFormat charFormat;

    /// <summary>
    /// Gets or sets the doc picture
    /// </summary>
    /// <value>The doc picture.</value>
    internal DocPicture Picture { get; set; }
    /// <summary>
    /// Gets or sets the custom shape.
    /// </summary>
    /// <value>The custom shape.</value>
    internal ShapeBase Shape { get; set; }
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="ShapeParagraph"/> is floating.
    /// </summary>
    /// <value><c>true</c> if floating; otherwise, <c>false</c>.</value>
    internal bool IsFloating { get; set; }
    /// <summary>
    /// Gets or sets the layout information of the item.
    /// </summary>
    /// <value>The layout information.</value>
    internal ShapeLayoutInfo LayoutInfo { get; set; }
    /// <summary>
    /// Gets or sets the formatting of the item.
    /// </summary>
    /// <value>The formatting.</value>
    internal ShapeSpacing Formatting { get; set; }
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>The title.</value>
    internal string Title { get; set; }
    /// <summary>
    /// Gets or sets the alias.
    /// </summary>
    /// <value>The alias.</value>
    internal string Alias { get; set; }

    internal bool IsHidden { get; set; }
    /// <summary>
    /// Gets the images of the xml para item.
    /// </summary>
    /// <value>The images.</value>
    internal Dictionary<string, EmbeddedImage> Relationships
    {
        get
        {
            if (images == null)
            {
                images = new Dictionary<string, EmbeddedImage>();
            }
            return images;
        }
    }
    /// <summary>
    /// Gets the links of the xml para item.
    /// </summary>
    /// <value>The links.</value>
    internal Dictionary<string, DictionaryEntry> Links
    {
        get
        {
            if (links == null)
            {
                links = new Dictionary<string, DictionaryEntry>();
            }
            return links;
        }
    }

    /// <summary>
    /// Gets the inner stream of the default xml para item
    /// </summary>
    /// <value>The source stream.</value>
    internal Stream SourceStream { get { return innerStream; } }
    /// <summary>
    /// Gets or sets the stream of the target paragraph
    /// </summary>
    /// <value>The payload.</value>
    internal Stream Payload { get { return xmlContent; } set { xmlContent = value; } }
    /// <summary>
    /// Gets the character format.
    /// </summary>
    /// <value>The character format.</value>
    internal CharacterFormat CharFormat { get { return charFormat; } }
    /// <summary>
    /// Gets the type of the document object.
    /// </summary>
    /// <value>The type of the document object.</value>
    /// <remarks>Used in iterating.</remarks>
    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.XmlParaItem; }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeParagraph"/> class.
    /// </summary>
    /// <param name="stream">The source stream.</param>
    /// <param name="owner">The owner document.</param>
    public ShapeParagraph(Stream stream, IDocument owner)
        : base(owner as Document)
    {
        this.innerStream = stream;
        this.charFormat = new CharacterFormat(owner);
    }

    internal void SetCharacterFormat(CharacterFormat format)
    {
        if (format != null)
        {
            this.charFormat = format.Clone() as CharacterFormat;
        }
    }
    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    protected override object CloneImpl()
    {
        ShapeParagraph xmlParagraface = base.CloneImpl() as ShapeParagraph;
        if (m_charFormat != null)
        {
            xmlParagraface.CharFormat.ImportContainer(m_charFormat);
        }
        if (this.innerStream != null)
        {
            xmlParagraface.innerStream = XmlReaderFactory.CloneStream(this.innerStream as MemoryStream);
        }
        xmlParagraface.links = new Dictionary<string, DictionaryEntry>();
        if (this.links != null)
        {
            foreach (string key in links.Keys)
            {
                DictionaryEntry sourceEntry = this.links[key];
                DictionaryEntry copiedEntry = new DictionaryEntry((string)sourceEntry.Key, (string)sourceEntry.Value);
                xmlParagraface.Links.Add(key, copiedEntry);
            }
        }
        return xmlParagraface;
    }

    /// <summary>
    /// Creates the layout information.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
        this.m_layoutInfo = new ChildrenLayoutConfig();
        if (this.Picture != null || this.Shape != null)
        {
            this.m_layoutInfo.IsSkipped = false;
        }
    }

    /// <summary>
    /// Clones the relations to the target document
    /// </summary>
    /// <param name="doc">The doc.</param>
    /// <param name="holder">The owner holder.</param>
    internal override void CloneRelationsTo(Document doc, OwnerHolder holder)
    {
        base.CloneRelationsTo(doc, holder);
        //clone IMAGES
        if (Relationships.Count > 0)
        {
            String[] array = new string[Relationships.Count];
            Relationships.Keys.CopyTo(array, 0);
            int index = 0;
            while (index < array.Length)
            {
                EmbeddedImage picturePart = Relationships[array[index]];
                if (picturePart.IsMetafile)
                {
                    picturePart = doc.Images.AddImage(picturePart.imageBytes, true);
                }
                else
                {
                    picturePart = doc.Images.GetOrAddImage(picturePart.ResolvedBytes);
                }
                Relationships[array[index]] = picturePart;
                index++;
            }
        }
        if (doc.DocxPackage == null)
        {
            if (Document.DocxPackage != null)
            {
                doc.DocxPackage = Document.DocxPackage.Clone();
            }
        }
        //clone LINKS
        if (doc.DocxPackage != null)
        {
            if (Document.DocxPackage != null)
            {
                CloneLinksTo(doc);
            }
        }
    }
    /// <summary>
    /// Clones the links of the xml para item to the target document
    /// </summary>
    /// <param name="doc">target document</param>
    private void CloneLinksTo(Document doc)
    {
        if (Links.Count == 0)
        {
            return;
        }
        String[] array = new string[Links.Count];
        Links.Keys.CopyTo(array, 0);
        for (int index = 0; index < array.Length; index++)
        {
            DictionaryEntry pairValue = Links[array[index]];
            string linkOrBook = pairValue.Value.ToString();
            char[] separator = new char[] { '/' };
            string[] strArray = linkOrBook.Split(separator);
            VirtualFolder part = this.Document.DocxPackage.GetFolder(BookmarkStart.b("GZU", 7));
            VirtualFolder part2 = doc.DocxPackage.GetFolder(BookmarkStart.b("GZU", 7));
            string migrateValue = this.CopyLinkedParts(part, part2, strArray, 0);
            pairValue.Value = pairValue.Value.ToString().Replace(strArray[strArray.Length - 1], migrateValue);
            Links[array[index]] = pairValue;
        }
    }
    /// <summary>
    /// Copies the parts of a link path from the source folder to the target folder
    /// </summary>
    /// <param name="sourceFolder">source folder</param>
    /// <param name="targetFolder">target folder</param>
    /// <param name="path">the parts of the link</param>
    /// <param name="level">current link's level</param>
    /// <returns>The name of the copied file.</returns>
    private string CopyLinkedParts(VirtualFolder sourceFolder, VirtualFolder targetFolder, string[] path, int level)
    {
        string text = string.Empty;
        int n = level;
        while (n < path.Length)
        {
            bool flag = n >= path.Length - 1;
            if (flag)
            {
                text = this.CopyLinkedFile(sourceFolder, targetFolder, path[n]);
                break;
            }
            string key = path[n] + BookmarkStart.b("HZU", 1);
            bool flag2 = !targetFolder.Folders.ContainsKey(key);
            if (!flag2)
            {
                targetFolder = targetFolder.Folders[key];
                sourceFolder = sourceFolder.Folders[key];
                text = this.CopyLinkedParts(sourceFolder, targetFolder, path, n + 1);
                break;
            }
            VirtualFolder folder = sourceFolder.Folders[key].Clone();
            folder.Files.Clear();
            targetFolder.Folders.Add(key, folder);
            foreach (string current in folder.Entries.Keys)
            {
                PackagePart2 entry = folder.Entries[current];
                if (entry.Stream != null && entry.Stream.Length > 0L)
                {
                    entry.Stream.Position = 0L;
                    XmlReader reader = XmlReader.Create(entry.Stream);
                    Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
                    this.ReadLinks(reader, relations);
                    foreach (DictionaryEntry relation in relations.Values)
                    {
                        string relationType = (string)relation.Key;
                        if (relationType == BookmarkStart.b("I[U", 1))
                        {
                            string target = ((string)relation.Value).Replace(BookmarkStart.b("JZU", 1), string.Empty);
                            char[] separator = new char[] { '/' };
                            string[] subPath = target.Split(separator);
                            this.CopyLinkedParts(sourceFolder, targetFolder, subPath, 0);
                        }
                    }
                }
            }
            targetFolder = targetFolder.Folders[key];
            sourceFolder = sourceFolder.Folders[key];
            n++;
        }
        return text;
    }
    /// <summary>
    /// Reads the links of a relationship part.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="entries">The links.</param>
    private void ReadLinks(XmlReader reader, Dictionary<string, DictionaryEntry> entries)
    {
        string text1, text2, text3;
        int count = 15;
        reader.MoveToContent();
        if (reader.LocalName != BookmarkStart.b("HZU", count))
        {
            reader.ReadInnerXml();
            return;
        }
        text1 = null; text2 = null; text3 = null;
        do
        {
            if (!reader.Read())
            {
                break;
            }
            text1 = reader.GetAttribute(BookmarkStart.b("GZU", count));
            text2 = reader.GetAttribute(BookmarkStart.b("HZU", count));
            text3 = reader.GetAttribute(BookmarkStart.b("IZU", count));
            if (text1 != null && text2 != null && text3 != null)
            {
                DictionaryEntry value = new DictionaryEntry(text3, text2);
                entries.Add(text1, value);
            }
        }
        while (reader.LocalName != BookmarkStart.b("HZU", count));
    }
    /// <summary>
    /// Copies a linked file to the target folder, renaming it if the name is taken
    /// </summary>
    /// <param name="sourceFolder">source folder</param>
    /// <param name="targetFolder">target folder</param>
    /// <param name="fileName">name of the file</param>
    /// <returns>The name of the file in the target folder.</returns>
    private string CopyLinkedFile(VirtualFolder sourceFolder, VirtualFolder targetFolder, string fileName)
    {
        string quotedSign = fileName;
        if (!targetFolder.Files.ContainsKey(fileName))
        {
            targetFolder.Files.Add(fileName, sourceFolder.Files[fileName].Clone());
            string linkOrBook = fileName + BookmarkStart.b("JZU", 9);
            this.CopyEntries(sourceFolder, targetFolder, linkOrBook, linkOrBook);
        }
        else
        {
            string extension = Path.GetExtension(fileName);
            string source = fileName.Replace(extension, "");
            string left = source.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            int value = 0;
            int.TryParse(source.Replace(left, ""), out value);
            quotedSign = left + value.ToString() + extension;
            while (targetFolder.Files.ContainsKey(quotedSign))
            {
                value++;
                quotedSign = left + value.ToString() + extension;
            }
            PackagePart part = sourceFolder.Files[fileName].Clone();
            //attach the renamed file to the target folder
            part.Name = quotedSign;
            targetFolder.Files.Add(quotedSign, part);
            //update the links
            string _layout_ = fileName + BookmarkStart.b("JZU", 9);
            string layoutOrBook = quotedSign + BookmarkStart.b("JZU", 9);
            this.CopyEntries(sourceFolder, targetFolder, _layout_, layoutOrBook);
        }
        return quotedSign;
    }

    /// <summary>
    /// Copies the first entry whose name ends with the given name, under the new name
    /// </summary>
    /// <param name="sourceFolder">the folder that contains the entry</param>
    /// <param name="targetFolder">the folder the copy is added to</param>
    /// <param name="oldName">original name</param>
    /// <param name="newName">the new one</param>
    private void CopyEntries(VirtualFolder sourceFolder, VirtualFolder targetFolder, string oldName, string newName)
    {
        foreach (KeyValuePair<string, PackagePart2> relationValue in sourceFolder.Entries)
        {
            bool flag = relationValue.Key.EndsWith(oldName);
            if (flag)
            {
                PackagePart2 entry = (PackagePart2)relationValue.Value.Clone();
                entry.Name = relationValue.Key.Replace(oldName, newName);
                if (!targetFolder.Entries.ContainsKey(entry.Name))
                {
                    targetFolder.Entries.Add(entry.Name, entry);
                }
                break;
            }
        }
    }
    #region IMeasurable
    public SizeF MeasureSize(RenderContext context)
    {
        if (Shape != null)
        {
            return Shape.Size;
        }
        return SizeF.Empty;
    }

    SizeF IMeasurable.Measure(RenderContext context)
    {
        return this.MeasureSize(context);
    }

    void IRenderSurface.Render(RenderContext context, LayoutElement element)
    {
        if (Shape != null)
        {
            Shape.DrawImpl(context, element);
        }
    }

    void IRenderSurface.Arrange(RenderContext context, LayoutElement element)
    {

    }
    #endregion
    /// <summary>
    /// Gets the docpicture from the shapeObject.
    /// </summary>
    /// <returns>The doc Picture.</returns>
    internal DocPicture CreatePicture(bool flag)
    {
        if (this.Shape is ShapeObject)
        {
            this.Shape.SetOwner(this.Owner);
            (this.Shape as ShapeObject).ParentContainer = this;
            return (this.Shape as ShapeObject).ToDocPicture(flag);
        }
        return null;
    }
}
