/*
 * Reads a styles element from the shared XML reader into the document's style collection,
 * latent-style settings and id-to-name map. ReadStyles walks the children, sending latent-style
 * blocks to ReadLatentStyles and style elements to ReadStyle, and skipping anything else.
 * ReadStyle builds one Style from attributes and child elements and records its id and name in the
 * document's StyleNameIds. Base and linked references that cannot be resolved yet are parked in
 * two dictionaries. After the loop they are resolved by ApplyBaseStyles and ApplyLinkedStyles, so
 * a style may refer to one declared later.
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
using WelriTec.Formatting;
using WelriTec.Interface;

internal class StylesReader
{
    /// <summary>
    /// The private constructor keeps the class from being created; every member is static.
    /// </summary>
    private StylesReader()
    {
    }

    internal static void ReadStyles(VbaDocumentReader reader)
    {
        StyleList styleList = new StyleList();
        Hashtable styleTable = new Hashtable();
        // Deferred base references, keyed by the referencing style's id, with the referenced style
        // id as the value.
        Dictionary<string, string> baseStyleIds = new Dictionary<string, string>();
        // Deferred link references, keyed the same way as the base references.
        Dictionary<string, string> linkedStyleIds = new Dictionary<string, string>();
        XmlElementReader xmlReader = reader.Storage();
        while (xmlReader.ReadToNextChild(""))
        {
            string name = xmlReader.GetLocalName();
            // An element without a local name is skipped whole so the loop stays aligned on
            // sibling elements.
            if (name == null)
            {
                xmlReader.Skip();
                continue;
            }
            if (name == "")
            {
                continue;
            }
            if (name == "")
            {
                ReadLatentStyles(reader);
            }
            else if (name == "")
            {
                ReadStyle(reader, styleList, styleTable, baseStyleIds, linkedStyleIds);
            }
            else
            {
                xmlReader.Skip();
            }
        }
        // The collected wrappers are applied before base and link references are resolved, so
        // those later passes run against styles already in the document.
        styleList.ApplyTo(reader);
        ApplyBaseStyles(reader.GetDocument(), baseStyleIds);
        ApplyLinkedStyles(reader.GetDocument(), linkedStyleIds);
    }

    private static void ReadLatentStyles(VbaDocumentReader reader)
    {
        LatentStyleSettings latentStyles = reader.GetDocument().Styles.LatentStyles;
        XmlElementReader xmlReader = reader.Storage();
        // Attributes on the latent-styles element set the defaults that each exception read below
        // starts from.
        while (xmlReader.MoveToNextAttribute())
        {
            string attributeName = xmlReader.GetLocalName();
            if (attributeName == "")
            {
                latentStyles.SetDefaultLockedState(xmlReader.ReadAttributeBool());
            }
            else if (attributeName == "")
            {
                latentStyles.SetDefaultUIPriority(xmlReader.ReadAttributeInt());
            }
        }
        while (xmlReader.ReadToNextChild(""))
        {
            string name = xmlReader.GetLocalName();
            if (name == "")
            {
                ReadLatentStyleException(reader);
            }
        }
    }

    private static void ReadLatentStyleException(VbaDocumentReader reader)
    {
        LatentStyleSettings latentStyles = reader.GetDocument().Styles.LatentStyles;
        XmlElementReader xmlReader = reader.Storage();
        // Each exception starts from the latent defaults. Only the locked flag and the name can be
        // overridden by attributes; the semi-hidden, unhide-when-used, priority and quick-format
        // values always come from the defaults.
        bool locked = latentStyles.GetDefaultLockedState();
        string styleName = "";
        bool semiHidden = latentStyles.GetDefaultSemiHidden();
        bool unhideWhenUsed = latentStyles.GetDefaultUnhideWhenUsed();
        int uiPriority = latentStyles.GetDefaultUIPriority();
        bool qFormat = latentStyles.GetDefaultQFormat();
        while (xmlReader.MoveToNextAttribute())
        {
            string attributeName = xmlReader.GetLocalName();
            if (attributeName == "")
            {
                locked = xmlReader.ReadAttributeBool();
            }
            else if (attributeName == "")
            {
                styleName = xmlReader.ReadAttributeValue();
            }
        }
        StyleIdentifier identifier = PositionConverter.ToStyleIdentifier(styleName);
        // A name that maps to the User identifier is dropped and no exception is recorded for it.
        if (identifier == StyleIdentifier.User)
        {
            return;
        }
        latentStyles.GetExceptions().Add(new LatentStyleException(identifier, locked, semiHidden, unhideWhenUsed, uiPriority, qFormat));
    }

    private static void ReadStyle(VbaDocumentReader reader, ArrayList styleList, Hashtable styleTable, Dictionary<string, string> baseStyleIds, Dictionary<string, string> linkedStyleIds)
    {
        StyleCollection styles = reader.GetDocument().Styles;
        XmlElementReader xmlReader = reader.Storage();
        // If there is no type attribute, the style is read as a paragraph style.
        StyleType styleType = StyleType.ParagraphStyle;
        string styleId = null;
        bool isDefault = false;
        while (xmlReader.MoveToNextAttribute())
        {
            string attributeName = xmlReader.GetLocalName();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == "")
            {
                styleType = FootnoteTypeMapper.ToStyleType(xmlReader.ReadAttributeValue());
            }
            else if (attributeName == "")
            {
                isDefault = xmlReader.ReadAttributeBool();
            }
            else if (attributeName == "")
            {
                styleId = xmlReader.ReadAttributeValue();
            }
        }

        // For list styles, copying the subtree through an XmlWriter consumes the whole element and
        // moves the reader past it. No Style is created or added.
        if (styleType == StyleType.ListStyle)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriter writer = CategoryLookup.CreateWriter(stream, Encoding.UTF8);
            writer.WriteNode(xmlReader.GetXmlReader(), false);
            writer.Flush();
            return;
        }

        Style style = Style.CreateStyle(styleType, reader.GetDocument()) as Style;
        // The style keeps the id produced by CreateStyle unless the attribute gave a non-empty
        // one.
        if (!string.IsNullOrEmpty(styleId))
        {
            style.StyleId = styleId;
        }
        StyleWrapper wrapper = new StyleWrapper(style);
        string aliases = null;
        while (xmlReader.ReadToNextChild(""))
        {
            string name = xmlReader.GetLocalName();
            if (name == null)
            {
                ReadTableStyleProperties(reader, style);
                continue;
            }
            // The name-to-case table is built lazily, on the first style read, and is shared by
            // every later call.
            if (LookupTables.StyleElementIndexes == null)
            {
                LookupTables.StyleElementIndexes = new Dictionary<string, int>(16)
                {
                    { "", 0 },
                    { "", 1 },
                    { "", 2 },
                    { "", 3 },
                    { "", 4 },
                    { "", 5 },
                    { "", 6 },
                    { "", 7 },
                    { "", 8 },
                    { "", 9 },
                    { "", 10 },
                    { "", 11 },
                    { "", 12 },
                    { "", 13 },
                    { "", 14 },
                    { "", 15 }
                };
            }
            int index;
            // A child whose name is not in the table is handed to the table-style reader, which
            // skips it if the style is not a format holder.
            if (!LookupTables.StyleElementIndexes.TryGetValue(name, out index))
            {
                ReadTableStyleProperties(reader, style);
                continue;
            }
            switch (index)
            {
                case 0:
                {
                    string styleName = xmlReader.ReadValue();
                    if (StringHelper.HasValue(styleName))
                    {
                        StyleLinker.AssignName(styleName, styles, false, style);
                        // When the element had no id attribute, the name becomes the id. For
                        // example, a style named Heading 1 with no id is registered and mapped
                        // under Heading 1.
                        if (!StringHelper.HasValue(styleId))
                        {
                            styleId = styleName;
                        }
                        reader.RegisterStyleIndex(styleId, style.Istd);
                    }
                    break;
                }
                case 1:
                    aliases = xmlReader.ReadValue();
                    break;
                case 2:
                    // A base reference is applied immediately only if its id already maps to a
                    // name and a style with that name exists. Otherwise it is parked for
                    // ApplyBaseStyles. Dictionary.Add throws if the same style id is parked twice.
                    if (style.Name.ToLower() != "")
                    {
                        string baseStyleId = xmlReader.ReadValue();
                        if (reader.GetDocument().StyleNameIds.ContainsKey(baseStyleId))
                        {
                            IStyle baseStyle = reader.GetDocument().Styles.FindByName(reader.GetDocument().StyleNameIds[baseStyleId]);
                            if (baseStyle != null)
                            {
                                style.ApplyBaseStyle(reader.GetDocument().StyleNameIds[baseStyleId]);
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
                    style.NextStyle = xmlReader.ReadValue();
                    break;
                case 4:
                {
                    string linkedStyleId = xmlReader.ReadValue();
                    // A link whose target id is already mapped is set at once. Otherwise it is
                    // parked, and a later link for the same style id replaces the earlier one.
                    if (reader.GetDocument().StyleNameIds.ContainsKey(linkedStyleId))
                    {
                        style.LinkStyle = reader.GetDocument().StyleNameIds[linkedStyleId];
                    }
                    else if (!linkedStyleIds.ContainsKey(style.StyleId))
                    {
                        linkedStyleIds.Add(style.StyleId, linkedStyleId);
                    }
                    else
                    {
                        linkedStyleIds[style.StyleId] = linkedStyleId;
                    }
                    break;
                }
                case 5:
                    style.AutomaticallyUpdate = xmlReader.ReadOnOff();
                    break;
                case 6:
                    style.Hidden = xmlReader.ReadOnOff();
                    break;
                case 7:
                    style.IsSemiHidden = xmlReader.ReadOnOff();
                    break;
                case 8:
                    style.Locked = xmlReader.ReadOnOff();
                    break;
                case 9:
                    style.Personal = xmlReader.ReadOnOff();
                    break;
                case 10:
                    style.PersonalCompose = xmlReader.ReadOnOff();
                    break;
                case 11:
                    style.PersonalReply = xmlReader.ReadOnOff();
                    break;
                case 12:
                {
                    int rsid = RsidParser.Parse(xmlReader.ReadValue());
                    // A parse result of int.MinValue is treated as no value, and Rsid keeps its
                    // current value.
                    if (rsid != int.MinValue)
                    {
                        style.Rsid = rsid;
                    }
                    break;
                }
                case 13:
                    // Paragraph properties receive the style's character format too, so run
                    // properties nested in them land on the same style.
                    ParagraphFormatter2.ReadParagraphProperties(reader, style.ParaPr, style.CharacterFormat);
                    break;
                case 14:
                    CharacterFormatter2.ReadCharacterProperties(reader, style.CharacterFormat);
                    break;
                case 15:
                    break;
                default:
                    ReadTableStyleProperties(reader, style);
                    break;
            }
        }

        string[] aliasList = null;
        if (aliases != null)
        {
            // Aliases are split only on commas, with surrounding spaces kept. For example, "A, B"
            // gives "A" and " B".
            aliasList = aliases.Split(new char[] { ',' });
        }
        // The first mapping for an id is kept, and later styles with the same id do not replace
        // it. This runs before the name check, so a nameless style still gets a mapping.
        if (!string.IsNullOrEmpty(styleId) && !reader.GetDocument().StyleNameIds.ContainsKey(styleId))
        {
            reader.GetDocument().StyleNameIds.Add(styleId, style.Name);
        }
        // A style with no name is not added and not wrapped.
        if (!StringHelper.HasValue(style.Name))
        {
            return;
        }
        // A style is added only when no style with its id exists yet, and only an added style can
        // become the default paragraph style. The wrapper is appended in either case.
        if (styles.FindByStyleId(style.StyleId) == null)
        {
            styles.AddStyle(style, aliasList);
            if (isDefault && styleType == StyleType.ParagraphStyle)
            {
                styles.DefaultParaStyle = style as ParagraphStyle;
            }
        }
        styleList.Add(wrapper);
    }

    private static void ApplyBaseStyles(Document document, Dictionary<string, string> baseStyleIds)
    {
        if (baseStyleIds == null || baseStyleIds.Count == 0)
        {
            return;
        }
        foreach (string styleId in baseStyleIds.Keys)
        {
            // The parked key is looked up as a name. Entries whose style is not found, or whose
            // base id is still unmapped, are left unresolved.
            Style style = document.Styles.FindByName(styleId);
            if (style == null)
            {
                continue;
            }
            if (document.StyleNameIds.ContainsKey(baseStyleIds[styleId]))
            {
                style.ApplyBaseStyle(document.StyleNameIds[baseStyleIds[styleId]]);
            }
        }
    }

    private static void ApplyLinkedStyles(Document document, Dictionary<string, string> linkedStyleIds)
    {
        if (linkedStyleIds == null || linkedStyleIds.Count == 0)
        {
            return;
        }
        foreach (string styleId in linkedStyleIds.Keys)
        {
            // The style is looked up by id. The link is set only if the target id became mapped
            // while the rest of the styles were read.
            Style style = document.Styles.FindByStyleId(styleId) as Style;
            string linkedStyleId = linkedStyleIds[styleId];
            if (document.StyleNameIds.ContainsKey(linkedStyleId))
            {
                style.LinkStyle = document.StyleNameIds[linkedStyleId];
            }
        }
    }

    private static void ReadTableStyleProperties(VbaDocumentReader reader, Style style)
    {
        XmlElementReader xmlReader = reader.Storage();
        FormatHolder tableStyle = style as FormatHolder;
        // Only format-holder styles carry row, table and cell formatting. For any other style the
        // element is skipped so the caller's child loop can advance.
        if (tableStyle == null)
        {
            xmlReader.Skip();
            return;
        }
        string name = xmlReader.GetLocalName();
        if (name == "")
        {
            // The trailing true is passed to the row-format reader in the style context. Row,
            // table and cell formats are written into the objects the style already owns.
            RowFormatApplier.ReadRowFormat((RowFormat)tableStyle.GetRowFormat(), reader, true);
        }
        else if (name == "")
        {
            RowFormatter.ReadTableFormat((RowFormat)tableStyle.GetTableFormat(), reader);
        }
        else if (name == "")
        {
            CellFormatter.ReadCellFormat(reader, (CellFormat)tableStyle.GetCellFormat());
        }
        else if (name != "")
        {
            xmlReader.Skip();
        }
    }
}
