/*
 * Reads XML attributes onto picture, shape and text box objects of the document model.
 * ReadPictureAttributes and ReadShapeAttributes split one semicolon-separated attribute into
 * name:value pairs through SplitColonPair. They hand each pair to ApplyPictureOption or
 * ApplyShapeOption, which map the name to a switch case through a dictionary built on first use
 * and then kept in LookupTables for every later call. Other attributes set alternative text,
 * borders and, for pictures, layout, wrap polygon and overlap flags. LoadTextBox combines these
 * steps: it creates a TextBox, applies shape attributes from an optional stream, reads the shape
 * stream and attaches the parsed shape information.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

internal partial class CharacterFormatReader : System.IDisposable
{
    /// <summary>
    /// 从Reader中读取Shape属性。
    /// </summary>
    private void ReadPictureAttributes(
        XmlReader pXmlReader,
        IDocumentObject pDocumentObject)
    {
        // Each attribute name comes from BookmarkStart.DecodeString with this key. A missing
        // attribute leaves its property unchanged, except AlternativeText, which is assigned even
        // when GetAttribute returns null.
        int key = 11;
        DocPicture ptrShapeObj = pDocumentObject as DocPicture;
        string styleInfo = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
        if (styleInfo != null)
        {
            // Only outer whitespace is trimmed before splitting on ';', so "a:1;b:2;" yields three
            // entries, the last one empty, and each is given to SplitColonPair.
            styleInfo = styleInfo.Trim();
            char[] sep = { ';' };
            string[] styles = styleInfo.Split(sep);
            string[] append = new string[2];
            for (int index = 0; index < styles.Length; index++)
            {
                append = SplitColonPair(styles[index]);
                // Entries for which SplitColonPair returns null are skipped; otherwise index 0 is
                // the option name and index 1 its value.
                if (append != null)
                {
                    ApplyPictureOption(ptrShapeObj, append[0], append[1]);
                }
            }
        }
        ptrShapeObj.AlternativeText = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
        string shapeAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
        // Borders change only when this attribute has one particular value. They are first reset
        // to a single black line of width 0.5, so the colour and width attributes read next can
        // each override one default on its own.
        if (!string.IsNullOrEmpty(shapeAttr) && shapeAttr == BookmarkStart.DecodeString("", key))
        {
            WelriTec.Documents.Borders borders = ptrShapeObj.Borders;
            borders.BorderType = BorderStyle.Single;
            borders.LineWidth = 0.5f;
            borders.Color = Color.Black;
            string bdStyle = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
            if (!string.IsNullOrEmpty(bdStyle))
            {
                // Only the first space-separated token is read by ColorTranslator.FromHtml, so
                // "#FF0000 extra" uses "#FF0000"; a value of only spaces gives no tokens and keeps
                // black.
                string[] sty = bdStyle.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (sty.Length > 0)
                {
                    borders.Color = ColorTranslator.FromHtml(sty[0]);
                }
            }
            shapeAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
            if (!string.IsNullOrEmpty(shapeAttr))
            {
                borders.LineWidth = ParseLineWidth(shapeAttr);
            }
        }

        // The namespace URI is looked up in namespaceUris, whose indexer throws
        // KeyNotFoundException if that key is absent.
        shapeAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key), namespaceUris[BookmarkStart.DecodeString("", key)]);
        if (!string.IsNullOrEmpty(shapeAttr))
        {
            // One specific value turns LayoutInCell off, and any other non-empty value turns it
            // on; a missing or empty attribute keeps the current setting.
            ptrShapeObj.LayoutInCell = shapeAttr == BookmarkStart.DecodeString("", key) ? false : true;
        }

        shapeAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
        if (!string.IsNullOrEmpty(shapeAttr))
        {
            ptrShapeObj.WrapPolygon = ParseRangePairs(shapeAttr);
        }

        shapeAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key), namespaceUris[BookmarkStart.DecodeString("", key)]);
        if (!string.IsNullOrEmpty(shapeAttr))
        {
            // Either of two specific values disables AllowOverlap, and every other non-empty value
            // enables it.
            ptrShapeObj.AllowOverlap = shapeAttr == BookmarkStart.DecodeString("", key) || shapeAttr == BookmarkStart.DecodeString("", key) ? false : true;
        }
    }

    /// <summary>
    /// Maps one option name to an index and switches on it. Unknown names fail TryGetValue and are
    /// ignored, and a null name returns before the table is built.
    /// </summary>
    private void ApplyPictureOption(DocPicture picture, string optionName, string optionValue)
    {
        int key = 0;
        if (optionName == null)
        {
            return;
        }

        // The table is built only by the first call that finds it null, and later calls for any
        // picture reuse it; capacity 14 matches its 14 entries, indexes 0 to 13, one per switch
        // case.
        if (LookupTables.PictureOptionIndexes == null)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>(14);
            dic.Add(BookmarkStart.DecodeString("", key), 0);
            dic.Add(BookmarkStart.DecodeString("", key), 1);
            dic.Add(BookmarkStart.DecodeString("", key), 2);
            dic.Add(BookmarkStart.DecodeString("", key), 3);
            dic.Add(BookmarkStart.DecodeString("", key), 4);
            dic.Add(BookmarkStart.DecodeString("", key), 5);
            dic.Add(BookmarkStart.DecodeString("", key), 6);
            dic.Add(BookmarkStart.DecodeString("", key), 7);
            dic.Add(BookmarkStart.DecodeString("", key), 8);
            dic.Add(BookmarkStart.DecodeString("", key), 9);
            dic.Add(BookmarkStart.DecodeString("", key), 10);
            dic.Add(BookmarkStart.DecodeString("", key), 11);
            dic.Add(BookmarkStart.DecodeString("", key), 12);
            dic.Add(BookmarkStart.DecodeString("", key), 13);
            LookupTables.PictureOptionIndexes = dic;
        }
        int val;
        if (LookupTables.PictureOptionIndexes.TryGetValue(optionName, out val))
        {
            switch (val)
            {
                case 0:
                    // Length options store the ParseLength result unchanged, unlike the shape
                    // options, which divide it.
                    picture.HorizontalPosition = ParseLength(optionValue);
                    return;
                case 1:
                    picture.VerticalPosition = ParseLength(optionValue);
                    return;
                case 2:
                    picture.Width = ParseLength(optionValue);
                    return;
                case 3:
                    picture.Height = ParseLength(optionValue);
                    return;
                case 4:
                    // Zero or negative indexes place the picture behind text and positive ones in
                    // front: "-3" and "0" give Behind, "2" gives InFrontOfText. long.Parse throws
                    // on a null, non-integer or out-of-range value, and nothing here catches it.
                    long index = long.Parse(optionValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    picture.OrderIndex = index;
                    picture.IsUnderText = index <= 0;
                    if (picture.IsUnderText)
                    {
                        picture.TextWrappingStyle = TextWrappingStyle.Behind;
                    }
                    else
                    {
                        picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                    }
                    return;
                case 5:
                    picture.HorizontalAlignment = ParseHorizontalAlignment(optionValue);
                    return;
                case 6:
                    picture.VerticalAlignment = ParseVerticalAlignment(optionValue);
                    return;
                case 7:
                    picture.VerticalOrigin = ParseVerticalOrigin(optionValue);
                    return;
                case 8:
                    picture.HorizontalOrigin = ParseHorizontalOrigin(optionValue);
                    return;
                case 9:
                    picture.WrapDistanceLeft = ParseLength(optionValue);
                    return;
                case 10:
                    picture.WrapDistanceRight = ParseLength(optionValue);
                    return;
                case 11:
                    picture.WrapDistanceTop = ParseLength(optionValue);
                    return;
                case 12:
                    picture.WrapDistanceBottom = ParseLength(optionValue);
                    return;
                case 13:
                    // Only one specific value has an effect, setting both origins together.
                    // Options apply in the order they appear, so an origin option later in the
                    // list overrides this one, and this one overrides earlier ones.
                    if (!string.IsNullOrEmpty(optionValue) && optionValue == BookmarkStart.DecodeString("", key))
                    {
                        picture.HorizontalOrigin = HorizontalOrigin.Column;
                        picture.VerticalOrigin = VerticalOrigin.Paragraph;
                    }
                    return;
            }
        }
    }

    /// <summary>
    /// Works like ReadPictureAttributes for any BorderedElement but reads no layout, wrap polygon
    /// or overlap attributes. It tests only for null, so an empty colour attribute yields no tokens
    /// and keeps black, while an empty width attribute is still passed to ParseLineWidth.
    /// </summary>
    private void ReadShapeAttributes(
        XmlReader pXmlReader,
        WelriTec.Interface.IDocumentObject pDocumentObject)
    {
        int key = 17;
        BorderedElement ptrShapeObj = pDocumentObject as BorderedElement;
        string styleAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
        if (styleAttr != null)
        {
            styleAttr = styleAttr.Trim();
            char[] sep = { ';' };
            string[] styles = styleAttr.Split(sep);
            string[] append = new string[2];
            for (int index = 0; index < styles.Length; index++)
            {
                append = SplitColonPair(styles[index]);
                if (append != null)
                {
                    ApplyShapeOption(ptrShapeObj, append[0], append[1]);
                }
            }
        }
        ptrShapeObj.AlternativeText = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
        string shapeAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
        if (shapeAttr != null && shapeAttr == BookmarkStart.DecodeString("", key))
        {
            WelriTec.Documents.Borders borders = ptrShapeObj.Borders;
            borders.BorderType = BorderStyle.Single;
            borders.LineWidth = 0.5f;
            borders.Color = Color.Black;
            string bdStyle = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
            if (bdStyle != null)
            {
                string[] sty = bdStyle.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (sty.Length > 0)
                {
                    borders.Color = ColorTranslator.FromHtml(sty[0]);
                }
            }
            shapeAttr = pXmlReader.GetAttribute(BookmarkStart.DecodeString("", key));
            if (shapeAttr != null)
            {
                borders.LineWidth = ParseLineWidth(shapeAttr);
            }
        }
    }

    /// <summary>
    /// Counterpart of ApplyPictureOption with six options. Wrap distances go through setter methods
    /// after dividing the parsed length by 127, so a ParseLength result of 254 is stored as 2.
    /// </summary>
    private void ApplyShapeOption(BorderedElement shape, string optionName, string optionValue)
    {
        int key = 13;
        if (optionName == null)
        {
            return;
        }

        if (LookupTables.ShapeOptionIndexes == null)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>(6);
            dic.Add(BookmarkStart.DecodeString("", key), 0);
            dic.Add(BookmarkStart.DecodeString("", key), 1);
            dic.Add(BookmarkStart.DecodeString("", key), 2);
            dic.Add(BookmarkStart.DecodeString("", key), 3);
            dic.Add(BookmarkStart.DecodeString("", key), 4);
            dic.Add(BookmarkStart.DecodeString("", key), 5);
            LookupTables.ShapeOptionIndexes = dic;
        }
        int val;
        if (LookupTables.ShapeOptionIndexes.TryGetValue(optionName, out val))
        {
            switch (val)
            {
                case 0:
                    shape.SetWrapDistanceTop(ParseLength(optionValue) / 127F);
                    return;
                case 1:
                    shape.SetWrapDistanceBottom(ParseLength(optionValue) / 127F);
                    return;
                case 2:
                    shape.SetWrapDistanceLeft(ParseLength(optionValue) / 127F);
                    return;
                case 3:
                    shape.SetWrapDistanceRight(ParseLength(optionValue) / 127F);
                    return;
                case 4:
                    // The order index is parsed as an int, so a value beyond the int range throws
                    // here even though the picture path would accept it as a long; zero or below
                    // gives Behind, above zero gives InFrontOfText.
                    int index = int.Parse(optionValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    shape.OrderIndex = index;
                    shape.IsUnderText = index <= 0;
                    if (shape.IsUnderText)
                    {
                        shape.TextWrappingStyle = TextWrappingStyle.Behind;
                    }
                    else
                    {
                        shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                    }
                    return;
            }
        }
    }

    /// <summary>
    /// Builds a TextBox for the reader's document from two buffered XML streams; when pTextBox is
    /// null, no shape attributes are read.
    /// </summary>
    private TextBox LoadTextBox(MemoryStream pShape, MemoryStream pTextBox)
    {
        // Both streams are rewound so each reader starts from the first byte wherever earlier
        // writes left the position. The same pShape stream later goes to ParseShape as well.
        pShape.Position = 0;
        XmlReader shapeReader = XmlReaderFactory.Create(pShape);
        TextBox txtBox = new TextBox(document);
        if (pTextBox != null)
        {
            pTextBox.Position = 0;
            XmlReader textBoxReader = XmlReaderFactory.Create(pTextBox);
            // Text box attributes are applied before ReadDocumentObject reads the shape stream, so
            // any property both set ends with the shape stream's value.
            ReadShapeAttributes(textBoxReader, txtBox);
        }
        ReadDocumentObject(shapeReader, txtBox);
        ShapeBase shapeInfo = ParseShape(pShape);
        // The as-cast stores null when ParseShape returns a ShapeBase that is not a ShapeObject.
        txtBox.ShapeInfo = shapeInfo as ShapeObject;
        return txtBox;
    }
}
