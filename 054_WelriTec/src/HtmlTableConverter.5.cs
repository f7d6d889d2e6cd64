/*
 * Converts one parsed XML node into document content by choosing a handler from the node's
 * lowercased name and recursing into children through WriteNode, ProcessNodes or ConvertChildren.
 * Converter state is shared across calls: elementStack holds open style levels, contextStack holds
 * style copies that later nodes inherit, closedStack and listFlagStack hold per-element flags, and
 * currentParagraph, currentStyle and currentRun point at what is being built. Many branches record
 * elementStack.Count first and clean up only if exactly one level was added, so levels opened by
 * deeper nodes are left alone. WriteHorizontalRule turns a node into a gray inline rectangle shape
 * placed in a paragraph.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
	#region
	/// <summary>
	/// Each branch works on the same converter fields as its handler, so a handler that pushes onto
	/// one of the stacks must be matched by the pop done here or by a later call.
	/// </summary>
	private void WriteNode(XmlNode node)
	{
		// Names are lowercased once so that every comparison below ignores case.
		string tag = node.Name.ToLower();
		if (tag == BookmarkStart.b("", 14) || tag == BookmarkStart.b("", 14))
		{
			this.ProcessNodes(node.ChildNodes);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			string text = BookmarkStart.b("", 14);
			string innerXml = node.InnerXml;
			this.RegisterNode(node);
			// Taken after RegisterNode, so position + 1 == elementStack.Count later means only the
			// level pushed below is still open.
			int position = this.elementStack.Count;
			if (Regex.IsMatch(innerXml, text))
			{
				// The inner XML is rewritten on a shallow clone, which carries no children of its
				// own, so the source node stays unchanged while the rewritten children are
				// converted.
				XmlNode xmlNode = node.CloneNode(false);
				xmlNode.InnerXml = this.ReplaceMatchedSpans(innerXml);
				this.PushLevel();
				// The current style is saved so it can be restored after the children have changed
				// it.
				HtmlTableConverter.CssPropertyReader stackParagraph = this.currentStyle;
				this.contextStack.Push(this.EnsureCurrentStyle());
				foreach (XmlNode current in xmlNode.ChildNodes)
				{
					this.WriteNode(current);
				}
				// Cleanup runs only if nested nodes left the stack at exactly one level above
				// position; otherwise control falls through to the restore after the branch.
				if (position + 1 == this.elementStack.Count)
				{
					this.PopLevels(true);
					this.contextStack.Pop();
					this.currentStyle = stackParagraph;
					return;
				}
			}
			else
			{
				HtmlTableConverter.CssPropertyReader previousStyle = this.currentStyle;
				// The paragraph is reset unless an enclosing block handler pushed true onto
				// closedStack, which lets this element continue that block's paragraph.
				if (this.closedStack.Count == 0 || !this.closedStack.Peek())
				{
					this.currentParagraph = null;
				}
				string parentName;
				if (node.ParentNode != null)
				{
					parentName = node.ParentNode.Name.ToLower();
				}
				else
				{
					parentName = string.Empty;
				}
				// For tracked-change nodes no new level is pushed and borders, indents and layout
				// keys are kept, so the change keeps the formatting around it.
				bool flag = this.IsTrackedChangeNode(node);
				foreach (XmlAttribute xmlAttribute in node.Attributes)
				{
					string attributeName = xmlAttribute.LocalName.ToLower();
					if (attributeName == BookmarkStart.b("", 14))
					{
						this.EnsureCurrentStyle().SetAlignment(this.ParseHorizontalAlignment(xmlAttribute.Value));
					}
					else if (attributeName == BookmarkStart.b("", 14))
					{
						if (xmlAttribute.Value.ToLower() == BookmarkStart.b("", 14))
						{
							this.EnsureCurrentStyle().SetHidden(true);
						}
						else if (xmlAttribute.Value.ToLower() == BookmarkStart.b("", 14))
						{
							this.EnsureCurrentStyle().SetHidden(false);
						}
					}
				}
				if (!flag)
				{
					this.PushLevel();
					this.EnsureCurrentStyle().Borders = new HtmlTableConverter.BorderFormat(null);
					this.EnsureCurrentStyle().ClearIndents();
					this.EnsureCurrentStyle().ClearLayoutKeys();
				}
				// Children inherit a copy of the style with indents and layout keys cleared, so
				// those values apply only to this element's own paragraph.
				this.contextStack.Push(this.EnsureCurrentStyle().Copy());
				this.contextStack.Peek().ClearIndents();
				this.contextStack.Peek().ClearLayoutKeys();
				// The parent's name decides whether the children go into the existing paragraph,
				// into a container styled by ApplyContainerStyle, or into a new paragraph from
				// StartParagraph.
				if (parentName == BookmarkStart.b("", 14))
				{
					this.ConvertChildren(node);
				}
				else if (parentName == BookmarkStart.b("", 14))
				{
					this.ApplyContainerStyle(node);
					this.ProcessNodes(node.ChildNodes);
				}
				else
				{
					this.StartParagraph();
					this.ConvertChildren(node);
				}
				if (position + 1 == this.elementStack.Count)
				{
					// Automatic spacing before (key 11) and after (key 13) is turned on only when
					// the style gave no value for that key.
					if (!this.EnsureCurrentStyle().HasKey(11) && this.currentParagraph != null)
					{
						this.currentParagraph.Format.BeforeAutoSpacing = true;
					}
					if (!this.EnsureCurrentStyle().HasKey(13) && this.currentParagraph != null)
					{
						this.currentParagraph.Format.AfterAutoSpacing = true;
					}
					if (this.currentParagraph != null)
					{
						this.ApplyCharacterStyle(this.EnsureCurrentStyle(), this.currentParagraph.BreakCharacterFormat);
					}
					this.PopLevels(true);
					this.contextStack.Pop();
					this.currentStyle = previousStyle;
					this.currentParagraph = null;
					return;
				}
			}
			// Reached when the level check above failed; currentStyle becomes the top of
			// contextStack, or null if it is empty, and that stack is not popped here.
			this.currentStyle = ((this.contextStack.Count > 0) ? this.contextStack.Peek() : null);
		}
		else if (tag == BookmarkStart.b("", 14) || tag == BookmarkStart.b("", 14)
			|| tag == BookmarkStart.b("", 14) || tag == BookmarkStart.b("", 14))
		{
			// Pushing true onto closedStack lets nested elements of the kind handled above keep
			// this block's paragraph; levels are popped with true only for a tracked-change node
			// whose import left elementStack unchanged.
			bool v = this.IsTrackedChangeNode(node);
			int num = this.elementStack.Count;
			this.closedStack.Push(true);
			this.ImportBlock(node);
			this.PopLevels(v && num == this.elementStack.Count);
			this.closedStack.Pop();
			this.currentParagraph = null;
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			// A non-empty paragraph is dropped so the element starts a new one, while an empty one
			// is reused.
			if (this.currentParagraph != null && this.currentParagraph.ChildObjects.Count > 0)
			{
				this.currentParagraph = null;
			}
			this.ProcessElement(node);
			this.ProcessNodes(node.ChildNodes);
			this.CloseElementScope();
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.RegisterNode(node);
			this.currentParagraph = null;
			this.PushListElement(node);
			int num = this.elementStack.Count;
			this.ProcessNodes(node.ChildNodes);
			// The list level is closed only if the flag on top of listFlagStack is true and the
			// children left elementStack as it was; otherwise only the flag is discarded.
			if (this.listFlagStack.Peek() && num == this.elementStack.Count)
			{
				this.PopListElement();
			}
			else
			{
				this.listFlagStack.Pop();
			}
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			// The size value falls per heading level: 24, 18, 15, 12, 9 and 6.5 for Heading1 to
			// Heading6.
			this.ApplyParagraphStyle(pa, 24f, BuiltinStyle.Heading1, node, true, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			this.ApplyParagraphStyle(pa, 18f, BuiltinStyle.Heading2, node, true, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			this.ApplyParagraphStyle(pa, 15f, BuiltinStyle.Heading3, node, true, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			this.ApplyParagraphStyle(pa, 12f, BuiltinStyle.Heading4, node, true, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			this.ApplyParagraphStyle(pa, 9f, BuiltinStyle.Heading5, node, true, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			this.ApplyParagraphStyle(pa, 6.5f, BuiltinStyle.Heading6, node, true, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			// Heading7 uses 12 and passes false as the fourth argument, where Heading1 to Heading6
			// pass true.
			this.ApplyParagraphStyle(pa, 12f, BuiltinStyle.Heading7, node, false, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			// AppendFieldEnd is called once for each pass while i stays below fieldStack.Count,
			// then the document state is saved before the table is converted.
			if (this.fieldStack.Count > 0)
			{
				for (int i = 0; i < this.fieldStack.Count; i++)
				{
					this.AppendFieldEnd();
				}
			}
			this.SaveDocumentState();
			this.ConvertTableElement(node);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.ImportTableRows(node);
		}
		else if (tag == BookmarkStart.b("", 14) || tag == BookmarkStart.b("", 14))
		{
			this.ImportTableElement(node);
		}
		else if (tag == BookmarkStart.b("", 14) || tag == BookmarkStart.b("", 14)
			|| tag == BookmarkStart.b("", 14))
		{
			this.ImportTable(node);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.CollectCellAttributeRows(node);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.CollectChildAttributes(node);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.ImportCaption(node);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			this.InsertImage(node);
			this.PopLevels(true);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			HtmlTableConverter.CssPropertyReader pa = this.ReadStyleNode(node);
			// Levels are popped with true only if ProcessHyperlink left elementStack at the count
			// taken before it.
			int num = this.elementStack.Count;
			this.ProcessHyperlink(node);
			this.PopLevels(num == this.elementStack.Count);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.ImportLineBreak(node);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.EnterElement(node);
			this.ProcessNodes(node.ChildNodes);
			this.LeaveElement();
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			// While children are converted, inTextBox is set and currentRun is a new RubyText;
			// afterwards one level is popped whenever the stack is not empty, and both fields are
			// reset.
			this.inTextBox = true;
			this.currentRun = new RubyText(this.bodyRegions.Document);
			this.ReadStyleNode(node);
			this.ProcessNodes(node.ChildNodes);
			if (this.elementStack.Count > 0)
			{
				this.elementStack.Pop();
			}
			this.inTextBox = false;
			this.currentRun = null;
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			// ignored element
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.inNestedSection = true;
			this.ReadStyleNode(node);
			int num = this.elementStack.Count;
			this.ProcessNodes(node.ChildNodes);
			// Unlike the branch above, a level is popped only when the children left the count
			// unchanged.
			if (this.elementStack.Count > 0 && num == this.elementStack.Count)
			{
				this.elementStack.Pop();
			}
			this.inNestedSection = false;
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.SetNodeFlags(node, true);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			// Only when HTMLTrackChanges is on and the node lies inside a span is it marked
			// through SetNodeFlags; otherwise it takes the generic import path.
			if (this.bodyRegions.Document.HTMLTrackChanges && this.IsWithinSpan(node))
			{
				this.SetNodeFlags(node, true);
			}
			else
			{
				this.ImportOtherNode(node);
			}
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.SetNodeFlags(node, false);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			if (this.bodyRegions.Document.HTMLTrackChanges && this.IsWithinSpan(node))
			{
				this.SetNodeFlags(node, false);
			}
			else
			{
				this.ImportOtherNode(node);
			}
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			XmlElement xmlElement = node as XmlElement;
			string nl = string.Empty;
			if (xmlElement != null)
			{
				nl = xmlElement.GetAttribute(BookmarkStart.b("", 14));
			}
			string assign = nl;
			// An attribute value counts only when HTMLCustomComment is enabled and the value
			// equals the expected constant; an element with no such attribute reads as empty and
			// goes to ImportOtherNode.
			if (this.bodyRegions.Document.HTMLCustomComment)
			{
				if (!string.IsNullOrEmpty(assign))
				{
					if (assign == BookmarkStart.b("", 14))
					{
						this.ImportCustomComment(node);
						return;
					}
				}
			}
			this.ImportOtherNode(node);
		}
		else if (tag == BookmarkStart.b("", 14))
		{
			this.WriteHorizontalRule(node);
		}
		else
		{
			// Any name not matched above is handled by ImportOtherNode.
			this.ImportOtherNode(node);
		}
	}

	/// <summary>
	/// Sets currentShape for the time ApplyHorizontalRule needs it, then clears both it and
	/// currentParagraph so the following content starts a new paragraph.
	/// </summary>
	private void WriteHorizontalRule(XmlNode node)
	{
		ShapeObject shapeObject =
			new ShapeObject(this.bodyRegions.Document, ShapeType.Rectangle);
		this.currentShape = shapeObject;
		shapeObject.HorizontalRule.pjx(ShapeHorizontalAlignment.Center);
		shapeObject.HorizontalRule.pkb(true);
		shapeObject.HorizontalRule.pjx(true);
		shapeObject.Stroke.vna(false);
		shapeObject.TextWrappingStyle = TextWrappingStyle.Inline;
		shapeObject.FillColor = Color.Gray;
		this.ApplyHorizontalRule(shapeObject, node);
		// A paragraph that already has content is replaced by a new one from StartParagraph, so
		// the rule is the first object in the paragraph that receives it.
		if (this.EnsureParagraph().ChildObjects.Count > 0)
		{
			this.StartParagraph();
		}
		this.EnsureParagraph().apf(shapeObject);
		this.currentParagraph = null;
		this.currentShape = null;
	}
	#endregion
}
