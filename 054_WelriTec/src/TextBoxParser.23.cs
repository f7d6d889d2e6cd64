/*
 * Reads picture settings from XML into a DocPicture. ReadPictureElement walks the child elements
 * of a picture node and maps each element name to a case number through a shared, lazily built
 * table. The cases apply the image source, title, cropping, chroma key, borders, wrapping and
 * aspect-ratio lock, and the four per-side border cases hand off to ReadBorder2, which uses
 * ParseBorderStyle2 for the line style. ReadPictureAttributes instead reads attributes of the
 * current element, including a semicolon-separated style string applied pair by pair. Both methods
 * cast the owner to DocPicture with as and then use the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// Moves the reader from the picture element's start tag until it reaches a node whose local
	/// name equals the starting element's name. An empty element returns at once without advancing
	/// the reader. Non-element nodes are skipped, and elements whose names are not in the table are
	/// ignored.
	/// </summary>
	private void ReadPictureElement(XmlReader reader, IDocumentObject owner)
	{
		int key = 9;
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		DocPicture picture = owner as DocPicture;
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				// The table is built on the first call and kept in LookupTables.ahsa, so every
				// later call shares it; each name maps to one of the case numbers handled below.
				if (LookupTables.ahsa == null)
				{
					Dictionary<string, int> elements = new Dictionary<string, int>(8);
					elements.Add(BookmarkStart.b("", key), 0);
					elements.Add(BookmarkStart.b("", key), 1);
					elements.Add(BookmarkStart.b("", key), 2);
					elements.Add(BookmarkStart.b("", key), 3);
					elements.Add(BookmarkStart.b("", key), 4);
					elements.Add(BookmarkStart.b("", key), 5);
					elements.Add(BookmarkStart.b("", key), 6);
					elements.Add(BookmarkStart.b("", key), 7);
					LookupTables.ahsa = elements;
				}
				int index;
				if (LookupTables.ahsa.TryGetValue(localName, out index))
				{
					switch (index)
					{
					case 0:
					{
						string imagePath = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						if (!string.IsNullOrEmpty(imagePath))
						{
							// The picture counts as a header picture when the part name begins
							// with either of two prefixes.
							bool isHeaderPicture = partName.StartsWith(BookmarkStart.b("", key)) || partName.StartsWith(BookmarkStart.b("", key));
							// The width and height are saved before the image loads and restored
							// afterwards, so loading the image cannot change the size the document
							// gave.
							float width = picture.Width;
							float height = picture.Height;
							LoadPictureImage(picture, imagePath, isHeaderPicture, false);
							picture.Width = width;
							picture.Height = height;
							picture.IsHeaderPicture = isHeaderPicture;
						}
						string title = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
						if (title != null)
						{
							picture.Title = title;
						}
						string cropTop = reader.GetAttribute(BookmarkStart.b("", key));
						if (cropTop != null && cropTop.EndsWith(BookmarkStart.b("", key)))
						{
							// A crop value is used only if it carries the expected suffix. The
							// suffix is stripped, the rest is parsed with the invariant culture,
							// and the result is divided by 65536, so a numeric part of 32768 gives
							// 0.5. Values without the suffix leave the crop unchanged.
							picture.CropFromTop = float.Parse(cropTop.Replace(BookmarkStart.b("", key), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
						}
						string cropBottom = reader.GetAttribute(BookmarkStart.b("", key));
						if (cropBottom != null && cropBottom.EndsWith(BookmarkStart.b("", key)))
						{
							picture.CropFromBottom = float.Parse(cropBottom.Replace(BookmarkStart.b("", key), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
						}
						string cropLeft = reader.GetAttribute(BookmarkStart.b("", key));
						if (cropLeft != null && cropLeft.EndsWith(BookmarkStart.b("", key)))
						{
							picture.CropFromLeft = float.Parse(cropLeft.Replace(BookmarkStart.b("", key), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
						}
						string cropRight = reader.GetAttribute(BookmarkStart.b("", key));
						if (cropRight != null && cropRight.EndsWith(BookmarkStart.b("", key)))
						{
							picture.CropFromRight = float.Parse(cropRight.Replace(BookmarkStart.b("", key), ""), NumberStyles.Float, CultureInfo.InvariantCulture) / 65536f;
						}
						string chromaKey = reader.GetAttribute(BookmarkStart.b("", key));
						if (chromaKey != null)
						{
							picture.ChromaKey = ParseColor2(chromaKey);
						}
						break;
					}
					case 1:
					{
						string borderType = reader.GetAttribute(BookmarkStart.b("", key));
						// The border type is set only while the picture's borders are not marked
						// NoBorder, and LookupBorderStyle is passed the attribute even when it is
						// null.
						if (!picture.Borders.NoBorder)
						{
							picture.Borders.BorderType = LookupBorderStyle(borderType);
						}
						break;
					}
					case 2:
					{
						string wrappingStyle = reader.GetAttribute(BookmarkStart.b("", key));
						if (wrappingStyle != null)
						{
							picture.TextWrappingStyle = ParseTextWrappingStyle(wrappingStyle);
						}
						string wrappingType = reader.GetAttribute(BookmarkStart.b("", key));
						if (wrappingType != null)
						{
							picture.TextWrappingType = ParseTextWrappingType(wrappingType);
						}
						break;
					}
					case 3:
						// Cases 3 to 6 each read one side's border from the attributes of the
						// current child element.
						ReadBorder2(reader, picture.Borders.Top);
						break;
					case 4:
						ReadBorder2(reader, picture.Borders.Left);
						break;
					case 5:
						ReadBorder2(reader, picture.Borders.Bottom);
						break;
					case 6:
						ReadBorder2(reader, picture.Borders.Right);
						break;
					case 7:
					{
						string aspectRatio = reader.GetAttribute(BookmarkStart.b("", key));
						if (!string.IsNullOrEmpty(aspectRatio))
						{
							// The lock takes the result of IsKnownTableElement for the value, and
							// a missing or empty attribute leaves the lock unchanged.
							picture.LockAspectRatio = IsKnownTableElement(aspectRatio);
						}
						break;
					}
					}
				}
			}
			// The handlers only read attributes, so this Read is the step that advances the loop
			// after every node it examines.
			reader.Read();
		}
	}

	/// <summary>
	/// Reads up to three attributes of the current element into the border. An absent attribute
	/// leaves that property as it was, and the reader does not move.
	/// </summary>
	private void ReadBorder2(XmlReader reader, Border border)
	{
		int key = 0;
		string value = reader.GetAttribute(BookmarkStart.b("", key));
		if (value != null)
		{
			BorderStyle style = ParseBorderStyle2(value);
			border.BorderType = style;
		}
		value = reader.GetAttribute(BookmarkStart.b("", key));
		if (value != null)
		{
			// Integer division by 8 happens before the cast to byte, so "12" gives 1 and "4" gives
			// 0.
			int width = int.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture) / 8;
			border.LineWidth = (byte)width;
		}
		value = reader.GetAttribute(BookmarkStart.b("", key));
		// Shadow is only ever switched on here, when the value equals one of three strings; it is
		// never cleared.
		if (value != null && (value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key)))
		{
			border.Shadow = true;
		}
	}

	/// <summary>
	/// Looks the name up in a 26-entry table cached in LookupTables.ahsb and turns the index into a
	/// BorderStyle. A null or unknown name returns BorderStyle.None.
	/// </summary>
	private BorderStyle ParseBorderStyle2(string value)
	{
		int key = 17;
		BorderStyle result = BorderStyle.None;
		if (value == null)
		{
			return result;
		}
		if (LookupTables.ahsb == null)
		{
			Dictionary<string, int> styles = new Dictionary<string, int>(26);
			styles.Add(BookmarkStart.b("", key), 0);
			styles.Add(BookmarkStart.b("", key), 1);
			styles.Add(BookmarkStart.b("", key), 2);
			styles.Add(BookmarkStart.b("", key), 3);
			styles.Add(BookmarkStart.b("", key), 4);
			styles.Add(BookmarkStart.b("", key), 5);
			styles.Add(BookmarkStart.b("", key), 6);
			styles.Add(BookmarkStart.b("", key), 7);
			styles.Add(BookmarkStart.b("", key), 8);
			styles.Add(BookmarkStart.b("", key), 9);
			styles.Add(BookmarkStart.b("", key), 10);
			styles.Add(BookmarkStart.b("", key), 11);
			styles.Add(BookmarkStart.b("", key), 12);
			styles.Add(BookmarkStart.b("", key), 13);
			styles.Add(BookmarkStart.b("", key), 14);
			styles.Add(BookmarkStart.b("", key), 15);
			styles.Add(BookmarkStart.b("", key), 16);
			styles.Add(BookmarkStart.b("", key), 17);
			styles.Add(BookmarkStart.b("", key), 18);
			styles.Add(BookmarkStart.b("", key), 19);
			styles.Add(BookmarkStart.b("", key), 20);
			styles.Add(BookmarkStart.b("", key), 21);
			styles.Add(BookmarkStart.b("", key), 22);
			styles.Add(BookmarkStart.b("", key), 23);
			styles.Add(BookmarkStart.b("", key), 24);
			styles.Add(BookmarkStart.b("", key), 25);
			LookupTables.ahsb = styles;
		}
		int index;
		if (!LookupTables.ahsb.TryGetValue(value, out index))
		{
			return result;
		}
		switch (index)
		{
		case 0:
			result = BorderStyle.Single;
			break;
		case 1:
			result = BorderStyle.Thick;
			break;
		case 2:
			result = BorderStyle.Double;
			break;
		case 3:
			result = BorderStyle.Hairline;
			break;
		case 4:
			result = BorderStyle.Dot;
			break;
		case 5:
			result = BorderStyle.DashLargeGap;
			break;
		case 6:
			result = BorderStyle.DotDash;
			break;
		case 7:
			result = BorderStyle.DotDotDash;
			break;
		case 8:
			result = BorderStyle.Triple;
			break;
		case 9:
			result = BorderStyle.ThinThickSmallGap;
			break;
		case 10:
			result = BorderStyle.ThickThinSmallGap;
			break;
		case 11:
			result = BorderStyle.ThinThickThinSmallGap;
			break;
		case 12:
			result = BorderStyle.ThinThickMediumGap;
			break;
		case 13:
			result = BorderStyle.ThickThinMediumGap;
			break;
		case 14:
			result = BorderStyle.ThinThickThinMediumGap;
			break;
		case 15:
			result = BorderStyle.ThinThickLargeGap;
			break;
		case 16:
			result = BorderStyle.ThickThinLargeGap;
			break;
		case 17:
			result = BorderStyle.ThinThickThinLargeGap;
			break;
		case 18:
			result = BorderStyle.Wave;
			break;
		case 19:
			result = BorderStyle.DoubleWave;
			break;
		case 20:
			result = BorderStyle.DashSmallGap;
			break;
		case 21:
			result = BorderStyle.DashDotStroker;
			break;
		case 22:
			result = BorderStyle.Emboss3D;
			break;
		case 23:
			result = BorderStyle.Engrave3D;
			break;
		case 24:
			result = BorderStyle.Outset;
			break;
		case 25:
			result = BorderStyle.Inset;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads attributes of the current element only and leaves the reader where it is.
	/// </summary>
	private void ReadPictureAttributes(XmlReader reader, IDocumentObject owner)
	{
		int key = 14;
		DocPicture picture = owner as DocPicture;
		string style = reader.GetAttribute(BookmarkStart.b("", key));
		if (style != null)
		{
			style = style.Trim();
			// Each semicolon-separated part goes to SplitKeyValuePair. Parts for which it returns
			// null are skipped, and the rest are applied in order by ApplyPictureAttribute, so a
			// later key overrides an earlier one.
			string[] parts = style.Split(new char[] { ';' });
			string[] pair = new string[2];
			for (int i = 0; i < parts.Length; i++)
			{
				pair = SplitKeyValuePair(parts[i]);
				if (pair != null)
				{
					ApplyPictureAttribute(picture, pair[0], pair[1]);
				}
			}
		}
		// Assigned directly, so the alternative text becomes null when the attribute is absent.
		picture.AlternativeText = reader.GetAttribute(BookmarkStart.b("", key));
		string value = reader.GetAttribute(BookmarkStart.b("", key));
		// When this attribute holds one specific value, a default single 0.5-point black border is
		// set first, and the color and weight attributes then override it if they are present.
		if (!string.IsNullOrEmpty(value) && value == BookmarkStart.b("", key))
		{
			picture.Borders.BorderType = BorderStyle.Single;
			picture.Borders.LineWidth = 0.5f;
			picture.Borders.Color = Color.Black;
			value = reader.GetAttribute(BookmarkStart.b("", key));
			if (!string.IsNullOrEmpty(value))
			{
				// Only the first space-separated token is read as an HTML color, and any further
				// tokens are ignored.
				string[] colorParts = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (colorParts.Length > 0)
				{
					picture.Borders.Color = ColorTranslator.FromHtml(colorParts[0]);
				}
			}
			value = reader.GetAttribute(BookmarkStart.b("", key));
			if (!string.IsNullOrEmpty(value))
			{
				picture.Borders.LineWidth = ParseLengthToPoints(value);
			}
		}
		value = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(value))
		{
			// LayoutInCell becomes true for any non-empty value except one specific string.
			picture.LayoutInCell = value != BookmarkStart.b("", key);
		}
		value = reader.GetAttribute(BookmarkStart.b("", key));
		if (!string.IsNullOrEmpty(value))
		{
			picture.WrapPolygon = ParsePairs(value);
		}
		value = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		if (!string.IsNullOrEmpty(value))
		{
			// AllowOverlap is false when the value matches either of two strings and true for any
			// other non-empty value.
			picture.AllowOverlap = !(value == BookmarkStart.b("", key) || value == BookmarkStart.b("", key));
		}
	}
}
