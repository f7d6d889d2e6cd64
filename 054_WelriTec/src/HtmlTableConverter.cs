/*
 * Converts an HTML string into document content and checks HTML against embedded XHTML schemas.
 * ImportHtmlIntoBody parses the markup into XmlSource and first collects CSS from elements nested
 * under a matching root, parsing it before any content is built. Root-level CSS may then set the
 * first section's background, page size, orientation and line pitch. The child nodes are converted
 * into a separate TextBodyPart that is pasted into the target body at the given indexes.
 * ValidateHtmlWithError normalizes the text, wraps it and reads it through a validating reader.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
	public void ImportHtmlIntoBody(IBody body, string html, int itemIndex, int paragraphItemIndex)
	{
		// Clears converter state before this call sets the base URL and body regions again.
		this.ResetState();
		this.baseUrl = body.Document.HtmlBaseUrl;
		// The base URI is only built from an absolute, well-formed URL; otherwise this step leaves
		// it as it is.
		if (Uri.IsWellFormedUriString(this.baseUrl, System.UriKind.Absolute))
		{
			this.baseUri = new Uri(this.baseUrl);
		}
		// Content is built in a separate TextBodyPart and reaches the target body only at the
		// paste step, after all nodes are processed.
		TextBodyPart textBodyPart = new TextBodyPart(body.Document);
		this.bodyRegions = textBodyPart.BodyItems;
		if (!this.isInline)
		{
			this.bodyRegions.Document.Settings.GetHtmlSettings().ResetDefaults();
		}
		this.currentParagraph = null;
		// LoadHtml must run before XmlSource.DocumentElement is read on the next lines.
		this.LoadHtml(html);
		this.importState = new ImportState();
		XmlNode documentElement = this.XmlSource.DocumentElement;
		List<XmlElement> list = new List<XmlElement>();
		// When the root matches, its matching element children are scanned for base URL and CSS
		// sources. The first child named "body" becomes the node whose children are converted, and
		// the scan stops there.
		if (documentElement.LocalName.ToLower() == "bookmarkstart")
		{
			foreach (XmlNode xmlNode in documentElement.ChildNodes)
			{
				if (xmlNode.LocalName.ToLower() == "bookmarkstart" && xmlNode.NodeType == XmlNodeType.Element)
				{
					foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
					{
						if (xmlNode2.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						string text = xmlNode2.LocalName.ToLower();
						if (text == "bookmarkstart")
						{
							this.SetBaseUrl(this.GetAttributeValue(xmlNode2, "bookmarkstart"));
							// The URI is set here only if the document's own base URL did not
							// already produce one.
							if (this.baseUri == null && Uri.IsWellFormedUriString(this.GetBaseUrl(), System.UriKind.Absolute))
							{
								this.baseUri = new Uri(this.GetBaseUrl());
							}
						}
						else if (text == "bookmarkend")
						{
							list.Add(xmlNode2 as XmlElement);
						}
						else if (text == "style")
						{
							XmlElement xmlElement = xmlNode2 as XmlElement;
							string attribute = xmlElement.GetAttribute("bookmarkstart");
							string attribute2 = xmlElement.GetAttribute("bookmarkstart");
							// A style element is kept only if the first attribute is non-blank
							// after trimming and equals the expected value ignoring case, and the
							// second attribute is non-blank.
							if (string.IsNullOrEmpty(attribute) || (attribute = attribute.Trim()).Length <= 0)
							{
								continue;
							}
							if (!(attribute.ToLower() == "bookmarkstart"))
							{
								continue;
							}
							if (string.IsNullOrEmpty(attribute2) || (attribute2 = attribute2.Trim()).Length <= 0)
							{
								continue;
							}
							list.Add(xmlNode2 as XmlElement);
						}
					}
				}
				if (xmlNode.LocalName.ToLower() == "body")
				{
					documentElement = xmlNode;
					break;
				}
			}
		}
		// CSS is parsed in document order before ProcessNodes, so the rules already exist when
		// content is converted. Text comes from the inner text or from FindNextSiblingByPattern,
		// depending on the element.
		foreach (XmlElement xmlElement2 in list)
		{
			string text2 = xmlElement2.LocalName.ToLower();
			if (text2 == "bookmarkend")
			{
				this.nodeConverter.ParseCss(xmlElement2.InnerText);
			}
			else if (text2 == "style")
			{
				this.nodeConverter.ParseCss(this.FindNextSiblingByPattern(xmlElement2));
			}
		}
		// This result decides whether the top CSS reader applies page settings here, and it is
		// also passed to PopLevels. It requires a non-empty elementStack when true.
		bool applyPageSettings = this.IsTrackedChangeNode(documentElement);
		if (applyPageSettings)
		{
			CssPropertyReader cssPropertyReader = this.elementStack.Peek();
			this.activeStyle = cssPropertyReader.Copy();
			Color backColor = cssPropertyReader.GetBackgroundColor();
			if (!backColor.IsEmpty)
			{
				body.Document.Background.Type = BackgroundType.Color;
				Color color = cssPropertyReader.GetBackgroundColor();
				// A colour with alpha 0 is rebuilt as opaque. For example, ARGB (0,255,0,0)
				// becomes (255,255,0,0).
				if (color.A != 0)
				{
					body.Document.Background.Color = cssPropertyReader.GetBackgroundColor();
				}
				else
				{
					Background background = body.Document.Background;
					byte red = cssPropertyReader.GetBackgroundColor().R;
					byte green = cssPropertyReader.GetBackgroundColor().G;
					background.Color = Color.FromArgb((int)red, (int)green, (int)cssPropertyReader.GetBackgroundColor().B);
				}
				cssPropertyReader.SetBackgroundColor(Color.Empty);
			}
			else if (cssPropertyReader.GetBackgroundImage() != null)
			{
				body.Document.Background.Type = BackgroundType.Picture;
				body.Document.Background.Picture = cssPropertyReader.GetBackgroundImage();
			}
			// The original size is kept so a width-only setting can reuse the existing height.
			SizeF pageSize = body.Document.Sections[0].PageSetup.PageSize;
			if (cssPropertyReader.GetPageWidth() != 0 && cssPropertyReader.GetPageHeight() != 0)
			{
				// Orientation is only ever set to landscape here, when width exceeds height. A
				// height given without a width is ignored.
				if (cssPropertyReader.GetPageWidth() > cssPropertyReader.GetPageHeight())
				{
					body.Document.Sections[0].PageSetup.Orientation = PageOrientation.Landscape;
				}
				body.Document.Sections[0].PageSetup.PageSize = new SizeF((float)cssPropertyReader.GetPageWidth(), (float)cssPropertyReader.GetPageHeight());
			}
			else if (cssPropertyReader.GetPageWidth() != 0)
			{
				body.Document.Sections[0].PageSetup.PageSize = new SizeF((float)cssPropertyReader.GetPageWidth(), pageSize.Height);
			}
			// Line pitch and pitch type are copied only for a positive pitch.
			if (cssPropertyReader.GetLinePitch() > 0f)
			{
				body.Document.Sections[0].PageSetup.LinePitch = cssPropertyReader.GetLinePitch();
				body.Document.Sections[0].PageSetup.PitchType = cssPropertyReader.GetPitchType();
			}
		}
		this.ProcessNodes(documentElement.ChildNodes);
		// PopLevels runs before pasting so that any levels still open are closed first.
		this.PopLevels(applyPageSettings);
		textBodyPart.PasteAt(body, itemIndex, paragraphItemIndex);
		// The first pasted paragraph's format and style are copied onto the paragraph at
		// itemIndex, which is expected to be a Paragraph.
		if (textBodyPart.BodyItems.Count > 0 && textBodyPart.BodyItems[0].DocumentObjectType == DocumentObjectType.Paragraph)
		{
			Paragraph paragraph = textBodyPart.BodyItems[0] as Paragraph;
			ParagraphFormat format = paragraph.Format;
			(body.ChildObjects[itemIndex] as Paragraph).Format.ImportContainer(format);
			if (!string.IsNullOrEmpty(paragraph.StyleName))
			{
				(body.ChildObjects[itemIndex] as Paragraph).ApplyStyle(paragraph.StyleName);
			}
		}
	}

	/// <summary>
	/// Same check with the error message discarded.
	/// </summary>
	public bool ValidateHtml(string html, XHTMLValidationType type)
	{
		string result;
		return this.ValidateHtmlWithError(html, type, out result);
	}

	/// <summary>
	/// The None type returns true right after normalization, without loading a schema. Any
	/// exception while reading sets the error to its message and returns false.
	/// </summary>
	public bool ValidateHtmlWithError(string html, XHTMLValidationType type, out string error)
	{
		error = string.Empty;
		Assembly executingAssembly = Assembly.GetExecutingAssembly();
		XmlSchema xmlSchema = null;
		html = this.NormalizeHtml(html);
		switch (type)
		{
		case XHTMLValidationType.Strict:
			{
				Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("Doc.ConvertHTML.xhtml1-strict.xsd");
				xmlSchema = XmlSchema.Read(manifestResourceStream, new ValidationEventHandler(this.HandleValidationError));
				break;
			}
		case XHTMLValidationType.Transitional:
			{
				Stream manifestResourceStream2 = executingAssembly.GetManifestResourceStream("Doc.ConvertHTML.xhtml1-transitional.xsd");
				xmlSchema = XmlSchema.Read(manifestResourceStream2, new ValidationEventHandler(this.HandleValidationError));
				break;
			}
		case XHTMLValidationType.None:
			return true;
		}
		string text = html.ToLower();
		// This replaces the converter's XmlSource with an empty document as a side effect of
		// validation.
		this.XmlSource = new XmlDocument
		{
			PreserveWhitespace = true
		};
		// The prefix is built from the schema's target namespace and put before the HTML.
		string text2 = "Doc.ConvertHTML." + xmlSchema.TargetNamespace + "Doc.ConvertHTML.xhtml1-transitional.xsd";
		if (text.StartsWith("Doc.ConvertHTML.xhtml1-transitional.xsd"))
		{
			int num = text.IndexOf("Doc.ConvertHTML.xhtml1-transitional.xsd");
			html = text2 + html.Remove(0, num + 1);
		}
		else
		{
			html = text2 + html + "Doc.ConvertHTML.xhtml1-transitional.xsd";
		}
		html = this.RemoveDelimitedSection(html);
		try
		{
			XmlValidatingReader xmlValidatingReader = new XmlValidatingReader(html, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.None));
			// With no resolver, external resources such as DTDs are not fetched during validation.
			xmlValidatingReader.XmlResolver = null;
			xmlValidatingReader.Schemas.Add(xmlSchema);
			// Reading to the end is what triggers validation. No handler is attached to the
			// reader, so schema errors throw XmlSchemaException, which is caught below.
			while (xmlValidatingReader.Read())
			{
			}
		}
		catch (Exception ex)
		{
			error = ex.Message;
			return false;
		}
		return true;
	}

	private string RemoveDelimitedSection(string html)
	{
		string text = "<!";
		// Only the first "<!" is handled. Removal starts there, and its length is that start index
		// plus one.
		if (html.Contains(text))
		{
			int num = html.IndexOf(text);
			int num2 = html.IndexOf(text);
			html = html.Remove(num, num2 + 1);
		}
		return html;
	}

	private string NormalizeHtml(string html)
	{
		// Each pass feeds the next, and CleanupHtml runs last on the combined result.
		html = this.ReplaceEncodedCharacters(html);
		html = this.ReplaceTokensNine(html);
		html = this.ReplaceTokensSix(html);
		html = this.ReplaceTokensSixteen(html);
		html = this.ReplaceSpecialTokens(html);
		return this.CleanupHtml(html);
	}

	private string ReplaceEncodedCharacters(string html)
	{
		string text = "\r\n";
		// On Windows, where Environment.NewLine is "\r\n", the text comes out unchanged. Elsewhere
		// each CRLF becomes "\n".
		html = html.Replace(text, Environment.NewLine);
		html = html.Replace(text, Environment.NewLine);
		html = html.Replace(text, Environment.NewLine);
		html = html.Replace(text, Environment.NewLine);
		html = html.Replace(text, Environment.NewLine);
		return html;
	}
}
