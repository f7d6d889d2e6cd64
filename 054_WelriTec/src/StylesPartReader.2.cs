/*
 * Imports a document's styles part from XML into the document's style collection. ImportStyles
 * walks the children of the styles root and hands latent-style elements to ReadLatentStyles and
 * style elements to ReadStyle, skipping anything else. ReadStyle builds one Style per element and
 * records its identifier-to-name pair in the document's StyleNameIds. Base-style and link
 * references it cannot resolve yet are parked in two dictionaries keyed by the style's id. Once
 * every element is read, ApplyBaseStyles and ApplyLinkStyles resolve those parked references
 * against the completed map. Every method reads through the one XmlPartReader held by the writer,
 * so each must leave the cursor where its caller's loop expects it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;

/// <summary>
/// Static-only reader for the styles part; all state lives in the DocumentWriter and the
/// collections passed between methods.
/// </summary>
internal class StylesPartReader
{
    /// <summary>
    /// Private so the class cannot be instantiated; callers use the static methods.
    /// </summary>
    private StylesPartReader()
    {
    }

    /// <summary>
    /// Entry point: consumes the styles root's children, then resolves cross-references in a fixed
    /// order.
    /// </summary>
    internal static void ImportStyles(DocumentWriter documentWriter)
    {
        string localname;
        // Receives one StyleReference per named style that ReadStyle keeps; applied to the writer
        // after the loop.
        StyleTable style_collection = new StyleTable();
        Hashtable hash = new Hashtable();
        // Deferred based-on references, keyed by style id, with the referenced id as the value.
        Dictionary<string, string> dic_linked_style = new Dictionary<string, string>();
        // Deferred link references, keyed by style id, with the linked id as the value.
        Dictionary<string, string> dic_next_style = new Dictionary<string, string>();
        XmlPartReader reader = documentWriter.GetDocumentStore();
        while (reader.ReadToNextChild(BookmarkStart.b("", 2)))
        {
            if ((localname = reader.GetLocalName()) == null)
            {
                reader.Skip();
                continue;
            }
            if (localname == BookmarkStart.b("", 2))
            {
                continue;
            }
            if (localname == BookmarkStart.b(4222, 2))
            {
                ReadLatentStyles(documentWriter);
                continue;
            }
            if (localname == BookmarkStart.b(4212, 2))
            {
                ReadStyle(documentWriter, style_collection, hash, dic_linked_style, dic_next_style);
                continue;
            }
            // Unrecognised children are skipped whole so the loop resumes at the next sibling.
            reader.Skip();
        }
        // Deferred resolution runs only after every style is read, because a style may refer to
        // one declared later. If style A names B as its base and B comes after A, B's id is not
        // yet in StyleNameIds when A is read. The pair goes into the pending dictionary, and
        // ApplyBaseStyles resolves it here.
        style_collection.ApplyTo(documentWriter);
        ApplyBaseStyles(documentWriter.GetDocument(), dic_linked_style);
        ApplyLinkStyles(documentWriter.GetDocument(), dic_next_style);
    }

    /// <summary>
    /// Reads the latent-style defaults from the element's attributes, then turns each matching
    /// child into an exception entry.
    /// </summary>
    private static void ReadLatentStyles(DocumentWriter documentWriter)
    {
        string localname;
        LatentStyleSettings ps = documentWriter.GetDocument().Styles.LatentStyles;
        XmlPartReader reader = documentWriter.GetDocumentStore();
        // Attributes are read while the reader still sits on the element, before ReadToNextChild
        // moves into its children.
        while (reader.MoveToNextAttribute())
        {
            if ((localname = reader.GetLocalName()) == null)
            {
                continue;
            }
            if (localname == BookmarkStart.b(4212, 7))
            {
                ps.SetDefaultLocked(reader.ReadBooleanAttribute());
                continue;
            }
            if (localname == BookmarkStart.b("", 7))
            {
                ps.SetCount(reader.ReadIntAttribute());
            }
        }
        while (reader.ReadToNextChild(BookmarkStart.b("", 7)))
        {
            if ((localname = reader.GetLocalName()) == null)
            {
                continue;
            }
            if (localname == BookmarkStart.b(4212, 7))
            {
                ReadLatentStyleException(documentWriter);
            }
        }
    }

    /// <summary>
    /// Builds one latent-style exception starting from the collection's current defaults. Only the
    /// qformat flag and the name are taken from attributes. The locked, semi-hidden,
    /// unhide-when-used and automatic-update values keep the defaults.
    /// </summary>
    private static void ReadLatentStyleException(DocumentWriter documentWriter)
    {
        StyleIdentifier style_id;
        string localname;
        LatentStyleSettings ps = documentWriter.GetDocument().Styles.LatentStyles;
        XmlPartReader reader = documentWriter.GetDocumentStore();
        bool qformat_others = ps.GetDefaultQFormat();
        string name = "";
        bool locked_values = ps.GetDefaultLocked();
        bool semi_hidden_values = ps.GetDefaultSemiHidden();
        int unhide_when_used_values = ps.GetDefaultUnhideWhenUsed();
        bool automatic_updates_values = ps.GetDefaultAutomaticUpdates();
        while (reader.MoveToNextAttribute())
        {
            if ((localname = reader.GetLocalName()) == null)
            {
                continue;
            }
            if (localname == BookmarkStart.b(4082, 7))
            {
                qformat_others = reader.ReadBooleanAttribute();
                continue;
            }
            if (localname == BookmarkStart.b(4063, 7))
            {
                name = reader.ReadAttributeValue();
            }
        }
        // The name is mapped to a built-in identifier. When the parser returns User, the element
        // is dropped without adding an exception.
        style_id = StyleTypeParser.ParseStyleIdentifier(name);
        if (style_id == StyleIdentifier.User)
        {
            return;
        }
        ps.GetExceptions().Add(new LatentStyleException(style_id, qformat_others, locked_values, semi_hidden_values, unhide_when_used_values, automatic_updates_values));
    }

    /// <summary>
    /// Reads one style element into a new Style, registers it, and appends its reference to
    /// style_array. References to styles not yet known are recorded in pending_based_on and
    /// pending_links for later resolution.
    /// </summary>
    private static void ReadStyle(DocumentWriter documentWriter, ArrayList style_array, Hashtable hash_style_data_table, Dictionary<string, string> pending_based_on, Dictionary<string, string> pending_links)
    {
        Style new_style = null;
        IStyle read_style = null;
        StyleReference style_data = null;
        string aliases = null;
        string style_name = null;
        string based_on = null;
        string link_id = null;
        int rsid;
        int element_id;
        string[] alias_array = null;
        string attr_name;
        string localname;
        StyleCollection styles = documentWriter.GetDocument().Styles;
        XmlPartReader reader = documentWriter.GetDocumentStore();
        // Used when the element carries no type attribute.
        StyleType style_type = StyleType.ParagraphStyle;
        string style_id = null;
        bool is_default = false;
        while (reader.MoveToNextAttribute())
        {
            if ((attr_name = reader.GetLocalName()) == null)
            {
                continue;
            }
            if (attr_name == BookmarkStart.b(4082, 2))
            {
                style_type = StyleTypeConverter.ToStyleType(reader.ReadAttributeValue());
                continue;
            }
            if (attr_name == BookmarkStart.b(4082, 2))
            {
                is_default = reader.ReadBooleanAttribute();
                continue;
            }
            if (attr_name == BookmarkStart.b(4082, 2))
            {
                style_id = reader.ReadAttributeValue();
            }
        }
        // List styles produce no Style. WriteNode copies the element's subtree and moves the
        // reader past it, so the caller's loop stays aligned.
        if (style_type == StyleType.ListStyle)
        {
            MemoryStream theme_stream = new MemoryStream();
            XmlWriter writer = XmlReaderFactory.CreateWriter(theme_stream, Encoding.UTF8);
            writer.WriteNode(reader.GetXmlReader(), defattr: false);
            writer.Flush();
            return;
        }
        new_style = Style.CreateByType(style_type, documentWriter.GetDocument()) as Style;
        // The id attribute overrides the id assigned by CreateByType only when present and
        // non-empty.
        if (!string.IsNullOrEmpty(style_id))
        {
            new_style.StyleId = style_id;
        }
        style_data = new StyleReference(new_style);
        aliases = null;
        while (reader.ReadToNextChild(BookmarkStart.b("", 2)))
        {
            // A child with no local name goes to the table-style handler, which skips it for
            // non-table styles.
            if ((localname = reader.GetLocalName()) == null)
            {
                ReadTableStyleProperties(documentWriter, new_style);
                continue;
            }
            // Child-element names are mapped to case numbers 0 to 15 once and cached in
            // AttributeLookup.StyleElementMap for every later call.
            if (AttributeLookup.StyleElementMap == null)
            {
                System.Collections.Generic.Dictionary<string, int> predefined_style_id = new System.Collections.Generic.Dictionary<string, int>(16);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 0);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 1);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 2);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 3);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 4);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 5);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 6);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 7);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 8);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 9);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 10);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 11);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 12);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 13);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 14);
                predefined_style_id.Add(BookmarkStart.b(2999, 2), 15);
                AttributeLookup.StyleElementMap = predefined_style_id;
            }
            // Names not in the map are passed to the table-style handler.
            if (!AttributeLookup.StyleElementMap.TryGetValue(localname, out element_id))
            {
                ReadTableStyleProperties(documentWriter, new_style);
                continue;
            }
            switch (element_id)
            {
                // Applies the name through StyleAdvisor and registers the id against the style's
                // Istd. With no id attribute, the name doubles as the id, so a style named Heading
                // with no id registers under Heading.
                case 0:
                    style_name = reader.ReadValAttribute();
                    if (DataUtilities.HasText(style_name))
                    {
                        StyleAdvisor.Apply(style_name, styles, false, new_style);
                        if (!DataUtilities.HasText(style_id))
                        {
                            style_id = style_name;
                        }
                        documentWriter.RegisterStyleId(style_id, new_style.Istd);
                    }
                    break;
                case 1:
                    aliases = reader.ReadValAttribute();
                    break;
                // The based-on reference is skipped when the style's lower-cased name equals the
                // compared value. Otherwise it is applied now if its id maps to a name that
                // FindByName can find, and deferred under this style's StyleId if not.
                case 2:
                    if (new_style.Name.ToLower() != BookmarkStart.b("", 2))
                    {
                        based_on = reader.ReadValAttribute();
                        if (documentWriter.GetDocument().StyleNameIds.ContainsKey(based_on))
                        {
                            read_style = documentWriter.GetDocument().Styles.FindByName(documentWriter.GetDocument().StyleNameIds[based_on]);
                            if (read_style != null)
                            {
                                new_style.ApplyBaseStyle(documentWriter.GetDocument().StyleNameIds[based_on]);
                            }
                            else
                            {
                                pending_based_on.Add(new_style.StyleId, based_on);
                            }
                        }
                        else
                        {
                            pending_based_on.Add(new_style.StyleId, based_on);
                        }
                    }
                    break;
                case 3:
                    new_style.NextStyle = reader.ReadValAttribute();
                    break;
                // A link is resolved at once to the mapped name when the id is known. Otherwise it
                // is deferred, and a later link for the same style replaces the pending value, so
                // the last one read wins.
                case 4:
                    link_id = reader.ReadValAttribute();
                    if (documentWriter.GetDocument().StyleNameIds.ContainsKey(link_id))
                    {
                        new_style.LinkStyle = documentWriter.GetDocument().StyleNameIds[link_id];
                    }
                    else if (!pending_links.ContainsKey(new_style.StyleId))
                    {
                        pending_links.Add(new_style.StyleId, link_id);
                    }
                    else
                    {
                        pending_links[new_style.StyleId] = link_id;
                    }
                    break;
                case 5:
                    new_style.AutomaticallyUpdate = reader.ReadOnOff();
                    break;
                case 6:
                    new_style.Hidden = reader.ReadOnOff();
                    break;
                case 7:
                    new_style.IsSemiHidden = reader.ReadOnOff();
                    break;
                case 8:
                    new_style.Locked = reader.ReadOnOff();
                    break;
                case 9:
                    new_style.Personal = reader.ReadOnOff();
                    break;
                case 10:
                    new_style.PersonalCompose = reader.ReadOnOff();
                    break;
                case 11:
                    new_style.PersonalReply = reader.ReadOnOff();
                    break;
                case 12:
                    // A parse result of int.MinValue is treated as failure and leaves Rsid
                    // unchanged.
                    rsid = NumberParser.ParseHex(reader.ReadValAttribute());
                    if (rsid != int.MinValue)
                    {
                        new_style.Rsid = rsid;
                    }
                    break;
                case 13:
                    // Paragraph properties may also carry run properties, so the character format
                    // is passed alongside ParaPr.
                    ParagraphFormatWriter.Read(documentWriter, new_style.ParaPr, new_style.CharacterFormat);
                    break;
                case 14:
                    CharacterFormatWriter.Read(documentWriter, new_style.CharacterFormat);
                    break;
                case 15:
                    break;
                default:
                    ReadTableStyleProperties(documentWriter, new_style);
                    break;
            }
        }
        alias_array = null;
        if (aliases != null)
        {
            // Split on commas only, with no trimming: "A,B" gives ["A","B"] and "A, B" gives
            // ["A"," B"].
            alias_array = aliases.Split(new char[] { ',' });
        }
        // The first registration of an id wins; later styles with the same id do not replace the
        // mapped name. This map is what base and link resolution look up.
        if (!string.IsNullOrEmpty(style_id) && !documentWriter.GetDocument().StyleNameIds.ContainsKey(style_id))
        {
            documentWriter.GetDocument().StyleNameIds.Add(style_id, new_style.Name);
        }
        // A style that ends with no name is neither added to the collection nor to style_array.
        if (!DataUtilities.HasText(new_style.Name))
        {
            return;
        }
        // Added only when no style with this StyleId exists. The default paragraph style is set
        // only for a newly added paragraph style marked default.
        if (styles.FindById(new_style.StyleId) == null)
        {
            styles.AddStyle(new_style, alias_array);
            if (is_default && style_type == StyleType.ParagraphStyle)
            {
                styles.DefaultParaStyle = new_style as ParagraphStyle;
            }
        }
        // Reached for every named style, including one whose id was already present in the
        // collection.
        style_array.Add(style_data);
    }

    /// <summary>
    /// Resolves deferred base-style references once all styles are loaded. Each pending key is
    /// looked up through FindByName. The entry is applied only when that finds a style and the
    /// referenced id is in StyleNameIds; anything else is left unresolved without error.
    /// </summary>
    private static void ApplyBaseStyles(Document document, Dictionary<string, string> pending)
    {
        if (pending == null)
        {
            return;
        }
        if (pending.Count != 0)
        {
            Style style;
            // An explicit enumerator with Dispose in finally behaves the same as a foreach over
            // the keys.
            Dictionary<string, string>.KeyCollection.Enumerator enumerator = pending.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    style = document.Styles.FindByName(enumerator.Current);
                    if (style == null)
                    {
                        continue;
                    }
                    if (!document.StyleNameIds.ContainsKey(pending[enumerator.Current]))
                    {
                        continue;
                    }
                    style.ApplyBaseStyle(document.StyleNameIds[pending[enumerator.Current]]);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }
    }

    /// <summary>
    /// Resolves deferred links: each key is looked up through FindById. LinkStyle is set to the
    /// pending id itself only when that id is in StyleNameIds and the style exists. ReadStyle's
    /// immediate path stores the mapped name instead.
    /// </summary>
    private static void ApplyLinkStyles(Document document, Dictionary<string, string> pending)
    {
        if (pending == null)
        {
            return;
        }
        if (pending.Count != 0)
        {
            Style style;
            string value;
            Dictionary<string, string>.KeyCollection.Enumerator enumerator = pending.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    style = (document.Styles.FindById(enumerator.Current) as Style);
                    value = pending[enumerator.Current];
                    if (!document.StyleNameIds.ContainsKey(value))
                    {
                        continue;
                    }
                    if (style != null)
                    {
                        style.LinkStyle = value;
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
        }
    }

    /// <summary>
    /// Handles a style child not matched by ReadStyle's map, with the reader positioned on that
    /// child. Non-table styles skip it. Table styles route row, table and cell property elements to
    /// their readers. One matched name returns without reading or skipping, and any other name is
    /// skipped.
    /// </summary>
    private static void ReadTableStyleProperties(DocumentWriter documentWriter, Style style)
    {
        XmlPartReader reader = documentWriter.GetDocumentStore();
        TableStyle2 ps = style as TableStyle2;
        string localname;
        if (ps == null)
        {
            reader.Skip();
            return;
        }
        if ((localname = reader.GetLocalName()) == null)
        {
            reader.Skip();
            return;
        }
        if (localname == BookmarkStart.b(4212, 2))
        {
            RowFormatApplier.Read(ps.GetRowFormat(), documentWriter, true);
            return;
        }
        if (localname == BookmarkStart.b(4212, 2))
        {
            RowFormatWriter.Read(ps.GetTableFormat(), documentWriter);
            return;
        }
        if (localname == BookmarkStart.b(4212, 2))
        {
            CellFormatWriter.Read(documentWriter, ps.GetCellFormat());
            return;
        }
        if (localname == BookmarkStart.b(4212, 2))
        {
            return;
        }
        reader.Skip();
    }

    /// <summary>
    /// Builds a new TableStyle2 from the current element. Its paragraph, character, row, table and
    /// cell property children are read into the matching formats of that object, which is returned.
    /// </summary>
    private static TableStyle2 ReadTableStyle(DocumentWriter documentWriter)
    {
        TableStyle2 table_style_data = null;
        string localname;
        XmlPartReader reader = documentWriter.GetDocumentStore();
        Document doc = documentWriter.GetDocument();
        table_style_data = new TableStyle2(doc);
        // Steps through the element's attributes without using any of them.
        while (reader.MoveToNextAttribute())
        {
        }
        while (reader.ReadToNextChild(BookmarkStart.b(4212, 5)))
        {
            if ((localname = reader.GetLocalName()) == null)
            {
                continue;
            }
            if (localname == BookmarkStart.b(4212, 5))
            {
                ParagraphFormatWriter.Read(documentWriter, table_style_data.GetParagraphFormat(), table_style_data.CharacterFormat);
                continue;
            }
            if (localname == BookmarkStart.b(4212, 5))
            {
                CharacterFormatWriter.Read(documentWriter, table_style_data.CharacterFormat);
                continue;
            }
            if (localname == BookmarkStart.b(4212, 5))
            {
                RowFormatApplier.Read(table_style_data.GetRowFormat(), documentWriter, true);
                continue;
            }
            if (localname == BookmarkStart.b(4212, 5))
            {
                RowFormatWriter.Read(table_style_data.GetTableFormat(), documentWriter);
                continue;
            }
            if (localname == BookmarkStart.b(4212, 5))
            {
                CellFormatWriter.Read(documentWriter, table_style_data.GetCellFormat());
            }
        }
        return table_style_data;
    }
}
