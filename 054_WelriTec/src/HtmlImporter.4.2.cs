/*
 * Turns XML nodes into paragraphs, text ranges and bookmarks of the target document.
 * ProcessChildNodes walks a node list and passes each node with its previous sibling on. Text
 * nodes go to ProcessNode, element nodes go to mjp, and matching whitespace nodes are appended
 * directly. ProcessNode decides paragraph and indent formatting, cleans and trims the text with
 * RestoreSpecialChars and TrimParagraphStart, then appends it. All of them share the importer's
 * list depth, list style stack, preserve-space and visibility state counts and the current
 * context. ExtractNodeText separately peels marker-delimited tags out of a string, merging their
 * attributes into A_2.
 */
using System;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;
internal partial class HtmlImporter : ConverterBase, IDisposable
{
	/// <summary>
	/// Loops until no marker built around A_1 is left. Each pass works on A_0 the first time, then
	/// on what str2 has accumulated. Text before a tag is kept, and the tag's attribute span is
	/// merged into A_2. The tag's content goes to A_3 for one tag name and back into the text for
	/// any other, so nested tags are removed one per pass.
	/// </summary>
	string ExtractNodeText(string A_0, string A_1, ref string A_2, ref string A_3)
	{
		string str2 = string.Empty;
		string str3 = string.Concat(ColumnCollection.b("", 5), A_1, ColumnCollection.b("", 5));
		string str4 = string.Concat(ColumnCollection.b("", 5), A_1, ColumnCollection.b("", 5));
		string str5 = string.Concat(ColumnCollection.b("", 5), A_1);
		do
		{
			string str = A_0;
			if (!string.IsNullOrEmpty(str2))
			{
				str = str2;
				str2 = string.Empty;
			}
			if (!str.ToLower().Contains(str3) && !str.ToLower().Contains(str4))
			{
				return str;
			}
			if (!str.ToLower().Contains(str5))
			{
				return str;
			}
			int index = str.ToLower().IndexOf(str3);
			// The cut keeps the marker's last character. For example, with index 4 and a marker of
			// length 6, tagLength is 5 and the text restarts at position 9.
			int tagLength = (index < 0) ? (str4.Length - 1) : (str3.Length - 1);
			if (index < 0)
			{
				index = str.ToLower().IndexOf(str4);
			}
			if (index >= 0)
			{
				str2 += str.Substring(0, index);
				str = str.Substring(str.Substring(0, index + tagLength).Length);
				// The first attribute span becomes A_2 as it stands, trimmed. Later spans are
				// merged attribute by attribute.
				if (string.IsNullOrEmpty(A_2))
				{
					A_2 = str.Substring(0, str.IndexOf(ColumnCollection.b("", 5))).Trim();
				}
				else
				{
					string attributes = str.Substring(0, str.IndexOf(ColumnCollection.b("", 5)));
					// Wraps the span in markup so XmlDocument can parse its attributes. LoadXml
					// throws XmlException if the result is not well formed.
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(string.Concat(new string[]
					{
						ColumnCollection.b("", 5),
						A_1,
						ColumnCollection.b("", 5),
						attributes,
						ColumnCollection.b("", 5),
						A_1,
						ColumnCollection.b("", 5)
					}));
					foreach (XmlAttribute current in doc.ChildNodes[0].Attributes)
					{
						// Skips an attribute whose name already appears anywhere in A_2, compared
						// without case.
						if (!A_2.ToLower().Contains(current.Name.ToLower()))
						{
							A_2 = string.Concat(new string[]
							{
								A_2,
								ColumnCollection.b("", 5),
								current.Name,
								ColumnCollection.b("", 5),
								current.Value,
								ColumnCollection.b("", 5)
							});
						}
					}
				}
				str = str.Substring(str.IndexOf(ColumnCollection.b("", 5)) + 1);
			}
			index = str.ToLower().IndexOf(str5);
			if (index >= 0)
			{
				if (A_1 == ColumnCollection.b("", 5))
				{
					A_3 += str.Substring(0, index);
				}
				else
				{
					str2 += str.Substring(0, index);
				}
				str = str.Substring(str.Substring(0, index + str5.Length).Length);
				str = str.Substring(str.IndexOf(ColumnCollection.b("", 5)) + 1);
			}
			str2 += str;
		}
		while (str2.ToLower().Contains(str3) || str2.ToLower().Contains(str4) || str2.ToLower().Contains(str5));
		return str2;
	}

	void ProcessChildNodes(XmlNodeList A_0)
	{
		// Holds the previous sibling so ProcessNode can tell whether text follows a block element.
		XmlNode xmlNode = null;
		foreach (XmlNode xmlNode2 in A_0)
		{
			if (xmlNode2.NodeType == XmlNodeType.Text)
			{
				ProcessNode(xmlNode2, xmlNode);
			}
			else if (xmlNode2.NodeType == XmlNodeType.Element)
			{
				this.mjp(xmlNode2);
				string outerXml = xmlNode2.OuterXml;
				// Substring would throw on outer XML shorter than five characters.
				if (outerXml.Length >= 5)
				{
					string text = outerXml.Substring(outerXml.Length - 5, 5).ToLower();
					// Popping only when the stack is non-empty keeps ListDepth and the list style
					// stack decremented together.
					if (EnsureListStyleStack().Count > 0 && (text == ColumnCollection.b("", 4) || text == ColumnCollection.b("", 4)))
					{
						ListDepth--;
						EnsureListStyleStack().Pop();
					}
				}
			}
			else if (xmlNode2.NodeType == XmlNodeType.Whitespace && xmlNode2.Value == ColumnCollection.b("", 4))
			{
				ITextRange textRange = GetOrCreateParagraph().AppendText(ColumnCollection.b("", 4));
				ApplyCharacterFormat(textRange);
			}
			xmlNode = xmlNode2;
		}
	}

	void ProcessNode(XmlNode A_0, XmlNode A_1)
	{
		if (IsNewParagraph)
		{
			// Adds ListLevel * 36 to the left indent, so ListLevel 2 adds 72.
			if (A_0.ParentNode.LocalName.ToLower() == ColumnCollection.b("", 11)
				|| (A_0.ParentNode.LocalName.ToLower() == ColumnCollection.b("", 11) && FollowsBreakElement(A_0.ParentNode)))
			{
				this.ApplyParagraphFormat();
				GetOrCreateParagraph().Format.LeftIndent = GetOrCreateParagraph().Format.LeftIndent + this.ListLevel * 36;
			}
		}
		if (IsBlockElement(A_1))
		{
			this.ApplyParagraphFormat();
		}
		// The bookmark taken from the parent's attribute is started here and ended at the bottom,
		// so it wraps this text.
		string a2 = GetAttributeValue(A_0.ParentNode, ColumnCollection.b("", 11));
		if (a2 != string.Empty)
		{
			GetOrCreateParagraph().AppendBookmarkStart(a2);
		}
		string text15 = A_0.InnerText;
		// Line breaks and repeated whitespace are collapsed only while the paragraph is not dirty.
		if (!IsParagraphDirty)
		{
			text15 = text15.Replace('\n', ' ').Replace('\r', ' ');
			if (text15 != ColumnCollection.b("", 11))
			{
				text15 = this.WhitespaceRegex.Replace(text15, ColumnCollection.b("", 11));
			}
		}
		text15 = RestoreSpecialChars(text15);
		if (currentContext != null)
		{
			// Estimates a width and raises the indent to it only while a list item is open. For
			// example, 10 characters at font size 12 with offset 40 give ceil(120 / 40) = 3, so
			// the width is 36.
			float num = text15.Length * currentContext.GetFontSize();
			int num2 = (int)Math.Ceiling((double)(num / currentContext.GetOffset()));
			short num5 = (short)(num2 * currentContext.GetFontSize());
			if (IsListItemOpen && currentContext.GetIndent() < num5)
			{
				currentContext.SetIndent(num5);
			}
		}
		text15 = TrimParagraphStart(text15, GetOrCreateParagraph());
		if (PreserveSpaceStates.Count > 0
			&& (PreserveSpaceStates.Count == VisibilityStates.Count + 1
				|| (A_1 != null && (A_1.Name == ColumnCollection.b("", 11) || A_1.Name == ColumnCollection.b("", 11)))))
		{
			// Indent is 36 per preserve-space state, so two states give 72.
			GetOrCreateParagraph().Format.LeftIndent = PreserveSpaceStates.Count * 36f;
		}
		if (IsSkippingContent)
		{
			// While content is skipped, text goes into the ResourceCatalog object instead of a new
			// range. When mid is set, it goes into the object returned by adby() and nothing is
			// added to the paragraph.
			if (mid)
			{
				ResourceCatalog.adby().Text = text15;
				ApplyCharacterFormat((ITextRange)ResourceCatalog.adby());
				return;
			}
			ResourceCatalog.Text = text15;
			ApplyCharacterFormat((ITextRange)ResourceCatalog);
			GetOrCreateParagraph().Items.Add(ResourceCatalog);
			return;
		}
		if (A_0.ParentNode.LocalName == ColumnCollection.b("", 11) && A_0.PreviousSibling == null)
		{
			ITextRange textRange = GetOrCreateParagraph().AppendText(text15);
			ApplyCharacterFormat(textRange);
		}
		else
		{
			if (A_0.ParentNode.LocalName == ColumnCollection.b("", 11) && this.IsPreformatted)
			{
				this.ApplyParagraphFormat();
				this.IsPreformatted = true;
			}
			if (A_0.ParentNode.LocalName == ColumnCollection.b("", 11))
			{
				this.ApplyParagraphStyle();
			}
			ITextRange textRange2 = GetOrCreateParagraph().AppendText(text15);
			ApplyCharacterFormat(textRange2);
		}
		if (a2 != string.Empty)
		{
			GetOrCreateParagraph().AppendBookmarkEnd(a2);
		}
	}

	string RestoreSpecialChars(string A_0)
	{
		// Runs after whitespace collapsing, so the replacements are not affected by it.
		A_0 = A_0.Replace(ColumnCollection.b("", 16), "\u00A0");
		A_0 = A_0.Replace(ColumnCollection.b("", 16), "\u00A0");
		A_0 = A_0.Replace(ColumnCollection.b("", 16), "<");
		A_0 = A_0.Replace(ColumnCollection.b("", 16), ">");
		return A_0;
	}

	bool IsBlockElement(XmlNode A_0)
	{
		// A null previous sibling, as for a first child, never counts as a block element.
		if (A_0 == null)
		{
			return false;
		}
		return A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7)
			|| A_0.LocalName.ToLower() == ColumnCollection.b("", 7);
	}

	bool FollowsBreakElement(XmlNode A_0)
	{
		// Returns true only when the node's parent has the given name and every earlier sibling
		// carries one of the two listed names. A node with no earlier siblings returns true.
		if (A_0.ParentNode.LocalName.ToLower() != ColumnCollection.b("", 10))
		{
			return false;
		}
		while (A_0.PreviousSibling != null)
		{
			if (A_0.PreviousSibling.Name != ColumnCollection.b("", 10) && A_0.PreviousSibling.Name != ColumnCollection.b("", 10))
			{
				return false;
			}
			A_0 = A_0.PreviousSibling;
		}
		return true;
	}

	string TrimParagraphStart(string A_0, Paragraph A_1)
	{
		// An empty char array makes TrimStart remove leading white-space characters. This happens
		// only when the paragraph ends in a Break or has no text yet.
		if (A_0.StartsWith(ColumnCollection.b("", 5)))
		{
			if (A_1.ChildObjects.LastItem != null && A_1.ChildObjects.LastItem.DocumentObjectType == DocumentObjectType.Break)
			{
				A_0 = A_0.TrimStart(new char[0]);
			}
			else if (string.IsNullOrEmpty(A_1.Text))
			{
				A_0 = A_0.TrimStart(new char[0]);
			}
		}
		return A_0;
	}
}
