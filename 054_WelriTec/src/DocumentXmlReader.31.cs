/*
 * Reads a picture element's XML into a DocPicture. ParsePicture walks the child elements and sends
 * each one, by name, through a lookup table to code that sets size, layout, title, wrapping style
 * and spacing. The wrapping elements pass their attributes to ApplyWrappingType. The tight and
 * through styles also pass their outer XML to ParseWrapPolygon, which reads it back with a new
 * reader into a list of points. Size and distance attributes are divided by 12700 before they are
 * stored. ParseWrappingType maps the same attribute values to a returned enum, with Both as its
 * default.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.CompoundFile.Doc;
using System.IO;
using System.Drawing;
using DrawingPath = System.Drawing.Drawing2D.GraphicsPath;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Reads one picture element from A_0 into A_1, leaving the reader after its children; a root
    /// with any other name throws.
    /// </summary>
    private void ParsePicture(XmlReader A_0, DocPicture A_1)
    {
        // The reader may start on whitespace or another non-element node, so it moves forward to
        // the first element before checking the name.
        while (A_0.NodeType != XmlNodeType.Element)
        {
            A_0.Read();
        }
        if (A_0.LocalName != ClipboardData.b("", 9))
        {
            throw new XmlException(ClipboardData.b("", 9) + A_0.LocalName);
        }
        // An empty picture element has no children, so A_1 is left as it was.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        // flag records that the current child was already passed to ReadOuterXmlStream, so the
        // usual Read at the end of the loop is skipped for it.
        bool flag = false;
        // Divisor applied to the size attributes below; the distance attributes use the same 12700
        // written inline.
        int num = 12700;
        A_0.Read();
        this.SkipWhitespace(A_0);
        while (A_0.NodeType != XmlNodeType.EndElement && A_0.LocalName != ClipboardData.b("", 9))
        {
            // Cleared on each pass so only case 0 can stop the reader from advancing.
            flag = false;
            if (A_0.NodeType != XmlNodeType.Element)
            {
                A_0.Read();
                this.SkipWhitespace(A_0);
                continue;
            }
            string localName = A_0.LocalName;
            if (localName != null)
            {
                // The name table is built on first use and kept in a static field, so later calls
                // reuse it. Its twelve entries map to the switch cases 0 through 11.
                if (LookupTables.PictureElementMap == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
                    dictionary.Add(ClipboardData.b(7, 9), 0);
                    dictionary.Add(ClipboardData.b(19, 9), 1);
                    dictionary.Add(ClipboardData.b(29, 9), 2);
                    dictionary.Add(ClipboardData.b(39, 9), 3);
                    dictionary.Add(ClipboardData.b(48, 9), 4);
                    dictionary.Add(ClipboardData.b(56, 9), 5);
                    dictionary.Add(ClipboardData.b(64, 9), 6);
                    dictionary.Add(ClipboardData.b(74, 9), 7);
                    dictionary.Add(ClipboardData.b(93, 9), 8);
                    dictionary.Add(ClipboardData.b(114, 9), 9);
                    dictionary.Add(ClipboardData.b(140, 9), 10);
                    dictionary.Add(ClipboardData.b(149, 9), 11);
                    LookupTables.PictureElementMap = dictionary;
                }
                int num2;
                // Names not in the table fall through to the Read below, so their elements are
                // skipped.
                if (LookupTables.PictureElementMap.TryGetValue(localName, out num2))
                {
                    switch (num2)
                    {
                    case 0:
                        // The child's outer XML is stored unparsed in DocxProps.
                        A_1.DocxProps.Add(this.ReadOuterXmlStream(A_0));
                        flag = true;
                        break;
                    case 1:
                    {
                        string attribute = A_0.GetAttribute(ClipboardData.b(158, 9));
                        if (attribute != null)
                        {
                            // Width counts as unset when it is float.MinValue, infinite or NaN. In
                            // that case the first value becomes the width. Otherwise the value
                            // becomes a percentage of the existing width: for example, 2540000 /
                            // 12700 = 200 against a width of 100 gives a WidthScale of 200.
                            if (A_1.Width == float.MinValue || float.IsNegativeInfinity(A_1.Width) || float.IsPositiveInfinity(A_1.Width) || float.IsNaN(A_1.Width))
                            {
                                A_1.Width = float.Parse(attribute) / (float)num;
                            }
                            else
                            {
                                A_1.WidthScale = float.Parse(attribute) / (float)num * 100f / A_1.Width;
                            }
                        }
                        // Height follows the same unset test and the same scale rule as width.
                        attribute = A_0.GetAttribute(ClipboardData.b(166, 9));
                        if (attribute != null)
                        {
                            if (A_1.Height == float.MinValue || float.IsNegativeInfinity(A_1.Height) || float.IsPositiveInfinity(A_1.Height) || float.IsNaN(A_1.Height))
                            {
                                A_1.Height = float.Parse(attribute) / (float)num;
                            }
                            else
                            {
                                A_1.HeightScale = float.Parse(attribute) / (float)num * 100f / A_1.Height;
                            }
                        }
                        break;
                    }
                    case 2:
                        this.ReadHorizontalLayout(A_0, A_1);
                        break;
                    case 3:
                        this.ReadVerticalLayout(A_0, A_1);
                        break;
                    case 4:
                        // GetAttribute returns null for a missing attribute, so a missing title or
                        // alternative text clears the existing value.
                        A_1.Title = A_0.GetAttribute(ClipboardData.b(218, 9));
                        A_1.AlternativeText = A_0.GetAttribute(ClipboardData.b(232, 9));
                        break;
                    case 5:
                        A_1.TextWrappingStyle = TextWrappingStyle.Square;
                        // The style is set first, and then the side of the text to wrap is read
                        // from the same element.
                        this.ApplyWrappingType(A_0, A_1);
                        break;
                    case 6:
                    {
                        A_1.TextWrappingStyle = TextWrappingStyle.Tight;
                        this.ApplyWrappingType(A_0, A_1);
                        // The polygon is parsed from a copy of the element's XML, and the stream
                        // is disposed in the finally block even if parsing throws.
                        MemoryStream stream = this.ReadOuterXmlStream(A_0);
                        try
                        {
                            // Starts as true; ParseWrapPolygon overwrites it only when it reaches
                            // its first child.
                            bool flag2 = true;
                            A_1.WrapPolygon = this.ParseWrapPolygon(stream, ref flag2);
                            A_1.IsEditWrapPolygonPoint = flag2;
                        }
                        finally
                        {
                            if (stream != null)
                            {
                                stream.Dispose();
                            }
                        }
                        break;
                    }
                    case 7:
                    {
                        A_1.TextWrappingStyle = TextWrappingStyle.Through;
                        this.ApplyWrappingType(A_0, A_1);
                        MemoryStream stream2 = this.ReadOuterXmlStream(A_0);
                        try
                        {
                            bool flag3 = true;
                            A_1.WrapPolygon = this.ParseWrapPolygon(stream2, ref flag3);
                            A_1.IsEditWrapPolygonPoint = flag3;
                        }
                        finally
                        {
                            if (stream2 != null)
                            {
                                stream2.Dispose();
                            }
                        }
                        break;
                    }
                    case 8:
                        A_1.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                        break;
                    case 9:
                        // IsUnderText is read as it stands here, so only a value set by an earlier
                        // child element (case 10) picks Behind over InFrontOfText.
                        if (A_1.IsUnderText)
                        {
                            A_1.TextWrappingStyle = TextWrappingStyle.Behind;
                        }
                        else
                        {
                            A_1.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                        }
                        break;
                    case 10:
                    {
                        // An element without attributes changes nothing.
                        if (A_0.AttributeCount == 0)
                        {
                            break;
                        }
                        string attribute2 = A_0.GetAttribute(ClipboardData.b(240, 9));
                        if (!string.IsNullOrEmpty(attribute2))
                        {
                            // Missing or empty distances leave the current value. For example,
                            // 114300 / 12700 gives 9. float.Parse here uses the current culture.
                            A_1.WrapDistanceTop = (float)(float.Parse(attribute2) / 12700f);
                        }
                        string attribute3 = A_0.GetAttribute(ClipboardData.b(252, 9));
                        if (!string.IsNullOrEmpty(attribute3))
                        {
                            A_1.WrapDistanceBottom = (float)(float.Parse(attribute3) / 12700f);
                        }
                        string attribute4 = A_0.GetAttribute(ClipboardData.b(269, 9));
                        if (!string.IsNullOrEmpty(attribute4))
                        {
                            A_1.WrapDistanceLeft = (float)(float.Parse(attribute4) / 12700f);
                        }
                        string attribute5 = A_0.GetAttribute(ClipboardData.b(283, 9));
                        if (!string.IsNullOrEmpty(attribute5))
                        {
                            A_1.WrapDistanceRight = (float)(float.Parse(attribute5) / 12700f);
                        }
                        string attribute6 = A_0.GetAttribute(ClipboardData.b(297, 9));
                        if (!string.IsNullOrEmpty(attribute6))
                        {
                            // Parsed as an int and then widened, so a value outside the int range
                            // throws OverflowException.
                            A_1.OrderIndex = (long)int.Parse(attribute6);
                        }
                        string attribute7 = A_0.GetAttribute(ClipboardData.b(309, 9));
                        if (!string.IsNullOrEmpty(attribute7))
                        {
                            // True only when the value equals one of two accepted strings; any
                            // other non-empty value sets false.
                            A_1.IsUnderText = (attribute7 == ClipboardData.b(322, 9) || attribute7 == ClipboardData.b(324, 9));
                        }
                        string attribute8 = A_0.GetAttribute(ClipboardData.b(346, 9));
                        if (!string.IsNullOrEmpty(attribute8))
                        {
                            // LayoutInCell follows the same rule of two accepted strings.
                            A_1.LayoutInCell = (attribute8 == ClipboardData.b(421, 9) || attribute8 == ClipboardData.b(425, 9));
                        }
                        string attribute9 = A_0.GetAttribute(ClipboardData.b(377, 9));
                        if (!string.IsNullOrEmpty(attribute9))
                        {
                            A_1.AllowOverlap = (attribute9 == ClipboardData.b(482, 9) || attribute9 == ClipboardData.b(484, 9));
                        }
                        break;
                    }
                    case 11:
                    {
                        string attribute10 = A_0.GetAttribute(ClipboardData.b(399, 9));
                        // LockAspectRatio is cleared when the attribute is absent or equals one
                        // value; any other value leaves it unchanged.
                        if (attribute10 == null || attribute10 == ClipboardData.b(445, 9))
                        {
                            A_1.LockAspectRatio = false;
                        }
                        break;
                    }
                    }
                }
            }
            // Children not consumed by case 0 are stepped past here before whitespace is skipped.
            if (!flag)
            {
                A_0.Read();
            }
            this.SkipWhitespace(A_0);
        }
    }

    /// <summary>
    /// Sets TextWrappingType from one attribute of the current element. A missing, empty or
    /// unrecognised value leaves the picture's existing setting.
    /// </summary>
    private void ApplyWrappingType(XmlReader A_0, DocPicture A_1)
    {
        string attribute = A_0.GetAttribute(ClipboardData.b(490, 0));
        if (string.IsNullOrEmpty(attribute))
        {
            return;
        }
        string text = attribute;
        if (text == ClipboardData.b(500, 0))
        {
            A_1.TextWrappingType = TextWrappingType.Both;
            return;
        }
        if (text == ClipboardData.b(510, 0))
        {
            A_1.TextWrappingType = TextWrappingType.Right;
            return;
        }
        if (text == ClipboardData.b(519, 0))
        {
            A_1.TextWrappingType = TextWrappingType.Left;
            return;
        }
        if (text == ClipboardData.b(529, 0))
        {
            A_1.TextWrappingType = TextWrappingType.Largest;
        }
    }

    /// <summary>
    /// Returns the wrapping side named by the attribute, falling back to Both when it is missing,
    /// empty or unrecognised.
    /// </summary>
    private TextWrappingType ParseWrappingType(XmlReader A_0)
    {
        string attribute = A_0.GetAttribute(ClipboardData.b(539, 15));
        if (string.IsNullOrEmpty(attribute))
        {
            return TextWrappingType.Both;
        }
        string text;
        if ((text = attribute) != null)
        {
            if (text == ClipboardData.b(500, 15))
            {
                return TextWrappingType.Both;
            }
            if (text == ClipboardData.b(510, 15))
            {
                return TextWrappingType.Right;
            }
            if (text == ClipboardData.b(519, 15))
            {
                return TextWrappingType.Left;
            }
            if (text == ClipboardData.b(529, 15))
            {
                return TextWrappingType.Largest;
            }
        }
        return TextWrappingType.Both;
    }

    /// <summary>
    /// Reads a copied wrap element from A_0 into points. Returns null when the element or its first
    /// child is empty, or when no point is found. A_1 is changed only after the reader reaches the
    /// first child.
    /// </summary>
    private List<PointF> ParseWrapPolygon(MemoryStream A_0, ref bool A_1)
    {
        // A separate reader is created over the copied XML, so the main document reader is not
        // moved.
        XmlReader xmlReader = XmlReaderFactory.Create(A_0);
        if (xmlReader.IsEmptyElement)
        {
            return null;
        }
        // The root's name is kept, although the loop below also stops at the first end element of
        // any name.
        string localName = xmlReader.LocalName;
        xmlReader.Read();
        this.SkipWhitespace(xmlReader);
        if (xmlReader.IsEmptyElement)
        {
            return null;
        }
        // When the first child has the matching name, its attribute sets A_1: false for either of
        // two values, and true when the attribute is missing or holds anything else.
        if (xmlReader.LocalName == ClipboardData.b(559, 0))
        {
            string attribute3 = xmlReader.GetAttribute(ClipboardData.b(564, 0));
            if (string.IsNullOrEmpty(attribute3))
            {
                A_1 = true;
            }
            else if (attribute3 == ClipboardData.b(568, 0) || attribute3 == ClipboardData.b("", 0))
            {
                A_1 = false;
            }
            else
            {
                A_1 = true;
            }
        }
        List<PointF> list = new List<PointF>();
        while (xmlReader.NodeType != XmlNodeType.EndElement && xmlReader.LocalName != localName)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
            }
            else
            {
                string localName2 = xmlReader.LocalName;
                // Points are taken from elements with either of two names; other elements are
                // stepped over.
                if (localName2 != null && (localName2 == ClipboardData.b(553, 0) || localName2 == ClipboardData.b(585, 0)))
                {
                    string attribute = xmlReader.GetAttribute(ClipboardData.b(579, 0));
                    string attribute2 = xmlReader.GetAttribute(ClipboardData.b(582, 0));
                    // A point needs both coordinates. They are parsed with the invariant culture,
                    // so "1.5" reads the same under any locale.
                    if (!string.IsNullOrEmpty(attribute) && !string.IsNullOrEmpty(attribute2))
                    {
                        list.Add(new PointF(float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture), float.Parse(attribute2, NumberStyles.Float, CultureInfo.InvariantCulture)));
                    }
                }
                xmlReader.Read();
            }
            this.SkipWhitespace(xmlReader);
        }
        // An empty result is returned as null, which the callers store directly in WrapPolygon.
        if (list.Count <= 0)
        {
            return null;
        }
        return list;
    }
}
