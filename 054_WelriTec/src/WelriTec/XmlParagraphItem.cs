/*
 * Holds an embedded content stream as a paragraph item, together with a character format, a map of
 * string attributes, a map of image relations and an optional picture or shape. Cloning gives the
 * copy its own attribute map and its own copy of the content stream. When the item's relations are
 * cloned into another document, each image relation is bound again to that document's image
 * collection. If both documents have a package, every part named by an attribute path is copied
 * from the source package into the target package, along with the relation parts it needs, and a
 * part is renamed when its name is already taken. Sizing, drawing and picture building pass
 * through to the shape when there is one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing;
using WelriTec.Collections;
using System.Security.Cryptography;

namespace WelriTec
{
    internal class XmlParagraphItem : ParagraphBase, IContentItem, IDocumentObject
    {
        /// <summary>
        /// The stream passed to the constructor, kept as given; a clone gets a MemoryStream copy of
        /// it instead.
        /// </summary>
        private Stream content;
        private CharacterFormat charFormat;
        /// <summary>
        /// Created on first access. Each entry's Value is read as a slash-separated package path
        /// and rewritten by UpdateXmlRevs once the part has been copied.
        /// </summary>
        private Dictionary<string, DictionaryEntry> attributes;
        /// <summary>
        /// Created on first access; CloneRelationsTo replaces each entry with the relation resolved
        /// in the target document.
        /// </summary>
        private Dictionary<string, ImageRelation> imageRelations;
        private Stream contentBackup;
        private DocPicture picture;
        private ShapeBase shape;
        private bool embedded;
        private LayoutSettings layout;
        private BorderSettings border;
        private string label;
        private string caption;
        private bool visible;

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
        internal ShapeBase Shape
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
        internal bool IsEmbedded
        {
            get
            {

                return embedded;
            }
            set
            {
                embedded = value;
            }
        }
        internal LayoutSettings Layout
        {
            get
            {

                return layout;
            }
            set
            {
                layout = value;
            }
        }
        internal BorderSettings Border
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
        internal string Label
        {
            get
            {

                return label;
            }
            set
            {

                label = value;
            }
        }
        internal string Caption
        {
            get
            {

                return caption;
            }
            set
            {

                caption = value;
            }
        }
        internal bool IsVisible
        {
            get
            {

                return visible;
            }
            set
            {

                visible = value;
            }
        }
        /// <summary>
        /// Lazy creation lets callers read Count or add entries without a null check.
        /// </summary>
        internal Dictionary<string, ImageRelation> ImageRelations
        {
            get
            {
                if (imageRelations == null)
                {
                    imageRelations = new Dictionary<string, ImageRelation>();
                }
                return imageRelations;
            }
        }
        internal Dictionary<string, DictionaryEntry> Attributes
        {
            get
            {
                if (null == attributes)
                {
                    attributes = new Dictionary<string, DictionaryEntry>();
                }
                return attributes;
            }
        }
        internal Stream Content
        {
            get
            {
                return content;
            }
        }
        internal Stream ContentBackup
        {
            get
            {
                return contentBackup;
            }
            set
            {
                contentBackup = value;
            }
        }
        internal CharacterFormat CharFormat
        {
            get
            {
                return charFormat;
            }
        }
        public override DocumentObjectType DocumentObjectType
        {
            get
            {

                return DocumentObjectType.XmlParaItem;
            }
        }

        /// <summary>
        /// The base receives doc through an as-cast, so an IDocument that is not a Document reaches
        /// the base as null; the character format is still built from doc.
        /// </summary>
        public XmlParagraphItem(Stream pictureStream, IDocument doc)
            : base(doc as Document)
        {
            content = pictureStream;
            charFormat = new WelriTec.Formatting.CharacterFormat(doc);
        }

        /// <summary>
        /// A null format is ignored and the current one kept; otherwise the item stores the result
        /// of Clone, not the caller's instance.
        /// </summary>
        internal void ApplyCharFormat(CharacterFormat format)
        {
            if (null != format)
                charFormat = format.Clone() as CharacterFormat;
        }

        protected override object CloneImpl()
        {
            XmlParagraphItem xmlObj = base.CloneImpl() as XmlParagraphItem;
            if (m_charFormat != null)
                xmlObj.CharFormat.ImportContainer(m_charFormat);

            // A new dictionary is always assigned, so the clone never shares the source's map,
            // even when the source never created one.
            xmlObj.attributes = new Dictionary<string, DictionaryEntry>();
            if (attributes != null)
            {
                foreach (string key in attributes.Keys)
                {
                    DictionaryEntry entry = attributes[key];
                    // Key and value are cast to string, so an entry that holds any other type
                    // throws InvalidCastException here.
                    DictionaryEntry clonedEntry = new DictionaryEntry((string)entry.Key,
                        (string)entry.Value);
                    xmlObj.Attributes.Add(key, clonedEntry);
                }
            }
            if (content != null)
            {
                xmlObj.content = StreamUtil.CloneStreamToMemoryStream(content as MemoryStream);
            }
            return xmlObj;
        }

        protected override void CreateLayoutInfo()
        {
            // A fresh ContainerNode is created on every call; SkipRender is set to false only when
            // a picture or shape is present, otherwise the node keeps its default.
            base.Layout = new ContainerNode();
            if (Picture != null)
            {
                base.Layout.SkipRender = false;
            }
            else if (Shape != null)
            {
                base.Layout.SkipRender = false;
            }
        }

        internal override void CloneRelationsTo(Document doc, OwnerHolder nextOwner)
        {
            base.CloneRelationsTo(doc, nextOwner);

            if (ImageRelations.Count > 0)
            {
                // The keys are copied to an array first because assigning to the dictionary while
                // enumerating its Keys would throw InvalidOperationException.
                string[] keys = new string[ImageRelations.Count];
                ImageRelations.Keys.CopyTo(keys, 0);

                for (int i = 0; i < keys.Length; i++)
                {
                    ImageRelation xmlRev = ImageRelations[keys[i]];
                    // An entry with a relationship id is looked up by that id in the target
                    // document's images; one without an id gets a copy of its image added there.
                    // In both cases the returned relation replaces the entry.
                    if (xmlRev.HasRelation)
                    {
                        xmlRev = doc.Images.FindImage(xmlRev.RelationShipID, true);
                    }
                    else
                    {
                        xmlRev = doc.Images.AddImageClone(xmlRev.Image);
                    }
                    ImageRelations[keys[i]] = xmlRev;
                }
            }
            // A target with no package gets a clone of the source's, which lets the next check
            // pass; when the source has no package, no parts are copied.
            if (doc.DocxPackage == null && Document.DocxPackage != null)
            {
                doc.DocxPackage = Document.DocxPackage.Clone();
            }
            if (doc.DocxPackage != null && Document.DocxPackage != null)
            {
                UpdateXmlRevs(doc);
            }
        }

        /// <summary>
        /// For each attribute, the path in its value is walked from the root package of both
        /// documents and the last part is copied. The last segment in the value is then replaced by
        /// the name actually used. For example, "a/b/item1.xml" becomes "a/b/item2.xml" when
        /// item1.xml was already taken in the target.
        /// </summary>
        private void UpdateXmlRevs(Document doc)
        {
            if (Attributes.Count != 0)
            {
                string[] keys = new string[Attributes.Count];
                // A snapshot of the keys, because entries are written back inside the loop.
                Attributes.Keys.CopyTo(keys, 0);

                for (int i = 0; i < keys.Length; i++)
                {

                    DictionaryEntry entry = Attributes[keys[i]];

                    string id = entry.Value.ToString();
                    string[] path = id.Split('/');
                    OpcPackage sourcePackage = Document.DocxPackage.GetPackage("");
                    OpcPackage forPackage = doc.DocxPackage.GetPackage("");
                    string fileName = UpdateXmlRev(sourcePackage, forPackage, path, 0);
                    entry.Value = entry.Value.ToString().Replace(path[path.Length - 1], fileName);
                    Attributes[keys[i]] = entry;
                }
            }
        }

        /// <summary>
        /// Segments before the last name nested packages and the last names the content part. When
        /// the target already has a subpackage, both packages step into it and the rest of the path
        /// is handled recursively, and that result is returned at once. Otherwise the subpackage is
        /// cloned, its relation targets are copied, and both packages step into it. When
        /// fileNameIndex is at or past the end, string.Empty is returned.
        /// </summary>
        private string UpdateXmlRev(OpcPackage sourcePackage, OpcPackage forPackage, string[] sourcePath, int fileNameIndex)
        {
            string fileName = string.Empty;
            int i = fileNameIndex;
            while (i < sourcePath.Length)
            {
                if (i >= sourcePath.Length - 1)
                {
                    fileName = CopyContentPart(sourcePackage, forPackage, sourcePath[i]);
                }
                else
                {
                    string key = sourcePath[i] + "";
                    if (forPackage.Packages.ContainsKey(key))
                    {
                        forPackage = forPackage.Packages[key];
                        sourcePackage = sourcePackage.Packages[key];
                        return UpdateXmlRev(sourcePackage, forPackage, sourcePath, i + 1);
                    }
                    OpcPackage cRelFile = sourcePackage.Packages[key].Clone();
                    // The clone keeps its package parts but starts with no content parts; content
                    // parts enter it only through CopyContentPart.
                    cRelFile.ContentParts.Clear();
                    forPackage.Packages.Add(key, cRelFile);
                    foreach (string partName in cRelFile.PackageParts.Keys)
                    {
                        PackagePart part = cRelFile.PackageParts[partName];
                        if (part.Content != null && part.Content.Length > 0)
                        {
                            // Rewound because XmlReader starts reading at the stream's current
                            // position.
                            part.Content.Position = 0;
                            XmlReader reader = XmlReader.Create(part.Content);
                            Dictionary<string, DictionaryEntry> relations = new Dictionary<string, DictionaryEntry>();
                            ReadRelations(reader, relations);
                            foreach (DictionaryEntry relation in relations.Values)
                            {
                                string type = (string)relation.Key;
                                if (type == "")
                                {
                                    string target = ((string)relation.Value).Replace("", string.Empty);
                                    string[] targetPath = target.Split('/');
                                    // Each matching relation target is split into segments and
                                    // copied in turn, starting from the current package level.
                                    UpdateXmlRev(sourcePackage, forPackage, targetPath, 0);
                                }
                            }
                        }
                    }
                    // Stepping in only after the Add means the next segment is looked up inside
                    // the subpackage just added.
                    forPackage = forPackage.Packages[key];
                    sourcePackage = sourcePackage.Packages[key];
                }
                i++;
            }
            return fileName;
        }

        /// <summary>
        /// When the root element's local name is not the expected one, the element is consumed and
        /// no entries are added. Otherwise the reader goes node by node and records every element
        /// that has all three attributes, keyed by id, until it reaches the end name. A repeated id
        /// makes Add throw ArgumentException.
        /// </summary>
        private void ReadRelations(XmlReader reader, Dictionary<string, DictionaryEntry> relations)
        {
            reader.MoveToContent();
            if (reader.LocalName != "")
            {
                reader.ReadInnerXml();
                return;
            }
            do
            {
                reader.Read();
                string id = reader.GetAttribute("");
                string target = reader.GetAttribute("");
                string type = reader.GetAttribute("");
                if (id != null && target != null && type != null)
                {
                    relations.Add(id, new DictionaryEntry(type, target));
                }
            }
            while (reader.LocalName != "");
        }

        private string CopyContentPart(OpcPackage sourcePackage, OpcPackage forPackage, string partName)
        {
            string fileName = partName;
            // A free name is copied unchanged, along with its relation part.
            if (!forPackage.ContentParts.ContainsKey(partName))
            {
                forPackage.ContentParts.Add(partName, sourcePackage.ContentParts[partName].Clone());
                string relsName = partName + "";
                CopyRelations(sourcePackage, forPackage, relsName, relsName);
                return fileName;
            }
            string extension = Path.GetExtension(partName);
            string baseName = partName.Replace(extension, "");
            string prefix = baseName.TrimEnd(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
            int index = 0;
            // The index starts at the trailing number parsed from the name, or 0 when TryParse
            // fails.
            int.TryParse(baseName.Replace(prefix, ""), out index);
            fileName = prefix + index.ToString() + extension;
            // The index is increased until the name is free. For example, starting at 1 with
            // prefix1 and prefix2 both present, the part is stored under prefix3 plus the
            // extension.
            while (forPackage.ContentParts.ContainsKey(fileName))
            {
                index++;
                fileName = prefix + index.ToString() + extension;
            }
            ContentPart part = sourcePackage.ContentParts[partName].Clone();
            part.Name = fileName;
            forPackage.ContentParts.Add(fileName, part);
            CopyRelations(sourcePackage, forPackage, partName + "", fileName + "");
            return fileName;
        }

        /// <summary>
        /// Only the first source package part whose key ends with oldName is copied, and its key is
        /// renamed by replacing oldName with newName. An existing target entry with that name is
        /// left as it is, and nothing is copied when no key matches.
        /// </summary>
        private void CopyRelations(OpcPackage sourcePackage, OpcPackage forPackage, string oldName, string newName)
        {
            foreach (KeyValuePair<string, PackagePart> pair in sourcePackage.PackageParts)
            {
                if (pair.Key.EndsWith(oldName))
                {
                    PackagePart part = (PackagePart)pair.Value.Clone();
                    part.Name = pair.Key.Replace(oldName, newName);
                    if (!forPackage.PackageParts.ContainsKey(part.Name))
                    {
                        forPackage.PackageParts.Add(part.Name, part);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the shape's size when there is a shape, and SizeF.Empty otherwise.
        /// </summary>
        public SizeF GetSize(DrawContext context)
        {
            if (Shape != null)
            {
                return Shape.Size;
            }
            return SizeF.Empty;
        }

        /// <summary>
        /// Drawing is passed to the shape; without a shape nothing is drawn.
        /// </summary>
        void CellLayout.Draw(DrawContext context, ContentLayouter layouter)
        {
            if (Shape != null)
            {
                Shape.DrawImpl(context, layouter);
            }
        }

        void CellLayout.PostDraw(DrawContext context, ContentLayouter layouter)
        {
        }

        /// <summary>
        /// Owner and ParentContainer are set before CreatePicture is called. Any shape that is not
        /// a ShapeObject, including a null one, gives null.
        /// </summary>
        internal DocPicture BuildPicture(bool flag)
        {
            if (Shape is ShapeObject)
            {
                Shape.SetOwner(Owner);
                (Shape as ShapeObject).ParentContainer = this;
                return (Shape as ShapeObject).CreatePicture(flag);
            }
            return null;
        }
    }
}
