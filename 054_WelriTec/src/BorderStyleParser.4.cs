/*
 * Loads markup into the shared xmlDocument and turns its nodes into paragraphs and formatted text
 * ranges. LoadXml normalizes the markup and strips a leading header ending at a null character. It
 * then either parses with schema validation or hands the markup to XmlHelper.qtj, and finally
 * removes every pkg:part node. ConvertNodes walks a node list: text nodes go to ConvertNode, and
 * element nodes go to ProcessElement, which recurses back into ConvertNodes for their children.
 * Text is appended to currentParagraph, which StartParagraph replaces. Both paths read shared
 * state such as CurrentElement, HasListItem, HasPendingBreak and indentLevel.
 */
using System;
using System.Xml;

internal partial class BorderStyleParser : ConverterBase, System.IDisposable {
	internal void LoadXml(string markup, System.Xml.Schema.XmlSchema schema) {
		string lowerMarkup = default(string), packageHeader = default(string);
		System.Collections.IEnumerator enumerator = default(System.Collections.IEnumerator);
		int headerEnd, contentStart;
		System.Xml.XmlValidatingReader reader;
		System.Xml.XmlNodeList parts;
		System.Xml.XmlNode part;
		System.IDisposable disposable;
		
		markup = NormalizeMarkup2(markup);
		
		if (markup.StartsWith("W1") || markup.StartsWith("\u0003")) {
			headerEnd = markup.IndexOf("\0");
			// If no null character exists, IndexOf gives -1, so Remove(0, 0) leaves the markup
			// unchanged. Up to three further nulls are then dropped one at a time.
			markup = markup.Remove(0, headerEnd + 1);
			
			if (markup.StartsWith("\0")) {
				markup = markup.Remove(0, 1);
			}
			
			if (markup.StartsWith("\0")) {
				markup = markup.Remove(0, 1);
			}
			
			if (markup.StartsWith("\0")) {
				markup = markup.Remove(0, 1);
			}
		}
		
		// The lowered copy is used only for the prefix tests and the search below; the original
		// casing is what gets parsed.
		lowerMarkup = markup.ToLower();
		
		if (schema != null) {
			packageHeader = ("urn:schemas-microsoft-com:office:word" + (schema.TargetNamespace + "/Package"));
			
			if (lowerMarkup.StartsWith("PK\u0003\u0004") == true) {
				contentStart = lowerMarkup.IndexOf("[content_types].xml");
				// If the search fails, contentStart + 1 is 0 and nothing is removed before the
				// header is prepended.
				markup = packageHeader + markup.Remove(0, contentStart + 1);
			}
			else if (lowerMarkup.StartsWith("K\u0003\u0004\0") == false) {
				markup = packageHeader + "<MarkerForXmlFile/>" + markup + "<MarkerForXmlFile/>";
			}
			
			markup = StripMarkup(markup);
			XmlHelper.qsy(ref markup);
			reader = new System.Xml.XmlValidatingReader(markup, System.Xml.XmlNodeType.Document, 
				new System.Xml.XmlParserContext(null, null, null, System.Xml.XmlSpace.None)
			);
			// With no resolver, external resources referenced by the markup are not fetched during
			// validation.
			reader.XmlResolver = null;
			reader.Schemas.Add(schema);

			// Loads into the existing xmlDocument instance, whereas the schema-less branch
			// replaces the instance with whatever XmlHelper.qtj returns.
			xmlDocument.Load(reader);
		} else {
			if (!lowerMarkup.StartsWith("Fla") 
						&& !lowerMarkup.StartsWith("PK\u0003\u0004") 
						&& !lowerMarkup.StartsWith("K\u0003\u0004\0")) {
				markup = "<MarkerForXmlFile/>" + markup + "<MarkerForXmlFile/>";
			}
			
			markup = StripMarkup(markup);
			// Removes every underscore and hyphen anywhere in the markup, including inside names
			// and text, before parsing.
			markup = markup.Replace("_", string.Empty).Replace("-", string.Empty);
			xmlDocument = XmlHelper.qtj(markup);
		}
		
		// A null document ends the load without stripping parts.
		if (xmlDocument == null) {
			return;
		}
		
		try {
			// Each pkg:part node is detached from its parent, so only the rest of the package
			// content remains for conversion.
			parts = xmlDocument.SelectNodes("//pkg:part");
			enumerator = parts.GetEnumerator();
			
			while (enumerator.MoveNext()) {
				part = ((System.Xml.XmlNode)(enumerator.Current));
				part.ParentNode.RemoveChild(part);
			}
		}
		finally {
			// The enumerator is disposed only when its type implements IDisposable.
			if ((enumerator is System.IDisposable)) {
				disposable = ((System.IDisposable)(enumerator));
				disposable.Dispose();
			}
		}
	}
	
	/// <summary>
	/// Tracks the previous sibling of any node type so ConvertNode can open a new paragraph after a
	/// block element. Element nodes recurse through ProcessElement.
	/// </summary>
	private void ConvertNodes(System.Xml.XmlNodeList nodes) {
		System.Xml.XmlNode node = default(System.Xml.XmlNode);
		System.Xml.XmlNode previous = null;
		WelriTec.Interface.ITextRange range;
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		
		enumerator = nodes.GetEnumerator();
		
		try {
			while (enumerator.MoveNext()) {
				node = ((System.Xml.XmlNode)(enumerator.Current));

				if (node.NodeType == System.Xml.XmlNodeType.Text) {
					ConvertNode(node, previous);
				} else if (node.NodeType == System.Xml.XmlNodeType.Element) {
					ProcessElement(node);
				} else if ((node.NodeType == System.Xml.XmlNodeType.Whitespace) 
							&& (node.Value == "&#10;")) {
					range = GetCurrentParagraph().AppendText("&#10;");
					ApplyCharacterFormat(range);
				}
				
				previous = node;
			}
		}
		finally {
			if ((enumerator is System.IDisposable)) {
				disposable = (enumerator as System.IDisposable);
				disposable.Dispose();
			}
		}
	}
	
	/// <summary>
	/// Appends one text node to the current paragraph and wraps it in bookmark start and end
	/// markers when the parent carries a bookmarkStart attribute.
	/// </summary>
	private void ConvertNode(System.Xml.XmlNode node, System.Xml.XmlNode previous) {
		string bookmarkName = default(string), text = default(string);
		short position = default(short);
		
		if (IsHidden == true) {
			if ((node.ParentNode.LocalName.ToLower() == "t") 
						|| ((node.ParentNode.LocalName.ToLower() == "p") 
						&& IsAfterHeader(node.ParentNode))) {
				StartParagraph();
				// Adds 36 per indent level to the new paragraph's left indent; for example,
				// indentLevel 2 adds 72.
				GetCurrentParagraph().Format.LeftIndent += (indentLevel * 36);
			}
		}

		if (IsBlockElement(previous)) {
			StartParagraph();
		}

		bookmarkName = GetAttributeValue(node.ParentNode, "bookmarkStart");

		if (bookmarkName != string.Empty) {
			GetCurrentParagraph().AppendBookmarkStart(bookmarkName);
		}

		text = node.InnerText.Replace('\n', ' ').Replace('\r', ' ');

		if (text != string.Empty) {
			text = TagPattern.Replace(text, string.Empty);
		}
		
		// Turns the literal entity text into the actual non-breaking space character 160.
		text = text.Replace("&#160;", ((char)(160)).ToString());

		if (CurrentElement != null) {
			float width;
			int lines;

			// Estimates the height of the wrapped text. For 10 characters at font size 12, width
			// is 120; with a scale of 50, that gives 2.4, which rounds up to 3 lines, so position
			// becomes 36.
			width = text.Length * CurrentElement.FontSize();
			lines = (int)System.Math.Ceiling((double)(width / CurrentElement.Scale()));
			position = ((short)(lines * CurrentElement.FontSize()));
			
			// Position only ever grows here, and only while a list item is active.
			if (HasListItem && (CurrentElement.Position() < position)) {
				CurrentElement.Position(position);
			}
		}

		text = StripLeadingBreaks(text, GetCurrentParagraph());

		// The first text child of a "t" element is appended directly, skipping the run-break and
		// paragraph-style handling of the else branch.
		if (((node.ParentNode.LocalName == "t") 
					&& (node.PreviousSibling == null))) {
			WelriTec.Interface.ITextRange firstRange = null;
			
			firstRange = GetCurrentParagraph().AppendText(text);
			ApplyCharacterFormat(firstRange);
		} else {
			WelriTec.Interface.ITextRange range;
			
			if ((node.ParentNode.LocalName == "r") && HasPendingBreak) {
				StartParagraph();
				HasPendingBreak = true;
			}

			if (node.ParentNode.LocalName == "p") {
				ApplyParagraphStyle();
			}
			
			range = GetCurrentParagraph().AppendText(text);
			ApplyCharacterFormat(range);
		}

		if (bookmarkName != string.Empty) {
			GetCurrentParagraph().AppendBookmarkEnd(bookmarkName);
		}
	}
	
	/// <summary>
	/// Case-insensitive match of the local name against a fixed set of table, paragraph, run,
	/// property and body names. A null node (no previous sibling) is never a block.
	/// </summary>
	private bool IsBlockElement(System.Xml.XmlNode node) {
		if (node == null) {
			return false;
		}
		
		if (((node.LocalName.ToLower() == "tblpr") 
					|| ((node.LocalName.ToLower() == "tblgrid") 
					|| ((node.LocalName.ToLower() == "p") 
					|| ((node.LocalName.ToLower() == "r") 
					|| ((node.LocalName.ToLower() == "tr") 
					|| ((node.LocalName.ToLower() == "trpr") 
					|| ((node.LocalName.ToLower() == "tc") 
					|| ((node.LocalName.ToLower() == "tcpr") 
					|| ((node.LocalName.ToLower() == "tbl") 
					|| ((node.LocalName.ToLower() == "ppr") 
					|| ((node.LocalName.ToLower() == "rpr") 
					|| ((node.LocalName.ToLower() == "sectpr") 
					|| (node.LocalName.ToLower() == "body")))))))))))))) {
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// True only when the parent is a "p" and every preceding sibling has the exact qualified name
	/// "lns:tb"; an element with no preceding siblings counts as true.
	/// </summary>
	private bool IsAfterHeader(System.Xml.XmlNode node) {
		if ((node.ParentNode.LocalName.ToLower() != "p")) {
			return false;
		}
		
		while ((node.PreviousSibling != null)) {
			if (((node.PreviousSibling.Name != "lns:tb") 
						&& (node.PreviousSibling.Name != "lns:tb"))) {
				
				return false;
			}
			
			node = node.PreviousSibling;
		}
		
		return true;
	}
	
	/// <summary>
	/// Leading whitespace is trimmed only if the text begins with a space and the paragraph either
	/// ends in a break or has no text yet. TrimStart then removes all leading whitespace, not only
	/// spaces.
	/// </summary>
	private string StripLeadingBreaks(string text, WelriTec.Documents.Paragraph paragraph) {
		if ((text.StartsWith(" ") == true)) {
			if ((paragraph.ChildObjects.LastItem != null) 
						&& (paragraph.ChildObjects.LastItem.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Break)) {
				text = text.TrimStart();
			} else if (((paragraph.Text == "") 
						|| (paragraph.Text == null))) {
				
				text = text.TrimStart();
			}
		}
		
		return text;
	}
	
	private void StartParagraph() {
		WelriTec.Formatting.ParagraphFormat format = default(WelriTec.Formatting.ParagraphFormat);
		
		// The new paragraph is added to bodyRegions and becomes the target of all later AppendText
		// calls.
		currentParagraph = new WelriTec.Documents.Paragraph(bodyRegions.Document);
		bodyRegions.Add(currentParagraph);
		currentParagraph.Format.BeforeSpacing = 0;
		
		if (!HasListItem) {
			return;
		}
		
		if (CurrentElement == null) {
			return;
		}
		
		format = currentParagraph.Format;
		
		// Each list format property is copied only when CurrentElement reports the matching key as
		// set.
		if (CurrentElement.HasValue(7)) {
			format.BackColor = CurrentElement.HighlightColor();
		}
		
		if (CurrentElement.HasValue(12)) {
			format.LeftIndent = CurrentElement.GetLeftIndent();
		}
		
		if (CurrentElement.HasValue(10)) {
			format.HorizontalAlignment = CurrentElement.GetAlignment();
		}
	}
	
	private void ProcessElement(System.Xml.XmlNode node) {
		bool spacingApplied = default(bool);
		
		// If spacing could not be applied before the children were converted, it is retried once
		// afterwards, when their content exists.
		spacingApplied = ApplySpacingRules(node);
		ConvertNodes(node.ChildNodes);
		
		if (!spacingApplied) {
			ApplySpacingRules(node);
		}
		
		ApplyParagraphStyle();
	}
	
	/// <summary>
	/// Checks the parent's name in lowercase, but the sibling names are compared exactly. Under an
	/// "lns:p" parent, the result is true only if all preceding siblings are "lns:p"; otherwise it
	/// reports whether the parent is "lns:br".
	/// </summary>
	private bool IsAfterBreak(System.Xml.XmlNode node) {
		if ((node.ParentNode.Name.ToLower() == "lns:p")) {
			while ((node.PreviousSibling != null)) {
				if ((node.PreviousSibling.Name != "lns:p")) {
					return false;
				}
				
				node = node.PreviousSibling;
			}
			
			return true;
		}
		
		return (node.ParentNode.Name.ToLower() == "lns:br");
	}
}
