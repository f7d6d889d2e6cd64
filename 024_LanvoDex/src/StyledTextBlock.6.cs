/*
 * Groups text fragments and text runs into one block that also holds two side lists: mainItems
 * become superscript runs and extraItems become subscript runs when the block is turned into runs.
 * Add flattens nested blocks, lists and sequences into these lists, and each successful add
 * recomputes the cached bounds, which grow upward for main items and downward for extra items.
 * BuildRuns sorts all pieces through CollectRuns and merges adjacent script runs into single
 * strings with padding for the gaps between them. GetText and GetFontStyle summarize the block's
 * content.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledTextBlock : ElementList
{
	/// <summary>
	/// Share of the total text length that a style must exceed in ComputeFontStyle to count as
	/// dominant. The static constructor sets it to 0.7.
	/// </summary>
	private static float StyleThreshold;

	/// <summary>
	/// Orders the mixed ScriptRun and TextRun list in CollectRuns. It is obtained from
	/// ScriptRun.ozz() in the static constructor.
	/// </summary>
	private static IComparer RunComparer;

	/// <summary>
	/// Set when the first item goes into mainItems and never cleared in this class. Every reader
	/// checks it before touching mainItems, which stays null until then.
	/// </summary>
	private bool hasMainItems;

	private bool hasExtraItems;

	/// <summary>
	/// Items that CollectRuns turns into superscript runs and that RecalculateBounds lets extend
	/// the top edge. AddToMainItems creates this list lazily.
	/// </summary>
	private ElementList mainItems;

	/// <summary>
	/// Items that become subscript runs and may extend the bottom edge. AddToExtraItems creates
	/// this list lazily.
	/// </summary>
	private ElementList extraItems;

	private RectangleF bounds;

	/// <summary>
	/// Cached result of ComputeFontStyle. Undefined marks it stale, so the constructors and each
	/// successful Add reset it to force recomputation on the next GetFontStyle.
	/// </summary>
	private FontStyle fontStyle;

	internal StyledTextBlock(ElementList source)
	{
		for (int i = 0; i < source.vpa(); i++)
		{
			// Each item goes through the Add override, so nested blocks, lists and sequences are
			// flattened and the bounds are recomputed.
			Add(source.__n5feceb66ffc86f38d952786c(i));
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(ItemList source)
	{
		foreach (IElement item in source)
		{
			Add(item.mmm());
			item.mmi();
			RecalculateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(ArrayList source)
		: base(source)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(TextFragment fragment)
		: base((TextElement)fragment)
	{
		RecalculateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal override void Draw(IRenderContext context)
	{
		base.kco(context);
		// Passes the whole block's bounds, and then each script list's bounds, to Painter.aibo,
		// each with its own Painter field. Extra items are handled before main items.
		Painter.aibo(context, GetBounds(), Painter.aibi);
		if (hasExtraItems)
		{
			extraItems.__n5feceb66ffc86f38d952786c(context);
			Painter.aibo(context, extraItems.__n7902699be42c8a8e46fbbb45(), Painter.aibj);
		}
		if (hasMainItems)
		{
			mainItems.__n5feceb66ffc86f38d952786c(context);
			Painter.aibo(context, mainItems.__n7902699be42c8a8e46fbbb45(), Painter.aibk);
		}
	}

	internal override bool Add(TextElement element)
	{
		bool result = true;
		// Fragments and runs are stored directly, and other element kinds are unpacked below. An
		// unrecognized kind makes Add return false without touching the bounds or the cached
		// style.
		if (element is TextFragment || element is TextRun)
		{
			base.Add(element);
		}
		else
		{
			StyledTextBlock block = element as StyledTextBlock;
			if (block != null)
			{
				// A nested block's plain items are re-added recursively. Its script items keep
				// their role by going into this block's own extra and main lists.
				for (int i = 0; i < block.vpa(); i++)
				{
					Add(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
				}
				if (block.hasExtraItems)
				{
					for (int i = 0; i < block.extraItems.vpa(); i++)
					{
						AddToExtraItems(block.extraItems.__n5feceb66ffc86f38d952786c(i));
					}
				}
				if (block.hasMainItems)
				{
					for (int i = 0; i < block.mainItems.vpa(); i++)
					{
						AddToMainItems(block.mainItems.__n5feceb66ffc86f38d952786c(i));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					// Lists and sequences are flattened item by item through mmm(), so any blocks
					// inside them are unpacked recursively as well.
					foreach (IElement item in list)
					{
						Add(item.mmm());
					}
				}
				else
				{
					ElementSequence sequence = element as ElementSequence;
					if (sequence != null)
					{
						foreach (IElement item in sequence)
						{
							Add(item.mmm());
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
	/// Unlike Add, this flattens a nested block completely: its plain, extra and main items all
	/// become main items here. Any element that is neither a TextFragment nor a StyledTextBlock
	/// throws InvalidOperationException, after hasMainItems is already set.
	/// </summary>
	internal void AddToMainItems(TextElement element)
	{
		hasMainItems = true;
		if (mainItems == null)
		{
			mainItems = new ElementList();
		}
		if (element is TextFragment)
		{
			mainItems.Add(element);
		}
		else
		{
			StyledTextBlock block = element as StyledTextBlock;
			if (block == null)
			{
				throw new InvalidOperationException();
			}
			for (int i = 0; i < block.vpa(); i++)
			{
				mainItems.Add(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
			}
			if (block.hasExtraItems)
			{
				for (int i = 0; i < block.extraItems.vpa(); i++)
				{
					mainItems.Add(block.extraItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (block.hasMainItems)
			{
				for (int i = 0; i < block.mainItems.vpa(); i++)
				{
					mainItems.Add(block.mainItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirror of AddToMainItems for the subscript list. A nested block's plain, extra and main
	/// items all become extra items, and other types throw InvalidOperationException.
	/// </summary>
	internal void AddToExtraItems(TextElement element)
	{
		hasExtraItems = true;
		if (extraItems == null)
		{
			extraItems = new ElementList();
		}
		if (element is TextFragment)
		{
			extraItems.Add(element);
		}
		else
		{
			StyledTextBlock block = element as StyledTextBlock;
			if (block == null)
			{
				throw new InvalidOperationException();
			}
			for (int i = 0; i < block.vpa(); i++)
			{
				extraItems.Add(((ElementList)block).__n5feceb66ffc86f38d952786c(i));
			}
			if (block.hasExtraItems)
			{
				for (int i = 0; i < block.extraItems.vpa(); i++)
				{
					extraItems.Add(block.extraItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (block.hasMainItems)
			{
				for (int i = 0; i < block.mainItems.vpa(); i++)
				{
					extraItems.Add(block.mainItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
		}
		RecalculateBounds();
	}

	private void RecalculateBounds()
	{
		// Starts from RectHelper.anmm() and only widens the rectangle. Main items may raise the
		// top and push either side out, and extra items may lower the bottom and push either side
		// out. So a main item never lowers the bottom, and an extra item never raises the top.
		base.__neb1e33e8a81b697b75855af6();
		bounds = RectHelper.anmm();
		if (hasMainItems)
		{
			for (int i = 0; i < mainItems.vpa(); i++)
			{
				if (bounds.Top > mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Top)
				{
					// Raising the top keeps the bottom fixed. With Y 100, height 20 and a main
					// item whose top is 92, the height becomes 28 and Y becomes 92, so the bottom
					// stays at 120.
					bounds.Height += bounds.Top - mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Top;
					bounds.Y = mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Y;
				}
				if (bounds.Left > mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Left)
				{
					// Moving the left edge out grows Width by the same amount, which keeps the
					// right edge in place.
					bounds.Width += bounds.Left - mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Left;
					bounds.X = mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().X;
				}
				if (bounds.Right < mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Right)
				{
					bounds.Width += mainItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Right - bounds.Right;
				}
			}
		}
		if (hasExtraItems)
		{
			for (int i = 0; i < extraItems.vpa(); i++)
			{
				if (bounds.Bottom < extraItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Bottom)
				{
					bounds.Height += extraItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Bottom - bounds.Bottom;
				}
				if (bounds.Left > extraItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Left)
				{
					bounds.Width += bounds.Left - extraItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Left;
					bounds.X = extraItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().X;
				}
				if (bounds.Right < extraItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Right)
				{
					bounds.Width += extraItems.__n5feceb66ffc86f38d952786c(i).__n7902699be42c8a8e46fbbb45().Right - bounds.Right;
				}
			}
		}
	}

	private void ComputeFontStyle()
	{
		// The shares hold the text length carrying Regular, Bold and Italic, in that order,
		// counted over the plain items only. One item can count toward several styles, because
		// each flag is tested separately.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < vpa(); i++)
		{
			if ((base.__n5feceb66ffc86f38d952786c(i).__n4a44dc15364204a80fe80e90() & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += base.__n5feceb66ffc86f38d952786c(i).__nf5ca38f748a1d6eaf726b8a4().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).__n4a44dc15364204a80fe80e90() & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += base.__n5feceb66ffc86f38d952786c(i).__nf5ca38f748a1d6eaf726b8a4().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).__n4a44dc15364204a80fe80e90() & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += base.__n5feceb66ffc86f38d952786c(i).__nf5ca38f748a1d6eaf726b8a4().Length;
			}
			totalLength += base.__n5feceb66ffc86f38d952786c(i).__nf5ca38f748a1d6eaf726b8a4().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// With no text, totalLength is 0 and every share becomes NaN. No comparison then
			// succeeds, so the style ends up Mixed.
			shares[i] /= totalLength;
		}
		bool dominant = false;
		for (int i = 0; i < 3; i++)
		{
			// Example: 10 bold-italic characters out of 12 give 0.83 for both flags, so Bold and
			// Italic are combined. Eight bold and four regular give 0.67 and 0.33, neither above
			// 0.7, so the result is Mixed.
			if (shares[i] > StyleThreshold)
			{
				switch (i)
				{
				case 0:
					fontStyle |= FontStyle.Regular;
					dominant = true;
					break;
				case 1:
					fontStyle |= FontStyle.Bold;
					dominant = true;
					break;
				case 2:
					fontStyle |= FontStyle.Italic;
					dominant = true;
					break;
				}
			}
		}
		if (!dominant)
		{
			fontStyle = FontStyle.Mixed;
		}
	}

	[SpecialName]
	internal override RectangleF GetBounds()
	{
		return bounds;
	}

	internal ArrayList BuildRuns(bool flag, RecognitionMode mode, float start, float spacing)
	{
		ArrayList result = new ArrayList();
		if (kdb())
		{
			return result;
		}
		// Consecutive ScriptRuns that run.ozz(current) accepts are merged. Their texts and the gap
		// strings between them collect in pending, and only the last run of such a chain is
		// emitted, carrying the whole text. extraLength counts the gap characters and is added to
		// that run's pab() value.
		ArrayList runs = CollectRuns(flag);
		StringBuilder pending = new StringBuilder(vpa());
		ScriptRun current = null;
		ScriptRun previous = null;
		int extraLength = 0;
		float offset = 0f;
		for (int index = 0; index < runs.Count; index++)
		{
			ScriptRun run = runs[index] as ScriptRun;
			if (run != null)
			{
				if (index == 0)
				{
					// Only the first sorted run gets the leading padding computed from start and
					// spacing, prefixed to its text. offset carries over by reference into later
					// gap computations.
					string prefix = run.ozz(start, spacing, ref offset);
					if (prefix.Length > 0)
					{
						run.ozz(prefix + run.pac());
					}
				}
				if (current != null)
				{
					pending.Append(current.pac());
					// The gap is measured from where current ends (pae() plus its width). It is
					// appended before knowing whether the runs merge, so a flushed run's text ends
					// with that gap.
					string gap = run.ozz(current.pae() + current.pal().Width, spacing, ref offset);
					extraLength += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// When the two runs cannot merge, current is finalized with the accumulated
					// text and emitted, and pending starts over empty. A non-regular current first
					// takes run.paa().
					if (!run.ozz((object)current))
					{
						current.ozz(pending.ToString());
						current.ozz(current.pab() + extraLength);
						pending.Length = 0;
						extraLength = 0;
						if (current.paf() != SuperscriptStateEnum.Regular)
						{
							current.ozz(run.paa());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				TextRun textRun = runs[index] as TextRun;
				if (textRun != null)
				{
					if (current != null)
					{
						pending.Append(current.pac());
						// The distance to the text run's right edge becomes spaces, using
						// current.pam() as the width of one space and rounding up only past 0.6.
						// Distance 25 with space 10 gives 2.5, hence 2 spaces; 27 gives 3 spaces;
						// 5 gives none.
						if (mode == RecognitionMode.Default)
						{
							StringBuilder spaces = new StringBuilder();
							float distance = textRun.__n7902699be42c8a8e46fbbb45().Right - current.paj().Right;
							float spaceSize = current.pam();
							double spaceCount = distance / spaceSize;
							if (spaceCount > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(spaceCount);
								int count = (spaceCount - whole > 0.6000000238418579) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.ozz(pending.ToString());
						current.ozz(current.pab() + extraLength);
						if (current.paf() != SuperscriptStateEnum.Regular)
						{
							current.ozz(run.paa());
						}
						result.Add(current);
					}
					// A text run always ends a script chain. It is emitted on its own after any
					// flushed script run, and all merge state is reset.
					previous = null;
					current = null;
					result.Add(textRun);
					pending.Length = 0;
					extraLength = 0;
				}
			}
			// After a TextRun, run is null here, so current becomes null and the next ScriptRun
			// starts a fresh chain.
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		if (current != null)
		{
			// A final run that closes a chain takes the pending text, one last gap and its own
			// text; otherwise it is emitted as is. The gap adds one to extraLength only when it
			// equals the string from PdfNamedAction.b.
			if (pending.Length != 0 && previous != null)
			{
				string gap = previous.ozz(current.pae() + current.pal().Width, spacing, ref offset);
				if (gap == PdfNamedAction.b("", 13))
				{
					extraLength++;
				}
				current.ozz(current.pab() + extraLength);
				current.ozz(pending.ToString() + gap + current.pac());
			}
			result.Add(current);
		}
		return result;
	}

	private ArrayList CollectRuns(bool flag)
	{
		ArrayList runs = new ArrayList();
		// Plain TextRuns are kept unchanged and any other element kind is dropped. The whole list
		// is then sorted with RunComparer.
		if (hasMainItems)
		{
			foreach (IElement item in mainItems)
			{
				TextFragment fragment = item.mmm() as TextFragment;
				if (fragment != null)
				{
					runs.Add(new ScriptRun(fragment, flag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasExtraItems)
		{
			foreach (IElement item in extraItems)
			{
				TextFragment fragment = item.mmm() as TextFragment;
				if (fragment != null)
				{
					runs.Add(new ScriptRun(fragment, flag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (IElement item in this)
		{
			TextFragment fragment = item.mmm() as TextFragment;
			if (fragment != null)
			{
				runs.Add(new ScriptRun(fragment, flag, SuperscriptStateEnum.Regular));
				continue;
			}
			TextRun textRun = item.mmm() as TextRun;
			if (textRun != null)
			{
				runs.Add(textRun);
			}
		}
		runs.Sort(RunComparer);
		return runs;
	}

	[SpecialName]
	internal ItemList GetItems()
	{
		// Returns only the script items, extra before main; the plain items are left out.
		ItemList items = new ItemList();
		if (hasExtraItems)
		{
			foreach (IElement item in extraItems)
			{
				items.Add(item);
			}
		}
		if (hasMainItems)
		{
			foreach (IElement item in mainItems)
			{
				items.Add(item);
			}
		}
		return items;
	}

	[SpecialName]
	internal override string GetText()
	{
		string result;
		// When script items exist, all three lists are merged, ordered by ElementSorter.acug,
		// concatenated and ended with a literal backslash-e marker. Otherwise the base text is
		// returned unchanged.
		if (hasExtraItems | hasMainItems)
		{
			ArrayList elements = new ArrayList();
			for (int i = 0; i < vpa(); i++)
			{
				elements.Add(base.__n5feceb66ffc86f38d952786c(i));
			}
			if (hasExtraItems)
			{
				for (int i = 0; i < extraItems.vpa(); i++)
				{
					elements.Add(extraItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			if (hasMainItems)
			{
				for (int i = 0; i < mainItems.vpa(); i++)
				{
					elements.Add(mainItems.__n5feceb66ffc86f38d952786c(i));
				}
			}
			ElementSorter.acug(elements);
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < elements.Count; i++)
			{
				builder.Append(((TextElement)elements[i]).__nf5ca38f748a1d6eaf726b8a4());
			}
			builder.Append("\\e");
			result = builder.ToString();
		}
		else
		{
			result = base.__nf5ca38f748a1d6eaf726b8a4();
		}
		return result;
	}

	[SpecialName]
	internal RectangleF GetLayoutBounds()
	{
		return voy();
	}

	[SpecialName]
	internal override FontStyle GetFontStyle()
	{
		if (fontStyle == FontStyle.Undefined)
		{
			ComputeFontStyle();
		}
		return fontStyle;
	}

	[SpecialName]
	internal override PointF GetLocation()
	{
		PointF result = new PointF();
		// The location comes from the plain items when there are any, otherwise from the first
		// extra item, then from the first main item. An empty block throws
		// InvalidOperationException.
		if (vpa() != 0)
		{
			result = base.__nd4735e3a265e16eee03f5971();
		}
		else if (hasExtraItems)
		{
			result = extraItems.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		else if (hasMainItems)
		{
			result = mainItems.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		else
		{
			throw new InvalidOperationException();
		}
		return result;
	}

	[SpecialName]
	internal override void SetLocation(PointF location)
	{
		// The shift is measured from the base location and applied to all three lists. The cached
		// bounds move by the same amount instead of being recomputed, so their size is kept.
		PointF shift = new PointF(location.X - base.__nd4735e3a265e16eee03f5971().X, location.Y - base.__nd4735e3a265e16eee03f5971().Y);
		vox(shift);
		if (hasExtraItems)
		{
			extraItems.vox(shift);
		}
		if (hasMainItems)
		{
			mainItems.vox(shift);
		}
		bounds.X += shift.X;
		bounds.Y += shift.Y;
	}

	[SpecialName]
	internal bool GetHasExtraItems()
	{
		return hasExtraItems;
	}

	[SpecialName]
	internal bool GetHasMainItems()
	{
		return hasMainItems;
	}

	static StyledTextBlock()
	{
		StyleThreshold = 0.7f;
		RunComparer = ScriptRun.ozz();
	}
}
