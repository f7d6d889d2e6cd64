internal partial class HtmlDocumentImporter : System.IDisposable
{
	public void ImportHtml(WelriTec.Interface.IBody body, string html, int itemIndex, int paragraphItemIndex)
	{
		this.ResetState();
		// BaseUri is replaced only when the document's base URL is a well-formed absolute URI;
		// otherwise it keeps whatever ResetState left.
		this.baseDirectory = body.Document.HtmlBaseUrl;
		if (System.Uri.IsWellFormedUriString(this.baseDirectory, System.UriKind.Absolute))
		{
			this.BaseUri = new System.Uri(this.baseDirectory);
		}
		// Content is built into this detached TextBodyPart, and the target body is not changed
		// until PasteAt near the end.
		WelriTec.Documents.TextBodyPart bodyPart = new WelriTec.Documents.TextBodyPart(body.Document);
		this.bodyRegions = bodyPart.BodyItems;
		this.currentParagraph = null;
		this.bodyRegions.Document.Settings.ᜃ().ᜟ();
		// The next steps read HtmlDom.DocumentElement, so this call must come before the
		// conversion state is created and the traversal starts.
		this.LoadXhtmlSchema(html);
		this.conversionState = new HtmlDocumentImporter.ConversionState();
		System.Xml.XmlNode xmlNode = this.HtmlDom.DocumentElement;
		System.Collections.Generic.List<System.Xml.XmlElement> list = new System.Collections.Generic.List<System.Xml.XmlElement>();
		// When the root element's lower-cased local name matches, its element children are
		// scanned; for a matching child, each of that child's element children is checked against
		// three names. The first name sets the base directory from an attribute and fills BaseUri
		// only if it is still null, so an absolute URL taken from the document earlier keeps
		// priority. The second name is always collected. The third is collected only when one
		// attribute, once trimmed, equals a fixed value ignoring case and a second attribute is
		// not blank.
		if (xmlNode.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
		{
			foreach (System.Xml.XmlNode xmlNode3 in xmlNode.ChildNodes)
			{
				if (xmlNode3.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5) && xmlNode3.NodeType == System.Xml.XmlNodeType.Element)
				{
					foreach (System.Xml.XmlNode xmlNode4 in xmlNode3.ChildNodes)
					{
						if (xmlNode4.NodeType != System.Xml.XmlNodeType.Element)
						{
							continue;
						}
						string key = xmlNode4.LocalName.ToLower();
						if (key == WelriTec.Collections.ColumnCollection.b("", 5))
						{
							this.SetBaseDirectory(this.GetAttributeValue(xmlNode4, WelriTec.Collections.ColumnCollection.b("", 5)));
							if (this.BaseUri == null && System.Uri.IsWellFormedUriString(this.GetBaseDirectory(), System.UriKind.Absolute))
							{
								this.BaseUri = new System.Uri(this.GetBaseDirectory());
							}
						}
						else if (key == WelriTec.Collections.ColumnCollection.b("", 5))
						{
							list.Add(xmlNode4 as System.Xml.XmlElement);
						}
						else if (key == WelriTec.Collections.ColumnCollection.b("", 5))
						{
							System.Xml.XmlElement xmlElement = xmlNode4 as System.Xml.XmlElement;
							string attribute = xmlElement.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 5));
							string attribute2 = xmlElement.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 5));
							if (!string.IsNullOrEmpty(attribute) && (attribute = attribute.Trim()).Length > 0 && attribute.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5) && !string.IsNullOrEmpty(attribute2) && (attribute2 = attribute2.Trim()).Length > 0)
							{
								list.Add(xmlNode4 as System.Xml.XmlElement);
							}
						}
					}
				}
				// This check runs after the inner scan, so a child that matched the earlier test
				// is scanned before the loop may stop on it. If no child matches, conversion
				// starts from the root element.
				if (xmlNode3.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 5))
				{
					xmlNode = xmlNode3;
					break;
				}
			}
		}
		// Collected elements are handed to fieldConverter in document order: one kind passes its
		// own InnerText, the other passes the result of FindNextMatchingSibling.
		foreach (System.Xml.XmlElement xmlElement2 in list)
		{
			string localName = xmlElement2.LocalName.ToLower();
			if (localName == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				this.fieldConverter.ᜂ(xmlElement2.InnerText);
			}
			else if (localName == WelriTec.Collections.ColumnCollection.b("", 5))
			{
				this.fieldConverter.ᜂ(this.FindNextMatchingSibling(xmlElement2));
			}
		}
		// The result decides whether the top format state is applied to the document here and is
		// also passed to PopListLevel.
		bool imported = this.TryImportNode(xmlNode);
		if (imported)
		{
			// The state is peeked, not popped. currentFrame gets a clone, so clearing BackColor
			// below changes only the stack entry and not currentFrame.
			HtmlDocumentImporter.ElementState state = this.formatStack.Peek();
			this.currentFrame = state.Clone();
			if (!state.BackColor.IsEmpty)
			{
				body.Document.Background.Type = WelriTec.Documents.BackgroundType.Color;
				System.Drawing.Color backColor = state.BackColor;
				// A colour with zero alpha is rebuilt as opaque, for example ARGB (0, 255, 0, 0)
				// becomes (255, 255, 0, 0).
				if (backColor.A != 0)
				{
					body.Document.Background.Color = state.BackColor;
				}
				else
				{
					body.Document.Background.Color = System.Drawing.Color.FromArgb((int)state.BackColor.R, (int)state.BackColor.G, (int)state.BackColor.B);
				}
				state.BackColor = System.Drawing.Color.Empty;
			}
			else if (state.Picture != null)
			{
				body.Document.Background.Type = WelriTec.Documents.BackgroundType.Picture;
				body.Document.Background.Picture = state.Picture;
			}
			System.Drawing.SizeF pageSize = body.Document.Sections[0].PageSetup.PageSize;
			// OutlineLevel and Rank serve as page width and height. For 842 and 595, width exceeds
			// height, so the page becomes landscape at 842 by 595. With only a width, the current
			// height is kept; with only a height, the page is left unchanged.
			if (state.OutlineLevel != 0 && state.Rank != 0)
			{
				if (state.OutlineLevel > state.Rank)
				{
					body.Document.Sections[0].PageSetup.Orientation = WelriTec.Documents.PageOrientation.Landscape;
				}
				body.Document.Sections[0].PageSetup.PageSize = new System.Drawing.SizeF((float)state.OutlineLevel, (float)state.Rank);
			}
			else if (state.OutlineLevel != 0)
			{
				body.Document.Sections[0].PageSetup.PageSize = new System.Drawing.SizeF((float)state.OutlineLevel, pageSize.Height);
			}
			// The line pitch and pitch type are set only for a positive CharSpacing.
			if (state.CharSpacing > 0f)
			{
				body.Document.Sections[0].PageSetup.LinePitch = state.CharSpacing;
				body.Document.Sections[0].PageSetup.PitchType = state.GridPitch;
			}
		}
		// Only the children are converted here; the start node itself went through TryImportNode.
		this.ConvertNodes(xmlNode.ChildNodes);
		this.PopListLevel(imported);
		// After pasting, the first pasted paragraph's format, and its style when named, are copied
		// onto the paragraph at itemIndex in the target body.
		bodyPart.PasteAt(body, itemIndex, paragraphItemIndex);
		if (bodyPart.BodyItems.Count > 0 && bodyPart.BodyItems[0].DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
		{
			WelriTec.Documents.Paragraph paragraph = bodyPart.BodyItems[0] as WelriTec.Documents.Paragraph;
			WelriTec.Formatting.ParagraphFormat format = paragraph.Format;
			(body.ChildObjects[itemIndex] as WelriTec.Documents.Paragraph).Format.ImportContainer(format);
			if (!string.IsNullOrEmpty(paragraph.StyleName))
			{
				(body.ChildObjects[itemIndex] as WelriTec.Documents.Paragraph).ApplyStyle(paragraph.StyleName);
			}
		}
	}

	/// <summary>
	/// The start index comes from the first marker, or the second if the first is absent. The
	/// removal then deletes num2 + 1 characters from that start, so with num 0 and num2 10 the
	/// first eleven characters, up to and including the end marker, are removed.
	/// </summary>
	private string StripLeadingMarker(string html)
	{
		if (html.Contains(WelriTec.Collections.ColumnCollection.b("", 15)) || html.Contains(WelriTec.Collections.ColumnCollection.b("", 15)))
		{
			int num = html.IndexOf(WelriTec.Collections.ColumnCollection.b("", 15));
			if (num == -1)
			{
				num = html.IndexOf(WelriTec.Collections.ColumnCollection.b("", 15));
			}
			int num2 = html.IndexOf(WelriTec.Collections.ColumnCollection.b("", 15));
			html = html.Remove(num, num2 + 1);
		}
		return html;
	}

	/// <summary>
	/// Same as the overload below, discarding the message.
	/// </summary>
	public bool Validate(string html, WelriTec.Documents.XHTMLValidationType type)
	{
		string text;
		return this.Validate(html, type, out text);
	}

	/// <summary>
	/// XHTMLValidationType.None returns true before any normalizing result or schema is used; the
	/// other two types each load a schema from an embedded resource.
	/// </summary>
	public bool Validate(string html, WelriTec.Documents.XHTMLValidationType type, out string message)
	{
		message = string.Empty;
		System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
		System.Xml.Schema.XmlSchema schema = null;
		html = this.NormalizeMarkup(html);
		switch (type)
		{
		case WelriTec.Documents.XHTMLValidationType.Strict:
		{
			System.IO.Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(WelriTec.Collections.ColumnCollection.b("", 17));
			// Problems while reading the schema are sent to ThrowOnValidationError.
			schema = System.Xml.Schema.XmlSchema.Read(manifestResourceStream, new System.Xml.Schema.ValidationEventHandler(this.ThrowOnValidationError));
			break;
		}
		case WelriTec.Documents.XHTMLValidationType.Transitional:
		{
			System.IO.Stream manifestResourceStream2 = executingAssembly.GetManifestResourceStream(WelriTec.Collections.ColumnCollection.b("", 17));
			schema = System.Xml.Schema.XmlSchema.Read(manifestResourceStream2, new System.Xml.Schema.ValidationEventHandler(this.ThrowOnValidationError));
			break;
		}
		case WelriTec.Documents.XHTMLValidationType.None:
			return true;
		}
		// The lower-cased copy is used only for the prefix test and the index search; the index it
		// yields is applied to the original html.
		string text = html.ToLower();
		// HtmlDom is replaced by a new empty document, discarding any DOM loaded earlier.
		this.HtmlDom = new System.Xml.XmlDocument();
		this.HtmlDom.PreserveWhitespace = true;
		// The wrapper start embeds the schema's target namespace, so the content is validated in
		// that namespace.
		string text2 = WelriTec.Collections.ColumnCollection.b("", 17) + schema.TargetNamespace + WelriTec.Collections.ColumnCollection.b("", 17);
		if (!text.StartsWith(WelriTec.Collections.ColumnCollection.b("", 17)))
		{
			html = text2 + html + WelriTec.Collections.ColumnCollection.b("", 17);
		}
		else
		{
			int num = text.IndexOf(WelriTec.Collections.ColumnCollection.b("", 17));
			// Everything up to and including the marker is dropped and replaced by the wrapper
			// start; a marker at index 20 removes 21 characters.
			html = text2 + html.Remove(0, num + 1);
		}
		html = this.StripLeadingMarker(html);
		try
		{
			System.Xml.XmlValidatingReader xmlValidatingReader = new System.Xml.XmlValidatingReader(html, System.Xml.XmlNodeType.Document, new System.Xml.XmlParserContext(null, null, null, System.Xml.XmlSpace.None));
			// With no resolver, external resources referenced by the markup are not fetched.
			xmlValidatingReader.XmlResolver = null;
			xmlValidatingReader.Schemas.Add(schema);
			// The empty loop reads the whole document, because validation happens only as the
			// reader advances. Any exception from parsing or validation ends in a false result
			// carrying its message.
			while (xmlValidatingReader.Read())
			{
			}
		}
		catch (System.Exception ex)
		{
			message = ex.Message;
			return false;
		}
		return true;
	}

	private string NormalizeMarkup(string html)
	{
		// Each pass works on the previous pass's output, so the order decides what later passes
		// see.
		html = this.ReplaceMarkers(html);
		html = this.PrepareMarkup(html);
		html = this.CleanMarkup(html);
		html = this.ApplyBulkReplacementsSeven(html);
		html = this.ApplyBulkReplacementsSixteen(html);
		html = this.ReplaceAllTokens(html);
		return html;
	}

	private string ReplaceMarkers(string html)
	{
		// These replacements run in sequence, so a later pattern can match text produced by an
		// earlier one.
		html = html.Replace(WelriTec.Collections.ColumnCollection.b("", 18), WelriTec.Collections.ColumnCollection.b("", 18));
		html = html.Replace(WelriTec.Collections.ColumnCollection.b("", 18), WelriTec.Collections.ColumnCollection.b("", 18));
		html = html.Replace(WelriTec.Collections.ColumnCollection.b("", 18), WelriTec.Collections.ColumnCollection.b("", 18));
		html = html.Replace(WelriTec.Collections.ColumnCollection.b("", 18), WelriTec.Collections.ColumnCollection.b("", 18));
		html = html.Replace(WelriTec.Collections.ColumnCollection.b("", 18), WelriTec.Collections.ColumnCollection.b("", 18));
		return html;
	}
}
