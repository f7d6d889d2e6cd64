/*
 * Reads shape and text box markup from an XmlReader into the document model: pattern fills,
 * background images, wrapping settings, text direction, internal margins, line dashing and line
 * style, and the body content of a text box. Attribute strings become enum values through chains
 * of string comparisons, and each chain falls back to a default when nothing matches.
 * ParseDocumentObject moves the reader through child elements, adding paragraphs, tables and
 * structured document tags to the text box body and passing their content to other readers of this
 * class. Images loaded from resolved paths are recorded in the map returned by FieldIndexes, so a
 * repeated path reuses an existing image record.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Drawing;
using System.Globalization;

internal partial class sprἮ: IDisposable
{
    private void ParsePatternFill(XmlReader r, Background back)
    {
        string value;
        bool dublicate;
        string path;
        value = r.GetAttribute(BookmarkStart.b("",11), attributeNames[BookmarkStart.b("",11)]);
        // The captured node is stored before the attribute check, so the raw pattern fill is kept
        // even when there is no image reference; image bytes are loaded only when the attribute is
        // present.
        back.PatternFill2010 = CaptureNodeToStream(r);
        if (value == null)
            return;
        dublicate = elementPrefix.StartsWith(BookmarkStart.b("",11)) || elementPrefix.StartsWith(BookmarkStart.b("",11));
        // The prefix test result is passed as the second argument of GetAbsolute, together with
        // false, to resolve the reference into the path that is read.
        path = GetAbsolute(value, dublicate, false);
        back.PatternImageBytes = path2Bytes(path);
    }
    private void ParseBackgroundImage(XmlReader r, TextBox textbox, string type)
    {
        bool flag;
        string relImage;
        byte[] buffer;
        ImageData img;

        var v = r.GetAttribute(BookmarkStart.b("",3), attributeNames[BookmarkStart.b("",3)]);
        // Without the image attribute the method returns before the fill type is touched, so the
        // text box keeps its earlier fill.
        if (v == null)
            return;
        flag = elementPrefix.StartsWith(BookmarkStart.b("",3)) || elementPrefix.StartsWith(BookmarkStart.b("",3));
        if (type == BookmarkStart.b("",3))
        {
            textbox.Format.FillEfects.Type = BackgroundType.Picture;
        }
        else
        {
            textbox.Format.FillEfects.Type = BackgroundType.Texture;
        }
        relImage = GetAbsolute(v, flag, false);

        // A path that was seen before maps to an image ID, and the existing record is looked up in
        // document.Images, so one file used by several shapes is added to the document only once.
        if (FieldIndexes().ContainsKey(relImage))
        {
            textbox.Format.FillEfects.ImageRecord = document.Images.FindItem(FieldIndexes()[relImage]);
            return;
        }
        buffer = path2Bytes(relImage);
        img = new ImageData(buffer);
        textbox.Format.FillEfects.ImageRecord = img;
        document.Images.Add(img);
        // The new ID is registered only after the image is added, so the next lookup of the same
        // path takes the cached branch above.
        FieldIndexes().Add(relImage, img.GetID());
    }
    private TextWrappingStyle ParseWrappingStyle(string value)
    {
        if (value == BookmarkStart.b("",14)) return TextWrappingStyle.Square;
        if (value == BookmarkStart.b("",14)) return TextWrappingStyle.Tight;
        if (value == BookmarkStart.b("",14)) return TextWrappingStyle.Through;
        if (value == BookmarkStart.b("",14)) return TextWrappingStyle.TopAndBottom;
        if (value == BookmarkStart.b("",14)) return TextWrappingStyle.Inline;
        // Any value that matches none of the comparisons above gives InFrontOfText.
        return TextWrappingStyle.InFrontOfText;
    }
    private TextWrappingType ParseWrappingType(string value)
    {
        if (value == BookmarkStart.b("",15)) return TextWrappingType.Left;
        if (value == BookmarkStart.b("",15)) return TextWrappingType.Right;
        // Any value other than the two matched ones gives Both.
        return TextWrappingType.Both;
    }
    internal void ParseDocumentObject(XmlReader r, IDocumentObject o)
    {
        string name;
        TextBox textbox;
        ITable table;
        string local;
        IParagraph paragraph;
        IStructureDocument tag;
        // The method does nothing unless the reader sits on one of the two expected element names
        // and that element has content.
        if (r.LocalName != BookmarkStart.b("",16) && r.LocalName != BookmarkStart.b("",16))
            return;
        if (r.IsEmptyElement)
            return;
        // The element name is kept so the loop below can stop when the reader reaches a node with
        // the same local name, or at the end of input.
        name = r.LocalName;
        r.Read();
        if (r.IsEmptyElement && r.LocalName.ToLower() == BookmarkStart.b("",16))
            return;
        // characterFormat is cleared before any paragraph is read, so a value left from earlier
        // reading is not used for this text box.
        characterFormat = null;
        textbox = (o as ShapeObject).InternerTextbox;

        while (r.LocalName != name && !r.EOF)
        {
            if (r.NodeType != XmlNodeType.Element)
            {
                r.Read();
            }
            else
            {
                local = r.LocalName;
                if (local == BookmarkStart.b("",16))
                {
                    paragraph = textbox.Body.AddParagraph();
                    ReadParagraphContent(r, paragraph.Items);
                }
                else if (local == BookmarkStart.b("",16))
                {
                    table = textbox.Body.AddTable();
                    ReadTable(r, (table as Table));
                    // A table that ends up with no rows after reading is removed from the body, so
                    // an empty table element leaves nothing behind.
                    if (table.Rows.Count <= 0 && textbox.Body.Items.Contains(table))
                        textbox.Body.Items.Remove(table);
                }
                else if (local == BookmarkStart.b("",16))
                {
                    tag = textbox.Body.AddSdtWithParagraph();
                    ReadTagProperties(r, tag as StructureDocumentTag);
                }
                // After a handled element the reader moves on one node, and SkipWhitespaceNodes
                // then skips whitespace before the loop condition is checked again.
                r.Read();
            }
            SkipWhitespaceNodes(r);
        }
    }
    private void ParseTextDirection(XmlReader r, TextBox textbox)
    {
        string layflowAlt;
        layflowAlt = r.GetAttribute(BookmarkStart.b("",7));
        if (layflowAlt == null)
            return;
        // The fit-to-shape flag is set independently of the direction checks below, so one value
        // can set both.
        if (layflowAlt.Contains(BookmarkStart.b("",7)))
            textbox.Format.IsFitShapeToText = true;
        // The checks run in order and the first matching substring wins; if none matches,
        // LayoutFlowAlt is left unchanged.
        if (layflowAlt.Contains(BookmarkStart.b("",7)))
            textbox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
        else if (layflowAlt.Contains(BookmarkStart.b("",7)))
            textbox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
        else if (layflowAlt.Contains(BookmarkStart.b("",7)))
            textbox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
        else if (layflowAlt.Contains(BookmarkStart.b("",7)))
            textbox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
    }
    private void ParseInternalMargins(XmlReader r, TextBox textbox)
    {
        string[] margins;
        int c;
        int count;
        float left;
        string value;
        value = r.GetAttribute(BookmarkStart.b("",12));
        if (value == null)
            return;
        // The cleaned value is a comma list whose positions 0 to 3 set Left, Top, Right and
        // Bottom; an empty entry is skipped but still takes its position, so a value with an empty
        // first entry sets Top from the second entry and leaves Left unchanged.
        value = value.Replace(BookmarkStart.b("",12), String.Empty);
        margins = value.Split(new char[] { ',' });
        c = 0;
        count = margins.Length;
        while (c < count)
        {
            if (margins[c] == String.Empty)
            {
                c++;
                continue;
            }
            left = ParseLength3(margins[c]);
            if (c == 0)
            {
                textbox.Format.InternalMargin.Left = left;
                c++;
                continue;
            }
            if (c == 1)
            {
                textbox.Format.InternalMargin.Top = left;
                c++;
                continue;
            }
            if (c == 2)
            {
                textbox.Format.InternalMargin.Right = left;
                c++;
                continue;
            }
            if (c == 3)
            {
                textbox.Format.InternalMargin.Bottom = left;
            }
            // Entries after the fourth are still passed to ParseLength3, but the result is not
            // stored.
            c++;
        }
    }

    private float ParseLength3(string value)
    {
        float result;
        // An empty string, and a value ending in the first checked suffix, both give 0 points.
        if (value == String.Empty)
            return 0F;
        if (value.EndsWith(BookmarkStart.b("",16)))
            return 0F;
        if (value.EndsWith(BookmarkStart.b("",16)))
        {
            value = value.Replace(BookmarkStart.b("",16), String.Empty);
            // With this suffix the number is used without conversion; Replace removes every
            // occurrence of the suffix, not only the one at the end.
            result = Single.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else if (value.EndsWith(BookmarkStart.b("",16)))
        {
            value = value.Replace(BookmarkStart.b("",16), String.Empty);
            // With this suffix the number is converted from inches to points, so 1 gives 72.
            result = (float)PrintUnitConvertor.GetInstance().ConvertValue(System.Convert.ToDouble(value, CultureInfo.InvariantCulture), Spire.Layouting.PrintUnits.Inch, Spire.Layouting.PrintUnits.Point);
        }
        else
        {
            // A value with none of the checked suffixes is read as millimetres, so 25.4 becomes 72
            // points; a non-numeric value makes Single.Parse throw a FormatException.
            float dotValue = Single.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
            result = (float)PrintUnitConvertor.GetInstance().ConvertValue(dotValue, Spire.Layouting.PrintUnits.Millimeter, Spire.Layouting.PrintUnits.Point);
        }
        return result;
    }
    private void ParseLine(XmlReader r, TextBox textbox)
    {
        string strcolor = null;
        string type = null;
        // Each attribute is optional, and an absent one leaves the matching format property
        // unchanged.
        type = r.GetAttribute(BookmarkStart.b("",14));
        if (type != null)
            textbox.Format.LineDashing = ParseLineDashing(type);
        strcolor = r.GetAttribute(BookmarkStart.b("",14));
        if (strcolor != null)
            textbox.Format.LineStyle = ParseLineStyle(strcolor);
    }

    private LineDashing ParseLineDashing(string type)
    {
        // The first test accepts two different values for Dot; any value that matches no test
        // gives Solid.
        if (type == BookmarkStart.b("",5) || type == BookmarkStart.b("",5))
            return LineDashing.Dot;
        if (type == BookmarkStart.b("",5))
            return LineDashing.DashGEL;
        if (type == BookmarkStart.b("",5))
            return LineDashing.DashDot;
        if (type == BookmarkStart.b("",5))
            return LineDashing.LongDashGEL;
        if (type == BookmarkStart.b("",5))
            return LineDashing.LongDashDotGEL;
        if (type == BookmarkStart.b("",5))
            return LineDashing.LongDashDotDotGEL;
        return LineDashing.Solid;
    }
    private TextBoxLineStyle ParseLineStyle(string strStyle)
    {
        if (strStyle == BookmarkStart.b("",17)) return TextBoxLineStyle.Double;
        if (strStyle == BookmarkStart.b("",17)) return TextBoxLineStyle.ThinThick;
        if (strStyle == BookmarkStart.b("",17)) return TextBoxLineStyle.ThickThin;
        if (strStyle == BookmarkStart.b("",17)) return TextBoxLineStyle.Triple;
        // Any unmatched value gives Simple.
        return TextBoxLineStyle.Simple;
    }
    private void ParseStyleAttributes(XmlReader r, IDocumentObject o)
    {
        TextBox textbox;
        string value;
        string[] styles;
        string[] margins;
        char[] charArr;

        textbox = o as TextBox;
        // When the style attribute is absent the method returns early, so ReadTextBoxAttributes is
        // not called either.
        value = r.GetAttribute(BookmarkStart.b("",12));
        if (value == null)
            return;
        value = value.Trim();
        charArr = new char[] { ';' };
        // The attribute is split on ';' into declarations; SplitColonPair turns each one into a
        // name and a value, and pieces for which it returns null are skipped.
        styles = value.Split(charArr);

        int i = 0;
        int count = styles.Length;

        while (i < count)
        {
            margins = SplitColonPair(styles[i]);
            if (margins != null)
                ApplyStyleProperty(textbox, margins[0], margins[1]);
            i++;
        }

        // Other attributes on the same element are read only after all style declarations have
        // been applied.
        ReadTextBoxAttributes(r, textbox);
    }

}
