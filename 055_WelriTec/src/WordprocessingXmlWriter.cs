/*
 * Writes one picture into the XML output, as nested elements built through the shared xmlWriter.
 * WritePicture2 fetches the picture's relationship id and gives the picture a new ShapeId before
 * writing. It then writes a non-visual block, followed by a fill block. The fill block holds the
 * image reference, the optional alpha, brightness/contrast, chroma-key and crop settings, and a
 * stretch element. A shape-properties block with the computed size and an optional border comes
 * last. ConvertLineCap and ConvertLineJoin map the enum values to output strings through
 * BookmarkStart.b.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.DataStreamParser.Word97;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordprocessingXmlWriter : IDisposable
{
    private void WritePicture2(DocPicture picture)
    {
        Color chromaKey;
        string relationId;
        string colorHex;
        int cropLeft;
        int cropTop;
        int cropRight;
        int cropBottom;
        int width;
        int height;
        float alpha;
        float brightness;
        float contrast;
        chromaKey = new Color();
        relationId = string.Empty;
        // The relationship id is fetched before any XML is written, because the image reference
        // element further down needs it.
        relationId = GetPictureRelationId(picture, false, null);
        // This assigns a new number to the picture itself and does not only read it, so each call
        // changes picture.ShapeId and uses up one number from NextBookmarkNumber.
        picture.ShapeId = NextBookmarkNumber();
        xmlWriter.WriteStartElement(BookmarkStart.b("鴼鴫鴪鴧鵣鴤鴩鴨", 13), BookmarkStart.b("鴼鴫鴪鴧鵣鴤鴩鴨", 13), BookmarkStart.b("鴵鵀鴶鴪鵄鵓鴪鴲", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("鴼鴫鴪鴧鵣鴤鴩鴨", 13), picture.ShapeId.ToString());
        xmlWriter.WriteAttributeString(BookmarkStart.b("鴫鴪鴧鵣鴤鴩鴨", 13), "");
        // The second write of this attribute only happens when AlternativeText is not null; the
        // line above always writes it with an empty value.
        if (picture.AlternativeText != null)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("鴫鴪鴧鵣鴤鴩鴨", 13), picture.AlternativeText);
        }

        WriteNonVisualPictureProperties(picture);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("牫牰牭牲牫牰牧乪", 13), BookmarkStart.b("牫牰牭牲牫牰牧乪", 13), BookmarkStart.b("牡牟牸牧牴", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("牡牟牸牧牴", 13), BookmarkStart.b("牡牟牸牧牴", 13), BookmarkStart.b("牡牟牸牧牴", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("牼牫牭牧牰牤牳牯牼牴牰", 13), BookmarkStart.b("牳牦牦牦牥牮痩卂區华卆卒", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), "");
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), "");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13), relationId);

        // Alpha is written only for values from 0 up to but not including 100, so 100 or any
        // negative value gives no element. For example, 40 becomes 40 * 1000 = 40000.
        if (picture.AlphaModFix >= 0 && picture.AlphaModFix < 100)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("鵄鴧鴰鳘鵊鴨鳘鶄鵋鴨鳘鶛鵠鵄鴶鴪", 13), BookmarkStart.b("鵄鴧鴰鳘鵊鴨鳘鶄鵋鴨鳘鶛鵠鵄鴶鴪", 13), BookmarkStart.b("鵄鴧鴰鳘鵊鴨鳘鶄鵋鴨鳘鶛鵠鵄鴶鴪", 13));
            alpha = picture.AlphaModFix * 1000;
            xmlWriter.WriteAttributeString(BookmarkStart.b("鵊鵓鵃鳋鴨鵀鵀鳋鵄鴧鴰", 13), alpha.ToString());
            xmlWriter.WriteEndElement();
        }

        // The wrapper element is written when either value is nonzero, but each attribute inside
        // it only when its own value is nonzero. So a picture with only a brightness change gets
        // no contrast attribute.
        if (picture.Contrast != 0 || picture.Brightness != 0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("鴨鵃鳎鴯鵊鶛鵢鴯鴨鴳鳘鵊鴵鶘鴳鴤鴱鴶鴪鵑鵄鴯", 13), BookmarkStart.b("鴨鵃鳎鴯鵊鶛鵢鴯鴨鴳鳘鵊鴵鶘鴳鴤鴱鴶鴪鵑鵄鴯", 13), BookmarkStart.b("鴨鵃鳎鴯鵊鶛鵢鴯鴨鴳鳘鵊鴵鶘鴳鴤鴱鴶鴪鵑鵄鴯", 13));
            if (picture.Brightness != 0)
            {
                brightness = picture.Brightness;
                // The float is formatted with ToString() and the same suffix string is appended to
                // it; contrast below is written the same way.
                xmlWriter.WriteAttributeString(BookmarkStart.b("鴫鵓鵄鳋鴯鴪鵄鴫鵓鳍鵌鵓鵜鵑鶉鴰鵊鵄鴨", 13), brightness.ToString() + BookmarkStart.b("龠", 13));
            }

            if (picture.Contrast != 0)
            {
                contrast = picture.Contrast;
                xmlWriter.WriteAttributeString(BookmarkStart.b("但宅它它宄宬宄宬完", 13), contrast.ToString() + BookmarkStart.b("龠", 13));
            }

            xmlWriter.WriteEndElement();
        }

        chromaKey = picture.Chromakey;
        if (!chromaKey.IsEmpty)
        {
            // The hex string is built once and used in two places in the chroma-key block.
            colorHex = ColorToHexString(picture.Chromakey);
            xmlWriter.WriteStartElement(BookmarkStart.b("鵃鴶鴰鴲鴰鵄鴪鵓鵈鴲", 13), BookmarkStart.b("鵃鴶鴰鴲鴰鵄鴪鵓鵈鴲", 13), BookmarkStart.b("鵃鴶鴰鴲鴰鵄鴪鵓鵈鴲", 13));
            xmlWriter.WriteStartElement(BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13));
            xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            xmlWriter.WriteAttributeString(BookmarkStart.b("鵃鴶鴰鴲鴰鵄", 13), colorHex);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(BookmarkStart.b("鴫鴪鴧鵣鴤鴩鴨", 13), BookmarkStart.b("鴫鴪鴧鵣鴤鴩鴨", 13), BookmarkStart.b("鴫鴪鴧鵣鴤鴩鴨", 13));
            xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            xmlWriter.WriteAttributeString(BookmarkStart.b("鵃鴶鴰鴲鴰鵄鴪鵓鵈鴲", 13), colorHex);
            xmlWriter.WriteStartElement(BookmarkStart.b("鵃鴶鴰鴲鴰鵄", 13), BookmarkStart.b("鵃鴶鴰鴲鴰鵄", 13), BookmarkStart.b("鵃鴶鴰鴲鴰鵄", 13));
            xmlWriter.WriteAttributeString(BookmarkStart.b("鴼鴫鴪鴧鵣鴤鴩鴨", 13), BookmarkStart.b("鴯鶉鶈鴨鵓", 13));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
        // The crop element is written only when IsCrop is set, and each side's attribute only when
        // that side is nonzero. So a crop on the left alone writes a single attribute.
        if (picture.IsCrop)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
            if (picture.CropFromLeft != 0)
            {
                // The fraction is scaled by 100000 and rounded to an integer; for example, 0.125
                // gives 12500. Math.Round rounds midpoints to the even neighbour by default.
                cropLeft = (int)Math.Round((double) (picture.CropFromLeft * 100000));
                xmlWriter.WriteAttributeString(BookmarkStart.b("鶓鶐鶞鴪鵏鳎鴰鵈鴲", 13), cropLeft.ToString());
            }

            if (picture.CropFromTop != 0)
            {
                cropTop = (int)Math.Round((double) (picture.CropFromTop * 100000));
                xmlWriter.WriteAttributeString(BookmarkStart.b("鵏鴲鵈鳋鴯鴪鵓鵈鴲", 13), cropTop.ToString());
            }

            if (picture.CropFromRight != 0)
            {
                cropRight = (int)Math.Round((double) (picture.CropFromRight * 100000));
                xmlWriter.WriteAttributeString(BookmarkStart.b("鵜鵑鶉鴰鵊鳏鴰鵈鴲", 13), cropRight.ToString());
            }

            if (picture.CropFromBottom != 0)
            {
                cropBottom = (int)Math.Round((double) (picture.CropFromBottom * 100000));
                xmlWriter.WriteAttributeString(BookmarkStart.b("鴫鶐鶞鶐鵏鳋鴯鴪鵓鵈鴲", 13), cropBottom.ToString());
            }

            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("鴫鵓鵊鵓鵜鵑鶉鴰鵊鵄鴨", 13), BookmarkStart.b("龔", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13), BookmarkStart.b("鴨鴧鵑鴴鵓鴪鴲", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("漒漂漆漘漎漎漈漌模渳滼滭滢渱渦渭渶渐漘漊温渰渾", 13), BookmarkStart.b("滅滭滓渨湬渻", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("湁渻渦渳混", 13), BookmarkStart.b("漓游渴混渾滅渴游漕渺漓", 13));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("漄漆漏模漎滜渾湰", 13), BookmarkStart.b("漄漆漏模漎滜渾湰", 13), BookmarkStart.b("漄漆漏模漎滜渾湰", 13));
        // The size is the base value scaled by the percentage and then by 12700. For example,
        // Width 100 with WidthScale 50 gives 100 * 50 / 100 * 12700 = 635000. Height is computed
        // the same way.
        width = (int)Math.Round((double) (picture.Width * picture.WidthScale / 100 * 12700));
        xmlWriter.WriteAttributeString(BookmarkStart.b("漒漂漆演漆漎漈漌", 13), width.ToString());
        height = (int)Math.Round((double) (picture.Height * picture.HeightScale / 100 * 12700));
        xmlWriter.WriteAttributeString(BookmarkStart.b("漗漒漓漍漎漈漌漐", 13), height.ToString());
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("漒漌漇漏模漄漆漇漎演漸漆漌", 13), BookmarkStart.b("漒漌漇漏模漄漆漇漎演漸漆漌", 13), BookmarkStart.b("漒漌漇漏模漄漆漇漎演漸漆漌", 13));
        xmlWriter.WriteAttributeString(BookmarkStart.b("漒漌漇漏模漄漆漇漎演漸漆漌", 13), BookmarkStart.b("滞瀡激活淿滥瀟漓湰漇漠漆漌漕毿沀漟漸沿漊", 13));
        xmlWriter.WriteStartElement(BookmarkStart.b("漒漌漇漏模漄漆漇漎演漸漆漌漍渾漈", 13), BookmarkStart.b("漒漌漇漏模漄漆漇漎演漸漆漌漍渾漈", 13), BookmarkStart.b("漒漌漇漏模漄漆漇漎演漸漆漌漍渾漈", 13));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        // A border is written only when HasBorder is set. Pictures that are not inline go through
        // WriteLineProperties2, and inline ones through WriteLineFill, both given the same
        // PictureShape.
        if (picture.HasBorder)
        {
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                WriteLineProperties2(picture.PictureShape);
            }
            else
            {
                WriteLineFill(picture.PictureShape);
            }
        }

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Returns the output string for a line cap. Any enum value not listed falls to the default
    /// branch, so every input yields a string.
    /// </summary>
    private string ConvertLineCap(LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.Round:
                return BookmarkStart.b("华卄卛滞滭", 11);
            case LineCap.Flat:
                return BookmarkStart.b("华卄卛滞滭", 11);
            case LineCap.Square:
            default:
                return BookmarkStart.b("华卄卛滞滭", 11);
        }
    }

    /// <summary>
    /// Returns the output string for a line join, with the same default fall-through as
    /// ConvertLineCap, so every input yields a string.
    /// </summary>
    private string ConvertLineJoin(LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LineJoin.Bevel:
                return BookmarkStart.b("牸牫牳滴", 4);
            case LineJoin.Round:
                return BookmarkStart.b("牸牫牳滴", 4);
            case LineJoin.Miter:
            default:
                return BookmarkStart.b("牸牫牳滴", 4);
        }
    }
}
