/*
 * Represents a paragraph item that can carry a picture, a drawing shape, image relations and
 * package links, along with a raw image stream and its own character format. Cloning gives the
 * copy its own stream and its own link entries. CloneRelationsTo re-registers each related image
 * with the target document. It then either clones the whole source package or merges the linked
 * package files into the target through CloneRelations, RecursiveProcess and CopyFile. Layout
 * members report the drawing's size and hand drawing to it, and CreatePicture attaches the drawing
 * to this item's owner before building a picture from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;
using WelriTec.Formatting;

/// <summary>
/// Represent xmlparaitem class in the document.
/// </summary>
internal class XmlParagraphItem2 : ParagraphBase, DocElement, IDocumentObject
{
    private DocPicture m_picture;
    private ShapeObject2 m_drawing;
    private Dictionary<string, ImageData> m_relations;
    /// <summary>
    /// Each value's Value holds a slash-separated path into the package; CloneRelations splits it
    /// into nested part names and a final file name.
    /// </summary>
    private Dictionary<string, DictionaryEntry> m_links;
    private Stream m_imageStream;
    private CharacterFormat m_itemCharFormat;

    #region properties

    internal DocPicture Picture
    {
        get
        {
            return m_picture;
        }
        set
        {
            m_picture = value;
        }
    }

    internal ShapeObject2 Drawing
    {
        get
        {
            return m_drawing;
        }
        set
        {
            m_drawing = value;
        }
    }

    internal Dictionary<string, ImageData> Relations
    {
        get
        {
            // Created on first access, so even reading Count on an item without relations
            // allocates an empty dictionary.
            if (m_relations == null)
                m_relations = new Dictionary<string, ImageData>();
            return m_relations;
        }
    }

    internal Dictionary<string, DictionaryEntry> Links
    {
        get
        {
            if (m_links == null)
                m_links = new Dictionary<string, DictionaryEntry>();
            return m_links;
        }
    }

    internal Stream ImageStream
    {
        get
        {
            return m_imageStream;
        }
    }

    internal CharacterFormat CharFormat
    {
        get
        {
            return m_itemCharFormat;
        }
    }
    #endregion


    #region override methods
    /// <summary>
    /// Gets type of the document object.
    /// </summary>
    public override DocumentObjectType DocumentObjectType
    {
        get { return DocumentObjectType.XmlParaItem; }
    }

    public XmlParagraphItem2(Stream stream, IDocument doc)
        : base(doc as Document)
    {
        // The stream is kept by reference; CloneImpl gives clones a stream of their own.
        m_imageStream = stream;
        m_itemCharFormat = new CharacterFormat(doc as Document);
    }

    internal void ApplyCharFormat(CharacterFormat value)
    {
        // A null argument leaves the current format in place; otherwise a clone is stored, so
        // later edits to the argument do not reach this item.
        if (value != null)
            this.m_itemCharFormat = value.Clone() as CharacterFormat;
    }

    /// <summary>
    /// Clone.
    /// </summary>
    protected override object CloneImpl()
    {
        XmlParagraphItem2 obj = base.CloneImpl() as XmlParagraphItem2;
        if (this.m_charFormat != null)
        {
            obj.CharFormat.ImportContainer(m_charFormat);
        }
        if (obj.m_imageStream != null)
        {
            // Replaces the clone's stream reference with a copy made from this item's stream.
            obj.m_imageStream = TextFormatHelpers.CopyToMemoryStream(this.m_imageStream as MemoryStream);
        }
        // The clone always gets a new dictionary, so adding or removing links on one item does not
        // affect the other. Keys and values are cast to string, so entries must hold strings.
        obj.m_links = new Dictionary<string, DictionaryEntry>();
        if (this.m_links != null)
        {
            foreach (string key in this.m_links.Keys)
            {
                DictionaryEntry entry = this.m_links[key];
                DictionaryEntry newEntry = new DictionaryEntry((string)entry.Key, (string)entry.Value);
                obj.Links.Add(key, newEntry);
            }
        }
        return obj;
    }

    protected override void CreateLayoutInfo()
    {
        LayoutInfo = new ChildLayoutBase();
        // The flag is changed only when a picture or drawing is present; otherwise it keeps its
        // current value.
        if (Picture != null || Drawing != null)
            aec.noLineBreaks = false;
    }

    /// <summary>
    /// Clones all child objects and collections to another document.
    /// </summary>
    /// <param name="doc">Document to clone to.</param>
    /// <param name="holder">Owner holder.</param>
    internal override void CloneRelationsTo(Document doc, OwnerHolder holder)
    {
        base.CloneRelationsTo(doc, holder);

        if (Relations.Count > 0)
        {
            string[] keys = new string[Relations.Count];
            // Keys are copied to an array first because the loop assigns Relations[key], which
            // would break enumeration over the live dictionary.
            Relations.Keys.CopyTo(keys, 0);

            for (int i = 0; i < keys.Length; i++)
            {
                ImageData image = Relations[keys[i]];
                // Each entry is replaced by the image returned from the target document's
                // collection. Stored images are added from their bytes; others load their bytes
                // first.
                if (image.IsStored())
                    image = doc.Images.Add(image.imageBytes, true);
                else
                    image = doc.Images.Add(image.LoadBytes());
                Relations[keys[i]] = image;
            }
        }

        // A target without a package receives a clone of the whole source package, and no per-link
        // merge is done. When both have packages, the linked files are merged. When the source has
        // none, nothing happens.
        if (doc.DocxPackage == null && Document.DocxPackage != null)
        {
            doc.DocxPackage = Document.DocxPackage.Clone();
            return;
        }
        if (doc.DocxPackage != null && Document.DocxPackage != null)
            CloneRelations(doc);
    }

    private void CloneRelations(Document doc)
    {
        if (Links.Count == 0)
            return;

        string[] keys = new string[Links.Count];
        Links.Keys.CopyTo(keys, 0);

        for (int i = 0; i < keys.Length; i++)
        {
            DictionaryEntry oleEntry = Links[keys[i]];
            // For example, "a/b/c.bin" splits into ["a", "b", "c.bin"].
            string[] path = oleEntry.Value.ToString().Split('/');
            DocxPart sourceRoot = Document.DocxPackage.GetPart(ClipboardData.b("", 0));
            DocxPart targetRoot = doc.DocxPackage.GetPart(ClipboardData.b("", 0));
            string newName = RecursiveProcess(sourceRoot, targetRoot, path, 0);
            oleEntry.Value = oleEntry.Value.ToString().Replace(path[path.Length - 1], newName);
            // DictionaryEntry is a struct, so the modified copy must be written back to take
            // effect.
            Links[keys[i]] = oleEntry;
        }
    }

    private string RecursiveProcess(DocxPart source, DocxPart target, string[] path, int index)
    {
        string newName = string.Empty;
        for (int i = index; i < path.Length; i++)
        {
            if (i >= path.Length - 1)
            {
                newName = CopyFile(source, target, path[i]);
            }
            else
            {
                // Part keys are the segment with "\0" appended. A part missing in the target is
                // cloned whole from the source, and the loop moves on with the same source and
                // target. A part that exists makes both sides descend into it, and the rest of the
                // path is handled by the recursive call.
                string oldName = path[i] + "\0";
                if (!target.Parts.ContainsKey(oldName))
                {
                    DocxPart storage = source.Parts[oldName].Clone();
                    target.Parts.Add(oldName, storage);
                }
                else
                {
                    target = target.Parts[oldName];
                    source = source.Parts[oldName];
                    newName = RecursiveProcess(source, target, path, i + 1);
                    break;
                }
            }
        }
        return newName;
    }

    private string CopyFile(DocxPart source, DocxPart target, string fileName)
    {
        string newName = string.Empty;
        // When the name is free, the file is cloned under its own name and an empty string is
        // returned.
        if (!target.Files().ContainsKey(fileName))
        {
            target.Files().Add(fileName, source.Files()[fileName].Clone());
            return newName;
        }

        // Example: "item3.bin" gives extension ".bin", name "item3", prefix "item" and number 3.
        // "item3.bin" is taken, so the loop tries "item4.bin", "item5.bin" and so on. An all-digit
        // name has an empty prefix, and a failed parse leaves number at 0.
        string extension = Path.GetExtension(fileName);
        string name = extension.Length > 0 ? fileName.Replace(extension, "") : fileName;
        string prefix = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        int number = 0;
        int.TryParse(prefix.Length > 0 ? name.Replace(prefix, "") : name, out number);
        newName = prefix + number.ToString() + extension;

        while (target.Files().ContainsKey(newName))
        {
            number++;
            newName = prefix + number.ToString() + extension;
        }

        PackagePart part = source.Files()[fileName].Clone();
        // The cloned part is renamed so that its name matches its new key.
        part.Name = newName;
        target.Files().Add(newName, part);
        return newName;
    }
    #endregion

    #region layout

    public SizeF GetSize(FontResolver painter)
    {
        // Only a drawing contributes a size; an item with just a picture measures as SizeF.Empty.
        if (Drawing != null)
            return Drawing.Size;
        return SizeF.Empty;
    }

    SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter) { return GetSize(painter); }

    void DocElement.__n5feceb66ffc86f38d952786c(FontResolver painter, LayoutBlock block)
    {
        // Nothing is drawn when there is no drawing.
        if (Drawing != null)
            Drawing.DrawImpl(painter, block);
    }

    void DocElement.__n6b86b273ff34fce19d6b804e(FontResolver painter, LayoutBlock block)
    {
    }

    #endregion

    #region members
    internal DocPicture CreatePicture(bool isTransparent)
    {
        // Because Drawing is declared as ShapeObject2, this test fails only when it is null. In
        // that case null is returned. The owner and host are set before CreatePicture is called.
        if (Drawing is ShapeObject2)
        {
            Drawing.SetOwner(this.Owner);
            (Drawing as ShapeObject2).HostObject(this);
            return (Drawing as ShapeObject2).CreatePicture(isTransparent);
        }
        return null;
    }
    #endregion
}
