/*
 * Writes a text box's fill effects into SVG output through the shared _generator, using style
 * entries from dicSvgStyle. SetFrontendCoreColor picks the kind of fill. A pattern fill takes
 * precedence and returns early. Otherwise it opens one element, adds opacity, recolor and rotate
 * properties, then a texture reference or gradient content, and closes the element. Pictures go to
 * the body image collection or to the owning header or footer. ReadImageStream and WriteElement
 * copy an XML stream while replacing the values of two named attributes with a given path.
 */
using System;
using System.Text;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using System.Drawing;
using System.Web;
using System.IO;
using WelriTec.Fields;
using System.IO.Compression;
using System.Xml;
using System.Windows.Media;

namespace WelriTec
{
    internal partial class WpfSettingHelper:IDisposable
    {
        /// <summary>
        /// Returns the counter's current value and then advances it, so each call yields a new id:
        /// if _shapeId is 5, the call returns "5" and leaves 6.
        /// </summary>
        string GetShapeId()
        {
            var result=_shapeId.ToString();
            _shapeId++;

            return result;
        }

        #region set background

        /// <summary>
        /// Opens one outer element and writes one child element per stop, carrying that stop's
        /// colour and position. It then closes the outer element, so it must be called while the
        /// parent element is still open. An empty array yields the outer element with no children.
        /// </summary>
        void AddGradientStops(GradientStopInfo[] stops, bool isLinear)
        {
            _generator.StartSvgElement(ColumnCollection.b("", 18), dicSvgStyle[ColumnCollection.b("", 18)]);

            _generator.AddSvgProperty(ColumnCollection.b("", 18), isLinear ? ColumnCollection.b("", 18) : ColumnCollection.b("", 18));

            for (int i = 0; i < stops.Length; i++)
            {
                if (i != 0)
                {
                    _generator.StartSvgElement(ColumnCollection.b("", 18), dicSvgStyle[ColumnCollection.b("", 18)]);
                    _generator.AddSvgProperty(ColumnCollection.b("", 18), stops[i].GetColor().ToString());
                    _generator.AddSvgProperty(ColumnCollection.b("", 18), stops[i].GetPosition().ToString());
                    _generator.EndSvgElement();
                }
                else
                {
                    _generator.StartSvgElement(ColumnCollection.b("", 18), dicSvgStyle[ColumnCollection.b("", 18)]);
                    _generator.AddSvgProperty(ColumnCollection.b("", 18), stops[i].GetColor().ToString());
                    _generator.AddSvgProperty(ColumnCollection.b("", 18), stops[i].GetPosition().ToString());
                    _generator.EndSvgElement();
                }
            }

            _generator.EndSvgElement();
        }

        /// <summary>
        /// A pattern fill is handled on its own path and skips everything below. A missing
        /// background, or a solid colour at full opacity, writes nothing. A colour at opacity 0.5
        /// opens the element and adds only the opacity property.
        /// </summary>
        void SetFrontendCoreColor(TextBox textBox)
        {
            Background fillEfect = textBox.Format.FillEfects;

            //Add PatternFill
            if (fillEfect.PatternFill != null)
            {
                // Stays false when the text box has no owner paragraph, so such boxes are treated
                // as body content.
                bool isInHeaderFooter = false;

                if (textBox.OwnerParagraph != null)
                {
                    isInHeaderFooter = textBox.OwnerParagraph.Owner is HeaderFooter;
                }

                this.AddPatternFill(textBox, isInHeaderFooter);
                return;
            }

            if (fillEfect.Type == BackgroundType.NoBackground)
                return;

            if (fillEfect.Type == BackgroundType.Color && fillEfect.Opacity == 1)
                return;

            // Every property added below belongs to this element until EndSvgElement closes it at
            // the end of the method.
            _generator.StartSvgElement(ColumnCollection.b("", 10), dicSvgStyle[ColumnCollection.b("", 10)]);

            //Opacity converting
            if (fillEfect.Opacity != 1)
                _generator.AddSvgProperty(ColumnCollection.b("", 10), fillEfect.Opacity.ToString());

            if (fillEfect.Recolor == true)
            {
                _generator.AddSvgProperty(ColumnCollection.b("", 10), ColumnCollection.b("", 10));
            }

            if (fillEfect.Rotate == true)
            {
                _generator.AddSvgProperty(ColumnCollection.b("", 10), ColumnCollection.b("", 10));
            }

            //Add Texture
            if ((fillEfect.Type == BackgroundType.Picture || fillEfect.Type == BackgroundType.Texture) && fillEfect.ImageBytes != null)
            {
                this.AddTextFill(textBox);
            }
            //if setting gradient back color
            else if (fillEfect.Type == BackgroundType.Gradient)
            {
                SetFrontendCoreGradientColor(textBox.Format.FillEfects.Gradient);
            }

            _generator.EndSvgElement();
        }

        /// <summary>
        /// Rewinds the source, so it must be seekable, and rebuilds the XML node by node into a new
        /// memory stream. Node types other than elements, text and significant whitespace fall to
        /// the default case and are dropped. After writing, the returned stream's position is at
        /// its end.
        /// </summary>
        Stream ReadImageStream(Stream sourceStream, string headPath)
        {
            sourceStream.Position = 0;
            var reader = ImageHandler.ReadStream(sourceStream);

            // The source length is only the initial capacity, and the stream grows if the output
            // is longer.
            MemoryStream ms = new MemoryStream((int)sourceStream.Length);
            var writer = ImageHandler.WriteStream(ms, Encoding.UTF8);
            while (reader.Read())
            {
                XmlNodeType currentNodeType = reader.NodeType;
                switch (currentNodeType)
                {
                    case XmlNodeType.Element:
                        writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                        // Copies the attributes while the reader moves onto them, so MoveToElement
                        // must come next. Otherwise IsEmptyElement would be read from an attribute
                        // instead of the element.
                        WriteElement(reader, writer, headPath);
                        reader.MoveToElement();
                        // A self-closing element produces no EndElement node from the reader, so
                        // it is closed here.
                        if (reader.IsEmptyElement)
                        {
                            writer.WriteEndElement();
                        }
                        break;
                    case XmlNodeType.EndElement:
                        writer.WriteEndElement();
                        break;
                    case XmlNodeType.Text:
                        writer.WriteString(reader.Value);
                        break;
                    case XmlNodeType.SignificantWhitespace:
                        writer.WriteWhitespace(reader.Value);
                        break;
                    default:
                        break;
                }
            }
            writer.Flush();
            ms.Flush();

            return ms;
        }

        /// <summary>
        /// Copies every attribute by index. When an attribute matches one of the two names and has
        /// a non-empty value, headPath replaces that value. Empty values are kept as they are. The
        /// reader stays on the last attribute when the method returns.
        /// </summary>
        void WriteElement(XmlReader reader, XmlWriter writer, string headPath)
        {
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                string name = reader.LocalName;
                if (name == ColumnCollection.b("", 4) || name == ColumnCollection.b("", 4))
                {
                    if (reader.Value != null && reader.Value.Length > 0)
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, headPath);
                    }
                    else
                    {
                        writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                    }
                }
                else
                {
                    writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
                }
            }
        }

        /// <summary>
        /// Without pattern image bytes, the pattern is described directly. With them, the picture
        /// is registered in the body image collection to obtain a path. In a header or footer it
        /// goes to that part's fill, and patternPath stays empty.
        /// </summary>
        protected void AddPatternFill(TextBox textBox, bool isInHeaderFooter)
        {
            Background fillEfect = textBox.Format.FillEfects;
            string patternPath = string.Empty;
            //Generate pattern image
            if (fillEfect.PatternImageBytes == null)
            {
                SetPatternFillSvg(fillEfect.PatternFill);
                return;
            }

            DocPicture docPicture = new DocPicture(_document);
            docPicture.LoadImage(fillEfect.PatternImageBytes);

            if (!isInHeaderFooter)
            {
                patternPath = GetImagePath(GetImages(), docPicture.ImageRecord);
            }
            else
            {
                // SetFrontendCoreColor passes true only when the owner is a HeaderFooter, so along
                // that path the cast is not null.
                HeaderFooter header = textBox.OwnerParagraph.Owner as HeaderFooter;
                AddHeaderFooterFill(header, docPicture);
            }

            // Set before CreatePatternFillSvg runs.
            _isTextBox = true;
            Stream patternStream = CreatePatternFillSvg(fillEfect.PatternFill, patternPath);
            SetPatternFillSvg(patternStream);
        }

        /// <summary>
        /// The picture is added to the image collection only when the owner container is a Section.
        /// Header and footer owners go through AddHeaderFooterFill. For any other owner nothing is
        /// registered, but the reference to imagePath is still written.
        /// </summary>
        protected void AddTextFill(TextBox textBox)
        {
            DocumentObject owner = GetOwnerContainer(textBox);
            Background fillEfect = textBox.Format.FillEfects;
            //Generate texture image
            string imagePath = NewImageId();
            DocPicture docPicture = new DocPicture(textBox.Document);

            // SetFrontendCoreColor checks the bytes before calling here, so this guard matters
            // only for other callers.
            if (fillEfect.ImageBytes != null)
            {
                docPicture.LoadImage(fillEfect.ImageBytes);
            }

            PreparePicture(docPicture);

            if (owner is Section)
            {
                GetImages().Add(imagePath, docPicture.ImageRecord);
            }
            else if (owner is HeaderFooter)
            {
                HeaderFooter header = owner as HeaderFooter;
                AddHeaderFooterFill(header, docPicture);
            }

            _generator.AddSvgReference(ColumnCollection.b("", 13), dicSvgStyle[ColumnCollection.b("", 13)], imagePath);

            if (fillEfect.Type == BackgroundType.Picture)
            {
                _generator.AddSvgProperty(ColumnCollection.b("", 13), ColumnCollection.b("", 13));
            }
            else
            {
                _generator.AddSvgProperty(ColumnCollection.b("", 13), ColumnCollection.b("", 13));
            }
        }

        void SetFrontendCoreGradientColor(BackgroundGradient gradient)
        {
            // Styles are written before the colours that follow them inside the element already
            // opened by the caller.
            AddGradientStyles(gradient);
            AddGradientColors(gradient);
        }
        #endregion
    }
}
