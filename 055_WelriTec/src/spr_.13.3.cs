/*
 * Writes paragraph frame, drop-cap and border formatting as XML through the shared xmlWriter
 * field. WriteFrameProperties opens one element, adds an attribute for each frame or drop-cap
 * property that HasValue reports for its numeric key, then closes the element. WriteBorder writes
 * one border element under a name the caller chooses. Both expect xmlWriter to be at a point where
 * a new element may start. Numbers go through ToRoundedString, and enum values are written as
 * their lowercase names.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprọ : IDisposable
{
    private void WriteFrameProperties(ParagraphFormat A_0, bool A_1)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("胰育脴肶脸聺肾胼胼肶肺肼聸脸", 4), BookmarkStart.b("脠肼育肾腮臚育肆聪肞腴膆", 4));
        // The drop-cap attribute needs both key 1440 and a position other than None; Normal and
        // every other position each map to one fixed value.
        if (A_0.HasValue(1440) && A_0.DropCapPosition != DropCapPosition.None)
        {
            string text2;
            if (A_0.DropCapPosition == DropCapPosition.Normal)
            {
                text2 = BookmarkStart.b("", 4);
            }
            else
            {
                text2 = BookmarkStart.b("胳脋膴脋聸肹肺脡肶肱聙", 4);
            }
            string text3 = BookmarkStart.b("膗肽膚膔脌胸脚胦脝肚脰胙", 4);
            xmlWriter.WriteAttributeString(text3, BookmarkStart.b("", 4), BookmarkStart.b("膊膁膝膐腑聼脞聹胞", 4), text2);
        }
        // A line count of 1 or less writes nothing, so 3 writes "3" but 1 is left out.
        if (A_0.HasValue(1450) && A_0.DropCapLinesToDrop > 1)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("陼限隂隂陓姕限陷陎", 4), BookmarkStart.b("", 4), BookmarkStart.b("陿陔姡陊陘", 4), A_0.DropCapLinesToDrop.ToString());
        }
        if (A_0.HasValue(72))
        {
            // The vertical anchor is written whenever key 72 is set, but the horizontal anchor
            // falls back to a fixed value when FrameHorizontalPos is 0.
            FrameVertAnchor frameVertAnchor = (FrameVertAnchor)A_0.FrameVerticalPos;
            xmlWriter.WriteAttributeString(BookmarkStart.b("腊脭脁腖肩脁聚聰膳膟脉聬脀肌", 4), BookmarkStart.b("", 4), BookmarkStart.b("腍脵脵隠", 4), frameVertAnchor.ToString().ToLower());
            string text;
            if (A_0.FrameHorizontalPos != 0)
            {
                FrameHorzAnchor frameHorzAnchor = (FrameHorzAnchor)A_0.FrameHorizontalPos;
                text = frameHorzAnchor.ToString().ToLower();
            }
            else
            {
                text = BookmarkStart.b("", 4);
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("胬脠脟脌腝肜肾肜腩肫肾肜胿腅肎聅肊聓肭膈聏", 4), BookmarkStart.b("", 4), BookmarkStart.b("聇脶隠", 4), text);
        }
        if (A_0.HasValue(73))
        {
            // The values 0, -4, -8, -12 and -16 are read as alignment codes and written as enum
            // names; any other value is a plain offset, so -8 writes a name while 120 writes the
            // rounded number 120.
            if (A_0.FrameX == 0 || A_0.FrameX == -4 || A_0.FrameX == -8 || A_0.FrameX == -12 || A_0.FrameX == -16)
            {
                PageNumberAlignment pageNumberAlignment = (PageNumberAlignment)A_0.FrameX;
                xmlWriter.WriteAttributeString(BookmarkStart.b("聇脶隠", 4), BookmarkStart.b("", 4), BookmarkStart.b("聅脟脠脌肾脁膄肢育聙腁腅", 4), pageNumberAlignment.ToString().ToLower());
            }
            else
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("陝陛陥腝", 4), BookmarkStart.b("", 4), BookmarkStart.b("聟脹隠", 4), ToRoundedString((float)A_0.FrameX));
            }
        }
        if (A_0.HasValue(74))
        {
            // The same split as for X, with -20 as one more alignment code, cast to
            // FrameVerticalAlign.
            if (A_0.FrameY == 0 || A_0.FrameY == -4 || A_0.FrameY == -8 || A_0.FrameY == -12 || A_0.FrameY == -16 || A_0.FrameY == -20)
            {
                FrameVerticalAlign frameVerticalAlign = (FrameVerticalAlign)A_0.FrameY;
                xmlWriter.WriteAttributeString(BookmarkStart.b("胼脦膶脐腃", 4), BookmarkStart.b("", 4), BookmarkStart.b("腋脌脢肚膚", 4), frameVerticalAlign.ToString().ToLower());
            }
            else
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("胮脵膶脐腃隐", 4), BookmarkStart.b("", 4), BookmarkStart.b("脼肚膚", 4), ToRoundedString((float)A_0.FrameY));
            }
        }
        // A width of 0 writes no attribute even when key 76 is set.
        if (A_0.HasValue(76) && A_0.FrameWidth != 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("聩脉腭腴脠肼聹脂聰脴肴聺脌隠", 4), BookmarkStart.b("", 4), BookmarkStart.b("脼肚膚", 4), ToRoundedString((float)A_0.FrameWidth));
        }
        if (A_0.HasValue(77) && A_0.FrameHeight != 0)
        {
            // FrameHeight is packed, with the high bit marking an exact height and the low 15 bits
            // giving its size: 0x8168 writes 360 as exact, while 0x0168 writes 360 plus the extra
            // attribute below.
            ushort height = (ushort)A_0.FrameHeight;
            bool isExact = (height & 0x8000) != 0;
            float value = height & 0x7FFF;
            xmlWriter.WriteAttributeString(BookmarkStart.b("胼脦膶脐腃", 4), BookmarkStart.b("", 4), BookmarkStart.b("脼肚膚", 4), ToRoundedString(value));
            if (!isExact)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("胩脭腈腚脀", 4), BookmarkStart.b("", 4), BookmarkStart.b("膍膔膂脄腕", 4), BookmarkStart.b("", 4));
            }
        }
        string attribute = string.Empty;
        // The wrap type is read without a HasValue check; an enum value not listed here leaves
        // attribute empty.
        FrameTextWrap wrapType = A_0.FrameWrapType;
        switch (wrapType)
        {
            case FrameTextWrap.Auto:
                attribute = BookmarkStart.b("", 4);
                break;
            case FrameTextWrap.NotBeside:
                attribute = BookmarkStart.b("隴隶陊陦陈陲陆隄陠隚隄陮隖隚陊陳险陽陏陰陙", 4);
                break;
            case FrameTextWrap.Around:
                attribute = BookmarkStart.b("陜隴隉陦陈陲陆隄陠隚隄陮隖隚陊陳险陽陏陭陨隞", 4);
                break;
            case FrameTextWrap.None:
                attribute = BookmarkStart.b("陜隴隉陦陈陲陆隄陠隚隄陮隖隚陊陳险陽陏隗", 4);
                break;
            case FrameTextWrap.Tight:
                attribute = BookmarkStart.b("陜隴隉陦陈陲陆隄陠隚隄陮隖隚陊陳险陽陏陘陏隭", 4);
                break;
            case FrameTextWrap.Through:
                attribute = BookmarkStart.b("隴隶陊陦陈陲陆隄陠隚隄陮隖隚陊陳险陽陏階陲", 4);
                break;
        }
        // Auto gets the same value as this comparison, so it writes no attribute, and neither does
        // an empty value. This call uses the three-argument overload, which takes a local name, a
        // namespace and a value.
        if (!string.IsNullOrEmpty(attribute) && attribute != BookmarkStart.b("", 4))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("陕陑陸陳陙", 4), BookmarkStart.b("", 4), attribute);
        }
        // The horizontal and vertical distances from text are each gated by their own key and
        // rounded.
        if (A_0.HasValue(83))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("膞膃膉膌脂膲膟肗膍肦膽脒膊被肆", 4), BookmarkStart.b("", 4), BookmarkStart.b("膘膠膌脎肰腮肘", 4), ToRoundedString((float)A_0.FrameHorizontalDistanceFromText));
        }
        if (A_0.HasValue(84))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("膞膃膉膌脂股腙膮腿脆膷", 4), BookmarkStart.b("", 4), BookmarkStart.b("膦脇脵腳胫脏", 4), ToRoundedString((float)A_0.FrameVerticalDistanceFromText));
        }
        if (A_0.HasValue(91))
        {
            string text4;
            if (A_0.FrameAnchorLock)
            {
                text4 = BookmarkStart.b("", 4);
            }
            else
            {
                text4 = BookmarkStart.b("", 4);
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("胲脟腛肢腃脔聙肮育聂聲聱胝", 4), BookmarkStart.b("", 4), BookmarkStart.b("聋脸聓胘脀脊聚", 4), text4);
        }
        // No earlier return exists, so every call closes the element it opened.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// A_1 names the element, and A_2 scales LineWidth before it is cut to an int: a width of 0.75
    /// with A_2 of 8 gives 6, while 0.5 with 3 gives 1.5, which truncates to 1.
    /// </summary>
    private void WriteBorder(Border A_0, string A_1, int A_2)
    {
        xmlWriter.WriteStartElement(A_1, BookmarkStart.b("", 4));
        BorderStyle borderType = A_0.BorderType;
        int num = (int)((float)A_0.LineWidth * A_2);
        float space = A_0.Space;
        // A cleared border writes a single attribute and closes at once, with no width, space,
        // color or shadow.
        if (borderType == BorderStyle.Cleared)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            xmlWriter.WriteEndElement();
            return;
        }
        // The attributes follow a fixed order: style, width, space, color, then an optional
        // shadow.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4), ToBorderStyleName(borderType));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), num.ToString());
        // Space is written with plain float ToString instead of ToRoundedString.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), space.ToString());
        Color color = A_0.Color;
        // A custom RGB value is used only when the color is neither empty nor black; both of those
        // get one fixed value instead.
        if (!color.IsEmpty && A_0.Color != Color.Black)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), ToRgbString(A_0.Color));
        }
        else
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        }
        // The shadow attribute appears only when Shadow is true, just before the element closes.
        if (A_0.Shadow)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        }
        xmlWriter.WriteEndElement();
    }
}
