internal partial class DocxPackageWriter
{
	/// <summary>
	/// Writes one outer vcr/vcq pair holding a value chosen by isClosed, then one inner vcr/vcq
	/// pair per point carrying its X and Y as strings. The inner pairs close before the outer one.
	/// An empty array yields only the outer pair.
	/// </summary>
	private void WriteItems(PointValue[] points, bool isClosed)
	{
		int num = 14;
		writer.vcr(WelriTec.Collections.ColumnCollection.b("", num), namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
		writer.vco(WelriTec.Collections.ColumnCollection.b("", num), isClosed ? WelriTec.Collections.ColumnCollection.b("", num) : WelriTec.Collections.ColumnCollection.b("", num));
		for (int i = 0; i < points.Length; i++)
		{
			if (i != 0)
			{
				writer.vcr(WelriTec.Collections.ColumnCollection.b("", num), namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
				writer.vco(WelriTec.Collections.ColumnCollection.b("", num), points[i].X().ToString());
				writer.vco(WelriTec.Collections.ColumnCollection.b("", num), points[i].Y().ToString());
				writer.vcq();
			}
			else
			{
				writer.vcr(WelriTec.Collections.ColumnCollection.b("", num), namespaceMap[WelriTec.Collections.ColumnCollection.b("", num)]);
				writer.vco(WelriTec.Collections.ColumnCollection.b("", num), points[i].X().ToString());
				writer.vco(WelriTec.Collections.ColumnCollection.b("", num), points[i].Y().ToString());
				writer.vcq();
			}
		}
		writer.vcq();
	}

	private string NextId()
	{
		// Postfix increment returns the current count and then advances it, so a count of 3 yields
		// "3" and leaves 4 for the next call.
		return (hashBucketCount++).ToString();
	}

	private void WriteBackground(WelriTec.Fields.TextBox textBox)
	{
		// The checks run in priority order: a stored PatternFill stream wins over every Type. A
		// Type of 0 writes nothing, and a Color fill at full opacity (1) also writes nothing.
		WelriTec.Background patternFill = textBox.Format.FillEfects;
		if (patternFill.PatternFill != null)
		{
			bool flag = false;
			// The flag is true only when the text box's paragraph is owned by a HeaderFooter; a
			// null OwnerParagraph leaves it false.
			if (textBox.OwnerParagraph != null)
			{
				flag = textBox.OwnerParagraph.Owner is WelriTec.HeaderFooter;
			}
			WritePatternFill(textBox, flag);
			return;
		}
		if (patternFill.Type == 0)
		{
			return;
		}
		if (patternFill.Type == WelriTec.Documents.BackgroundType.Color && patternFill.Opacity == 1f)
		{
			return;
		}
		// Everything written below sits inside this vcr, which the vcq at the end of the method
		// closes.
		writer.vcr(WelriTec.Collections.ColumnCollection.b("", 6), namespaceMap[WelriTec.Collections.ColumnCollection.b("", 6)]);
		// Opacity is written only when it differs from 1, for example 0.5 is written as its
		// string.
		if (patternFill.Opacity != 1f)
		{
			float opacity = patternFill.Opacity;
			writer.vco(WelriTec.Collections.ColumnCollection.b("", 6), opacity.ToString());
		}
		if (textBox.Format.FillEfects.Recolor)
		{
			writer.vco(WelriTec.Collections.ColumnCollection.b("", 6), WelriTec.Collections.ColumnCollection.b("", 6));
		}
		if (textBox.Format.FillEfects.Rotate)
		{
			writer.vco(WelriTec.Collections.ColumnCollection.b("", 6), WelriTec.Collections.ColumnCollection.b("", 6));
		}
		// Picture and Texture fills add image content only when bytes exist, while a Gradient fill
		// adds its colors and settings. Any other Type closes with just the optional values
		// written above.
		if ((patternFill.Type == WelriTec.Documents.BackgroundType.Picture || patternFill.Type == WelriTec.Documents.BackgroundType.Texture) && patternFill.ImageBytes != null)
		{
			WriteBackgroundImage(textBox);
		}
		else if (patternFill.Type == WelriTec.Documents.BackgroundType.Gradient)
		{
			WriteGradient2(textBox.Format.FillEfects.Gradient);
		}
		writer.vcq();
	}

	private void WriteGradient2(WelriTec.BackgroundGradient gradient)
	{
		// Colors are written before the remaining gradient settings.
		WriteGradientColors(gradient);
		WriteBackgroundGradient(gradient);
	}

	private void WriteBackgroundImage(WelriTec.Fields.TextBox textBox)
	{
		WelriTec.DocumentObject documentObject = GetOwnerContainer(textBox);
		WelriTec.Background fillEfects = textBox.Format.FillEfects;
		string name = NextNumberedId();
		WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(textBox.Document);
		if (fillEfects.ImageBytes != null)
		{
			docPicture.LoadImage(fillEfects.ImageBytes);
		}
		TrackPictureType(docPicture);
		// The picture is registered according to its container: a Section adds it to adnt() under
		// the fresh name, and a HeaderFooter goes through GetHeaderFooterPictureId. Any other
		// container registers nothing, but the name is still written.
		if (documentObject is WelriTec.Section)
		{
			adnt().Add(name, docPicture.ImageRecord);
		}
		else if (documentObject is WelriTec.HeaderFooter)
		{
			GetHeaderFooterPictureId(documentObject as WelriTec.HeaderFooter, docPicture);
		}
		writer.vcq(WelriTec.Collections.ColumnCollection.b("", 6), namespaceMap[WelriTec.Collections.ColumnCollection.b("", 6)], name);
		// Picture and Texture fills write different values here; the caller only reaches this
		// method for those two types.
		if (fillEfects.Type == WelriTec.Documents.BackgroundType.Picture)
		{
			writer.vco(WelriTec.Collections.ColumnCollection.b("", 6), WelriTec.Collections.ColumnCollection.b("", 6));
		}
		else
		{
			writer.vco(WelriTec.Collections.ColumnCollection.b("", 6), WelriTec.Collections.ColumnCollection.b("", 6));
		}
	}

	private void WritePatternFill(WelriTec.Fields.TextBox textBox, bool inHeaderFooter)
	{
		WelriTec.Background background = textBox.Format.FillEfects;
		string imageFileName = string.Empty;
		// Without pattern image bytes, the stored PatternFill stream is written unchanged and no
		// picture is loaded.
		if (background.PatternImageBytes == null)
		{
			WriteStreamContent(background.PatternFill);
			return;
		}
		WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(adit);
		docPicture.LoadImage(background.PatternImageBytes);
		if (inHeaderFooter)
		{
			WelriTec.HeaderFooter obj = textBox.OwnerParagraph.Owner as WelriTec.HeaderFooter;
			GetHeaderFooterPictureId(obj, docPicture);
		}
		else
		{
			// Outside headers and footers, the key returned here is passed to TransformXml, which
			// puts it into the stream's matching attributes.
			imageFileName = GetOrAddPictureKey(adnt(), docPicture.ImageRecord);
		}
		adjd = true;
		System.IO.Stream stream = TransformXml(background.PatternFill, imageFileName);
		WriteStreamContent(stream);
	}

	private System.IO.Stream TransformXml(System.IO.Stream input, string value)
	{
		// Rewinding lets a stream that was already read be parsed again from its start. The output
		// buffer starts with the input's length as its capacity.
		input.Position = 0L;
		System.Xml.XmlReader reader = XmlReaderFactory2.aaxv(input);
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream((int)input.Length);
		System.Xml.XmlWriter xmlWriter = XmlReaderFactory2.aaxv(memoryStream, System.Text.Encoding.UTF8);
		do
		{
			// Only elements, text, significant whitespace and end elements are copied; any other
			// node type is dropped. The first pass sees the reader before its first Read, which
			// matches no case.
			switch (reader.NodeType)
			{
			case System.Xml.XmlNodeType.Element:
				xmlWriter.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
				CopyAttributes(reader, xmlWriter, value);
				// CopyAttributes leaves the reader on an attribute, so it must return to the
				// element before IsEmptyElement is checked. An empty element has no EndElement
				// node and must be closed here.
				reader.MoveToElement();
				if (reader.IsEmptyElement)
				{
					xmlWriter.WriteEndElement();
				}
				break;
			case System.Xml.XmlNodeType.Text:
				xmlWriter.WriteString(reader.Value);
				break;
			case System.Xml.XmlNodeType.SignificantWhitespace:
				xmlWriter.WriteWhitespace(reader.Value);
				break;
			case System.Xml.XmlNodeType.EndElement:
				xmlWriter.WriteEndElement();
				break;
			}
		}
		while (reader.Read());
		xmlWriter.Flush();
		memoryStream.Flush();
		return memoryStream;
	}

	private void CopyAttributes(System.Xml.XmlReader reader, System.Xml.XmlWriter xmlWriter, string value)
	{
		int num = 15;
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string localName = reader.LocalName;
			// An attribute whose local name matches either name and whose value is non-empty gets
			// the supplied value. An empty or missing value is copied as it stands.
			if ((localName == WelriTec.Collections.ColumnCollection.b("", num) || localName == WelriTec.Collections.ColumnCollection.b("", num)) && reader.Value != null && reader.Value.Length > 0)
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, value);
			}
			else
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
			}
		}
	}
}
