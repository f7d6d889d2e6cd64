/*
 * Writes table row and cell formatting as XML through the shared writer field, looking up each
 * element's or attribute's namespace in namespaceMap by key. Each method reads one formatting
 * object and writes nothing, one element, or an element whose attributes come from that object.
 * The four Write…Position and Write…Relation helpers write only attributes, so they must run while
 * an element is open, as they do inside WriteTablePositioning before its WriteEndElement. Lengths
 * are multiplied by 20 and passed to RoundToIntegerString, and percentages are multiplied by 50.
 * Whether a value is skipped when it is unset, zero or negative depends on the method.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentExporter : IDisposable
{
    #region Methods

    /// <summary>
    /// Writes up to four elements with the same name, in the order top, left, bottom, right. A side
    /// is written only when its value is zero or more and the padding reports that side's key as
    /// set, so -1 or an unset key writes nothing for that side. Each element carries the value
    /// times 20 and a fixed type string, for example Top = 5.4 becomes 108. The right side's type
    /// string differs from the other three.
    /// </summary>
    void WriteCellPadding(Paddings margins)
    {
        if (margins.Top >= 0f && margins.HasKey(2))
        {
            writer.WriteStartElement(BookmarkStart.b("ᠨ模⌬튮啰䔲伴嘶媸怺若㤼儾漼⭾␀㜂", 32), namespaceMap[BookmarkStart.b("ⴸ㔺觼敾䈀挂舄䰆᠈匊툌鉎雐ူ", 48)]);
            writer.WriteAttributeString(BookmarkStart.b("㐸唺䋼䡾䫀", 55), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], RoundToIntegerString(margins.Top * 20F));
            writer.WriteAttributeString(BookmarkStart.b("ὸὺܼ六ᴄ偆箈ᜊ돌缎ﴐ͒칔", 29), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], BookmarkStart.b("㐸䐺", 30));
            writer.WriteEndElement();
        }
        if (margins.Left >= 0f && margins.HasKey(1))
        {
            writer.WriteStartElement(BookmarkStart.b("ᠨ模⌬튮啰䔲伴嘶媸怺若㤼儾漼⭾␀㜂", 32), namespaceMap[BookmarkStart.b("ⴸ㔺觼敾䈀挂舄䰆᠈匊툌鉎雐ူ", 48)]);
            writer.WriteAttributeString(BookmarkStart.b("㐸唺䋼䡾䫀", 55), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], RoundToIntegerString(margins.Left * 20F));
            writer.WriteAttributeString(BookmarkStart.b("ὸὺܼ六ᴄ偆箈ᜊ돌缎ﴐ͒칔", 29), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], BookmarkStart.b("㤸㴺⤼ᐾ", 63));
            writer.WriteEndElement();
        }
        if (margins.Bottom >= 0f && margins.HasKey(3))
        {
            writer.WriteStartElement(BookmarkStart.b("ᠨ模⌬튮啰䔲伴嘶媸怺若㤼儾漼⭾␀㜂", 32), namespaceMap[BookmarkStart.b("ⴸ㔺觼敾䈀挂舄䰆᠈匊툌鉎雐ူ", 48)]);
            writer.WriteAttributeString(BookmarkStart.b("㐸唺䋼䡾䫀", 55), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], RoundToIntegerString(margins.Bottom * 20F));
            writer.WriteAttributeString(BookmarkStart.b("ὸὺܼ六ᴄ偆箈ᜊ돌缎ﴐ͒칔", 29), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], BookmarkStart.b("㤸㴺⤼ᐾ", 63));
            writer.WriteEndElement();
        }
        if (margins.Right >= 0f && margins.HasKey(4))
        {
            writer.WriteStartElement(BookmarkStart.b("ᠨ模⌬튮啰䔲伴嘶媸怺若㤼儾漼⭾␀㜂", 32), namespaceMap[BookmarkStart.b("ⴸ㔺觼敾䈀挂舄䰆᠈匊툌鉎雐ူ", 48)]);
            writer.WriteAttributeString(BookmarkStart.b("㐸唺䋼䡾䫀", 55), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], RoundToIntegerString(margins.Right * 20F));
            writer.WriteAttributeString(BookmarkStart.b("ὸὺܼ六ᴄ偆箈ᜊ돌缎ﴐ͒칔", 29), namespaceMap[BookmarkStart.b("⤸嵺帼꨾贀䔂致漆椈弊䌌根萒", 0)], BookmarkStart.b("⠸㸺㜼㌾歀", 99));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes a single element only when LayoutType equals the enum's default value. Any other
    /// layout type writes nothing.
    /// </summary>
    void WriteRowOptions(RowFormat format, Table ownerTable)
    {
        if (format.LayoutType == default(LayoutType))
        {
            writer.WriteStartElement(BookmarkStart.b("稠珢ẤԦ孨絪汬穮渰䤲欴祶޸Ჺ夼签Ⰾ拀ಂ缄絆᠈絊ǌ笎", 71), namespaceMap[BookmarkStart.b("Ⰸ਺嘼崾稀𑂂äᘆᐈᰊðà", 49)]);
            writer.WriteAttributeString(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)], BookmarkStart.b("", 18));
            writer.WriteEndElement();
        }
    }

    void WriteRowBackground(RowFormat format)
    {
        // The element is written if either of the two value keys is set, even when only the
        // texture is present and the color is empty.
        if (format.HasValue(108) || format.HasValue(110))
        {
            writer.WriteStartElement(BookmarkStart.b("ᠨ泪⡬욮嚰䔲俴嘶㩸怺ꩼ儾漼⭾␀㜂", 32), namespaceMap[BookmarkStart.b("⨸਺唼椾ᜀ适臄夆伈⬊䐌役", 24)]);
            // An empty color cannot go through ColorToRgbString, so a fixed string is written in
            // its place.
            if (format.BackColor == Color.Empty)
            {
                writer.WriteAttributeString(BookmarkStart.b("䀸䈺䀼᤾䀀ˆ倄帆倈㜊戌す圐䥒嵔릖天", 46), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], BookmarkStart.b("㸸䨺", 60));
            }
            else
            {
                writer.WriteAttributeString(BookmarkStart.b("䀸䈺䀼᤾䀀ˆ倄帆倈㜊戌す圐䥒嵔릖天", 46), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], ColorToRgbString(format.BackColor));
            }

            string type = TextureStyleName(format.TextureStyle);

            // This overload takes a prefix, a local name and a namespace, so the texture name is
            // written as a prefixed attribute in the element's own namespace.
            writer.WriteAttributeString(BookmarkStart.b("⤸怺笼㨾怀", 62), BookmarkStart.b("⨸䐺꠼Ⱦ帀匂ᤄ儆䰈ꤊ鈌૎", 17), namespaceMap[BookmarkStart.b("⨸਺唼椾ᜀ适臄夆伈⬊䐌役", 24)], type);

            writer.WriteEndElement();
        }
    }

    void WriteRowBorders(RowFormat format)
    {
        // Always written, even with no borders set. ApplyBorders receives the border collection
        // and the value 8 and writes into this open element, so it must run between the start and
        // the end calls.
        writer.WriteStartElement(BookmarkStart.b("缠炢冤度⨨漪庬崮䄰碲収ᤶΤڤЦ", 107), namespaceMap[BookmarkStart.b("Ⰸਬ∮礰␲汴戶菸猺嘼‾㈀⨂嘄䬆ᜈ尊希", 88)]);
        ApplyBorders(format.Borders, 8);
        writer.WriteEndElement();
    }

    void WriteRowIndent(RowFormat format)
    {
        // A zero indent writes nothing. Only non-zero indents reach the branch below.
        if (format.RowIndent != 0f)
        {
            writer.WriteStartElement(BookmarkStart.b("ᠨ漪愬踮倰䠲俴嘶瑸怺漼倾稀⤂萄織䤈", 72), namespaceMap[BookmarkStart.b("Ⰸ਺嘼崾稀𑂂䴄䜆弈", 34)]);

            int value;
            if (format.HasKey(4340) || format.RowIndent != 0f)
            {
                // Math.Round uses banker's rounding by default, so 1.5 gives 30 and 0.025 gives
                // 0.5, which rounds to 0.
                value = (int)Math.Round(format.RowIndent * 20f);
            }
            else
            {
                value = (int)Math.Round(format.LeftIndent * 20f);
            }
            writer.WriteAttributeString(BookmarkStart.b("ऀট琼Ⰶ॥ëஶಸặداቼ聾ऀট琼Ⰶ॥ëஶಸặداቼ聾", 118), namespaceMap[BookmarkStart.b("⤸怺笼㨾怀", 62)], value.ToString());
            writer.WriteAttributeString(BookmarkStart.b("ऀট琼Ⰶ॥ëஶಸặداቼ聾ऀট琼Ⰶ॥ëஶಸặداቼ聾", 118), namespaceMap[BookmarkStart.b("⤸怺笼㨾怀", 62)], BookmarkStart.b("䤸债Ӽ帾", 92));

            writer.WriteEndElement();
        }
    }

    void WriteCellSpacing(RowFormat format)
    {
        // Any value above -1 passes, including fractions between -1 and 0. For example, -0.5
        // passes and is written as -10, while exactly -1 skips the element.
        if (-1 < format.CellSpacingEx)
        {
            writer.WriteStartElement(BookmarkStart.b("ᠨ泪⡬욮嚰䔲俴嘶㩸怺㎼儾渀㓂␄", 29), namespaceMap[BookmarkStart.b("⨸਺唼椾䔀舂锄䈆愈䄊", 56)]);

            writer.WriteAttributeString(BookmarkStart.b("䀸䀺", 5), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], RoundToIntegerString(format.CellSpacingEx * 20F));
            writer.WriteAttributeString(BookmarkStart.b("䠸䨺䠼䐾㠀堂䈄匆合鐊唌ᰎ鬐", 11), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], BookmarkStart.b("࠸࠺᜼ᐾ", 60));

            writer.WriteEndElement();
        }
    }

    void WritePreferredWidth(PreferredWidth width)
    {
        string unit;

        // The element is always opened and closed. A width type with no matching case gets no
        // attributes.
        writer.WriteStartElement(BookmarkStart.b("먠兢쵤䈦楨潪氬紮樰渲⡴⭶倸栺漼Ⰾ─繂祄眆㌈", 78), namespaceMap[BookmarkStart.b("⠘강璜䄞ퟠㄢ洤㤦䄨堪瀬", 61)]);
        FtsWidth type = width.GetWidthType();

        switch (type)
        {
            // None and Auto share one branch that writes two fixed strings, so the stored width
            // number is ignored for both.
            case FtsWidth.None:
            case FtsWidth.Auto:
                writer.WriteAttributeString(BookmarkStart.b("永栺縼氾刀崂⨄", 83), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], BookmarkStart.b("㘸꨺ᄼ戾年", 53));
                writer.WriteAttributeString(BookmarkStart.b("脸樺祼倾᠀戂伄䠆匈ㄊᤌ䜎鰐ᔒ", 103), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], BookmarkStart.b("⤸樺礼ꐾ怀", 34));
                break;
            case FtsWidth.Percentage:
                unit = BookmarkStart.b("稸示縼⼾圀", 91);
                // Percentages are multiplied by 50, so 40 is written as 2000.
                writer.WriteAttributeString(BookmarkStart.b("永栺縼氾刀崂⨄", 83), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], RoundToIntegerString(width.GetWidth() * 50f));
                writer.WriteAttributeString(BookmarkStart.b("脸樺祼倾᠀戂伄䠆匈ㄊᤌ䜎鰐ᔒ", 103), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], unit);
                break;
            case FtsWidth.Point:
                unit = BookmarkStart.b("尸紺漼", 11);
                // Point widths are passed to RoundToIntegerString without scaling, unlike the
                // other lengths in this class.
                writer.WriteAttributeString(BookmarkStart.b("永栺縼氾刀崂⨄", 83), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], RoundToIntegerString(width.GetWidth()));
                writer.WriteAttributeString(BookmarkStart.b("脸樺祼倾᠀戂伄䠆匈ㄊᤌ䜎鰐ᔒ", 103), namespaceMap[BookmarkStart.b("⤸樺笼㔾", 22)], unit);
                break;
        }

        writer.WriteEndElement();
    }

    void WriteRowAlignment(RowFormat format)
    {
        // When Bidi is set, an empty marker element is written before the alignment element.
        // Otherwise nothing is written here.
        if (format.Bidi)
        {
            writer.WriteStartElement(BookmarkStart.b("尠瀢縤渦渨渪第筮礰趲縴뉶蹸䀺ꬼ䐾ཀྂ", 88), namespaceMap[BookmarkStart.b("⠘강璜䄞ퟠㄢ洤㤦䄨堪瀬", 61)]);
            writer.WriteEndElement();
        }

        // The alignment element is always written. Center and Right have their own strings, and
        // every other value, including Left, takes the default case.
        writer.WriteStartElement(BookmarkStart.b("尠瀢縤渦渨渪第筮礰趲縴㱶圸䠺格㈾歀", 98), namespaceMap[BookmarkStart.b("⤸ീ䌼椾▀̂䌄灈缊界㐎鬐園", 125)]);

        RowAlignment alignment = format.HorizontalAlignment;
        switch (alignment)
        {
            case RowAlignment.Center:
                writer.WriteAttributeString(BookmarkStart.b("⤸宺紼䀾Ⴀ", 27), BookmarkStart.b("稸示縼伾ↀ䴂", 91), namespaceMap[BookmarkStart.b("⤸ീ䌼椾▀̂䌄灈缊界㐎鬐園", 125)], BookmarkStart.b("⨸਺唼椾ᜀ湂䜄嬆᠈㤊旌‎䈐뼒س", 104));
                break;
            case RowAlignment.Right:
                writer.WriteAttributeString(BookmarkStart.b("⤸宺紼䀾Ⴀ", 27), BookmarkStart.b("稸示縼伾ↀ䴂", 91), namespaceMap[BookmarkStart.b("⤸ീ䌼椾▀̂䌄灈缊界㐎鬐園", 125)], BookmarkStart.b("Ⰸ਺嘼崾稀𑂂ࠄ縆專砊至", 75));
                break;
            default:
                writer.WriteAttributeString(BookmarkStart.b("⤸宺紼䀾Ⴀ", 27), BookmarkStart.b("稸示縼伾ↀ䴂", 91), namespaceMap[BookmarkStart.b("⤸ീ䌼椾▀̂䌄灈缊界㐎鬐園", 125)], BookmarkStart.b("㔸琺꘼椾鰀", 4));
                break;
        }

        writer.WriteEndElement();
    }

    void WriteTablePositioning(RowFormat.TablePositioning format)
    {
        writer.WriteStartElement(BookmarkStart.b("尠堢縤瀦瀨抪簬礮渰瘲縴Ͷոغ饼ࢾⴀ", 30), namespaceMap[BookmarkStart.b("Ⰸ਺嘼崾稀𑂂ࠄ縆專砊至", 75)]);
        string value = null;
        // The horizontal and vertical positions are written only when their value keys are set, so
        // a stored 0 that was set explicitly is still written.
        if (format.HasValue(61))
        {
            value = RoundToIntegerString(format.HorizPositionEx * 20f);
            writer.WriteAttributeString(BookmarkStart.b("◊倸娺瘼㌾㨀", 110), namespaceMap[BookmarkStart.b("勠", 29)], value);
        }
        if (format.HasValue(62))
        {
            value = RoundToIntegerString(format.VertPositionEx * 20f);
            writer.WriteAttributeString(BookmarkStart.b("㰸㬺ト갾一廂", 39), namespaceMap[BookmarkStart.b("ᤸ液", 40)], value);
        }
        // Top and bottom distances are skipped when zero, but left and right below are always
        // written, so a zero left distance is written as "0".
        if (format.DistanceFromTop != 0f)
        {
            value = RoundToIntegerString(format.DistanceFromTop * 20f);
            writer.WriteAttributeString(BookmarkStart.b("漲椸怺績", 51), namespaceMap[BookmarkStart.b("砠", 8)], value);
        }
        if (format.DistanceFromBottom != 0f)
        {
            value = RoundToIntegerString(format.DistanceFromBottom * 20f);
            writer.WriteAttributeString(BookmarkStart.b("◊伸㴺椼渾", 96), namespaceMap[BookmarkStart.b("勠", 29)], value);
        }
        value = RoundToIntegerString(format.DistanceFromLeft * 20f);
        writer.WriteAttributeString(BookmarkStart.b("漲椸怺績", 51), namespaceMap[BookmarkStart.b("勠", 29)], value);
        value = RoundToIntegerString(format.DistanceFromRight * 20f);
        writer.WriteAttributeString(BookmarkStart.b("◊倸唺漼䐾", 95), namespaceMap[BookmarkStart.b("勠", 29)], value);
        // The helpers add more attributes to this still-open element. The vertical relation is
        // always written. The horizontal relation is written only when it differs from its
        // default, the horizontal position only when it is not Left, and the vertical position
        // only when it differs from its default. All of them must come before WriteEndElement.
        WriteVerticalRelation(format.VertRelationTo);
        if (format.HorizRelationTo != default(HorizontalRelation))
        {
            WriteHorizontalRelation(format.HorizRelationTo);
        }
        if (HorizontalPosition.Left != format.HorizPositionAbs)
        {
            WriteHorizontalPosition(format.HorizPositionAbs);
        }
        if (format.VertPositionAbs != default(VerticalPosition))
        {
            WriteVerticalPosition(format.VertPositionAbs);
        }
        writer.WriteEndElement();

        // After the positioning element is closed, a separate sibling element is written only when
        // TableOverlap is false.
        if (!format.TableOverlap)
        {
            writer.WriteStartElement(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
            writer.WriteAttributeString(BookmarkStart.b("眸崺緼갾ᄀ", 69), namespaceMap[BookmarkStart.b("⤸醺笼稾⼀", 47)], BookmarkStart.b("⤸覺昼ᠾ堀", 57));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one attribute on the element the caller has open. Center, Right, Inside and Outside
    /// each map to a string. Left and any other value leave value null and still reach
    /// WriteAttributeString, but WriteTablePositioning never calls this for Left.
    /// </summary>
    void WriteHorizontalPosition(HorizontalPosition hposition)
    {
        string value = null;

        switch (hposition)
        {
            case HorizontalPosition.Center:
                value = BookmarkStart.b("㗸唺", 50);
                break;
            case HorizontalPosition.Right:
                value = BookmarkStart.b("笠ǢŤ", 46);
                break;
            case HorizontalPosition.Inside:
                value = BookmarkStart.b("縠ĢĤƶȼɾ", 78);
                break;
            case HorizontalPosition.Outside:
                value = BookmarkStart.b("⤸怺笼㨾怀吂漄䬆䀈", 63);
                break;
        }
        writer.WriteAttributeString(BookmarkStart.b("⤸貺簼倾᠀戂伄䠆匈ㄊᤌ䜎鰐ᔒ", 20), namespaceMap[BookmarkStart.b("", 0)], value);
    }

    /// <summary>
    /// Writes one attribute on the caller's open element. Top, Center, Bottom, Inside and Outside
    /// each map to a string, and any other value leaves value null. WriteTablePositioning calls
    /// this only when the position differs from the enum default.
    /// </summary>
    void WriteVerticalPosition(VerticalPosition vposition)
    {
        string value = null;

        switch (vposition)
        {
            case VerticalPosition.Top:
                value = BookmarkStart.b("⠠ᤢȤ", 0);
                break;
            case VerticalPosition.Center:
                value = BookmarkStart.b("徠昢", 63);
                break;
            case VerticalPosition.Bottom:
                value = BookmarkStart.b("㐠Ⰴ", 40);
                break;
            case VerticalPosition.Inside:
                value = BookmarkStart.b("㬠㈢户漪第", 98);
                break;
            case VerticalPosition.Outside:
                value = BookmarkStart.b("ⴠ搢⸤건嵨昪挬", 63);
                break;
        }
        writer.WriteAttributeString(BookmarkStart.b("嘀媢脤Ƕ", 6), namespaceMap[BookmarkStart.b("", 13)], value);
    }

    /// <summary>
    /// Writes one attribute on the caller's open element. Margin, Page and Column each map to a
    /// string, and any other value leaves value null. WriteTablePositioning calls this only for
    /// non-default relations.
    /// </summary>
    void WriteHorizontalRelation(HorizontalRelation relation)
    {
        string value = null;
        switch (relation)
        {
            case HorizontalRelation.Margin:
                value = BookmarkStart.b("㤠簢紤紦紨긬縮簰絲ࡴ", 73);
                break;
            case HorizontalRelation.Page:
                value = BookmarkStart.b("㔠索綤簦笨縪簬簮細簲絴粶簸଺", 119);
                break;
            case HorizontalRelation.Column:
                value = BookmarkStart.b("㌠圢甤符䴨匪廬刮翰⤲琴然眸紺", 14);
                break;
        }
        writer.WriteAttributeString(BookmarkStart.b("⤸樺笼㔾", 10), namespaceMap[BookmarkStart.b("", 15)], value);
    }

    /// <summary>
    /// Writes one attribute on the caller's open element. Margin, Page and Paragraph each map to a
    /// string, and any other value leaves value null. WriteTablePositioning calls this for every
    /// table, so a value outside those three reaches WriteAttributeString with null.
    /// </summary>
    void WriteVerticalRelation(VerticalRelation relation)
    {
        string value = null;
        switch (relation)
        {
            case VerticalRelation.Margin:
                value = BookmarkStart.b("㈠簢紤紦紨드簬紮笰裲稴", 123);
                break;
            case VerticalRelation.Page:
                value = BookmarkStart.b("⬠漢簤紦滦㸨簪簬纮现進", 93);
                break;
            case VerticalRelation.Paragraph:
                value = BookmarkStart.b("ⴠ漢簤翦紨司簬庮縰繲䈴紶೸栺縼⼾", 25);
                break;
        }
        writer.WriteAttributeString(BookmarkStart.b("⤸蔺簼倾᠀戂伄䠆匈ㄊᤌ䜎鰐ᔒ", 126), namespaceMap[BookmarkStart.b("", 18)], value);
    }

    #endregion
}
