/*
 * Converts parsed XML nodes into paragraphs and text ranges of the document being built. The
 * child-node loop sends text nodes to ConvertNode and elements to WriteNode, and keeps the
 * previous sibling so that text which follows certain elements starts a new paragraph. Text is
 * appended to the paragraph from GetOrCreateParagraph. StartParagraph replaces it, and the new
 * paragraph takes indent, back colour and alignment from PendingElement while HasPendingText is
 * set. ConvertBlock formats an element, converts its children, then applies the paragraph style.
 */
using System;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
	private void ConvertChildNodes(XmlNodeList nodes)
	{
		// Holds the previous sibling of whatever node type, including skipped ones, and is handed
		// to ConvertNode to decide whether text should open a new paragraph.
		XmlNode previous = null;
		foreach (XmlNode node in nodes)
		{
			if (node.NodeType == XmlNodeType.Text)
			{
				this.ConvertNode(node, previous);
			}
			else
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					this.WriteNode(node);
				}
				else if (node.NodeType == XmlNodeType.Whitespace && node.Value == Spire.CompoundFile.Doc.ClipboardData.b("", 12))
				{
					ITextRange range = this.GetOrCreateParagraph().AppendText(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
					this.ApplyCharacterFormat(range);
				}
			}
			previous = node;
		}
	}

	private void ConvertNode(XmlNode node, XmlNode nPrev)
	{
		string value;
		if (this.IsPreformatted
			&& (node.ParentNode.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 5)
				|| (node.ParentNode.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 5) && this.IsFirstInBlock(node.ParentNode))))
		{
			this.StartParagraph();
			// Adds indentLevel times 36 to the existing indent, so indentLevel 2 adds 72.
			this.GetOrCreateParagraph().Format.LeftIndent = this.GetOrCreateParagraph().Format.LeftIndent + this.indentLevel * 36;
		}
		// Text that directly follows a sibling accepted by IsFormattingElement goes into a fresh
		// paragraph and is not appended to the prior one.
		if (this.IsFormattingElement(nPrev))
		{
			this.StartParagraph();
		}
		// An empty attribute value means no bookmark; otherwise the text appended below is
		// enclosed by a matching bookmark start and end.
		string newBookmarkname = this.GetAttributeValue(node.ParentNode, Spire.CompoundFile.Doc.ClipboardData.b("", 5));
		if (newBookmarkname != string.Empty)
		{
			this.GetOrCreateParagraph().AppendBookmarkStart(newBookmarkname);
		}
		// Line breaks inside the text become spaces, so source wrapping never splits a paragraph.
		value = node.InnerText.Replace('\n', ' ').Replace('\r', ' ');
		if (value != Spire.CompoundFile.Doc.ClipboardData.b("", 5))
		{
			value = this.TagRegex.Replace(value, Spire.CompoundFile.Doc.ClipboardData.b("", 5));
		}
		value = value.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 5), '\u00A0'.ToString());
		if (this.PendingElement != null)
		{
			// Estimates how far the text runs. Length 10 at FontSize 12 gives 120; divided by
			// FirstLineIndent 36 that is 3.33, rounded up to 4 lines, so newIndent is 48. The
			// indent is only ever raised, never lowered.
			float fontSize = value.Length * this.PendingElement.FontSize;
			int linesCount = (int)Math.Ceiling((double)(fontSize / this.PendingElement.FirstLineIndent));
			short newIndent = (short)(linesCount * this.PendingElement.FontSize);
			if (this.HasPendingText && this.PendingElement.LeftIndent < newIndent)
			{
				this.PendingElement.LeftIndent = newIndent;
			}
		}
		// The text is trimmed before it is appended, so leading whitespace is dropped at the start
		// of a paragraph or right after a break.
		value = this.TrimParagraphStart(value, this.GetOrCreateParagraph());
		// The first child of a parent with this name is appended to the current paragraph without
		// restyling it.
		if (node.ParentNode.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("", 5) && node.PreviousSibling == null)
		{
			ITextRange range = this.GetOrCreateParagraph().AppendText(value);
			this.ApplyCharacterFormat(range);
		}
		else
		{
			if (node.ParentNode.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("", 5) && this.IsInList)
			{
				this.StartParagraph();
				this.IsInList = true;
			}
			if (node.ParentNode.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("", 5))
			{
				this.ApplyParagraphStyle();
			}
			ITextRange range2 = this.GetOrCreateParagraph().AppendText(value);
			this.ApplyCharacterFormat(range2);
		}
		if (newBookmarkname != string.Empty)
		{
			this.GetOrCreateParagraph().AppendBookmarkEnd(newBookmarkname);
		}
	}

	private bool IsFormattingElement(XmlNode node)
	{
		// A null previous node, as for the first child, never forces a new paragraph.
		if (node == null)
			return false;
		if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		else if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		if (node.LocalName.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
			return true;
		return false;
	}

	private bool IsFirstInBlock(XmlNode nd)
	{
		// Returns true only when the parent has the compared name and every earlier sibling has
		// one of the two accepted names.
		if (nd.ParentNode.LocalName.ToLower() != Spire.CompoundFile.Doc.ClipboardData.b("", 13))
		{
			return false;
		}
		while (nd.PreviousSibling != null)
		{
			if (nd.PreviousSibling.Name != Spire.CompoundFile.Doc.ClipboardData.b("", 13)
				&& nd.PreviousSibling.Name != Spire.CompoundFile.Doc.ClipboardData.b("", 13))
			{
				return false;
			}
			nd = nd.PreviousSibling;
		}
		return true;
	}

	private string TrimParagraphStart(string str, Paragraph para)
	{
		if (str.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 8)))
		{
			if ((para.ChildObjects.LastItem != null) &&
			    (para.ChildObjects.LastItem.DocumentObjectType == DocumentObjectType.Break))
			{
				// An empty character array makes TrimStart remove leading white-space characters.
				str = str.TrimStart(new char[0]);
			}
			else if ((para.Text == "") || (para.Text == null))
			{
				str = str.TrimStart(new char[0]);
			}
		}
		return str;
	}

	private void StartParagraph()
	{
		// The new paragraph becomes the target of all later appends and is added to the end of
		// BodyRegions.
		this.currentParagraph = new Paragraph(this.BodyRegions.Document);
		this.BodyRegions.Add(this.currentParagraph);
		this.currentParagraph.Format.BeforeSpacing = 0f;
		if (this.HasPendingText && this.PendingElement != null)
		{
			ParagraphFormat format = this.currentParagraph.Format;
			// Each pending value is copied only when HasValue reports that it was set, so unset
			// values keep the paragraph defaults.
			if (this.PendingElement.HasValue(7))
			{
				format.BackColor = this.PendingElement.BackColor;
			}
			if (this.PendingElement.HasValue(12))
			{
				format.LeftIndent = this.PendingElement.GetSpacing();
			}
			if (this.PendingElement.HasValue(10))
			{
				format.HorizontalAlignment = this.PendingElement.GetAlignment();
			}
		}
	}

	private void ConvertBlock(XmlNode node)
	{
		bool applied = this.ApplyElementFormatting(node);
		this.ConvertChildNodes(node.ChildNodes);
		if (!applied)
		{
			// When the first call returns false, formatting is tried again after the children have
			// been converted.
			this.ApplyElementFormatting(node);
		}
		this.ApplyParagraphStyle();
	}

	private bool IsFollowingBlock(XmlNode nd)
	{
		if (nd.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
		{
			while (nd.PreviousSibling != null)
			{
				if (nd.PreviousSibling.Name != Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					return false;
				}
				nd = nd.PreviousSibling;
			}
			return true;
		}
		return nd.ParentNode.Name.ToLower() == Spire.CompoundFile.Doc.ClipboardData.b("", 10);
	}
}
