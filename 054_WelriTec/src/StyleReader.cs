/*
 * Reads the styles part of a document from an XML storage reader into the document's style
 * collection, latent style settings and style-id maps. WriteStyles walks the top-level children
 * and hands each one to ReadLatentStyles or ReadStyle. ReadStyle reads attributes first, then
 * child elements, and builds one Style per element. Base-style and link references that name a
 * style not yet seen are parked in two string dictionaries keyed by style id. After the loop, the
 * style buffer is resolved and the parked references are applied, so references forward in the
 * stream still connect. The reader, storage and document all come from the shared
 * VbaProjectReader, and every helper reads from the storage's current position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal class StyleReader {

    /// <summary>
    /// Private so the class is never instantiated; every member is static and works only through
    /// the reader passed in.
    /// </summary>
    private StyleReader() {
    }

    internal static void WriteStyles(VbaProjectReader reader) {
        // Every wrapper that ReadStyle produces is collected here and resolved once the whole
        // element has been read.
        StyleBuffer styleBuffer = new StyleBuffer();
        Hashtable pendingStyles = new Hashtable();
        // Style id to base-style id, kept for bases that could not be resolved when the
        // referencing style was read.
        Dictionary<string, string> styleids = new Dictionary<string, string>();
        // Style id to linked-style id, kept for links whose target was not yet in StyleNameIds.
        Dictionary<string, string> stylelinks = new Dictionary<string, string>();

        string name;
        XmlStorageReader storage = reader.GetStorage();
        while (storage.MoveToNextChild(BookmarkStart.b("", 10)))
        {
            // A child with no local name is skipped whole, so the loop stays aligned on sibling
            // elements.
            if ((name = storage.GetLocalName()) == null)
            {
                storage.Skip();
            }
            else if (name == BookmarkStart.b("", 10))
            {
            }
            else if (name == BookmarkStart.b("", 10))
            {
                ReadLatentStyles(reader);
            }
            else if (name == BookmarkStart.b("", 10))
            {
                ReadStyle(reader, styleBuffer, pendingStyles, styleids, stylelinks);
            }
            else
            {
                storage.Skip();
            }
        }
        // The order matters: the buffer is resolved first, then deferred bases, then deferred
        // links, and each step only sees styles that the full pass has registered.
        styleBuffer.Resolve(reader);
        ApplyBaseStyles(reader.GetDocument(), styleids);
        ApplyLinkStyles(reader.GetDocument(), stylelinks);
    }

    private static void ReadLatentStyles(VbaProjectReader reader) {
        string name;
        LatentStyleSettings latentStyles = reader.GetDocument().Styles.LatentStyles;
        XmlStorageReader storage = reader.GetStorage();

        // Only two attributes are used; the others are stepped over. SetCount takes the raw
        // integer as read.
        while (storage.MoveToNextAttribute())
        {
            if ((name = storage.GetLocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 6))
            {
                latentStyles.SetDefaultSemiHidden(storage.ReadBool());
            }
            else if (name == BookmarkStart.b("", 6))
            {
                latentStyles.SetCount(storage.ReadInt());
            }
        }

        // Children are visited only after all attributes are consumed, and only one child name
        // produces an exception entry.
        while (storage.MoveToNextChild(BookmarkStart.b("", 6)))
        {
            if ((name = storage.GetLocalName()) != null && name == BookmarkStart.b("", 6))
            {
                ReadLatentStyleException(reader);
            }
        }
    }

    private static void ReadLatentStyleException(VbaProjectReader reader) {
        string name;
        LatentStyleSettings latentStyles = reader.GetDocument().Styles.LatentStyles;
        XmlStorageReader storage = reader.GetStorage();
        // Every field starts from the latent-style defaults, so an exception element that omits an
        // attribute inherits the document-wide value.
        bool locked = latentStyles.GetDefaultLocked();
        string styleName = "";
        bool semiHidden = latentStyles.GetDefaultSemiHidden();
        bool unhideWhenUsed = latentStyles.GetDefaultUnhideWhenUsed();
        int priority = latentStyles.GetDefaultUIPriority();
        bool quickFormat = latentStyles.GetDefaultQuickFormat();

        while (storage.MoveToNextAttribute())
        {
            if ((name = storage.GetLocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 13))
            {
                locked = storage.ReadBool();
            }
            else if (name == BookmarkStart.b("", 13))
            {
                styleName = storage.ReadString();
            }
        }

        // User is the parse result for a name that does not map to a built-in identifier, and such
        // entries are dropped rather than stored.
        StyleIdentifier identifier = EnumParser.ParseStyleIdentifier(styleName);
        if (identifier == StyleIdentifier.User)
        {
            return;
        }
        latentStyles.GetExceptions().Add(new LatentStyleException(identifier, locked, semiHidden, unhideWhenUsed, priority, quickFormat));
    }

    private static void ReadStyle(VbaProjectReader reader, ArrayList list, Hashtable pendingStyles, Dictionary<string, string> styleids,
            Dictionary<string, string> stylelinks)
    {
        Document document = reader.GetDocument();
        StyleCollection styles = document.Styles;
        XmlStorageReader storage = reader.GetStorage();
        // A style element with no type attribute is read as a paragraph style, and it has no id
        // until the id attribute or the name element supplies one.
        StyleType styletype = StyleType.ParagraphStyle;
        string styleid = null;
        bool isDefault = false;
        string name;

        while (storage.MoveToNextAttribute())
        {
            if ((name = storage.GetLocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 17))
            {
                styletype = StyleTypeParser.Parse(storage.ReadString());
            }
            else if (name == BookmarkStart.b("", 17))
            {
                isDefault = storage.ReadBool();
            }
            else if (name == BookmarkStart.b("", 17))
            {
                styleid = storage.ReadString();
            }
        }

        if (styletype == StyleType.ListStyle)
        {
            // List styles get no Style object. WriteNode copies the current node and its subtree,
            // which moves the reader past the element before the early return.
            MemoryStream stream = new MemoryStream();
            XmlWriter writer = StreamFactory.CreateXmlWriter(stream, Encoding.UTF8);
            writer.WriteNode(storage.GetXmlReader(), false);
            writer.Flush();
            return;
        }

        Style item = Style.CreateStyle(styletype, document) as Style;
        if (!string.IsNullOrEmpty(styleid))
        {
            item.StyleId = styleid;
        }
        StyleWrapper wrapper = new StyleWrapper(item);
        string aliases = null;
        string value;
        int index;
        int rsid;

        while (storage.MoveToNextChild(BookmarkStart.b("", 17)))
        {
            if ((name = storage.GetLocalName()) == null)
            {
                // A child with no local name goes to the table-element reader, which skips it
                // unless the style is a DocumentDefaults.
                ReadTableStyleElement(reader, item);
                continue;
            }

            // The name-to-index table is static and built on first use only. Dictionary.Add throws
            // on a repeated key, so the sixteen names must be distinct.
            if (LookupTables.StyleElements == null)
            {
                Dictionary<string, int> elements = new Dictionary<string, int>(16);
                elements.Add(BookmarkStart.b("", 17), 0);
                elements.Add(BookmarkStart.b("", 17), 1);
                elements.Add(BookmarkStart.b("", 17), 2);
                elements.Add(BookmarkStart.b("", 17), 3);
                elements.Add(BookmarkStart.b("", 17), 4);
                elements.Add(BookmarkStart.b("", 17), 5);
                elements.Add(BookmarkStart.b("", 17), 6);
                elements.Add(BookmarkStart.b("", 17), 7);
                elements.Add(BookmarkStart.b("", 17), 8);
                elements.Add(BookmarkStart.b("", 17), 9);
                elements.Add(BookmarkStart.b("", 17), 10);
                elements.Add(BookmarkStart.b("", 17), 11);
                elements.Add(BookmarkStart.b("", 17), 12);
                elements.Add(BookmarkStart.b("", 17), 13);
                elements.Add(BookmarkStart.b("", 17), 14);
                elements.Add(BookmarkStart.b("", 17), 15);
                LookupTables.StyleElements = elements;
            }

            // Names outside the table take the same path as unnamed children.
            if (!LookupTables.StyleElements.TryGetValue(name, out index))
            {
                ReadTableStyleElement(reader, item);
                continue;
            }

            switch (index)
            {
                case 0:
                    value = storage.ReadValue();
                    if (StringHelper.HasText(value))
                    {
                        StyleElementWriter.SetName(value, styles, false, item);
                        // With no id attribute the style name becomes the id, for example a name
                        // "Heading1" with no id registers "Heading1" as the id.
                        if (!StringHelper.HasText(styleid))
                        {
                            styleid = value;
                        }
                        reader.RegisterStyleId(styleid, item.Istd);
                    }
                    break;

                case 1:
                    aliases = storage.ReadValue();
                    break;

                case 2:
                    // The base reference is resolved now only if its id is known and that style
                    // already exists. Otherwise it is deferred under this style's id.
                    // Dictionary.Add throws if two styles share a StyleId here.
                    if (item.Name.ToLower() != BookmarkStart.b("", 17))
                    {
                        value = storage.ReadValue();
                        if (document.StyleNameIds.ContainsKey(value)
                            && document.Styles.FindByName(document.StyleNameIds[value]) != null)
                        {
                            item.ApplyBaseStyle(document.StyleNameIds[value]);
                        }
                        else
                        {
                            styleids.Add(item.StyleId, value);
                        }
                    }
                    break;

                case 3:
                    item.NextStyle = storage.ReadValue();
                    break;

                case 4:
                    value = storage.ReadValue();
                    // Unlike base styles, an unknown link target is stored with the indexer, so a
                    // later duplicate id overwrites the earlier entry instead of throwing.
                    if (document.StyleNameIds.ContainsKey(value))
                    {
                        item.LinkStyle = document.StyleNameIds[value];
                    }
                    else
                    {
                        stylelinks[item.StyleId] = value;
                    }
                    break;

                case 5:
                    item.AutomaticallyUpdate = storage.ReadOnOff();
                    break;

                case 6:
                    item.Hidden = storage.ReadOnOff();
                    break;

                case 7:
                    item.IsSemiHidden = storage.ReadOnOff();
                    break;

                case 8:
                    item.Locked = storage.ReadOnOff();
                    break;

                case 9:
                    item.Personal = storage.ReadOnOff();
                    break;

                case 10:
                    item.PersonalCompose = storage.ReadOnOff();
                    break;

                case 11:
                    item.PersonalReply = storage.ReadOnOff();
                    break;

                case 12:
                    // int.MinValue is the failed-parse value and leaves Rsid unchanged.
                    rsid = NumberParser.ParseHex(storage.ReadValue());
                    if (rsid != int.MinValue)
                    {
                        item.Rsid = rsid;
                    }
                    break;

                case 13:
                    // Paragraph properties also receive the character format, so the paragraph
                    // reader can write run-level settings into it.
                    ParagraphFormatWriter.Read(reader, item.ParaPr, item.CharacterFormat);
                    break;

                case 14:
                    CharacterFormatWriter.Read(reader, item.CharacterFormat);
                    break;

                case 15:
                    break;

                default:
                    ReadTableStyleElement(reader, item);
                    break;
            }
        }

        string[] aliasNames = null;
        if (aliases != null)
        {
            // The split does no trimming, so "Title, Heading" yields "Title" and " Heading".
            aliasNames = aliases.Split(',');
        }

        // The first style to claim an id wins the id-to-name entry; later styles with the same id
        // keep the earlier name.
        if (!string.IsNullOrEmpty(styleid) && !document.StyleNameIds.ContainsKey(styleid))
        {
            document.StyleNameIds.Add(styleid, item.Name);
        }

        // A style that never got a name is neither added nor buffered, although its id entry may
        // already exist.
        if (!StringHelper.HasText(item.Name))
        {
            return;
        }

        // If a style with this id is already in the collection, the new item is not added, but its
        // wrapper is still buffered below.
        if (styles.FindById(item.StyleId) == null)
        {
            styles.AddStyle(item, aliasNames);
            if (isDefault && styletype == StyleType.ParagraphStyle)
            {
                // Only a newly added paragraph style marked as default becomes the default
                // paragraph style.
                styles.DefaultParaStyle = item as ParagraphStyle;
            }
        }
        list.Add(wrapper);
    }

    private static void ApplyBaseStyles(Document document, Dictionary<string, string> list){
        Style style;
        if (list != null)
        {
            // Each key is a style id whose base was deferred. Entries whose base id is still
            // unknown after the full pass are left unapplied.
            foreach (string idkey in list.Keys)
            {
                if (document.StyleNameIds.ContainsKey(list[idkey]))
                {
                    // The style is looked up with FindByName using the id key, and the base is
                    // applied by the name mapped from the stored base id.
                    style = (Style)document.Styles.FindByName(idkey);
                    if (style != null)
                    {
                        style.ApplyBaseStyle(document.StyleNameIds[list[idkey]]);
                    }
                }
            }
        }
    }

    private static void ApplyLinkStyles(Document document, Dictionary<string, string> list)
    {
        Style styleid;
        string stylelink;
        // Each key is looked up by id, and the link is set only when the stored target id now
        // appears in StyleNameIds.
        if (list != null && list.Count != 0)
        {
            foreach (string idkey in list.Keys)
            {
                styleid = document.Styles.FindById(idkey) as Style;
                stylelink = list[idkey];
                if (document.StyleNameIds.ContainsKey(stylelink))
                {
                    styleid.LinkStyle = document.StyleNameIds[stylelink];
                }
            }
        }
    }

    private static void ReadTableStyleElement(VbaProjectReader reader, Style style)
    {
        string name;
        XmlStorageReader storage = reader.GetStorage();
        // Table, row and cell formats are read only into a DocumentDefaults, and for any other
        // style the whole element is skipped.
        DocumentDefaults defaults = style as DocumentDefaults;
        if (defaults == null)
        {
            storage.Skip();
            return;
        }

        if ((name = storage.GetLocalName()) == null)
        {
            storage.Skip();
        }
        else if (name == BookmarkStart.b("", 3))
        {
            // The table-format reader is called with true as its final argument, and the row
            // reader fills the row format.
            RowFormatWriter.Read(defaults.GetTableFormat(), reader, true);
        }
        else if (name == BookmarkStart.b("", 3))
        {
            FormatWriter.Read(defaults.GetRowFormat(), reader);
        }
        else if (name == BookmarkStart.b("", 3))
        {
            CellFormatWriter.Read(reader, defaults.GetCellFormat());
        }
        else if (name == BookmarkStart.b("", 3))
        {
        }
        else
        {
            storage.Skip();
        }
    }

    private static DocumentDefaults ReadDocumentDefaults(VbaProjectReader reader) {
        string name;
        XmlStorageReader storage = reader.GetStorage();
        Document document = reader.GetDocument();
        // A fresh defaults object is built and returned, and the document itself is not changed
        // here.
        DocumentDefaults defaults = new DocumentDefaults(document);

        // Attributes are walked without being used, which moves the reader to the child elements.
        while (storage.MoveToNextAttribute())
        {
            name = storage.GetLocalName();
        }

        while (storage.MoveToNextChild(BookmarkStart.b("", 1)))
        {
            if ((name = storage.GetLocalName()) == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 1))
            {
                // Paragraph and character defaults share one CharacterFormat, matching how
                // ReadStyle passes a style's formats.
                ParagraphFormatWriter.Read(reader, defaults.GetParagraphFormat(), defaults.CharacterFormat);
            }
            else if (name == BookmarkStart.b("", 1))
            {
                CharacterFormatWriter.Read(reader, defaults.CharacterFormat);
            }
            else if (name == BookmarkStart.b("", 1))
            {
                RowFormatWriter.Read(defaults.GetTableFormat(), reader, true);
            }
            else if (name == BookmarkStart.b("", 1))
            {
                FormatWriter.Read(defaults.GetRowFormat(), reader);
            }
            else if (name == BookmarkStart.b("", 1))
            {
                CellFormatWriter.Read(reader, defaults.GetCellFormat());
            }
        }
        return defaults;
    }
}
