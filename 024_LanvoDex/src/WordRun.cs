/*
 * Groups positioned page characters and text pieces into one word-like run, keeping superscript
 * and subscript items in their own lists beside the main elements. The constructors, TryAppend and
 * the two Set methods flatten nested runs and lists into single items, and the cached bounds are
 * refreshed after each change. TryAppend also resets the cached font style, so the Style getter
 * recomputes it on demand. BreakIntoWords sorts all items into WordBox and TextPiece entries,
 * merges neighbouring boxes and inserts spacing derived from the gaps between them. Text, Offset
 * and Render treat main, superscript and subscript items together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class WordRun : ElementList
{
	/// <summary>
	/// Minimum share of characters a style must exceed to count as the run's style, set to 0.7 in
	/// the static constructor.
	/// </summary>
	private static float styleThreshold;
	/// <summary>
	/// Orders the mixed WordBox and TextPiece entries built by CollectWords.
	/// </summary>
	private static IComparer wordComparer;

	/// <summary>
	/// Cached style; the Undefined value means it must be recomputed by the Style getter.
	/// </summary>
	private FontStyle fontStyle;
	/// <summary>
	/// These flags are set by the Set methods and no code here clears them, so once true the
	/// matching list is always non-null.
	/// </summary>
	private bool hasSuperscript;
	private bool hasSubscript;
	/// <summary>
	/// Created lazily on the first SetSuperscripts call; likewise for subscripts.
	/// </summary>
	private ElementList superscripts;
	private ElementList subscripts;
	/// <summary>
	/// Cached box returned by Bounds; it is rebuilt by RecalculateBounds and shifted in place by
	/// the Offset setter.
	/// </summary>
	private RectangleF bounds;

	internal WordRun(ElementList elements)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			((IElementSink)this).TryAppend(elements.GetItem(i));
			// Bounds are rebuilt after every single item, so each append sees the current box.
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal WordRun(FragmentList fragments)
	{
		foreach (Fragment fragment in fragments)
		{
			((IElementSink)this).TryAppend(fragment.Element);
			// Each fragment is released right after its element has been taken over.
			fragment.Release();
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal WordRun(ArrayList elements) : base(elements)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal WordRun(CharElement character) : base(character)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	static WordRun()
	{
		styleThreshold = 0.7f;
		wordComparer = WordBox.CreateComparer();
	}

	/// <summary>
	/// Draws the main items with a frame around the whole run, then each script list with its own
	/// frame and pen.
	/// </summary>
	internal override void Render(RenderTarget target)
	{
		base.Render(target);
		RenderHelper.DrawFrame(target, Bounds, RenderHelper.WordPen);
		if (hasSubscript)
		{
			subscripts.Render(target);
			RenderHelper.DrawFrame(target, subscripts.Bounds, RenderHelper.SubscriptPen);
		}
		if (hasSuperscript)
		{
			superscripts.Render(target);
			RenderHelper.DrawFrame(target, superscripts.Bounds, RenderHelper.SuperscriptPen);
		}
	}

	/// <summary>
	/// Returns false and leaves the run untouched for any type it does not know. CharElement and
	/// TextPiece are stored directly. Containers are flattened one item at a time through the sink
	/// interface.
	/// </summary>
	internal override bool TryAppend(PageItem element)
	{
		bool appended = true;
		if (element is CharElement || element is TextPiece)
		{
			base.TryAppend(element);
		}
		else
		{
			// The WordRun test comes before the ElementList test because a WordRun is also an
			// ElementList; reversing them would drop the other run's scripts.
			WordRun run = element as WordRun;
			if (run != null)
			{
				for (int i = 0; i < run.Count; i++)
				{
					((IElementSink)this).TryAppend(run.GetItem(i));
				}
				if (run.hasSubscript)
				{
					for (int i = 0; i < run.subscripts.Count; i++)
					{
						SetSubscripts(run.subscripts.GetItem(i));
					}
				}
				if (run.hasSuperscript)
				{
					for (int i = 0; i < run.superscripts.Count; i++)
					{
						SetSuperscripts(run.superscripts.GetItem(i));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (Fragment fragment in list)
					{
						((IElementSink)this).TryAppend(fragment.Element);
					}
				}
				else
				{
					ItemGroup group = element as ItemGroup;
					if (group != null)
					{
						foreach (Fragment fragment in group)
						{
							((IElementSink)this).TryAppend(fragment.Element);
						}
					}
					else
					{
						// Only here is nothing changed, so the bounds refresh and the style reset
						// below are skipped.
						appended = false;
					}
				}
			}
		}
		if (appended)
		{
			RecalculateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return appended;
	}

	/// <summary>
	/// Accepts a character or a whole run, and throws for anything else. A run is flattened
	/// completely, so its main, subscript and superscript items all become superscripts of this
	/// run. The style cache is not reset here.
	/// </summary>
	internal void SetSuperscripts(PageItem element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (element is CharElement)
		{
			((IElementSink)superscripts).TryAppend(element);
		}
		else
		{
			if (!(element is WordRun))
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 17));
			}
			WordRun run = (WordRun)element;
			for (int i = 0; i < run.Count; i++)
			{
				((IElementSink)superscripts).TryAppend(run.GetItem(i));
			}
			if (run.hasSubscript)
			{
				for (int i = 0; i < run.subscripts.Count; i++)
				{
					((IElementSink)superscripts).TryAppend(run.subscripts.GetItem(i));
				}
			}
			if (run.hasSuperscript)
			{
				for (int i = 0; i < run.superscripts.Count; i++)
				{
					((IElementSink)superscripts).TryAppend(run.superscripts.GetItem(i));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirror of SetSuperscripts for the subscript list; all of a given run's items become
	/// subscripts.
	/// </summary>
	internal void SetSubscripts(PageItem element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (element is CharElement)
		{
			((IElementSink)subscripts).TryAppend(element);
		}
		else
		{
			if (!(element is WordRun))
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 14));
			}
			WordRun run = (WordRun)element;
			for (int i = 0; i < run.Count; i++)
			{
				((IElementSink)subscripts).TryAppend(run.GetItem(i));
			}
			if (run.hasSubscript)
			{
				for (int i = 0; i < run.subscripts.Count; i++)
				{
					((IElementSink)subscripts).TryAppend(run.subscripts.GetItem(i));
				}
			}
			if (run.hasSuperscript)
			{
				for (int i = 0; i < run.superscripts.Count; i++)
				{
					((IElementSink)subscripts).TryAppend(run.superscripts.GetItem(i));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// The main list updates its own bounds. The cached box then starts from
	/// RectHelper.CreateEmpty() and is widened by the script boxes: superscripts can only move its
	/// top, left and right edges, subscripts its bottom, left and right edges.
	/// </summary>
	private void RecalculateBounds()
	{
		base.UpdateBounds();
		bounds = RectHelper.CreateEmpty();
		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.Count; i++)
			{
				RectangleF part = superscripts.GetItem(i).Bounds;
				if (bounds.Top > part.Top)
				{
					// Moving the top up by d grows the height by d, so the bottom edge stays
					// fixed; for example, a top of 10 and a part top of 6 add 4 to the height.
					bounds.Height += bounds.Top - part.Top;
					bounds.Y = part.Y;
				}
				if (bounds.Left > part.Left)
				{
					bounds.Width += bounds.Left - part.Left;
					bounds.X = part.X;
				}
				if (bounds.Right < part.Right)
				{
					bounds.Width += part.Right - bounds.Right;
				}
			}
		}
		if (hasSubscript)
		{
			for (int i = 0; i < subscripts.Count; i++)
			{
				RectangleF part = subscripts.GetItem(i).Bounds;
				if (bounds.Bottom < part.Bottom)
				{
					bounds.Height += part.Bottom - bounds.Bottom;
				}
				if (bounds.Left > part.Left)
				{
					bounds.Width += bounds.Left - part.Left;
					bounds.X = part.X;
				}
				if (bounds.Right < part.Right)
				{
					bounds.Width += part.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Counts the characters of each main item under each of three styles and divides by the total.
	/// For example, 10 characters with 10 regular and 8 bold give 1.0 and 0.8, both above 0.7, so
	/// the result is Regular|Bold. If no share passes, the result is Mixed, as it is with zero
	/// characters, since 0/0 gives NaN and NaN &gt; 0.7 is false.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < Count; i++)
		{
			PageItem item = GetItem(i);
			if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += item.Text.Length;
			}
			if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += item.Text.Length;
			}
			if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += item.Text.Length;
			}
			total += item.Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			shares[i] /= total;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (!(shares[i] > styleThreshold))
			{
				continue;
			}
			switch (i)
			{
				case 0:
					// Flags are OR-ed in, so several styles can pass the threshold together.
					fontStyle |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					found = true;
					break;
			}
		}
		if (!found)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get { return bounds; }
	}

	/// <summary>
	/// Returns an empty list for an empty run. Otherwise it walks the sorted items, accumulating
	/// merged word text in pending and the count of inserted gap characters in added. A word is
	/// flushed when a TextPiece follows or TryMerge fails. carry is shared by every GapText call of
	/// the run.
	/// </summary>
	internal ArrayList BreakIntoWords(bool splitAll, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty)
		{
			return result;
		}
		ArrayList items = CollectWords(splitAll);
		StringBuilder pending = new StringBuilder(Count);
		WordBox current = null;
		WordBox previous = null;
		int added = 0;
		float carry = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			WordBox word = items[index] as WordBox;
			if (word == null)
			{
				TextPiece piece = items[index] as TextPiece;
				if (piece != null)
				{
					if (current != null)
					{
						pending.Append(current.Text);
						// Spaces before a text piece are estimated only for the default
						// recognition mode.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float gap = piece.Bounds.Right - current.Bounds.Right;
							float charWidth = current.CharWidth;
							double ratio = gap / charWidth;
							// The ratio of gap to character width gives the number of spaces,
							// rounded up only when the fraction exceeds 0.6. A gap of 25 at width
							// 10 gives ratio 2.5 and 2 spaces; 27 gives 3; 5 gives none.
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.Text = pending.ToString();
						current.CharCount = current.CharCount + added;
						if (current.State != SuperscriptStateEnum.Regular)
						{
							current.Anchor = word.Anchor;
						}
						result.Add(current);
					}
					// A text piece ends the word chain, so all accumulators restart for the next
					// word.
					previous = null;
					current = null;
					result.Add(piece);
					pending.Length = 0;
					added = 0;
				}
			}
			else
			{
				// Only the first item gets leading gap text measured from startX.
				if (index == 0)
				{
					string lead = word.GapText(startX, spaceWidth, ref carry);
					if (lead.Length > 0)
					{
						word.Text = string.Concat(lead, word.Text);
					}
				}
				if (current != null)
				{
					pending.Append(current.Text);
					// The gap is measured from the right edge of the previous box to this word.
					string gapText = word.GapText(current.X + current.Bounds.Width, spaceWidth, ref carry);
					added += gapText.Length;
					if (gapText.Length > 0)
					{
						pending.Append(gapText);
					}
					// On a successful merge the pending text keeps growing and this word becomes
					// current; on failure the previous box is closed with the text gathered so
					// far.
					if (!word.TryMerge(current))
					{
						current.Text = pending.ToString();
						current.CharCount = current.CharCount + added;
						pending.Length = 0;
						added = 0;
						if (current.State != SuperscriptStateEnum.Regular)
						{
							current.Anchor = word.Anchor;
						}
						result.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = word;
		}
		// A null current means the last item was a text piece, or there were no items, and
		// everything is already in the result.
		if (current == null)
		{
			return result;
		}
		// Text still pending from merged boxes is joined in front of the last word, with the gap
		// text from the preceding box placed between them.
		if (pending.Length != 0 && previous != null)
		{
			string tail = previous.GapText(current.X + current.Size.Width, spaceWidth, ref carry);
			if (tail == PdfNamedAction.DecodeString("", 8))
			{
				added++;
			}
			current.CharCount = current.CharCount + added;
			current.Text = string.Concat(pending.ToString(), tail, current.Text);
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Superscript and subscript characters become boxes tagged with their state; non-character
	/// script items are skipped. Main characters become Regular boxes and text pieces are kept as
	/// they are. The final order comes only from the comparer.
	/// </summary>
	private ArrayList CollectWords(bool splitAll)
	{
		ArrayList words = new ArrayList();
		if (hasSuperscript)
		{
			foreach (Fragment fragment in superscripts)
			{
				CharElement character = fragment.Element as CharElement;
				if (character != null)
				{
					words.Add(new WordBox(character, splitAll, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (Fragment fragment in subscripts)
			{
				CharElement character = fragment.Element as CharElement;
				if (character != null)
				{
					words.Add(new WordBox(character, splitAll, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (Fragment fragment in this)
		{
			CharElement character = fragment.Element as CharElement;
			if (character != null)
			{
				words.Add(new WordBox(character, splitAll, SuperscriptStateEnum.Regular));
			}
			else
			{
				TextPiece piece = fragment.Element as TextPiece;
				if (piece != null)
				{
					words.Add(piece);
				}
			}
		}
		words.Sort(wordComparer);
		return words;
	}

	/// <summary>
	/// Only the script fragments are returned, subscripts first; the main items are not included.
	/// </summary>
	internal FragmentList Elements
	{
		get
		{
			FragmentList fragments = new FragmentList();
			if (hasSubscript)
			{
				foreach (Fragment fragment in subscripts)
				{
					fragments.Add(fragment);
				}
			}
			if (hasSuperscript)
			{
				foreach (Fragment fragment in superscripts)
				{
					fragments.Add(fragment);
				}
			}
			return fragments;
		}
	}

	/// <summary>
	/// Without scripts this is the base text. Otherwise the main and script items are sorted by
	/// position so that script characters land where they appear on the page, and a fixed suffix is
	/// appended.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (!(hasSubscript | hasSuperscript))
			{
				return base.Text;
			}
			ArrayList items = new ArrayList();
			for (int i = 0; i < Count; i++)
			{
				items.Add(GetItem(i));
			}
			if (hasSubscript)
			{
				for (int i = 0; i < subscripts.Count; i++)
				{
					items.Add(subscripts.GetItem(i));
				}
			}
			if (hasSuperscript)
			{
				for (int i = 0; i < superscripts.Count; i++)
				{
					items.Add(superscripts.GetItem(i));
				}
			}
			Layouter.SortByPosition(items);
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				text.Append(((PageItem)items[i]).Text);
			}
			text.Append(PdfNamedAction.DecodeString("", 0));
			return text.ToString();
		}
	}

	/// <summary>
	/// Exposes the main list's layout bounds unchanged, unlike Bounds, which returns the cached
	/// field.
	/// </summary>
	internal new RectangleF LayoutBounds
	{
		get { return base.LayoutBounds; }
	}

	/// <summary>
	/// Computed lazily: TryAppend and the constructors reset the cache to Undefined.
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (fontStyle == FontStyle.Undefined)
			{
				ComputeFontStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// The getter falls back to the first subscript, then the first superscript, when the main list
	/// is empty, and throws if there is no item at all.
	/// </summary>
	internal override PointF Offset
	{
		get
		{
			if (Count != 0)
			{
				return base.Offset;
			}
			if (hasSubscript)
			{
				return subscripts.GetItem(0).Offset;
			}
			if (hasSuperscript)
			{
				return superscripts.GetItem(0).Offset;
			}
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 4));
		}
		set
		{
			// The shift is taken from the main list's offset and applied equally to all three
			// lists, so the scripts keep their position relative to the main items.
			PointF delta = new PointF(value.X - base.Offset.X, value.Y - base.Offset.Y);
			Translate(delta);
			if (hasSubscript)
			{
				subscripts.Translate(delta);
			}
			if (hasSuperscript)
			{
				superscripts.Translate(delta);
			}
			// The cached box is moved by the same delta instead of being recomputed.
			bounds.X += delta.X;
			bounds.Y += delta.Y;
		}
	}

	internal bool HasSubscript
	{
		get { return hasSubscript; }
	}

	internal bool HasSuperscript
	{
		get { return hasSuperscript; }
	}
}
