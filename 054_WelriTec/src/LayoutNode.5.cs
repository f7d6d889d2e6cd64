/*
 * Prepares a line of laid-out child nodes for justification by stripping spaces at the line's
 * edges, reclaiming the width they took up, and spreading spare width across the spaces inside the
 * text. MeasureWidth walks children backwards, shrinks the bounds of trailing-space runs and sums
 * the width freed. Justify trims leading and trailing spaces at the line edges and counts the
 * spaces in each child. It then widens this node's bounds and grows each text or field child by
 * its space count, shifting later children right. A following tab stop stops growth and makes the
 * remaining spaces share the width that is left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutNode : IDisposable
{
	/// <summary>
	/// Children are visited from last to first, and the total width freed by trailing spaces is
	/// returned. A child made only of spaces lets the walk continue to the one before it. The first
	/// child with other text, or an inline picture, text box or OLE picture, ends it, and other
	/// content is skipped.
	/// </summary>
	private double MeasureWidth(FontResolver resolver)
	{
		double trimmedWidth = 0d;
		int trailing = 0;
		int count = Children().Count;
		for (int index = count - 1; index >= 0; index--)
		{
			LayoutNode child = Children().GetAt(index);
			FieldWrapper field = child.GetContent() as FieldWrapper;
			if (field != null && field.GetText() != null)
			{
				field.Normalize();
				int length = field.GetText().Length;
				// Field text itself is changed here, while text ranges below only have their
				// bounds shrunk.
				field.SetText(field.GetText().TrimEnd(' '));
				trailing = length - field.GetText().Length;
				if (trailing > 0)
				{
					SizeF size = field.Measure(resolver);
					RectangleF childBounds = child.GetBounds();
					// Freed width is the old width minus the trimmed text's measured width, so a
					// child 50 wide that measures 42 after trimming adds 8.
					trimmedWidth += childBounds.Width - size.Width;
					child.SetBounds(new RectangleF(childBounds.X, childBounds.Y, size.Width, childBounds.Height));
				}
				// Equal counts mean the text was empty or all spaces, so trimming carries on into
				// the previous child.
				if (trailing != length)
				{
					return trimmedWidth;
				}
				continue;
			}
			if (child.GetContent() is ITextRenderer)
			{
				TextRange range = child.GetContent() as TextRange;
				string text = range.Text;
				trailing = text.Length - text.TrimEnd(' ').Length;
				if (trailing > 0)
				{
					// Only the trimmed string is measured; the range's own text is left unchanged.
					SizeF size = resolver.MeasureRange(range, range.Text.TrimEnd(' '));
					RectangleF childBounds = child.GetBounds();
					trimmedWidth += childBounds.Width - size.Width;
					child.SetBounds(new RectangleF(childBounds.X, childBounds.Y, size.Width, childBounds.Height));
				}
				if (trailing != text.Length)
				{
					return trimmedWidth;
				}
				continue;
			}
			if (child.GetContent() is DocPicture && (child.GetContent() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return trimmedWidth;
			}
			if (child.GetContent() is TextBox && (child.GetContent() as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				return trimmedWidth;
			}
			if (child.GetContent() is DocOleObject)
			{
				DocOleObject oleObject = child.GetContent() as DocOleObject;
				if (oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
				{
					return trimmedWidth;
				}
			}
		}
		return trimmedWidth;
	}

	/// <summary>
	/// Spaces at the line edges are trimmed and the width they free is added to extraWidth. That
	/// width is then distributed over the spaces of the children from startIndex onward. startIndex
	/// can be moved to a trimmed leading node or to a text renderer with empty text.
	/// </summary>
	public void Justify(FontResolver resolver, double extraWidth, ref int startIndex)
	{
		bool isParagraph = contentNode is Paragraph;
		// The loops below index into this copy while they modify the children.
		List<LayoutNode> nodes = new List<LayoutNode>(Children());
		int[] spaceCounts = new int[nodes.Count];
		int totalSpaces = 0;
		int trimmedCount = 0;
		int firstIndex = 0;
		int lastIndex = 0;
		if (nodes.Count > 0)
		{
			firstIndex = resolver.FindNodeIndex(Children(), nodes[0], true);
			lastIndex = resolver.FindNodeIndex(Children(), nodes[nodes.Count - 1], false);
		}
		for (int i = 0; i < spaceCounts.Length; i++)
		{
			LayoutNode node = nodes[i];
			ITextRenderer renderer = node.GetContent() as ITextRenderer;
			string text = null;
			if (renderer != null)
			{
				text = renderer.Text;
				TextRange range = null;
				if (node.GetContent() is TextRange)
				{
					range = node.GetContent() as TextRange;
				}
				if (range != null)
				{
					// A single node trims both sides, nodes after the first and at or past the
					// last trim their end, and nodes up to the first trim their start. Nodes
					// strictly between the first and last keep their text.
					if (i == firstIndex && i == lastIndex)
					{
						text = range.Text.Trim(' ');
					}
					else if (i > firstIndex)
					{
						if (i >= lastIndex)
						{
							text = range.Text.TrimEnd(' ');
						}
					}
					else
					{
						text = range.Text.TrimStart(' ');
					}
					if (text != range.Text)
					{
						LayoutNode parent = node.GetParent();
						// Trimming is skipped only when the parent ends both a line and a
						// paragraph.
						if (!parent.IsLineEnd() || !parent.IsParagraphEnd())
						{
							if (i == lastIndex)
							{
								if (FloatComparer.Compare(parent.GetBounds().Right, node.GetBounds().Right, 0.0001f) >= 0)
								{
									node.SetText(range.Text.TrimEnd(' '));
									SizeF size = resolver.MeasureRange(range, node.GetText());
									float width = node.GetBounds().Width - size.Width;
									// At line start the freed width replaces extraWidth instead of
									// being added to it.
									extraWidth = node.GetContent().Identity().IsLineStart() ? width : width + extraWidth;
									node.SetBounds(new RectangleF(node.GetBounds().Location, size));
									node.SetTrimmed(true);
								}
							}
							else if (i > firstIndex)
							{
								if (i > lastIndex && !string.IsNullOrEmpty(node.GetText()))
								{
									node.SetText(node.GetText().TrimEnd(' '));
								}
							}
							else
							{
								startIndex = i;
							}
						}
					}
				}
			}
			else
			{
				FieldWrapper field = node.GetContent() as FieldWrapper;
				if (field == null || field.GetText() == null)
				{
					spaceCounts[i] = 0;
				}
				else
				{
					field.Normalize();
					if (i == firstIndex && i == lastIndex)
					{
						int length = field.GetText().Length;
						if (!isParagraph)
						{
							field.SetText(field.GetText().TrimStart());
						}
						field.SetText(field.GetText().TrimEnd());
						trimmedCount += length - field.GetText().Length;
						// trimmedCount accumulates across fields, so a trim in an earlier field
						// also makes this one be remeasured.
						if (trimmedCount > 0)
						{
							SizeF size = field.Measure(resolver);
							RectangleF nodeBounds = node.GetBounds();
							extraWidth += nodeBounds.Width - size.Width;
							node.SetBounds(new RectangleF(nodeBounds.X, nodeBounds.Y, size.Width, nodeBounds.Height));
						}
					}
					else if (i > firstIndex)
					{
						if (i == lastIndex)
						{
							int length = field.GetText().Length;
							field.SetText(field.GetText().TrimEnd());
							trimmedCount += length - field.GetText().Length;
							if (trimmedCount > 0)
							{
								SizeF size = field.Measure(resolver);
								RectangleF nodeBounds = node.GetBounds();
								extraWidth += nodeBounds.Width - size.Width;
								node.SetBounds(new RectangleF(nodeBounds.X, nodeBounds.Y, size.Width, nodeBounds.Height));
							}
						}
						else if (i > lastIndex)
						{
							field.SetText(field.GetText().TrimEnd(' '));
							RectangleF nodeBounds = node.GetBounds();
							node.SetBounds(new RectangleF(nodeBounds.Location, new SizeF(field.Measure(resolver).Width, nodeBounds.Height)));
						}
					}
					else if (!isParagraph)
					{
						field.SetText(field.GetText().TrimStart());
					}
					text = field.GetDisplayText();
					if (isParagraph && firstIndex >= i)
					{
						text = text.TrimStart(' ');
					}
				}
			}
			if (text != null)
			{
				// Splitting on single spaces counts every space character, so "a b  c" gives four
				// parts and three spaces.
				string[] words = text.Split(' ');
				int spaces = words.Length - 1;
				spaceCounts[i] = spaces;
				nodes[i].SetSpaceCount(spaces);
				totalSpaces += spaces;
			}
			// An empty text renderer discards the spaces counted so far and makes distribution
			// start at its index.
			if (renderer != null && renderer.Text == "")
			{
				totalSpaces = 0;
				startIndex = i;
			}
		}
		bounds.Width += (float)extraWidth;
		// The right edge is kept from passing GetMaxRight.
		if (bounds.Right > GetMaxRight())
		{
			bounds.Width -= bounds.Right - GetMaxRight();
		}
		float spaceWidth = ScaleWidths(totalSpaces, extraWidth, spaceCounts, startIndex);
		double shift = 0d;
		int remainingSpaces = totalSpaces;
		for (int k = startIndex; k < spaceCounts.Length; k++)
		{
			LayoutNode node = nodes[k];
			ITextRenderer renderer = node.GetContent() as ITextRenderer;
			FieldWrapper field = null;
			// Each node moves right by the total growth of the nodes before it, including skipped
			// ones.
			node.ShiftLayout(shift, 0d, true);
			if (renderer == null)
			{
				field = node.GetContent() as FieldWrapper;
			}
			if (renderer == null && field == null)
			{
				continue;
			}
			RectangleF nodeBounds = node.GetBounds();
			// With spaceWidth 1.5, a node with 4 spaces widens by 6 and every later node shifts 6
			// further.
			double growth = spaceWidth * spaceCounts[k];
			// Spaces just before a tab stop get no growth, and the spaces after it share the width
			// not yet used, recomputed from the next index.
			if (k != spaceCounts.Length - 1 && Children().GetAt(k + 1).GetContent() != null && Children().GetAt(k + 1).GetContent().Identity() is TabStopLayout)
			{
				growth = 0d;
				remainingSpaces -= spaceCounts[k];
				spaceWidth = ScaleWidths(remainingSpaces, extraWidth - shift, spaceCounts, k + 1);
			}
			nodeBounds.Width += (float)growth;
			node.SetBounds(nodeBounds);
			shift += growth;
		}
	}
}
