/*
 * Groups laid-out text and graphic elements into one line, with a main list plus separate leading
 * and trailing groups that Wrap treats as superscript and subscript text. Elements come in through
 * the constructors, TryAddElement, AddLeading and AddTrailing, which flatten nested lines and
 * groups into single elements, and the bounds are recomputed after additions. The font style is
 * cached: the constructors and TryAddElement reset it to Undefined, and the FontStyle getter
 * recomputes it from the main elements on the next read. Wrap sorts every fragment, joins
 * neighbouring fragments into text runs with gap spaces, and emits graphics as separate items.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class TextLine : ElementGroup
{
	internal TextLine(ElementGroup group)
	{
		// Bounds are recomputed after each element, so an empty group adds nothing and leaves the
		// bounds as the base constructor set them.
		for (int i = 0; i < group.GetCount(); i++)
		{
			((ElementContainer)this).TryAddElement(group.GetElement(i));
			RecalculateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ElementCollection cells)
	{
		foreach (Cell item in cells)
		{
			((ElementContainer)this).TryAddElement(item.GetElement());
			// Each cell is measured after its element has been taken into the line.
			item.Measure();
			RecalculateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements)
		: base(elements)
	{
		RecalculateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(TextElement element)
		: base((LayoutElement)element)
	{
		RecalculateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Draw(RenderContext context)
	{
		// Draws the main elements, then outlines the line and each leading and trailing group in
		// its own colour.
		base.Draw(context);
		Painter.DrawBounds(context, Bounds, Painter.LineColor);
		if (hasTrailing)
		{
			((LayoutElement)trailing).Draw(context);
			Painter.DrawBounds(context, trailing.Bounds, Painter.TrailingColor);
		}
		if (hasLeading)
		{
			((LayoutElement)leading).Draw(context);
			Painter.DrawBounds(context, leading.Bounds, Painter.LeadingColor);
		}
	}

	internal override bool TryAddElement(LayoutElement element)
	{
		bool added = true;
		// Text and graphic elements are stored as they are; container types are broken up below so
		// the line only ever holds single elements.
		if (element is TextElement || element is GraphicElement)
		{
			base.TryAddElement(element);
		}
		else
		{
			// TextLine derives from ElementGroup, so it must be tested before the ElementGroup
			// branch. Otherwise its leading and trailing parts would be lost, because enumerating
			// it as a group yields only its main cells.
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.GetCount(); i++)
				{
					((ElementContainer)this).TryAddElement(line.GetElement(i));
				}
				// The other line's trailing and leading parts keep their role and go into this
				// line's trailing and leading groups.
				if (line.hasTrailing)
				{
					for (int j = 0; j < line.trailing.GetCount(); j++)
					{
						AddTrailing(line.trailing.GetElement(j));
					}
				}
				if (line.hasLeading)
				{
					for (int k = 0; k < line.leading.GetCount(); k++)
					{
						AddLeading(line.leading.GetElement(k));
					}
				}
			}
			else
			{
				ElementGroup group = element as ElementGroup;
				if (group != null)
				{
					foreach (Cell item in group)
					{
						((ElementContainer)this).TryAddElement(item.GetElement());
					}
				}
				else
				{
					ColumnLayout layout = element as ColumnLayout;
					if (layout != null)
					{
						foreach (Cell item2 in layout)
						{
							((ElementContainer)this).TryAddElement(item2.GetElement());
						}
					}
					else
					{
						// Any other element type is refused: nothing changes and false is
						// returned.
						added = false;
					}
				}
			}
		}
		if (added)
		{
			RecalculateBounds();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	internal void AddLeading(LayoutElement element)
	{
		// The flag and the group are set before the type check, so they stay set even when an
		// unsupported element makes the method throw.
		hasLeading = true;
		if (leading == null)
		{
			leading = new ElementGroup();
		}
		if (element is TextElement)
		{
			((ElementContainer)leading).TryAddElement(element);
		}
		else
		{
			if (!(element is TextLine))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
			}
			// A whole line goes into the leading group: its main, trailing and leading elements
			// are all flattened into it.
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.GetCount(); i++)
			{
				((ElementContainer)leading).TryAddElement(line.GetElement(i));
			}
			if (line.hasTrailing)
			{
				for (int j = 0; j < line.trailing.GetCount(); j++)
				{
					((ElementContainer)leading).TryAddElement(line.trailing.GetElement(j));
				}
			}
			if (line.hasLeading)
			{
				for (int k = 0; k < line.leading.GetCount(); k++)
				{
					((ElementContainer)leading).TryAddElement(line.leading.GetElement(k));
				}
			}
		}
		// The font style is not reset here, because DetectFontStyle counts only the main elements.
		RecalculateBounds();
	}

	internal void AddTrailing(LayoutElement element)
	{
		hasTrailing = true;
		if (trailing == null)
		{
			trailing = new ElementGroup();
		}
		if (element is TextElement)
		{
			((ElementContainer)trailing).TryAddElement(element);
		}
		else
		{
			if (!(element is TextLine))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
			}
			// Same flattening as AddLeading: every part of the given line ends up in the trailing
			// group.
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.GetCount(); i++)
			{
				((ElementContainer)trailing).TryAddElement(line.GetElement(i));
			}
			if (line.hasTrailing)
			{
				for (int j = 0; j < line.trailing.GetCount(); j++)
				{
					((ElementContainer)trailing).TryAddElement(line.trailing.GetElement(j));
				}
			}
			if (line.hasLeading)
			{
				for (int k = 0; k < line.leading.GetCount(); k++)
				{
					((ElementContainer)trailing).TryAddElement(line.leading.GetElement(k));
				}
			}
		}
		RecalculateBounds();
	}

	private void RecalculateBounds()
	{
		base.ResetBounds();
		// The leading and trailing parts then widen this rectangle. Leading items can raise the
		// top and widen left and right; trailing items can lower the bottom and widen left and
		// right.
		bounds = RectangleHelper.CreateEmpty();
		if (hasLeading)
		{
			for (int i = 0; i < leading.GetCount(); i++)
			{
				RectangleF itemBounds = leading.GetElement(i).Bounds;
				if (bounds.Top > itemBounds.Top)
				{
					// Moving the top up grows the height by the same amount, so the bottom edge
					// stays in place.
					bounds.Height += bounds.Top - itemBounds.Top;
					bounds.Y = itemBounds.Y;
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
		if (hasTrailing)
		{
			for (int j = 0; j < trailing.GetCount(); j++)
			{
				RectangleF itemBounds2 = trailing.GetElement(j).Bounds;
				if (bounds.Bottom < itemBounds2.Bottom)
				{
					bounds.Height += itemBounds2.Bottom - bounds.Bottom;
				}
				if (bounds.Left > itemBounds2.Left)
				{
					bounds.Width += bounds.Left - itemBounds2.Left;
					bounds.X = itemBounds2.X;
				}
				if (bounds.Right < itemBounds2.Right)
				{
					bounds.Width += itemBounds2.Right - bounds.Right;
				}
			}
		}
	}

	private void DetectFontStyle()
	{
		// Slots 0, 1 and 2 add up the text lengths of the Regular, Bold and Italic elements. One
		// element can count in several slots when its style combines flags.
		float[] lengths = new float[3];
		int total = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			LayoutElement element = base.GetElement(i);
			if ((element.FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				lengths[0] += element.Text.Length;
			}
			if ((element.FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				lengths[1] += element.Text.Length;
			}
			if ((element.FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				lengths[2] += element.Text.Length;
			}
			total += element.Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// Turns each sum into a share of all characters. For example, 10 bold and 2 regular
			// characters out of 12 give shares of 0.83 and 0.17. If there is no text at all, 0/0
			// yields NaN, which fails every comparison below.
			lengths[j] /= total;
		}
		bool dominant = false;
		for (int k = 0; k < 3; k++)
		{
			// Only a style above StyleThreshold (0.7) counts as dominant. In the example, only
			// Bold passes.
			if (!(lengths[k] > StyleThreshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				dominant = true;
				break;
			case 1:
				fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				dominant = true;
				break;
			case 2:
				fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				dominant = true;
				break;
			}
		}
		if (!dominant)
		{
			// With no dominant style, whether the line is empty or the styles are evenly spread,
			// the line is marked Mixed.
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal ArrayList Wrap(bool includeStyle, RecognitionMode mode, float lineStart, float charWidth)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		// Fragments come back sorted by fragmentComparer, and the first one gets an indent worked
		// out from lineStart and charWidth.
		ArrayList items = CollectFragments(includeStyle);
		StringBuilder builder = new StringBuilder(GetCount());
		TextFragment pending = null;
		TextFragment previous = null;
		// Counts the spaces inserted into the run being built. The run's start index is shifted by
		// this count when it is flushed.
		int insertedLength = 0;
		float spacing = 0f;
		for (int i = 0; i < items.Count; i++)
		{
			TextFragment fragment = items[i] as TextFragment;
			if (fragment != null)
			{
				if (i == 0)
				{
					string indent = fragment.GetLeadingSpaces(lineStart, charWidth, ref spacing);
					if (indent.Length > 0)
					{
						fragment.SetText(indent + fragment.GetText());
					}
				}
				if (pending != null)
				{
					builder.Append(pending.GetText());
					// The gap is measured from the right edge of the pending fragment to the
					// current one and turned into spaces.
					string gap = fragment.GetLeadingSpaces(pending.GetX() + pending.GetSize().Width, charWidth, ref spacing);
					insertedLength += gap.Length;
					if (gap.Length > 0)
					{
						builder.Append(gap);
					}
					// A fragment that does not match the pending one ends the run. The joined text
					// goes to the pending fragment, which is added to the result, and the builder
					// is cleared.
					if (!fragment.Matches(pending))
					{
						pending.SetText(builder.ToString());
						pending.SetStart(pending.GetStart() + insertedLength);
						builder.Length = 0;
						insertedLength = 0;
						if (pending.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							pending.SetText(fragment.GetScriptText());
						}
						result.Add(pending);
					}
				}
			}
			else
			{
				GraphicElement graphic = items[i] as GraphicElement;
				if (graphic != null)
				{
					if (pending != null)
					{
						builder.Append(pending.GetText());
						if (mode == RecognitionMode.Layout)
						{
							StringBuilder spaces = new StringBuilder();
							// In Layout mode, the distance to the graphic's right edge is turned
							// into spaces. For example, 3.7 space widths gives floor 3 and a
							// fraction of 0.7 above 0.6, so 4 spaces; 3.5 gives 3; anything up to
							// 0.6 gives none.
							double spaceCount = (graphic.Bounds.Right - pending.GetBounds().Right) / pending.GetSpaceWidth();
							if (spaceCount > 0.6f)
							{
								int whole = (int)Math.Floor(spaceCount);
								int spaceTotal = (spaceCount - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < spaceTotal; j++)
								{
									spaces.Append(' ');
								}
							}
							builder.Append(spaces.ToString());
						}
						pending.SetText(builder.ToString());
						pending.SetStart(pending.GetStart() + insertedLength);
						if (pending.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							pending.SetText(fragment.GetScriptText());
						}
						result.Add(pending);
					}
					// A graphic breaks the text flow, so any pending run is flushed and the state
					// starts again after it.
					previous = null;
					pending = null;
					result.Add(graphic);
					builder.Length = 0;
					insertedLength = 0;
				}
			}
			if (pending != null)
			{
				previous = pending;
			}
			// Pending always holds the item just processed if it was a text fragment; after a
			// graphic it becomes null.
			pending = fragment;
		}
		if (pending == null)
		{
			return result;
		}
		// The last pending fragment takes any unflushed builder text, plus the gap worked out from
		// the previous fragment.
		if (builder.Length != 0 && previous != null)
		{
			string tail = previous.GetLeadingSpaces(pending.GetX() + pending.GetSize().Width, charWidth, ref spacing);
			if (tail == LanvoDex.Actions.PdfNamedAction.DecodeString("", 17))
			{
				insertedLength++;
			}
			pending.SetStart(pending.GetStart() + insertedLength);
			pending.SetText(builder.ToString() + tail + pending.GetText());
		}
		result.Add(pending);
		return result;
	}

	private ArrayList CollectFragments(bool includeStyle)
	{
		ArrayList fragments = new ArrayList();
		if (hasLeading)
		{
			foreach (Cell item in leading)
			{
				TextElement text = item.GetElement() as TextElement;
				if (text != null)
				{
					// Leading elements become superscript fragments and trailing ones become
					// subscript, while main elements keep the regular state. Graphics are added as
					// they are so Wrap can split runs on them.
					fragments.Add(new TextFragment(text, includeStyle, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (Cell item2 in trailing)
			{
				TextElement text2 = item2.GetElement() as TextElement;
				if (text2 != null)
				{
					fragments.Add(new TextFragment(text2, includeStyle, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (Cell item3 in this)
		{
			TextElement text3 = item3.GetElement() as TextElement;
			if (text3 != null)
			{
				fragments.Add(new TextFragment(text3, includeStyle, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			GraphicElement graphic = item3.GetElement() as GraphicElement;
			if (graphic != null)
			{
				fragments.Add(graphic);
			}
		}
		fragments.Sort(fragmentComparer);
		return fragments;
	}

	internal ElementCollection Elements
	{
		get
		{
			// Holds only the trailing cells followed by the leading cells; the main elements are
			// not included.
			ElementCollection collection = new ElementCollection();
			if (hasTrailing)
			{
				foreach (Cell item in trailing)
				{
					collection.Add(item);
				}
			}
			if (hasLeading)
			{
				foreach (Cell item2 in leading)
				{
					collection.Add(item2);
				}
			}
			return collection;
		}
	}

	internal override string Text
	{
		get
		{
			// With leading or trailing parts, all elements are merged and put in ElementSorter
			// order before their text is joined, and a fixed decoded string is appended at the
			// end.
			if (hasTrailing || hasLeading)
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < GetCount(); i++)
				{
					arrayList.Add(base.GetElement(i));
				}
				if (hasTrailing)
				{
					for (int j = 0; j < trailing.GetCount(); j++)
					{
						arrayList.Add(trailing.GetElement(j));
					}
				}
				if (hasLeading)
				{
					for (int k = 0; k < leading.GetCount(); k++)
					{
						arrayList.Add(leading.GetElement(k));
					}
				}
				ElementSorter.Sort(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int m = 0; m < arrayList.Count; m++)
				{
					stringBuilder.Append(((LayoutElement)arrayList[m]).Text);
				}
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
				return stringBuilder.ToString();
			}
			return base.Text;
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle
	{
		get
		{
			if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				DetectFontStyle();
			}
			return fontStyle;
		}
	}

	internal override PointF Location
	{
		get
		{
			// Uses the main elements first, then falls back to the first trailing element, then
			// the first leading one. A line with none of these throws.
			if (GetCount() != 0)
			{
				return base.Location;
			}
			if (hasTrailing)
			{
				return trailing.GetElement(0).Location;
			}
			if (hasLeading)
			{
				return leading.GetElement(0).Location;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 8));
		}
		set
		{
			// The shift is taken from the main elements' location, then applied to them, to both
			// side groups and to the cached bounds. For example, moving from (10,20) to (15,18)
			// shifts everything by (5,-2).
			PointF pointF = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(pointF);
			if (hasTrailing)
			{
				trailing.Offset(pointF);
			}
			if (hasLeading)
			{
				leading.Offset(pointF);
			}
			bounds.X += pointF.X;
			bounds.Y += pointF.Y;
		}
	}

	internal bool HasTrailing
	{
		get
		{
			return hasTrailing;
		}
	}

	internal bool HasLeading
	{
		get
		{
			return hasLeading;
		}
	}

	static TextLine()
	{
		// 0.7 is the share of characters a style needs before DetectFontStyle counts it as
		// dominant.
		StyleThreshold = 0.7f;
		fragmentComparer = TextFragment.CreateComparer();
	}
}
