/*
 * Builds one text line from elements and keeps two side groups, left items and right items, which
 * CollectSegments tags as superscript and subscript runs. The add paths call UpdateBounds so the
 * cached bounds grow to cover the main items and both side groups, and they reset style to
 * Undefined so the Style getter recomputes it through ComputeStyle on next read. BuildSegments
 * sorts the line's pieces with SegmentComparer, then joins adjacent runs into LineSegment results,
 * inserting spaces for gaps. The Location setter moves the main items, both side groups and the
 * cached bounds by one shared offset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextLine : sprḿ
{
	/// <summary>
	/// A style becomes the line's style only when more than this share of the characters carry it;
	/// for example, 8 bold characters out of 10 gives 0.8, which passes.
	/// </summary>
	private static readonly float StyleRatioThreshold = 0.7f;

	/// <summary>
	/// Orders the mixed list of LineSegment and sprἘ items that CollectSegments builds, before
	/// BuildSegments walks it in that order.
	/// </summary>
	private static readonly IComparer SegmentComparer = LineSegment.ᜀ();

	/// <summary>
	/// Set by AddToLeftItems and never set back to false by any member here; it guards each access
	/// to leftItems, which stays null until the first add.
	/// </summary>
	private bool hasLeftItems;
	private bool hasRightItems;
	private sprḿ leftItems;
	private sprḿ rightItems;
	/// <summary>
	/// Cached rectangle rebuilt by UpdateBounds and shifted in place by the Location setter; Bounds
	/// returns it as is.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Undefined marks the style as not yet computed, so the Style getter knows to run
	/// ComputeStyle.
	/// </summary>
	private FontStyle style;

	internal TextLine(sprḿ collection)
	{
		for (int i = 0; i < collection.ᜌ(); i++)
		{
			((IElementCollection)this).ᜀ(collection.ᜀ(i));
			// Bounds are rebuilt after each item; with an empty collection UpdateBounds never runs
			// and bounds stays an empty rectangle.
			UpdateBounds();
		}

		style = FontStyle.Undefined;
	}

	internal TextLine(sprᤥ collection)
	{
		foreach (ElementWrapper the in collection)
		{
			((IElementCollection)this).ᜀ(the.ᜇ());
			the.ᜆ();
			UpdateBounds();
		}

		style = FontStyle.Undefined;
	}

	internal TextLine(ArrayList objects)
		: base(objects)
	{
		UpdateBounds();

		style = FontStyle.Undefined;
	}

	internal TextLine(sprỈ text) : base((Element)text)
	{
		UpdateBounds();

		style = FontStyle.Undefined;
	}

	internal override void AppendElement(LayoutItem dc)
	{
		base.AppendElement(dc);
		// The whole line is passed first, then each side group after it is drawn, each with its
		// own spr᪲ value.
		spr᪲.ᜀ(dc, this.Bounds, spr᪲.med);

		if (hasRightItems)
		{
			((Element)rightItems).ᜀ(dc);
			spr᪲.ᜀ(dc, rightItems.ᜆ(), spr᪲.ᜁ);
		}

		if (hasLeftItems)
		{
			((Element)leftItems).ᜀ(dc);
			spr᪲.ᜀ(dc, leftItems.ᜆ(), spr᪲.ᜂ);
		}
	}

	/// <summary>
	/// Adds an element to this line.
	/// </summary>
	/// <param name="element">element to add</param>
	internal override bool TryAddElement(Element element)
	{
		bool added = true;
		TextLine t = null;
		sprḿ div = null;
		sprḇ table = null;

		// sprỈ and sprἘ go straight to the base; a TextLine is merged with its side groups kept on
		// the same side; sprḿ and sprḇ are unpacked one level; any other type returns false.
		if (element is sprỈ || element is sprἘ)
		{
			base.TryAddElement(element);
		}
		else
		{
			t = element as TextLine;
			if (t != null)
			{
				for (int i = 0; i < t.ᜌ(); i++)
				{
					((IElementCollection)this).ᜀ(t.ᜀ(i));
				}

				// Going through AddToRightItems sets hasRightItems and rebuilds bounds once per
				// item.
				if (t.hasRightItems)
				{
					for (int i = 0; i < t.rightItems.ᜌ(); i++)
					{
						AddToRightItems(t.rightItems.ᜀ(i));
					}
				}

				if (t.hasLeftItems)
				{
					for (int i = 0; i < t.leftItems.ᜌ(); i++)
					{
						AddToLeftItems(t.leftItems.ᜀ(i));
					}
				}
			}
			else
			{
				div = element as sprḿ;
				if (div != null)
				{
					foreach (ElementWrapper dcTemp in div)
					{
						((IElementCollection)this).ᜀ(dcTemp.ᜇ());
					}
				}
				else
				{
					table = element as sprḇ;
					if (table != null)
					{
						foreach (ElementWrapper row in table)
						{
							((IElementCollection)this).ᜀ(row.ᜇ());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}

		// Bounds and style are reset only when the element was taken, so a rejected element leaves
		// the line unchanged.
		if (added)
		{
			UpdateBounds();
			style = FontStyle.Undefined;
		}

		return added;
	}

	/// <summary>
	/// A sprỈ is stored as is; a TextLine is flattened so its main, right and left items all land
	/// in this line's left group; any other type throws.
	/// </summary>
	internal void AddToLeftItems(Element element)
	{
		TextLine dcGroup;
		hasLeftItems = true;
		if (leftItems == null)
		{
			leftItems = new sprḿ();
		}

		if (element is sprỈ)
		{
			((IElementCollection)leftItems).ᜀ(element);
		}
		else if (element is TextLine)
		{
			dcGroup = (TextLine)element;
			for (int i = 0; i < dcGroup.ᜌ(); i++)
			{
				((IElementCollection)leftItems).ᜀ(dcGroup.ᜀ(i));
			}

			if (dcGroup.hasRightItems)
			{
				for (int i = 0; i < dcGroup.rightItems.ᜌ(); i++)
				{
					((IElementCollection)leftItems).ᜀ(dcGroup.rightItems.ᜀ(i));
				}
			}

			if (dcGroup.hasLeftItems)
			{
				for (int i = 0; i < dcGroup.leftItems.ᜌ(); i++)
				{
					((IElementCollection)leftItems).ᜀ(dcGroup.leftItems.ᜀ(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("Invalid text element appended");
		}

		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddToLeftItems, with every part of a merged TextLine going into the right group.
	/// </summary>
	internal void AddToRightItems(Element element)
	{
		TextLine dcGroup;

		hasRightItems = true;
		if (rightItems == null)
		{
			rightItems = new sprḿ();
		}

		if (element is sprỈ)
		{
			((IElementCollection)rightItems).ᜀ(element);
		}
		else if (element is TextLine)
		{
			dcGroup = (TextLine)element;
			for (int i = 0; i < dcGroup.ᜌ(); i++)
			{
				((IElementCollection)rightItems).ᜀ(dcGroup.ᜀ(i));
			}

			if (dcGroup.hasRightItems)
			{
				for (int i = 0; i < dcGroup.rightItems.ᜌ(); i++)
				{
					((IElementCollection)rightItems).ᜀ(dcGroup.rightItems.ᜀ(i));
				}
			}

			if (dcGroup.hasLeftItems)
			{
				for (int i = 0; i < dcGroup.leftItems.ᜌ(); i++)
				{
					((IElementCollection)rightItems).ᜀ(dcGroup.leftItems.ᜀ(i));
				}
			}
		}
		else
		{
			throw new InvalidOperationException("Invalid text element appended");
		}

		UpdateBounds();
	}

	/// <summary>
	/// Extends the bounds to cover the left and right items.
	/// </summary>
	private void UpdateBounds()
	{
		int i;

		// Each call starts again from this.dvh.ᜌ(), so growth from earlier calls is dropped and
		// rebuilt from the current side groups.
		bounds = this.dvh.ᜌ();

		if (hasLeftItems)
		{
			// Left items may extend the rectangle left, right and upward but never downward.
			// Example: X=10, Width=50 and an item with Left=4 gives Width 56 and X 4, so Right
			// stays 60.
			for (i = 0; i < leftItems.ᜌ(); i++)
			{
				if (bounds.Left > leftItems.ᜀ(i).ᜆ().Left)
				{
					bounds.Width += bounds.Left - leftItems.ᜀ(i).ᜆ().Left;
					bounds.X = leftItems.ᜀ(i).ᜆ().X;
				}

				if (bounds.Right < leftItems.ᜀ(i).ᜆ().Right)
				{
					bounds.Width += leftItems.ᜀ(i).ᜆ().Right - bounds.Right;
				}

				if (bounds.Top > leftItems.ᜀ(i).ᜆ().Top)
				{
					bounds.Height += bounds.Top - leftItems.ᜀ(i).ᜆ().Top;
					bounds.Y = leftItems.ᜀ(i).ᜆ().Y;
				}
			}
		}

		if (hasRightItems)
		{
			// Right items may extend the rectangle left, right and downward but never upward.
			for (i = 0; i < rightItems.ᜌ(); i++)
			{
				if (bounds.Left > rightItems.ᜀ(i).ᜆ().Left)
				{
					bounds.Width += bounds.Left - rightItems.ᜀ(i).ᜆ().Left;
					bounds.X = rightItems.ᜀ(i).ᜆ().X;
				}

				if (bounds.Right < rightItems.ᜀ(i).ᜆ().Right)
				{
					bounds.Width += rightItems.ᜀ(i).ᜆ().Right - bounds.Right;
				}

				if (bounds.Bottom < rightItems.ᜀ(i).ᜆ().Bottom)
				{
					bounds.Height += rightItems.ᜀ(i).ᜆ().Bottom - bounds.Bottom;
				}
			}
		}
	}

	/// <summary>
	/// Sets the style shared by most of the text.
	/// </summary>
	private void ComputeStyle()
	{
		// Slots are Regular, Bold and Italic, each weighted by the Length of the item's ᜋ() value;
		// flags are tested separately, so one item can count toward both Bold and Italic.
		float[] styleCount = new float[3];
		int totalLength = 0;

		int j = 0;
		bool m_bStyle = false;

		for (int i = 0; i < this.ᜌ(); i++)
		{
			if ((this.ᜀ(i).ᜈ() & FontStyle.Regular) == FontStyle.Regular)
			{
				styleCount[0] += this.ᜀ(i).ᜋ().Length;
			}

			if ((this.ᜀ(i).ᜈ() & FontStyle.Bold) == FontStyle.Bold)
			{
				styleCount[1] += this.ᜀ(i).ᜋ().Length;
			}

			if ((this.ᜀ(i).ᜈ() & FontStyle.Italic) == FontStyle.Italic)
			{
				styleCount[2] += this.ᜀ(i).ᜋ().Length;
			}

			totalLength += this.ᜀ(i).ᜋ().Length;
		}

		float[] averageStyleCount = new float[3];

		j = 0;

		foreach (float itemCount in styleCount)
		{
			// With totalLength zero each ratio is 0/0, which is NaN; NaN never passes the
			// threshold, so the result is Mixed.
			averageStyleCount[j] = itemCount / totalLength;
			j++;
		}

		// Example: lengths 8 bold and 2 regular give 0.8 and 0.2, so only Bold is set; 6 and 4
		// give 0.6 and 0.4, so the line is Mixed.
		for (int i = 0; i < averageStyleCount.Length; i++)
		{
			if (averageStyleCount[i] > StyleRatioThreshold)
			{
				switch (i)
				{
					case 0:
						style |= FontStyle.Regular;
						m_bStyle = true;
						break;
					case 1:
						style |= FontStyle.Bold;
						m_bStyle = true;
						break;
					case 2:
						style |= FontStyle.Italic;
						m_bStyle = true;
						break;
				}
			}
		}

		if (!m_bStyle)
		{
			style = FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Gets the bounds.
	/// </summary>
	/// <value>The bounds.</value>
	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	internal ArrayList BuildSegments(bool parentIsPdfText, RecognitionMode mode, float startX, float spacing)
	{
		ArrayList result = new ArrayList();

		// When this.ᜠ() is true an empty list is returned and CollectSegments is not run.
		if (this.ᜠ())
		{
			return result;
		}

		ArrayList textPieces = CollectSegments(parentIsPdfText);
		StringBuilder sb = new StringBuilder(this.ᜌ());
		LineSegment frg = null;
		LineSegment prg = null;//previous run
		LineSegment earlierRun = null;
		int prevBackSpaces = 0;
		float netWidthExtend = 0.0f;

		string newText = null;
		string append = null;

		sprἘ txt = null;
		// prg is the pending run, earlierRun the run before it, sb holds text of runs merged so
		// far, and prevBackSpaces counts characters inserted between them.
		for (int i = 0; i < textPieces.Count; i++)
		{
			frg = textPieces[i] as LineSegment;
			if (frg == null)
			{
				// A sprἘ closes the pending run and is added to the result after it; prg then
				// becomes null, so the next run starts fresh.
				txt = textPieces[i] as sprἘ;
				if (txt != null)
				{
					if (prg != null)
					{
						sb.Append(prg.ᜃ());
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							// Example: a ratio of 2.7 gives whole 2 and a fraction of 0.7, which
							// is above 0.6, so 3 spaces; 2.5 gives 2 spaces; 0.5 gives none.
							float gap = txt.ᜆ().Right - prg.ᜉ().Right;
							double ratio = gap / prg.ᜆ();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}

							sb.Append(spaces.ToString());
						}

						prg.ᜀ(sb.ToString());
						prg.ᜀ(prg.ᜈ() + prevBackSpaces);
						if (prg.ᜊ() != SuperscriptStateEnum.Regular && frg != null)
						{
							prg.ᜀ(frg.ᜁ());
						}

						result.Add(prg);
					}

					earlierRun = null;
					prg = null;
					result.Add(txt);
					sb.Length = 0;
					prevBackSpaces = 0;
				}
			}
			else
			{
				// Only the first piece gets leading text, computed from startX and prepended to
				// that piece's own text.
				if (i == 0)
				{
					newText = frg.ᜀ(startX, spacing, ref netWidthExtend);
					if (newText.Length > 0)
					{
						frg.ᜀ(string.Concat(newText, frg.ᜃ()));
					}
				}

				if (prg != null)
				{
					sb.Append(prg.ᜃ());
					// Fill text is computed from prg.ᜌ() + prg.ᜄ().Width; its length is added to
					// prevBackSpaces so the closing run's count covers it.
					append = frg.ᜀ(prg.ᜌ() + prg.ᜄ().Width, spacing, ref netWidthExtend);
					prevBackSpaces += append.Length;
					if (append.Length > 0)
					{
						sb.Append(append);
					}

					// When frg.ᜀ(prg) is true, prg is not added and its text stays in sb for a
					// later run; otherwise prg gets the gathered text and is added.
					if (!frg.ᜀ((object)prg))
					{
						prg.ᜀ(sb.ToString());
						prg.ᜀ(prg.ᜈ() + prevBackSpaces);
						sb.Length = 0;
						prevBackSpaces = 0;
						if (prg.ᜊ() != SuperscriptStateEnum.Regular)
						{
							prg.ᜀ(frg.ᜁ());
						}

						result.Add(prg);
					}
				}
			}

			// earlierRun keeps the run before prg for the tail step after the loop.
			if (prg != null)
			{
				earlierRun = prg;
			}

			prg = frg;
		}

		// The last run is always added; if merged text is pending, it is joined with fill text
		// from earlierRun and prg's own text, with one extra count when the fill text equals
		// PdfNamedAction.b("", 15).
		if (prg != null)
		{
			if (sb.Length != 0 && earlierRun != null)
			{
				append = earlierRun.ᜀ(prg.ᜌ() + prg.ᜄ().Width, spacing, ref netWidthExtend);

				if (append == PdfNamedAction.b("", 15))
				{
					prevBackSpaces++;
				}

				prg.ᜀ(prg.ᜈ() + prevBackSpaces);
				prg.ᜀ(string.Concat(sb.ToString(), append, prg.ᜃ()));
			}

			result.Add(prg);
		}

		return result;
	}

	private ArrayList CollectSegments(bool parentIsPdfText)
	{
		// Left items become Superscript segments, right items Subscript and main sprỈ items
		// Regular; sprἘ items are kept as is and other types dropped, and sorting makes the order
		// of the groups irrelevant.
		ArrayList result = new ArrayList();
		if (hasLeftItems)
		{
			foreach (ElementWrapper dc in leftItems)
			{
				sprỈ bit = dc.ᜇ() as sprỈ;
				if (bit != null)
					result.Add(new LineSegment(bit, parentIsPdfText, SuperscriptStateEnum.Superscript));
			}
		}
		if (hasRightItems)
		{
			foreach (ElementWrapper dc in rightItems)
			{
				sprỈ bit = dc.ᜇ() as sprỈ;
				if (bit != null)
					result.Add(new LineSegment(bit, parentIsPdfText, SuperscriptStateEnum.Subscript));
			}
		}
		foreach (ElementWrapper dc in this)
		{
			sprỈ bit = dc.ᜇ() as sprỈ;
			if (bit != null)
				result.Add(new LineSegment(bit, parentIsPdfText, SuperscriptStateEnum.Regular));
			else
			{
				sprἘ other = dc.ᜇ() as sprἘ;
				if (other != null)
					result.Add(other);
			}
		}

		result.Sort(SegmentComparer);

		return result;
	}

	/// <summary>
	/// Collects the right and left items of this line
	/// </summary>
	internal sprᤥ Flatten()
	{
		// Returns right items then left items; the main items are not included.
		sprᤥ result = new sprᤥ();

		if (hasRightItems)
		{
			foreach (ElementWrapper row in rightItems)
			{
				result.ᜄ(row);
			}
		}

		if (hasLeftItems)
		{
			foreach (ElementWrapper row in leftItems)
			{
				result.ᜄ(row);
			}
		}

		return result;
	}

	/// <summary>
	/// Gets the text
	/// </summary>
	internal override string GetText()
	{
		string result;

		// With side groups present, all items are pooled, passed to sprỆ.ᜁ, concatenated, and "?"
		// is appended; otherwise the base text is used.
		if (hasRightItems | hasLeftItems)
		{
			ArrayList items = new ArrayList();

			for (int i = 0; i < this.ᜌ(); i++)
			{
				items.Add(this.ᜀ(i));
			}

			if (hasRightItems)
			{
				for (int i = 0; i < rightItems.ᜌ(); i++)
				{
					items.Add(rightItems.ᜀ(i));
				}
			}

			if (hasLeftItems)
			{
				for (int i = 0; i < leftItems.ᜌ(); i++)
				{
					items.Add(leftItems.ᜀ(i));
				}
			}

			sprỆ.ᜁ(items);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				sb.Append(((Element)items[i]).ᜋ());
			}

			sb.Append("?");
			result = sb.ToString();
		}
		else
			result = base.GetText();

		return result;
	}

	/// <summary>
	/// Gets the style
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			// Computed at most once until the next add resets style to Undefined.
			if (style == FontStyle.Undefined)
			{
				ComputeStyle();
			}

			return style;
		}
	}

	/// <summary>
	/// Gets or sets the position
	/// </summary>
	internal override PointF Location
	{
		get
		{
			PointF result;
			// Falls back to the first right item, then the first left item, and throws when the
			// line and both groups are empty.
			if (this.ᜌ() != 0)
			{
				result = base.Location;
			}
			else if (hasRightItems)
			{
				result = rightItems.ᜀ(0).ᜂ();
			}
			else if (hasLeftItems)
			{
				result = leftItems.ᜀ(0).ᜂ();
			}
			else
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 13));
			}

			return result;
		}
		set
		{
			// The offset comes from base.Location; for example, a base location of (10,20) and a
			// value of (15,18) give (5,-2), which is applied to the items, both groups and the
			// cached bounds without calling UpdateBounds.
			PointF offset = new PointF(
				value.X - base.Location.X,
				value.Y - base.Location.Y);
			ᜁ(offset);
			if (hasRightItems)
			{
				rightItems.ᜁ(offset);
			}
			if (hasLeftItems)
			{
				leftItems.ᜁ(offset);
			}

			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	internal bool HasRightItems
	{
		get
		{
			return hasRightItems;
		}
	}

	internal bool HasLeftItems
	{
		get
		{
			return hasLeftItems;
		}
	}
}
