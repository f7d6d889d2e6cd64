/*
 * Reads shape fill, opacity, gradient, pattern, image, wrapping and text-direction settings from
 * XML attributes into a text box's format, and reads a shape's nested body content into its inner
 * text box. ReadShape picks a fill reader from the fill-type attribute: ReadImageData,
 * ReadGradientBackground or ReadPatternFill. ReadGradientBackground sets the colors first, then
 * hands off to ReadGradientVariant or ReadGradientStyle, which share ParseShadingVariant. Image
 * fills share the document's image collection and the map from GetImageIndexes, so repeated image
 * values reuse one stored image. ReadDocumentObject2 walks child elements until the start
 * element's local name comes back, adding paragraphs, tables and structured documents to the text
 * box body.
 */
using System.IO;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class HtmlExportContext
	{
		/// <summary>
		/// Returns true only when the pattern branch ran; image and gradient fills and unmatched
		/// fill types give false. Opacity is read whatever the fill type.
		/// </summary>
		private bool ReadShape(XmlReader reader, TextBox textbox)
		{
			bool isPatternFill = false;
			string fillType = reader.GetAttribute(BookmarkStart.b("", 0));
			if (fillType != null)
			{
				if (fillType == BookmarkStart.b("", 0) || fillType == BookmarkStart.b("", 0))
				{
					this.ReadImageData(reader, textbox, fillType);
				}
				else if (fillType == BookmarkStart.b("", 0) || fillType == BookmarkStart.b("", 0))
				{
					this.ReadGradientBackground(reader, textbox.Format.FillEfects);
				}
				else if (fillType == BookmarkStart.b("", 0))
				{
					this.ReadPatternFill(reader, textbox.Format.FillEfects);
					isPatternFill = true;
				}
			}
			string opacity = reader.GetAttribute(BookmarkStart.b("", 0));
			if (!string.IsNullOrEmpty(opacity))
			{
				// Opacity is set only for a non-empty attribute, so an empty value keeps the
				// current setting.
				textbox.Format.Opacity = this.ParseLength2(opacity);
			}
			return isPatternFill;
		}

		private void ReadShapeStream(Stream stream, TextBox outline)
		{
			if (stream == null)
			{
				return;
			}
			// Rewinds the stream so that a stream already read from is parsed from its first byte;
			// a null stream leaves the outline unchanged.
			stream.Position = 0L;
			XmlReader xmlReader = XmlReaderFactory.CreateReader(stream);
			this.ReadShape(xmlReader, outline);
		}

		private void ReadGradientBackground(XmlReader reader, Background background)
		{
			// The type becomes Gradient before any attribute is checked, even if none of them is
			// present.
			background.Type = BackgroundType.Gradient;
			string recolor = reader.GetAttribute(BookmarkStart.b("", 7));
			if (!string.IsNullOrEmpty(recolor))
			{
				background.Recolor = this.IsKnownTableAttribute(recolor);
			}
			string rotate = reader.GetAttribute(BookmarkStart.b("", 7));
			if (!string.IsNullOrEmpty(rotate))
			{
				background.Rotate = this.IsKnownTableAttribute(rotate);
			}
			// Colors are set before the style or variant branch below.
			this.ReadBackgroundColor(reader, background);
			string gradientType = reader.GetAttribute(BookmarkStart.b("", 7));
			// The variant branch reads the element's inner XML and so moves the reader; the style
			// branch only reads attributes.
			if (gradientType == BookmarkStart.b("", 7))
			{
				this.ReadGradientVariant(reader, background.Gradient);
				return;
			}
			this.ReadGradientStyle(reader, background.Gradient);
		}

		private void ReadBackgroundColor(XmlReader reader, Background background)
		{
			BackgroundGradient gradient = background.Gradient;
			// An empty base color falls back to white as the first gradient color.
			if (background.Color == Color.Empty)
			{
				gradient.Color1 = Color.White;
			}
			else
			{
				gradient.Color1 = background.Color;
			}
			string color2 = reader.GetAttribute(BookmarkStart.b("", 7));
			if (color2 != null)
			{
				gradient.Color2 = this.ParseColor(color2);
			}
			else
			{
				// A missing second-color attribute gives black; an empty string is still passed to
				// ParseColor, because only null is checked.
				gradient.Color2 = Color.Black;
			}
		}

		private void ReadGradientStyle(XmlReader reader, BackgroundGradient gradient)
		{
			string focus = reader.GetAttribute(BookmarkStart.b("", 18));
			string angle = reader.GetAttribute(BookmarkStart.b("", 18));
			// Only a missing angle means horizontal; a value that matches none of the three names
			// leaves ShadingStyle unchanged.
			if (angle == null)
			{
				gradient.ShadingStyle = GradientShadingStyle.Horizontal;
			}
			else if (angle == BookmarkStart.b("", 18))
			{
				gradient.ShadingStyle = GradientShadingStyle.Vertical;
			}
			else if (angle == BookmarkStart.b("", 18))
			{
				gradient.ShadingStyle = GradientShadingStyle.DiagonalUp;
			}
			else if (angle == BookmarkStart.b("", 18))
			{
				gradient.ShadingStyle = GradientShadingStyle.DiagonalDown;
			}
			gradient.ShadingVariant = this.ParseShadingVariant(focus);
		}

		private void ReadGradientVariant(XmlReader reader, BackgroundGradient gradient)
		{
			// Both attributes are read before ReadInnerXml, because XmlReader.ReadInnerXml moves
			// the reader past this element and its attributes are no longer there afterwards.
			string focusPosition = reader.GetAttribute(BookmarkStart.b("", 9));
			string focus = reader.GetAttribute(BookmarkStart.b("", 9));
			string innerXml = reader.ReadInnerXml();
			// Any inner markup selects a corner gradient, with the focus position choosing the
			// variant; no inner markup selects a center gradient, with the variant taken from the
			// focus attribute.
			if (innerXml != string.Empty)
			{
				gradient.ShadingStyle = GradientShadingStyle.FromCorner;
				// A missing focus position gives ShadingUp; an unmatched value leaves the variant
				// unchanged.
				if (focusPosition == null)
				{
					gradient.ShadingVariant = GradientShadingVariant.ShadingUp;
				}
				else if (focusPosition == BookmarkStart.b("", 9))
				{
					gradient.ShadingVariant = GradientShadingVariant.ShadingDown;
				}
				else if (focusPosition == BookmarkStart.b("", 9))
				{
					gradient.ShadingVariant = GradientShadingVariant.ShadingMiddle;
				}
				else if (focusPosition == BookmarkStart.b("", 9))
				{
					gradient.ShadingVariant = GradientShadingVariant.ShadingOut;
				}
				return;
			}
			gradient.ShadingStyle = GradientShadingStyle.FromCenter;
			gradient.ShadingVariant = this.ParseShadingVariant(focus);
		}

		/// <summary>
		/// Maps a focus value to a shading variant: null gives ShadingDown, the two known names
		/// give ShadingUp or ShadingMiddle, and any other value, an empty string included, gives
		/// ShadingOut.
		/// </summary>
		private GradientShadingVariant ParseShadingVariant(string value)
		{
			if (value == null)
			{
				return GradientShadingVariant.ShadingDown;
			}
			if (value == BookmarkStart.b("", 4))
			{
				return GradientShadingVariant.ShadingUp;
			}
			if (value == BookmarkStart.b("", 4))
			{
				return GradientShadingVariant.ShadingMiddle;
			}
			return GradientShadingVariant.ShadingOut;
		}

        private void ReadPatternFill(XmlReader reader, Background background)
        {
            // The attribute is looked up in the namespace that attributeNames holds for this key.
            string item = reader.GetAttribute(BookmarkStart.b("", 12), this.attributeNames[BookmarkStart.b("", 12)]);
            // The node is captured before the null check, so PatternFill2010 is set even when no
            // image reference is present.
            background.PatternFill2010 = this.CaptureNode(reader);
            if (item == null)
            {
                return;
            }
            // The flag depends on how ValuePrefix starts and is passed on to LookupCustomValue.
            bool isFalse = this.ValuePrefix.StartsWith(BookmarkStart.b("", 12)) || this.ValuePrefix.StartsWith(BookmarkStart.b("", 12));
            string str = this.LookupCustomValue(item, isFalse, false);
            background.PatternImageBytes = this.DecodeBinary(str);
        }

		private void ReadImageData(XmlReader reader, TextBox textbox, string fillType)
		{
			// Without a reference attribute the method returns before the fill type is changed.
			string id = reader.GetAttribute(BookmarkStart.b("", 16), this.attributeNames[BookmarkStart.b("", 16)]);
			if (id == null)
			{
				return;
			}
			bool isPrefixed = this.ValuePrefix.StartsWith(BookmarkStart.b("", 16)) || this.ValuePrefix.StartsWith(BookmarkStart.b("", 16));
			// One fill-type value gives a picture fill; every other value that reaches here gives
			// a texture fill.
			if (fillType == BookmarkStart.b("", 16))
			{
				textbox.Format.FillEfects.Type = BackgroundType.Picture;
			}
			else
			{
				textbox.Format.FillEfects.Type = BackgroundType.Texture;
			}
			string value = this.LookupCustomValue(id, isPrefixed, false);
			// The map is keyed by the looked-up value, so a value already seen reuses the stored
			// image rather than decoding the bytes again.
			if (this.GetImageIndexes().ContainsKey(value))
			{
				textbox.Format.FillEfects.ImageRecord = this.document.Images.GetByIndex(this.GetImageIndexes()[value]);
				return;
			}
			// A new value is decoded, wrapped in a DocumentImage, added to the document's images,
			// and then its ImageIndex is stored under the value for later lookups.
			byte[] imageBytes = this.DecodeBinary(value);
			DocumentImage image = new DocumentImage(imageBytes);
			textbox.Format.FillEfects.ImageRecord = image;
			this.document.Images.Add(image);
			this.GetImageIndexes().Add(value, image.ImageIndex);
		}

        private WelriTec.Documents.TextWrappingStyle ParseTextWrappingStyle(string value)
        {
            if (value != null)
            {
                if (value == BookmarkStart.b("", 6))
                {
                    return WelriTec.Documents.TextWrappingStyle.Square;
                }
                if (value == BookmarkStart.b("", 6))
                {
                    return WelriTec.Documents.TextWrappingStyle.Tight;
                }
                if (value == BookmarkStart.b("", 6))
                {
                    return WelriTec.Documents.TextWrappingStyle.Through;
                }
                if (value == BookmarkStart.b("", 6))
                {
                    return WelriTec.Documents.TextWrappingStyle.TopAndBottom;
                }
                if (value == BookmarkStart.b("", 6))
                {
                    return WelriTec.Documents.TextWrappingStyle.Inline;
                }
            }
            // Null or any unmatched value gives InFrontOfText.
            return WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        }
        private WelriTec.Documents.TextWrappingType ParseTextWrappingType(string value)
		{
			if (value != null)
			{
				if (value == BookmarkStart.b("", 5))
				{
					return WelriTec.Documents.TextWrappingType.Left;
				}
				if (value == BookmarkStart.b("", 5))
				{
					return WelriTec.Documents.TextWrappingType.Right;
				}
			}
            // Null or any value other than the two side names gives Both.
            return WelriTec.Documents.TextWrappingType.Both;
        }

        internal void ReadDocumentObject2(XmlReader reader, IDocumentObject element)
		{
            IParagraph paragraph;
            ITable table;
            IStructureDocument structureDocument;
            string localName;
            // Only the two accepted element names are read; an empty element has no content and
            // returns at once.
            if (reader.LocalName != BookmarkStart.b("", 3) && reader.LocalName != BookmarkStart.b("", 3))
            {
                return;
            }
            if (reader.IsEmptyElement)
            {
                return;
            }
            // The start name is kept so that the loop below stops when the matching local name
            // appears again.
            localName = reader.LocalName;
            reader.Read();
            // Returns when the first child is an empty element whose lowercased name matches the
            // given name.
            if (reader.IsEmptyElement && reader.LocalName.ToLower() == BookmarkStart.b("", 3))
            {
                return;
            }
            // Clears the stored character format so that formatting from earlier content does not
            // carry into this text box.
            this.characterFormat = null;
            TextBox textBox = (element as ShapeObject).InternerTextbox;
            // Non-element nodes are skipped one at a time; after each handled element the reader
            // moves one node on and then skips whitespace.
            while (reader.LocalName != localName && !reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }
                else
                {
                    string name = reader.LocalName;
                    if (name == BookmarkStart.b("", 3))
                    {
                        paragraph = textBox.Body.AddParagraph();
                        this.ReadPFormatting(reader, paragraph.Items);
                    }
                    else if (name == BookmarkStart.b("", 3))
                    {
                        table = textBox.Body.AddTable();
                        this.ReadTable(reader, table as Table);
                        // A table that ends up with no rows is taken out of the body again, so an
                        // empty table element adds nothing.
                        if (table.Rows.Count <= 0 && textBox.Body.Items.Contains(table))
                        {
                            textBox.Body.Items.Remove(table);
                        }
                    }
                    else if (name == BookmarkStart.b("", 3))
                    {
                        structureDocument = textBox.Body.ImportStructuredDocument();
                        this.ReadStructureTag(reader, structureDocument as StructureDocumentTag);
                    }
                    reader.Read();
                }
                this.SkipWhitespace(reader);
            }
        }

        private void ReadTextDirection(XmlReader reader, TextBox textbox)
        {
            // The attribute is checked by substring, so one value can set both the fit-to-text
            // flag and a direction.
            string str = reader.GetAttribute(BookmarkStart.b("", 17));
            if (str == null)
            {
                return;
            }
            if (str.Contains(BookmarkStart.b("", 17)))
            {
                textbox.Format.IsFitShapeToText = true;
            }
            // Checked in order and the first match wins; if no name matches, LayoutFlowAlt keeps
            // its current value.
            if (str.Contains(BookmarkStart.b("", 17)))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
            }
            else if (str.Contains(BookmarkStart.b("", 17)))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
            }
            else if (str.Contains(BookmarkStart.b("", 17)))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
            }
            else if (str.Contains(BookmarkStart.b("", 17)))
            {
                textbox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
            }
        }
    }
