/*
 * Reads a package's styles XML into the document's style collection. ReadStyles walks the children
 * of the root element and hands latent-style blocks and single style elements to their readers.
 * Each style is built from its attributes and child elements, added to the collection and queued
 * in a StyleList. A reference to a base or linked style binds at once when its target id is
 * already in the document's StyleNameIds map; otherwise it is held in a dictionary keyed by the
 * referring style's id and applied after all styles are read, so forward references can still
 * bind. Every method reads through the one PackageXmlReader taken from the reader and moves its
 * position on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;

class StylesReader
{
    private StylesReader() { }

    internal static void ReadStyles(WordVbaReader reader)
    {
        // Collects a PendingStyle for every style that has a name, so that Resolve can finish them
        // once the whole part has been read.
        StyleList styleList = new StyleList();
        Hashtable styleTable = new Hashtable();
        // The next two maps hold references whose target id was not yet known: the key is the
        // referring style's StyleId and the value is the target id.
        Dictionary<String, String> baseStyles = new Dictionary<String, String>();
        Dictionary<String, String> linkStyles = new Dictionary<String, String>();
        PackageXmlReader xml = reader.GetPackage();

        while (xml.MoveToNextChild(BookmarkStart.b("abfc80", 15)))
        {
            String name = xml.GetLocalName();
            if (name == null)
                xml.Skip();
            else if (name == BookmarkStart.b("abfc65", 15))
                continue;
            else if (name == BookmarkStart.b("abfc75", 15))
                ReadLatentStyles(reader);
            else if (name == BookmarkStart.b("abfc70", 15))
                ReadStyle(reader, styleList, styleTable, baseStyles, linkStyles);
            else
                xml.Skip();
        }

        // This must come after the loop, and the deferred base and link references are applied
        // after it, because only then have all styles and their ids been registered.
        styleList.Resolve(reader);
        ApplyBaseStyles(reader.GetDocument(), baseStyles);
        ApplyLinkStyles(reader.GetDocument(), linkStyles);
    }


    /// <summary>
    /// Reads the attributes of the latent-styles element into the document's LatentStyleSet, then
    /// reads each matching child element as one exception entry.
    /// </summary>
    private static void ReadLatentStyles(WordVbaReader reader)
    {
        LatentStyleSet latentStyles = reader.GetDocument().Styles.LatentStyles;
        PackageXmlReader xml = reader.GetPackage();

        while (xml.MoveToNextAttribute())
        {
            String name = xml.GetLocalName();
            if (name == BookmarkStart.b("abfc85", 7))
                latentStyles.DefaultSemiHidden(xml.ReadBool());
            else if (name == BookmarkStart.b("abfc90", 7))
                latentStyles.SetCount(xml.ReadInt());
        }

        while (xml.MoveToNextChild(BookmarkStart.b("abfc92", 7)))
        {
            String name = xml.GetLocalName();
            if (name == BookmarkStart.b("abfc95", 7))
                ReadLatentStyleException(reader);
        }
    }


    /// <summary>
    /// The entry starts from the set's defaults, and only the locked flag and the name come from
    /// attributes. For example, with DefaultPriority 99, every entry gets priority 99.
    /// </summary>
    private static void ReadLatentStyleException(WordVbaReader reader)
    {
        LatentStyleSet latentStyles = reader.GetDocument().Styles.LatentStyles;
        PackageXmlReader xml = reader.GetPackage();
        bool locked = latentStyles.DefaultLocked();
        String name = "";
        bool semiHidden = latentStyles.DefaultSemiHidden();
        bool unhideWhenUsed = latentStyles.DefaultUnhideWhenUsed();
        int priority = latentStyles.DefaultPriority();
        bool primary = latentStyles.DefaultPrimary();

        while (xml.MoveToNextAttribute())
        {
            String attributeName = xml.GetLocalName();
            if (attributeName == BookmarkStart.b("abfc105", 6))
                locked = xml.ReadBool();
            else if (attributeName == BookmarkStart.b("abfc110", 6))
                name = xml.ReadValue();
        }

        // An exception is kept only if its name converts to an identifier other than
        // StyleIdentifier.User, so unknown names are dropped.
        StyleIdentifier styleIdentifier = EnumConverter.ToStyleIdentifier(name);
        if (styleIdentifier != StyleIdentifier.User)
            latentStyles.Exceptions().Add(new LatentStyleEntry(styleIdentifier, locked, semiHidden, unhideWhenUsed, priority, primary));
    }


    /// <summary>
    /// Builds one Style from the current style element. The type, default flag and id come from
    /// attributes, and the rest comes from child elements through the lookup table below. Paragraph
    /// style is assumed when no type attribute is present.
    /// </summary>
    private static void ReadStyle(WordVbaReader reader, ArrayList styleList, Hashtable styleTable, Dictionary<String, String> baseStyles, Dictionary<String, String> linkStyles)
    {
        StyleCollection styles = reader.GetDocument().Styles;
        PackageXmlReader xml = reader.GetPackage();
        StyleType styleType = StyleType.ParagraphStyle;
        String styleId = null;
        bool isDefault = false;

        while (xml.MoveToNextAttribute())
        {
            String attributeName = xml.GetLocalName();
            if (attributeName == BookmarkStart.b("abfc200", 0))
                styleType = EnumTextMapper.ToStyleType(xml.ReadValue());
            else if (attributeName == BookmarkStart.b("abfc202", 0))
                isDefault = xml.ReadBool();
            else if (attributeName == BookmarkStart.b("abfc204", 0))
                styleId = xml.ReadValue();
        }

        // XmlWriter.WriteNode reads the whole current node, which moves the reader past the
        // element. A list-type style therefore creates no Style and adds nothing to the maps.
        if (styleType == StyleType.ListStyle)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriter writer = StreamHelper.CreateXmlWriter(stream, Encoding.UTF8);
            writer.WriteNode(xml.GetXmlReader(), false);
            writer.Flush();
            return;
        }

        Style style = Style.Create(styleType, reader.GetDocument()) as Style;
        if (!string.IsNullOrEmpty(styleId))
            style.StyleId = styleId;
        PendingStyle pendingStyle = new PendingStyle(style);
        String aliases = null;

        // Children with no local name, and names missing from the table, go to ReadStyleFormat,
        // which handles table, row and cell formatting or skips the element.
        while (xml.MoveToNextChild(BookmarkStart.b("abfc206", 0)))
        {
            String elementName = xml.GetLocalName();
            int index;
            if (elementName == null)
            {
                ReadStyleFormat(reader, style);
                continue;
            }

            // The table is static and built lazily on first use, then shared by every later call.
            // The case numbers in the switch below must match these indices.
            if (KeyTable.ElementIndices == null)
            {
                KeyTable.ElementIndices = new Dictionary<string, int>(16) {
                    { BookmarkStart.b("heading 1", 0), 0 },
                    { BookmarkStart.b("heading 2", 0), 1 },
                    { BookmarkStart.b("heading 3", 0), 2 },
                    { BookmarkStart.b("heading 4", 0), 3 },
                    { BookmarkStart.b("heading 5", 0), 4 },
                    { BookmarkStart.b("heading 6", 0), 5 },
                    { BookmarkStart.b("heading 7", 0), 6 },
                    { BookmarkStart.b("heading 8", 0), 7 },
                    { BookmarkStart.b("heading 9", 0), 8 },
                    { BookmarkStart.b("heading 10", 0), 9 },
                    { BookmarkStart.b("toc 1", 0), 10 },
                    { BookmarkStart.b("toc 2", 0), 11 },
                    { BookmarkStart.b("toc 3", 0), 12 },
                    { BookmarkStart.b("toc 4", 0), 13 },
                    { BookmarkStart.b("toc 5", 0), 14 },
                    { BookmarkStart.b("toc 6", 0), 15 }
                };
            }

            if (!KeyTable.ElementIndices.TryGetValue(elementName, out index))
            {
                ReadStyleFormat(reader, style);
                continue;
            }

            switch (index)
            {
                case 0:
                    // When the style has no id attribute, its name becomes its id. The id is then
                    // registered with the style's Istd.
                    String styleName = xml.ReadChildValue();
                    if (StringChecks.HasText(styleName))
                    {
                        StyleSetter.Apply(styleName, styles, false, style);
                        if (!StringChecks.HasText(styleId))
                            styleId = styleName;
                        reader.RegisterStyleId(styleId, style.Istd);
                    }
                    break;
                case 1:
                    aliases = xml.ReadChildValue();
                    break;
                case 2:
                    // A style whose lowercased name matches this literal never takes a base style.
                    if (style.Name.ToLower() != BookmarkStart.b("abfc208", 0))
                    {
                        String baseStyleId = xml.ReadChildValue();
                        if (reader.GetDocument().StyleNameIds.ContainsKey(baseStyleId))
                        {
                            IStyle baseStyle = reader.GetDocument().Styles.FindByName(reader.GetDocument().StyleNameIds[baseStyleId]);
                            if (baseStyle != null)
                                style.ApplyBaseStyle(reader.GetDocument().StyleNameIds[baseStyleId]);
                            else
                                baseStyles.Add(style.StyleId, baseStyleId);
                        }
                        else
                            baseStyles.Add(style.StyleId, baseStyleId);
                    }
                    break;
                case 3:
                    style.NextStyle = xml.ReadChildValue();
                    break;
                case 4:
                    String linkStyleId = xml.ReadChildValue();
                    if (reader.GetDocument().StyleNameIds.ContainsKey(linkStyleId))
                        style.LinkStyle = reader.GetDocument().StyleNameIds[linkStyleId];
                    else if (linkStyles.ContainsKey(style.StyleId))
                        linkStyles[style.StyleId] = linkStyleId;
                    else
                        linkStyles.Add(style.StyleId, linkStyleId);
                    break;
                case 5:
                    style.AutomaticallyUpdate = xml.ReadOnOff();
                    break;
                case 6:
                    style.Hidden = xml.ReadOnOff();
                    break;
                case 7:
                    style.IsSemiHidden = xml.ReadOnOff();
                    break;
                case 8:
                    style.Locked = xml.ReadOnOff();
                    break;
                case 9:
                    style.Personal = xml.ReadOnOff();
                    break;
                case 10:
                    style.PersonalCompose = xml.ReadOnOff();
                    break;
                case 11:
                    style.PersonalReply = xml.ReadOnOff();
                    break;
                case 12:
                    // int.MinValue is treated as a failed parse, which leaves Rsid unchanged.
                    int rsid = NumberParser.Parse(xml.ReadChildValue());
                    if (rsid != int.MinValue)
                        style.Rsid = rsid;
                    break;
                case 13:
                    // Paragraph properties are read together with the character format, so the
                    // paragraph reader can also fill run properties.
                    ParagraphFormatWriter.Read(reader, style.ParaPr, style.CharacterFormat);
                    break;
                case 14:
                    CharacterFormatWriter.Read(reader, style.CharacterFormat);
                    break;
                case 15:
                    break;
                default:
                    ReadStyleFormat(reader, style);
                    break;
            }
        }

        String[] aliasList = null;
        if (aliases != null)
            aliasList = aliases.Split(new char[] { ',' });

        // The first style registered with an id keeps the mapping. This happens before the name
        // check, so even a style that is dropped below can still be found by id.
        if (!string.IsNullOrEmpty(styleId) && !reader.GetDocument().StyleNameIds.ContainsKey(styleId))
            reader.GetDocument().StyleNameIds.Add(styleId, style.Name);

        if (!StringChecks.HasText(style.Name))
            return;

        // The style is added only when no style with the same id exists. Its PendingStyle is
        // queued either way.
        if (styles.FindById(style.StyleId) == null)
        {
            styles.AddWithAliases(style, aliasList);
            // Only a paragraph-type style marked as default becomes DefaultParaStyle.
            if (isDefault && styleType == StyleType.ParagraphStyle)
                styles.DefaultParaStyle = style as ParagraphStyle;
        }
        styleList.Add(pendingStyle);
    }


    /// <summary>
    /// Runs after every style has been read. A deferred base reference is applied only if its
    /// target id is now in StyleNameIds; otherwise it is dropped without an error.
    /// </summary>
    private static void ApplyBaseStyles(Document document, Dictionary<String, String> baseStyles)
    {
        if (baseStyles == null)
            return;
        if (baseStyles.Count == 0)
            return;

        // Each key is looked up by name, while ApplyLinkStyles below looks up its keys by id.
        foreach (String styleId in baseStyles.Keys)
        {
            Style style = document.Styles.FindByName(styleId);
            if (style != null && document.StyleNameIds.ContainsKey(baseStyles[styleId]))
            {
                style.ApplyBaseStyle(document.StyleNameIds[baseStyles[styleId]]);
            }
        }
    }

    /// <summary>
    /// Works like ApplyBaseStyles for link references. Each key is found by id and its LinkStyle is
    /// set to the name mapped from the target id; entries whose style or target is still unknown
    /// are ignored.
    /// </summary>
    private static void ApplyLinkStyles(Document document, Dictionary<String, String> linkStyles)
    {
        if (linkStyles == null)
            return;
        if (linkStyles.Count == 0)
            return;

        foreach (String styleId in linkStyles.Keys)
        {
            Style style = document.Styles.FindById(styleId) as Style;
            String linkStyleId = linkStyles[styleId];
            if (style != null && document.StyleNameIds.ContainsKey(linkStyleId))
            {
                style.LinkStyle = document.StyleNameIds[linkStyleId];
            }
        }
    }

    /// <summary>
    /// Only StyleDefinition instances hold row, table-row and cell formats, so for any other style
    /// the element is skipped to keep the reader in step.
    /// </summary>
    private static void ReadStyleFormat(WordVbaReader reader, Style style)
    {
        PackageXmlReader xml = reader.GetPackage();
        StyleDefinition definition = style as StyleDefinition;

        if (definition == null)
        {
            xml.Skip();
            return;
        }

        String name = xml.GetLocalName();
        if (name == null)
            xml.Skip();
        else if (name == BookmarkStart.b("abfc150", 5))
            RowFormatApplier.Read(definition.GetTableRowFormat(), reader, true);
        else if (name == BookmarkStart.b("abfc115", 5))
            RowFormatWriter.Read(definition.GetRowFormat(), reader);
        else if (name == BookmarkStart.b("abfc125", 5))
            CellFormatWriter.Read(reader, definition.GetCellFormat());
        else if (name != BookmarkStart.b("abfc120", 5))
            xml.Skip();
    }
}
