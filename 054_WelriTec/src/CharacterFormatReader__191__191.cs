internal partial class CharacterFormatReader : System.IDisposable
{
	/// <summary>
	/// Reads a standalone background fragment and, if it yields a colour, sets the text box fill to
	/// that solid colour. The stream is rewound and a new reader is created, so the caller's stream
	/// position does not matter. The first element must be "background", or an XmlException is
	/// thrown. An empty element leaves the text box unchanged.
	/// </summary>
	private void ReadBackgroundColor(System.IO.MemoryStream stream, WelriTec.Fields.TextBox textBox)
	{
		string elementName;
		System.Drawing.Color color;
		System.Xml.XmlReader reader;
		string colorName;
		string colorValue;
		stream.Position = 0;
		reader = XmlReaderFactory.CreateReader(stream);
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "background")
		{
			throw new System.Xml.XmlException("background " + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		// Color.Empty means no colour was found, so the fill stays unchanged unless some child
		// sets a colour.
		color = System.Drawing.Color.Empty;
		// The loop stops at the first node whose local name equals the outer element's name, which
		// is normally its end tag, or at end of input.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					// The name attribute is looked up in the document colour scheme, and the
					// scheme's value is parsed. An absent, empty or unknown name is skipped
					// without error.
					case "draw-color":
						colorName = reader.GetAttribute("name");
						if (string.IsNullOrEmpty(colorName))
						{
							break;
						}
						if (!document.ColorScheme.ContainsKey(colorName))
						{
							break;
						}
						color = ParseColor(document.ColorScheme[colorName]);
						break;
					case "header-footer-color":
						colorValue = reader.GetAttribute("name");
						if (string.IsNullOrEmpty(colorValue))
						{
							break;
						}
						// Here the attribute is parsed directly as a colour instead of going
						// through the scheme. If several colour children appear, the last one that
						// parses wins.
						color = ParseColor(colorValue);
						break;
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
		// Both the colour and the fill type are set together, so a parsed colour always switches
		// the fill to a solid colour.
		if (!color.IsEmpty)
		{
			textBox.Format.FillEfects.Color = color;
			textBox.Format.FillEfects.Type = WelriTec.Documents.BackgroundType.Color;
		}
	}
	/// <summary>
	/// Rewinds the stream and requires the first element to be "font-face-decls". It then walks
	/// that element's children. Only a "background" child affects the text box, through
	/// ReadBackgroundColor. The other children listed are copied out and dropped.
	/// </summary>
	private void ReadTextBoxBody(System.IO.MemoryStream stream, WelriTec.Fields.TextBox textBox)
	{
		string elementName;
		bool handled;
		System.IO.MemoryStream nodeStream;
		System.Xml.XmlReader reader;
		stream.Position = 0;
		reader = XmlReaderFactory.CreateReader(stream);
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "font-face-decls")
		{
			throw new System.Xml.XmlException("Unexpect Tag :" + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			handled = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			switch (reader.LocalName)
			{
				// These cases copy the node to a stream and dispose it at once, so their content
				// is ignored. Setting handled stops the loop from calling Read again for them.
				case "layout":
					nodeStream = ReadNodeToStream(reader);
					if (nodeStream != null)
					{
						nodeStream.Dispose();
					}
					handled = true;
					break;
				case "styles":
					nodeStream = ReadNodeToStream(reader);
					if (nodeStream != null)
					{
						nodeStream.Dispose();
					}
					handled = true;
					break;
				case "background":
					nodeStream = ReadNodeToStream(reader);
					// The finally block disposes the copied stream even when ReadBackgroundColor
					// throws, for example on an unexpected root element.
					try
					{
						ReadBackgroundColor(nodeStream, textBox);
					}
					finally
					{
						if (nodeStream != null)
						{
							nodeStream.Dispose();
						}
					}
					handled = true;
					break;
				case "page-layout":
					nodeStream = ReadNodeToStream(reader);
					if (nodeStream != null)
					{
						nodeStream.Dispose();
					}
					handled = true;
					break;
				case "automatic-styles":
					nodeStream = ReadNodeToStream(reader);
					if (nodeStream != null)
					{
						nodeStream.Dispose();
					}
					handled = true;
					break;
			}
			if (!handled)
			{
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}
	/// <summary>
	/// Rewinds the stream and requires a "page-layout" root element. It then passes each
	/// "background" child to ReadTextBoxBody and each "shape" child to ReadBodyProperties.
	/// </summary>
	private void ReadTextBoxPart(System.IO.MemoryStream stream, WelriTec.Fields.TextBox textBox)
	{
		System.Xml.XmlReader reader;
		bool specialLayout;
		bool handled;
		string elementName;
		string layoutValue;
		System.IO.MemoryStream nodeStream;
		stream.Position = 0;
		reader = XmlReaderFactory.CreateReader(stream);
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "page-layout")
		{
			throw new System.Xml.XmlException("page-layout" + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		elementName = reader.LocalName;
		// The specialLayout flag only affects shapes read after it is set. If
		// page-layout-properties comes before shape, the shape gets true; in the reverse order it
		// gets false.
		specialLayout = false;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			handled = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				SkipWhitespace(reader);
				continue;
			}
			switch (reader.LocalName)
			{
				case "background":
					nodeStream = ReadNodeToStream(reader);
					try
					{
						ReadTextBoxBody(nodeStream, textBox);
					}
					finally
					{
						if (nodeStream != null)
						{
							nodeStream.Dispose();
						}
					}
					handled = true;
					break;
				case "shape":
					ReadBodyProperties(reader, textBox, specialLayout);
					break;
				case "page-layout-properties":
					layoutValue = reader.GetAttribute("");
					if (layoutValue == "")
					{
						specialLayout = true;
					}
					break;
			}
			if (!handled)
			{
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}
	/// <summary>
	/// For each "position" or "size" child, three readers run in a fixed order on the same
	/// XmlReader. Each one starts wherever the previous one left the reader.
	/// </summary>
	private void ReadDocumentObject(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject documentObject)
	{
		string elementName;
		string name;
		if (reader.IsEmptyElement)
		{
			return;
		}
		elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				name = reader.LocalName;
				if (name == "position" || name == "size")
				{
					ReadStyleAttribute(reader, documentObject);
					ReadTextBoxProperties(reader, documentObject);
					ReadWrapping(reader, documentObject);
				}
			}
			reader.Read();
		}
	}
	/// <summary>
	/// Sets the text box wrapping style from the name attribute of "flow-with-text" children. A
	/// missing or empty name is skipped, and the last valid one wins.
	/// </summary>
	private void ReadWrapping(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject documentObject)
	{
		string elementName;
		string wrappingName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "flow-with-text")
			{
				wrappingName = reader.GetAttribute("name");
				if (!string.IsNullOrEmpty(wrappingName))
				{
					(documentObject as WelriTec.Fields.TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(wrappingName);
				}
			}
			reader.Read();
		}
	}
	/// <summary>
	/// Dispatches the children of the current element to the stroke, inset, text-direction,
	/// content, wrapping and image-fill readers.
	/// </summary>
	private void ReadTextBoxProperties(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject documentObject)
	{
		string elementName;
		bool handled;
		string styleName;
		System.IO.MemoryStream imageStream;
		if (reader.IsEmptyElement)
		{
			return;
		}
		elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			handled = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			switch (reader.LocalName)
			{
				case "":
					ReadStrokeAttributes(reader, documentObject as WelriTec.Fields.TextBox);
					break;
				case "content-frame":
					ReadTextBoxInsets(reader, documentObject as WelriTec.Fields.TextBox);
					ReadTextDirection(reader, documentObject as WelriTec.Fields.TextBox);
					// The shared characterFormat field is cleared before the frame content is
					// read, so ReadShapeContent starts with no format.
					characterFormat = null;
					ReadShapeContent(reader, documentObject);
					break;
				case "text-box":
					// The style-name value is parsed as a text wrapping style. A missing attribute
					// leaves the style unchanged.
					styleName = reader.GetAttribute("style-name");
					if (styleName == null)
					{
						break;
					}
					(documentObject as WelriTec.Fields.TextBox).Format.TextWrappingStyle = ParseTextWrappingStyle(styleName);
					break;
				case "image":
					// The image node is copied to its own stream for ReadTextBoxFillFromStream,
					// which is then disposed. The handled flag is set only if that call returns
					// normally.
					imageStream = ReadNodeToStream(reader);
					try
					{
						ReadTextBoxFillFromStream(imageStream, documentObject as WelriTec.Fields.TextBox);
						handled = true;
					}
					finally
					{
						if (imageStream != null)
						{
							imageStream.Dispose();
						}
					}
					break;
			}
			if (!handled)
			{
				reader.Read();
			}
		}
	}
}
