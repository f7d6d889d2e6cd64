/*
 * Reads the styles section of a document through the context's DocFieldReader and fills the
 * document's style collection from it. WriteStylesPart walks the child elements and sends
 * latent-style data to ReadLatentStyles and each style element to ReadStyle. ReadStyle collects
 * StyleHolder objects into a StyleList and stores base and link references it cannot resolve yet
 * in two dictionaries keyed by style id. After the loop, the list's ProcessStyles runs, and both
 * dictionaries are resolved against the document's StyleNameIds map, so a style can refer to one
 * that appears later in the input. Every method reads from the same reader, which the context
 * returns, starting at its current position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Static reader for the styles part. The private constructor blocks instantiation, and every
/// member is static.
/// </summary>
internal class StylesPartWriter
{
    private StylesPartWriter()
    {
    }

    /// <summary>
    /// Consumes the children of the current element until ReadChildElement returns false, then runs
    /// the post-processing steps in a fixed order: ProcessStyles first, then base-style resolution,
    /// then link resolution.
    /// </summary>
    internal static void WriteStylesPart(VbaStorageReader context)
    {
        #region Fields
        string subNode;
        StyleList list;
        Hashtable table;
        Dictionary<string, string> dictionary, linkDictionary;
        DocFieldReader reader;
        const int num = 17;
        #endregion

        #region Methods
        list = new StyleList();
        table = new Hashtable();
        dictionary = new Dictionary<string, string>();
        linkDictionary = new Dictionary<string, string>();
        reader = context.GetReader();

        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", num)))
        {
            subNode = reader.GetName();
            // A child with no name is skipped so the reader still moves past it.
            if (subNode == null)
            {
                reader.SkipElement();
                continue;
            }
            // A child matching this name is passed over with no handler and no SkipElement call.
            if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                continue;
            }
            if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                ReadLatentStyles(context);
            }
            else if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                ReadStyle(context, list, table, dictionary, linkDictionary);
            }
            else
            {
                reader.SkipElement();
            }
        }
        // Runs only once every style element has been read, before any deferred references are
        // applied.
        list.ProcessStyles(context);
        // Deferred references are resolved here because their targets may be defined after the
        // referring style. For example, a style based on a style that appears three elements later
        // is linked only at this point.
        ApplyPendingBaseStyles(context.GetDocument(), dictionary);
        ApplyPendingLinkStyles(context.GetDocument(), linkDictionary);
        #endregion
    }

    /// <summary>
    /// Reads the latent-style attributes into the document's LatentStyles defaults first, then
    /// reads each exception child. The order matters because ReadLatentStyleException copies these
    /// defaults as its starting values.
    /// </summary>
    static void ReadLatentStyles(VbaStorageReader context)
    {
        #region Fields
        string nodeName, subNode;
        InputBindings styles;
        DocFieldReader reader;
        const int num = 1;
        #endregion

        #region Methods
        styles = context.GetDocument().Styles.LatentStyles;
        reader = context.GetReader();

        // Attributes are read before children. Unmatched attribute names are ignored.
        while (reader.MoveToNextAttribute())
        {
            nodeName = reader.GetName();
            if (nodeName == null)
            {
                continue;
            }
            if (nodeName == WelriTec.BookmarkStart.b("", num))
            {
                styles.IsPressed(reader.ReadNextFlag());
            }
            else if (nodeName == WelriTec.BookmarkStart.b("", num))
            {
                styles.Delay(reader.ReadIntValue());
            }
        }

        // Only children matching the exception name are read. Any other names are left to
        // ReadChildElement's iteration.
        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", num)))
        {
            subNode = reader.GetName();
            if (subNode == null)
            {
                continue;
            }
            if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                ReadLatentStyleException(context);
            }
        }
        #endregion
    }

    /// <summary>
    /// Builds one LatentStyleEntry from the current element's attributes and the LatentStyles
    /// defaults, then appends it to the LatentStyles entry list.
    /// </summary>
    static void ReadLatentStyleException(VbaStorageReader context)
    {
        #region Fields
        BuiltInStyleId by;
        string dc;
        InputBindings styles;
        DocFieldReader reader;
        bool flag;
        string str;
        bool flag2, flag3;
        int num2;
        bool flag4;
        const int num = 19;
        #endregion

        #region Methods
        styles = context.GetDocument().Styles.LatentStyles;
        reader = context.GetReader();
        // Every entry value is seeded from the current latent defaults, so an exception that omits
        // an attribute inherits the default. Only flag and str can be overwritten by attributes.
        flag = styles.IsPressed();
        str = "";
        flag2 = styles.IsHeld();
        flag3 = styles.IsLocked();
        num2 = styles.Priority();
        flag4 = styles.IsActive();

        while (reader.MoveToNextAttribute())
        {
            dc = reader.GetName();
            if (dc == null)
            {
                continue;
            }
            if (dc == WelriTec.BookmarkStart.b("", num))
            {
                flag = reader.ReadNextFlag();
            }
            else if (dc == WelriTec.BookmarkStart.b("", num))
            {
                str = reader.GetValue();
            }
        }

        by = ColorFormatter.ParseStyleId(str);
        // When ParseStyleId returns BuiltInStyleId.User for the attribute value, no entry is added
        // and the exception is dropped.
        if (by == BuiltInStyleId.User)
        {
            return;
        }
        styles.Entries().Add(new LatentStyleEntry(by, flag, flag2, flag3, num2, flag4));
        #endregion
    }

    /// <summary>
    /// Reads one style element. It first reads the type, default flag and id attributes, then
    /// builds the style from the children, registers it in the collection and adds its holder to
    /// styleHolders for ProcessStyles. Base and link references that cannot be resolved are
    /// recorded in the pending dictionaries under the style's StyleId.
    /// </summary>
    static void ReadStyle(VbaStorageReader context, ArrayList styleHolders, Hashtable table, Dictionary<string, string> pendingBaseStyles, Dictionary<string, string> pendingLinkStyles)
    {
        #region Fields
        WelriTec.Interface.IStyle baseStyle;
        WelriTec.Documents.Style style;
        StyleHolder holder;
        string aliases, name, basedOn, link;
        int rsid;
        string[] aliasNames;
        string attributeName, elementName;
        int index;
        WelriTec.Collections.StyleCollection styles;
        DocFieldReader reader;
        WelriTec.Documents.StyleType styleType;
        string styleId;
        bool isDefault;
        MemoryStream stream;
        XmlWriter writer;
        Dictionary<string, int> indices;
        char[] separator;
        const int num = 0;
        #endregion

        #region Methods
        styles = context.GetDocument().Styles;
        reader = context.GetReader();
        // A style element without a type attribute is treated as a paragraph style, and isDefault
        // stays false unless its attribute is present.
        styleType = WelriTec.Documents.StyleType.ParagraphStyle;
        styleId = null;
        isDefault = false;

        while (reader.MoveToNextAttribute())
        {
            attributeName = reader.GetName();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == WelriTec.BookmarkStart.b("", num))
            {
                styleType = BorderTypeConverter.ParseStyleType(reader.GetValue());
            }
            else if (attributeName == WelriTec.BookmarkStart.b("", num))
            {
                isDefault = reader.ReadNextFlag();
            }
            else if (attributeName == WelriTec.BookmarkStart.b("", num))
            {
                styleId = reader.GetValue();
            }
        }

        // List styles get no Style object or holder. WriteNode copies the whole element into a
        // memory stream, which advances the shared reader past it, and the method returns.
        if (styleType == WelriTec.Documents.StyleType.ListStyle)
        {
            stream = new MemoryStream();
            writer = XmlReaderFactory.CreateWriter(stream, Encoding.UTF8);
            writer.WriteNode(reader.GetXmlReader(), false);
            writer.Flush();
            return;
        }

        // StyleId is overwritten only when the id attribute was present and non-empty.
        style = WelriTec.Documents.Style.CreateStyle(styleType, context.GetDocument()) as WelriTec.Documents.Style;
        if (!string.IsNullOrEmpty(styleId))
        {
            style.StyleId = styleId;
        }
        holder = new StyleHolder(style);
        aliases = null;

        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", num)))
        {
            elementName = reader.GetName();
            // A child with no name goes to ReadTableStyleProperty, which skips it.
            if (elementName == null)
            {
                ReadTableStyleProperty(context, style);
                continue;
            }
            // The name-to-index table is built on first use and stored in
            // LookupTables.StyleElementIndices, so later styles reuse it and the switch can branch
            // on integer cases 0 to 15.
            if (LookupTables.StyleElementIndices == null)
            {
                indices = new Dictionary<string, int>(16);
                indices.Add(WelriTec.BookmarkStart.b("", num), 0);
                indices.Add(WelriTec.BookmarkStart.b("", num), 1);
                indices.Add(WelriTec.BookmarkStart.b("", num), 2);
                indices.Add(WelriTec.BookmarkStart.b("", num), 3);
                indices.Add(WelriTec.BookmarkStart.b("", num), 4);
                indices.Add(WelriTec.BookmarkStart.b("", num), 5);
                indices.Add(WelriTec.BookmarkStart.b("", num), 6);
                indices.Add(WelriTec.BookmarkStart.b("", num), 7);
                indices.Add(WelriTec.BookmarkStart.b("", num), 8);
                indices.Add(WelriTec.BookmarkStart.b("", num), 9);
                indices.Add(WelriTec.BookmarkStart.b("", num), 10);
                indices.Add(WelriTec.BookmarkStart.b("", num), 11);
                indices.Add(WelriTec.BookmarkStart.b("", num), 12);
                indices.Add(WelriTec.BookmarkStart.b("", num), 13);
                indices.Add(WelriTec.BookmarkStart.b("", num), 14);
                indices.Add(WelriTec.BookmarkStart.b("", num), 15);
                LookupTables.StyleElementIndices = indices;
            }
            // Names not in the table are handed to ReadTableStyleProperty. It processes them only
            // for TableStyle2 styles with a matching name and otherwise skips them.
            if (!LookupTables.StyleElementIndices.TryGetValue(elementName, out index))
            {
                ReadTableStyleProperty(context, style);
                continue;
            }
            switch (index)
            {
                // The name is applied to the style. When no id attribute was given, the name
                // doubles as the id, and MapStyleId then ties that id to the style's Istd.
                case 0:
                    name = reader.ReadValueText();
                    if (StringHelper.HasText(name))
                    {
                        StyleNameApplier.ApplyStyleProperties(name, styles, false, style);
                        if (!StringHelper.HasText(styleId))
                        {
                            styleId = name;
                        }
                        context.MapStyleId(styleId, style.Istd);
                    }
                    break;
                case 1:
                    aliases = reader.ReadValueText();
                    break;
                // The base reference is applied at once only when basedOn is a key in StyleNameIds
                // and FindByName finds the mapped name. Otherwise it is deferred to
                // ApplyPendingBaseStyles. The comparison uses style.Name, so it depends on whether
                // a name child came earlier.
                case 2:
                    if (style.Name.ToLower() != WelriTec.BookmarkStart.b("", num))
                    {
                        basedOn = reader.ReadValueText();
                        if (context.GetDocument().StyleNameIds.ContainsKey(basedOn))
                        {
                            baseStyle = context.GetDocument().Styles.FindByName(context.GetDocument().StyleNameIds[basedOn]);
                            if (baseStyle != null)
                            {
                                style.ApplyBaseStyle(context.GetDocument().StyleNameIds[basedOn]);
                            }
                            else
                            {
                                pendingBaseStyles.Add(style.StyleId, basedOn);
                            }
                        }
                        else
                        {
                            pendingBaseStyles.Add(style.StyleId, basedOn);
                        }
                    }
                    break;
                case 3:
                    style.NextStyle = reader.ReadValueText();
                    break;
                // A link that resolves through StyleNameIds is set at once. Otherwise it is
                // queued, and a later link child for the same StyleId replaces the queued one.
                case 4:
                    link = reader.ReadValueText();
                    if (context.GetDocument().StyleNameIds.ContainsKey(link))
                    {
                        style.LinkStyle = context.GetDocument().StyleNameIds[link];
                    }
                    else if (!pendingLinkStyles.ContainsKey(style.StyleId))
                    {
                        pendingLinkStyles.Add(style.StyleId, link);
                    }
                    else
                    {
                        pendingLinkStyles[style.StyleId] = link;
                    }
                    break;
                case 5:
                    style.AutomaticallyUpdate = reader.ReadFlag();
                    break;
                case 6:
                    style.Hidden = reader.ReadFlag();
                    break;
                case 7:
                    style.IsSemiHidden = reader.ReadFlag();
                    break;
                case 8:
                    style.Locked = reader.ReadFlag();
                    break;
                case 9:
                    style.Personal = reader.ReadFlag();
                    break;
                case 10:
                    style.PersonalCompose = reader.ReadFlag();
                    break;
                case 11:
                    style.PersonalReply = reader.ReadFlag();
                    break;
                case 12:
                    // int.MinValue signals a value that ParseHexIntLoose could not read, and in
                    // that case the existing Rsid is kept.
                    rsid = HtmlColorCodec.ParseHexIntLoose(reader.ReadValueText());
                    if (rsid != int.MinValue)
                    {
                        style.Rsid = rsid;
                    }
                    break;
                case 13:
                    // Paragraph properties receive the character format as well, so this child can
                    // set both paragraph and run formatting.
                    ParagraphPropertyApplier.ApplyParagraphAttributes(context, style.ParaPr, style.CharacterFormat);
                    break;
                case 14:
                    CharacterFallbackApplier.ApplyProperties(context, style.CharacterFormat);
                    break;
                // This child is consumed by ReadChildElement's iteration with no handler.
                case 15:
                    break;
                default:
                    ReadTableStyleProperty(context, style);
                    break;
            }
        }

        // Aliases are split on commas with no trimming. For example, "A,B" gives ["A", "B"], and
        // "A, B" gives ["A", " B"].
        aliasNames = null;
        if (aliases != null)
        {
            separator = new char[1];
            separator[0] = ',';
            aliasNames = aliases.Split(separator);
        }
        // Only the first style with a given id records its name. Later styles with the same id
        // leave the existing StyleNameIds entry unchanged.
        if (!string.IsNullOrEmpty(styleId) && !context.GetDocument().StyleNameIds.ContainsKey(styleId))
        {
            context.GetDocument().StyleNameIds.Add(styleId, style.Name);
        }
        // A style that ends up without a name is not added and gets no holder, but its id may
        // already be recorded above.
        if (!StringHelper.HasText(style.Name))
        {
            return;
        }
        // A style whose StyleId is already in the collection is not added again. Its holder is
        // still appended below.
        if (styles.FindByStyleId(style.StyleId) == null)
        {
            styles.AddStyle(style, aliasNames);
            // The default flag sets the collection default only for paragraph styles.
            if (isDefault && styleType == WelriTec.Documents.StyleType.ParagraphStyle)
            {
                styles.DefaultParaStyle = style as WelriTec.Documents.ParagraphStyle;
            }
        }
        styleHolders.Add(holder);
        #endregion
    }

    /// <summary>
    /// Applies each deferred base reference once all styles exist. It looks up the style by key and
    /// maps the stored base value through StyleNameIds. Entries whose style or base name cannot be
    /// found are left unapplied without error.
    /// </summary>
    static void ApplyPendingBaseStyles(WelriTec.Document document, Dictionary<string, string> pendingStyles)
    {
        #region Fields
        WelriTec.Documents.Style style;
        #endregion

        #region Methods
        // Null and empty dictionaries both return immediately.
        if (pendingStyles == null)
        {
            return;
        }
        if (pendingStyles.Count == 0)
        {
            return;
        }
        foreach (string key in pendingStyles.Keys)
        {
            style = document.Styles.FindByName(key);
            if (style != null && document.StyleNameIds.ContainsKey(pendingStyles[key]))
            {
                style.ApplyBaseStyle(document.StyleNameIds[pendingStyles[key]]);
            }
        }
        #endregion
    }

    /// <summary>
    /// Applies each deferred link. It finds the style by its StyleId key and sets LinkStyle to the
    /// StyleNameIds mapping of the stored link value. Entries with an unknown style or link name
    /// are left unset.
    /// </summary>
    static void ApplyPendingLinkStyles(WelriTec.Document document, Dictionary<string, string> pendingStyles)
    {
        #region Fields
        WelriTec.Documents.Style style;
        string linkStyle;
        #endregion

        #region Methods
        if (pendingStyles == null)
        {
            return;
        }
        if (pendingStyles.Count == 0)
        {
            return;
        }
        foreach (string key in pendingStyles.Keys)
        {
            // The lookup result is cast with as, so a match that is not a Style is treated like a
            // missing style.
            style = document.Styles.FindByStyleId(key) as WelriTec.Documents.Style;
            linkStyle = pendingStyles[key];
            if (style != null && document.StyleNameIds.ContainsKey(linkStyle))
            {
                style.LinkStyle = document.StyleNameIds[linkStyle];
            }
        }
        #endregion
    }

    /// <summary>
    /// Handles one child element for table styles. The element is skipped for any style that is not
    /// a TableStyle2 and for unnamed elements. Otherwise its name selects the row format, frame
    /// format or border handler.
    /// </summary>
    static void ReadTableStyleProperty(VbaStorageReader context, WelriTec.Documents.Style style)
    {
        #region Fields
        string nodeValue;
        DocFieldReader reader;
        TableStyle2 format;
        const int num = 16;
        #endregion

        #region Methods
        reader = context.GetReader();
        format = style as TableStyle2;
        if (format == null)
        {
            reader.SkipElement();
            return;
        }
        nodeValue = reader.GetName();
        if (nodeValue == null)
        {
            reader.SkipElement();
            return;
        }
        if (nodeValue == WelriTec.BookmarkStart.b("", num))
        {
            RowFormatWriter2.ApplyTableFormat(format.GetRowFormat(), context, true);
        }
        else if (nodeValue == WelriTec.BookmarkStart.b("", num))
        {
            RowFormatWriter.ApplyRowFormat(format.GetFrameFormat(), context);
        }
        else if (nodeValue == WelriTec.BookmarkStart.b("", num))
        {
            CellFormatHelper.ApplyCellProperties(context, format.GetBorders());
        }
        else if (nodeValue != WelriTec.BookmarkStart.b("", num))
        {
            reader.SkipElement();
        }
        #endregion
    }

    /// <summary>
    /// Builds a new TableStyle2 for the document from the current element. It passes each
    /// recognized child to the paragraph, character, row, frame or border applier, and returns the
    /// populated style.
    /// </summary>
    static TableStyle2 ReadTableStyle(VbaStorageReader context)
    {
        #region Fields
        string subNode;
        DocFieldReader reader;
        WelriTec.Document document;
        const int num = 8;
        TableStyle2 format;
        #endregion

        #region Methods
        reader = context.GetReader();
        document = context.GetDocument();
        format = new TableStyle2(document);

        // Advances past every attribute without reading any values.
        while (reader.MoveToNextAttribute())
        {
        }

        // Children whose names match none of the five comparisons get no handler in this loop.
        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", num)))
        {
            subNode = reader.GetName();
            if (subNode == null)
            {
                continue;
            }
            if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                ParagraphPropertyApplier.ApplyParagraphAttributes(context, format.GetParagraphFormat(), format.CharacterFormat);
            }
            else if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                CharacterFallbackApplier.ApplyProperties(context, format.CharacterFormat);
            }
            else if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                RowFormatWriter2.ApplyTableFormat(format.GetRowFormat(), context, true);
            }
            else if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                RowFormatWriter.ApplyRowFormat(format.GetFrameFormat(), context);
            }
            else if (subNode == WelriTec.BookmarkStart.b("", num))
            {
                CellFormatHelper.ApplyCellProperties(context, format.GetBorders());
            }
        }
        return format;
        #endregion
    }
}
