/*
 * Reads drawing attributes from XML into picture, grouped-shape and text-box objects. ReadPicture2
 * and ReadGroupShape split a semicolon-separated attribute into key/value pairs and pass each pair
 * to the matching ApplyPictureAttribute overload. That overload maps the key to a case number
 * through a dictionary built lazily in LookupTables, then parses the value into the property. The
 * two readers also apply border, wrapping and overlap attributes, and LoadTextBox rewinds its
 * streams before handing them to the shared parsers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using System.IO;
using WelriTec.Fields.Shapes;
using System.Drawing;
using WelriTec.Documents;
using System.Globalization;
using WelriTec.Utilities;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Update all pictures format with xmlnode attributes
    /// </summary>
    private void ReadPicture2(XmlReader node, IDocumentObject e)
    {
        // The cast yields null when e is not a DocPicture, so callers must pass a DocPicture or
        // the property assignments below fail.
        DocPicture picture = e as DocPicture;
        string str;
        str = node.GetAttribute(ClipboardData.b("\xe64b\xe593\xe593\xe590", 10));
        if (str != null)
        {
            // Trimming keeps surrounding whitespace from sticking to the first or last pair;
            // entries for which SplitKeyValue returns null are skipped rather than applied.
            str = str.Trim();
            string[] split = str.Split(new char[] { ';' });
            string[] text = new string[2];
            for (int index = 0; index < split.Length; index++)
            {
                text = SplitKeyValue(split[index]);
                if (text != null)
                    ApplyPictureAttribute(picture, text[0], text[1]);
            }
        }
        picture.AlternativeText = node.GetAttribute(ClipboardData.b("\xe648\xe591\xe590", 10));
        str = node.GetAttribute(ClipboardData.b("\xe648\xe591\xe5a0\xe597\xe59c\xe590\xe592\xe596\xe597\xe594\xe591\xe5a2\xe585\xe500\xe5a5\xe5a3\xe593\xe596\xe5a2\xe590", 10));
        // When the attribute matches this marker value, the picture gets a default single black
        // border of width 0.5, which the next two attributes may then override.
        if (str == ClipboardData.b("", 10))
        {
            picture.Borders.BorderType = BorderStyle.Single;
            picture.Borders.LineWidth = 0.5f;
            picture.Borders.Color = Color.Black;
            str = node.GetAttribute(ClipboardData.b("\xe633\xe597\xe5a5\xe596\xe585\xe590\xe5a2\xe585\xe5ac\xe590\xe591", 10));
            if (!string.IsNullOrEmpty(str))
            {
                // Only the first space-separated token is used as the colour, and
                // ColorTranslator.FromHtml accepts forms such as "#FF0000" or a named colour.
                string[] bArr = str.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (bArr.Length > 0)
                    picture.Borders.Color = System.Drawing.ColorTranslator.FromHtml(bArr[0]);
            }
            str = node.GetAttribute(ClipboardData.b("\xe633\xe597\xe5a5\xe596\xe585\xe590\xe5a2\xe585\xe5ac\xe593\xe585\xe596", 10));
            if (!string.IsNullOrEmpty(str))
                picture.Borders.LineWidth = ParseLength3(str);
        }

        // LayoutInCell becomes false only for an exact match with the compared marker; any other
        // non-empty value makes it true.
        str = node.GetAttribute(ClipboardData.b("\xe60d\xe585\xe5a2\xe590\xe5ab\xe596\xe5a0\xe5a6\xe585\xe5a7\xe5bb\xe5bd\xe590\xe59a\xe597\xe5a2\xe590\xe592\xe596\xe5a8\xe590\xe592\xe580\xe585\xe5ac\xe5a6", 10), ClipboardData.b("\xe593\xe594\xe591", 10));
        if (!string.IsNullOrEmpty(str))
            picture.LayoutInCell = str == ClipboardData.b("\xe593\xe590\xe586", 10) ? false : true;

        str = node.GetAttribute(ClipboardData.b("\xe64f\xe586\xe585\xe59c\xe590\xe5a8\xe590\xe5a3\xe596\xe5ab\xe597\xe594", 10));
        if (!string.IsNullOrEmpty(str))
        {
            // The attribute text is turned into the wrap outline by ParsePoints and replaces any
            // earlier polygon.
            picture.WrapPolygon = ParsePoints(str);
        }

        str = node.GetAttribute(ClipboardData.b("\xe633\xe596\xe5a8\xe590\xe58c\xe585\xe590\xe596\xe585\xe587\xe5a1\xe591\xe590", 10), ClipboardData.b("\xe593\xe594\xe591", 10));
        if (!string.IsNullOrEmpty(str))
            picture.AllowOverlap = str == ClipboardData.b("\xe593\xe594\xe591", 10) || str == ClipboardData.b("\xe593\xe590\xe586", 10) ? false : true;
    }
    /// <summary>
    /// Same flow as ReadPicture2 for grouped shapes: apply the key/value pairs, set the alternative
    /// text and optionally build a border. Here the border is a new Borders object assigned at the
    /// end, not the existing one edited in place.
    /// </summary>
    private void ReadGroupShape(XmlReader node, IDocumentObject e)
    {
        GroupedShapePicture picture1 = e as GroupedShapePicture;
        string str1;
        str1 = node.GetAttribute(ClipboardData.b("\xe64b\xe593\xe593\xe590", 8));
        if (str1 != null)
        {
            str1 = str1.Trim();
            string[] text = str1.Split(new char[] { ';' });
            string[] split = new string[2];
            for (int index = 0; index < text.Length; index++)
            {
                split = SplitKeyValue(text[index]);
                if (split != null)
                    ApplyPictureAttribute(picture1, split[0], split[1]);
            }
        }
        picture1.AlternativeText = node.GetAttribute(ClipboardData.b("\xe648\xe591\xe590", 8));
        string borderValue = node.GetAttribute(ClipboardData.b("\xe648\xe591\xe5a0\xe597\xe59c\xe590\xe592\xe596\xe597\xe594\xe591\xe5a2\xe585\xe500\xe5a5\xe5a3\xe593\xe596\xe5a2\xe590", 8));
        // The border block runs only when the attribute is present and equals the marker; an
        // absent attribute leaves the group's borders as they were.
        if (borderValue != null && borderValue == ClipboardData.b("", 8))
        {
            Borders borders = new Borders();
            borders.BorderType = BorderStyle.Single;
            borders.LineWidth = 0.5f;
            borders.Color = Color.Black;
            string str2 = node.GetAttribute(ClipboardData.b("\xe633\xe597\xe5a5\xe596\xe585\xe590\xe5a2\xe585\xe5ac\xe590\xe591", 8));
            if (str2 != null)
            {
                string[] bArr = str2.Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // The Length check guards the case where the attribute is blank, because splitting
                // it with RemoveEmptyEntries returns no tokens.
                if (bArr.Length > 0)
                    borders.Color = System.Drawing.ColorTranslator.FromHtml(bArr[0]);
            }
            str2 = node.GetAttribute(ClipboardData.b("\xe633\xe597\xe5a5\xe596\xe585\xe590\xe5a2\xe585\xe5ac\xe593\xe585\xe596", 8));
            if (str2 != null)
                borders.LineWidth = ParseLength3(str2);
            picture1.Borders = borders;
        }
    }

    // Update picture format with xml node attributes.
    private void ApplyPictureAttribute(DocPicture picture, string key, string value)
    {
        long signedSizeAbs;
        int format;

        // A null key has no table entry and is ignored, so a malformed pair never throws here.
        if (key == null)
            return;
        // The key table is built on first use and then reused. Each key maps to a case number in
        // the switch below, and a key not in the table is ignored by the TryGetValue check.
        if (LookupTables.PictureAttributeKeys == null)
            LookupTables.PictureAttributeKeys = new Dictionary<string, int>(14)
            {
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe596\xe586", 0) , 0},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe59c\xe585\xe587", 0) , 1},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe5a2\xe590", 0) , 2},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe596\xe592\xe58c\xe585\xe596", 0) , 3},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe5970\xe597\xe594\xe597\xe586", 0) , 4},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe5971\xe585\xe5a4\xe586", 0) , 5},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe5971\xe586\xe58c\xe585", 0) , 6},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe5971\xe591\xe590", 0) , 7},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe5971\xe5a3\xe585\xe5a7\xe597\xe5a2\xe586", 0) , 8},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe597\xe586", 0) , 9},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe64f\xe586\xe585\xe59d", 0) , 10},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe64f\xe586\xe585\xe59d\xe5a5\xe594\xe595\xe596\xe593\xe596\xe586", 0) , 11},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe640\xe593\xe593\xe590\xe586\xe589\xe586\xe596\xe595\xe596\xe5a2\xe590", 0) , 12},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe640\xe593\xe593\xe590\xe586\xe589\xe5a0\xe593\xe5a5\xe586\xe586\xe596\xe595\xe596\xe5a2\xe590", 0) , 13}
            };
        if (!LookupTables.PictureAttributeKeys.TryGetValue(key, out format))
            return;

        switch (format)
        {
            case 0:
                picture.HorizontalPosition = ParseLength2(value);
                break;
            case 1:
                picture.VerticalPosition = ParseLength2(value);
                break;
            case 2:
                picture.Width = ParseLength2(value);
                break;
            case 3:
                picture.Height = ParseLength2(value);
                break;
            case 4:
                // long.Parse with invariant culture throws on non-numeric or out-of-range text.
                // For example, "-5" gives OrderIndex -5, IsUnderText true and the Behind style,
                // while "3" gives InFrontOfText.
                signedSizeAbs = long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                picture.OrderIndex = signedSizeAbs;
                picture.IsUnderText = signedSizeAbs <= 0;
                if (picture.IsUnderText)
                {
                    picture.TextWrappingStyle = TextWrappingStyle.Behind;
                    // The early return skips the InFrontOfText assignment, so a picture placed
                    // under text keeps the Behind style.
                    return;
                }
                picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                break;
            case 5:
                picture.HorizontalAlignment = ParseHorizontalAlignment(value);
                break;
            case 6:
                picture.VerticalAlignment = ParseVerticalAlignment2(value);
                break;
            case 7:
                picture.VerticalOrigin = ParseVerticalOrigin(value);
                break;
            case 8:
                picture.HorizontalOrigin = ParseHorizontalOrigin(value);
                break;
            case 9:
                picture.WrapDistanceLeft = ParseLength2(value);
                break;
            case 10:
                picture.WrapDistanceRight = ParseLength2(value);
                break;
            case 11:
                picture.WrapDistanceTop = ParseLength2(value);
                break;
            case 12:
                picture.WrapDistanceBottom = ParseLength2(value);
                break;
            case 13:
                // An empty value leaves both origins untouched. Only the one compared value sets
                // the origins to Column and Paragraph together, and other values change nothing.
                if (string.IsNullOrEmpty(value))
                    return;
                if (value == ClipboardData.b("\xe632\xe590\xe590", 0))
                {
                    picture.HorizontalOrigin = HorizontalOrigin.Column;
                    picture.VerticalOrigin = VerticalOrigin.Paragraph;
                }
                break;
        }
    }
    /// <summary>
    /// The grouped-shape overload handles six keys, and its table is separate from the picture
    /// table. Lengths here are divided by 127 after ParseLength2, so a parsed 254 becomes 2.
    /// </summary>
    private void ApplyPictureAttribute(GroupedShapePicture picture, string key, string value)
    {
        int signedSizeAbs;
        int format;

        if (key == null)
            return;
        if (LookupTables.GroupShapeAttributeKeys == null)
            LookupTables.GroupShapeAttributeKeys = new Dictionary<string, int>(6)
            {
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe596\xe586", 14) , 0},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe59c\xe585\xe587", 14) , 1},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe5a2\xe590", 14) , 2},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe64b\xe593\xe593\xe596\xe592\xe58c\xe585\xe596", 14) , 3},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe5970\xe597\xe594\xe597\xe586", 14) , 4},
                { ClipboardData.b("\xe632\xe585\xe5ab\xe591\xe648\xe591\xe5971\xe585\xe5a4\xe586", 14) , 5}
            };
        // Keys that are not in this table, including those only the picture overload knows, fall
        // through and are ignored.
        if (!LookupTables.GroupShapeAttributeKeys.TryGetValue(key, out format))
            return;

        switch (format)
        {
            case 0:
                picture.Width = ParseLength2(value) / 127f;
                break;
            case 1:
                picture.Height = ParseLength2(value) / 127f;
                break;
            case 2:
                picture.TopPosition = ParseLength2(value) / 127f;
                break;
            case 3:
                picture.LeftPosition = ParseLength2(value) / 127f;
                break;
            case 4:
                // int.Parse is used instead of long.Parse, so an order value outside the int range
                // throws an OverflowException for groups even where pictures would accept it.
                signedSizeAbs = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                picture.OrderIndex = signedSizeAbs;
                picture.IsUnderText = signedSizeAbs <= 0;
                if (picture.IsUnderText)
                {
                    picture.TextWrappingStyle = TextWrappingStyle.Behind;
                    return;
                }
                picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                break;
        }
    }

    /// <summary>
    /// Builds a text box from XML held in memory. The optional styleMs stream supplies wrapping
    /// settings, and ms supplies the content and then the drawing data.
    /// </summary>
    private TextBox LoadTextBox(MemoryStream ms, MemoryStream styleMs)
    {
        // Both streams are rewound because they may have been written to or read before; without
        // this the readers would start at the current position and miss the content.
        ms.Position = 0;
        var r = XmlReaderFactory.Create(ms);
        var textbox = new TextBox(document);
        // When styleMs is null, the text box keeps its default wrapping.
        if (styleMs != null)
        {
            styleMs.Position = 0;
            var sr = XmlReaderFactory.Create(styleMs);
            ReadTextWrapping(sr, textbox);
        }

        // The content is parsed into the text box before ParseDrawing reads the same ms stream for
        // the shape information.
        ParseDocumentObject(r, (IDocumentObject)textbox);

        // The "as" cast stores null when ParseDrawing returns an object of some other type, so
        // ShapeInfo may be null on return.
        textbox.ShapeInfo = ParseDrawing(ms) as ShapeGroup2;
        return textbox;
    }
}
