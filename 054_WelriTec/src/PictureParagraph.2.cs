/*
 * Represents a paragraph item that holds a picture or shape together with a content stream, a
 * character format, image parts and XML entries that point into the document package. Cloning
 * gives the copy its own format, XML entry dictionary and stream. CloneRelationsTo then moves the
 * item's resources into a target document. It re-registers each image part in the target's image
 * collection. When both documents have a package, it copies every folder and file that an XML
 * entry's path names, renaming files that collide and rewriting the entry's path to match. Sizing
 * and drawing go through Shape when one is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Collections;
using WelriTec.Collections;
using System.Xml;

internal partial class PictureParagraph : ParagraphBase, ISizeProvider, WelriTec.Interface.IDocumentObject
{
    internal DocPicture Picture
    {
        get
        {
            return iun;
        }
        set
        {
            iun = value;
        }
    }
    internal ShapeBase Shape
    {
        get
        {
            return iuo;
        }
        set
        {
            iuo = value;
        }
    }
    internal bool IsAnchored
    {
        get
        {
            return iup;
        }
        set
        {
            iup = value;
        }
    }
    internal sprἺ Layout
    {
        get
        {
            return iuq;
        }
        set
        {
            iuq = value;
        }
    }
    internal sprἢ Anchor
    {
        get
        {
            return iur;
        }
        set
        {
            iur = value;
        }
    }
    internal string Name
    {
        get
        {
            return ius;
        }
        set
        {
            ius = value;
        }
    }
    internal string Caption
    {
        get
        {
            return iut;
        }
        set
        {
            iut = value;
        }
    }
    internal bool IsHidden
    {
        get
        {
            return iuu;
        }
        set
        {
            iuu = value;
        }
    }
    /// <summary>
    /// Created on first read, so callers never get null; CloneRelationsTo replaces each value with
    /// the target document's image data.
    /// </summary>
    internal Dictionary<string, ImageData> Parts
    {
        get
        {
            if (iuk == null)
            {
                iuk = new Dictionary<string, ImageData>();
            }

            return iuk;
        }
    }

    /// <summary>
    /// Created on first read; each entry's Value is a slash-separated package path whose last
    /// segment CopyXmlEntries may rewrite.
    /// </summary>
    internal Dictionary<string, DictionaryEntry> XmlEntries
    {
        get
        {
            if (iuj == null)
            {
                iuj = new Dictionary<string, DictionaryEntry>();
            }

            return iuj;
        }
    }
    /// <summary>
    /// Set only by the constructor and CloneImpl.
    /// </summary>
    internal Stream ContentStream
    {
        get
        {
            return iuh;
        }
    }

    internal Stream WorkStream
    {
        get
        {
            return ium;
        }
        set
        {
            ium = value;
        }

    }
    internal CharacterFormat CharFormat
    {
        get
        {
            return iui;
        }
    }

    public override DocumentObjectType ObjectType
    {
        get
        {
            return DocumentObjectType.XmlParaItem;
        }
    }

    /// <summary>
    /// The stream is stored as given, and a fresh character format is created for the document; if
    /// doc is not a Document, the base receives null.
    /// </summary>
    public PictureParagraph(Stream stream, WelriTec.Interface.IDocument doc)
        : base(doc as Document)
    {
        this.iuh = stream;
        this.iui = new CharacterFormat(doc);
    }
    /// <summary>
    /// A null value keeps the current format; otherwise the result of value.dwp() is cast with as,
    /// so a result of another type leaves CharFormat null.
    /// </summary>
    internal void ImportCharFormat(CharacterFormat value)
    {
        if (value != null)
        {
            this.iui = value.dwp() as CharacterFormat;
        }
    }
    protected override object CloneImpl()
    {
        PictureParagraph paragraph = base.CloneImpl() as PictureParagraph;
        if (m_charFormat != null)
        {
            paragraph.CharFormat.ImportContainer(m_charFormat);
        }
        // The clone gets a new dictionary so that later path rewrites on the clone leave the
        // original's entries unchanged; keys and values must be strings or the casts throw.
        if (this.iuj != null)
        {
            paragraph.iuj = new Dictionary<string, DictionaryEntry>();
            foreach (string key in this.iuj.Keys)
            {
                DictionaryEntry value = this.iuj[key];
                DictionaryEntry newValue = new DictionaryEntry((string)value.Key, (string)value.Value);
                paragraph.XmlEntries.Add(key, newValue);
            }
        }
        if (this.iuh != null)
        {
            // The stream is passed on with an as-cast, so a stream that is not a MemoryStream
            // arrives as null.
            paragraph.iuh = XmlReaderFactory.ᜁ(this.iuh as MemoryStream);
        }
        return paragraph;
    }
    /// <summary>
    /// A new container is built on each call, and ᜁ(false) is applied only when a picture or shape
    /// is present.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
        ((DocumentBase)this).ᜀ = new ContentContainer();
        if (Picture != null || Shape != null)
            ((DocumentBase)this).ᜀ.ᜁ(false);
    }
    internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
    {
        base.CloneRelationsTo(doc, nextOwner);
        if (Parts.Count > 0)
        {
            // Keys are copied to an array first, because assigning Parts[key] while enumerating
            // Keys would invalidate the enumerator.
            string[] sKeys = null;
            sKeys = new string[Parts.Count];
            Parts.Keys.CopyTo(sKeys, 0);
            for (int i = 0; i < sKeys.Length; i++)
            {
                ImageData item = Parts[sKeys[i]];
                if (item.ᜆ)
                    item = doc.Images.ᜀ(item.ewb, true);
                else
                    item = doc.Images.ᜂ(item.ᜄ);
                Parts[sKeys[i]] = item;
            }
        }
        // A target without a package receives one from the source package, which lets the XML
        // entries below be copied.
        if (doc.DocxPackage == null && this.Document.DocxPackage != null)
            doc.DocxPackage = this.Document.DocxPackage.ᜀ();
        if (doc.DocxPackage != null && this.Document.DocxPackage != null)
            this.CopyXmlEntries(doc);
    }
    /// <summary>
    /// Entries are snapshotted the same way as in CloneRelationsTo. Each path copy starts at the
    /// root folder of both packages, and every occurrence of the last path segment is replaced by
    /// the file name CopyFolder returns.
    /// </summary>
    private void CopyXmlEntries(Document targetDoc)
    {
        if (this.XmlEntries.Count == 0)
            return;
        string[] sKeys = null;
        sKeys = new string[this.XmlEntries.Count];
        this.XmlEntries.Keys.CopyTo(sKeys, 0);
        for (int i = 0; i < sKeys.Length; i++)
        {
            DictionaryEntry item = XmlEntries[sKeys[i]];

            string[] segments = item.Value.ToString().Split('/');
            FolderNode sb = this.Document.DocxPackage.ᜁ(WelriTec.BookmarkStart.b("", 9));
            FolderNode target = targetDoc.DocxPackage.ᜁ(WelriTec.BookmarkStart.b("", 9));
            string folder = this.CopyFolder(sb, target, segments, 0);
            item.Value = item.Value.ToString().Replace(segments[segments.Length - 1], folder);
            // DictionaryEntry is a struct, so the edited copy must be written back or the change
            // is lost.
            this.XmlEntries[sKeys[i]] = item;

        }
    }
    /// <summary>
    /// Non-last segments name folders, keyed with a fixed suffix. An existing target folder is
    /// entered and the rest is handled recursively; a missing folder is cloned without its files,
    /// and relationship targets of its links are copied. The last segment goes to CopyFile. An
    /// index past the end returns an empty string.
    /// </summary>
    private string CopyFolder(FolderNode source, FolderNode target, string[] segments, int index)
    {
        string file = string.Empty;
        for (int i = index; i < segments.Length; i++)
        {
            if (i >= segments.Length - 1)
            {
                file = this.CopyFile(source, target, segments[i]);
                continue;
            }
            string key = segments[i] + WelriTec.BookmarkStart.b("", 12);
            if (target.Folders.ContainsKey(key))
            {
                target = target.Folders[key];
                source = source.Folders[key];
                return this.CopyFolder(source, target, segments, i + 1);
            }
            FolderNode newDocpackage = source.Folders[key].Clone();
            newDocpackage.Files.Clear();
            target.Folders.Add(key, newDocpackage);
            foreach (string fileName in newDocpackage.Links.Keys)
            {
                LinkItem packagepart = newDocpackage.Links[fileName];
                if (packagepart.ᜆ != null && packagepart.ᜆ.Length > 0)
                {
                    // Rewinds so the reader sees the whole link stream whatever earlier reads
                    // left.
                    packagepart.ᜆ.Position = 0;
                    XmlReader reader = XmlReader.Create(packagepart.ᜆ);
                    Dictionary<string, DictionaryEntry> relationships = new Dictionary<string, DictionaryEntry>();
                    this.ReadRelationships(reader, relationships);
                    foreach (DictionaryEntry item in relationships.Values)
                    {
                        if ((string)item.Key == WelriTec.BookmarkStart.b("", 12))
                            this.CopyFolder(source, target, ((string)item.Value).Replace(WelriTec.BookmarkStart.b("", 12), string.Empty).Split('/'), 0);
                    }
                }
            }
            target = target.Folders[key];
            source = source.Folders[key];
        }
        return file;
    }

    /// <summary>
    /// If the root element's name does not match, its content is consumed and nothing is recorded.
    /// Otherwise it reads nodes until end of file or a matching name. Only nodes carrying all three
    /// attributes are added, keyed by id; a repeated id makes Add throw.
    /// </summary>
    private void ReadRelationships(XmlReader reader, Dictionary<string, DictionaryEntry> relationships)
    {
        reader.MoveToContent();
        if (reader.LocalName != WelriTec.BookmarkStart.b("", 18))
        {
            reader.ReadInnerXml();
            return;
        }
        string id = null, tg = null, type = null;
        do
        {
            reader.Read();
            id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
            tg = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
            type = reader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
            if (id != null && tg != null && type != null)
            {
                DictionaryEntry entry = new DictionaryEntry(type, tg);
                relationships.Add(id, entry);
            }
        }
        while (!reader.EOF && reader.LocalName != WelriTec.BookmarkStart.b("", 18));
    }
    /// <summary>
    /// On a name collision, trailing digits are parsed and incremented until a free name appears.
    /// For example, image1.png becomes image2.png, or image3.png if that is taken. A name with no
    /// digits starts at 0, so chart.xml becomes chart0.xml.
    /// </summary>
    private string CopyFile(FolderNode source, FolderNode target, string file)
    {
        string newFile = file;
        if (target.Files.ContainsKey(file))
        {
            string extension = Path.GetExtension(file);
            string oldfile = file.Replace(extension, "");
            string temp = oldfile.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            int number = 0;
            int.TryParse(oldfile.Replace(temp, ""), out number);
            newFile = temp + number.ToString() + extension;
            while (target.Files.ContainsKey(newFile))
            {
                number += 1;

                newFile = temp + number.ToString() + extension;
            }
            AltChunkPart dsp = (AltChunkPart)source.Files[file].ᜀ();
            dsp.ᜂ = newFile;
            target.Files.Add(newFile, dsp);
            // The link key is the file name plus a fixed suffix, so the matching link is copied
            // under the new name.
            string s = file + WelriTec.BookmarkStart.b("", 16);
            string s1 = newFile + WelriTec.BookmarkStart.b("", 16);
            CopyLinks(source, target, s, s1);
            return newFile;
        }
        else
        {
            target.Files.Add(file, (AltChunkPart)source.Files[file].ᜀ());
            string s = file + WelriTec.BookmarkStart.b("", 16);
            CopyLinks(source, target, s, s);
            return file;
        }
    }
    /// <summary>
    /// Only the first source link whose key ends with file is considered. Its key has file replaced
    /// by newFile, and it is not added if the target already has that key.
    /// </summary>
    private void CopyLinks(FolderNode source, FolderNode target, string file, string newFile)
    {
        foreach (KeyValuePair<string, LinkItem> kv in source.Links)
        {
            if (!kv.Key.EndsWith(file))
                continue;
            LinkItem dsp = (LinkItem)kv.Value.ᜀ();
            dsp.ᜂ = kv.Key.Replace(file, newFile);
            if (!target.Links.ContainsKey(dsp.ᜂ))
                target.Links.Add(dsp.ᜂ, dsp);
            break;
        }
    }

    /// <summary>
    /// Returns SizeF.Empty when there is no shape; g is not used.
    /// </summary>
    public SizeF GetSize(spr᪹ g)
    {
        if (Shape != null)
        {
            return Shape.Size;
        }
        return SizeF.Empty;
    }
    SizeF ISizeProvider.ᜂ(spr᪹ g)
    {
        return this.GetSize(g);
    }

    /// <summary>
    /// Drawing does nothing when Shape is null.
    /// </summary>
    void DocumentNode.ᜀ(spr᪹ g, FrameLayout position)
    {
        if (Shape != null)
        {
            Shape.DrawImpl(g, position);
        }
    }

    void DocumentNode.ᜁ(spr᪹ g, FrameLayout position)
    {
    }
    /// <summary>
    /// Only a ShapeObject produces a picture; the owner and parent container are set first, and any
    /// other shape yields null.
    /// </summary>
    internal DocPicture CreatePicture(bool isInline)
    {
        if (Shape is ShapeObject)
        {
            (Shape as OwnerHolder).ᜀ(this.Owner);
            (Shape as ShapeObject).ParentContainer = this;
            return (Shape as ShapeObject).ᜎ(isInline);
        }
        return null;
    }
}
