/*
 * Reads a document's style definitions from the context's attribute reader into the document's
 * style collection. ImportStyles walks the child elements and hands each one to ReadLatentStyles
 * or ReadStyle. ReadStyle builds one style, registers its id in Document.StyleNameIds and collects
 * a StyleHolder for it. A base or linked style can name an id that is not registered yet; such
 * pairs are parked in two dictionaries. ApplyBaseStyles and ApplyLinkStyles resolve them only
 * after every element has been read and the holder list has gone to dia. Every helper reads from
 * the one reader held by the context, so the order in which they consume it matters.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class StyleImporter
{
    /// <summary>
    /// With only a private constructor and static members, the class cannot be instantiated from
    /// outside.
    /// </summary>
    private StyleImporter()
    {
    }

    /// <summary>
    /// The collections created here live only for this call and are shared by every ReadStyle call,
    /// so deferred base and link references can point at styles that appear later in the input.
    /// </summary>
    internal static void ImportStyles(DocumentContext3 context)
    {
        StyleList styleHolders = new StyleList();
        Hashtable table = new Hashtable();
        Dictionary<string, string> baseStyles = new Dictionary<string, string>();
        Dictionary<string, string> linkStyles = new Dictionary<string, string>();
        AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();

        // Inside the loop, the first branch whose comparison matches wins, so the order of the
        // branches decides which handler runs for a given name.
        while (reader.jgy(WelriTec.BookmarkStart.b("", 19)))
        {
            string elementName = reader.jgq();
            // A null name is not dispatched; the reader is moved on with jgy called without a
            // name.
            if (elementName == null)
            {
                reader.jgy();
            }
            else if (elementName == WelriTec.BookmarkStart.b("", 19))
            {
                continue;
            }
            else if (elementName == WelriTec.BookmarkStart.b("", 19))
            {
                ReadLatentStyles(context);
            }
            else if (elementName == WelriTec.BookmarkStart.b("", 19))
            {
                ReadStyle(context, styleHolders, table, baseStyles, linkStyles);
            }
            else
            {
                reader.jgy();
            }
        }

        // This runs after the loop so that dia sees every holder. Base and link resolution come
        // last because by then StyleNameIds holds every id the input registers.
        styleHolders.dia(context);
        ApplyBaseStyles(context.__n5feceb66ffc86f38d952786c(), baseStyles);
        ApplyLinkStyles(context.__n5feceb66ffc86f38d952786c(), linkStyles);
    }

    /// <summary>
    /// Collection-wide attributes are read first, then the child elements; each matching child
    /// becomes one exception entry.
    /// </summary>
    private static void ReadLatentStyles(DocumentContext3 context)
    {
        LatentStyleCollection latentStyles = context.__n5feceb66ffc86f38d952786c().Styles.LatentStyles;
        AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();

        while (reader.jhb())
        {
            string attributeName = reader.jgq();
            if (attributeName == WelriTec.BookmarkStart.b("", 2))
            {
                latentStyles.moh(reader.jkb());
            }
            else if (attributeName == WelriTec.BookmarkStart.b("", 2))
            {
                latentStyles.mof(reader.jgt());
            }
        }

        while (reader.jgy(WelriTec.BookmarkStart.b("", 2)))
        {
            string childName = reader.jgq();
            if (childName == WelriTec.BookmarkStart.b("", 2))
            {
                ReadLatentStyleException(context);
            }
        }
    }

    /// <summary>
    /// Each exception starts from the collection-wide values read just before it, so attributes
    /// missing on the element inherit them; only the lock flag and the name can be overridden here.
    /// </summary>
    private static void ReadLatentStyleException(DocumentContext3 context)
    {
        LatentStyleCollection latentStyles = context.__n5feceb66ffc86f38d952786c().Styles.LatentStyles;
        AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        bool locked = latentStyles.mog();
        string name = "";
        bool semiHidden = latentStyles.moh();
        bool unhideWhenUsed = latentStyles.moj();
        int priority = latentStyles.mok();
        bool primary = latentStyles.mol();

        while (reader.jhb())
        {
            string attributeName = reader.jgq();
            if (attributeName == WelriTec.BookmarkStart.b("", 1))
            {
                locked = reader.jkb();
            }
            else if (attributeName == WelriTec.BookmarkStart.b("", 1))
            {
                name = reader.jgs();
            }
        }

        // The name is mapped to an identifier. Entries that map to SymbolCode2.User are dropped,
        // so only the other identifiers get latent entries.
        SymbolCode2 identifier = DirectionConverter.jqi(name);
        if (identifier != SymbolCode2.User)
        {
            latentStyles.mon().txu(new LatentStyleEntry(identifier, locked, semiHidden, unhideWhenUsed, priority, primary));
        }
    }

    /// <summary>
    /// Builds one style from its attributes and then its children. A missing type attribute
    /// defaults to a paragraph style, and a missing id leaves styleId null until the name child
    /// supplies one.
    /// </summary>
    private static void ReadStyle(DocumentContext3 context, ArrayList styleHolders, Hashtable table, Dictionary<string, string> baseStyles, Dictionary<string, string> linkStyles)
    {
        Document document = context.__n5feceb66ffc86f38d952786c();
        StyleCollection styles = document.Styles;
        AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        StyleType styleType = StyleType.ParagraphStyle;
        string styleId = null;
        bool isDefault = false;

        while (reader.jhb())
        {
            string attributeName = reader.jgq();
            if (attributeName == WelriTec.BookmarkStart.b("", 18))
            {
                styleType = BorderTypeConverter.zoa(reader.jgs());
            }
            else if (attributeName == WelriTec.BookmarkStart.b("", 18))
            {
                isDefault = reader.jkb();
            }
            else if (attributeName == WelriTec.BookmarkStart.b("", 18))
            {
                styleId = reader.jgs();
            }
        }

        // List styles are not built here. WriteNode copies the element's subtree into a memory
        // stream, which also moves the reader past it, and the method returns without adding
        // anything to the collection or the holder list.
        if (styleType == StyleType.ListStyle)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriter writer = DocumentIoHelpers.CreateXmlWriter(stream, Encoding.UTF8);
            writer.WriteNode(reader.jgx(), false);
            writer.Flush();
            return;
        }

        // An id given as an attribute is set before the children are read, so StyleId already
        // holds it when the deferred dictionaries are keyed on it.
        Style style = Style.iwm(styleType, document) as Style;
        if (!string.IsNullOrEmpty(styleId))
        {
            style.StyleId = styleId;
        }

        StyleHolder holder = new StyleHolder(style);
        string aliases = null;

        while (reader.jgy(WelriTec.BookmarkStart.b("", 18)))
        {
            string childName = reader.jgq();
            if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                // Properties are copied from the named style in the collection. When no id
                // attribute was seen, the name doubles as the id, and that id is mapped to the
                // style's Istd on the context.
                string name = reader.jjd();
                if (SupportUtils.HasText(name))
                {
                    StyleCopier.CopyStyleProperties(name, styles, false, style);
                    if (!SupportUtils.HasText(styleId))
                    {
                        styleId = name;
                    }
                    context.nwi(styleId, style.Istd);
                }
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                aliases = reader.jjd();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                // A base reference is applied at once only when its id is already in StyleNameIds
                // and that style is found by name; otherwise the pair is deferred under this
                // style's StyleId. Dictionary.Add throws ArgumentException if two deferred styles
                // share a StyleId.
                if (style.Name.ToLower() != WelriTec.BookmarkStart.b("", 18))
                {
                    string baseId = reader.jjd();
                    if (document.StyleNameIds.ContainsKey(baseId))
                    {
                        IStyle baseStyle = document.Styles.FindByName(document.StyleNameIds[baseId]);
                        if (baseStyle != null)
                        {
                            style.ApplyBaseStyle(document.StyleNameIds[baseId]);
                        }
                        else
                        {
                            baseStyles.Add(style.StyleId, baseId);
                        }
                    }
                    else
                    {
                        baseStyles.Add(style.StyleId, baseId);
                    }
                }
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.NextStyle = reader.jjd();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                // An unknown link id is deferred. Because the indexer is used, a later entry for
                // the same StyleId replaces the earlier one instead of throwing.
                string linkId = reader.jjd();
                if (document.StyleNameIds.ContainsKey(linkId))
                {
                    style.LinkStyle = document.StyleNameIds[linkId];
                }
                else
                {
                    linkStyles[style.StyleId] = linkId;
                }
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.AutomaticallyUpdate = reader.jjg();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.Hidden = reader.jjg();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.IsSemiHidden = reader.jjg();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.Locked = reader.jjg();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.Personal = reader.jjg();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.PersonalCompose = reader.jjg();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                style.PersonalReply = reader.jjg();
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                // int.MinValue is treated as no value, so a value that yields it leaves Rsid
                // unchanged.
                int rsid = ByteReader2.dhv(reader.jjd());
                if (rsid != int.MinValue)
                {
                    style.Rsid = rsid;
                }
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                // The reader receives both the paragraph and the character format of the style.
                ParagraphFormatReader.ApplyParagraphProperties(context, style.ParaPr, style.CharacterFormat);
            }
            else if (childName == WelriTec.BookmarkStart.b("", 18))
            {
                CharacterFormatHelper.rxl(context, style.CharacterFormat);
            }
            else if (childName != WelriTec.BookmarkStart.b("", 18))
            {
                // Any other name that differs from the last compared one goes to the
                // table-property reader, which skips the element for non-table styles.
                ReadTableStyleProperties(context, style);
            }
        }

        string[] aliasList = null;
        if (aliases != null)
        {
            // Aliases are split on commas only, so spaces around a comma stay part of each alias.
            aliasList = aliases.Split(new char[] { ',' });
        }

        // The id is registered even if the style is dropped below for lacking a name, and the
        // first registration of an id wins.
        if (!string.IsNullOrEmpty(styleId) && !document.StyleNameIds.ContainsKey(styleId))
        {
            document.StyleNameIds.Add(styleId, style.Name);
        }

        // A nameless style is added neither to the collection nor to the holder list.
        if (!SupportUtils.HasText(style.Name))
        {
            return;
        }

        // A style whose id already exists in the collection is not added again, yet its holder is
        // still collected. Only a newly added paragraph style can become the default.
        if (styles.cjz(style.StyleId) == null)
        {
            styles.cjq(style, aliasList);
            if (isDefault && styleType == StyleType.ParagraphStyle)
            {
                styles.DefaultParaStyle = style as ParagraphStyle;
            }
        }

        styleHolders.Add(holder);
    }

    /// <summary>
    /// Second pass for deferred base styles. Each key is looked up with FindByName, and its base is
    /// applied only if the base id has been registered by now; unresolved pairs are skipped without
    /// error.
    /// </summary>
    private static void ApplyBaseStyles(Document document, Dictionary<string, string> baseStyles)
    {
        if (baseStyles == null || baseStyles.Count == 0)
        {
            return;
        }

        foreach (string styleKey in baseStyles.Keys)
        {
            Style style = document.Styles.FindByName(styleKey);
            if (style != null && document.StyleNameIds.ContainsKey(baseStyles[styleKey]))
            {
                style.ApplyBaseStyle(document.StyleNameIds[baseStyles[styleKey]]);
            }
        }
    }

    /// <summary>
    /// Works like ApplyBaseStyles for links, but the style is found with cjz, and a result that is
    /// not a Style is skipped through the 'as' cast.
    /// </summary>
    private static void ApplyLinkStyles(Document document, Dictionary<string, string> linkStyles)
    {
        if (linkStyles == null || linkStyles.Count == 0)
        {
            return;
        }

        foreach (string styleKey in linkStyles.Keys)
        {
            Style style = document.Styles.cjz(styleKey) as Style;
            string linkId = linkStyles[styleKey];
            if (style != null && document.StyleNameIds.ContainsKey(linkId))
            {
                style.LinkStyle = document.StyleNameIds[linkId];
            }
        }
    }

    /// <summary>
    /// Handles one table-related child of a style; a style that is not a TableStyleDefinition skips
    /// the element with jgy. The format objects are cast explicitly, which throws
    /// InvalidCastException if one is of another type.
    /// </summary>
    private static void ReadTableStyleProperties(DocumentContext3 context, Style style)
    {
        AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        TableStyleDefinition tableStyle = style as TableStyleDefinition;
        if (tableStyle == null)
        {
            reader.jgy();
            return;
        }

        string childName = reader.jgq();
        if (childName == WelriTec.BookmarkStart.b("", 6))
        {
            RowFormatApplier.ApplyRowPositioning((RowFormat)tableStyle.__n4e07408562bedb8b60ce05c1(), context, true);
        }
        else if (childName == WelriTec.BookmarkStart.b("", 6))
        {
            TableRowReader.ahbb((RowFormat)tableStyle.GetShading(), context);
        }
        else if (childName == WelriTec.BookmarkStart.b("", 6))
        {
            CellFormatter2.ApplyCellFormat(context, (CellFormat)tableStyle.GetListFormat());
        }
        else if (childName != WelriTec.BookmarkStart.b("", 6))
        {
            reader.jgy();
        }
    }

    /// <summary>
    /// Builds a standalone table style that is returned to the caller, not added to the document.
    /// Its children fill its paragraph, character, row and cell formats.
    /// </summary>
    private static TableStyleDefinition ReadTableStyle(DocumentContext3 context)
    {
        AttributeReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        Document document = context.__n5feceb66ffc86f38d952786c();
        TableStyleDefinition tableStyle = new TableStyleDefinition(document);

        // This loop only advances the reader past the attributes; their values are discarded.
        while (reader.jhb())
        {
            reader.jgq();
        }

        while (reader.jgy(WelriTec.BookmarkStart.b("", 9)))
        {
            string childName = reader.jgq();
            if (childName == WelriTec.BookmarkStart.b("", 9))
            {
                ParagraphFormatReader.ApplyParagraphProperties(context, tableStyle.__n5feceb66ffc86f38d952786c(), tableStyle.CharacterFormat);
            }
            else if (childName == WelriTec.BookmarkStart.b("", 9))
            {
                CharacterFormatHelper.rxl(context, tableStyle.CharacterFormat);
            }
            else if (childName == WelriTec.BookmarkStart.b("", 9))
            {
                RowFormatApplier.ApplyRowPositioning((RowFormat)tableStyle.__n4e07408562bedb8b60ce05c1(), context, true);
            }
            else if (childName == WelriTec.BookmarkStart.b("", 9))
            {
                TableRowReader.ahbb((RowFormat)tableStyle.GetShading(), context);
            }
            else if (childName == WelriTec.BookmarkStart.b("", 9))
            {
                CellFormatter2.ApplyCellFormat(context, (CellFormat)tableStyle.GetListFormat());
            }
        }

        return tableStyle;
    }
}
