/*
 * Reads a styles part from the reader's XML cursor into the current document's style collection
 * and latent-style settings. WriteStyles walks the child elements and hands latent-style and style
 * elements to their readers. ReadStyle builds one style at a time, and base or linked styles that
 * are not yet registered are parked in two dictionaries keyed by the style's StyleId. After every
 * element is read, the style list builder is finalized and the parked ids are resolved against
 * StyleNameIds. That resolution has to run last, because a base or linked style may appear later
 * in the XML than the style that names it.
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

internal class StylesReader
{
    private StylesReader()
    { }

    /// <summary>
    /// Drives the whole read: the builder, baseStyleIds and linkStyleIds are filled across every
    /// ReadStyle call and only consumed after the loop ends. The hashtable is passed along to
    /// ReadStyle but is never read or written there.
    /// </summary>
    internal static void WriteStyles(DocBinaryReader reader)
    {
        string elementName;
        StyleListBuilder styleList = new StyleListBuilder();
        Hashtable hashtable = new Hashtable();
        Dictionary<string, string> baseStyleIds = new Dictionary<string, string>();
        Dictionary<string, string> linkStyleIds = new Dictionary<string, string>();
        spr᳦ xmlReader = reader.Context();
        // Loops over child elements until the closing wStyles element is reached; unrecognized
        // children are skipped so the cursor keeps moving forward.
        while (xmlReader.ᜃ("wStyles"))
        {
            if ((elementName = xmlReader.ᜭ()) == null)
            {
                xmlReader.ᜂ();
                continue;
            }
            if (elementName == "docDefaults")
            {
                continue;
            }
            if (elementName == "latentStyles")
            {
                ReadLatentStyles(reader);
            }
            else if (elementName == "style")
            {
                ReadStyle(reader, styleList, hashtable, baseStyleIds, linkStyleIds);
            }
            else
            {
                xmlReader.ᜂ();
            }
        }
        // The builder runs only after every style element has been read, so it sees the complete
        // list of adapters.
        styleList.ᜀ(reader);
        // The deferred passes run after the builder, when every style element has already put its
        // id into StyleNameIds.
        ApplyBaseStyles(reader.__n72e339a6c48df2d7f70e5ceb(), baseStyleIds);
        ApplyLinkStyles(reader.__n72e339a6c48df2d7f70e5ceb(), linkStyleIds);
    }

    /// <summary>
    /// Reads document-wide latent-style attributes first, then each lsdException child. The
    /// per-exception defaults read later come from the values set here.
    /// </summary>
    private static void ReadLatentStyles(DocBinaryReader reader)
    {
        sprỷ latentStyles = reader.__n72e339a6c48df2d7f70e5ceb().Styles.LatentStyles;
        spr᳦ xmlReader = reader.Context();
        string attributeName;
        // Walks the attributes of the latentStyles element before its children are read.
        while (xmlReader.ᜧ())
        {
            if ((attributeName = xmlReader.ᜭ()) == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", 18))
            {
                latentStyles.ᜃ(xmlReader.ᜃ());
            }
            else if (attributeName == BookmarkStart.b("", 18))
            {
                latentStyles.ᜁ(xmlReader.ᜩ());
            }
        }
        string elementName;
        while (xmlReader.ᜃ("latentStyles"))
        {
            if ((elementName = xmlReader.ᜭ()) == null)
            {
                continue;
            }
            if (elementName == "lsdException")
            {
                ReadLatentStyleException(reader);
            }
        }
    }

    /// <summary>
    /// Builds one latent-style exception. Its flags and priority start from the collection's
    /// current defaults, and only locked and name can be overridden by the element's attributes.
    /// </summary>
    private static void ReadLatentStyleException(DocBinaryReader reader)
    {
        sprỷ latentStyles = reader.__n72e339a6c48df2d7f70e5ceb().Styles.LatentStyles;
        spr᳦ xmlReader = reader.Context();
        bool locked = latentStyles.ᜅ();
        string name = "";
        bool semiHidden = latentStyles.ᜃ();
        bool unhideWhenUsed = latentStyles.ᜉ();
        int priority = latentStyles.ᜆ();
        bool qFormat = latentStyles.ᜊ();
        string attributeName;
        while (xmlReader.ᜧ())
        {
            if ((attributeName = xmlReader.ᜭ()) == null)
            {
                continue;
            }
            if (attributeName == "locked")
            {
                locked = xmlReader.ᜃ();
            }
            else if (attributeName == "name")
            {
                name = xmlReader.ᜪ();
            }
        }
        // If name is absent it stays an empty string, and it is converted just like any other
        // name.
        StyleIdentifier styleIdentifier = BorderTypeConverter.ᜇ(name);
        // When a name converts to StyleIdentifier.User, nothing is added to the latent-style
        // exceptions.
        if (styleIdentifier == StyleIdentifier.User)
        {
            return;
        }
        latentStyles.ᜄ().ᜀ(new LatentStyleException(styleIdentifier, locked, semiHidden, unhideWhenUsed, priority, qFormat));
    }

    /// <summary>
    /// Reads one style element. Its attributes set the type, the default flag and the id. Its
    /// children are dispatched through an index table, and the finished style is then registered.
    /// styleAdapters receives the builder created in WriteStyles.
    /// </summary>
    private static void ReadStyle(DocBinaryReader reader, ArrayList styleAdapters, Hashtable hashtable, Dictionary<string, string> baseStyleIds, Dictionary<string, string> linkStyleIds)
    {
        StyleCollection styles = reader.__n72e339a6c48df2d7f70e5ceb().Styles;
        spr᳦ xmlReader = reader.Context();
        // When the type attribute is missing, the style is treated as a paragraph style.
        StyleType styleType = StyleType.ParagraphStyle;
        string styleId = null;
        bool isDefault = false;
        string attributeName;
        while (xmlReader.ᜧ())
        {
            if ((attributeName = xmlReader.ᜭ()) == null)
            {
                continue;
            }
            if (attributeName == "type")
            {
                styleType = BorderMapper2.ᜀ(xmlReader.ᜪ());
            }
            else if (attributeName == "default")
            {
                isDefault = xmlReader.ᜃ();
            }
            else if (attributeName == "styleId")
            {
                styleId = xmlReader.ᜪ();
            }
        }

        if (styleType == StyleType.ListStyle)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriter xmlWriter = XmlReaderFactory.ᜀ(stream, Encoding.UTF8);
            xmlWriter.WriteNode(xmlReader.ᜮ(), false);
            xmlWriter.Flush();
            return;
        }

        // The concrete style object is chosen by styleType, and the cast assumes the factory
        // returns a Style.
        Style style = Style.ᜀ(styleType, reader.__n72e339a6c48df2d7f70e5ceb()) as Style;
        if (!string.IsNullOrEmpty(styleId))
        {
            style.StyleId = styleId;
        }
        StyleAdapter styleAdapter = new StyleAdapter(style);
        string aliases = null;
        string elementName;
        string name;
        string baseStyleId;
        string linkStyleId;
        int rsid;
        int index;
        // Child elements are matched by name against a shared lookup table. Names not in the table
        // fall through to the table-style reader, which skips them for styles that are not table
        // styles.
        while (xmlReader.ᜃ("style"))
        {
            if ((elementName = xmlReader.ᜭ()) == null)
            {
                ReadTableStyleProperties(reader, style);
                continue;
            }
            // The table is shared through a static field and built lazily on first use, with no
            // locking.
            if (ElementIndexTable.ᢏ == null)
            {
                ElementIndexTable.ᢏ = new Dictionary<string, int>(16)
                {
                    { "heading 1", 0 },
                    { "heading 2", 1 },
                    { "heading 3", 2 },
                    { "heading 4", 3 },
                    { "heading 5", 4 },
                    { "heading 6", 5 },
                    { "heading 7", 6 },
                    { "heading 8", 7 },
                    { "heading 9", 8 },
                    { "index 1", 9 },
                    { "index 2", 10 },
                    { "index 3", 11 },
                    { "index 4", 12 },
                    { "index 5", 13 },
                    { "table of figures", 14 },
                    { "toc heading", 15 }
                };
            }
            if (!ElementIndexTable.ᢏ.TryGetValue(elementName, out index))
            {
                ReadTableStyleProperties(reader, style);
                continue;
            }
            switch (index)
            {
                // For example, an element matched to index 0 supplies the style name. If the
                // styleId attribute was empty, that name becomes the id, so a style named Quote
                // with no styleId is registered under Quote.
                case 0:
                    name = xmlReader.dzc();
                    if (Utilities2.HasText(name))
                    {
                        StyleIdRegistry.ᜀ(name, styles, false, style);
                        if (!Utilities2.HasText(styleId))
                        {
                            styleId = name;
                        }
                        reader.SetAttribute(styleId, style.Istd);
                    }
                    break;
                case 1:
                    aliases = xmlReader.dzc();
                    break;
                case 2:
                    // This case compares style.Name, so it depends on the name case having already
                    // run for this element. A style with no name yet would fail here when ToLower
                    // is called.
                    if (style.Name.ToLower() != "web hyperlink")
                    {
                        baseStyleId = xmlReader.dzc();
                        // If the base id is known but its style cannot be found yet, or the id is
                        // unknown, the pair is deferred. Dictionary.Add throws when the same
                        // StyleId is deferred twice.
                        if (reader.__n72e339a6c48df2d7f70e5ceb().StyleNameIds.ContainsKey(baseStyleId))
                        {
                            IStyle baseStyle = reader.__n72e339a6c48df2d7f70e5ceb().Styles.FindByName(reader.__n72e339a6c48df2d7f70e5ceb().StyleNameIds[baseStyleId]);
                            if (baseStyle != null)
                            {
                                style.ApplyBaseStyle(reader.__n72e339a6c48df2d7f70e5ceb().StyleNameIds[baseStyleId]);
                            }
                            else
                            {
                                baseStyleIds.Add(style.StyleId, baseStyleId);
                            }
                        }
                        else
                        {
                            baseStyleIds.Add(style.StyleId, baseStyleId);
                        }
                    }
                    break;
                case 3:
                    style.NextStyle = xmlReader.dzc();
                    break;
                case 4:
                    linkStyleId = xmlReader.dzc();
                    // Link ids that are not yet known are deferred as well, but here a repeated
                    // StyleId overwrites the earlier entry instead of throwing.
                    if (reader.__n72e339a6c48df2d7f70e5ceb().StyleNameIds.ContainsKey(linkStyleId))
                    {
                        style.LinkStyle = reader.__n72e339a6c48df2d7f70e5ceb().StyleNameIds[linkStyleId];
                    }
                    else if (linkStyleIds.ContainsKey(style.StyleId))
                    {
                        linkStyleIds[style.StyleId] = linkStyleId;
                    }
                    else
                    {
                        linkStyleIds.Add(style.StyleId, linkStyleId);
                    }
                    break;
                case 5:
                    style.AutomaticallyUpdate = xmlReader.ᜉ();
                    break;
                case 6:
                    style.Hidden = xmlReader.ᜉ();
                    break;
                case 7:
                    style.IsSemiHidden = xmlReader.ᜉ();
                    break;
                case 8:
                    style.Locked = xmlReader.ᜉ();
                    break;
                case 9:
                    style.Personal = xmlReader.ᜉ();
                    break;
                case 10:
                    style.PersonalCompose = xmlReader.ᜉ();
                    break;
                case 11:
                    style.PersonalReply = xmlReader.ᜉ();
                    break;
                case 12:
                    rsid = sprᩬ.ᜇ(xmlReader.dzc());
                    // int.MinValue is treated as a parse failure and leaves the existing Rsid
                    // unchanged.
                    if (rsid != int.MinValue)
                    {
                        style.Rsid = rsid;
                    }
                    break;
                case 13:
                    ParagraphFormatWriter.ᜀ(reader, style.ParaPr, style.CharacterFormat);
                    break;
                case 14:
                    CharacterFormatWriter2.ᜂ(reader, style.CharacterFormat);
                    break;
                case 15:
                    break;
                default:
                    ReadTableStyleProperties(reader, style);
                    break;
            }
        }

        // The aliases are split on commas with no trimming, so "a, b" gives "a" and " b".
        string[] aliasNames = null;
        if (aliases != null)
        {
            aliasNames = aliases.Split(new char[] { ',' });
        }
        // StyleNameIds keeps only the first name registered for an id, so a later duplicate id
        // does not replace it.
        if (!string.IsNullOrEmpty(styleId) && !reader.__n72e339a6c48df2d7f70e5ceb().StyleNameIds.ContainsKey(styleId))
        {
            reader.__n72e339a6c48df2d7f70e5ceb().StyleNameIds.Add(styleId, style.Name);
        }
        // A style still without a name is dropped here: it is neither added to the collection nor
        // handed to the builder, although its id may already be in StyleNameIds.
        if (!Utilities2.HasText(style.Name))
        {
            return;
        }
        // A style is added to the collection only when its StyleId is not already present. The
        // adapter is queued either way.
        if (styles.ᜆ(style.StyleId) == null)
        {
            styles.ᜀ(style, aliasNames);
            // The default flag takes effect only for paragraph styles, and only when this style
            // was newly added.
            if (isDefault && styleType == StyleType.ParagraphStyle)
            {
                styles.DefaultParaStyle = style as ParagraphStyle;
            }
        }
        styleAdapters.Add(styleAdapter);
    }

    /// <summary>
    /// Resolves deferred base links once all styles are read. The StyleId key is passed to
    /// FindByName, and an entry is skipped when no style is found or its base id never appeared in
    /// StyleNameIds.
    /// </summary>
    private static void ApplyBaseStyles(Document document, Dictionary<string, string> baseStyleIds)
    {
        if (baseStyleIds == null || baseStyleIds.Count == 0)
        {
            return;
        }
        foreach (string styleId in baseStyleIds.Keys)
        {
            Style style = document.Styles.FindByName(styleId);
            if (style != null && document.StyleNameIds.ContainsKey(baseStyleIds[styleId]))
            {
                style.ApplyBaseStyle(document.StyleNameIds[baseStyleIds[styleId]]);
            }
        }
    }

    /// <summary>
    /// Resolves deferred link styles by StyleId. Unlike the inline path, it stores the raw link id
    /// instead of the mapped name.
    /// </summary>
    private static void ApplyLinkStyles(Document document, Dictionary<string, string> linkStyleIds)
    {
        if (linkStyleIds == null || linkStyleIds.Count == 0)
        {
            return;
        }
        foreach (string styleId in linkStyleIds.Keys)
        {
            Style style = document.Styles.ᜆ(styleId) as Style;
            string linkStyleId = linkStyleIds[styleId];
            if (document.StyleNameIds.ContainsKey(linkStyleId))
            {
                style.LinkStyle = linkStyleId;
            }
        }
    }

    /// <summary>
    /// Routes one child element of a style to the table, row or cell format readers, which apply
    /// only to table styles. Any other style skips the element.
    /// </summary>
    private static void ReadTableStyleProperties(DocBinaryReader reader, Style style)
    {
        spr᳦ xmlReader = reader.Context();
        TableStyle2 tableStyle = style as TableStyle2;
        if (tableStyle == null)
        {
            xmlReader.ᜂ();
            return;
        }
        string elementName;
        if ((elementName = xmlReader.ᜭ()) == null)
        {
            xmlReader.ᜂ();
            return;
        }
        if (elementName == "tblPr")
        {
            RowFormatWriter.ᜀ((RowFormat)tableStyle.ᜉ(), reader, true);
            return;
        }
        if (elementName == "trPr")
        {
            RowFormatApplier.ᜀ((RowFormat)tableStyle.ᜋ(), reader);
            return;
        }
        if (elementName == "tcPr")
        {
            CellFormatter.ApplyRowFormat(reader, (CellFormat)tableStyle.ᜃ());
            return;
        }
        // cnfStyle returns without skipping, so the cursor is left where it is.
        if (elementName == "cnfStyle")
        {
            return;
        }
        // Any other element inside a table style is skipped whole.
        xmlReader.ᜂ();
    }
}
