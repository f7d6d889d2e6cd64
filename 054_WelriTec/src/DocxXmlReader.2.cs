using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
#if WELRITEC_DOCXXMLREADER2_SEEKELEMENT_COPY // the same reader stands built as DocxReader.FindElement (TextBoxParser.28's twin)
    private bool SeekElement(XmlReader reader, string localName, string prefix)
    {
        reader.MoveToContent();
        while (reader.Read())
        {
            if (reader.AttributeCount > 0 && reader.Prefix.ToLower() == prefix)
            {
                ReadNamespaceAttributes(reader);
                reader.MoveToContent();
            }
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == localName
                && reader.NamespaceURI == attributeNames[prefix])
            {
                return true;
            }
        }
        return false;
    }
#endif

    private ParagraphBase ReadPicture(XmlReader reader, ParagraphItemCollection items, ref MemoryStream stream)
    {
        int key = 1;
        if (reader.LocalName != BookmarkStart.b("", key))
        {
            throw new XmlException(BookmarkStart.b("", key));
        }

        stream = CaptureNode(reader);
        XmlReader pictureReader = XmlReaderFactory.Create(stream);
        while (pictureReader.NodeType != XmlNodeType.Element)
        {
            pictureReader.Read();
        }
        hasErrors = TryReadParagraphItem(pictureReader, items);

        pictureReader = XmlReaderFactory.Create(stream);
        while (pictureReader.NodeType != XmlNodeType.Element)
        {
            pictureReader.Read();
        }
        if (!IsExpectedElement(pictureReader))
        {
            stream.Position = 0L;
            return ParseStream(stream);
        }

        DocPicture picture = new DocPicture(document);
        string embedId = null;
        string linkId = null;
        FindElement(pictureReader, BookmarkStart.b("", key), BookmarkStart.b("", key));
        MemoryStream effectsStream = CaptureNode(pictureReader);
        ReadImageEffects(effectsStream, picture, ref embedId, ref linkId);

        bool isHeader = ValuePrefix.StartsWith(BookmarkStart.b("", key))
            || ValuePrefix.StartsWith(BookmarkStart.b("", key));
        picture.IsHeaderPicture = isHeader;

        if (embedId != null)
        {
            LoadPicture(picture, embedId, isHeader, false);
        }
        else
        {
            if (linkId == null)
            {
                return null;
            }
            Image image = LoadImage(linkId, isHeader, false);
            if (image == null)
            {
                return null;
            }
            picture.LoadImage(image);
        }

        stream.Position = 0L;
        pictureReader = XmlReaderFactory.Create(stream);
        if (FindElement(pictureReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            using (MemoryStream chromaStream = CaptureNode(pictureReader))
            {
                ReadChromaKey(chromaStream, picture);
            }
        }

        stream.Position = 0L;
        pictureReader = XmlReaderFactory.Create(stream);
        if (FindElement(pictureReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            string bottom = pictureReader.GetAttribute(BookmarkStart.b("", key));
            if (bottom != null && bottom.Trim().Length > 0)
            {
                picture.CropFromBottom = float.Parse(bottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string left = pictureReader.GetAttribute(BookmarkStart.b("", key));
            if (left != null && left.Trim().Length > 0)
            {
                picture.CropFromLeft = float.Parse(left, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string right = pictureReader.GetAttribute(BookmarkStart.b("", key));
            if (right != null && right.Trim().Length > 0)
            {
                picture.CropFromRight = float.Parse(right, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
            string top = pictureReader.GetAttribute(BookmarkStart.b("", key));
            if (top != null && top.Trim().Length > 0)
            {
                picture.CropFromTop = float.Parse(top, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
            }
        }

        stream.Position = 0L;
        pictureReader = XmlReaderFactory.Create(stream);
        if (FindElement(pictureReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            string rotation = pictureReader.GetAttribute(BookmarkStart.b("", key));
            if (rotation != null)
            {
                picture.Rotation = float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f;
            }
        }

        stream.Position = 0L;
        pictureReader = XmlReaderFactory.Create(stream);
        if (FindElement(pictureReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            string lineWidth = pictureReader.GetAttribute(BookmarkStart.b("", key));
            string lineStyle = pictureReader.GetAttribute(BookmarkStart.b("", key));
            bool hasLine = false;
            pictureReader.Read();
            SkipWhitespace(pictureReader);
            while (pictureReader.NodeType == XmlNodeType.Element
                && pictureReader.LocalName != BookmarkStart.b("", key))
            {
                string name = pictureReader.LocalName;
                if (name != null)
                {
                    if (name == BookmarkStart.b("", key))
                    {
                        hasLine = false;
                    }
                    else if (name == BookmarkStart.b("", key) || name == BookmarkStart.b("", key))
                    {
                        hasLine = true;
                        picture.Borders.BorderType = BorderStyle.Single;
                        picture.Borders.LineWidth = 0.5f;
                        picture.SetShapeAttr(459, FloatComparer.Round(6350f, 2));
                        picture.SetShapeAttr(508, true);
                    }
                    else if (name == BookmarkStart.b("", key))
                    {
                        string schemeName = pictureReader.GetAttribute(BookmarkStart.b("", key));
                        string schemeColor = ResolveSchemeColor(schemeName, document);
                        if (hasLine)
                        {
                            Color color = ParseColor(schemeColor);
                            if (!color.IsEmpty)
                            {
                                picture.Borders.Color = color;
                                picture.SetShapeAttr(448, color);
                            }
                            picture.Borders.ColorShemeName = schemeName;
                        }
                    }
                    else if (name == BookmarkStart.b("", key))
                    {
                        string colorValue = pictureReader.GetAttribute(BookmarkStart.b("", key));
                        if (colorValue != null && hasLine)
                        {
                            Color color = ParseColor(colorValue);
                            picture.Borders.Color = color;
                            picture.SetShapeAttr(448, color);
                        }
                    }
                }
                if (!hasLine)
                {
                    break;
                }
                pictureReader.Read();
                SkipWhitespace(pictureReader);
            }

            if (hasLine)
            {
                if (lineWidth != null)
                {
                    picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
                    picture.SetShapeAttr(459, FloatComparer.Round(6350f, 2));
                }
                if (lineStyle != null)
                {
                    picture.Borders.BorderType = ParseBorderStyleName(lineStyle);
                }
            }
        }

        stream.Position = 0L;
        pictureReader = XmlReaderFactory.Create(stream);
        if (FindElement(pictureReader, BookmarkStart.b("", key), BookmarkStart.b("", key)))
        {
            string text = pictureReader.GetAttribute(BookmarkStart.b("", key));
            if (!string.IsNullOrEmpty(text))
            {
                picture.AlternativeText = text;
            }
            text = pictureReader.GetAttribute(BookmarkStart.b("", key));
            if (!string.IsNullOrEmpty(text))
            {
                picture.Title = text;
            }
        }

        pictureReader.Close();
        stream.Position = 0L;
        pictureReader = XmlReaderFactory.Create(stream);
        picture.ImageData = picture;

        if (!hasErrors)
        {
            return ImportPicture(pictureReader, picture);
        }

        AppendItem(ImportPicture(pictureReader, picture), items);
        FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
        if (GetFieldStack().Count > 0)
        {
            GetCurrentField().End = fieldEnd;
            GetFieldStack().Pop();
        }
        AppendItem(fieldEnd, items);
        hasErrors = false;
        return null;
    }

    private string ResolveSchemeColor(string schemeName, Document doc)
    {
        string color = null;
        if (string.IsNullOrEmpty(schemeName))
        {
            return color;
        }
        if (doc.ColorScheme.ContainsKey(schemeName))
        {
            color = doc.ColorScheme[schemeName];
            return color;
        }
        string colorName = ThemeColorMapper.FindNameByValue(schemeName);
        if (doc.ColorScheme.ContainsKey(colorName))
        {
            color = doc.ColorScheme[colorName];
        }
        return color;
    }

    private void ReadImageEffects(MemoryStream stream, DocPicture picture, ref string embedId, ref string linkId)
    {
        int key = 16;
        XmlReader reader = XmlReaderFactory.Create(stream);
        if (reader.LocalName != BookmarkStart.b("", key))
        {
            return;
        }

        embedId = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
        linkId = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != BookmarkStart.b("", key) && !string.IsNullOrEmpty(reader.LocalName))
        {
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == BookmarkStart.b("", key))
                {
                    string alpha = reader.GetAttribute(BookmarkStart.b("", key));
                    if (!string.IsNullOrEmpty(alpha))
                    {
                        picture.AlphaModFix = float.Parse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    }
                }
                else if (name == BookmarkStart.b("", key))
                {
                    picture.Color = PictureColor.Grayscale;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    picture.Color = PictureColor.BlackAndWhite;
                }
                else if (name == BookmarkStart.b("", key))
                {
                    Regex percentPattern = new Regex(BookmarkStart.b("", key));
                    Regex numberPattern = new Regex(BookmarkStart.b("", key));

                    string brightness = reader.GetAttribute(BookmarkStart.b("", key));
                    if (!string.IsNullOrEmpty(brightness) && percentPattern.IsMatch(brightness))
                    {
                        picture.Brightness = float.Parse(brightness.Replace(BookmarkStart.b("", key), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(brightness) && numberPattern.IsMatch(brightness))
                    {
                        picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    }

                    string contrast = reader.GetAttribute(BookmarkStart.b("", key));
                    if (!string.IsNullOrEmpty(contrast) && percentPattern.IsMatch(contrast))
                    {
                        picture.Contrast = float.Parse(contrast.Replace(BookmarkStart.b("", key), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(contrast) && numberPattern.IsMatch(contrast))
                    {
                        picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }
}
