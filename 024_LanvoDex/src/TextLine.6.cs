/*
 * Holds one line of layout elements in its own list, plus optional leading and trailing element
 * lists that CollectSegments tags as superscript and subscript. Each add path copies or flattens
 * elements into the right list, then recomputes the cached bounds and resets the style so that
 * Style() derives it again on next use. BuildSegments merges main, leading and trailing runs into
 * one sorted sequence and joins neighbouring runs into text segments, inserting gap text between
 * them. Text, Origin, MoveBy and Draw each treat the three lists together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : ElementList
{
	internal TextLine(ElementList source)
	{
		// Bounds are recomputed after every copied element, so they are current even if the loop
		// ends early.
		for (int i = 0; i < source.llz(); i++)
		{
			((sprᵭ)this).ᜀ(source.ᜀ(i));
			UpdateBounds();
		}
		// Undefined marks the style as not yet computed; Style() checks for it.
		style = FontStyle.Undefined;
	}

	internal TextLine(ElementSequence items)
	{
		foreach (ElementItem item in items)
		{
			((sprᵭ)this).ᜀ(item.ᜇ());
			// Each item's element is taken first, then ᜆ() is called on the item.
			item.ᜆ();
			UpdateBounds();
		}
		style = FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal TextLine(TextRun run)
		: base(run)
	{
		UpdateBounds();
		style = FontStyle.Undefined;
	}

	internal override void Draw(sprỤ canvas)
	{
		base.Draw(canvas);
		RenderHelper.ᜀ(canvas, Bounds(), RenderHelper.qru);
		if (hasTrailing)
		{
			trailing.Draw(canvas);
			RenderHelper.ᜀ(canvas, trailing.Bounds(), RenderHelper.ᜁ);
		}
		if (hasLeading)
		{
			leading.Draw(canvas);
			RenderHelper.ᜀ(canvas, leading.Bounds(), RenderHelper.ᜂ);
		}
	}

	/// <summary>
	/// TextRun and InlineObject go straight into the main list. A TextLine is flattened: its main
	/// items are copied, and its trailing and leading items go through AddTrailing and AddLeading.
	/// ElementList and NodeCollection contribute their items. Any other type returns false and
	/// changes nothing, not even the bounds or style.
	/// </summary>
	internal override bool AddElement(LayoutElement element)
	{
		bool result = true;
		if (element is TextRun || element is InlineObject)
		{
			base.AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.llz(); i++)
				{
					((sprᵭ)this).ᜀ(line.ᜀ(i));
				}
				if (line.hasTrailing)
				{
					for (int j = 0; j < line.trailing.llz(); j++)
					{
						AddTrailing(line.trailing.ᜀ(j));
					}
				}
				if (line.hasLeading)
				{
					for (int k = 0; k < line.leading.llz(); k++)
					{
						AddLeading(line.leading.ᜀ(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementItem item in list)
					{
						((sprᵭ)this).ᜀ(item.ᜇ());
					}
				}
				else
				{
					NodeCollection nodes = element as NodeCollection;
					if (nodes != null)
					{
						foreach (ElementItem item2 in nodes)
						{
							((sprᵭ)this).ᜀ(item2.ᜇ());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		// Only a successful add refreshes bounds and clears the cached style.
		if (result)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// A TextLine argument is flattened completely: its main, trailing and leading items all land
	/// in this line's leading list. Any type other than TextRun or TextLine throws.
	/// </summary>
	internal void AddLeading(LayoutElement element)
	{
		// The flag and list are set before the type check, so they remain set even when the call
		// throws.
		hasLeading = true;
		if (leading == null)
		{
			leading = new ElementList();
		}
		if (element is TextRun)
		{
			((sprᵭ)leading).ᜀ(element);
		}
		else
		{
			if (!(element is TextLine))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 5));
			}
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.llz(); i++)
			{
				((sprᵭ)leading).ᜀ(line.ᜀ(i));
			}
			if (line.hasTrailing)
			{
				for (int j = 0; j < line.trailing.llz(); j++)
				{
					((sprᵭ)leading).ᜀ(line.trailing.ᜀ(j));
				}
			}
			if (line.hasLeading)
			{
				for (int k = 0; k < line.leading.llz(); k++)
				{
					((sprᵭ)leading).ᜀ(line.leading.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddLeading, but all items go into the trailing list.
	/// </summary>
	internal void AddTrailing(LayoutElement element)
	{
		hasTrailing = true;
		if (trailing == null)
		{
			trailing = new ElementList();
		}
		if (element is TextRun)
		{
			((sprᵭ)trailing).ᜀ(element);
		}
		else
		{
			if (!(element is TextLine))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 11));
			}
			TextLine line = (TextLine)element;
			for (int i = 0; i < line.llz(); i++)
			{
				((sprᵭ)trailing).ᜀ(line.ᜀ(i));
			}
			if (line.hasTrailing)
			{
				for (int j = 0; j < line.trailing.llz(); j++)
				{
					((sprᵭ)trailing).ᜀ(line.trailing.ᜀ(j));
				}
			}
			if (line.hasLeading)
			{
				for (int k = 0; k < line.leading.llz(); k++)
				{
					((sprᵭ)trailing).ᜀ(line.leading.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the main-list rectangle, then widens it. Leading items can raise the top and
	/// widen left and right. Trailing items can lower the bottom and widen left and right. For
	/// example, with Top 10 and Height 20, a leading item at Top 6 gives Height 24 and Y 6. Leading
	/// never extends the bottom, and trailing never extends the top.
	/// </summary>
	private void UpdateBounds()
	{
		base.__n8e460346e8391531988bbcb9();
		bounds = RectHelper.ᜌ();
		if (hasLeading)
		{
			for (int i = 0; i < leading.llz(); i++)
			{
				if (bounds.Top > leading.ᜀ(i).Bounds().Top)
				{
					bounds.Height += bounds.Top - leading.ᜀ(i).Bounds().Top;
					bounds.Y = leading.ᜀ(i).Bounds().Y;
				}
				if (bounds.Left > leading.ᜀ(i).Bounds().Left)
				{
					bounds.Width += bounds.Left - leading.ᜀ(i).Bounds().Left;
					bounds.X = leading.ᜀ(i).Bounds().X;
				}
				if (bounds.Right < leading.ᜀ(i).Bounds().Right)
				{
					bounds.Width += leading.ᜀ(i).Bounds().Right - bounds.Right;
				}
			}
		}
		if (!hasTrailing)
		{
			return;
		}
		for (int j = 0; j < trailing.llz(); j++)
		{
			if (bounds.Bottom < trailing.ᜀ(j).Bounds().Bottom)
			{
				bounds.Height += trailing.ᜀ(j).Bounds().Bottom - bounds.Bottom;
			}
			if (bounds.Left > trailing.ᜀ(j).Bounds().Left)
			{
				bounds.Width += bounds.Left - trailing.ᜀ(j).Bounds().Left;
				bounds.X = trailing.ᜀ(j).Bounds().X;
			}
			if (bounds.Right < trailing.ᜀ(j).Bounds().Right)
			{
				bounds.Width += trailing.ᜀ(j).Bounds().Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Each share is the character count of main-list runs that carry a flag, divided by the total
	/// count. For example, 8 regular and 2 bold characters give 0.8 and 0.2, so only Regular passes
	/// the 0.7 threshold.
	/// </summary>
	private void ComputeStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < llz(); i++)
		{
			if ((ᜀ(i).Style() & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += ᜀ(i).Text().Length;
			}
			if ((ᜀ(i).Style() & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += ᜀ(i).Text().Length;
			}
			if ((ᜀ(i).Style() & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += ᜀ(i).Text().Length;
			}
			total += ᜀ(i).Text().Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// With no text, total is zero and each share becomes NaN. NaN fails every comparison,
			// so the result is Mixed.
			shares[j] /= total;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (!(shares[k] > styleThreshold))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				style |= FontStyle.Regular;
				found = true;
				break;
			case 1:
				style |= FontStyle.Bold;
				found = true;
				break;
			case 2:
				style |= FontStyle.Italic;
				found = true;
				break;
			}
		}
		// When no share exceeds the threshold, the line is Mixed.
		if (!found)
		{
			style = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Walks the sorted segments and keeps one pending segment in current, accumulating text in
	/// stringBuilder. An inline object flushes current and is added on its own. A text segment is
	/// appended to current's text along with gap text, and current is flushed when
	/// segment.ᜀ(current) returns false. padding counts the inserted gap characters and is added to
	/// the value read by ᜅ() when a segment is flushed.
	/// </summary>
	internal ArrayList BuildSegments(bool flag, RecognitionMode mode, float position, float spacing)
	{
		ArrayList result = new ArrayList();
		if (ᜡ())
		{
			return result;
		}
		ArrayList segments = CollectSegments(flag);
		StringBuilder stringBuilder = new StringBuilder(llz());
		sprᬽ current = null;
		sprᬽ previous = null;
		int padding = 0;
		float carry = 0f;
		for (int i = 0; i < segments.Count; i++)
		{
			sprᬽ segment = segments[i] as sprᬽ;
			if (segment == null)
			{
				InlineObject inline = segments[i] as InlineObject;
				if (inline != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.ᜊ());
						// Only the default mode pads with spaces before an inline object, one
						// space per character width of gap. A ratio of 2.5 gives 2 spaces, because
						// the 0.5 fraction is not above 0.6. A ratio of 2.7 gives 3 spaces, and
						// 0.5 gives none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gap = inline.Bounds().Right - current.ᜋ().Right;
							float charWidth = current.ᜆ();
							double ratio = gap / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.ᜀ(stringBuilder.ToString());
						current.ᜀ(current.ᜅ() + padding);
						if (current.ᜃ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(segment.ᜁ());
						}
						result.Add(current);
					}
					// After an inline object, joining restarts from nothing, so text never spans
					// across it.
					previous = null;
					current = null;
					result.Add(inline);
					stringBuilder.Length = 0;
					padding = 0;
				}
			}
			else
			{
				// Only the first segment receives lead text computed from the starting position;
				// carry is shared by reference with all later gap computations.
				if (i == 0)
				{
					string lead = segment.ᜀ(position, spacing, ref carry);
					if (lead.Length > 0)
					{
						segment.ᜀ(lead + segment.ᜊ());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.ᜊ());
					string gapText = segment.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref carry);
					padding += gapText.Length;
					if (gapText.Length > 0)
					{
						stringBuilder.Append(gapText);
					}
					if (!segment.ᜀ(current))
					{
						current.ᜀ(stringBuilder.ToString());
						current.ᜀ(current.ᜅ() + padding);
						stringBuilder.Length = 0;
						padding = 0;
						if (current.ᜃ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(segment.ᜁ());
						}
						result.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = segment;
		}
		// The last pending segment is always added. When text is still accumulated, it is prefixed
		// with that text and the tail gap, and a particular tail value adds one extra padding
		// count.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref carry);
				if (tail == PdfNamedAction.b("", 17))
				{
					padding++;
				}
				current.ᜀ(current.ᜅ() + padding);
				current.ᜀ(stringBuilder.ToString() + tail + current.ᜊ());
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Leading runs are tagged Superscript, trailing runs Subscript, and main runs Regular.
	/// Main-list inline objects are kept as they are, and other element types are dropped. Sorting
	/// with segmentComparer interleaves all three lists into one order.
	/// </summary>
	private ArrayList CollectSegments(bool flag)
	{
		ArrayList arrayList = new ArrayList();
		if (hasLeading)
		{
			foreach (ElementItem item in leading)
			{
				TextRun run = item.ᜇ() as TextRun;
				if (run != null)
				{
					arrayList.Add(new sprᬽ(run, flag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing)
		{
			foreach (ElementItem item2 in trailing)
			{
				TextRun run2 = item2.ᜇ() as TextRun;
				if (run2 != null)
				{
					arrayList.Add(new sprᬽ(run2, flag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementItem item3 in this)
		{
			TextRun run3 = item3.ᜇ() as TextRun;
			if (run3 != null)
			{
				arrayList.Add(new sprᬽ(run3, flag, SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineObject inline = item3.ᜇ() as InlineObject;
				if (inline != null)
				{
					arrayList.Add(inline);
				}
			}
		}
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns trailing items followed by leading items. Main-list items are not included.
	/// </summary>
	internal ElementSequence Elements()
	{
		ElementSequence sequence = new ElementSequence();
		if (hasTrailing)
		{
			foreach (ElementItem item in trailing)
			{
				sequence.ᜄ(item);
			}
		}
		if (hasLeading)
		{
			foreach (ElementItem item2 in leading)
			{
				sequence.ᜄ(item2);
			}
		}
		return sequence;
	}

	internal override string Text()
	{
		string result;
		// With leading or trailing items, all three lists are gathered and passed through
		// ListHelper.ᜁ before their text is joined, and a fixed suffix is appended.
		if (hasLeading || hasTrailing)
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < llz(); i++)
			{
				arrayList.Add(ᜀ(i));
			}
			if (hasTrailing)
			{
				for (int j = 0; j < trailing.llz(); j++)
				{
					arrayList.Add(trailing.ᜀ(j));
				}
			}
			if (hasLeading)
			{
				for (int k = 0; k < leading.llz(); k++)
				{
					arrayList.Add(leading.ᜀ(k));
				}
			}
			ListHelper.ᜁ(arrayList);
			StringBuilder stringBuilder = new StringBuilder();
			for (int l = 0; l < arrayList.Count; l++)
			{
				stringBuilder.Append(((LayoutElement)arrayList[l]).Text());
			}
			stringBuilder.Append(PdfNamedAction.b("", 6));
			result = stringBuilder.ToString();
		}
		else
		{
			result = base.Text();
		}
		return result;
	}

	internal RectangleF LayoutBounds()
	{
		return base.ᜃ();
	}

	internal override FontStyle Style()
	{
		if (style == FontStyle.Undefined)
		{
			ComputeStyle();
		}
		return style;
	}

	/// <summary>
	/// Prefers the main list's origin, then the first trailing element, then the first leading
	/// element. It throws when all three lists are empty.
	/// </summary>
	internal override PointF Origin()
	{
		PointF result = default(PointF);
		if (llz() != 0)
		{
			result = base.Origin();
		}
		else if (hasTrailing)
		{
			result = trailing.ᜀ(0).Origin();
		}
		else
		{
			if (!hasLeading)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 6));
			}
			result = leading.ᜀ(0).Origin();
		}
		return result;
	}

	/// <summary>
	/// The offset is measured from the base origin, then applied to all three lists. The cached
	/// bounds are shifted by the same amount instead of being recomputed.
	/// </summary>
	internal override void MoveBy(PointF target)
	{
		PointF offset = new PointF(target.X - base.Origin().X, target.Y - base.Origin().Y);
		ᜁ(offset);
		if (hasTrailing)
		{
			trailing.ᜁ(offset);
		}
		if (hasLeading)
		{
			leading.ᜁ(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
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
		// A style must cover more than 70% of the characters to be reported.
		styleThreshold = 0.7f;
		segmentComparer = sprᬽ.ᜀ();
	}
}
