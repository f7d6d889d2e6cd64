/*
 * Reads VML shape markup from an XmlReader into the document model, filling text box fill, line,
 * margin, wrapping, direction and style settings, page background images, and the paragraphs,
 * tables and structure tags inside a shape's text box. Image fills share one path: an attribute
 * value is resolved through LookupValue, using a flag taken from the current partName, and the
 * result is decoded into bytes by DecodeImageData. Text box pictures are cached in the IndexCounts
 * dictionary keyed by the resolved value, so one document image can serve several text boxes. The
 * parse helpers never throw on null or unknown strings and return a fixed default instead, except
 * ParseMeasurement, which uses float.Parse.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Globalization;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;
using LanvoDex.Widget;

internal partial class TextBoxParser : IDisposable
{
    #region Split VMLShapes2

    void ReadBackground(System.Xml.XmlReader reader, Background background)
    {
        // The attribute is looked up with a namespace URI from namespaceUris, so a same-named
        // attribute in another namespace is not read.
        string text = reader.GetAttribute(BookmarkStart.b("", 17), this.namespaceUris[BookmarkStart.b("", 17)]);
        // The raw node is copied before the null check, so PatternFill2010 is set even when the
        // element carries no image reference.
        background.PatternFill2010 = this.CopyNodeToStream(reader);
        if (text == null)
        {
            return;
        }
        // The flag depends only on which of two prefixes partName starts with, and it is passed to
        // LookupValue when the reference is resolved.
        bool isDocumentPart = this.partName.StartsWith(BookmarkStart.b("", 17)) || this.partName.StartsWith(BookmarkStart.b("", 17));
        string text2 = this.LookupValue(text, isDocumentPart, false);
        background.PatternImageBytes = this.DecodeImageData(text2);
    }

    void ReadTextBoxFill(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox, string fillType)
    {
        string text = reader.GetAttribute(BookmarkStart.b("", 14), this.namespaceUris[BookmarkStart.b("", 14)]);
        if (text == null)
        {
            return;
        }
        bool isDocumentPart = this.partName.StartsWith(BookmarkStart.b("", 14)) || this.partName.StartsWith(BookmarkStart.b("", 14));
        // Only the exact fill type string gives Picture, and every other value, including null,
        // gives Texture.
        if (fillType == BookmarkStart.b("", 14))
        {
            textBox.Format.FillEfects.Type = BackgroundType.Picture;
        }
        else
        {
            textBox.Format.FillEfects.Type = BackgroundType.Texture;
        }
        string text2 = this.LookupValue(text, isDocumentPart, false);
        // IndexCounts acts as a cache from resolved reference to the value returned by lqj(). The
        // first time a reference is seen, its bytes are decoded and added to the document's image
        // collection. Later text boxes with the same reference reuse the stored entry and skip
        // decoding.
        if (!this.IndexCounts().ContainsKey(text2))
        {
            byte[] array = this.DecodeImageData(text2);
            ImageEntry newPicture = new ImageEntry(array);
            textBox.Format.FillEfects.ImageRecord = newPicture;
            this.document.Images.frr(newPicture);
            // The key is recorded only after frr has been called with the new entry, so a later
            // lookup reads the value that lqj() returns at this point.
            IndexCounts().Add(text2, newPicture.lqj());
        }
        else
        {
            textBox.Format.FillEfects.ImageRecord = this.document.Images.frr(this.IndexCounts()[text2]);
        }
    }

    WelriTec.Documents.TextWrappingStyle ParseTextWrappingStyle(string value)
    {
        // The comparisons run in order and the first match wins. A null value or one that matches
        // none of them falls through to InFrontOfText.
        if (value != null)
        {
            if (value == BookmarkStart.b("", 0))
            {
                return TextWrappingStyle.Square;
            }
            if (value == BookmarkStart.b("", 0))
            {
                return TextWrappingStyle.Tight;
            }
            if (value == BookmarkStart.b("", 0))
            {
                return TextWrappingStyle.Through;
            }
            if (value == BookmarkStart.b("", 0))
            {
                return TextWrappingStyle.TopAndBottom;
            }
            if (value == BookmarkStart.b("", 0))
            {
                return TextWrappingStyle.Inline;
            }
        }
        return TextWrappingStyle.InFrontOfText;
    }

    WelriTec.Documents.TextWrappingType ParseTextWrappingType(string value)
    {
        // Null or unmatched values give Both, so a wrap side is only Left or Right when one of the
        // two strings matches exactly.
        if (value != null)
        {
            if (value == BookmarkStart.b("", 15))
            {
                return TextWrappingType.Left;
            }
            if (value == BookmarkStart.b("", 15))
            {
                return TextWrappingType.Right;
            }
        }
        return TextWrappingType.Both;
    }

    internal void ReadShapeContent(System.Xml.XmlReader reader, IDocumentObject shape)
    {
        // Content is read only when the reader sits on one of the two accepted element names. Any
        // other element is left unread.
        if (reader.LocalName != BookmarkStart.b("", 5) && reader.LocalName != BookmarkStart.b("", 5))
        {
            return;
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The starting element's name is kept because the loop below stops at the next node with
        // this local name, normally its end tag.
        string name = reader.LocalName;
        reader.Read();
        // A lone empty child with the matching lower-cased name means the text box has no content,
        // so the body is left unchanged.
        if (reader.IsEmptyElement && reader.LocalName.ToLower() == BookmarkStart.b("", 5))
        {
            return;
        }
        // The shared characterFormat field is cleared before the text box content is read.
        characterFormat = null;
        WelriTec.Fields.TextBox textBox = (shape as ShapeObject).InternerTextbox;
        while (reader.LocalName != name && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == BookmarkStart.b("", 5))
                {
                    IParagraph paragraph = textBox.Body.AddParagraph();
                    ReadContent(reader, paragraph.Items);
                }
                else if (localName == BookmarkStart.b("", 5))
                {
                    ITable table = textBox.Body.AddTable();
                    ReadTable(reader, table as Table);
                    // A table that ends up with no rows is taken out of the body, so no empty
                    // table is left behind.
                    if (table.Rows.Count <= 0 && textBox.Body.Items.Contains(table))
                    {
                        textBox.Body.Items.Remove(table);
                    }
                }
                else if (localName == BookmarkStart.b("", 5))
                {
                    IStructureDocument sdt = textBox.Body.atu();
                    ReadContent(reader, sdt as StructureDocumentTag);
                }
            }
            // The reader moves forward after every node, element or not, and whitespace is skipped
            // so the loop's name check sees the next real node.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    void ReadTextDirection(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 4));
        if (attribute == null)
        {
            return;
        }
        // Fit-to-text is checked on its own and does not stop the direction checks below.
        if (attribute.Contains(BookmarkStart.b("", 4)))
        {
            textBox.Format.IsFitShapeToText = true;
        }
        // Only the first direction string found in the attribute is applied, because each branch
        // returns after setting LayoutFlowAlt.
        if (attribute.Contains(BookmarkStart.b("", 4)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
            return;
        }
        if (attribute.Contains(BookmarkStart.b("", 4)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
            return;
        }
        if (attribute.Contains(BookmarkStart.b("", 4)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
            return;
        }
        if (attribute.Contains(BookmarkStart.b("", 4)))
        {
            textBox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
        }
    }

    void ReadTextBoxMargins(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 9));
        if (attribute == null)
        {
            return;
        }
        // After the configured text is removed, the value is split on commas into left, top, right
        // and bottom, in that order. For ",5" the first part is empty and is skipped, so only Top
        // is set, from ParseMeasurement("5"). Empty parts keep the existing margin, and parts
        // after the fourth are ignored.
        attribute = attribute.Replace(BookmarkStart.b("", 9), string.Empty);
        float num = 0f;
        string[] array = attribute.Split(new char[]
        {
            ','
        });
        for (int i = 0; i < array.Length; i++)
        {
            if (!(array[i] == string.Empty))
            {
                num = this.ParseMeasurement(array[i]);
                if (i == 0)
                {
                    textBox.Format.InternalMargin.Left = num;
                }
                else
                {
                    if (i == 1)
                    {
                        textBox.Format.InternalMargin.Top = num;
                    }
                    else
                    {
                        if (i == 2)
                        {
                            textBox.Format.InternalMargin.Right = num;
                        }
                        else
                        {
                            if (i == 3)
                            {
                                textBox.Format.InternalMargin.Bottom = num;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// An empty string gives 0. The first suffix tested also gives 0 without parsing. The second
    /// suffix is removed and the number is used as is. The third suffix is treated as inches and
    /// converted to points. Any other value is parsed as EMU and converted to points. Parsing uses
    /// the invariant culture, so a comma decimal separator fails.
    /// </summary>
    float ParseMeasurement(string value)
    {
        if (value == string.Empty)
        {
            return 0f;
        }
        if (value.EndsWith(BookmarkStart.b("", 5)))
        {
            return 0f;
        }
        float result;
        if (value.EndsWith(BookmarkStart.b("", 5)))
        {
            value = value.Replace(BookmarkStart.b("", 5), string.Empty);
            result = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        else
        {
            if (value.EndsWith(BookmarkStart.b("", 5)))
            {
                value = value.Replace(BookmarkStart.b("", 5), string.Empty);
                result = (float)UnitConverter.advz().adwa(Convert.ToDouble(value), MeasureUnit.Inch, MeasureUnit.Point);
            }
            else
            {
                float num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
                result = (float)UnitConverter.advz().adwa((double)num, MeasureUnit.Emu, MeasureUnit.Point);
            }
        }
        return result;
    }

    void ReadTextBoxLine(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
    {
        string attribute = reader.GetAttribute(BookmarkStart.b("", 13));
        // Each of the two attributes is applied only when present, so a missing one leaves the
        // current format value unchanged.
        if (attribute != null)
        {
            textBox.Format.LineDashing = this.ParseLineDashing(attribute);
        }
        string attribute2 = reader.GetAttribute(BookmarkStart.b("", 13));
        if (attribute2 != null)
        {
            textBox.Format.LineStyle = this.ParseTextBoxLineStyle(attribute2);
        }
    }

    WelriTec.LineDashing ParseLineDashing(string value)
    {
        if (value != null)
        {
            // The lookup table is built once, on first use, and kept in the static
            // LookupTables.ahsf for all later calls.
            if (LookupTables.ahsf == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add(BookmarkStart.b("", 19), 0);
                dictionary.Add(BookmarkStart.b("", 19), 1);
                dictionary.Add(BookmarkStart.b("", 19), 2);
                dictionary.Add(BookmarkStart.b("", 19), 3);
                dictionary.Add(BookmarkStart.b("", 19), 4);
                dictionary.Add(BookmarkStart.b("", 19), 5);
                dictionary.Add(BookmarkStart.b("", 19), 6);
                LookupTables.ahsf = dictionary;
            }
            int num;
            if (LookupTables.ahsf.TryGetValue(value, out num))
            {
                switch (num)
                {
                    // Codes 0 and 1 both map to Dot. Any value not in the table, and null, gives
                    // Solid.
                    case 0:
                    case 1:
                        return LineDashing.Dot;

                    case 2:
                        return LineDashing.DashGEL;

                    case 3:
                        return LineDashing.DashDot;

                    case 4:
                        return LineDashing.LongDashGEL;

                    case 5:
                        return LineDashing.LongDashDotGEL;

                    case 6:
                        return LineDashing.LongDashDotDotGEL;
                }
            }
        }
        return LineDashing.Solid;
    }

    WelriTec.Documents.TextBoxLineStyle ParseTextBoxLineStyle(string value)
    {
        if (value != null)
        {
            // Tested in order and the first match wins. Null or unmatched values give Simple.
            if (value == BookmarkStart.b("", 3))
            {
                return TextBoxLineStyle.Double;
            }
            if (value == BookmarkStart.b("", 3))
            {
                return TextBoxLineStyle.ThinThick;
            }
            if (value == BookmarkStart.b("", 3))
            {
                return TextBoxLineStyle.ThickThin;
            }
            if (value == BookmarkStart.b("", 3))
            {
                return TextBoxLineStyle.Triple;
            }
        }
        return TextBoxLineStyle.Simple;
    }

    void ReadTextBoxStyles(System.Xml.XmlReader reader, IDocumentObject shape)
    {
        WelriTec.Fields.TextBox textBox = shape as WelriTec.Fields.TextBox;
        string text = reader.GetAttribute(BookmarkStart.b("", 3));
        // When the style attribute is missing, the method returns before ReadTextBoxAttributes, so
        // those attributes are not read for this shape.
        if (text == null)
        {
            return;
        }
        text = text.Trim();
        // The style string is split on semicolons into declarations. Entries that
        // SplitKeyValuePair rejects (returns null for) are skipped, and each pair's first item is
        // passed as the name and its second as the value.
        string[] array = text.Split(new char[]
        {
            ';'
        });
        for (int i = 0; i < array.Length; i++)
        {
            string[] array2 = this.SplitKeyValuePair(array[i]);
            if (array2 != null)
            {
                this.ApplyStyleProperty(textBox, array2[0], array2[1]);
            }
        }
        // The other attributes are read after all style declarations have been applied.
        this.ReadTextBoxAttributes(reader, textBox);
    }

    #endregion
}
