/*
 * Models a block of recognized text. Its main glyphs and runs live in the inherited TextLine, and
 * optional superscript and subscript TextLines are held beside it. Elements enter through the
 * constructors, AddElement, AddSuperscript and AddSubscript, which flatten nested blocks, lines
 * and groups into glyph and run members and then rebuild a cached rectangle that also covers the
 * script lines. A dominant font style is computed lazily from the main items and cached until the
 * next AddElement. SplitIntoFragments merges all three lines into one sorted sequence of
 * TextFragment objects and runs, grouping fragments by TextFragment's own join test and inserting
 * spacing text. Rendering, Description and both Anchor members handle the main line and the script
 * lines together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextBlock : TextLine
{
	/// <summary>
	/// Fraction of the main items' total description length that a style must exceed to be
	/// reported. Because it is above one half, two styles can both pass only when they are set on
	/// the same items, such as bold with italic.
	/// </summary>
	private static readonly float StyleThreshold = 0.7f;

	/// <summary>
	/// Ordering used by CollectFragments to sort script fragments, main fragments and runs into one
	/// sequence.
	/// </summary>
	private static readonly IComparer FragmentComparer = TextFragment.ᜀ();

	/// <summary>
	/// Set by AddSuperscript and never cleared here; every access to superscripts is guarded by it.
	/// </summary>
	private bool hasSuperscript;

	private bool hasSubscript;

	private TextLine superscripts;

	private TextLine subscripts;

	/// <summary>
	/// Cached rectangle built by RecalculateBounds, returned by Bounds() and shifted in place by
	/// the Anchor setter.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Cache for DominantFontStyle; Undefined means it must be recomputed, which constructors and
	/// successful AddElement calls force.
	/// </summary>
	private PageElement.FontStyle fontStyle;

	internal TextBlock(TextLine line)
	{
		for (int i = 0; i < line.ItemCount(); i++)
		{
			AddElement(line.ᜀ(i));
			RecalculateBounds();
		}

		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ElementCollection elements)
	{
		foreach (TextRun run in elements)
		{
			AddElement(run.ᜇ());
			run.ᜆ();
			RecalculateBounds();
		}

		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ArrayList elements)
		: base(elements)
	{
		RecalculateBounds();
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal TextBlock(GlyphElement glyph)
		: base(glyph)
	{
		RecalculateBounds();
		fontStyle = PageElement.FontStyle.Undefined;
	}

	internal override void Render(RenderContext context)
	{
		base.Render(context);
		// Paints the whole block's bounds, which include both script lines, then each script
		// line's own bounds with a separate painter value.
		ElementPainter.ᜀ(context, Bounds(), ElementPainter.tbe);
		if (hasSubscript)
		{
			subscripts.Render(context);
			ElementPainter.ᜀ(context, subscripts.Bounds(), ElementPainter.ᜁ);
		}
		if (hasSuperscript)
		{
			superscripts.Render(context);
			ElementPainter.ᜀ(context, superscripts.Bounds(), ElementPainter.ᜂ);
		}
	}

	/// <summary>
	/// Accepts glyphs and ITextRun items directly and flattens composite inputs. A nested
	/// TextBlock's main items, subscripts and superscripts go to the matching lines here, and
	/// TextLine or ElementGroup members are added one by one through their ᜇ() values. Any other
	/// type is rejected with false and leaves bounds and style untouched.
	/// </summary>
	internal override bool AddElement(spr⃛ element)
	{
		bool added = true;
		if (element is GlyphElement || element is ITextRun)
		{
			base.AddElement(element);
		}
		else if (element is TextBlock block)
		{
			for (int i = 0; i < block.ItemCount(); i++)
			{
				AddElement(block.ᜀ(i));
			}
			if (block.hasSubscript)
			{
				for (int j = 0; j < block.subscripts.ItemCount(); j++)
				{
					AddSubscript(block.subscripts.ᜀ(j));
				}
			}
			if (block.hasSuperscript)
			{
				for (int k = 0; k < block.superscripts.ItemCount(); k++)
				{
					AddSuperscript(block.superscripts.ᜀ(k));
				}
			}
		}
		else if (element is TextLine line)
		{
			foreach (TextRun run in line)
			{
				AddElement(run.ᜇ());
			}
		}
		else if (element is ElementGroup group)
		{
			foreach (TextRun run in group)
			{
				AddElement(run.ᜇ());
			}
		}
		else
		{
			added = false;
		}
		// New main items change both the extent and the style mix, so the rectangle is rebuilt and
		// the style cache is reset for lazy recomputation.
		if (added)
		{
			RecalculateBounds();
			fontStyle = PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Creates the line on first use. A glyph is added as is, and a TextBlock is flattened, with
	/// its main items, subscripts and superscripts all going into this superscript line; any other
	/// type throws. The style cache is left alone because ComputeDominantStyle reads only main
	/// items.
	/// </summary>
	internal void AddSuperscript(spr⃛ element)
	{
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new TextLine();
		}
		if (element is GlyphElement)
		{
			superscripts.AddElement(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("无法将ImageOCRResult与(" + element.GetType().FullName + ")合并");
			}
			for (int i = 0; i < block.ItemCount(); i++)
			{
				superscripts.AddElement(block.ᜀ(i));
			}
			if (block.hasSubscript)
			{
				for (int j = 0; j < block.subscripts.ItemCount(); j++)
				{
					superscripts.AddElement(block.subscripts.ᜀ(j));
				}
			}
			if (block.hasSuperscript)
			{
				for (int k = 0; k < block.superscripts.ItemCount(); k++)
				{
					superscripts.AddElement(block.superscripts.ᜀ(k));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirror of AddSuperscript for the subscript line, with the same flattening and the same
	/// exception for types other than GlyphElement and TextBlock.
	/// </summary>
	internal void AddSubscript(spr⃛ element)
	{
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new TextLine();
		}
		if (element is GlyphElement)
		{
			subscripts.AddElement(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("无法将ImageOCRResult与(" + element.GetType().FullName + ")合并");
			}
			for (int i = 0; i < block.ItemCount(); i++)
			{
				subscripts.AddElement(block.ᜀ(i));
			}
			if (block.hasSubscript)
			{
				for (int j = 0; j < block.subscripts.ItemCount(); j++)
				{
					subscripts.AddElement(block.subscripts.ᜀ(j));
				}
			}
			if (block.hasSuperscript)
			{
				for (int k = 0; k < block.superscripts.ItemCount(); k++)
				{
					subscripts.AddElement(block.superscripts.ᜀ(k));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Starts from the rectangle RectangleHelper.ᜌ() returns and widens it: superscripts may push
	/// the left, top and right edges, and subscripts the left, bottom and right edges. Example:
	/// bounds X=10, Width=50 and a superscript from X=5 to Right=70 give X=5 and Width=55, then
	/// Width=65, so the right edge reaches 70.
	/// </summary>
	private void RecalculateBounds()
	{
		base.InvalidateLayout();
		bounds = RectangleHelper.ᜌ();
		if (hasSuperscript)
		{
			for (int i = 0; i < superscripts.ItemCount(); i++)
			{
				if (superscripts.ᜀ(i).Bounds().X < bounds.X)
				{
					bounds.Width = bounds.Width + (bounds.X - superscripts.ᜀ(i).Bounds().X);
					bounds.X = superscripts.ᜀ(i).Bounds().X;
				}
				if (superscripts.ᜀ(i).Bounds().Y < bounds.Y)
				{
					bounds.Height = bounds.Height + (bounds.Y - superscripts.ᜀ(i).Bounds().Y);
					bounds.Y = superscripts.ᜀ(i).Bounds().Y;
				}
				if (superscripts.ᜀ(i).Bounds().Right > bounds.Right)
				{
					bounds.Width = bounds.Width + (superscripts.ᜀ(i).Bounds().Right - bounds.Right);
				}
			}
		}
		if (hasSubscript)
		{
			for (int j = 0; j < subscripts.ItemCount(); j++)
			{
				if (subscripts.ᜀ(j).Bounds().X < bounds.X)
				{
					bounds.Width = bounds.Width + (bounds.X - subscripts.ᜀ(j).Bounds().X);
					bounds.X = subscripts.ᜀ(j).Bounds().X;
				}
				if (subscripts.ᜀ(j).Bounds().Bottom > bounds.Bottom)
				{
					bounds.Height = bounds.Height + (subscripts.ᜀ(j).Bounds().Bottom - bounds.Bottom);
				}
				if (subscripts.ᜀ(j).Bounds().Right > bounds.Right)
				{
					bounds.Width = bounds.Width + (subscripts.ᜀ(j).Bounds().Right - bounds.Right);
				}
			}
		}
	}

	/// <summary>
	/// Sums the description lengths of main items per style flag, divides by the total, and ORs in
	/// each flag whose share exceeds StyleThreshold; if none does, the result is Mixed. Example:
	/// lengths 8 bold and 2 regular give shares of 0.8 and 0.2, so only Bold is set. With no items
	/// or only empty descriptions, 0/0 gives NaN, no comparison passes, and the result is Mixed.
	/// </summary>
	private void ComputeDominantStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int j = 0; j < ItemCount(); j++)
		{
			if ((ᜀ(j).DominantFontStyle() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
			{
				shares[0] += ᜀ(j).Description().Length;
			}
			if ((ᜀ(j).DominantFontStyle() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
			{
				shares[1] += ᜀ(j).Description().Length;
			}
			if ((ᜀ(j).DominantFontStyle() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
			{
				shares[2] += ᜀ(j).Description().Length;
			}
			totalLength += ᜀ(j).Description().Length;
		}
		for (int k = 0; k < 3; k++)
		{
			shares[k] /= totalLength;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			if (shares[i] > StyleThreshold)
			{
				switch (i)
				{
				case 0:
					fontStyle |= PageElement.FontStyle.Regular;
					found = true;
					break;
				case 1:
					fontStyle |= PageElement.FontStyle.Bold;
					found = true;
					break;
				case 2:
					fontStyle |= PageElement.FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			fontStyle = PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Returns an empty list when AllRowsPopulated() is true. Otherwise it walks the sorted
	/// fragments, keeping the pending fragment in current and the joined text in the buffer. Text
	/// is flushed onto a fragment when the next one fails fragment.ᜀ(current) or when an ITextRun
	/// interrupts, and the last pending fragment is flushed after the loop.
	/// </summary>
	internal ArrayList SplitIntoFragments(bool option, RecognitionMode mode, float startX, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (AllRowsPopulated())
		{
			return result;
		}
		ArrayList fragments = CollectFragments(option);
		StringBuilder text = new StringBuilder(ItemCount());
		TextFragment current = null;
		TextFragment previous = null;
		int inserted = 0;
		float position = 0f;
		for (int index = 0; index < fragments.Count; index++)
		{
			TextFragment fragment = fragments[index] as TextFragment;
			if (fragment != null)
			{
				if (index == 0)
				{
					// Only the first fragment gets leading text computed from startX, which is
					// prepended to its ᜊ() value.
					string leading = fragment.ᜀ(startX, spaceWidth, ref position);
					if (leading.Length > 0)
					{
						fragment.ᜀ(leading + fragment.ᜊ());
					}
				}
				if (current != null)
				{
					text.Append(current.ᜊ());
					// The gap is measured from current's right end, current.ᜌ() plus its ᜋ()
					// width. Its length is counted in inserted so the flush can add it to
					// current's ᜅ() value.
					string gap = fragment.ᜀ(current.ᜌ() + current.ᜋ().Width, spaceWidth, ref position);
					inserted += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					// A failed join test closes the chain: current takes the buffered text and is
					// emitted, and the buffer and count restart.
					if (!fragment.ᜀ(current))
					{
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜅ() + inserted);
						text.Length = 0;
						inserted = 0;
						if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				ITextRun run = fragments[index] as ITextRun;
				if (run != null)
				{
					if (current != null)
					{
						text.Append(current.ᜊ());
						// In the default mode, spaces are padded in proportion to the distance
						// from current's right edge to the run's right edge, measured in units of
						// current.ᜆ(). Example: a ratio of 2.7 gives 2 whole spaces plus one for
						// the 0.7 remainder, so 3; 2.5 gives 2; 0.5 gives none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder padding = new StringBuilder();
							double ratio = (run.ᜇ().Right - current.ᜋ().Right) / current.ᜆ();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int s = 0; s < count; s++)
								{
									padding.Append(' ');
								}
							}
							text.Append(padding.ToString());
						}
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜅ() + inserted);
						if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
					// A run breaks any chain: it is emitted in order, and both current and
					// previous are cleared.
					previous = null;
					current = null;
					result.Add(run);
					text.Length = 0;
					inserted = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// Runs leave fragment null here, so current is null after a run.
			current = fragment;
		}
		if (current != null)
		{
			// When joined text is pending, a tail computed by previous from current's right end
			// goes between the buffer and current's own text, and an empty tail still counts as
			// one inserted character.
			if (text.Length != 0 && previous != null)
			{
				string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref position);
				if (tail == "")
				{
					inserted++;
				}
				current.ᜀ(current.ᜅ() + inserted);
				current.ᜀ(text.ToString() + tail + current.ᜊ());
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Superscript and subscript glyphs become fragments tagged with their state, and main glyphs
	/// are tagged Regular. Main ITextRun items pass through unchanged, while non-glyph items in the
	/// script lines are dropped before sorting.
	/// </summary>
	private ArrayList CollectFragments(bool option)
	{
		ArrayList arrayList = new ArrayList();
		if (hasSuperscript)
		{
			foreach (TextRun item in superscripts)
			{
				GlyphElement glyph = item.ᜇ() as GlyphElement;
				if (glyph != null)
				{
					arrayList.Add(new TextFragment(glyph, option, PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscript)
		{
			foreach (TextRun item in subscripts)
			{
				GlyphElement glyph = item.ᜇ() as GlyphElement;
				if (glyph != null)
				{
					arrayList.Add(new TextFragment(glyph, option, PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (TextRun item in this)
		{
			GlyphElement glyph = item.ᜇ() as GlyphElement;
			if (glyph != null)
			{
				arrayList.Add(new TextFragment(glyph, option, PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				ITextRun run = item.ᜇ() as ITextRun;
				if (run != null)
				{
					arrayList.Add(run);
				}
			}
		}
		arrayList.Sort(FragmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns only the subscript runs followed by the superscript runs; main items are not
	/// included.
	/// </summary>
	internal ElementCollection AllElements()
	{
		ElementCollection r = new ElementCollection();
		if (hasSubscript)
		{
			foreach (TextRun run in subscripts)
			{
				r.ᜄ(run);
			}
		}
		if (hasSuperscript)
		{
			foreach (TextRun run in superscripts)
			{
				r.ᜄ(run);
			}
		}
		return r;
	}

	/// <summary>
	/// With script lines present, the items of all three lines are pooled, ordered by LineSorter.ᜁ,
	/// and their descriptions concatenated in that order.
	/// </summary>
	internal override string Description()
	{
		if (!hasSuperscript && !hasSubscript)
		{
			return base.Description();
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < ItemCount(); i++)
		{
			arrayList.Add(ᜀ(i));
		}
		if (hasSubscript)
		{
			for (int k = 0; k < subscripts.ItemCount(); k++)
			{
				arrayList.Add(subscripts.ᜀ(k));
			}
		}
		if (hasSuperscript)
		{
			for (int j = 0; j < superscripts.ItemCount(); j++)
			{
				arrayList.Add(superscripts.ᜀ(j));
			}
		}
		LineSorter.ᜁ(arrayList);
		StringBuilder stringBuilder = new StringBuilder();
		for (int l = 0; l < arrayList.Count; l++)
		{
			stringBuilder.Append(((spr⃛)arrayList[l]).Description());
		}
		stringBuilder.Append("");
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns the base class value, whereas Bounds() returns the cached rectangle that includes
	/// the script lines.
	/// </summary>
	internal RectangleF ContentBounds()
	{
		return base.ContentBounds();
	}

	/// <summary>
	/// Lazily computed and cached until a constructor or AddElement resets it to Undefined.
	/// </summary>
	internal override PageElement.FontStyle DominantFontStyle()
	{
		if (fontStyle == PageElement.FontStyle.Undefined)
		{
			ComputeDominantStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Uses the main line's anchor when it has items, else the first subscript's, else the first
	/// superscript's, and throws InvalidOperationException when neither script flag is set.
	/// </summary>
	internal override PointF Anchor()
	{
		int num = 17;
		if (ItemCount() > 0)
		{
			return base.Anchor();
		}
		if (hasSubscript)
		{
			return subscripts.ᜀ(0).Anchor();
		}
		if (hasSuperscript)
		{
			return superscripts.ᜀ(0).Anchor();
		}
		throw new InvalidOperationException("" + num);
	}

	/// <summary>
	/// Moves the block so the main line's anchor lands on the given point, shifting all three lines
	/// by the same offset and translating the cached bounds instead of recomputing them. Example:
	/// moving an anchor at (10,20) to (15,18) gives an offset of (5,-2).
	/// </summary>
	internal override void Anchor(PointF anchor)
	{
		PointF offset = new PointF(anchor.X - base.Anchor().X, anchor.Y - base.Anchor().Y);
		Offset(offset);
		if (hasSubscript)
		{
			subscripts.Offset(offset);
		}
		if (hasSuperscript)
		{
			superscripts.Offset(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool HasSubscript()
	{
		return hasSubscript;
	}

	internal bool HasSuperscript()
	{
		return hasSuperscript;
	}
}
