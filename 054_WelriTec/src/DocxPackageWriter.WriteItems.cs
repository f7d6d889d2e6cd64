/*
 * Serializes parts of a text box's formatting into the package XML through the shared writer and
 * namespaceMap. WriteFillFormat picks one fill path: a pattern fill is copied from its stored XML
 * stream, while picture, texture and gradient fills go inside a wrapping element. Image fills and
 * pattern images become DocPicture objects that are registered with the body images or through the
 * header/footer path. CopyXmlStream and CopyXmlNode rebuild a stored XML fragment, swapping
 * image-reference attribute values for a supplied key.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
	{
		/// <summary>
		/// Writes one wrapping element with one child per pair, each child carrying the pair's
		/// first and second values as attributes formatted by ToString under the current culture;
		/// an empty array yields the wrapper with only its attribute.
		/// </summary>
		private void WriteItems(AttributePair[] A_0, bool A_1)
		{
			writer.WriteStartElement("NumberOfStops", namespaceMap["NumberOfStops"]);
			writer.WriteAttribute("NumberOfStops", A_1 ? "NumberOfStops" : "NumberOfStops");
			int length = A_0.Length;
			for (int i = 0; i < length; i++)
			{
				if (i != 0)
				{
					writer.WriteStartElement("NumberOfStops", namespaceMap["NumberOfStops"]);
					writer.WriteAttribute("NumberOfStops", A_0[i].GetFirst().ToString());
					writer.WriteAttribute("NumberOfStops", A_0[i].GetSecond().ToString());
					writer.WriteEndElement();
				}
				else
				{
					writer.WriteStartElement("NumberOfStops", namespaceMap["NumberOfStops"]);
					writer.WriteAttribute("NumberOfStops", A_0[i].GetFirst().ToString());
					writer.WriteAttribute("NumberOfStops", A_0[i].GetSecond().ToString());
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Returns the counter's current value as text, then advances it, so two calls starting
		/// from 5 return "5" and then "6".
		/// </summary>
		private string NextId()
		{
			string result = this.hashBucketCount.ToString();
			this.hashBucketCount++;
			return result;
		}
		private void WriteFillFormat(TextBox A_0)
		{
			Background fe = A_0.Format.FillEfects;
			// A pattern fill takes precedence over the fill type; its flag is true only when the
			// text box sits in a paragraph owned by a header or footer.
			if (fe.PatternFill != null)
			{
				bool flag = false;
				if (A_0.OwnerParagraph != null)
				{
					flag = A_0.OwnerParagraph.Owner is HeaderFooter;
				}
				this.WritePatternFill(A_0, flag);
				return;
			}
			// No fill, and a fully opaque solid colour, produce no output at all.
			if (fe.Type == BackgroundType.NoBackground)
			{
				return;
			}
			if (fe.Type == BackgroundType.Color && fe.Opacity == 1f)
			{
				return;
			}
			writer.WriteStartElement("Colors", this.namespaceMap["Colors"]);
			// Opacity is written only when it is not 1, using the invariant culture so that 0.5 is
			// written as "0.5" and never with a comma.
			if (fe.Opacity != 1f)
			{
				writer.WriteAttribute("", fe.Opacity.ToString(CultureInfo.InvariantCulture));
			}
			if (fe.Recolor)
			{
				writer.WriteAttribute("", "");
			}
			if (fe.Rotate)
			{
				writer.WriteAttribute("", "");
			}
			// A picture or texture fill without image bytes still writes the element, just with no
			// fill content.
			if ((fe.Type == BackgroundType.Picture || fe.Type == BackgroundType.Texture) && fe.ImageBytes != null)
			{
				this.WriteImageFill(A_0);
			}
			else if (fe.Type == BackgroundType.Gradient)
			{
				this.WriteGradientFill(A_0.Format.FillEfects.Gradient);
			}
			this.writer.WriteEndElement();
		}
		private void WriteGradientFill(BackgroundGradient A_0)
		{
			this.WriteBackgroundColors(A_0);
			this.WriteGradientStyle(A_0);
		}
		/// <summary>
		/// Writes only attributes, so it must run while the caller's element is still open and
		/// before any child content is written.
		/// </summary>
		private void WriteImageFill(TextBox A_0)
		{
			DocumentObject owner = this.GetOwnerContainer(A_0);
			Background fillEfects = A_0.Format.FillEfects;
			string text = this.NextIdentifier();
			DocPicture imageRecord = new DocPicture(A_0.Document);
			if (fillEfects.ImageBytes != null)
			{
				imageRecord.LoadImage(fillEfects.ImageBytes);
			}
			this.CheckPicture(imageRecord);
			// The image is stored in the body collection for section owners or through the
			// header/footer path; for any other owner it is not registered, though the identifier
			// is still written.
			if (owner is Section)
			{
				this.GetBodyImages().Add(text, imageRecord.ImageRecord);
			}
			else if (owner is HeaderFooter)
			{
				this.GetHeaderFooterImageKey(owner as HeaderFooter, imageRecord);
			}
			this.writer.WriteAttribute("Props", this.namespaceMap["Props"], text);
			if (fillEfects.Type == BackgroundType.Picture)
			{
				this.writer.WriteAttribute("", "");
			}
			else
			{
				this.writer.WriteAttribute("", "");
			}
		}
		private void WritePatternFill(TextBox A_0, bool A_1)
		{
			Background fillEfects = A_0.Format.FillEfects;
			// Without a pattern image, the stored XML is written unchanged.
			if (fillEfects.PatternImageBytes == null)
			{
				this.WriteStreamContent(fillEfects.PatternFill);
				return;
			}
			DocPicture docPicture = new DocPicture(this.document);
			docPicture.LoadImage(fillEfects.PatternImageBytes);
			string argImageName = string.Empty;
			if (!A_1)
			{
				argImageName = this.GetOrAddImageKey(this.GetBodyImages(), docPicture.ImageRecord);
			}
			else
			{
				HeaderFooter headerFooter = A_0.OwnerParagraph.Owner as HeaderFooter;
				this.GetHeaderFooterImageKey(headerFooter, docPicture);
			}
			this.hasBitmap = true;
			// The stored XML is rebuilt so that its image-reference attributes carry the key.
			Stream stream = this.CopyXmlStream(fillEfects.PatternFill, argImageName);
			this.WriteStreamContent(stream);
		}
		private Stream CopyXmlStream(Stream A_0, string A_1)
		{
			// Reads from the start of the stored stream regardless of any earlier reads.
			A_0.Position = 0L;
			XmlReader xmlReader = XmlReaderFactory.Create(A_0);
			MemoryStream memoryStream = new MemoryStream((int)A_0.Length);
			XmlWriter writer = XmlReaderFactory.Create(memoryStream, System.Text.Encoding.UTF8);
			// Only elements, attributes, text, significant whitespace and end tags are copied;
			// comments, processing instructions and other node kinds are dropped.
			while (xmlReader.Read())
			{
				XmlNodeType nodeType = xmlReader.NodeType;
				switch (nodeType)
				{
				case XmlNodeType.Element:
					writer.WriteStartElement(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI);
					this.CopyXmlNode(xmlReader, writer, A_1);
					// Attribute copying leaves the reader on the last attribute, so it must return
					// to the element before IsEmptyElement is checked; empty elements are closed
					// here because the reader reports no end tag for them.
					xmlReader.MoveToElement();
					if (xmlReader.IsEmptyElement)
					{
						writer.WriteEndElement();
					}
					break;
				case XmlNodeType.Attribute:
					break;
				case XmlNodeType.Text:
					writer.WriteString(xmlReader.Value);
					break;
				default:
					switch (nodeType)
					{
					case XmlNodeType.SignificantWhitespace:
						writer.WriteWhitespace(xmlReader.Value);
						break;
					case XmlNodeType.EndElement:
						writer.WriteEndElement();
						break;
					}
					break;
				}
			}
			// The memory stream is returned positioned at its end after the flush.
			writer.Flush();
			memoryStream.Flush();
			return memoryStream;
		}
		private void CopyXmlNode(XmlReader A_0, XmlWriter A_1, string A_2)
		{
			for (int i = 0; i < A_0.AttributeCount; i++)
			{
				A_0.MoveToAttribute(i);
				string localName = A_0.LocalName;
				// A BlipName or IsObjectLink attribute with a non-empty value gets the supplied
				// key instead; every other attribute is copied verbatim.
				if (localName != null && (localName == "BlipName" || localName == "IsObjectLink") && !string.IsNullOrEmpty(A_0.Value))
				{
					A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_2);
				}
				else
				{
					A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
				}
			}
		}
    }
