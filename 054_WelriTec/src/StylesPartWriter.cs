/*
 * Reads a styles part from the loader's DocumentReader and builds Style objects on the loader's
 * Document, together with its latent style settings and exceptions. WriteStyles walks the
 * top-level children and hands each recognised one to ReadLatentStyles or ReadStyle, sharing a
 * record set and two deferral dictionaries with them. A base or linked style that cannot be
 * resolved when its element is read is stored by style id and applied only after every child has
 * been read, so references to styles defined later in the part can still succeed. Table-specific
 * formatting inside a style is routed through ReadTableStyleElement.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal class StylesPartWriter
{
    /// <summary>
    /// Private constructor, so the class is only used through its static methods.
    /// </summary>
    private StylesPartWriter()
    {
    }

    /// <summary>
    /// Reads are driven by the reader's current position, so the reader must be on the styles
    /// element when this is called; every loop below consumes children of that position.
    /// </summary>
    internal static void WriteStyles(DocumentLoader2 loader)
    {
        // Collects the StyleEntry objects that ReadStyle appends, and resolves them once the whole
        // part has been read.
        StyleRecordSet records = new StyleRecordSet();
        Hashtable styleTable = new Hashtable();
        // Maps a style id to the id of a base style that was not yet known when the style was
        // read.
        Dictionary<string, string> baseStyles = new Dictionary<string, string>();
        // Maps a style id to the id of a linked style that was not yet known when the style was
        // read.
        Dictionary<string, string> linkStyles = new Dictionary<string, string>();
        DocumentReader reader = loader.GetReader();

        // Each pass moves to the next child of the current element and ends when none remain;
        // children with no local name or an unrecognised name are skipped so the loop keeps
        // advancing.
        while (reader.MoveToChild(BookmarkStart.b("", 17)))
        {
            string elementName = reader.GetLocalName();
            if (elementName == null)
            {
                reader.Skip();
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
                ReadLatentStyles(loader);
            }
            else if (elementName == BookmarkStart.b("", 17))
            {
                ReadStyle(loader, records, styleTable, baseStyles, linkStyles);
            }
            else
            {
                reader.Skip();
            }
        }

        // Pending base and link references are applied only after ResolveStyles, once every style
        // in the part has been added and named.
        records.ResolveStyles(loader);
        ApplyBaseStyles(loader.GetDocument(), baseStyles);
        ApplyLinkStyles(loader.GetDocument(), linkStyles);
    }

    /// <summary>
    /// Reads the latent-style attributes into the document's LatentStyleInfo, then reads each
    /// exception child through ReadLatentStyleException.
    /// </summary>
    private static void ReadLatentStyles(DocumentLoader2 loader)
    {
        LatentStyleInfo latentStyles = loader.GetDocument().Styles.LatentStyles;
        DocumentReader reader = loader.GetReader();

        while (reader.MoveToNextAttribute())
        {
            string attributeName = reader.GetLocalName();
            if (attributeName == null)
            {
                continue;
            }

            if (attributeName == BookmarkStart.b("", 0))
            {
                // Read through ReadShadowFlag, so the attribute is taken as a flag rather than as
                // free text.
                latentStyles.DefaultSemiHidden(reader.ReadShadowFlag());
            }
            else if (attributeName == BookmarkStart.b("", 0))
            {
                latentStyles.SetStyleCount(reader.ReadNumber());
            }
        }

        while (reader.MoveToChild(BookmarkStart.b("", 0)))
        {
            string elementName = reader.GetLocalName();
            if (elementName == null)
            {
                continue;
            }

            if (elementName == BookmarkStart.b("", 0))
            {
                ReadLatentStyleException(loader);
            }
        }
    }

    /// <summary>
    /// Each exception starts from the current latent-style defaults; only the locked flag and the
    /// name are taken from attributes, so semiHidden, unhideWhenUsed, priority and primary always
    /// keep their defaults.
    /// </summary>
    private static void ReadLatentStyleException(DocumentLoader2 loader)
    {
        LatentStyleInfo latentStyles = loader.GetDocument().Styles.LatentStyles;
        DocumentReader reader = loader.GetReader();
        bool locked = latentStyles.DefaultLocked();
        // Starts empty, so an exception with no name attribute is parsed from an empty name.
        string name = "";
        bool semiHidden = latentStyles.DefaultSemiHidden();
        bool unhideWhenUsed = latentStyles.DefaultUnhideWhenUsed();
        int priority = latentStyles.DefaultPriority();
        bool primary = latentStyles.DefaultPrimary();

        while (reader.MoveToNextAttribute())
        {
            string attributeName = reader.GetLocalName();
            if (attributeName == null)
            {
                continue;
            }

            if (attributeName == BookmarkStart.b("", 7))
            {
                locked = reader.ReadShadowFlag();
            }
            else if (attributeName == BookmarkStart.b("", 7))
            {
                name = reader.ReadString();
            }
        }

        // The name is mapped to a built-in style id; a name that maps to User is dropped and no
        // exception entry is added.
        BuiltInStyleId styleId = AttributeParser.ParseStyleId(name);
        if (styleId == BuiltInStyleId.User)
        {
            return;
        }

        latentStyles.GetExceptions().AddEntry(new LatentStyleEntry(styleId, locked, semiHidden, unhideWhenUsed, priority, primary));
    }

    /// <summary>
    /// Reads one style element: attributes first for type, default flag and id, then each child
    /// element into the new Style. Known child names are matched through
    /// LookupTables.StyleChildIndex; anything else goes to ReadTableStyleElement.
    /// </summary>
    private static void ReadStyle(DocumentLoader2 loader, ArrayList entries, Hashtable styleTable,
                                  Dictionary<string, string> baseStyles, Dictionary<string, string> linkStyles)
    {
        Document document = loader.GetDocument();
        StyleCollection styles = document.Styles;
        DocumentReader reader = loader.GetReader();
        // Type defaults to ParagraphStyle when the element has no type attribute.
        StyleType styleType = StyleType.ParagraphStyle;
        string styleId = null;
        bool isDefault = false;

        while (reader.MoveToNextAttribute())
        {
            string attributeName = reader.GetLocalName();
            if (attributeName == null)
            {
                continue;
            }

            if (attributeName == BookmarkStart.b("", 13))
            {
                styleType = BorderTypeNames.ParseStyleType(reader.ReadString());
            }
            else if (attributeName == BookmarkStart.b("", 13))
            {
                isDefault = reader.ReadShadowFlag();
            }
            else if (attributeName == BookmarkStart.b("", 13))
            {
                styleId = reader.ReadString();
            }
        }

        // List styles are not turned into Style objects; XmlWriter.WriteNode reads the whole
        // element, which moves the reader past it before returning.
        if (styleType == StyleType.ListStyle)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriter writer = XmlReaderFactory.CreateWriter(stream, Encoding.UTF8);
            writer.WriteNode(reader.GetXmlReader(), false);
            writer.Flush();
            return;
        }

        Style style = Style.CreateStyle(styleType, document) as Style;
        // The id attribute is applied only when present and non-empty; otherwise it may later be
        // taken from the name child.
        if (!string.IsNullOrEmpty(styleId))
        {
            style.StyleId = styleId;
        }

        StyleEntry entry = new StyleEntry(style);
        string aliases = null;

        while (reader.MoveToChild(BookmarkStart.b("", 13)))
        {
            string elementName = reader.GetLocalName();
            if (elementName == null)
            {
                ReadTableStyleElement(loader, style);
                continue;
            }

            // The lookup is built lazily on first use and then shared across calls through the
            // static field, so it is filled only once.
            if (LookupTables.StyleChildIndex == null)
            {
                LookupTables.StyleChildIndex = new Dictionary<string, int>(16)
                {
                    { BookmarkStart.b("", 13), 0 },
                    { BookmarkStart.b("", 13), 1 },
                    { BookmarkStart.b("", 13), 2 },
                    { BookmarkStart.b("", 13), 3 },
                    { BookmarkStart.b("", 13), 4 },
                    { BookmarkStart.b("", 13), 5 },
                    { BookmarkStart.b("", 13), 6 },
                    { BookmarkStart.b("", 13), 7 },
                    { BookmarkStart.b("", 13), 8 },
                    { BookmarkStart.b("", 13), 9 },
                    { BookmarkStart.b("", 13), 10 },
                    { BookmarkStart.b("", 13), 11 },
                    { BookmarkStart.b("", 13), 12 },
                    { BookmarkStart.b("", 13), 13 },
                    { BookmarkStart.b("", 13), 14 },
                    { BookmarkStart.b("", 13), 15 }
                };
            }

            int index;
            if (!LookupTables.StyleChildIndex.TryGetValue(elementName, out index))
            {
                ReadTableStyleElement(loader, style);
                continue;
            }

            switch (index)
            {
                case 0:
                    {
                        // A non-empty name sets the style's name; with no id attribute the name
                        // also becomes the id. For example, no id plus name "Heading" registers
                        // "Heading" against style.Istd.
                        string name = reader.ReadValue();
                        if (Utilities.IsNonEmptyString(name))
                        {
                            StyleCollectionHelper.ApplyStyleName(name, styles, false, style);
                            if (!Utilities.IsNonEmptyString(styleId))
                            {
                                styleId = name;
                            }

                            loader.RegisterStyleId(styleId, style.Istd);
                        }
                    }
                    break;
                case 1:
                    aliases = reader.ReadValue();
                    break;
                case 2:
                    // Base-style handling is skipped when the lower-cased style name equals the
                    // value from BookmarkStart.b.
                    if (style.Name.ToLower() != BookmarkStart.b("", 13))
                    {
                        string baseStyleId = reader.ReadValue();
                        // The base is applied now only if its id is already in StyleNameIds and a
                        // style with that name exists; otherwise it is deferred. Dictionary.Add
                        // throws if the same style id is deferred twice.
                        if (document.StyleNameIds.ContainsKey(baseStyleId))
                        {
                            IStyle baseStyle = document.Styles.FindByName(document.StyleNameIds[baseStyleId]);
                            if (baseStyle != null)
                            {
                                style.ApplyBaseStyle(document.StyleNameIds[baseStyleId]);
                            }
                            else
                            {
                                baseStyles.Add(style.StyleId, baseStyleId);
                            }
                        }
                        else
                        {
                            baseStyles.Add(style.StyleId, baseStyleId);
                        }
                    }
                    break;
                case 3:
                    style.NextStyle = reader.ReadValue();
                    break;
                case 4:
                    {
                        string linkStyleId = reader.ReadValue();
                        // A known link id is applied immediately; an unknown one is deferred, and
                        // a later deferred link for the same style replaces the earlier one.
                        if (document.StyleNameIds.ContainsKey(linkStyleId))
                        {
                            style.LinkStyle = document.StyleNameIds[linkStyleId];
                        }
                        else if (!linkStyles.ContainsKey(style.StyleId))
                        {
                            linkStyles.Add(style.StyleId, linkStyleId);
                        }
                        else
                        {
                            linkStyles[style.StyleId] = linkStyleId;
                        }
                    }
                    break;
                case 5:
                    style.AutomaticallyUpdate = reader.ReadBool();
                    break;
                case 6:
                    style.Hidden = reader.ReadBool();
                    break;
                case 7:
                    style.IsSemiHidden = reader.ReadBool();
                    break;
                case 8:
                    style.Locked = reader.ReadBool();
                    break;
                case 9:
                    style.Personal = reader.ReadBool();
                    break;
                case 10:
                    style.PersonalCompose = reader.ReadBool();
                    break;
                case 11:
                    style.PersonalReply = reader.ReadBool();
                    break;
                case 12:
                    {
                        int rsid = MeasureConverter.ParseRsid(reader.ReadValue());
                        // An int.MinValue result from ParseRsid is ignored, leaving Rsid
                        // unchanged.
                        if (rsid != int.MinValue)
                        {
                            style.Rsid = rsid;
                        }
                    }
                    break;
                case 13:
                    ParagraphFormatApplier.ApplyParagraphProperties(loader, style.ParaPr, style.CharacterFormat);
                    break;
                case 14:
                    RunFormatApplier.ApplyRunProperties(loader, style.CharacterFormat);
                    break;
                case 15:
                    break;
                default:
                    ReadTableStyleElement(loader, style);
                    break;
            }
        }

        string[] aliasList = null;
        if (aliases != null)
        {
            // Split on commas without trimming, so "A, B" yields "A" and " B".
            aliasList = aliases.Split(',');
        }

        // Records the id-to-name mapping only the first time an id is seen, so a later style with
        // the same id does not overwrite the earlier name.
        if (!string.IsNullOrEmpty(styleId) && !document.StyleNameIds.ContainsKey(styleId))
        {
            document.StyleNameIds.Add(styleId, style.Name);
        }

        // A style that ended with no name is not added to the collection and its entry is not
        // recorded.
        if (!Utilities.IsNonEmptyString(style.Name))
        {
            return;
        }

        // A style whose id already exists in the collection is not added again, and then the
        // default paragraph style is left unchanged even if isDefault was set.
        if (styles.FindById(style.StyleId) == null)
        {
            styles.AddStyle(style, aliasList);
            if (isDefault && styleType == StyleType.ParagraphStyle)
            {
                styles.DefaultParaStyle = style as ParagraphStyle;
            }
        }

        // The entry is recorded even when the style was not added because its id already existed.
        entries.Add(entry);
    }

    /// <summary>
    /// For each deferred pair, looks up the style whose name equals the key and applies the base's
    /// name from StyleNameIds; pairs whose style or base id still cannot be found are left
    /// unapplied.
    /// </summary>
    private static void ApplyBaseStyles(Document document, Dictionary<string, string> baseStyles)
    {
        if (baseStyles == null)
        {
            return;
        }

        if (baseStyles.Count == 0)
        {
            return;
        }

        foreach (string styleId in baseStyles.Keys)
        {
            Style style = document.Styles.FindByName(styleId);
            if (style == null)
            {
                continue;
            }

            if (!document.StyleNameIds.ContainsKey(baseStyles[styleId]))
            {
                continue;
            }

            style.ApplyBaseStyle(document.StyleNameIds[baseStyles[styleId]]);
        }
    }

    /// <summary>
    /// For each deferred pair, finds the style by id and sets LinkStyle to the stored link id, but
    /// only when that link id is now present in StyleNameIds.
    /// </summary>
    private static void ApplyLinkStyles(Document document, Dictionary<string, string> linkStyles)
    {
        if (linkStyles == null)
        {
            return;
        }

        if (linkStyles.Count == 0)
        {
            return;
        }

        foreach (string styleId in linkStyles.Keys)
        {
            Style style = document.Styles.FindById(styleId) as Style;
            string linkStyleId = linkStyles[styleId];
            if (!document.StyleNameIds.ContainsKey(linkStyleId))
            {
                continue;
            }

            style.LinkStyle = linkStyleId;
        }
    }

    /// <summary>
    /// Handles a child that ReadStyle did not recognise. Non-table styles skip the whole element;
    /// table styles send table, row and cell formatting to their appliers.
    /// </summary>
    private static void ReadTableStyleElement(DocumentLoader2 loader, Style style)
    {
        DocumentReader reader = loader.GetReader();
        TableStyle3 tableStyle = style as TableStyle3;
        if (tableStyle == null)
        {
            reader.Skip();
            return;
        }

        string elementName = reader.GetLocalName();
        if (elementName == null)
        {
            reader.Skip();
        }
        else if (elementName == BookmarkStart.b("", 11))
        {
            // The true argument is passed only on this table-format path; the row-format path uses
            // a different applier with no such flag.
            TableRowFormatter.ApplyRowFormat(tableStyle.GetTableFormat(), loader, true);
        }
        else if (elementName == BookmarkStart.b("", 11))
        {
            TableRowFormatMapper.ApplyRowFormat(tableStyle.GetRowFormat(), loader);
        }
        else if (elementName == BookmarkStart.b("", 11))
        {
            CellFormatApplier.ApplyCellFormat(loader, tableStyle.GetCellFormat());
        }
        else if (elementName != BookmarkStart.b("", 11))
        {
            reader.Skip();
        }
    }
}
