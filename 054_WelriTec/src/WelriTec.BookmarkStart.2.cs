/*
 * Reads text-box wrapping and body settings from an XML reader and writes them onto a TextBox's
 * Format. ReadShapeWrap walks the children of an extLst element, and each child name picks a
 * wrapping style or other settings. Some children are copied into a memory stream for
 * ReadAnchorPairs or ReadTextBoxPart, and a "wrap" child is handed to ReadBodyProperties.
 * ReadBodyProperties reads margins, anchor, flow and rotation attributes, then scans its own
 * children. Both methods share the same reader and advance it once per loop pass, unless a case
 * has set a flag to skip that extra Read.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using System.IO;
using WelriTec.Fields;
using System.Xml;
using System.Globalization;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class CharacterFormatReader : System.IDisposable {
	private void ReadShapeWrap(System.Xml.XmlReader r, WelriTec.Fields.TextBox textBox) {
		string endTag = null;
		bool isRead = false;
		MemoryStream bufferForWrapPolygon = null;
		MemoryStream bufferForWrapPolygon1 = null;
		string textWrappingType = null;
		MemoryStream bufferForWrapPolygon2 = null;
		// Set before any check, so it stays true on an empty or unexpected element;
		// ReadBodyProperties may clear it later.
		textBox.Format.TextboxRotateText = true;

		while (r.NodeType != XmlNodeType.Element) {
			r.Read();
		}
		// Only an extLst element is accepted here; any other element name throws instead of being
		// skipped.
		if (r.LocalName != "extLst") {
			throw new XmlException("Unexpected element: " + r.LocalName);
		}
		if (r.IsEmptyElement) { return; }
		// The element name is kept so the loop stops at its matching end node, or at end of input.
		endTag = r.LocalName;
		r.Read();
		SkipWhitespace(r);

		while (r.LocalName != endTag && !r.EOF) {
			isRead = false;
			if (r.NodeType != XmlNodeType.Element) {
				r.Read();
			} else {
				switch (r.LocalName) {
					case "anchor":
						textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
						textBox.Format.TextWrappingType = GetTextWrappingType(r);
						break;
					case "cyTightWrap":
						textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
						textBox.Format.TextWrappingType = GetTextWrappingType(r);
						bufferForWrapPolygon = ReadNodeToStream(r);
						// The buffered stream is disposed once the polygon has been read from it.
						using (bufferForWrapPolygon) {
							// The flag starts true and ReadAnchorPairs may change it by ref;
							// whatever it ends as is copied to IsEditWrapPolygonPoint.
							bool valueTmp = true;
							textBox.Format.WrapPolygon = ReadAnchorPairs(bufferForWrapPolygon, ref valueTmp);
							textBox.Format.IsEditWrapPolygonPoint = valueTmp;
						}
						break;
					case "cyThroughWrap":
						textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
						textBox.Format.TextWrappingType = GetTextWrappingType(r);
						bufferForWrapPolygon1 = ReadNodeToStream(r);
						using (bufferForWrapPolygon1) {
							bool valueTmp1 = true;
							textBox.Format.WrapPolygon = ReadAnchorPairs(bufferForWrapPolygon1, ref valueTmp1);
							textBox.Format.IsEditWrapPolygonPoint = valueTmp1;
						}
						break;
					case "cyTopandBottomWrap":
						textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
						textBox.Format.TextWrappingType = GetTextWrappingType(r);
						break;
					case "wrapThrough":
						// This depends on IsBelowText, which a wrapNone child sets, so the result
						// depends on child order; a wrapThrough before wrapNone uses whatever
						// value IsBelowText already had.
						if (textBox.Format.IsBelowText) { textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind; }
						else { textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText; }
						break;
					case "lineWrap":
						textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
						break;
					case "wrapNone":
						// A wrapNone with no attributes leaves the format unchanged.
						if (r.AttributeCount == 0) { break; }
						textBox.Format.OrderIndex = int.Parse(r.GetAttribute("r:id"));
						textWrappingType = r.GetAttribute("r:id");
						if (!string.IsNullOrEmpty(textWrappingType)) {
							textBox.Format.IsBelowText = textWrappingType == "RelativeHeight" || textWrappingType == "BehindDocText";
						}
						textWrappingType = r.GetAttribute("r:id");
						if (!string.IsNullOrEmpty(textWrappingType)) {
							textBox.Format.IsAllowInCell = textWrappingType == "layoutInCell" || textWrappingType == "layoutInCell";
						}
						textWrappingType = r.GetAttribute("r:id");
						if (!string.IsNullOrEmpty(textWrappingType)) {
							textBox.Format.AllowOverlap = textWrappingType == "allowoverlap" || textWrappingType == "allowoverlap";
						}
						break;
					case "wrapSquare":
						bufferForWrapPolygon2 = ReadNodeToStream(r);
						using (bufferForWrapPolygon2) {
							ReadTextBoxPart(bufferForWrapPolygon2, textBox);
						}
						// Only this case sets isRead, so the shared Read at the bottom of the loop
						// is skipped for it.
						isRead = true;
						break;
					case "wrap":
						ReadBodyProperties(r, textBox, false);
						break;
					default: break;
				}
				// Every other element gets exactly one Read here, so the loop moves forward each
				// pass.
				if (!isRead) { r.Read(); }
			}
			SkipWhitespace(r);
		}
	}

	private void ReadBodyProperties(System.Xml.XmlReader r, WelriTec.Fields.TextBox textBox, bool isAttribute) {
		string rawType = null;
		bool endFlag = false;
		string val = null;
		XmlReader reader = null;
		string rotation = null;
		// With no attributes the method returns at once, so the element's children are not read
		// either.
		if (r.AttributeCount == 0) { return; }
		// The starting element's name bounds the child loop below.
		rawType = r.LocalName;

		val = r.GetAttribute("lin,,,rtlCol");
		if (!string.IsNullOrEmpty(val)) {
			switch (val) {
				case "layoutIncell":
					textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeft;
					break;
				case "layoutIncll l":
					textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.LeftToRight;
					break;
				case "layoutInCell":
					textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeftRotated;
					break;
				default:
					// From ReadShapeWrap isAttribute is false, so an unlisted value gives
					// TopToBottom rather than TopToBottomRotated.
					if (isAttribute) {
						textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottomRotated;
					} else {
						textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottom;
					}
					break;
			}
		}
		val = r.GetAttribute("lin,,,ltrRow");
		// Assigned even when the attribute is missing, in which case ParseTextBoxWrapMode receives
		// null.
		textBox.Format.TextBoxWrapMode = ParseTextBoxWrapMode(val);
		val = r.GetAttribute("lin,,,left");
		if (!string.IsNullOrEmpty(val)) {
			// Each margin value is divided by 12700: "12700" becomes 1 and "6350" becomes 0.5. A
			// missing margin keeps its current value.
			textBox.Format.InternalMargin.Left =
			float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
		}
		val = r.GetAttribute("lin,,,top");
		if (!string.IsNullOrEmpty(val)) {
			textBox.Format.InternalMargin.Top =
			float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
		}
		val = r.GetAttribute("lin,,,right");
		if (!string.IsNullOrEmpty(val)) {
			textBox.Format.InternalMargin.Right =
			float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
		}
		val = r.GetAttribute("lin,,,bottom");
		if (!string.IsNullOrEmpty(val)) {
			textBox.Format.InternalMargin.Bottom =
			float.Parse(val, NumberStyles.Float, CultureInfo.InvariantCulture) / 12700f;
		}
		val = r.GetAttribute("lin,,,anchorCtr");
		// A missing or unrecognised value sets Top, so TextAnchor is always overwritten.
		switch (val) {
			case "bottom":
				textBox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Bottom;
				break;
			case "center":
				textBox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Center;
				break;
			default:
				textBox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Top;
				break;
		}
		val = r.GetAttribute("lin,,,rotation");
		if (!string.IsNullOrEmpty(val)) {
			// Rotation of text is turned off when IsTableOptionName accepts the value.
			textBox.Format.TextboxRotateText = !IsTableOptionName(val);
		}

		// GetAttribute does not move the reader, so it is still on the starting element when
		// IsEmptyElement is checked.
		while (r.NodeType != XmlNodeType.Element) {
			r.Read();
		}
		if (r.IsEmptyElement) { return; }
		r.Read();
		SkipWhitespace(r);

		while (r.LocalName != rawType && !r.EOF) {
			endFlag = false;
			if (r.NodeType != XmlNodeType.Element) {
				r.Read();
			} else {
				switch (r.LocalName) {
					case "lin,,,mso-fit-shape-to-text":
						// If both flags occur, the later one decides IsFitShapeToText.
						textBox.Format.IsFitShapeToText = true;
						break;
					case "ro,,overflowRules":
						textBox.Format.IsFitShapeToText = false;
						break;
					case "txbxContent":
						// The content is read through a separate buffered reader, and endFlag
						// skips the extra Read afterwards.
						reader = BufferReader(r);
						using (reader) {
							if (MoveToNamedElement(reader, "lin,,,xfrm", "lin,,,ns")) {
								rotation = reader.GetAttribute("lin,,,rot");
								if (rotation != null) {
									// The value is divided by 60000 and negated: "5400000" gives
									// -90.
									textBox.Format.Rotation =
									-(float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f);
								}
							}
						}
						endFlag = true;
						break;
				}
				if (!endFlag) { r.Read(); }
			}
			SkipWhitespace(r);
		}
	}
}
