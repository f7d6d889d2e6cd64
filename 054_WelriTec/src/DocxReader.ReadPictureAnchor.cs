/*
 * Reads a drawing anchor element into a DocPicture. ReadPictureAnchor walks the anchor's children
 * and maps each child name to an index through a shared table that is built on first use.
 * Depending on the index, it either sets picture properties from attributes or passes the reader
 * to a helper. Sizes and distances arrive in EMUs and are divided by 12700 to get points.
 * ReadWrapTextElement, ReadWrapPolygonElement and ReadWrapPointsElement are a chain of nested
 * element readers that ends at ReadPreferRelative. All four readers follow one pattern: check the
 * start tag, return on an empty element, then loop until the matching name or end of input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : System.IDisposable {
	/// <summary>
	/// Fills the picture from the anchor element at or after the reader's position, leaving the
	/// reader on the anchor's closing node or at end of input.
	/// </summary>
	private void ReadPictureAnchor(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture) {
		int key = 10;
		// Skips any non-element nodes, such as whitespace or declarations, so the name check sees
		// the first element.
		while (reader.NodeType != System.Xml.XmlNodeType.Element) {
			reader.Read();
		}

		// A wrong element name throws, and the message ends with the name actually found.
		if (reader.LocalName != WelriTec.BookmarkStart.b("", key)) {
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key) + reader.LocalName);
		}

		// A self-closed anchor has no children, so the method returns before LockAspectRatio is
		// reset and leaves every property unchanged.
		if (reader.IsEmptyElement) {
			return;
		}

		string elementName = reader.LocalName;
		// 914400 EMUs per inch divided by 72 points per inch gives 12700; for example, 127000 EMUs
		// becomes 10 points.
		int emusPerPoint = 12700;
		reader.Read();
		SkipWhitespace(reader);
		// Starts as false before any child is read, so it stays false unless a child handled later
		// changes it.
		picture.LockAspectRatio = false;
		// Stops at the first node whose local name equals the anchor's own name (normally its end
		// tag), or at end of input.
		while (reader.LocalName != elementName && !reader.EOF) {
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				string childName = reader.LocalName;
				// The table is built once, stored in the static LookupTables.AnchorElementIndex
				// and reused by every later call.
				if (LookupTables.AnchorElementIndex == null) {
					System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(15);
					table.Add(WelriTec.BookmarkStart.b("", key), 0);
					table.Add(WelriTec.BookmarkStart.b("", key), 1);
					table.Add(WelriTec.BookmarkStart.b("", key), 2);
					table.Add(WelriTec.BookmarkStart.b("", key), 3);
					table.Add(WelriTec.BookmarkStart.b("", key), 4);
					table.Add(WelriTec.BookmarkStart.b("", key), 5);
					table.Add(WelriTec.BookmarkStart.b("", key), 6);
					table.Add(WelriTec.BookmarkStart.b("", key), 7);
					table.Add(WelriTec.BookmarkStart.b("", key), 8);
					table.Add(WelriTec.BookmarkStart.b("", key), 9);
					table.Add(WelriTec.BookmarkStart.b("", key), 10);
					table.Add(WelriTec.BookmarkStart.b("", key), 11);
					table.Add(WelriTec.BookmarkStart.b("", key), 12);
					table.Add(WelriTec.BookmarkStart.b("", key), 13);
					table.Add(WelriTec.BookmarkStart.b("", key), 14);
					LookupTables.AnchorElementIndex = table;
				}

				int index;
				// Child names that are not in the table are passed over without error.
				if (childName != null && LookupTables.AnchorElementIndex.TryGetValue(childName, out index)) {
					string value;
					switch (index) {
					case 0:
						{
							// Each of the four extents is updated only when its attribute is
							// present and non-empty, so missing sides keep their earlier values.
							string left = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							string top = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							string right = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							string bottom = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(left)) {
								picture.EffectExtentLeft = float.Parse(left, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint;
							}

							if (!string.IsNullOrEmpty(top)) {
								picture.EffectExtentTop = float.Parse(top, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint;
							}

							if (!string.IsNullOrEmpty(right)) {
								picture.EffectExtentRight = float.Parse(right, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint;
							}

							if (!string.IsNullOrEmpty(bottom)) {
								picture.EffectExtentBottom = float.Parse(bottom, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint;
							}

							break;
						}
					case 1:
						{
							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (value != null) {
								// If shape property 4131 is unset or the current Width is not
								// finite, the EMU value becomes the Width. Otherwise it becomes a
								// percentage of the existing Width: with a Width of 50 and 1270000
								// EMUs (100 points), the scale is 100 * 100 / 50 = 200.
								if (!picture.ShapePr.HasKey(4131) || float.IsNegativeInfinity(picture.Width) || float.IsPositiveInfinity(picture.Width) || float.IsNaN(picture.Width)) {
									picture.Width = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint;
								} else {
									picture.SetWidthScale(float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint * 100f / picture.Width);
								}
							}

							// Height follows the same rule as width, keyed on shape property 4132.
							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (value != null) {
								if (!picture.ShapePr.HasKey(4132) || float.IsNegativeInfinity(picture.Height) || float.IsPositiveInfinity(picture.Height) || float.IsNaN(picture.Height)) {
									picture.Height = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint;
								} else {
									picture.SetHeightScale(float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) / emusPerPoint * 100f / picture.Height);
								}
							}

							break;
						}
					case 2:
						ReadHorizontalPosition(reader, picture);
						break;
					case 3:
						ReadVerticalPosition(reader, picture);
						break;
					case 4:
						picture.Title = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
						picture.AlternativeText = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
						break;
					case 5:
						// Each of the wrapping cases 5 to 8 calls AdjustZOrder before setting the
						// style; case 9 does not.
						AdjustZOrder(picture);
						picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
						ReadTextWrapping(reader, picture);
						break;
					case 6:
						AdjustZOrder(picture);
						picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
						ReadTextWrapping(reader, picture);
						// After ReadTextWrapping, the current node is captured into a stream and
						// parsed into the wrap polygon. isEdited starts true, and
						// ReadCoordinatePairs can change it through the ref parameter.
						using (System.IO.MemoryStream tightStream = CaptureNode(reader)) {
							bool isEdited = true;
							picture.WrapPolygon = ReadCoordinatePairs(tightStream, ref isEdited);
							picture.IsEditWrapPolygonPoint = isEdited;
						}

						break;
					case 7:
						AdjustZOrder(picture);
						picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
						ReadTextWrapping(reader, picture);
						using (System.IO.MemoryStream throughStream = CaptureNode(reader)) {
							bool isEdited = true;
							picture.WrapPolygon = ReadCoordinatePairs(throughStream, ref isEdited);
							picture.IsEditWrapPolygonPoint = isEdited;
						}

						break;
					case 8:
						AdjustZOrder(picture);
						picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
						break;
					case 9:
						// Uses IsUnderText as it stands at this point. Case 10 sets it, so if that
						// child appears after this one, an earlier value decides between Behind
						// and InFrontOfText.
						if (picture.IsUnderText) {
							picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
						} else {
							picture.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
						}

						break;
					case 10:
						{
							// A child with no attributes changes nothing.
							if (reader.AttributeCount == 0) {
								break;
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								// These four distances use the same EMU-to-point division, but
								// they parse with the current culture instead of the invariant
								// one.
								picture.WrapDistanceTop = (float) (float.Parse(value) / 12700f);
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								picture.WrapDistanceBottom = (float) (float.Parse(value) / 12700f);
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								picture.WrapDistanceLeft = (float) (float.Parse(value) / 12700f);
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								picture.WrapDistanceRight = (float) (float.Parse(value) / 12700f);
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								// IsUnderText becomes true only when the value equals one of the
								// two accepted strings; any other non-empty value sets it to
								// false.
								picture.IsUnderText = ((value == WelriTec.BookmarkStart.b("", key)) || (value == WelriTec.BookmarkStart.b("", key)));
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								// int.Parse throws FormatException if the value is not an integer.
								picture.OrderIndex = int.Parse(value);
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								// LayoutInCell and AllowOverlap use the same two-string rule as
								// IsUnderText.
								picture.LayoutInCell = ((value == WelriTec.BookmarkStart.b("", key)) || (value == WelriTec.BookmarkStart.b("", key)));
							}

							value = reader.GetAttribute(WelriTec.BookmarkStart.b("", key));
							if (!string.IsNullOrEmpty(value)) {
								picture.AllowOverlap = ((value == WelriTec.BookmarkStart.b("", key)) || (value == WelriTec.BookmarkStart.b("", key)));
							}

							break;
						}
					case 11:
						ReadLockAspectRatio(reader, picture);
						break;
					case 12:
						ReadWidthPercent(reader, picture);
						break;
					case 13:
						ReadHeightPercent(reader, picture);
						break;
					case 14:
						ReadWrapTextElement(reader, picture);
						break;
					}
				}
			}

			// Moves past the node just handled, then past whitespace, before the loop tests the
			// name again.
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Checks for its element, throwing an XmlException on a mismatch, then hands each child with
	/// the expected name to ReadWrapPolygonElement until the matching name or end of input.
	/// </summary>
	private void ReadWrapTextElement(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture) {
		int key = 18;
		if (reader.LocalName != WelriTec.BookmarkStart.b("", key)) {
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
		}

		if (reader.IsEmptyElement) {
			return;
		}

		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF) {
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				if (reader.LocalName == WelriTec.BookmarkStart.b("", key)) {
					ReadWrapPolygonElement(reader, picture);
				}
			}

			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Second link of the chain; each child with the expected name goes to ReadWrapPointsElement,
	/// and other children are skipped.
	/// </summary>
	private void ReadWrapPolygonElement(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture) {
		int key = 5;
		if (reader.LocalName != WelriTec.BookmarkStart.b("", key)) {
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
		}

		if (reader.IsEmptyElement) {
			return;
		}

		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF) {
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				if (reader.LocalName == WelriTec.BookmarkStart.b("", key)) {
					ReadWrapPointsElement(reader, picture);
				}
			}

			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Last link of the chain; each child with the expected name is passed to ReadPreferRelative,
	/// and an empty element returns at once.
	/// </summary>
	private void ReadWrapPointsElement(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture) {
		int key = 2;
		if (reader.LocalName != WelriTec.BookmarkStart.b("", key)) {
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", key));
		}

		if (reader.IsEmptyElement) {
			return;
		}

		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF) {
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				if (reader.LocalName == WelriTec.BookmarkStart.b("", key)) {
					ReadPreferRelative(reader, picture);
				}
			}

			reader.Read();
			SkipWhitespace(reader);
		}
	}
}
