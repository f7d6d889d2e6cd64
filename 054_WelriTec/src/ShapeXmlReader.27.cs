/*
 * Converts picture markup read as XML into document picture objects, with helpers that parse
 * comma-separated integer lists and coordinate-pair lists. ParsePicture copies the current node
 * into a MemoryStream and opens a fresh XmlReader over it for each pass. Each pass searches for a
 * different piece: field start, shape flag, image reference and effects, properties, crop, and
 * border line. ParsePictureEffects reads a separate copy of the image-reference node and returns
 * the picture id and image source through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ShapeXmlReader
{
		private List<System.Drawing.PointF> ParsePointList(string value)
		{
			// Each match's whole Value is stored, and consecutive values are then paired as x and
			// y; an odd leftover value is dropped.
			Regex pointPattern = new Regex(ClipboardData.b(@" (?'x'-?[0-9]+)  (?'y'-?[0-9]+)", 6));
			MatchCollection matches = pointPattern.Matches(value);
			string[] numbers = new string[matches.Count];
			for (int i = 0; i < matches.Count; i++)
			{
				numbers[i] = matches[i].Value;
			}
			List<PointF> points = new List<PointF>();
			for (int j = 0; j < numbers.Length / 2; j++)
			{
				points.Add(new PointF(float.Parse(numbers[2 * j], NumberStyles.Float, CultureInfo.InvariantCulture), float.Parse(numbers[2 * j + 1], NumberStyles.Float, CultureInfo.InvariantCulture)));
			}
			// Callers get null rather than an empty list when nothing was parsed.
			if (points.Count > 0)
			{
				return points;
			}
			return null;
		}

		private List<int> ParseIntList(string value)
		{
			List<int> result = new List<int>();
			// Empty segments are skipped, so "1,,2," gives [1, 2]; any non-integer segment makes
			// int.Parse throw.
			string[] parts = value.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];
				if (string.IsNullOrEmpty(part))
				{
					continue;
				}
				int number = int.Parse(part, NumberStyles.Integer, CultureInfo.InvariantCulture);
				result.Add(number);
			}
			return result;
		}

		private ParagraphBase ParsePicture(XmlReader reader, ParagraphItemCollection items, ref MemoryStream stream)
		{
			if (reader.LocalName != ClipboardData.b("blipFill", 10))
			{
				throw new XmlException(ClipboardData.b("The current local node is not a paragraph node!", 10));
			}
			// The caller's stream is replaced with a copy of this node, and every later pass
			// rewinds it to position 0. This is needed because ReadToFollowing only moves forward,
			// so each section must be searched from the start.
			stream = CopyNodeToStream(reader);
			XmlReader pictureReader = TextFormatHelpers.OpenXmlReader(stream);
			while (pictureReader.NodeType != XmlNodeType.Element)
			{
				pictureReader.Read();
			}
			// The result decides the ending: when a field start was appended, the picture and a
			// matching field end go into items and null is returned.
			bool hasFieldStart = AppendFieldStart(pictureReader, items);
			pictureReader = TextFormatHelpers.OpenXmlReader(stream);
			while (pictureReader.NodeType != XmlNodeType.Element)
			{
				pictureReader.Read();
			}
			// When the flag is false, the node is read as a general shape instead of a picture.
			if (!ReadBooleanFlag(pictureReader))
			{
				stream.Position = 0L;
				return ReadShapeFromStream(stream);
			}
			WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(document);
			string pictureId = null;
			string imageSource = null;
			pictureReader.ReadToFollowing(ClipboardData.b("blip", 10), ClipboardData.b("a", 10));
			MemoryStream effectsStream = CopyNodeToStream(pictureReader);
			// Fills pictureId and imageSource; both stay null if that node's root name does not
			// match.
			ParsePictureEffects(effectsStream, picture, ref pictureId, ref imageSource);
			bool isHeaderPicture = ClipboardText.StartsWith(ClipboardData.b("", 10)) || ClipboardText.StartsWith(ClipboardData.b("", 10));
			picture.IsHeaderPicture = isHeaderPicture;
			// An id reference takes precedence over an image source; with neither, or an image
			// that fails to load, no item is produced.
			if (pictureId != null)
			{
				LoadPicture(picture, pictureId, isHeaderPicture, false);
			}
			else
			{
				if (imageSource == null)
				{
					return null;
				}
				Image image = LoadImage(imageSource, isHeaderPicture, false);
				if (image == null)
				{
					return null;
				}
				picture.LoadImage(image);
			}
			stream.Position = 0L;
			pictureReader = TextFormatHelpers.OpenXmlReader(stream);
			if (pictureReader.ReadToFollowing(ClipboardData.b("", 10), ClipboardData.b("", 10)))
			{
				using (MemoryStream propertiesStream = CopyNodeToStream(pictureReader))
				{
					ReadPictureProperties(propertiesStream, picture);
				}
			}
			stream.Position = 0L;
			pictureReader = TextFormatHelpers.OpenXmlReader(stream);
			if (pictureReader.ReadToFollowing(ClipboardData.b("", 10), ClipboardData.b("", 10)))
			{
				string cropBottom = pictureReader.GetAttribute(ClipboardData.b("", 10));
				if (cropBottom != null && cropBottom.Trim().Length > 0)
				{
					// Crop attributes are scaled by 100000, so 25000 becomes 0.25.
					picture.CropFromBottom = float.Parse(cropBottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
				}
				string cropLeft = pictureReader.GetAttribute(ClipboardData.b("", 10));
				if (cropLeft != null && cropLeft.Trim().Length > 0)
				{
					picture.CropFromLeft = float.Parse(cropLeft, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
				}
				string cropRight = pictureReader.GetAttribute(ClipboardData.b("", 10));
				if (cropRight != null && cropRight.Trim().Length > 0)
				{
					picture.CropFromRight = float.Parse(cropRight, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
				}
				string cropTop = pictureReader.GetAttribute(ClipboardData.b("", 10));
				if (cropTop != null && cropTop.Trim().Length > 0)
				{
					picture.CropFromTop = float.Parse(cropTop, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
				}
			}
			stream.Position = 0L;
			pictureReader = TextFormatHelpers.OpenXmlReader(stream);
			if (pictureReader.ReadToFollowing(ClipboardData.b("", 10), ClipboardData.b("", 10)))
			{
				string lineWidth = pictureReader.GetAttribute(ClipboardData.b("", 10));
				string lineStyle = pictureReader.GetAttribute(ClipboardData.b("", 10));
				bool hasLine = false;
				pictureReader.Read();
				// The first child element decides whether a border exists: an unrecognised or
				// explicitly "no line" child leaves hasLine false and ends the loop. Children that
				// set a colour only take effect after a line child has already set hasLine.
				while (pictureReader.NodeType == XmlNodeType.Element && pictureReader.LocalName != ClipboardData.b("", 10))
				{
					string name = pictureReader.LocalName;
					if (name == ClipboardData.b("", 10))
					{
						hasLine = false;
					}
					else if (name == ClipboardData.b("", 10))
					{
						hasLine = true;
						picture.Borders.BorderType = WelriTec.Documents.BorderStyle.Single;
						picture.Borders.LineWidth = 0.5f;
					}
					else if (name == ClipboardData.b("", 10))
					{
						hasLine = true;
						picture.Borders.BorderType = WelriTec.Documents.BorderStyle.Single;
						picture.Borders.LineWidth = 0.5f;
					}
					else if (name == ClipboardData.b("", 10))
					{
						string schemeName = pictureReader.GetAttribute(ClipboardData.b("", 10));
						// Unknown scheme names are ignored; the colour is looked up in the
						// document's colour scheme, and the scheme name is kept as well.
						if (schemeName != null && document.ColorScheme.ContainsKey(schemeName))
						{
							string schemeColor = document.ColorScheme[schemeName];
							if (hasLine)
							{
								picture.Borders.Color = ParseColor2(schemeColor);
								picture.Borders.ColorShemeName = schemeName;
							}
						}
					}
					else if (name == ClipboardData.b("", 10))
					{
						string colorValue = pictureReader.GetAttribute(ClipboardData.b("", 10));
						if (colorValue != null && hasLine)
						{
							picture.Borders.Color = ParseColor2(colorValue);
						}
					}
					if (!hasLine)
					{
						break;
					}
					pictureReader.Read();
				}
				// Width and style attributes from the outer element override the 0.5 default set
				// by the line child. The width is divided by 12700, the number of EMUs per point,
				// so 12700 gives a 1-point border.
				if (hasLine)
				{
					if (lineWidth != null)
					{
						picture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
					}
					if (lineStyle != null)
					{
						picture.Borders.BorderType = ParseBorderStyle(lineStyle);
					}
				}
			}
			pictureReader.Close();
			stream.Position = 0L;
			pictureReader = TextFormatHelpers.OpenXmlReader(stream);
			// Without a field start, the imported picture is returned for the caller to place.
			if (!hasFieldStart)
			{
				return ImportPicture(pictureReader, picture);
			}
			AppendItem(ImportPicture(pictureReader, picture), items);
			WelriTec.Fields.FieldMark fieldEnd = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
			AppendItem(fieldEnd, items);
			return null;
		}

		private void ParsePictureEffects(System.IO.MemoryStream stream, WelriTec.Fields.DocPicture picture, ref string pictureId, ref string imageSource)
		{
			XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
			// Returns without changing the ref values when the root element name does not match.
			if (reader.LocalName != ClipboardData.b("", 15))
			{
				return;
			}
			pictureId = reader.GetAttribute(ClipboardData.b("", 15), ClipboardData.b("", 15));
			imageSource = reader.GetAttribute(ClipboardData.b("", 15), ClipboardData.b("", 15));
			reader.Read();
			SkipWhitespace(reader);
			// Walks sibling elements until the end name is reached or the reader runs out of
			// nodes, which gives an empty LocalName.
			while (reader.LocalName != ClipboardData.b("blipFill", 15) && !string.IsNullOrEmpty(reader.LocalName))
			{
				string name = reader.LocalName;
				if (name == ClipboardData.b("alphaModFix", 15))
				{
					string amount = reader.GetAttribute(ClipboardData.b("amt", 15));
					if (!string.IsNullOrEmpty(amount))
					{
						// Divided by 1000, so an amount of 50000 gives 50.
						picture.AlphaModFix = float.Parse(amount, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000;
					}
				}
				else if (name == ClipboardData.b("grayscl", 15))
				{
					picture.Color = WelriTec.Documents.PictureColor.Grayscale;
				}
				else if (name == ClipboardData.b("lum", 15))
				{
					Regex minusPattern = new Regex(ClipboardData.b("[-]+", 15));
					Regex digitPattern = new Regex(ClipboardData.b("[0-9]+", 15));
					string brightness = reader.GetAttribute(ClipboardData.b("bright", 15));
					if (!string.IsNullOrEmpty(brightness))
					{
						// A value containing a minus sign has every minus removed and is stored
						// unscaled, so "-20000" gives 20000. A plain value is divided by 1000, so
						// "20000" gives 20. The same rule applies to contrast.
						if (minusPattern.IsMatch(brightness))
						{
							picture.Brightness = float.Parse(brightness.Replace(ClipboardData.b("-", 15), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
						}
						else if (digitPattern.IsMatch(brightness))
						{
							picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000;
						}
					}
					string contrast = reader.GetAttribute(ClipboardData.b("contrast", 15));
					if (!string.IsNullOrEmpty(contrast))
					{
						if (minusPattern.IsMatch(contrast))
						{
							picture.Contrast = float.Parse(contrast.Replace(ClipboardData.b("-", 15), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
						}
						else if (digitPattern.IsMatch(contrast))
						{
							picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000;
						}
					}
				}
				reader.Read();
				SkipWhitespace(reader);
			}
		}
	}
