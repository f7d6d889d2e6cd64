/*
 * Reads a shape's fill, gradient, pattern, picture, text-wrapping and text-direction attributes
 * into a TextBox's format, and reads the shape's child paragraphs, tables and tag elements into
 * the text box body. ReadShapeFill picks the picture, gradient or pattern reader from a fill-type
 * attribute and then applies opacity; ReadFillFromStream rewinds a stored stream and runs the same
 * path. Gradient reading sets the background type and both colors first, then hands off to either
 * the variant reader or the linear shading reader. Picture fills are shared across the document
 * through GetIntIdMap, keyed by the resolved part path.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// The class which is used for conversion shape of docx format
/// </summary>
internal partial class WordXmlImporter : IDisposable
{
	#region read textbox
	/// <summary>
	/// Returns true only when the pattern branch ran. Two fill-type values lead to a picture fill,
	/// two to a gradient and one to a pattern; a missing or unmatched value leaves the fill effects
	/// as they were, but opacity is still read.
	/// </summary>
	private bool ReadShapeFill(XmlReader reader, TextBox textBox)
	{
		bool isPatternFill = false;
		string fillType = reader.GetAttribute(BookmarkStart.b("", 13));
		if (fillType != null)
		{
			if (fillType == BookmarkStart.b("", 13) || fillType == BookmarkStart.b("", 13))
			{
				ReadPictureFill(reader, textBox, fillType);
			}
			else if (fillType == BookmarkStart.b("", 13) || fillType == BookmarkStart.b("", 13))
			{
				ReadGradientBackground(reader, textBox.Format.FillEfects);
			}
			else if (fillType == BookmarkStart.b("", 13))
			{
				ReadPatternFill(reader, textBox.Format.FillEfects);
				isPatternFill = true;
			}
		}
		string opacityValue = reader.GetAttribute(BookmarkStart.b("", 13));
		if (!string.IsNullOrEmpty(opacityValue))
		{
			// Only a non-empty opacity attribute is applied, so a missing one keeps the existing
			// opacity.
			float opacity = ParseMeasure2(opacityValue);
			textBox.Format.Opacity = opacity;
		}
		return isPatternFill;
	}
	private void ReadFillFromStream(Stream stream, TextBox textBox)
	{
		if (stream == null)
		{
			return;
		}
		// Rewinds so the fill XML is read from its start even if the stream was read before; the
		// pattern flag returned by ReadShapeFill is not used here.
		stream.Position = 0;
		XmlReader reader = XmlReaderFactory.cmi(stream);
		ReadShapeFill(reader, textBox);
	}
	private void ReadGradientBackground(XmlReader reader, Background background)
	{
		// Recolor and Rotate change only when their attributes are non-empty.
		background.Type = BackgroundType.Gradient;
		string recolor = reader.GetAttribute(BookmarkStart.b("", 3));
		if (!string.IsNullOrEmpty(recolor))
		{
			background.Recolor = IsKnownAttributeName(recolor);
		}
		string rotate = reader.GetAttribute(BookmarkStart.b("", 3));
		if (!string.IsNullOrEmpty(rotate))
		{
			background.Rotate = IsKnownAttributeName(rotate);
		}
		// Colors are set before the style because both gradient readers set only the shading style
		// and variant.
		ReadBackgroundColors(reader, background);
		string gradientType = reader.GetAttribute(BookmarkStart.b("", 3));
		// One gradient-type value selects the corner or center reader; any other value, including
		// a missing one, uses linear shading.
		if (gradientType == BookmarkStart.b("", 3))
		{
			ReadGradientVariant(reader, background.Gradient);
		}
		else
		{
			ReadGradientShading(reader, background.Gradient);
		}
	}
	private void ReadBackgroundColors(XmlReader reader, Background background)
	{
		BackgroundGradient gradient;
		string color2 = reader.GetAttribute(BookmarkStart.b("", 3));
		gradient = background.Gradient;
		// Color1 comes from the background's solid color, or white when it is Color.Empty; Color2
		// comes from the attribute, or black when it is absent. For example, with no solid color
		// and no second color the gradient runs from white to black.
		if (background.Color == Color.Empty)
		{
			gradient.Color1 = Color.White;
		}
		else
		{
			gradient.Color1 = background.Color;
		}
		if (color2 != null)
		{
			gradient.Color2 = ParseColor(color2);
		}
		else
		{
			gradient.Color2 = Color.Black;
		}
	}
	private void ReadGradientShading(XmlReader reader, BackgroundGradient gradient)
	{
		string focus = reader.GetAttribute(BookmarkStart.b("", 3));
		string angle = reader.GetAttribute(BookmarkStart.b("", 3));
		// A missing angle means horizontal; an angle that matches none of the three values leaves
		// the earlier shading style in place.
		if (angle == null)
		{
			gradient.ShadingStyle = GradientShadingStyle.Horizontal;
		}
		else if (angle == BookmarkStart.b("", 3))
		{
			gradient.ShadingStyle = GradientShadingStyle.Vertical;
		}
		else if (angle == BookmarkStart.b("", 3))
		{
			gradient.ShadingStyle = GradientShadingStyle.DiagonalUp;
		}
		else if (angle == BookmarkStart.b("", 3))
		{
			gradient.ShadingStyle = GradientShadingStyle.DiagonalDown;
		}
		// The variant comes from the focus attribute whatever the angle was.
		gradient.ShadingVariant = ParseGradientVariant(focus);
	}
	private void ReadGradientVariant(XmlReader reader, BackgroundGradient gradient)
	{
		string focusPosition = reader.GetAttribute(BookmarkStart.b("", 3));
		string focus = reader.GetAttribute(BookmarkStart.b("", 3));
		// ReadInnerXml consumes the element's content and moves the reader past it, so both
		// attributes must be read first. Non-empty content selects FromCorner with the variant
		// taken from the focus position; empty content selects FromCenter with the variant taken
		// from focus.
		string innerXml = reader.ReadInnerXml();
		if (innerXml != string.Empty)
		{
			gradient.ShadingStyle = GradientShadingStyle.FromCorner;
			// A focus position that matches none of the three values leaves the variant unchanged.
			if (focusPosition == null)
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingUp;
			}
			else if (focusPosition == BookmarkStart.b("", 3))
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingDown;
			}
			else if (focusPosition == BookmarkStart.b("", 3))
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingMiddle;
			}
			else if (focusPosition == BookmarkStart.b("", 3))
			{
				gradient.ShadingVariant = GradientShadingVariant.ShadingOut;
			}
		}
		else
		{
			gradient.ShadingStyle = GradientShadingStyle.FromCenter;
			gradient.ShadingVariant = ParseGradientVariant(focus);
		}
	}
	/// <summary>
	/// Null maps to ShadingDown, two specific values to ShadingUp and ShadingMiddle, and every
	/// other value to ShadingOut.
	/// </summary>
	private GradientShadingVariant ParseGradientVariant(string value)
	{
		if (value == null)
		{
			return GradientShadingVariant.ShadingDown;
		}
		if (value == BookmarkStart.b("", 3))
		{
			return GradientShadingVariant.ShadingUp;
		}
		if (value == BookmarkStart.b("", 3))
		{
			return GradientShadingVariant.ShadingMiddle;
		}
		return GradientShadingVariant.ShadingOut;
	}
	private void ReadPatternFill(XmlReader reader, Background background)
	{
		string relationId = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]);
		// The raw element is kept in PatternFill2010; pattern image bytes are loaded only when a
		// relationship id is present.
		background.PatternFill2010 = CopyNodeToStream(reader);
		if (relationId != null)
		{
			// The prefix test on BufferedText is passed to LookupValue, which resolves the
			// relationship id to a part path.
			bool matchesPrefix = BufferedText.StartsWith(BookmarkStart.b("", 17)) || BufferedText.StartsWith(BookmarkStart.b("", 17));
			string path = LookupValue(relationId, matchesPrefix, false);
			background.PatternImageBytes = ExtractEmbeddedBytes(path);
		}
	}
	private void ReadPictureFill(XmlReader reader, TextBox textBox, string fillType)
	{
		string relationId = reader.GetAttribute(BookmarkStart.b("", 17), attributeNames[BookmarkStart.b("", 17)]);
		if (relationId == null)
		{
			return;
		}
		bool matchesPrefix = BufferedText.StartsWith(BookmarkStart.b("", 17)) || BufferedText.StartsWith(BookmarkStart.b("", 17));
		// One fill-type value gives a Picture fill; the other value that reaches here gives
		// Texture.
		if (fillType == BookmarkStart.b("", 17))
		{
			textBox.Format.FillEfects.Type = BackgroundType.Picture;
		}
		else
		{
			textBox.Format.FillEfects.Type = BackgroundType.Texture;
		}
		string path = LookupValue(relationId, matchesPrefix, false);
		// A path seen before reuses the image already registered under its stored id. Otherwise
		// the bytes are extracted, wrapped, registered with document.Images, and the id is
		// recorded so that later fills with the same path reuse it.
		if (GetIntIdMap().ContainsKey(path))
		{
			textBox.Format.FillEfects.ImageRecord = document.Images.frb(GetIntIdMap()[path]);
			return;
		}
		else
		{
			byte[] imageBytes = ExtractEmbeddedBytes(path);
			ImageReference image = new ImageReference(imageBytes);
			textBox.Format.FillEfects.ImageRecord = image;
			document.Images.frb(image);
			GetIntIdMap().Add(path, image.lpl());
		}
	}
	#endregion
	/// <summary>
	/// A null or unmatched value falls back to InFrontOfText.
	/// </summary>
	private TextWrappingStyle ParseTextWrappingStyle(string value)
	{
		string style = value;
		if (style == null)
		{
			return TextWrappingStyle.InFrontOfText;
		}
		if (style == BookmarkStart.b("", 6))
		{
			return TextWrappingStyle.Square;
		}
		if (style == BookmarkStart.b("", 6))
		{
			return TextWrappingStyle.Tight;
		}
		if (style == BookmarkStart.b("", 6))
		{
			return TextWrappingStyle.Through;
		}
		if (style == BookmarkStart.b("", 6))
		{
			return TextWrappingStyle.TopAndBottom;
		}
		if (style == BookmarkStart.b("", 6))
		{
			return TextWrappingStyle.Inline;
		}
		return TextWrappingStyle.InFrontOfText;
	}
	/// <summary>
	/// A null or unmatched value falls back to Both.
	/// </summary>
	private TextWrappingType ParseTextWrappingType(string value)
	{
		string type = value;
		if (type == null)
		{
			return TextWrappingType.Both;
		}
		if (type == BookmarkStart.b("", 13))
		{
			return TextWrappingType.Left;
		}
		if (type == BookmarkStart.b("", 13))
		{
			return TextWrappingType.Right;
		}
		return TextWrappingType.Both;
	}
	/// <summary>
	/// Reads the content of a shape into its inner text box
	/// </summary>
	/// <param name="reader">the Reader</param>
	/// <param name="shape">the shape object</param>
	internal void ReadShapeContent(XmlReader reader, IDocumentObject shape)
	{
		string elementName = string.Empty;
		TextBox textBox = null;
		ITable table = null;
		string localName = string.Empty;
		IParagraph paragraph = null;
		IStructureDocument tag = null;
		// Only two element names are accepted, and an empty element has no content to read.
		if (reader.LocalName != BookmarkStart.b("", 4) && reader.LocalName != BookmarkStart.b("", 4))
		{
			return;
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		elementName = reader.LocalName;
		// Steps to the first child; an empty child whose lower-cased name matches one value means
		// there is nothing to read.
		reader.Read();
		if (reader.IsEmptyElement && reader.LocalName.ToLower() == BookmarkStart.b("", 4))
		{
			return;
		}
		// Resets the shared characterFormat field so paragraphs here start without carried-over
		// character formatting.
		characterFormat = null;
		textBox = (shape as ShapeObject).InternerTextbox;
		// Stops at the node whose local name equals the starting element's name, which is its end
		// tag, or at end of file.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				if ((localName = reader.LocalName) != null)
				{
					if (localName == BookmarkStart.b("", 4))
					{
						paragraph = textBox.Body.AddParagraph();
						ReadParagraphContent(reader, paragraph.Items);
					}
					else if (localName == BookmarkStart.b("", 4))
					{
						table = textBox.Body.AddTable();
						ReadTable(reader, table as Table);
						// A table that ended up with no rows is removed from the body.
						if (table.Rows.Count <= 0 && textBox.Body.Items.Contains(table))
						{
							textBox.Body.Items.Remove(table);
						}
					}
					else if (localName == BookmarkStart.b("", 4))
					{
						tag = textBox.Body.atm();
						ReadTagProperties(reader, tag as StructureDocumentTag);
					}
				}
			}
			// After each node, the reader moves on and SkipToElement advances it before the loop
			// checks again.
			reader.Read();
			SkipToElement(reader);
		}
	}
	/// <summary>
	/// The style attribute is tested by substring. The fit-to-text flag is set independently of
	/// layout flow, only the first matching direction is applied, and with no match LayoutFlowAlt
	/// stays unchanged.
	/// </summary>
	private void ReadTextDirection(XmlReader reader, TextBox textBox)
	{
		string style = reader.GetAttribute(BookmarkStart.b("", 14));
		if (style == null)
		{
			return;
		}
		if (style.Contains(BookmarkStart.b("", 14)))
		{
			textBox.Format.IsFitShapeToText = true;
		}
		if (style.Contains(BookmarkStart.b("", 14)))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.LeftToRight;
		}
		else if (style.Contains(BookmarkStart.b("", 14)))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.TopToBottomRotated;
		}
		else if (style.Contains(BookmarkStart.b("", 14)))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.RightToLeft;
		}
		else if (style.Contains(BookmarkStart.b("", 14)))
		{
			textBox.Format.LayoutFlowAlt = TextDirection.RightToLeftRotated;
		}
	}
}
