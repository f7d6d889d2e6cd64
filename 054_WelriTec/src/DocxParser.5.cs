/*
 * Sorts a serialized shape fragment into a DocxParserShapeType and parses helper values found in
 * shape markup. GetItemType reads the XML once. It returns early on decisive elements; otherwise
 * it gathers flags and attributes, which a fixed sequence of tests settles after the scan.
 * GetSubPointsCollection turns a point list into coordinate pairs, and GetWatermarkTextSize turns
 * a comma list into integers. GetAttributeName moves a shared reader forward to a named element
 * and passes nodes with a matching prefix to ReadDocumentAttributes. Numbers are parsed with the
 * invariant culture, so decimals read the same on every locale.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Formatting.Revision;

internal partial class DocxParser : IDisposable
{
    // Methods
    private DocxParserShapeType GetItemType(MemoryStream stream)
    {
        XmlReader reader5 = XmlReaderFactory.ValidateXMLReader(stream);
        // The root element must have one of two accepted local names; any other root ends
        // classification with an XmlException before any scanning.
        if ((reader5.LocalName != Departments.SpireText("mopf")) && (reader5.LocalName != Departments.SpireText("hrwd")))
        {
            throw new XmlException(Departments.SpireText("klqh"));
        }
        string str = null;
        string attribute = null;
        string str3 = null;
        string str4 = null;
        string str5 = null;
        bool flag = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        bool flag5 = false;
        while (reader5.Read())
        {
            if (reader5.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string localName = reader5.LocalName;
            if (localName == null)
            {
                continue;
            }
            // The name-to-index table is built once, on first use, and shared through
            // AttributeLookup, so later calls reuse it; elements whose names are not in it are
            // skipped.
            if (AttributeLookup.hashShapesTypes == null)
            {
                Dictionary<string, int> shapeTypes = new Dictionary<string, int>(12);
                shapeTypes.Add(Departments.SpireText("tjih"), 0);
                shapeTypes.Add(Departments.SpireText("tghg"), 1);
                shapeTypes.Add(Departments.SpireText("ffke"), 2);
                shapeTypes.Add(Departments.SpireText("kcog"), 3);
                shapeTypes.Add(Departments.SpireText("sjmi"), 4);
                shapeTypes.Add(Departments.SpireText("rpql"), 5);
                shapeTypes.Add(Departments.SpireText("qqas"), 6);
                shapeTypes.Add(Departments.SpireText("pttn"), 7);
                shapeTypes.Add(Departments.SpireText("wugp"), 8);
                shapeTypes.Add(Departments.SpireText("vxkv"), 9);
                shapeTypes.Add(Departments.SpireText("yocw"), 10);
                shapeTypes.Add(Departments.SpireText("xlyx"), 11);
                AttributeLookup.hashShapesTypes = shapeTypes;
            }
            int index;
            if (!AttributeLookup.hashShapesTypes.TryGetValue(localName, out index))
            {
                continue;
            }
            // Indices 0, 1, 9 and 10 decide the type at once. The others only record state, so the
            // first decisive element in document order wins over anything after it.
            switch (index)
            {
                case 0:
                    return DocxParserShapeType.GroupedShape;

                case 1:
                    return DocxParserShapeType.OleObject;

                case 2:
                    attribute = reader5.GetAttribute(Departments.SpireText("yktf"));
                    str = reader5.GetAttribute(Departments.SpireText("vnqn"));
                    flag4 = true;
                    break;

                case 3:
                    flag5 = true;
                    break;

                case 4:
                case 5:
                    flag2 = true;
                    break;

                // This returns TextboxShape only if an element with index 4 or 5 came earlier in
                // the stream; otherwise the post-scan tests decide.
                case 6:
                    flag3 = true;
                    if (flag2 && flag3)
                    {
                        return DocxParserShapeType.TextboxShape;
                    }
                    break;

                case 7:
                    str3 = reader5.GetAttribute(Departments.SpireText("pzuc"));
                    break;

                case 8:
                    flag = true;
                    str4 = reader5.GetAttribute(Departments.SpireText("rxsg"), this.attributeNames[Departments.SpireText("bzmg")]);
                    str5 = reader5.GetAttribute(Departments.SpireText("lbch"), this.attributeNames[Departments.SpireText("bzmg")]);
                    break;

                case 9:
                case 10:
                    return DocxParserShapeType.XmlParagraphItem;

                // The id only counts when an index-2 element has already been seen, since flag4 is
                // set nowhere else.
                case 11:
                    string id = reader5.GetAttribute(Departments.SpireText("iate"), this.attributeNames[Departments.SpireText("bzmg")]);
                    if (!string.IsNullOrEmpty(id) && flag4)
                    {
                        return DocxParserShapeType.XmlParagraphItem;
                    }
                    break;
            }
        }
        // The tests below run in order and the first that holds decides. Both watermark checks
        // therefore take priority over the textbox and picture checks.
        if (!string.IsNullOrEmpty(str))
        {
            if (str.StartsWith(Departments.SpireText("zkly")) && flag5)
            {
                return DocxParserShapeType.WatermarkText;
            }
            if (str.StartsWith(Departments.SpireText("gvnb")) && !flag5)
            {
                return DocxParserShapeType.WatermarkPicture;
            }
            if (str.StartsWith(Departments.SpireText("wqoe")))
            {
                return DocxParserShapeType.WatermarkPicture;
            }
        }
        if (flag2 && (attribute == Departments.SpireText("cxfa")))
        {
            return DocxParserShapeType.TextboxShape;
        }
        // Both attributes must match exactly, an index-8 element must have been seen, and no
        // index-4 or index-5 element may have appeared.
        if ((str3 != null) && (attribute != null) && (str3 == Departments.SpireText("dmjr")) && (attribute == Departments.SpireText("enqb")) && flag && !flag2)
        {
            return DocxParserShapeType.PictureShape;
        }
        if ((str3 == null) && (attribute == Departments.SpireText("fhtu")) && !flag2)
        {
            return DocxParserShapeType.PictureShape;
        }
        if ((str5 != null) && (str5 != string.Empty))
        {
            return DocxParserShapeType.PictureShape;
        }
        // This is a picture only when the attribute value is a key already present in Entries; an
        // unknown key falls through.
        if ((str4 != null) && this.Entries.ContainsKey(str4))
        {
            return DocxParserShapeType.PictureShape;
        }
        // Fragments that match none of the tests are handled as generic paragraph items.
        return DocxParserShapeType.XmlParagraphItem;
    }
    private RangePair[] GetSubPointsCollection(string pxPointsCollection)
    {
        Regex pointRegex = new Regex(Departments.SpireText("izpj"));
        MatchCollection matchs = pointRegex.Matches(pxPointsCollection);
        string[] textArray = new string[matchs.Count];
        for (int i = 0; i < matchs.Count; i++)
        {
            textArray[i] = matchs[i].Value;
        }
        // Consecutive matches are paired by integer division, so an odd trailing value is dropped:
        // five matches give two pairs, and the fifth is ignored.
        RangePair[] pointArray = pointArray = new RangePair[textArray.Length / 2];
        for (int j = 0; j < pointArray.Length; j++)
        {
            // A match that float.Parse cannot read throws a FormatException instead of being
            // skipped.
            pointArray[j] = new RangePair(float.Parse(textArray[2 * j], NumberStyles.Float, CultureInfo.InvariantCulture), float.Parse(textArray[(2 * j) + 1], NumberStyles.Float, CultureInfo.InvariantCulture));
        }
        // Fewer than two matches give no pairs, and callers get null rather than an empty array.
        if (pointArray.Length == 0)
        {
            return null;
        }
        return pointArray;
    }

    private bool GetAttributeName(XmlReader reader, string attributeName, string keyWord)
    {
        reader.MoveToContent();
        while (reader.Read())
        {
            // The prefix is lowercased before an ordinal comparison, so a keyWord containing
            // uppercase letters never triggers ReadDocumentAttributes.
            if ((reader.AttributeCount > 0) && (reader.Prefix.ToLower() == keyWord))
            {
                this.ReadDocumentAttributes(reader);
                reader.MoveToContent();
            }
            // On success the reader is left on the matching element, so the caller can read it
            // directly.
            if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == attributeName) && (reader.NamespaceURI == this.attributeNames[keyWord]))
            {
                return true;
            }
        }
        // Reaching the end of the input without a match returns false, and the reader is consumed.
        return false;
    }
    private List<int> GetWatermarkTextSize(string pxSizeText)
    {
        // Empty pieces are skipped, so "12,,34" gives [12, 34]. Surrounding whitespace is allowed
        // by NumberStyles.Integer, but any other non-integer piece throws.
        string[] strArray = pxSizeText.Split(new char[] { ',' });
        List<int> list = new List<int>();
        for (int i = 0; i < strArray.Length; i++)
        {
            string str = strArray[i];
            if (!string.IsNullOrEmpty(str))
            {
                int num = int.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
                list.Add(num);
            }
        }
        return list;
    }
}
