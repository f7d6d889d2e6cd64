internal partial class DocumentXmlReader : System.IDisposable {
	/// <summary>
	/// Fills textBox.Format from the children of one wrapping element. The reader may start on or
	/// before that element. The outer element's name must match the expected name, or an
	/// XmlException is thrown. Each child element whose name is in the shared lookup table is
	/// handled by index. The loop ends at the next node with the same local name, or at end of
	/// file.
	/// </summary>
	private void ReadWrapProperties(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox) {
		string elementName = default;
		bool streamConsumed = default;
		System.IO.MemoryStream tightStream = default, throughStream = default;
		string attributeValue = default;
		System.IO.MemoryStream fillStream = default;
		string localName = default;
		int stringKey = 18;
		// Skips whitespace, declarations and other non-element nodes, so the name check below
		// tests the first real element.
		while (reader.NodeType != System.Xml.XmlNodeType.Element) {
			reader.Read();
		}
		// The exception message adds the local name that was actually found, so a wrong root can
		// be seen in the error.
		if (reader.LocalName != WelriTec.Collections.ColumnCollection.b("", stringKey)) {
			throw new System.Xml.XmlException(WelriTec.Collections.ColumnCollection.b("", stringKey) + reader.LocalName);
		}
		// A self-closing element has no children, so the method returns at once and leaves the
		// format unchanged.
		if (reader.IsEmptyElement) {
			return;
		}
		// The loop stops at the first node with this local name. That is normally the matching end
		// tag, but a nested element with the same name would also stop it.
		elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != elementName && !reader.EOF) {
			// This is reset for each child. The branch that copies its element into a stream
			// treats the reader as already moved past it, and sets this flag so the Read below
			// does not also skip the next sibling.
			streamConsumed = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Read();
			}
			else {
				localName = reader.LocalName;
				if (localName != null) {
					// The name-to-index table is built lazily on first use and stored in
					// LookupTables.WrapElementIndex. Later calls, and other readers, reuse it
					// without rebuilding.
					if (LookupTables.WrapElementIndex == null) {
						System.Collections.Generic.Dictionary<string, int> elementIndices = new System.Collections.Generic.Dictionary<string, int>(16);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 0);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 1);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 2);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 3);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 4);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 5);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 6);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 7);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 8);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 9);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 10);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 11);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 12);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 13);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 14);
						elementIndices.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 15);
						LookupTables.WrapElementIndex = elementIndices;
					}
					int index;
					// Element names not found in the table fall through to the Read below and are
					// ignored.
					if (LookupTables.WrapElementIndex.TryGetValue(localName, out index)) {
						switch (index) {
							case 0: {
									// Cases 0 to 3 set a wrapping style and take the wrapping type
									// from the same element through ParseTextWrappingType.
									textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
									textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
									break;
								}
							case 1: {
									textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Tight;
									textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
									// The element is copied to a memory stream and parsed into the
									// wrap polygon. editable starts true and ReadGridColumns can
									// clear it through the ref parameter. The finally block
									// disposes the stream even when parsing throws.
									tightStream = CopyNodeToStream(reader);
									try {
										bool editable = true;
										textBox.Format.WrapPolygon = ReadGridColumns(tightStream, ref editable);
										textBox.Format.IsEditWrapPolygonPoint = editable;
									}
									finally {
										if (tightStream != null) {
											tightStream.Dispose();
										}
									}
									break;
								}
							case 2: {
									textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Through;
									textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
									throughStream = CopyNodeToStream(reader);
									try {
										bool editable = true;
										textBox.Format.WrapPolygon = ReadGridColumns(throughStream, ref editable);
										textBox.Format.IsEditWrapPolygonPoint = editable;
									}
									finally {
										if (throughStream != null) {
											throughStream.Dispose();
										}
									}
									break;
								}
							case 3: {
									textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.TopAndBottom;
									textBox.Format.TextWrappingType = ParseTextWrappingType(reader);
									break;
								}
							case 4: {
									// The choice between Behind and InFrontOfText depends on
									// IsBelowText, which case 6 sets. So the result depends on
									// whether that element came earlier in the input.
									if (textBox.Format.IsBelowText) {
										textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Behind;
									}
									else {
										textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
									}
									break;
								}
							case 5: {
									textBox.Format.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
									break;
								}
							case 6: {
									// Attributes are read only when the element has some.
									// int.Parse throws if the first attribute is missing or not an
									// integer.
									if (reader.AttributeCount != 0) {
										textBox.Format.OrderIndex = int.Parse(reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey)));
										attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
										// Each flag changes only when its attribute is present and
										// non-empty, and then becomes true if the value matches
										// either accepted spelling. Otherwise the previous value
										// is kept.
										if (!string.IsNullOrEmpty(attributeValue)) {
											textBox.Format.IsBelowText = (attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey) || attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey));
										}
										attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
										if (!string.IsNullOrEmpty(attributeValue)) {
											textBox.Format.IsAllowInCell = (attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey) || attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey));
										}
										attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
										if (!string.IsNullOrEmpty(attributeValue)) {
											textBox.Format.AllowOverlap = (attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey) || attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey));
										}
									}
									break;
								}
							case 7: {
									// Cases 7 to 13 are recognised names that change nothing.
									// Their elements are passed over by the Read after the switch.
									break;
								}
							case 8: {
									break;
								}
							case 9: {
									break;
								}
							case 10: {
									break;
								}
							case 11: {
									break;
								}
							case 12: {
									break;
								}
							case 13: {
									break;
								}
							case 14: {
									// The background is loaded from a copy of the element. The
									// stream is disposed in the finally block whether or not
									// LoadBackground succeeds.
									fillStream = CopyNodeToStream(reader);
									try {
										LoadBackground(fillStream, textBox);
									}
									finally {
										if (fillStream != null) {
											fillStream.Dispose();
										}
									}
									streamConsumed = true;
									break;
								}
							case 15: {
									// Nested body properties are read with useRotatedDirection
									// false. streamConsumed stays false, so the Read below still
									// runs after that call returns.
									ReadBodyProperties(reader, textBox, false);
									break;
								}
						}
					}
				}
				if (!streamConsumed) {
					reader.Read();
				}
			}
			// Runs after every step, so that each loop test sees the reader positioned by
			// SkipToElement.
			SkipToElement(reader);
		}
	}
	/// <summary>
	/// Applies a body element's attributes to textBox.Format, then scans its children for
	/// fit-to-shape and rotation settings. If the element has no attributes, the method returns at
	/// once, and neither attributes nor children are read.
	/// </summary>
	private void ReadBodyProperties(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox, bool useRotatedDirection) {
		string elementName = default, attributeValue = default;
		bool childConsumed = default;
		System.Xml.XmlReader childReader = default;
		string rotationValue = default, anchorValue = default, childName = default;
		int stringKey = 9;
		if (reader.AttributeCount == 0) {
			return;
		}
		elementName = reader.LocalName;
		// Three recognised values select a fixed direction. Any other non-empty value gives
		// TopToBottom, or TopToBottomRotated when useRotatedDirection is true. A missing or empty
		// attribute leaves the direction unchanged.
		attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		if (!string.IsNullOrEmpty(attributeValue)) {
			if (attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
				textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeft;
			}
			else if (attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
				textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.LeftToRight;
			}
			else if (attributeValue == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
				textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.RightToLeftRotated;
			}
			else if (!useRotatedDirection) {
				textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottom;
			}
			else {
				textBox.Format.LayoutFlowAlt = WelriTec.Documents.TextDirection.TopToBottomRotated;
			}
		}
		attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		// ParseWrapMode is called even when the attribute is absent, so it receives null in that
		// case.
		textBox.Format.TextBoxWrapMode = ParseWrapMode(attributeValue);
		attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		if (!string.IsNullOrEmpty(attributeValue)) {
			// Each margin is divided by 12700, so an attribute of "91440" gives a left margin of
			// 7.2. A missing margin keeps its previous value.
			textBox.Format.InternalMargin.Left = float.Parse(attributeValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700f;
		}
		attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		if (!string.IsNullOrEmpty(attributeValue)) {
			textBox.Format.InternalMargin.Top = float.Parse(attributeValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700f;
		}
		attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		if (!string.IsNullOrEmpty(attributeValue)) {
			textBox.Format.InternalMargin.Right = float.Parse(attributeValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700f;
		}
		attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		if (!string.IsNullOrEmpty(attributeValue)) {
			textBox.Format.InternalMargin.Bottom = float.Parse(attributeValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 12700f;
		}
		// Two values map to Bottom and Center. Every other value, including a missing attribute,
		// sets Top.
		anchorValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		if (anchorValue == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
			textBox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Bottom;
		}
		else if (anchorValue == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
			textBox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Center;
		}
		else {
			textBox.Format.TextAnchor = WelriTec.ShapeVerticalAlignment.Top;
		}
		attributeValue = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
		if (!string.IsNullOrEmpty(attributeValue)) {
			// TextUpRight is the inverse of IsKnownAttribute for the value, and is changed only
			// when the value is present.
			textBox.Format.TextUpRight = !IsKnownAttribute(attributeValue);
		}
		// The reader is already on the element here, so this loop normally does nothing before the
		// empty check.
		while (reader.NodeType != System.Xml.XmlNodeType.Element) {
			reader.Read();
		}
		// A self-closing body element has attributes only, so the method returns after applying
		// them.
		if (reader.IsEmptyElement) {
			return;
		}
		reader.Read();
		SkipToElement(reader);
		// This uses the same scan pattern as ReadWrapProperties, and stops at the next node whose
		// local name equals the body element's name.
		while (reader.LocalName != elementName && !reader.EOF) {
			childConsumed = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Read();
			}
			else {
				childName = reader.LocalName;
				// Two child names set IsFitShapeToText to true and false. If both appear, the
				// later one wins.
				if (childName == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
					textBox.Format.IsFitShapeToText = true;
				}
				else if (childName == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
					textBox.Format.IsFitShapeToText = false;
				}
				else if (childName == WelriTec.Collections.ColumnCollection.b("", stringKey)) {
					// A separate reader is created over this child to look for a nested element.
					// Its rotation attribute is divided by 60000 and negated, so "5400000" becomes
					// -90. The reader is disposed in the finally block, and the child is then
					// treated as consumed, so no extra Read follows.
					childReader = CreateElementReader(reader);
					try {
						if (ReadToElement(childReader, WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey))) {
							rotationValue = childReader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey));
							if (rotationValue != null) {
								textBox.Format.Rotation = -(float.Parse(rotationValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 60000f);
							}
						}
					}
					finally {
						if (childReader != null) {
							((System.IDisposable)childReader).Dispose();
						}
					}
					childConsumed = true;
				}
				// Children that are not recognised, and the two fit children, are skipped with a
				// single Read.
				if (!childConsumed) {
					reader.Read();
				}
			}
			SkipToElement(reader);
		}
	}
}
