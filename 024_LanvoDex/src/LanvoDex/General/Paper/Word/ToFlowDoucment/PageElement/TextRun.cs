/*
 * Represents a run of layout nodes on one text line and turns it into text fragments for a flow
 * document. The run keeps a main node list plus two optional side lists, `children` and
 * `subscriptItems`, each with a flag that records whether it was ever filled. Every add path
 * recomputes the cached `bounds`, and the `AddElement` path also clears the cached font style so
 * that `Style` works it out again from the text lengths on next read. `BuildFragments` collects
 * the nodes of all three lists, sorts them by position and joins neighbouring fragments of the
 * same format. It inserts computed spacing between them and uses inline objects as hard breaks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
	internal class TextRun : ElementList
	{
		/// <summary>
		/// Share threshold, set to 0.7 in the static constructor; `DetermineFontStyle` applies it
		/// to all three style shares, not only italic.
		/// </summary>
		private static readonly float italicRatio;

		/// <summary>
		/// Comparer from `TextFragment.CreatePositionComparer`, used to order collected fragments
		/// and inline objects before they are merged.
		/// </summary>
		private static readonly IComparer sortByPosition;

		/// <summary>
		/// True once `AddChild` has run; every reader of `children` checks it first because the
		/// list stays null until then.
		/// </summary>
		private bool hasBaseline;

		/// <summary>
		/// True once `AddSubscript` has run; guards every access to `subscriptItems`, which is null
		/// before that.
		/// </summary>
		private bool hasSuperscript;

		private ElementList subscriptItems;

		private ElementList children;

		/// <summary>
		/// Cached union box of the run, rebuilt by `RecalculateBounds` and shifted by the
		/// `Position` setter.
		/// </summary>
		private RectangleF bounds;

		/// <summary>
		/// Cached style; `Undefined` means it must be computed again on the next `Style` read.
		/// </summary>
		private FontStyle fontStyle;

		internal TextRun(ElementList nodes)
		{
			for (int i = 0; i < nodes.GetCount(); i++)
			{
				((ElementCollection)this).Add(nodes.NodeAt(i));
				RecalculateBounds();
			}
			fontStyle = FontStyle.Undefined;
		}

		/// <summary>
		/// Copies each element's node into the main list and recomputes bounds after each one.
		/// </summary>
		internal TextRun(ElementList2 elements)
		{
			foreach (Element element in elements)
			{
				((ElementCollection)this).Add(element.Node);
				element.PreviousSibling();
				RecalculateBounds();
			}
			fontStyle = FontStyle.Undefined;
		}

		internal TextRun(ArrayList charsValue)
			: base(charsValue)
		{
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}

		internal TextRun(TextElement element)
			: base((ILayoutNode)element)
		{
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}

		/// <summary>
		/// Draws the base content and a run box, then each filled side list with its own box and
		/// pen.
		/// </summary>
		internal override void Render(RenderTarget target)
		{
			base.Render(target);
			ElementRenderer.DrawRectangle(target, Bounds, ElementRenderer.RunPen);
			if (hasSuperscript)
			{
				((ILayoutNode)subscriptItems).Render(target);
				ElementRenderer.DrawRectangle(target, subscriptItems.Bounds, ElementRenderer.SubscriptPen);
			}
			if (hasBaseline)
			{
				((ILayoutNode)children).Render(target);
				ElementRenderer.DrawRectangle(target, children.Bounds, ElementRenderer.ChildPen);
			}
		}

		/// <summary>
		/// Accepts text and inline nodes directly and flattens container nodes into the main list.
		/// A `TextRun` argument also has its side lists merged into the matching side lists here.
		/// Any other node type returns false and leaves the run unchanged; on success the bounds
		/// are rebuilt and the style cache is cleared.
		/// </summary>
		internal override bool AddElement(ILayoutNode node)
		{
			bool result = true;
			if (node is TextElement || node is InlineObject)
			{
				base.AddElement(node);
			}
			else
			{
				TextRun run = node as TextRun;
				if (run != null)
				{
					for (int i = 0; i < run.GetCount(); i++)
					{
						((ElementCollection)this).Add(run.NodeAt(i));
					}
					if (run.hasSuperscript)
					{
						for (int j = 0; j < run.subscriptItems.GetCount(); j++)
						{
							AddSubscript(run.subscriptItems.NodeAt(j));
						}
					}
					if (run.hasBaseline)
					{
						for (int k = 0; k < run.children.GetCount(); k++)
						{
							AddChild(run.children.NodeAt(k));
						}
					}
				}
				else
				{
					ElementList list = node as ElementList;
					if (list != null)
					{
						foreach (Element element in list)
						{
							((ElementCollection)this).Add(element.Node);
						}
					}
					else
					{
						ElementSource source = node as ElementSource;
						if (source != null)
						{
							foreach (Element element in source)
							{
								((ElementCollection)this).Add(element.Node);
							}
						}
						else
						{
							result = false;
						}
					}
				}
			}
			if (result)
			{
				RecalculateBounds();
				fontStyle = FontStyle.Undefined;
			}
			return result;
		}

		/// <summary>
		/// Adds to the `children` list and creates it on first use. A `TextRun` argument is
		/// flattened: its main nodes, subscript items and children all land in this one list. Any
		/// node other than `TextElement` or `TextRun` throws.
		/// </summary>
		internal void AddChild(ILayoutNode node)
		{
			hasBaseline = true;
			if (children == null)
			{
				children = new ElementList();
			}
			if (node is TextElement)
			{
				((ElementCollection)children).Add(node);
			}
			else
			{
				if (!(node is TextRun))
				{
					throw new InvalidOperationException("");
				}
				TextRun run = (TextRun)node;
				for (int i = 0; i < run.GetCount(); i++)
				{
					((ElementCollection)children).Add(run.NodeAt(i));
				}
				if (run.hasSuperscript)
				{
					for (int j = 0; j < run.subscriptItems.GetCount(); j++)
					{
						((ElementCollection)children).Add(run.subscriptItems.NodeAt(j));
					}
				}
				if (run.hasBaseline)
				{
					for (int k = 0; k < run.children.GetCount(); k++)
					{
						((ElementCollection)children).Add(run.children.NodeAt(k));
					}
				}
			}
			RecalculateBounds();
		}

		/// <summary>
		/// Same as `AddChild` but fills `subscriptItems`; a nested run's three lists are all merged
		/// into it.
		/// </summary>
		internal void AddSubscript(ILayoutNode node)
		{
			hasSuperscript = true;
			if (subscriptItems == null)
			{
				subscriptItems = new ElementList();
			}
			if (node is TextElement)
			{
				((ElementCollection)subscriptItems).Add(node);
			}
			else
			{
				if (!(node is TextRun))
				{
					throw new InvalidOperationException("");
				}
				TextRun run = (TextRun)node;
				for (int i = 0; i < run.GetCount(); i++)
				{
					((ElementCollection)subscriptItems).Add(run.NodeAt(i));
				}
				if (run.hasSuperscript)
				{
					for (int j = 0; j < run.subscriptItems.GetCount(); j++)
					{
						((ElementCollection)subscriptItems).Add(run.subscriptItems.NodeAt(j));
					}
				}
				if (run.hasBaseline)
				{
					for (int k = 0; k < run.children.GetCount(); k++)
					{
						((ElementCollection)subscriptItems).Add(run.children.NodeAt(k));
					}
				}
			}
			RecalculateBounds();
		}

		/// <summary>
		/// Starts from a fresh rectangle and widens it over the side lists only. `children` may
		/// extend the top, left and right edges, while `subscriptItems` may extend the bottom, left
		/// and right edges.
		/// </summary>
		private void RecalculateBounds()
		{
			base.ResetBounds();
			bounds = RectangleFactory.Create();
			if (hasBaseline)
			{
				for (int i = 0; i < children.GetCount(); i++)
				{
					RectangleF childBounds = children.NodeAt(i).Bounds;
					if (bounds.Top > childBounds.Top)
					{
						bounds.Height += bounds.Top - childBounds.Top;
						bounds.Y = childBounds.Y;
					}
					if (bounds.Left > childBounds.Left)
					{
						bounds.Width += bounds.Left - childBounds.Left;
						bounds.X = childBounds.X;
					}
					if (bounds.Right < childBounds.Right)
					{
						bounds.Width += childBounds.Right - bounds.Right;
					}
				}
			}
			if (hasSuperscript)
			{
				for (int j = 0; j < subscriptItems.GetCount(); j++)
				{
					RectangleF itemBounds = subscriptItems.NodeAt(j).Bounds;
					if (bounds.Bottom < itemBounds.Bottom)
					{
						bounds.Height += itemBounds.Bottom - bounds.Bottom;
					}
					if (bounds.Left > itemBounds.Left)
					{
						bounds.Width += bounds.Left - itemBounds.Left;
						bounds.X = itemBounds.X;
					}
					if (bounds.Right < itemBounds.Right)
					{
						bounds.Width += itemBounds.Right - bounds.Right;
					}
				}
			}
		}

		/// <summary>
		/// Sums text length per style flag and divides by the total length. A style is OR-ed in
		/// when its share is above 0.7. Example: 10 characters with 8 bold and 2 regular give
		/// shares 0.2, 0.8 and 0, so only Bold is set. With 5 regular and 5 italic, no share
		/// exceeds 0.7 and the result is Mixed.
		/// </summary>
		private void DetermineFontStyle()
		{
			float[] lengths = new float[3];
			int total = 0;
			for (int i = 0; i < GetCount(); i++)
			{
				if ((base.NodeAt(i).Style & FontStyle.Regular) == FontStyle.Regular)
				{
					lengths[0] += base.NodeAt(i).Text.Length;
				}
				if ((base.NodeAt(i).Style & FontStyle.Bold) == FontStyle.Bold)
				{
					lengths[1] += base.NodeAt(i).Text.Length;
				}
				if ((base.NodeAt(i).Style & FontStyle.Italic) == FontStyle.Italic)
				{
					lengths[2] += base.NodeAt(i).Text.Length;
				}
				total += base.NodeAt(i).Text.Length;
			}
			for (int j = 0; j < 3; j++)
			{
				lengths[j] /= total;
			}
			bool matched = false;
			for (int k = 0; k < 3; k++)
			{
				if (!(lengths[k] > italicRatio))
				{
					continue;
				}
				switch (k)
				{
				case 0:
					fontStyle |= FontStyle.Regular;
					matched = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					matched = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					matched = true;
					break;
				}
			}
			if (!matched)
			{
				fontStyle = FontStyle.Mixed;
			}
		}

		internal override RectangleF Bounds
		{
			get
			{
				return bounds;
			}
		}

		/// <summary>
		/// Walks the sorted fragments and keeps `current` as the last text fragment seen and
		/// `pending` as text not yet flushed. When the next fragment has a different format, the
		/// pending text is written into `current` and `current` is emitted. When formats match, the
		/// text keeps accumulating. `carry` is passed by reference so each spacing call can see
		/// what the earlier calls left over.
		/// </summary>
		internal ArrayList BuildFragments(bool considerFontStyle, RecognitionMode recognitionMode, float perLineFragmentWordFlow, float perLineFragmentHeight)
		{
			ArrayList result = new ArrayList();
			if (IsEmpty())
			{
				return result;
			}
			ArrayList fragments = CollectFragments(considerFontStyle);
			StringBuilder pending = new StringBuilder(GetCount());
			TextFragment current = null;
			TextFragment previous = null;
			int spaceCount = 0;
			float carry = 0f;
			for (int index = 0; index < fragments.Count; index++)
			{
				TextFragment fragment = fragments[index] as TextFragment;
				if (fragment != null)
				{
					// Only the first fragment gets leading spacing measured from the line's flow
					// start.
					if (index == 0)
					{
						string leading = fragment.GetSpacing(perLineFragmentWordFlow, perLineFragmentHeight, ref carry);
						if (leading.Length > 0)
						{
							fragment.Text = leading + fragment.Text;
						}
					}
					if (current != null)
					{
						pending.Append(current.Text);
						// The gap is measured from the right edge of the previous fragment and
						// counted in `spaceCount`, so the emitted fragment records how many spaces
						// were inserted.
						string gap = fragment.GetSpacing(current.Left + current.Bounds.Width, perLineFragmentHeight, ref carry);
						spaceCount += gap.Length;
						if (gap.Length > 0)
						{
							pending.Append(gap);
						}
						if (!fragment.HasSameFormat(current))
						{
							current.Text = pending.ToString();
							current.SpaceCount += spaceCount;
							pending.Length = 0;
							spaceCount = 0;
							// Script fragments take the baseline of the fragment that follows
							// them.
							if (current.SuperscriptState != SuperscriptStateEnum.Regular)
							{
								current.Baseline = fragment.Baseline;
							}
							result.Add(current);
						}
					}
				}
				else
				{
					InlineObject inline = fragments[index] as InlineObject;
					if (inline != null)
					{
						if (current != null)
						{
							pending.Append(current.Text);
							// With the default recognition mode, the gap to the inline object is
							// turned into spaces by dividing it by the space width. Example: a
							// distance of 12 with a width of 5 gives 2.4, so 2 spaces; 13.5 gives
							// 2.7, so 3 spaces. A ratio of 0.8 gives 1 space, and 0.5 or less
							// gives none.
							if (recognitionMode == default(RecognitionMode))
							{
								StringBuilder spaces = new StringBuilder();
								float distance = inline.Bounds.Right - current.Bounds.Right;
								double ratio = distance / current.SpaceWidth;
								if (ratio > 0.6f)
								{
									int whole = (int)Math.Floor(ratio);
									int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
									for (int i = 0; i < count; i++)
									{
										spaces.Append(' ');
									}
								}
								pending.Append(spaces.ToString());
							}
							current.Text = pending.ToString();
							current.SpaceCount += spaceCount;
							if (current.SuperscriptState != SuperscriptStateEnum.Regular)
							{
								current.Baseline = fragment.Baseline;
							}
							result.Add(current);
						}
						// An inline object ends the text chain, so all state is reset and the next
						// text fragment starts a new one.
						previous = null;
						current = null;
						result.Add(inline);
						pending.Length = 0;
						spaceCount = 0;
					}
				}
				if (current != null)
				{
					previous = current;
				}
				current = fragment;
			}
			if (current == null)
			{
				return result;
			}
			// Text left in `pending` is joined in front of the last fragment, with spacing
			// measured from the previous fragment. A "-" result is counted as one more space.
			if (pending.Length != 0 && previous != null)
			{
				string tail = previous.GetSpacing(current.Left + current.Size.Width, perLineFragmentHeight, ref carry);
				if (tail == "-")
				{
					spaceCount++;
				}
				current.SpaceCount += spaceCount;
				current.Text = pending.ToString() + tail + current.Text;
			}
			result.Add(current);
			return result;
		}

		/// <summary>
		/// Tags `children` nodes as Superscript, `subscriptItems` nodes as Subscript and main nodes
		/// as Regular. Inline objects are taken only from the main list. The combined list is then
		/// sorted by position, so list order does not matter.
		/// </summary>
		private ArrayList CollectFragments(bool considerFontStyle)
		{
			ArrayList arrayList = new ArrayList();
			if (hasBaseline)
			{
				foreach (Element element in children)
				{
					TextElement textElement = element.Node as TextElement;
					if (textElement != null)
					{
						arrayList.Add(new TextFragment(textElement, considerFontStyle, SuperscriptStateEnum.Superscript));
					}
				}
			}
			if (hasSuperscript)
			{
				foreach (Element element in subscriptItems)
				{
					TextElement textElement = element.Node as TextElement;
					if (textElement != null)
					{
						arrayList.Add(new TextFragment(textElement, considerFontStyle, SuperscriptStateEnum.Subscript));
					}
				}
			}
			foreach (Element element in this)
			{
				TextElement textElement = element.Node as TextElement;
				if (textElement != null)
				{
					arrayList.Add(new TextFragment(textElement, considerFontStyle, SuperscriptStateEnum.Regular));
					continue;
				}
				InlineObject inline = element.Node as InlineObject;
				if (inline != null)
				{
					arrayList.Add(inline);
				}
			}
			arrayList.Sort(sortByPosition);
			return arrayList;
		}

		/// <summary>
		/// Builds a new list on each read, with the subscript items first and then the children.
		/// </summary>
		internal ElementList2 ScriptElements
		{
			get
			{
				ElementList2 result = new ElementList2();
				if (hasSuperscript)
				{
					foreach (Element element in subscriptItems)
					{
						result.Add(element);
					}
				}
				if (hasBaseline)
				{
					foreach (Element element in children)
					{
						result.Add(element);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// With any side list present, all nodes are pooled and ordered by `LineBuilder.SortNodes`
		/// before their text is concatenated. Otherwise the base text is returned.
		/// </summary>
		internal override string Text
		{
			get
			{
				if (hasSuperscript | hasBaseline)
				{
					ArrayList nodes = new ArrayList();
					for (int i = 0; i < GetCount(); i++)
					{
						nodes.Add(base.NodeAt(i));
					}
					if (hasSuperscript)
					{
						for (int j = 0; j < subscriptItems.GetCount(); j++)
						{
							nodes.Add(subscriptItems.NodeAt(j));
						}
					}
					if (hasBaseline)
					{
						for (int k = 0; k < children.GetCount(); k++)
						{
							nodes.Add(children.NodeAt(k));
						}
					}
					LineBuilder.SortNodes(nodes);
					StringBuilder stringBuilder = new StringBuilder();
					for (int m = 0; m < nodes.Count; m++)
					{
						stringBuilder.Append(((ILayoutNode)nodes[m]).Text);
					}
					stringBuilder.Append("");
					return stringBuilder.ToString();
				}
				return base.Text;
			}
		}

		internal new RectangleF Location
		{
			get
			{
				return base.Location;
			}
		}

		/// <summary>
		/// Computed lazily; clearing the cache to `Undefined` forces a new calculation on the next
		/// read.
		/// </summary>
		internal override FontStyle Style
		{
			get
			{
				if (fontStyle == FontStyle.Undefined)
				{
					DetermineFontStyle();
				}
				return fontStyle;
			}
		}

		/// <summary>
		/// Falls back to the first subscript item, then the first child, when the main list is
		/// empty. A run with no nodes in any list throws.
		/// </summary>
		internal override PointF Position
		{
			get
			{
				if (GetCount() != 0)
				{
					return base.Position;
				}
				if (hasSuperscript)
				{
					return subscriptItems.NodeAt(0).Position;
				}
				if (hasBaseline)
				{
					return children.NodeAt(0).Position;
				}
				throw new InvalidOperationException("");
			}
			set
			{
				// The offset is taken relative to the main list's position and applied to all
				// three lists and the cached bounds, so they move together.
				PointF offset = new PointF(value.X - base.Position.X, value.Y - base.Position.Y);
				Offset(offset);
				if (hasSuperscript)
				{
					subscriptItems.Offset(offset);
				}
				if (hasBaseline)
				{
					children.Offset(offset);
				}
				bounds.X += offset.X;
				bounds.Y += offset.Y;
			}
		}

		internal bool HasSuperscript
		{
			get
			{
				return hasSuperscript;
			}
		}

		internal bool HasBaseline
		{
			get
			{
				return hasBaseline;
			}
		}

		static TextRun()
		{
			italicRatio = 0.7f;
			sortByPosition = TextFragment.CreatePositionComparer();
		}
	}
}
