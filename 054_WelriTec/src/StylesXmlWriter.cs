/*
 * Reads a styles part from a WordML reader into the document's style collection, turning
 * latent-style settings into latent-style exceptions and style elements into Style objects.
 * WriteStylesPart walks the top-level children and sends each one to ReadLatentStyles or
 * ReadStyle. ReadStyle registers each named style and adds a StyleBinding to a shared list. When a
 * base or linked style is not yet known, ReadStyle records the reference in one of two
 * dictionaries. After every child is read, the bindings are resolved and those deferred references
 * are applied, so forward references between styles can still succeed. The document's StyleNameIds
 * map (style key to style name) is shared by all steps and fills up as styles are read.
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

internal class StylesXmlWriter
{
    /// <summary>
    /// Every member is static, so the private constructor keeps the class from being created.
    /// </summary>
    private StylesXmlWriter()
    {
    }

    /// <summary>
    /// Must be called with the reader positioned on the styles element, because it reads that
    /// element's children directly from A_0.Owner().
    /// </summary>
    internal static void WriteStylesPart(WordMlReader A_0)
    {
        // The StyleList is passed to ReadStyle as an ArrayList and collects one StyleBinding per
        // style that ReadStyle keeps.
        StyleList styleList = new StyleList();
        Hashtable hashtable = new Hashtable();
        // Holds base-style references that could not be resolved while reading, keyed by the
        // referring style's StyleId, with the raw base value as the entry.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        // Holds link references that could not be resolved while reading, keyed by StyleId, with
        // the raw link value as the entry.
        Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
        ShapeAttributeReader reader = A_0.Owner();
        while (reader.ReadToNextChild(ColumnCollection.b("丁", 1)))
        {
            string text = reader.GetLocalName();
            if (text == ColumnCollection.b("丂", 1))
            {
                // This child is passed over without a call to SkipElement, unlike the unrecognised
                // children handled below.
                continue;
            }
            if (text == ColumnCollection.b("七", 1))
            {
                ReadLatentStyles(A_0);
            }
            else if (text == ColumnCollection.b("三", 1))
            {
                ReadStyle(A_0, styleList, hashtable, dictionary, dictionary2);
            }
            else
            {
                // Skipping an unrecognised element moves the reader past all of its content, so
                // the next ReadToNextChild starts at a sibling.
                reader.SkipElement();
            }
        }

        // Deferred base and link references can only succeed once every style has been added,
        // which is why they are applied after the loop and after ResolveStyles.
        styleList.ResolveStyles(A_0);
        ApplyBaseStyles(A_0.GetDocument(), dictionary);
        ApplyLinkStyles(A_0.GetDocument(), dictionary2);
    }

    /// <summary>
    /// Attributes are read before children on purpose: they set the latent defaults, and
    /// ReadLatentStyleException copies those defaults as the starting values for each exception.
    /// </summary>
    private static void ReadLatentStyles(WordMlReader A_0)
    {
        LatentStyleWriter latentStyles = A_0.GetDocument().Styles.LatentStyles;
        ShapeAttributeReader reader = A_0.Owner();
        while (reader.MoveToNextAttribute())
        {
            string text = reader.GetLocalName();
            if (text == ColumnCollection.b("子", 10))
            {
                latentStyles.DefaultSemiHidden(reader.GetBoolValue());
            }
            else if (text == ColumnCollection.b("孑", 10))
            {
                latentStyles.SetCount(reader.GetIntValue());
            }
        }
        while (reader.ReadToNextChild(ColumnCollection.b("四", 10)))
        {
            if (reader.GetLocalName() == ColumnCollection.b("叹", 10))
            {
                ReadLatentStyleException(A_0);
            }
        }
    }

    /// <summary>
    /// Each exception starts from the current latent defaults, and only the locked flag and the
    /// name can be overridden from attributes. Semi-hidden, unhide-when-used, UI priority and
    /// quick-format always keep their default values.
    /// </summary>
    private static void ReadLatentStyleException(WordMlReader A_0)
    {
        LatentStyleWriter latentStyles = A_0.GetDocument().Styles.LatentStyles;
        ShapeAttributeReader reader = A_0.Owner();
        bool flag = latentStyles.GetDefaultLockedState();
        string text = "";
        bool flag2 = latentStyles.DefaultSemiHidden();
        bool flag3 = latentStyles.GetDefaultUnhideWhenUsed();
        int count = latentStyles.GetDefaultUIPriority();
        bool flag4 = latentStyles.GetDefaultQFormat();
        while (reader.MoveToNextAttribute())
        {
            string text2 = reader.GetLocalName();
            if (text2 == ColumnCollection.b("哵", 13))
            {
                flag = reader.GetBoolValue();
            }
            else if (text2 == ColumnCollection.b("吵", 13))
            {
                text = reader.GetValue();
            }
        }
        // If the name attribute is absent, text keeps its initial value and GetStyleIdentifier
        // decides which identifier that maps to.
        StyleIdentifier styleIdentifier = ScreenSizeConverter.GetStyleIdentifier(text);
        // Names that map to StyleIdentifier.User add no exception, so only names with a known
        // identifier are recorded.
        if (styleIdentifier != StyleIdentifier.User)
        {
            latentStyles.GetExceptions().Add(new StyleProperties(styleIdentifier, flag, flag2, flag3, count, flag4));
        }
    }

    /// <summary>
    /// A_1 receives the StyleBinding for this style. A_3 and A_4 collect base and link references
    /// to apply later. A_2 is accepted but not read here.
    /// </summary>
    private static void ReadStyle(WordMlReader A_0, ArrayList A_1, Hashtable A_2, Dictionary<string, string> A_3, Dictionary<string, string> A_4)
    {
        StyleCollection styleCollection = A_0.GetDocument().Styles;
        ShapeAttributeReader reader = A_0.Owner();
        // If the element has no type attribute, the style is read as a paragraph style.
        StyleType styleType = StyleType.ParagraphStyle;
        string text = null;
        while (reader.MoveToNextAttribute())
        {
            string text6 = reader.GetLocalName();
            if (text6 == ColumnCollection.b("时", 17))
            {
                styleType = DocumentEnumMaps.ParseStyleType(reader.GetValue());
            }
            else if (text6 == ColumnCollection.b("桏", 17))
            {
                text = reader.GetValue();
            }
        }

        // WriteNode reads the whole list-style element, so the reader is already past it when the
        // method returns. No Style is created or registered for list styles.
        if (styleType == StyleType.ListStyle)
        {
            Stream stream = new MemoryStream();
            XmlWriter xmlWriter = XmlReaderFactory2.CreateWriter(stream, Encoding.UTF8);
            xmlWriter.WriteNode(reader.GetXmlReader(), false);
            xmlWriter.Flush();
            return;
        }

        Style style = Style.CreateStyle(styleType, A_0.GetDocument()) as Style;
        // The style keeps the StyleId that CreateStyle assigned unless the element supplies a
        // non-empty id.
        if (!string.IsNullOrEmpty(text))
        {
            style.StyleId = text;
        }
        StyleBinding styleBinding = new StyleBinding(style);
        string text5 = null;
        string[] array = null;
        while (reader.ReadToNextChild(ColumnCollection.b("唰", 17)))
        {
            string text7 = reader.GetLocalName();
            if (text7 != null)
            {
                // The 16-entry lookup table is built on the first call and then reused by every
                // later call, which turns each child name into a switch index.
                if (LookupTables.StyleElementIndexes == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
                    dictionary.Add(ColumnCollection.b("丳", 17), 0);
                    dictionary.Add(ColumnCollection.b("临", 17), 1);
                    dictionary.Add(ColumnCollection.b("丵", 17), 2);
                    dictionary.Add(ColumnCollection.b("且", 17), 3);
                    dictionary.Add(ColumnCollection.b("丷", 17), 4);
                    dictionary.Add(ColumnCollection.b("丸", 17), 5);
                    dictionary.Add(ColumnCollection.b("丹", 17), 6);
                    dictionary.Add(ColumnCollection.b("久", 17), 7);
                    dictionary.Add(ColumnCollection.b("丼", 17), 8);
                    dictionary.Add(ColumnCollection.b("丽", 17), 9);
                    dictionary.Add(ColumnCollection.b("举", 17), 10);
                    dictionary.Add(ColumnCollection.b("丿", 17), 11);
                    dictionary.Add(ColumnCollection.b("乀", 17), 12);
                    dictionary.Add(ColumnCollection.b("乁", 17), 13);
                    dictionary.Add(ColumnCollection.b("么", 17), 14);
                    dictionary.Add(ColumnCollection.b("乃", 17), 15);
                    LookupTables.StyleElementIndexes = dictionary;
                }
                int num;
                if (LookupTables.StyleElementIndexes.TryGetValue(text7, out num))
                {
                    switch (num)
                    {
                        case 0:
                            {
                                // If there is no id attribute, the style name becomes the key used
                                // by SetFlagValue and StyleNameIds. For example, a style named X
                                // with no id is stored as X -> X at the end of the method.
                                string styleName = reader.GetValAttribute();
                                if (StringHelper.HasValue(styleName))
                                {
                                    StyleApplier.ApplyStyleName(styleName, styleCollection, false, style);
                                    if (!StringHelper.HasValue(text))
                                    {
                                        text = styleName;
                                    }
                                    A_0.SetFlagValue(text, style.Istd);
                                }
                                break;
                            }
                        case 1:
                            // The raw comma-separated value is kept until the loop ends, and is
                            // then split into the array passed to AddStyle.
                            text5 = reader.GetValAttribute();
                            break;
                        case 2:
                            // For the single lowercase name compared here, the base-style element
                            // is ignored.
                            if (style.Name.ToLower() != ColumnCollection.b("桍", 17))
                            {
                                string baseName = reader.GetValAttribute();
                                // The base is applied at once only if its key is already mapped
                                // and a style with the mapped name exists. Otherwise it is
                                // deferred under this StyleId, and Dictionary.Add throws if that
                                // StyleId is deferred twice.
                                if (A_0.GetDocument().StyleNameIds.ContainsKey(baseName))
                                {
                                    IStyle baseStyle = A_0.GetDocument().Styles.FindByName(A_0.GetDocument().StyleNameIds[baseName]);
                                    if (baseStyle != null)
                                    {
                                        style.ApplyBaseStyle(A_0.GetDocument().StyleNameIds[baseName]);
                                    }
                                    else
                                    {
                                        A_3.Add(style.StyleId, baseName);
                                    }
                                }
                                else
                                {
                                    A_3.Add(style.StyleId, baseName);
                                }
                            }
                            break;
                        case 3:
                            style.NextStyle = reader.GetValAttribute();
                            break;
                        case 4:
                            {
                                string linkName = reader.GetValAttribute();
                                // A known link is stored as the mapped style name. An unknown one
                                // is deferred, and a later link element for the same StyleId
                                // replaces the earlier deferred value.
                                if (A_0.GetDocument().StyleNameIds.ContainsKey(linkName))
                                {
                                    style.LinkStyle = A_0.GetDocument().StyleNameIds[linkName];
                                }
                                else if (A_4.ContainsKey(style.StyleId))
                                {
                                    A_4[style.StyleId] = linkName;
                                }
                                else
                                {
                                    A_4.Add(style.StyleId, linkName);
                                }
                                break;
                            }
                        case 5:
                            style.AutomaticallyUpdate = reader.GetOnOffValue();
                            break;
                        case 6:
                            style.Hidden = reader.GetOnOffValue();
                            break;
                        case 7:
                            style.IsSemiHidden = reader.GetOnOffValue();
                            break;
                        case 8:
                            style.Locked = reader.GetOnOffValue();
                            break;
                        case 9:
                            style.Personal = reader.GetOnOffValue();
                            break;
                        case 10:
                            style.PersonalCompose = reader.GetOnOffValue();
                            break;
                        case 11:
                            style.PersonalReply = reader.GetOnOffValue();
                            break;
                        case 12:
                            {
                                // ParseNumber returns int.MinValue for a value it cannot parse,
                                // and in that case Rsid keeps its previous value.
                                int rsid = HexConverter.ParseNumber(reader.GetValAttribute());
                                if (rsid != int.MinValue)
                                {
                                    style.Rsid = rsid;
                                }
                                break;
                            }
                        case 13:
                            // Paragraph properties can also hold run formatting, so both the
                            // paragraph and character formats are passed.
                            ParagraphFormatWriter.ReadParagraphFormat(A_0, style.ParaPr, style.CharacterFormat);
                            break;
                        case 14:
                            CharacterFormatWriter.ReadCharacterFormat(A_0, style.CharacterFormat);
                            break;
                        case 15:
                            break;
                        default:
                            ReadStyleElement(A_0, style);
                            break;
                    }
                    continue;
                }
            }
            // Child names missing from the lookup table fall through to ReadStyleElement, which
            // reads the element or skips it.
            ReadStyleElement(A_0, style);
        }

        if (text5 != null)
        {
            // The split does not trim spaces, so "a, b" gives "a" and " b".
            array = text5.Split(new char[]
            {
                ','
            });
        }
        // The first style that claims a key keeps it. A later style with the same key does not
        // replace the existing mapping.
        if (!string.IsNullOrEmpty(text) && !A_0.GetDocument().StyleNameIds.ContainsKey(text))
        {
            A_0.GetDocument().StyleNameIds.Add(text, style.Name);
        }
        // A style without a name is neither added to the collection nor bound, even though its key
        // may already have been mapped above.
        if (!StringHelper.HasValue(style.Name))
        {
            return;
        }
        // If a style with the same StyleId already exists, the new style is not added, but its
        // binding is still appended to A_1.
        if (styleCollection.FindById(style.StyleId) == null)
        {
            styleCollection.AddStyle(style, array);
        }
        A_1.Add(styleBinding);
    }

    /// <summary>
    /// Each deferred entry is matched through FindByName using the recorded StyleId. The base is
    /// applied only if the base key is now in StyleNameIds; entries that still cannot be resolved
    /// are left without a base and raise no error.
    /// </summary>
    private static void ApplyBaseStyles(Document A_0, Dictionary<string, string> A_1)
    {
        if (A_1 == null)
        {
            return;
        }
        if (A_1.Count != 0)
        {
            foreach (string key in A_1.Keys)
            {
                Style style = A_0.Styles.FindByName(key) as Style;
                if (style != null && A_0.StyleNameIds.ContainsKey(A_1[key]))
                {
                    style.ApplyBaseStyle(A_0.StyleNameIds[A_1[key]]);
                }
            }
        }
    }

    /// <summary>
    /// Each deferred entry is matched through FindById. Unlike the immediate case in ReadStyle,
    /// LinkStyle is set to the raw recorded value, and only when that value is now a key in
    /// StyleNameIds.
    /// </summary>
    private static void ApplyLinkStyles(Document A_0, Dictionary<string, string> A_1)
    {
        if (A_1 != null)
        {
            if (A_1.Count != 0)
            {
                foreach (string key in A_1.Keys)
                {
                    Style style = A_0.Styles.FindById(key) as Style;
                    string text2 = A_1[key];
                    if (style != null && A_0.StyleNameIds.ContainsKey(text2))
                    {
                        style.LinkStyle = text2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only styles that are ConditionalFormatSource instances read table, row and cell formatting
    /// here. For any other style the element is skipped whole.
    /// </summary>
    private static void ReadStyleElement(WordMlReader A_0, Style A_1)
    {
        ShapeAttributeReader reader = A_0.Owner();
        ConditionalFormatSource source = A_1 as ConditionalFormatSource;
        if (source == null)
        {
            reader.SkipElement();
            return;
        }
        string text = reader.GetLocalName();
        if (text == ColumnCollection.b("陝", 8))
        {
            RowFormatBuilder.ReadTableFormat((RowFormat)source.GetTableFormat(), A_0, true);
        }
        else if (text == ColumnCollection.b("限", 8))
        {
            RowPropertyReader.ReadRowProperties((RowFormat)source.GetRowFormat(), A_0);
        }
        else if (text == ColumnCollection.b("阝", 8))
        {
            CellFormatWriter.ReadCellFormat(A_0, (CellFormat)source.GetTableFormat());
        }
        else if (text != ColumnCollection.b("阡", 8))
        {
            reader.SkipElement();
        }
    }

    /// <summary>
    /// Builds a new ConditionalFormatSource for the document from the current element's children
    /// and returns it. Paragraph, character, table, row and cell properties are each read by their
    /// own reader.
    /// </summary>
    private static ConditionalFormatSource ReadTableStyleProperties(WordMlReader A_0)
    {
        ShapeAttributeReader reader = A_0.Owner();
        Document document = A_0.GetDocument();
        ConditionalFormatSource source = new ConditionalFormatSource(document);
        // Attribute values are ignored. The loop only moves the reader through the attributes
        // before the children are read.
        while (reader.MoveToNextAttribute())
        {
            reader.GetLocalName();
        }
        while (reader.ReadToNextChild(ColumnCollection.b("陘", 18)))
        {
            string text = reader.GetLocalName();
            if (text == ColumnCollection.b("陝", 18))
            {
                ParagraphFormatWriter.ReadParagraphFormat(A_0, source.GetParagraphFormat(), source.CharacterFormat);
            }
            else if (text == ColumnCollection.b("阜", 18))
            {
                CharacterFormatWriter.ReadCharacterFormat(A_0, source.CharacterFormat);
            }
            else if (text == ColumnCollection.b("阡", 18))
            {
                RowFormatBuilder.ReadTableFormat((RowFormat)source.GetTableFormat(), A_0, true);
            }
            else if (text == ColumnCollection.b("限", 18))
            {
                RowPropertyReader.ReadRowProperties((RowFormat)source.GetRowFormat(), A_0);
            }
            else if (text == ColumnCollection.b("阝", 18))
            {
                CellFormatWriter.ReadCellFormat(A_0, (CellFormat)source.GetTableFormat());
            }
        }
        return source;
    }
}
