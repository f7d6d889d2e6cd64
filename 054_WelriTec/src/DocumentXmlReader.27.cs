/*
 * Classifies VML-style shape markup and parses its attribute strings into alignments, key/value
 * pairs, point lists and integer lists for the document reader. ParseShapeType reads the shape's
 * XML from a memory stream, records which elements and attributes it meets, and then picks a
 * ShapeType from those findings in a fixed priority order. It uses the reader's entryMap field and
 * a shared element-name table on LookupTables that is built on first use. The other helpers are
 * small pure parsers of single attribute strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec;
using System.Drawing;
using Spire.CompoundFile.Doc;
using WelriTec.Documents.Converters;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using WelriTec.Fields.Shape;
 
 
 
internal partial class DocumentXmlReader:IDisposable
{
        /// <summary>
        /// Compares the value against fixed literals in order and returns the first match; any
        /// value that matches none of them yields None.
        /// </summary>
        private ShapeVerticalAlignment ParseVerticalAlignment (string A_0)
        {
            if (A_0 == "")
            {
                return ShapeVerticalAlignment.Center;
            }
            if (A_0 == "")
            {
                return ShapeVerticalAlignment.Top;
            }
            if (A_0 == "")
            {
                return ShapeVerticalAlignment.Bottom;
            }
            return ShapeVerticalAlignment.None;
        }
 
                /// <summary>
                /// Splits on ':' after removing a fixed substring, and accepts only exactly two
                /// pieces. For example "a:b" gives ["a","b"], while "a:b:c" or a value with no
                /// colon gives null.
                /// </summary>
                private string[] SplitKeyValue (string A_0)
        {
            char[] separators = null;
            A_0 = A_0.Replace ("", string.Empty);
            char[] separatorChars = new char[1];
            separatorChars [0] = ':';
            separators = separatorChars;
            string[] parts = A_0.Split (separators);
        if(parts.Length==2)
        {
            return parts;
        }
            return null;
        }
                private ShapeType ParseShapeType (System.IO.MemoryStream A_0)
        {
            string typeValue = null;
        string shapeKind = null;
        string groupValue = null;
        string relationshipId = null;
        string linkedId = null;
        bool hasImageData = false;
        bool hasTextBox = false;
        bool hasTextContent = false;
        bool hasShapeType = false;
        bool hasTextPath = false;
        string elementAttribute = null;
        string localName = null;
        Dictionary<string, int> elementIndices = null;
        // The check below rejects a root element whose local name is neither of the two accepted
        // names before any scanning starts.
        XmlReader reader = XmlReaderFactory.CreateReader (A_0);
        if ((reader.LocalName != "") && (reader.LocalName != ""))
        {
            throw new XmlException ("");
        }
        while (reader.Read ())
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            localName = reader.LocalName;
            if (localName == null)
            {
                continue;
            }
            // The element-name-to-case table is shared through LookupTables and built only once.
            // Later calls and later elements reuse it, so the case numbers below must stay in step
            // with it.
            if (LookupTables.ShapeElementIndices == null)
            {
                elementIndices = new Dictionary<string, int> (12);
                elementIndices.Add ("", 0);
                elementIndices.Add ("", 1);
                elementIndices.Add ("", 2);
                elementIndices.Add ("", 3);
                elementIndices.Add ("", 4);
                elementIndices.Add ("", 5);
                elementIndices.Add ("", 6);
                elementIndices.Add ("", 7);
                elementIndices.Add ("", 8);
                elementIndices.Add ("", 9);
                elementIndices.Add ("", 10);
                elementIndices.Add ("", 11);
                LookupTables.ShapeElementIndices = elementIndices;
            }
            int index;
            // Elements that are not in the table are skipped without affecting the result.
            if (LookupTables.ShapeElementIndices.TryGetValue (localName, out index) == false)
            {
                continue;
            }
            switch (index)
            {
                case 0:
                return ShapeType.GroupedShape;
                case 1:
                return ShapeType.OleObject;
                case 2:
                shapeKind = reader.GetAttribute ("");
                typeValue = reader.GetAttribute ("");
                hasShapeType = true;
                break;
                case 3:
                hasTextPath = true;
                break;
                case 4:
                case 5:
                hasTextBox = true;
                break;
                // This returns TextboxShape only if a text-box element came earlier in document
                // order. Otherwise the flag is only recorded for the checks after the loop.
                case 6:
                hasTextContent = true;
                if (hasTextBox)
                {
                    return ShapeType.TextboxShape;
                }
                break;
                case 7:
                groupValue = reader.GetAttribute ("");
                break;
                case 8:
                hasImageData = true;
                relationshipId = reader.GetAttribute ("", "");
                linkedId = reader.GetAttribute ("", "");
                break;
                case 9:
                case 10:
                return ShapeType.XmlParagraphItem;
                case 11:
                // As with case 6, this returns early only when a shape-type element was already
                // seen before this element.
                elementAttribute = reader.GetAttribute ("", "");
                if (!string.IsNullOrEmpty (elementAttribute) && hasShapeType)
                {
                    return ShapeType.XmlParagraphItem;
                }
                break;
            }
        }
        // After the scan, the first rule that holds decides the type: watermark checks on the type
        // attribute, then text box, then three picture rules. If none of these holds, the result
        // is XmlParagraphItem.
        if (string.IsNullOrEmpty (typeValue) == false)
        {
            if (typeValue.StartsWith ("") && hasTextPath)
            {
                return ShapeType.WatermarkText;
            }
            if (typeValue.StartsWith ("") && !hasTextPath)
            {
                return ShapeType.WatermarkPicture;
            }
            if (typeValue.StartsWith ("rect"))
            {
                return ShapeType.WatermarkPicture;
            }
        }
        if (hasTextBox && (shapeKind == ""))
        {
            return ShapeType.TextboxShape;
        }
        if ((groupValue != null) && (shapeKind != null) && (groupValue == "v:group") && (shapeKind == "") && hasImageData && !hasTextBox)
        {
            return ShapeType.PictureShape;
        }
        if ((groupValue == null) && (shapeKind == "") && !hasTextBox)
        {
            return ShapeType.PictureShape;
        }
        if ((linkedId != null) && (linkedId != string.Empty))
        {
            return ShapeType.PictureShape;
        }
        // A relationship id counts as a picture only when entryMap already holds that id.
        if ((relationshipId != null) && entryMap.ContainsKey (relationshipId))
        {
            return ShapeType.PictureShape;
        }
        return ShapeType.XmlParagraphItem;
        }
                /// <summary>
                /// Takes regex matches pairwise as (x, y). With five matches m0..m4 the result is
                /// (m0,m1),(m2,m3), and m4 is dropped. Invariant culture makes '.' the decimal
                /// separator whatever the machine locale is. No pairs gives null, not an empty
                /// list.
                /// </summary>
                private List<PointF> ParsePoints (string A_0)
        {
            List<PointF> points = null;
        int pointIndex = 0;
        Regex numberPattern = new Regex ("");
        MatchCollection matches = numberPattern.Matches (A_0);
        string[] values = new string[matches.Count];
        for (int matchIndex = 0; matchIndex < matches.Count; matchIndex++)
        {
            values[matchIndex] = matches[matchIndex].Value;
        }
        points = new List<PointF> ();
        for (pointIndex = 0; pointIndex < values.Length / 2; pointIndex++)
        {
            // float.Parse throws a FormatException if a matched value is not a valid float.
            points.Add (new PointF (float.Parse (values[2 * pointIndex], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture), float.Parse (values[2 * pointIndex + 1], System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture)));
        }
        if (points.Count > 0)
        {
            return points;
        }
        return null;
        }
                /// <summary>
                /// Empty pieces are skipped, so "1,,2," gives [1, 2]. NumberStyles.Integer allows
                /// surrounding whitespace and a leading sign, so " -3" parses. Out-of-range values
                /// throw an OverflowException. Unlike ParsePoints, this returns an empty list
                /// rather than null when no numbers are found.
                /// </summary>
                private List<int> ParseIntegerList (string A_0)
        {
            List<int> numbers = new List<int> ();
        string[] parts = A_0.Split (',');
        string part = null;
        for (int partIndex = 0; partIndex < parts.Length; partIndex++)
        {
            part = parts[partIndex];
            if (string.IsNullOrEmpty (part) == false)
            {
                numbers.Add (int.Parse (part, System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture));
            }
        }
        return numbers;
        }
    }
