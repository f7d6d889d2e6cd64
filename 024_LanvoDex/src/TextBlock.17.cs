/*
 * Collects positioned text and shape elements into one block that also keeps separate superscript
 * and subscript lists, a cached bounding rectangle and a cached font style. Every constructor and
 * add path feeds elements through the collector interface and then calls UpdateBounds. Adding
 * through a constructor or TryAddElement also resets the style to Undefined, so the Style getter
 * recomputes it on its next read. WrapText sorts the block's fragments and shapes and merges runs
 * of adjacent fragments, inserting gap text between them. Text, Location and Draw each account for
 * the two script lists alongside the base elements.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : ElementList
{
	/// <summary>
	/// Share of characters, set to 0.7 in the static constructor, that a style must exceed in
	/// ComputeStyle to be reported.
	/// </summary>
	private static readonly float StyleRatioThreshold;

	/// <summary>
	/// Orders the mixed list of fragments and shapes in CollectFragments; it comes from
	/// TextFragment in the static constructor.
	/// </summary>
	private static readonly IComparer FragmentComparer;

	/// <summary>
	/// The script lists stay null until the matching Add method runs, so every reader checks these
	/// flags before touching a list.
	/// </summary>
	private bool hasSubscript;

	private bool hasSuperscript;

	private ElementList subscripts;

	private ElementList superscripts;

	/// <summary>
	/// Starts from the base elements and is only ever widened by script elements in UpdateBounds.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Undefined marks the cached style as stale; any successful add or constructor sets it.
	/// </summary>
	private FontStyle style;

	internal TextBlock(ElementList elements)
	{
		for (int i = 0; i < elements.ᜍ(); i++)
		{
			((IElementCollector)this).ᜀ(elements.ᜀ(i));
			// Bounds are recomputed after each added element, not once after the loop.
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextBlock(SegmentList segments)
	{
		foreach (ElementWrapper item in segments)
		{
			((IElementCollector)this).ᜀ(item.ᜇ());
			item.ᜆ();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextBlock(ArrayList items)
		: base(items)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal TextBlock(TextElement element)
		: base((ContentElement)element)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	/// <summary>
	/// The base elements draw first, then this block's bounds and each present script list's bounds
	/// go to the render helper, each with its own third argument.
	/// </summary>
	internal override void Draw(sprỌ surface)
	{
		base.Draw(surface);
		RenderHelper.ᜀ(surface, Bounds, RenderHelper.qii);
		if (hasSuperscript)
		{
			((ContentElement)superscripts).Draw(surface);
			RenderHelper.ᜀ(surface, superscripts.Bounds, RenderHelper.ᜁ);
		}
		if (hasSubscript)
		{
			((ContentElement)subscripts).Draw(surface);
			RenderHelper.ᜀ(surface, subscripts.Bounds, RenderHelper.ᜂ);
		}
	}

	/// <summary>
	/// TextElement and ShapeElement go straight to the base list. A TextBlock is merged with its
	/// scripts kept in their roles, and ElementList or ElementSet items are unwrapped and added.
	/// Any other type returns false and leaves bounds and style untouched.
	/// </summary>
	internal override bool TryAddElement(ContentElement element)
	{
		bool added = true;
		if (element is TextElement || element is ShapeElement)
		{
			base.TryAddElement(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.ᜍ(); i++)
				{
					((IElementCollector)this).ᜀ(((ElementList)block).ᜀ(i));
				}
				if (block.hasSuperscript)
				{
					for (int j = 0; j < block.superscripts.ᜍ(); j++)
					{
						AddSuperscript(block.superscripts.ᜀ(j));
					}
				}
				if (block.hasSubscript)
				{
					for (int k = 0; k < block.subscripts.ᜍ(); k++)
					{
						AddSubscript(block.subscripts.ᜀ(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementWrapper item in list)
					{
						((IElementCollector)this).ᜀ(item.ᜇ());
					}
				}
				else
				{
					ElementSet set = element as ElementSet;
					if (set != null)
					{
						foreach (ElementWrapper item in set)
						{
							((IElementCollector)this).ᜀ(item.ᜇ());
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
			style = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Accepts a TextElement or a TextBlock; any other type throws. A TextBlock is flattened, so
	/// its base, superscript and subscript elements all land in this subscript list. The list is
	/// created on first use.
	/// </summary>
	internal void AddSubscript(ContentElement element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (element is TextElement)
		{
			((IElementCollector)subscripts).ᜀ(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 0));
			}
			for (int i = 0; i < block.ᜍ(); i++)
			{
				((IElementCollector)subscripts).ᜀ(((ElementList)block).ᜀ(i));
			}
			if (block.hasSuperscript)
			{
				for (int j = 0; j < block.superscripts.ᜍ(); j++)
				{
					((IElementCollector)subscripts).ᜀ(block.superscripts.ᜀ(j));
				}
			}
			if (block.hasSubscript)
			{
				for (int k = 0; k < block.subscripts.ᜍ(); k++)
				{
					((IElementCollector)subscripts).ᜀ(block.subscripts.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSubscript, flattening every element of a TextBlock into the superscript list.
	/// </summary>
	internal void AddSuperscript(ContentElement element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (element is TextElement)
		{
			((IElementCollector)superscripts).ᜀ(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 11));
			}
			for (int i = 0; i < block.ᜍ(); i++)
			{
				((IElementCollector)superscripts).ᜀ(((ElementList)block).ᜀ(i));
			}
			if (block.hasSuperscript)
			{
				for (int j = 0; j < block.superscripts.ᜍ(); j++)
				{
					((IElementCollector)superscripts).ᜀ(block.superscripts.ᜀ(j));
				}
			}
			if (block.hasSubscript)
			{
				for (int k = 0; k < block.subscripts.ᜍ(); k++)
				{
					((IElementCollector)superscripts).ᜀ(block.subscripts.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Subscripts may move the top edge up and widen left and right, but never extend the bottom.
	/// Superscripts may push the bottom down and widen sideways, but never move the top. Example:
	/// bounds Y=100, H=20; a subscript with Top 95 gives Y=95, H=25; a superscript with Bottom 126
	/// then gives H=31.
	/// </summary>
	private void UpdateBounds()
	{
		base.__n8e460346e8391531988bbcb9();
		bounds = GeometryHelper.ᜌ();
		if (hasSubscript)
		{
			for (int i = 0; i < subscripts.ᜍ(); i++)
			{
				RectangleF elementBounds = subscripts.ᜀ(i).Bounds;
				if (bounds.Top > elementBounds.Top)
				{
					bounds.Height += bounds.Top - elementBounds.Top;
					bounds.Y = elementBounds.Y;
				}
				if (bounds.Left > elementBounds.Left)
				{
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if (bounds.Right < elementBounds.Right)
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
		if (hasSuperscript)
		{
			for (int j = 0; j < superscripts.ᜍ(); j++)
			{
				RectangleF elementBounds = superscripts.ᜀ(j).Bounds;
				if (bounds.Bottom < elementBounds.Bottom)
				{
					bounds.Height += elementBounds.Bottom - bounds.Bottom;
				}
				if (bounds.Left > elementBounds.Left)
				{
					bounds.Width += bounds.Left - elementBounds.Left;
					bounds.X = elementBounds.X;
				}
				if (bounds.Right < elementBounds.Right)
				{
					bounds.Width += elementBounds.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums text length per style flag over the base elements and divides each sum by the total
	/// length. Flags whose share exceeds the threshold are ORed into the field; if none does, the
	/// style is Mixed. Example: 8 bold and 2 regular characters give 0.8 and 0.2, so only Bold is
	/// set; 5 and 5 give Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		// Slot 0 counts regular, slot 1 bold and slot 2 italic characters.
		float[] lengths = new float[3];
		int total = 0;
		for (int i = 0; i < ᜍ(); i++)
		{
			if ((base.ᜀ(i).Style & FontStyle.Regular) == FontStyle.Regular)
			{
				lengths[0] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).Style & FontStyle.Bold) == FontStyle.Bold)
			{
				lengths[1] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).Style & FontStyle.Italic) == FontStyle.Italic)
			{
				lengths[2] += base.ᜀ(i).Text.Length;
			}
			total += base.ᜀ(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			lengths[j] /= total;
		}
		bool matched = false;
		for (int k = 0; k < 3; k++)
		{
			if (lengths[k] > StyleRatioThreshold)
			{
				switch (k)
				{
				case 0:
					style |= FontStyle.Regular;
					matched = true;
					break;
				case 1:
					style |= FontStyle.Bold;
					matched = true;
					break;
				case 2:
					style |= FontStyle.Italic;
					matched = true;
					break;
				}
			}
		}
		if (!matched)
		{
			style = FontStyle.Mixed;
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
	/// Returns an empty list at once when the starting check holds. Otherwise fragments are merged
	/// in sorted order: pending collects the text of fragments that join, and padding counts the
	/// gap characters inserted. A fragment that does not join, or a shape, flushes the current
	/// fragment into the result.
	/// </summary>
	internal ArrayList WrapText(bool option, RecognitionMode mode, float start, float threshold)
	{
		ArrayList result = new ArrayList();
		if (ᜡ())
		{
			return result;
		}
		ArrayList fragments = CollectFragments(option);
		StringBuilder pending = new StringBuilder(ᜍ());
		TextFragment current = null;
		TextFragment previous = null;
		int padding = 0;
		float position = 0f;
		for (int index = 0; index < fragments.Count; index++)
		{
			TextFragment fragment = fragments[index] as TextFragment;
			if (fragment == null)
			{
				ShapeElement shape = fragments[index] as ShapeElement;
				if (shape != null)
				{
					if (current != null)
					{
						pending.Append(current.ᜊ());
						if (mode == RecognitionMode.Clean)
						{
							StringBuilder spaces = new StringBuilder();
							float distance = shape.Bounds.Right - current.ᜋ().Right;
							float unit = current.ᜆ();
							double gap = distance / unit;
							// The gap is measured in units of the fragment's width value and
							// rounded so that a remainder above 0.6 counts as a space. Example:
							// distance 15 and unit 5 give 3 spaces; a gap of 2.7 gives 3; a gap of
							// 0.5 gives none.
							if (gap > 0.6f)
							{
								int count = (int)Math.Floor(gap);
								if (gap - count > 0.6f)
								{
									count++;
								}
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + padding);
						if (current.ᜃ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(shape);
					pending.Length = 0;
					padding = 0;
				}
			}
			else
			{
				// Only the first fragment gets leading text, computed from the start position.
				if (index == 0)
				{
					string prefix = fragment.ᜀ(start, threshold, ref position);
					if (prefix.Length > 0)
					{
						fragment.ᜀ(prefix + fragment.ᜊ());
					}
				}
				if (current != null)
				{
					pending.Append(current.ᜊ());
					// The gap text is measured from the right end of the current fragment.
					string gapText = fragment.ᜀ(current.ᜌ() + current.ᜄ().Width, threshold, ref position);
					padding += gapText.Length;
					if (gapText.Length > 0)
					{
						pending.Append(gapText);
					}
					// The fragment does not join the current one, so the current one is closed
					// with the accumulated text and padding.
					if (!fragment.ᜀ((object)current))
					{
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + padding);
						pending.Length = 0;
						padding = 0;
						if (current.ᜃ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
				}
			}
			// Tracks the fragment before current, which the tail step after the loop needs.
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
		// With nothing pending or a single fragment, the last fragment is added unchanged.
		if (pending.Length == 0 || previous == null)
		{
			result.Add(current);
			return result;
		}
		string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, threshold, ref position);
		// A tail equal to this fixed string counts as one extra padding character.
		if (tail == PdfNamedAction.b("", 8))
		{
			padding++;
		}
		current.ᜀ(current.ᜅ() + padding);
		current.ᜀ(pending.ToString() + tail + current.ᜊ());
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Text elements from each script list are tagged with their own state value, and base text is
	/// tagged Regular. Shapes are kept in the list so WrapText can split on them, then everything
	/// is sorted with the shared comparer.
	/// </summary>
	private ArrayList CollectFragments(bool option)
	{
		ArrayList list = new ArrayList();
		if (hasSubscript)
		{
			foreach (ElementWrapper item in subscripts)
			{
				TextElement text = item.ᜇ() as TextElement;
				if (text != null)
				{
					list.Add(new TextFragment(text, option, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSuperscript)
		{
			foreach (ElementWrapper item in superscripts)
			{
				TextElement text = item.ᜇ() as TextElement;
				if (text != null)
				{
					list.Add(new TextFragment(text, option, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementWrapper item in this)
		{
			TextElement text = item.ᜇ() as TextElement;
			if (text != null)
			{
				list.Add(new TextFragment(text, option, SuperscriptStateEnum.Regular));
				continue;
			}
			ShapeElement shape = item.ᜇ() as ShapeElement;
			if (shape != null)
			{
				list.Add(shape);
			}
		}
		list.Sort(FragmentComparer);
		return list;
	}

	/// <summary>
	/// Holds only script elements, superscripts first; base elements are not included.
	/// </summary>
	internal SegmentList Segments
	{
		get
		{
			SegmentList segments = new SegmentList();
			if (hasSuperscript)
			{
				foreach (ElementWrapper item in superscripts)
				{
					segments.ᜄ(item);
				}
			}
			if (hasSubscript)
			{
				foreach (ElementWrapper item in subscripts)
				{
					segments.ᜄ(item);
				}
			}
			return segments;
		}
	}

	/// <summary>
	/// With scripts present, base and script elements are merged by FragmentMerger, their texts are
	/// concatenated and a fixed suffix is appended. Otherwise the base text is returned.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (hasSuperscript | hasSubscript)
			{
				ArrayList items = new ArrayList();
				for (int i = 0; i < ᜍ(); i++)
				{
					items.Add(base.ᜀ(i));
				}
				if (hasSuperscript)
				{
					for (int j = 0; j < superscripts.ᜍ(); j++)
					{
						items.Add(superscripts.ᜀ(j));
					}
				}
				if (hasSubscript)
				{
					for (int k = 0; k < subscripts.ᜍ(); k++)
					{
						items.Add(subscripts.ᜀ(k));
					}
				}
				FragmentMerger.ᜁ(items);
				StringBuilder stringBuilder = new StringBuilder();
				for (int l = 0; l < items.Count; l++)
				{
					stringBuilder.Append(((ContentElement)items[l]).Text);
				}
				stringBuilder.Append(PdfNamedAction.b("", 18));
				return stringBuilder.ToString();
			}
			return base.Text;
		}
	}

	internal new RectangleF BaseBounds
	{
		get
		{
			return base.BaseBounds;
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (style == FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return style;
		}
	}

	/// <summary>
	/// Uses the first base element, falling back to the first superscript and then the first
	/// subscript. With all three empty it throws.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (ᜍ() != 0)
			{
				return base.Location;
			}
			if (hasSuperscript)
			{
				return superscripts.ᜀ(0).Location;
			}
			if (hasSubscript)
			{
				return subscripts.ᜀ(0).Location;
			}
			throw new InvalidOperationException(PdfNamedAction.b("ǁЃмڅ߇ᜉⅅ㍇㹉䅋", 11));
		}
		set
		{
			// The offset is measured from the base location and applied to the base, both script
			// lists and the cached bounds, without calling UpdateBounds.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			ᜁ(offset);
			if (hasSuperscript)
			{
				superscripts.ᜁ(offset);
			}
			if (hasSubscript)
			{
				subscripts.ᜁ(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool IsSuperscript
	{
		get
		{
			return hasSuperscript;
		}
	}

	internal bool IsSubscript
	{
		get
		{
			return hasSubscript;
		}
	}

	static TextBlock()
	{
		StyleRatioThreshold = 0.7f;
		FragmentComparer = TextFragment.ᜀ();
	}
}
