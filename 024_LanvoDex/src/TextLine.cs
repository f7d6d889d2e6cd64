/*
 * Represents one line of page text: a main run of elements plus two optional side lists, a leading
 * list and a trailing list, each merged into the line's extent and content. Elements enter through
 * the constructors, AddElement, AddInline and AddTrailing, and each of these ends by calling
 * UpdateBounds so the cached rectangle stays current. The line's font style is computed lazily
 * from the main run and cleared whenever AddElement adds main elements. SplitWords turns the line
 * into ordered word fragments and boxes: leading elements are tagged Superscript, trailing ones
 * Subscript, and the rest Regular.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class TextLine : ElementList
{
	/// <summary>
	/// Share of text length, between 0 and 1, that a style must exceed before DetectFontStyle
	/// assigns it to the line; set to 0.7 in the static constructor.
	/// </summary>
	private static float styleThreshold;

	private static IComparer fragmentComparer;

	/// <summary>
	/// Set to true by AddInline or AddTrailing and never cleared here, so whenever a flag is true
	/// its list is non-null.
	/// </summary>
	private bool hasLeading;

	private bool hasTrailing;

	private ElementList leadingElements;

	private ElementList trailingElements;

	/// <summary>
	/// Cached extent, rebuilt by UpdateBounds and shifted in place by the Anchor setter.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Undefined means the style has not been computed yet; the FontStyle getter then runs
	/// DetectFontStyle.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	internal TextLine(ElementList source)
	{
		for (int i = 0; i < source.ElementCount(); i++)
		{
			((ElementCollection)this).AddElement(source.GetElement(i));
			UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(sprὓ cells)
	{
		foreach (ElementCell cell in cells)
		{
			((ElementCollection)this).AddElement(cell.ᜇ());
			cell.ᜆ();
			UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements) : base(elements)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(FlowContainer container) : base((spr⃔)container)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		// The main rectangle is drawn with tbj; the trailing and leading rectangles below use ᜁ
		// and ᜂ.
		RenderHelper.ᜀ(context, Bounds, RenderHelper.tbj);
		if (hasTrailing)
		{
			((spr⃔)trailingElements).Render(context);
			RenderHelper.ᜀ(context, trailingElements.Bounds, RenderHelper.ᜁ);
		}
		if (hasLeading)
		{
			((spr⃔)leadingElements).Render(context);
			RenderHelper.ᜀ(context, leadingElements.Bounds, RenderHelper.ᜂ);
		}
	}

	/// <summary>
	/// Containers and boxes go to the base list. A TextLine is taken apart: its main elements join
	/// this main run, its trailing ones go through AddTrailing and its leading ones through
	/// AddInline. ElementList and LayoutBlock sources add each cell's ᜇ() value. Any other type
	/// changes nothing and returns false.
	/// </summary>
	internal override bool AddElement(spr⃔ element)
	{
		bool added = true;
		if (element is FlowContainer || element is ElementBox)
		{
			base.AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.ElementCount(); i++)
				{
					((ElementCollection)this).AddElement(((ElementList)line).GetElement(i));
				}
				if (line.hasTrailing)
				{
					for (int i = 0; i < line.trailingElements.ElementCount(); i++)
					{
						AddTrailing(line.trailingElements.GetElement(i));
					}
				}
				if (line.hasLeading)
				{
					for (int i = 0; i < line.leadingElements.ElementCount(); i++)
					{
						AddInline(line.leadingElements.GetElement(i));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementCell cell in list)
					{
						((ElementCollection)this).AddElement(cell.ᜇ());
					}
				}
				else
				{
					LayoutBlock block = element as LayoutBlock;
					if (block != null)
					{
						foreach (ElementCell cell in block)
						{
							((ElementCollection)this).AddElement(cell.ᜇ());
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
			// Resetting the style makes the next FontStyle read recount it over the enlarged main
			// run.
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Adds to the leading list. A TextLine argument is flattened, so its main, trailing and
	/// leading elements all land in this one list. Any type other than FlowContainer or TextLine
	/// throws. The style is not reset because DetectFontStyle counts only main elements.
	/// </summary>
	internal void AddInline(spr⃔ element)
	{
		hasLeading = true;
		if (leadingElements == null)
		{
			leadingElements = new ElementList();
		}
		if (element is FlowContainer)
		{
			((ElementCollection)leadingElements).AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			for (int i = 0; i < line.ElementCount(); i++)
			{
				((ElementCollection)leadingElements).AddElement(((ElementList)line).GetElement(i));
			}
			if (line.hasTrailing)
			{
				for (int i = 0; i < line.trailingElements.ElementCount(); i++)
				{
					((ElementCollection)leadingElements).AddElement(line.trailingElements.GetElement(i));
				}
			}
			if (line.hasLeading)
			{
				for (int i = 0; i < line.leadingElements.ElementCount(); i++)
				{
					((ElementCollection)leadingElements).AddElement(line.leadingElements.GetElement(i));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddInline for the trailing list, with the same flattening and the same exception for
	/// other types.
	/// </summary>
	internal void AddTrailing(spr⃔ element)
	{
		hasTrailing = true;
		if (trailingElements == null)
		{
			trailingElements = new ElementList();
		}
		if (element is FlowContainer)
		{
			((ElementCollection)trailingElements).AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			for (int i = 0; i < line.ElementCount(); i++)
			{
				((ElementCollection)trailingElements).AddElement(((ElementList)line).GetElement(i));
			}
			if (line.hasTrailing)
			{
				for (int i = 0; i < line.trailingElements.ElementCount(); i++)
				{
					((ElementCollection)trailingElements).AddElement(line.trailingElements.GetElement(i));
				}
			}
			if (line.hasLeading)
			{
				for (int i = 0; i < line.leadingElements.ElementCount(); i++)
				{
					((ElementCollection)trailingElements).AddElement(line.leadingElements.GetElement(i));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from LayoutFactory.ᜌ() and only widens it. Leading elements can raise the top and
	/// widen left or right; trailing elements can lower the bottom and widen left or right.
	/// Example: top 100, height 20, leading element top 90 gives Y 90 and height 30, so the bottom
	/// stays at 120.
	/// </summary>
	private void UpdateBounds()
	{
		base.MarkDirty();
		bounds = LayoutFactory.ᜌ();
		if (hasLeading)
		{
			for (int i = 0; i < leadingElements.ElementCount(); i++)
			{
				if (bounds.Top > leadingElements.GetElement(i).Bounds.Top)
				{
					bounds.Height += bounds.Top - leadingElements.GetElement(i).Bounds.Top;
					bounds.Y = leadingElements.GetElement(i).Bounds.Y;
				}
				if (bounds.Left > leadingElements.GetElement(i).Bounds.Left)
				{
					bounds.Width += bounds.Left - leadingElements.GetElement(i).Bounds.Left;
					bounds.X = leadingElements.GetElement(i).Bounds.X;
				}
				if (bounds.Right < leadingElements.GetElement(i).Bounds.Right)
				{
					bounds.Width += leadingElements.GetElement(i).Bounds.Right - bounds.Right;
				}
			}
		}
		if (hasTrailing)
		{
			for (int i = 0; i < trailingElements.ElementCount(); i++)
			{
				if (bounds.Bottom < trailingElements.GetElement(i).Bounds.Bottom)
				{
					bounds.Height += trailingElements.GetElement(i).Bounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > trailingElements.GetElement(i).Bounds.Left)
				{
					bounds.Width += bounds.Left - trailingElements.GetElement(i).Bounds.Left;
					bounds.X = trailingElements.GetElement(i).Bounds.X;
				}
				if (bounds.Right < trailingElements.GetElement(i).Bounds.Right)
				{
					bounds.Width += trailingElements.GetElement(i).Bounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Weights each style by the Content length of main elements. An element with both Bold and
	/// Italic counts toward both, so a line that is wholly bold italic gets Bold|Italic. Example: 8
	/// bold characters and 2 regular ones give shares 0.8 and 0.2, so only Bold is set.
	/// </summary>
	private void DetectFontStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < ElementCount(); i++)
		{
			if ((base.GetElement(i).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				shares[0] += base.GetElement(i).Content.Length;
			}
			if ((base.GetElement(i).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				shares[1] += base.GetElement(i).Content.Length;
			}
			if ((base.GetElement(i).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				shares[2] += base.GetElement(i).Content.Length;
			}
			totalLength += base.GetElement(i).Content.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// With a total length of zero, 0f/0 yields NaN, which never beats the threshold, so an
			// empty line ends up Mixed.
			shares[i] /= totalLength;
		}
		bool matched = false;
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > styleThreshold)
			{
				switch (i)
				{
					case 0:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
						matched = true;
						break;
					case 1:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
						matched = true;
						break;
					case 2:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
						matched = true;
						break;
				}
			}
		}
		if (!matched)
		{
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

	/// <summary>
	/// Returns an empty list when AllElementsSized is true. Sorted fragments are folded together
	/// while each new fragment's ᜀ(current) returns true. A run is flushed into result when that
	/// test fails or a box arrives. Gap strings from ᜀ(position, spaceWidth, ref spacing) are added
	/// between merged texts, and their lengths are added to the flushed fragment's ᜅ() count.
	/// </summary>
	internal ArrayList SplitWords(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (AllElementsSized())
		{
			return result;
		}
		ArrayList items = CollectFragments(option);
		StringBuilder text = new StringBuilder(ElementCount());
		TextFragment current = null;
		TextFragment previous = null;
		int extraLength = 0;
		float spacing = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextFragment fragment = items[index] as TextFragment;
			if (fragment != null)
			{
				// Only the first sorted item gets an indent prefix measured from lineStart.
				if (index == 0)
				{
					string prefix = fragment.ᜀ(lineStart, spaceWidth, ref spacing);
					if (prefix.Length > 0)
					{
						fragment.ᜀ(string.Concat(prefix, fragment.ᜊ()));
					}
				}
				if (current != null)
				{
					text.Append(current.ᜊ());
					string gap = fragment.ᜀ(current.ᜌ() + current.ᜋ().Width, spaceWidth, ref spacing);
					extraLength += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!fragment.ᜀ((object)current))
					{
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜅ() + extraLength);
						text.Length = 0;
						extraLength = 0;
						if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				ElementBox box = items[index] as ElementBox;
				if (box != null)
				{
					if (current != null)
					{
						text.Append(current.ᜊ());
						if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Strict)
						{
							// Strict mode pads before a box with one space per character width of
							// gap, rounding up only past 0.6. Example: gap 25, width 10 gives
							// ratio 2.5 and 2 spaces; gap 17 gives 1.7 and 2 spaces; a ratio of
							// 0.5 adds none.
							StringBuilder padding = new StringBuilder();
							float gapWidth = box.Bounds().Right - current.ᜋ().Right;
							float charWidth = current.ᜆ();
							double ratio = gapWidth / charWidth;
							if (ratio > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6000000238418579 ? whole + 1 : whole;
								for (int i = 0; i < count; i++)
								{
									padding.Append(' ');
								}
							}
							text.Append(padding.ToString());
						}
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜅ() + extraLength);
						if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
					// A box ends the current run, so the next fragment starts fresh with no
					// previous.
					previous = null;
					current = null;
					result.Add(box);
					text.Length = 0;
					extraLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// This runs for every item, so after a box current becomes null.
			current = fragment;
		}
		if (current == null)
		{
			return result;
		}
		// The buffer is non-empty only when the final run merged several fragments; their joined
		// text, the tail gap and the last fragment's own text become its content.
		if (text.Length != 0 && previous != null)
		{
			string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref spacing);
			if (tail == LanvoDex.Actions.PdfNamedAction.b("", 18))
			{
				extraLength++;
			}
			current.ᜀ(current.ᜅ() + extraLength);
			current.ᜀ(string.Concat(text.ToString(), tail, current.ᜊ()));
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Only FlowContainers become fragments, plus main-run ElementBoxes, which are kept as they
	/// are; other element types are dropped. The final sort with fragmentComparer sets the order,
	/// not the order of insertion.
	/// </summary>
	private ArrayList CollectFragments(bool option)
	{
		ArrayList fragments = new ArrayList();
		if (hasLeading)
		{
			foreach (ElementCell cell in leadingElements)
			{
				FlowContainer container = cell.ᜇ() as FlowContainer;
				if (container != null)
				{
					fragments.Add(new TextFragment(container, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (ElementCell cell in trailingElements)
			{
				FlowContainer container = cell.ᜇ() as FlowContainer;
				if (container != null)
				{
					fragments.Add(new TextFragment(container, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementCell cell in this)
		{
			FlowContainer container = cell.ᜇ() as FlowContainer;
			if (container != null)
			{
				fragments.Add(new TextFragment(container, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				ElementBox box = cell.ᜇ() as ElementBox;
				if (box != null)
				{
					fragments.Add(box);
				}
			}
		}
		fragments.Sort(fragmentComparer);
		return fragments;
	}

	/// <summary>
	/// Collects trailing cells and then leading cells; main elements are not included.
	/// </summary>
	internal sprὓ Children()
	{
		sprὓ result = new sprὓ();
		if (hasTrailing)
		{
			foreach (ElementCell cell in trailingElements)
			{
				result.ᜄ(cell);
			}
		}
		if (hasLeading)
		{
			foreach (ElementCell cell in leadingElements)
			{
				result.ᜄ(cell);
			}
		}
		return result;
	}

	internal override string Content
	{
		get
		{
			// The fixed suffix below is appended only when side lists exist; otherwise the base
			// text is returned unchanged.
			if (!hasTrailing && !hasLeading)
			{
				return base.Content;
			}
			ArrayList elements = new ArrayList();
			for (int i = 0; i < ElementCount(); i++)
			{
				elements.Add(base.GetElement(i));
			}
			if (hasTrailing)
			{
				for (int i = 0; i < trailingElements.ElementCount(); i++)
				{
					elements.Add(trailingElements.GetElement(i));
				}
			}
			if (hasLeading)
			{
				for (int i = 0; i < leadingElements.ElementCount(); i++)
				{
					elements.Add(leadingElements.GetElement(i));
				}
			}
			// Main, trailing and leading elements are sorted together so side text falls in place
			// instead of being appended after the main run.
			SegmentSorter.ᜁ(elements);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < elements.Count; i++)
			{
				stringBuilder.Append(((spr⃔)elements[i]).Content);
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 14));
			return stringBuilder.ToString();
		}
	}

	internal RectangleF FirstBounds
	{
		get
		{
			return base.FirstBounds;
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

	internal override PointF Anchor
	{
		get
		{
			// Falls back to the first trailing element, then the first leading element, and throws
			// if all three lists are empty.
			if (ElementCount() != 0)
			{
				return base.Anchor;
			}
			if (hasTrailing)
			{
				return trailingElements.GetElement(0).Anchor;
			}
			if (hasLeading)
			{
				return leadingElements.GetElement(0).Anchor;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		set
		{
			// The offset is measured from the main run's anchor. Example: base anchor (10,20) and
			// value (15,18) give (5,-2), applied to all three lists and to the cached bounds
			// without a rebuild.
			PointF offset = new PointF(value.X - base.Anchor.X, value.Y - base.Anchor.Y);
			Translate(offset);
			if (hasTrailing)
			{
				trailingElements.Translate(offset);
			}
			if (hasLeading)
			{
				leadingElements.Translate(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool HasTrailing()
	{
		return hasTrailing;
	}

	internal bool HasLeading()
	{
		return hasLeading;
	}

	static TextLine()
	{
		styleThreshold = 0.7f;
		// The comparer obtained here decides the order of the fragment list in CollectFragments.
		fragmentComparer = TextFragment.ᜀ();
	}
}
