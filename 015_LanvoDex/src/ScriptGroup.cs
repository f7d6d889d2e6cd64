using System;
using System.Collections;
using System.Drawing;
using System.Text;

	internal class ScriptGroup:PolylinePath
	{
		/// <summary>
		/// A style counts for the whole group only when its share of label characters is above this
		/// value. For example, 8 bold characters out of 10 gives 0.8 and sets Bold, while 7 out of
		/// 10 gives exactly 0.7 and does not.
		/// </summary>
		private static readonly float StyleThreshold = 0.7f;

		/// <summary>
		/// Used by CollectElements to sort text elements and boxes into one sequence before
		/// MergeTextElements walks them.
		/// </summary>
		private static readonly IComparer ElementComparer = TextElement2.GetComparer();

		/// <summary>
		/// Set to true by AddSuperscript and never cleared. Every read of superscripts is guarded
		/// by this flag, because that list stays null until the first superscript is added.
		/// </summary>
		private bool hasSuperscripts;

		/// <summary>
		/// Set to true by AddSubscript and never cleared; it guards every read of subscripts in the
		/// same way.
		/// </summary>
		private bool hasSubscripts;

		private PolylinePath superscripts;

		private PolylinePath subscripts;

		/// <summary>
		/// Cached rectangle covering the main line plus all scripts. UpdateBounds rebuilds it after
		/// each add, and MoveTo shifts it without rebuilding.
		/// </summary>
		private RectangleF bounds;

		/// <summary>
		/// Cached style. Undefined means Style() must recompute it, so every constructor and every
		/// successful Add resets it to Undefined.
		/// </summary>
		private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

		internal ScriptGroup(PolylinePath source) :
			base()
		{
			// Each point goes through this class's Add override, so nested paths and groups are
			// flattened. The bounds are recomputed after every single element.
			for (int i = 0; i < source.GetPointCount(); i++)
			{
				Add(source[i]);
				UpdateBounds();
			}
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		internal ScriptGroup(PageElementList elements) :
			base()
		{
			foreach (ListCursor cursor in elements)
			{
				Add(cursor.get_Current());
				cursor.Initialize();
				UpdateBounds();
			}
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		/// <summary>
		/// The list is handed straight to the base constructor, so its items skip the flattening
		/// done by the Add override.
		/// </summary>
		internal ScriptGroup(ArrayList items) :
			base(items)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		internal ScriptGroup(Figure figure) :
			base(figure)
		{
			UpdateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		/// <summary>
		/// Fills the main bounds, then the subscript bounds, then the superscript bounds, each in
		/// its own colour and each right after that part is drawn.
		/// </summary>
		internal override void Draw(Block block)
		{
			base.Render(block);
			ColorPalette2.FillRectangle(block, Bounds(), ColorPalette2.LightGreen);
			if (hasSubscripts)
			{
				subscripts.Draw(block);
				ColorPalette2.FillRectangle(block, subscripts.Bounds(), ColorPalette2.DarkSeaGreen);
			}
			if (hasSuperscripts)
			{
				superscripts.Draw(block);
				ColorPalette2.FillRectangle(block, superscripts.Bounds(), ColorPalette2.LightSeaGreen);
			}
		}

		/// <summary>
		/// Figures and boxes are stored as they are. A ScriptGroup adds its main elements here and
		/// sends its scripts to the matching script lists. A PolylinePath or ElementGroup3 is
		/// flattened recursively. Anything else returns false and leaves bounds and style
		/// untouched.
		/// </summary>
		internal override bool Add(LayoutElement element)
		{
			bool added = true;
			if (element is Figure || element is PageElementBox)
			{
				base.Add(element);
			}
			else
			{
				// ScriptGroup must be tested before PolylinePath, which it derives from. In the
				// path branch only its main-line elements would be enumerated, so its subscripts
				// and superscripts would be dropped.
				ScriptGroup group = element as ScriptGroup;
				if (group != null)
				{
					for (int i = 0; i < group.GetPointCount(); i++)
					{
						Add(group[i]);
					}
					if (group.hasSubscripts)
					{
						for (int j = 0; j < group.subscripts.GetPointCount(); j++)
						{
							AddSubscript(group.subscripts[j]);
						}
					}
					if (group.hasSuperscripts)
					{
						for (int k = 0; k < group.superscripts.GetPointCount(); k++)
						{
							AddSuperscript(group.superscripts[k]);
						}
					}
				}
				else
				{
					PolylinePath path = element as PolylinePath;
					if (path != null)
					{
						foreach (ListCursor cursor in path)
						{
							Add(cursor.get_Current());
						}
					}
					else
					{
						ElementGroup3 elementGroup = element as ElementGroup3;
						if (elementGroup != null)
						{
							foreach (ListCursor cursor in elementGroup)
							{
								Add(cursor.get_Current());
							}
						}
						else
						{
							added = false;
						}
					}
				}
			}
			if (added)
			{
				UpdateBounds();
				style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
			}
			return added;
		}

		/// <summary>
		/// A nested group's main, subscript and superscript elements all become superscripts here,
		/// so its script levels collapse into one. Any other element type throws, but only after
		/// hasSuperscripts is already true and the list already exists.
		/// </summary>
		internal void AddSuperscript(LayoutElement element)
		{
			hasSuperscripts = true;
			if (superscripts == null)
			{
				superscripts = new PolylinePath();
			}
			if (element is Figure)
			{
				superscripts.Add(element);
			}
			else if (element is ScriptGroup)
			{
				ScriptGroup group = (ScriptGroup)element;
				for (int i = 0; i < group.GetPointCount(); i++)
				{
					superscripts.Add(group[i]);
				}
				if (group.hasSubscripts)
				{
					for (int j = 0; j < group.subscripts.GetPointCount(); j++)
					{
						superscripts.Add(group.subscripts[j]);
					}
				}
				if (group.hasSuperscripts)
				{
					for (int k = 0; k < group.superscripts.GetPointCount(); k++)
					{
						superscripts.Add(group.superscripts[k]);
					}
				}
			}
			else
			{
				throw new InvalidOperationException("");
			}
			UpdateBounds();
		}

		/// <summary>
		/// Mirrors AddSuperscript: every level of a nested group becomes a subscript. Any other
		/// type throws after the flag has been set.
		/// </summary>
		internal void AddSubscript(LayoutElement element)
		{
			hasSubscripts = true;
			if (subscripts == null)
			{
				subscripts = new PolylinePath();
			}
			if (element is Figure)
			{
				subscripts.Add(element);
			}
			else if (element is ScriptGroup)
			{
				ScriptGroup group = (ScriptGroup)element;
				for (int i = 0; i < group.GetPointCount(); i++)
				{
					subscripts.Add(group[i]);
				}
				if (group.hasSubscripts)
				{
					for (int j = 0; j < group.subscripts.GetPointCount(); j++)
					{
						subscripts.Add(group.subscripts[j]);
					}
				}
				if (group.hasSuperscripts)
				{
					for (int k = 0; k < group.superscripts.GetPointCount(); k++)
					{
						subscripts.Add(group.superscripts[k]);
					}
				}
			}
			else
			{
				throw new InvalidOperationException("");
			}
			UpdateBounds();
		}

		/// <summary>
		/// Starts from the rectangle returned by jys.ankq() after propagating to the parent.
		/// Superscripts can only raise the top or widen the sides. Subscripts can only lower the
		/// bottom or widen the sides.
		/// </summary>
		private void UpdateBounds()
		{
			base.PropagateToParent();
			bounds = jys.ankq();
			if (hasSuperscripts)
			{
				for (int i = 0; i < superscripts.GetPointCount(); i++)
				{
					// Raising the top grows the height by the same amount, so the bottom stays
					// put. For example, with top 100, height 20 and a superscript top of 94, the
					// height becomes 26, Y becomes 94, and the bottom stays at 120.
					if (bounds.Top > superscripts[i].Bounds().Top)
					{
						bounds.Height += bounds.Top - superscripts[i].Bounds().Top;
						bounds.Y = superscripts[i].Bounds().Y;
					}
					if (bounds.Left > superscripts[i].Bounds().Left)
					{
						bounds.Width += bounds.Left - superscripts[i].Bounds().Left;
						bounds.X = superscripts[i].Bounds().X;
					}
					if (bounds.Right < superscripts[i].Bounds().Right)
					{
						bounds.Width += superscripts[i].Bounds().Right - bounds.Right;
					}
				}
			}
			if (hasSubscripts)
			{
				for (int j = 0; j < subscripts.GetPointCount(); j++)
				{
					// For example, with a bottom of 120 and a subscript bottom of 125, the height
					// grows by 5 and Y is unchanged.
					if (bounds.Bottom < subscripts[j].Bounds().Bottom)
					{
						bounds.Height += subscripts[j].Bounds().Bottom - bounds.Bottom;
					}
					if (bounds.Left > subscripts[j].Bounds().Left)
					{
						bounds.Width += bounds.Left - subscripts[j].Bounds().Left;
						bounds.X = subscripts[j].Bounds().X;
					}
					if (bounds.Right < subscripts[j].Bounds().Right)
					{
						bounds.Width += subscripts[j].Bounds().Right - bounds.Right;
					}
				}
			}
		}

		/// <summary>
		/// Only main-line elements are counted, and each is weighted by its label length. Flags are
		/// tested separately, so one element can count toward several styles. For example, "ab"
		/// (bold and italic) plus "cdefgh" (bold) gives bold 8/8 and italic 2/8, so only Bold is
		/// set.
		/// </summary>
		private void ComputeStyle()
		{
			float[] shares = new float[3];
			int total = 0;
			for (int i = 0; i < GetPointCount(); i++)
			{
				if ((this[i].Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
				{
					shares[0] += this[i].Label().Length;
				}
				if ((this[i].Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
				{
					shares[1] += this[i].Label().Length;
				}
				if ((this[i].Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
				{
					shares[2] += this[i].Label().Length;
				}
				total += this[i].Label().Length;
			}
			for (int j = 0; j < 3; j++)
			{
				shares[j] /= total;
			}
			bool found = false;
			for (int k = 0; k < 3; k++)
			{
				if (shares[k] > StyleThreshold)
				{
					switch (k)
					{
					case 0:
						style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
						found = true;
						break;
					case 1:
						style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
						found = true;
						break;
					case 2:
						style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
						found = true;
						break;
					}
				}
			}
			// No single style passed the threshold, so the group is marked Mixed.
			if (!found)
			{
				style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
			}
		}

		/// <summary>
		/// Returns the cached rectangle, which includes scripts; Extent instead returns GetBounds.
		/// </summary>
		internal override RectangleF Bounds()
		{
			return bounds;
		}

		/// <summary>
		/// Walks the sorted elements and keeps the previous text element as current, with its text
		/// accumulated in pending. While consecutive elements match, their texts and the gap
		/// strings between them build up. When a non-matching element or a box arrives, the pending
		/// text is written into the last element of the run, which is then emitted. The offset
		/// passed by ref carries wrapping state across every WrapText call.
		/// </summary>
		internal ArrayList MergeTextElements(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float firstIndent, float lineWidth)
		{
			ArrayList result = new ArrayList();
			if (HasNoContent())
			{
				return result;
			}
			ArrayList elements = CollectElements(option);
			StringBuilder pending = new StringBuilder(GetPointCount());
			TextElement2 current = null;
			TextElement2 previous = null;
			int added = 0;
			float offset = 0f;
			for (int index = 0; index < elements.Count; index++)
			{
				TextElement2 item = elements[index] as TextElement2;
				if (item != null)
				{
					// Only the first element is wrapped against firstIndent, and any returned lead
					// text is prefixed to it.
					if (index == 0)
					{
						string lead = item.WrapText(firstIndent, lineWidth, ref offset);
						if (lead.Length > 0)
						{
							item.set_Text(lead + item.get_Text());
						}
					}
					if (current != null)
					{
						pending.Append(current.get_Text());
						// The gap is measured from the right edge of the previous element, its
						// indent plus its width. The gap characters are counted in added so that
						// current's index can be advanced by the same amount.
						string gap = item.WrapText(current.get_Indent() + current.get_Size().Width, lineWidth, ref offset);
						added += gap.Length;
						if (gap.Length > 0)
						{
							pending.Append(gap);
						}
						if (!item.MatchesObject(current))
						{
							// Run ends: current takes all the accumulated text and its index
							// shifts by the inserted gap characters, then the counters restart for
							// the next run.
							current.set_Text(pending.ToString());
							current.set_Index(current.get_Index() + added);
							pending.Length = 0;
							added = 0;
							if (current.get_Superscript() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
							{
								current.set_Spacing(item.get_Spacing());
							}
							result.Add(current);
						}
					}
				}
				else
				{
					PageElementBox box = elements[index] as PageElementBox;
					if (box != null)
					{
						if (current != null)
						{
							pending.Append(current.get_Text());
							if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Default)
							{
								StringBuilder spaces = new StringBuilder();
								// The spaces inserted before a box come from the horizontal gap
								// divided by current's measured width. A ratio above 0.6 gives its
								// floor, plus one more if the fraction is above 0.6. For example,
								// 2.7 gives 3 spaces, 2.5 gives 2, and 0.5 gives none.
								float gapWidth = box.Bounds().Right - current.get_Frame().Right;
								float charWidth = current.MeasureWidth();
								double ratio = gapWidth / charWidth;
								if (ratio > 0.6f)
								{
									int whole = (int)Math.Floor(ratio);
									int count = ratio - whole > 0.6f ? whole + 1 : whole;
									for (int i = 0; i < count; i++)
									{
										spaces.Append(' ');
									}
								}
								pending.Append(spaces.ToString());
							}
							current.set_Text(pending.ToString());
							current.set_Index(current.get_Index() + added);
							if (current.get_Superscript() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
							{
								current.set_Spacing(item.get_Spacing());
							}
							result.Add(current);
						}
						// A box ends any run, and the next text element starts a new one with no
						// gap measured against the box.
						previous = null;
						current = null;
						result.Add(box);
						pending.Length = 0;
						added = 0;
					}
				}
				// For a box, item is null, so current becomes null here as well.
				if (current != null)
				{
					previous = current;
				}
				current = item;
			}
			// The last element was a box, or there were no text elements, so nothing is left to
			// flush.
			if (current == null)
			{
				return result;
			}
			// The trailing run is flushed into the final element. An empty tail still advances the
			// index by one, and pending plus tail is prefixed to the final element's own text.
			if (pending.Length != 0 && previous != null)
			{
				string tail = previous.WrapText(current.get_Indent() + current.get_Size().Width, lineWidth, ref offset);
				if (tail == "")
				{
					added++;
				}
				current.set_Index(current.get_Index() + added);
				current.set_Text(pending.ToString() + tail + current.get_Text());
			}
			result.Add(current);
			return result;
		}

		/// <summary>
		/// Wraps superscript, subscript and main-line figures as TextElement2 objects tagged with
		/// their script state. Boxes are taken only from the main line, and non-figure script
		/// entries are ignored. Sorting puts everything into one reading order.
		/// </summary>
		private ArrayList CollectElements(bool option)
		{
			ArrayList elements = new ArrayList();
			if (hasSuperscripts)
			{
				foreach (ListCursor cursor in superscripts)
				{
					Figure figure = cursor.get_Current() as Figure;
					if (figure != null)
					{
						elements.Add(new TextElement2(figure, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
					}
				}
			}
			if (hasSubscripts)
			{
				foreach (ListCursor cursor in subscripts)
				{
					Figure figure = cursor.get_Current() as Figure;
					if (figure != null)
					{
						elements.Add(new TextElement2(figure, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
					}
				}
			}
			foreach (ListCursor cursor in this)
			{
				Figure figure = cursor.get_Current() as Figure;
				if (figure != null)
				{
					elements.Add(new TextElement2(figure, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				}
				else
				{
					PageElementBox box = cursor.get_Current() as PageElementBox;
					if (box != null)
					{
						elements.Add(box);
					}
				}
			}
			elements.Sort(ElementComparer);
			return elements;
		}

		/// <summary>
		/// Subscripts come first, then superscripts; main-line elements are not included.
		/// </summary>
		internal PageElementList ScriptElements()
		{
			PageElementList elements = new PageElementList();
			if (hasSubscripts)
			{
				foreach (ListCursor cursor in subscripts)
				{
					elements.Add(cursor);
				}
			}
			if (hasSuperscripts)
			{
				foreach (ListCursor cursor in superscripts)
				{
					elements.Add(cursor);
				}
			}
			return elements;
		}

		/// <summary>
		/// With scripts present, main, subscript and superscript elements are gathered into one
		/// list, passed to ListUtil.acua, and their labels are joined in the order the list then
		/// holds.
		/// </summary>
		internal override string Label()
		{
			string text;
			if (!hasSubscripts && !hasSuperscripts)
			{
				text = base.Label();
			}
			else
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < GetPointCount(); i++)
				{
					arrayList.Add(this[i]);
				}
				if (hasSubscripts)
				{
					for (int i = 0; i < subscripts.GetPointCount(); i++)
					{
						arrayList.Add(subscripts[i]);
					}
				}
				if (hasSuperscripts)
				{
					for (int i = 0; i < superscripts.GetPointCount(); i++)
					{
						arrayList.Add(superscripts[i]);
					}
				}
				ListUtil.acua(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int j = 0; j < arrayList.Count; j++)
				{
					stringBuilder.Append(((LayoutElement)arrayList[j]).Label());
				}
				stringBuilder.Append("");
				text = stringBuilder.ToString();
			}
			return text;
		}

		internal RectangleF Extent()
		{
			return GetBounds();
		}

		/// <summary>
		/// Computed lazily; because constructors and Add reset the cache, the result reflects the
		/// current content.
		/// </summary>
		internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
		{
			if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return style;
		}

		/// <summary>
		/// Falls back to the first subscript and then the first superscript when the main line is
		/// empty. It throws when the group holds nothing at all.
		/// </summary>
		internal override PointF Anchor3()
		{
			if (GetPointCount() != 0)
			{
				return base.IsEnabled();
			}
			if (hasSubscripts)
			{
				return subscripts[0].IsEnabled();
			}
			if (hasSuperscripts)
			{
				return superscripts[0].IsEnabled();
			}
			throw new InvalidOperationException("");
		}

		/// <summary>
		/// The offset is the target minus the current base.IsEnabled() point. For example, a point
		/// of (10,20) and a target of (15,18) give (5,-2). The main line, both script lists and the
		/// cached bounds all move by that offset.
		/// </summary>
		internal override void MoveTo(PointF position)
		{
			PointF point = new PointF(position.X - base.IsEnabled().X, position.Y - base.IsEnabled().Y);
			Translate(point);
			if (hasSubscripts)
			{
				subscripts.Translate(point);
			}
			if (hasSuperscripts)
			{
				superscripts.Translate(point);
			}
			bounds.X += point.X;
			bounds.Y += point.Y;
		}

		internal bool HasSubscripts()
		{
			return hasSubscripts;
		}

		internal bool HasSuperscripts()
		{
			return hasSuperscripts;
		}
	}
