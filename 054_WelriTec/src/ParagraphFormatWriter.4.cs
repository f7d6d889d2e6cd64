/*
 * Writes a paragraph's formatting attributes to the IShapeWriter taken from the DocumentWriter2
 * context. ApplyFormat calls TryWriteParagraph and makes its one ᜐ call only when something was
 * written. TryWriteParagraph either writes the attribute collection once or, for a changed format
 * that has a revision, writes the current attributes and then the revision's attributes between
 * extra writer calls. WriteAttributes reads every known key from the collection into locals in one
 * pass, merges list and style data from the owning paragraph or style, and then emits the values
 * in a fixed order that does not depend on the collection's order; WriteTabs writes the tab stops
 * inside that sequence. The context's ᜂ flag, held as isStrict, selects style-id mapping, list-id
 * lookup, extra values and some conversions.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class ParagraphFormatWriter
{
    /// <summary>
    /// Lower bound for both tab positions after conversion in WriteTabs; a Position of -2000f times
    /// 20 gives -40000, which is raised to this value.
    /// </summary>
    private const int MinTabPosition = -31680;

    /// <summary>
    /// Private and empty, so the class, which has only static members, cannot be constructed.
    /// </summary>
    private ParagraphFormatWriter()
    {
    }

    /// <summary>
    /// ᜐ is called on the context's writer only when TryWriteParagraph reports that it wrote
    /// something, so a null or empty format, or one whose keys are all ignored, makes no writer
    /// calls here.
    /// </summary>
    internal static void ApplyFormat(ParagraphFormat paraFormat, DocumentWriter2 localCtx)
    {
        if (TryWriteParagraph(paraFormat, localCtx))
        {
            localCtx.ᜁ().ᜐ();
        }
    }

    /// <summary>
    /// Returns false without touching the writer for a null or empty format. A format with a
    /// revision that is also flagged as changed takes the two-part path and always returns true;
    /// any other format is written by one WriteAttributes call, which makes its own ᜊ call, and
    /// that call's result is returned.
    /// </summary>
    internal static bool TryWriteParagraph(ParagraphFormat paraFormat, DocumentWriter2 localCtx)
    {
        int stringKey = 0;
        if (paraFormat == null || paraFormat.Count == 0)
        {
            return false;
        }
        IShapeWriter writer = localCtx.ᜁ();
        // Both the revision object and IsChangedFormat must be set; a revision on its own falls
        // through to the single write at the end.
        if (paraFormat.FormatRevision != null && paraFormat.IsChangedFormat)
        {
            // The caller makes the ᜊ call here, which is why both WriteAttributes calls below pass
            // openElement as false.
            writer.ᜊ(BookmarkStart.b("", stringKey));
            // Current attributes with isRevised false, so a list override under key 1125 is
            // considered.
            WriteAttributes((WordAttrCollection)paraFormat, false, localCtx, false);
            // The revision object is handed to the writer between the two attribute sets, together
            // with the context's ᜃ value.
            writer.ᜀ(paraFormat.FormatRevision, BookmarkStart.b("", stringKey), localCtx.ᜃ());
            writer.ᜊ(BookmarkStart.b("", stringKey));
            // The attributes come from the revision's ᜀ(), and isRevised true makes
            // WriteAttributes skip key 1125 and take the list format, and for paragraphs the style
            // id, from the owner's revisions instead of the current values.
            WriteAttributes(paraFormat.FormatRevision.ᜀ(), false, localCtx, true);
            writer.ᜇ(BookmarkStart.b("", stringKey));
            // True is returned even if either WriteAttributes call found nothing to write, because
            // the surrounding writer calls have already been made.
            writer.ᜁ();
            return true;
        }
        return WriteAttributes((WordAttrCollection)paraFormat, true, localCtx, false);
    }

    /// <summary>
    /// Returns false before any writer call when no counted attribute remains; openElement only
    /// decides whether ᜊ is called first. Keys not listed in the switch, and key 10010, are ignored
    /// and not counted.
    /// </summary>
    private static bool WriteAttributes(WordAttrCollection wordAttrCollection, bool openElement, DocumentWriter2 localCtx, bool isRevised)
    {
        int stringKey = 11;
        // Read once; it drives the style-id, list-id and extra-value branches and several
        // conversions below.
        bool isStrict = localCtx.ᜂ();
        IShapeWriter writer = localCtx.ᜁ();
        // Counts recognised attributes. Every case that runs adds one, even a case that stores
        // nothing, such as a default frame under key 40.
        int attributeCount = 0;
        string styleId = null;
        object attr1050 = null;
        object attr1040 = null;
        object attr1060 = null;
        string frame21 = null;
        object frame20 = null;
        object frame17 = null;
        object frame6 = null;
        object frame9 = null;
        object frame16 = null;
        string frame18 = null;
        string frame11 = null;
        string frame12 = null;
        object frame3 = null;
        string frame8 = null;
        object frame4 = null;
        string frame15 = null;
        string frame7 = null;
        object attr1470 = null;
        object listId = null;
        object listLevel = null;
        object attr1130 = null;
        Border topBorder = null;
        Border leftBorder = null;
        Border bottomBorder = null;
        Border rightBorder = null;
        Border border1390 = null;
        Border border1400 = null;
        ShadingArgs shading = null;
        TabCollection tabs = null;
        object attr1410 = null;
        object attr1070 = null;
        object attr1080 = null;
        object attr1090 = null;
        object attr1100 = null;
        object attr1240 = null;
        object attr1250 = null;
        object attr1560 = null;
        object attr1270 = null;
        object attr1260 = null;
        object attr1200 = null;
        object attr1205 = null;
        object attr1210 = null;
        object attr1220 = null;
        object attr1225 = null;
        object attr1230 = null;
        object attr1650 = null;
        string lineSpacingRule = null;
        object attr1145 = null;
        object attr1160 = null;
        object attr1150 = null;
        object attr1170Negated = null;
        object attr1170 = null;
        object attr1165 = null;
        object attr1155 = null;
        object attr1175Negated = null;
        object attr1175 = null;
        object attr1022 = null;
        object attr1660 = null;
        string horizontalAlignment = null;
        string textDirection = null;
        string textAlignment = null;
        object attr1280 = null;
        ListOverrideData listOverride = null;

        // A single pass by index, where dxd gives the key and dxe the value. A repeated key
        // overwrites the earlier local but is counted again.
        for (int i = 0; i < wordAttrCollection.Count; i++)
        {
            int attrKey = wordAttrCollection.dxd(i);
            object value = wordAttrCollection.dxe(i);
            attributeCount++;
            switch (attrKey)
            {
                // The value is expected to be a Borders instance; as yields null for anything else
                // and the property access then throws. Its four sides are written later in top,
                // left, bottom, right order.
                case 20:
                    bottomBorder = (value as Borders).Bottom;
                    leftBorder = (value as Borders).Left;
                    rightBorder = (value as Borders).Right;
                    topBorder = (value as Borders).Top;
                    break;
                case 40:
                    {
                        // Frame data is skipped when the Frame is default, but the key still
                        // counts. The collection is cast to ParagraphFormat here, so any other
                        // collection type carrying key 40 throws.
                        if ((wordAttrCollection as ParagraphFormat).Frame.IsDefault)
                        {
                            break;
                        }
                        // Each frame sub-key is read only when present. Some are stored raw and
                        // others are turned into strings through sprᾞ; keys 11 and 12 are cast
                        // through int to byte first.
                        AttributeMap frame = value as AttributeMap;
                        if (frame.HasKey(17))
                        {
                            frame17 = frame.ᜤ();
                        }
                        if (frame.HasKey(6))
                        {
                            frame6 = frame.ᜎ();
                        }
                        if (frame.HasKey(7))
                        {
                            frame7 = sprᾞ.ᜀ(frame.fgd(), isStrict);
                        }
                        if (frame.HasKey(9))
                        {
                            frame9 = frame.ᜇ();
                        }
                        if (frame.HasKey(16))
                        {
                            frame16 = frame.fgf();
                        }
                        if (frame.HasKey(18))
                        {
                            frame18 = sprᾞ.ᜀ(frame.ᜍ(), isStrict);
                        }
                        if (frame.HasKey(11))
                        {
                            frame11 = sprᾞ.ᜁ((byte)(int)frame.ᜭ());
                        }
                        if (frame.HasKey(12))
                        {
                            frame12 = sprᾞ.ᜀ((byte)(int)frame.ᜌ());
                        }
                        if (frame.HasKey(3))
                        {
                            frame3 = frame.ᜫ();
                        }
                        if (frame.HasKey(8))
                        {
                            frame8 = sprᾞ.ᜀ(frame.ᜧ());
                        }
                        if (frame.HasKey(4))
                        {
                            frame4 = frame.ᜨ();
                        }
                        if (frame.HasKey(15))
                        {
                            frame15 = sprᾞ.ᜀ(frame.fgc());
                        }
                        if (frame.HasKey(21))
                        {
                            frame21 = sprᾞ.ᜀ(frame.ᜩ());
                        }
                        if (frame.HasKey(20))
                        {
                            frame20 = frame.ᜆ();
                        }
                        break;
                    }
                case 1020:
                    // Converted with false as the second argument whatever isStrict is.
                    horizontalAlignment = sprᾞ.ᜀ((HorizontalAlignment)value, false);
                    break;
                case 1022:
                    attr1022 = value;
                    break;
                case 1040:
                    attr1040 = value;
                    break;
                case 1050:
                    attr1050 = value;
                    break;
                case 1060:
                    attr1060 = value;
                    break;
                case 1070:
                    attr1070 = value;
                    break;
                case 1080:
                    attr1080 = value;
                    break;
                case 1090:
                    attr1090 = value;
                    break;
                case 1100:
                    attr1100 = value;
                    break;
                case 1110:
                    listLevel = value;
                    break;
                case 1120:
                    listId = value;
                    break;
                case 1125:
                    // Only the current format keeps a list override; in revised mode the entry
                    // still counts but nothing is stored. Otherwise the override is kept when its
                    // ᜅ() is true and is dropped and uncounted when it is false, so a collection
                    // holding only a failing override counts zero.
                    if (isRevised)
                    {
                        break;
                    }
                    listOverride = (ListOverrideData)value;
                    if (listOverride.ᜅ())
                    {
                        break;
                    }
                    listOverride = null;
                    attributeCount--;
                    break;
                case 1130:
                    attr1130 = value;
                    break;
                case 1140:
                    tabs = (TabCollection)value;
                    break;
                case 1145:
                    attr1145 = value;
                    break;
                case 1150:
                    attr1150 = value;
                    break;
                case 1155:
                    attr1155 = value;
                    break;
                case 1160:
                    attr1160 = value;
                    break;
                case 1165:
                    attr1165 = value;
                    break;
                case 1170:
                    // Negative values lose their sign and go to a separate local that is written
                    // in another indent slot: -18f stores 18f in attr1170Negated and leaves
                    // attr1170 null, while 0f and positive values stay in attr1170. The value must
                    // be a boxed float or the cast throws.
                    if ((float)value < 0f)
                    {
                        attr1170Negated = -(float)value;
                    }
                    else
                    {
                        attr1170 = value;
                    }
                    break;
                case 1175:
                    // Same sign split as key 1170, for values that are later written with the 100f
                    // factor.
                    if ((float)value < 0f)
                    {
                        attr1175Negated = -(float)value;
                    }
                    else
                    {
                        attr1175 = value;
                    }
                    break;
                case 1200:
                    attr1200 = value;
                    break;
                case 1205:
                    attr1205 = value;
                    break;
                case 1210:
                    attr1210 = value;
                    break;
                case 1220:
                    attr1220 = value;
                    break;
                case 1225:
                    attr1225 = value;
                    break;
                case 1230:
                    attr1230 = value;
                    break;
                case 1240:
                    attr1240 = value;
                    break;
                case 1250:
                    attr1250 = value;
                    break;
                case 1260:
                    attr1260 = value;
                    break;
                case 1270:
                    attr1270 = value;
                    break;
                case 1280:
                    // The value must be a boxed byte; it is widened to short before being stored.
                    attr1280 = (short)(byte)value;
                    break;
                case 1390:
                    border1390 = (Border)value;
                    break;
                case 1400:
                    border1400 = (Border)value;
                    break;
                case 1410:
                    attr1410 = value;
                    break;
                case 1460:
                    shading = (ShadingArgs)value;
                    break;
                case 1470:
                    attr1470 = value;
                    break;
                case 1480:
                    textDirection = EnumParser.ᜀ((TextDirection)value, isStrict);
                    break;
                case 1510:
                    textAlignment = sprᾞ.ᜀ((TextAlignment)value);
                    break;
                case 1560:
                    attr1560 = value;
                    break;
                case 1650:
                    // Sign dropped: -12f and 12f both store 12f.
                    attr1650 = Math.Abs((float)value);
                    break;
                case 1655:
                    lineSpacingRule = sprᾞ.ᜀ((LineSpacingRule)value, isStrict);
                    break;
                case 1660:
                    attr1660 = value;
                    break;
                // Key 10010 is handled like any unknown key: it is neither stored nor counted.
                case 10010:
                default:
                    attributeCount--;
                    break;
            }
        }

        // List and style data come from the owner rather than from the collection. This runs after
        // the loop, so its results replace any list level or id read from keys 1110 and 1120.
        ListFormat listFormat = null;
        if (wordAttrCollection.OwnerBase is Paragraph)
        {
            Paragraph paragraph = wordAttrCollection.OwnerBase as Paragraph;
            // In revised mode the paragraph's revisions are reached through paragraph.Format
            // rather than through the collection passed in.
            if (isRevised)
            {
                ParagraphFormat revisedFormat = paragraph.Format.FormatRevision.ᜀ() as ParagraphFormat;
                // No style id is written when the revised format has no base format.
                if (revisedFormat.BaseFormat != null)
                {
                    // Strict mode uses the StyleId as it is; otherwise the id is passed through
                    // the context's ᜀ mapping, here and in the non-revised branch.
                    if (isStrict)
                    {
                        styleId = (revisedFormat.BaseFormat.OwnerBase as ParagraphStyle).StyleId;
                    }
                    else
                    {
                        styleId = localCtx.ᜀ((revisedFormat.BaseFormat.OwnerBase as ParagraphStyle).StyleId);
                    }
                }
                listFormat = paragraph.ListFormat.FormatRevision.ᜀ() as ListFormat;
            }
            else
            {
                // styleId is still null at this point, so this branch depends only on whether the
                // paragraph has a paragraph style.
                if (string.IsNullOrEmpty(styleId) && paragraph.ParaStyle != null)
                {
                    if (isStrict)
                    {
                        styleId = (wordAttrCollection.OwnerBase as Paragraph).ParaStyle.StyleId;
                    }
                    else
                    {
                        styleId = localCtx.ᜀ((wordAttrCollection.OwnerBase as Paragraph).ParaStyle.StyleId);
                    }
                }
                listFormat = paragraph.ListFormat;
            }
        }
        // A style owner supplies only a list format; styleId stays null for styles.
        if (wordAttrCollection.OwnerBase is ParagraphStyle)
        {
            if (isRevised)
            {
                listFormat = (wordAttrCollection.OwnerBase as ParagraphStyle).ListFormat.FormatRevision.ᜀ() as ListFormat;
            }
            else
            {
                listFormat = (wordAttrCollection.OwnerBase as ParagraphStyle).ListFormat;
            }
        }
        if (listFormat != null)
        {
            // A real list needs a type other than NoList, key 1 present and a non-empty list. Its
            // id is looked up through the context (through ewz in strict mode) and its level is
            // ListLevelNumber. An empty list writes id 0 and level 0, and any other list format
            // leaves the key values unchanged. The context is cast with as, so another context
            // type throws here.
            if (listFormat.ListType != ListType.NoList && listFormat.HasKey(1) && !listFormat.IsEmptyList)
            {
                if (isStrict)
                {
                    listId = ((object)localCtx as DocumentStyleContext).ewz.ᜁ().ᜀ(listFormat);
                }
                else
                {
                    listId = ((object)localCtx as DocumentStyleContext).ᜀ(listFormat);
                }
                listLevel = listFormat.ListLevelNumber;
            }
            else if (listFormat.IsEmptyList)
            {
                listId = 0;
                listLevel = 0;
            }
        }

        // Checked after the list step, so a list found on the owner does not count: a collection
        // holding only ignored keys writes nothing even when its paragraph is in a list.
        if (attributeCount == 0)
        {
            return false;
        }
        if (openElement)
        {
            // ᜊ is reached only after the count check, so a false result never leaves an unmatched
            // call that ApplyFormat would skip.
            writer.ᜊ(BookmarkStart.b("", stringKey));
        }
        // From here the order is fixed, and each local is passed to the writer whether or not it
        // was set.
        writer.ᜆ(BookmarkStart.b("", stringKey), styleId);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1050);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1040);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1060);
        // Frame 3 excludes frame 8, and frame 4 excludes frame 15: when the first of a pair is
        // present, the converted second is dropped.
        if (frame3 != null)
        {
            frame8 = null;
        }
        if (frame4 != null)
        {
            frame15 = null;
        }

        // Name/value pairs: even slots hold looked-up strings and odd slots the collected values,
        // with slot 29 left null.
        object[] frameValues = new object[30];
        frameValues[0] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[1] = frame21;
        frameValues[2] = BookmarkStart.b("", stringKey);
        frameValues[3] = frame20;
        frameValues[4] = BookmarkStart.b("", stringKey);
        frameValues[5] = frame17;
        frameValues[6] = BookmarkStart.b("", stringKey);
        frameValues[7] = frame6;
        frameValues[8] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[9] = frame7;
        frameValues[10] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[11] = frame9;
        frameValues[12] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[13] = frame16;
        frameValues[14] = BookmarkStart.b("", stringKey);
        frameValues[15] = frame18;
        frameValues[16] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[17] = frame12;
        frameValues[18] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[19] = frame11;
        frameValues[20] = BookmarkStart.b("", stringKey);
        frameValues[21] = frame3;
        frameValues[22] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[23] = frame8;
        frameValues[24] = BookmarkStart.b("", stringKey);
        frameValues[25] = frame4;
        frameValues[26] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[27] = frame15;
        frameValues[28] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        frameValues[29] = null;
        writer.ᜀ(BookmarkStart.b("", stringKey), frameValues);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1470);

        // A non-null level or id may come from the keys or from the list step; an empty list
        // counts as present because it sets both to 0.
        bool hasListLevel = listLevel != null;
        bool hasListId = listId != null;
        // These two values exist only outside strict mode and come from a direct cast of the
        // context to DocumentStyleContext, which throws for any other context type.
        string extraValue1 = isStrict ? null : ((DocumentStyleContext)(object)localCtx).exv();
        string extraValue2 = isStrict ? null : ((DocumentStyleContext)(object)localCtx).exw();
        // ᜅ() is tested again here; in revised mode listOverride stays null, so no override is
        // written.
        bool hasListOverride = listOverride != null ? listOverride.ᜅ() : false;
        // The group is written only when it has at least one member, and its ᜊ call is paired with
        // the ᜐ at its end.
        if (hasListLevel || hasListId || hasListOverride || extraValue1 != null || extraValue2 != null)
        {
            writer.ᜊ(isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey));
            if (hasListLevel)
            {
                writer.ᜁ(BookmarkStart.b("", stringKey), listLevel);
            }
            if (hasListId)
            {
                writer.ᜁ(isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey), listId);
            }
            if (extraValue1 != null)
            {
                writer.ᜆ(BookmarkStart.b("", stringKey), extraValue1);
            }
            if (extraValue2 != null)
            {
                writer.ᜆ(BookmarkStart.b("", stringKey), extraValue2);
            }
            if (hasListOverride)
            {
                writer.ᜀ(listOverride, localCtx.ᜃ());
            }
            writer.ᜐ();
        }

        writer.ᜁ(isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey), attr1130);
        // Border pairs in top, left, bottom, right order, followed by the borders from keys 1390
        // and 1400; isStrict is passed on to the writer.
        object[] borderValues = new object[12];
        borderValues[0] = BookmarkStart.b("", stringKey);
        borderValues[1] = topBorder;
        borderValues[2] = BookmarkStart.b("", stringKey);
        borderValues[3] = leftBorder;
        borderValues[4] = BookmarkStart.b("", stringKey);
        borderValues[5] = bottomBorder;
        borderValues[6] = BookmarkStart.b("", stringKey);
        borderValues[7] = rightBorder;
        borderValues[8] = BookmarkStart.b("", stringKey);
        borderValues[9] = border1390;
        borderValues[10] = BookmarkStart.b("", stringKey);
        borderValues[11] = border1400;
        writer.ᜀ(BookmarkStart.b("", stringKey), isStrict, borderValues);
        writer.ᜀ(shading);
        // Tabs come between shading and the remaining values; WriteTabs writes nothing for a null
        // or empty collection.
        WriteTabs(tabs, localCtx);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1410);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1070);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1080);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1090);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1100);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1240);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1250);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1560);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1270);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1260);

        // Values from keys 1200, 1220 and 1650 go through writer.ᜀ with 20f and those from 1205
        // and 1225 with 100f, while keys 1210 and 1230 and the line-spacing rule string are passed
        // unchanged.
        object[] spacingValues = new object[16];
        spacingValues[0] = BookmarkStart.b("", stringKey);
        spacingValues[1] = writer.ᜀ(attr1200, 20f);
        spacingValues[2] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        spacingValues[3] = writer.ᜀ(attr1205, 100f);
        spacingValues[4] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        spacingValues[5] = attr1210;
        spacingValues[6] = BookmarkStart.b("", stringKey);
        spacingValues[7] = writer.ᜀ(attr1220, 20f);
        spacingValues[8] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        spacingValues[9] = writer.ᜀ(attr1225, 100f);
        spacingValues[10] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        spacingValues[11] = attr1230;
        spacingValues[12] = BookmarkStart.b("", stringKey);
        spacingValues[13] = writer.ᜀ(attr1650, 20f);
        spacingValues[14] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        spacingValues[15] = lineSpacingRule;
        writer.ᜀ(BookmarkStart.b("", stringKey), spacingValues);

        // Keys 1160, 1150 and both halves of 1170 use the 20f factor, and keys 1165, 1155 and both
        // halves of 1175 use 100f; a negative 1170 value therefore ends up in slot 5 and a
        // non-negative one in slot 7.
        object[] indentValues = new object[16];
        indentValues[0] = BookmarkStart.b("", stringKey);
        indentValues[1] = writer.ᜀ(attr1160, 20f);
        indentValues[2] = BookmarkStart.b("", stringKey);
        indentValues[3] = writer.ᜀ(attr1150, 20f);
        indentValues[4] = BookmarkStart.b("", stringKey);
        indentValues[5] = writer.ᜀ(attr1170Negated, 20f);
        indentValues[6] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        indentValues[7] = writer.ᜀ(attr1170, 20f);
        indentValues[8] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        indentValues[9] = writer.ᜀ(attr1165, 100f);
        indentValues[10] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        indentValues[11] = writer.ᜀ(attr1155, 100f);
        indentValues[12] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        indentValues[13] = writer.ᜀ(attr1175Negated, 100f);
        indentValues[14] = isStrict ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
        indentValues[15] = writer.ᜀ(attr1175, 100f);
        writer.ᜀ(BookmarkStart.b("", stringKey), indentValues);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1022);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1660);
        writer.ᜆ(BookmarkStart.b("", stringKey), horizontalAlignment);
        writer.ᜆ(BookmarkStart.b("", stringKey), textDirection);
        writer.ᜆ(BookmarkStart.b("", stringKey), textAlignment);
        writer.ᜁ(BookmarkStart.b("", stringKey), attr1280);
        // Key 1145 is collected in both modes but written only in strict mode.
        if (isStrict)
        {
            writer.ᜁ(BookmarkStart.b("", stringKey), attr1145);
        }
        // Reaching here means at least one counted attribute, whether or not any written value was
        // non-null.
        return true;
    }

    /// <summary>
    /// Writes the tab stops between a ᜊ call and a ᜐ call; a null or empty collection returns with
    /// no writer calls.
    /// </summary>
    private static void WriteTabs(TabCollection wordTabCollection, DocumentWriter2 localCtx)
    {
        int stringKey = 14;
        if (wordTabCollection == null || wordTabCollection.Count == 0)
        {
            return;
        }
        IShapeWriter writer = localCtx.ᜁ();
        writer.ᜊ(BookmarkStart.b("", stringKey));
        for (int i = 0; i < wordTabCollection.Count; i++)
        {
            Tab tab = wordTabCollection[i];
            // Converted per tab with the context's strict flag; below, it is replaced by null when
            // it equals a looked-up string.
            string leader = sprᾞ.ᜀ(tab.TabLeader, localCtx.ᜂ());
            // Position is multiplied by 20 before rounding and clamping, and DeletePosition is
            // rounded and clamped as it is. A Position of 36f gives 720, and any result below
            // MinTabPosition becomes -31680. Convert.ToInt32 rounds to the nearest integer, with
            // halves going to even.
            int position = Math.Max(Convert.ToInt32(tab.Position * 20f), MinTabPosition);
            int deletePosition = Math.Max(Convert.ToInt32(tab.DeletePosition), MinTabPosition);
            // A tab at position 0 with a nonzero delete position is written as an entry that
            // carries the delete position and no justification. Every other tab, including one at
            // 0 with no delete position, is written with its justification and its scaled
            // position.
            if (tab.Position == 0f && tab.DeletePosition != 0f)
            {
                object[] clearValues = new object[6];
                clearValues[0] = BookmarkStart.b("", stringKey);
                clearValues[1] = BookmarkStart.b("", stringKey);
                clearValues[2] = BookmarkStart.b("", stringKey);
                clearValues[3] = leader != BookmarkStart.b("", stringKey) ? leader : null;
                clearValues[4] = BookmarkStart.b("", stringKey);
                clearValues[5] = deletePosition;
                writer.ᜀ(BookmarkStart.b("", stringKey), clearValues);
            }
            else
            {
                object[] tabValues = new object[6];
                tabValues[0] = BookmarkStart.b("", stringKey);
                tabValues[1] = sprᾞ.ᜀ(tab.Justification, localCtx.ᜂ());
                tabValues[2] = BookmarkStart.b("", stringKey);
                tabValues[3] = leader != BookmarkStart.b("", stringKey) ? leader : null;
                tabValues[4] = BookmarkStart.b("", stringKey);
                tabValues[5] = position;
                writer.ᜀ(BookmarkStart.b("", stringKey), tabValues);
            }
        }
        // Called once after all tabs, pairing with the ᜊ call before the loop.
        writer.ᜐ();
    }
}
