/*
 * Reads text-box fills, gradients, patterns, pictures, wrapping settings, text direction and body
 * content from XML attributes and child elements. ReadTextBoxFill chooses a picture, gradient or
 * pattern reader from the AnchorLock attribute and then applies opacity. ReadTextBoxFillFromStream
 * rewinds a stream and sends a new reader down that same path. Gradient reading marks the
 * background as a gradient, fills both color stops with fallbacks, then picks the variant or
 * shading reader from the type attribute. Picture fills share images through NameIndexes, and
 * ReadShapeContent walks child elements into the shape's inner text box body.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;
using System.IO;
using System.Xml;

internal partial class CharacterFormatReader : IDisposable
{
	private bool ReadTextBoxFill(XmlReader reader, WelriTec.Fields.TextBox textBox)
	{
		// Only the pattern branch returns true; picture and gradient fills, and a missing or
		// unmatched AnchorLock, return false.
		bool result = false;
		string attribute = reader.GetAttribute("AnchorLock");
		if (attribute != null)
		{
			// Both relativeSize and opacity lead to ReadPictureFill, which then picks picture or
			// texture by comparing this value with nhw[0].
			if (attribute == "relativeSize" || attribute == "opacity")
			{
				ReadPictureFill(reader, textBox, attribute);
			}
			else if (attribute == "type" || attribute == "frame")
			{
				ReadGradientBackground(reader, textBox.Format.FillEfects);
			}
			else if (attribute == "angle")
			{
				ReadPatternFill(reader, textBox.Format.FillEfects);
				result = true;
			}
		}

		// Opacity is applied whatever AnchorLock held, even when it was absent; a null or empty
		// value leaves the current opacity unchanged.
		string attribute2 = reader.GetAttribute("opacity");
		if (!string.IsNullOrEmpty(attribute2))
		{
			float num = ParseLength(attribute2);
			textBox.Format.Opacity = num;
		}

		return result;
	}

	private void ReadTextBoxFillFromStream(Stream stream, WelriTec.Fields.TextBox textBox)
	{
		if (stream == null)
		{
			return;
		}

		// Rewinding makes the reader start at the first byte even if the stream was read before; a
		// null stream is ignored, and the bool from ReadTextBoxFill is discarded.
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.cnm(stream);
		ReadTextBoxFill(reader, textBox);
	}

	private void ReadGradientBackground(XmlReader reader, Background background)
	{
		// The type is set before any attribute is read, so the background counts as a gradient
		// even when every attribute is missing.
		background.Type = BackgroundType.Gradient;
		string attribute = reader.GetAttribute("focus");
		if (!string.IsNullOrEmpty(attribute))
		{
			background.Recolor = IsTableOptionName(attribute);
		}

		string attribute2 = reader.GetAttribute("angle");
		if (!string.IsNullOrEmpty(attribute2))
		{
			background.Rotate = IsTableOptionName(attribute2);
		}

		// Colors are set before the type attribute is checked; only the exact value "t" selects
		// ReadGradientVariant, and anything else, including null, selects ReadGradientShading.
		ReadBackgroundColors(reader, background);
		string attribute3 = reader.GetAttribute("type");
		if (attribute3 == "t")
		{
			ReadGradientVariant(reader, background.Gradient);
			return;
		}

		ReadGradientShading(reader, background.Gradient);
	}

	private void ReadBackgroundColors(XmlReader reader, Background background)
	{
		BackgroundGradient gradient = background.Gradient;
		// An unset background color gives White as the first stop and a missing color2 gives
		// Black, so both stops are always assigned.
		if (background.Color == Color.Empty)
		{
			gradient.Color1 = Color.White;
		}
		else
		{
			gradient.Color1 = background.Color;
		}

		string attribute = reader.GetAttribute("color2");
		if (attribute != null)
		{
			gradient.Color2 = ParseColor(attribute);
		}
		else
		{
			gradient.Color2 = Color.Black;
		}
	}

	private void ReadGradientShading(XmlReader reader, BackgroundGradient gradient)
	{
		string attribute = reader.GetAttribute("colors");
		string attribute2 = reader.GetAttribute("method");
		// Without a method attribute the style is Horizontal; an unrecognized method value leaves
		// the previous ShadingStyle in place.
		if (attribute2 != null)
		{
			if (attribute2 == "any")
			{
				gradient.ShadingStyle = GradientShadingStyle.Vertical;
			}
			else if (attribute2 == "linear sigma")
			{
				gradient.ShadingStyle = GradientShadingStyle.DiagonalUp;
			}
			else if (attribute2 == "sigma")
			{
				gradient.ShadingStyle = GradientShadingStyle.DiagonalDown;
			}
		}
		else
		{
			gradient.ShadingStyle = GradientShadingStyle.Horizontal;
		}

		// The variant comes from the colors attribute whatever the method was; for example, a
		// missing colors attribute gives ShadingDown.
		gradient.ShadingVariant = ParseShadingVariant(attribute);
	}

	private void ReadGradientVariant(XmlReader reader, BackgroundGradient gradient)
	{
		string attribute = reader.GetAttribute("shadingtype");
		string attribute2 = reader.GetAttribute("angle");
		// ReadInnerXml moves the reader past the element, so both attributes are captured first;
		// non-empty inner content selects FromCorner with shadingtype, and empty content selects
		// FromCenter with angle.
		string text = reader.ReadInnerXml();
		if (text != string.Empty)
		{
			gradient.ShadingStyle = GradientShadingStyle.FromCorner;
			// A missing shadingtype means ShadingUp; an unrecognized value leaves the variant
			// unchanged.
			if (attribute == null)
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingUp;
				return;
			}

			if (attribute == "shadingsize")
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingDown;
			}
			else if (attribute == "shadingup")
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingMiddle;
			}
			else if (attribute == "shadingout")
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingOut;
			}
		}
		else
		{
			gradient.ShadingStyle = GradientShadingStyle.FromCenter;
			gradient.ShadingVariant = ParseShadingVariant(attribute2);
		}
	}

	/// <summary>
	/// Null maps to ShadingDown, "shadingup" to ShadingUp, empty to ShadingMiddle, and any other
	/// text to ShadingOut; for example, "linear" gives ShadingOut.
	/// </summary>
	private GradientShadingVariant ParseShadingVariant(string value)
	{
		if (value == null)
		{
			return GradientShadingVariant.ShadingDown;
		}

		if (value == "shadingup")
		{
			return GradientShadingVariant.ShadingUp;
		}

		if (value == "")
		{
			return GradientShadingVariant.ShadingMiddle;
		}

		return GradientShadingVariant.ShadingOut;
	}

	private void ReadPatternFill(XmlReader reader, Background background)
	{
		string attribute = reader.GetAttribute(nhw[1], namespaceUris[nhw[1]]);
		// The node is copied into PatternFill2010 before the attribute check, so it is stored even
		// when no image reference exists.
		background.PatternFill2010 = (Stream)ReadNodeToStream(reader);
		if (attribute == null)
		{
			return;
		}

		bool flag = pendingText.StartsWith(nhw[7]) || pendingText.StartsWith(nhw[7]);
		string text = ResolveValue(attribute, flag, false);
		background.PatternImageBytes = DecodeImageData(text);
	}

	private void ReadPictureFill(XmlReader reader, WelriTec.Fields.TextBox textBox, string fillType)
	{
		string text = reader.GetAttribute(nhw[16], namespaceUris[nhw[16]]);
		if (text == null)
		{
			return;
		}

		bool flag = pendingText.StartsWith(nhw[7]) || pendingText.StartsWith(nhw[7]);
		if (fillType == nhw[0])
		{
			textBox.Format.FillEfects.Type = BackgroundType.Picture;
		}
		else
		{
			textBox.Format.FillEfects.Type = BackgroundType.Texture;
		}

		string strA = ResolveValue(text, flag, false);
		// A name seen for the first time is decoded, passed to document.Images.fsh and recorded
		// with the index from lre; a later fill with the same resolved name looks the image up by
		// that index instead of decoding it again.
		if (!NameIndexes().ContainsKey(strA))
		{
			byte[] array = DecodeImageData(strA);
			ImageData2 imageData = new ImageData2(array);
			textBox.Format.FillEfects.ImageRecord = imageData;
			document.Images.fsh(imageData);
			NameIndexes().Add(strA, imageData.lre());
		}
		else
		{
			textBox.Format.FillEfects.ImageRecord = document.Images.fsh(NameIndexes()[strA]);
		}
	}

	private TextWrappingStyle ParseTextWrappingStyle(string value)
	{
		// Null and any unmatched value both give InFrontOfText.
		string a = value;
		if (a == null)
		{
			return TextWrappingStyle.InFrontOfText;
		}

		if (a == nhw[22])
		{
			return TextWrappingStyle.Square;
		}

		if (a == nhw[18])
		{
			return TextWrappingStyle.Tight;
		}

		if (a == nhw[23])
		{
			return TextWrappingStyle.Through;
		}

		if (a == nhw[19])
		{
			return TextWrappingStyle.TopAndBottom;
		}

		if (a == nhw[42])
		{
			return TextWrappingStyle.Inline;
		}

		return TextWrappingStyle.InFrontOfText;
	}

	private TextWrappingType ParseTextWrappingType(string value)
	{
		string a = value;
		// Only nhw[24] and nhw[25] give Left or Right; null and every other value give Both.
		if (a == null)
		{
			return TextWrappingType.Both;
		}

		if (a == nhw[24])
		{
			return TextWrappingType.Left;
		}

		if (a == nhw[25])
		{
			return TextWrappingType.Right;
		}

		return TextWrappingType.Both;
	}

	internal void ReadShapeContent(XmlReader reader, IDocumentObject shape)
	{
		// Only elements named nhw[19] or nhw[25] are read, and an empty element has no children to
		// read.
		if (reader.LocalName != nhw[19] && reader.LocalName != nhw[25])
		{
			return;
		}

		if (reader.IsEmptyElement)
		{
			return;
		}

		string text = reader.LocalName;
		// The outer name is kept so the loop below stops at its end element or at end of file.
		reader.Read();
		if (reader.IsEmptyElement && reader.LocalName.ToLower() == "")
		{
			return;
		}

		// The shared characterFormat field is reset before the shape's paragraphs are read.
		characterFormat = null;
		// The shape must be a ShapeObject; with any other type the as cast yields null and reading
		// InternerTextbox throws.
		WelriTec.Fields.TextBox textbox = (shape as ShapeObject).InternerTextbox;
		while (reader.LocalName != text && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == nhw[1])
				{
					IParagraph paragraph = textbox.Body.AddParagraph();
					ReadParagraphItems(reader, paragraph.Items);
				}
				else if (localName == nhw[13])
				{
					ITable table = textbox.Body.AddTable();
					ReadTable(reader, table as Table);
					// A table that ended with no rows is removed from the body again.
					if (table.Rows.Count <= 0 && textbox.Body.Items.Contains(table))
					{
						textbox.Body.Items.Remove(table);
					}
				}
				else if (localName == nhw[26])
				{
					IStructureDocument structureDocument = textbox.Body.aua();
					ReadBlock(reader, structureDocument as StructureDocumentTag);
				}
			}

			// The reader advances after every node, element or not, and then skips whitespace
			// before the loop checks the name again.
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadTextDirection(XmlReader reader, WelriTec.Fields.TextBox textBox)
	{
		// Each flag is tested with Contains, so one value can set fit-to-text and a direction
		// together; the direction checks run in order, the first match wins, and no match leaves
		// LayoutFlowAlt unchanged.
		string text = reader.GetAttribute(nhw[46]);
		if (text == null)
		{
			return;
		}

		if (text.Contains(nhw[30]))
		{
			textBox.Format.IsFitShapeToText = true;
		}

		if (text.Contains(nhw[40]))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
		}
		else if (text.Contains(nhw[33]))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
		}
		else if (text.Contains(nhw[39]))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
		}
		else if (text.Contains(nhw[32]))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
		}
	}
}
