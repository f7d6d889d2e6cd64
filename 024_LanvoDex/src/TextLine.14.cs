/*
 * Assembles a text line from boxes, item lists, element lists or single runs, and keeps three
 * collections: the main elements, a side part mve filled by AddToLeft (flag mvd) and a side part
 * mvf filled by AddToRight (flag ᜅ). RecalculateBounds rebuilds the cached rectangle mvg from the
 * main elements and both side parts, and Bounds returns that cache. The constructors and
 * AddElement reset the cached style ᜉ to Undefined, and Style recomputes it lazily from
 * text-length shares. SplitRuns tags each run by the collection it came from, sorts them, joins
 * neighbouring runs with gap strings, and keeps sprἝ elements as separate entries in the output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : sprṅ
{
	/// <summary>
	/// Copies each element of the box into the main collection and rebuilds the bounds after every
	/// copy, so mvg always covers the elements added so far.
	/// </summary>
	internal TextLine(sprṅ box)
	{
		for (int i = 0; i < box.ᜌ(); i++)
		{
			((IElementCollection)this).ᜀ(box.ᜀ(i));
			RecalculateBounds();
		}
		ᜉ = FontStyle.Undefined;
	}

	/// <summary>
	/// Walks the items by hand, adding each item's ᜇ() result and then calling ᜆ() on the item
	/// before the bounds are rebuilt; the finally block disposes the enumerator the same way a
	/// foreach would.
	/// </summary>
	internal TextLine(sprᤫ items)
	{
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementItem item = (ElementItem)enumerator.Current;
				((IElementCollection)this).ᜀ(item.ᜇ());
				item.ᜆ();
				RecalculateBounds();
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		ᜉ = FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements)
		: base(elements)
	{
		RecalculateBounds();
		ᜉ = FontStyle.Undefined;
	}

	internal TextLine(sprọ run)
		: base((sprῴ)run)
	{
		RecalculateBounds();
		ᜉ = FontStyle.Undefined;
	}

	/// <summary>
	/// Renders the main part with the mgv marker over the whole Bounds, then each existing side
	/// part with its own marker over that part's own bounds.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		spr᪹.ᜀ(context, Bounds, spr᪹.mgv);
		if (ᜅ)
		{
			mvf.Render(context);
			spr᪹.ᜀ(context, mvf.Bounds, spr᪹.ᜁ);
		}
		if (mvd)
		{
			mve.Render(context);
			spr᪹.ᜀ(context, mve.Bounds, spr᪹.ᜂ);
		}
	}

	/// <summary>
	/// Runs and sprἝ elements go straight to the base collection. A TextLine is merged part by
	/// part: its main elements join this main part, its mvf elements go through AddToRight and its
	/// mve elements through AddToLeft. Any other type of element returns false and leaves the
	/// bounds and style untouched.
	/// </summary>
	internal override bool AddElement(sprῴ element)
	{
		bool added = true;
		if (element is sprọ || element is sprἝ)
		{
			base.AddElement(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line != null)
			{
				for (int i = 0; i < line.ᜌ(); i++)
				{
					((IElementCollection)this).ᜀ(line.ᜀ(i));
				}
				if (line.ᜅ)
				{
					for (int j = 0; j < line.mvf.ᜌ(); j++)
					{
						AddToRight(line.mvf.ᜀ(j));
					}
				}
				if (line.mvd)
				{
					for (int k = 0; k < line.mve.ᜌ(); k++)
					{
						AddToLeft(line.mve.ᜀ(k));
					}
				}
			}
			else
			{
				sprṅ box = element as sprṅ;
				if (box != null)
				{
					foreach (ElementItem item in box)
					{
						((IElementCollection)this).ᜀ(item.ᜇ());
					}
				}
				else
				{
					sprḍ group = element as sprḍ;
					if (group != null)
					{
						foreach (ElementItem item in group)
						{
							((IElementCollection)this).ᜀ(item.ᜇ());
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
			RecalculateBounds();
			ᜉ = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// mvd is set and mve is created before the type check, so a rejected element still leaves the
	/// left part flagged. A TextLine is flattened into mve in the order main, mvf, then mve. This
	/// method does not reset the cached style.
	/// </summary>
	internal void AddToLeft(sprῴ element)
	{
		mvd = true;
		if (mve == null)
		{
			mve = new sprṅ();
		}
		if (element is sprọ)
		{
			((IElementCollection)mve).ᜀ(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException("Cannot break in the middle of a box element");
			}
			for (int i = 0; i < line.ᜌ(); i++)
			{
				((IElementCollection)mve).ᜀ(line.ᜀ(i));
			}
			if (line.ᜅ)
			{
				for (int j = 0; j < line.mvf.ᜌ(); j++)
				{
					((IElementCollection)mve).ᜀ(line.mvf.ᜀ(j));
				}
			}
			if (line.mvd)
			{
				for (int k = 0; k < line.mve.ᜌ(); k++)
				{
					((IElementCollection)mve).ᜀ(line.mve.ᜀ(k));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Mirrors AddToLeft but fills mvf and sets ᜅ.
	/// </summary>
	internal void AddToRight(sprῴ element)
	{
		ᜅ = true;
		if (mvf == null)
		{
			mvf = new sprṅ();
		}
		if (element is sprọ)
		{
			((IElementCollection)mvf).ᜀ(element);
		}
		else
		{
			TextLine line = element as TextLine;
			if (line == null)
			{
				throw new InvalidOperationException("Cannot break in the middle of a box element");
			}
			for (int i = 0; i < line.ᜌ(); i++)
			{
				((IElementCollection)mvf).ᜀ(line.ᜀ(i));
			}
			if (line.ᜅ)
			{
				for (int j = 0; j < line.mvf.ᜌ(); j++)
				{
					((IElementCollection)mvf).ᜀ(line.mvf.ᜀ(j));
				}
			}
			if (line.mvd)
			{
				for (int k = 0; k < line.mve.ᜌ(); k++)
				{
					((IElementCollection)mvf).ᜀ(line.mve.ᜀ(k));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Left-part elements can only push the top upward and widen the sides, while right-part
	/// elements can only push the bottom downward and widen the sides. Example: with mvg at top 10
	/// and height 20, a left element whose top is 4 gives height 26 and Y 4, and the bottom stays
	/// at 30.
	/// </summary>
	private void RecalculateBounds()
	{
		base.__n6235e2d6b703075f237d6e78();
		mvg = RectangleFactory.ᜌ();
		if (mvd)
		{
			for (int j = 0; j < mve.ᜌ(); j++)
			{
				if (mvg.Top > mve.ᜀ(j).Bounds.Top)
				{
					mvg.Height += mvg.Top - mve.ᜀ(j).Bounds.Top;
					mvg.Y = mve.ᜀ(j).Bounds.Y;
				}
				if (mvg.Left > mve.ᜀ(j).Bounds.Left)
				{
					mvg.Width += mvg.Left - mve.ᜀ(j).Bounds.Left;
					mvg.X = mve.ᜀ(j).Bounds.X;
				}
				if (mvg.Right < mve.ᜀ(j).Bounds.Right)
				{
					mvg.Width += mve.ᜀ(j).Bounds.Right - mvg.Right;
				}
			}
		}
		if (ᜅ)
		{
			for (int k = 0; k < mvf.ᜌ(); k++)
			{
				if (mvg.Bottom < mvf.ᜀ(k).Bounds.Bottom)
				{
					mvg.Height += mvf.ᜀ(k).Bounds.Bottom - mvg.Bottom;
				}
				if (mvg.Left > mvf.ᜀ(k).Bounds.Left)
				{
					mvg.Width += mvg.Left - mvf.ᜀ(k).Bounds.Left;
					mvg.X = mvf.ᜀ(k).Bounds.X;
				}
				if (mvg.Right < mvf.ᜀ(k).Bounds.Right)
				{
					mvg.Width += mvf.ᜀ(k).Bounds.Right - mvg.Right;
				}
			}
		}
	}

	/// <summary>
	/// Each flag's share is the text length of the elements carrying it divided by the total
	/// length, and a flag is OR-ed in when its share exceeds ᜊ (0.7). Example: 8 bold characters
	/// and 2 regular ones give Bold. With no text, 0/0 yields NaN, no comparison passes, and the
	/// result is Mixed.
	/// </summary>
	private void ComputeStyle()
	{
		float[] weights = new float[3];
		int totalLength = 0;
		for (int i = 0; i < ᜌ(); i++)
		{
			if ((base.ᜀ(i).Style & FontStyle.Regular) == FontStyle.Regular)
			{
				weights[0] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).Style & FontStyle.Bold) == FontStyle.Bold)
			{
				weights[1] += base.ᜀ(i).Text.Length;
			}
			if ((base.ᜀ(i).Style & FontStyle.Italic) == FontStyle.Italic)
			{
				weights[2] += base.ᜀ(i).Text.Length;
			}
			totalLength += base.ᜀ(i).Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			weights[j] /= totalLength;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			if (weights[k] > ᜊ)
			{
				switch (k)
				{
				case 0:
					ᜉ |= FontStyle.Regular;
					found = true;
					break;
				case 1:
					ᜉ |= FontStyle.Bold;
					found = true;
					break;
				case 2:
					ᜉ |= FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			ᜉ = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return mvg;
		}
	}

	/// <summary>
	/// A fragment stays in current while later ones pass its ᜀ(object) check. Each step appends
	/// current's ᜃ() value and a gap string to the buffer. When the check fails, the buffer and the
	/// summed gap lengths are written back into current and it is emitted.
	/// </summary>
	internal ArrayList SplitRuns(bool flag, RecognitionMode mode, float startX, float spacing)
	{
		ArrayList result = new ArrayList();
		if (ᜠ())
		{
			return result;
		}
		ArrayList fragments = CollectFragments(flag);
		StringBuilder text = new StringBuilder(ᜌ());
		TextFragment current = null;
		TextFragment previous = null;
		int gapLength = 0;
		float position = 0f;
		for (int index = 0; index < fragments.Count; index++)
		{
			TextFragment fragment = fragments[index] as TextFragment;
			if (fragment != null)
			{
				// Only the first fragment receives the leading string computed from startX, placed
				// in front of its ᜃ() value.
				if (index == 0)
				{
					string leading = fragment.ᜀ(startX, spacing, ref position);
					if (leading.Length > 0)
					{
						fragment.ᜀ(string.Concat(leading, fragment.ᜃ()));
					}
				}
				if (current != null)
				{
					text.Append(current.ᜃ());
					string gap = fragment.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref position);
					gapLength += gap.Length;
					if (gap.Length > 0)
					{
						text.Append(gap);
					}
					if (!fragment.ᜀ((object)current))
					{
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜈ() + gapLength);
						text.Length = 0;
						gapLength = 0;
						if (current.ᜊ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				sprἝ element = fragments[index] as sprἝ;
				if (element != null)
				{
					if (current != null)
					{
						text.Append(current.ᜃ());
						// In the default mode, the space count is the distance from current's
						// right edge to the element's right edge divided by current.ᜆ(), and a
						// fractional part above 0.6 rounds up. Example: 2.7 gives 3 spaces, 2.5
						// gives 2, and anything up to 0.6 gives none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							double ratio = (element.Bounds.Right - current.ᜉ().Right) / current.ᜆ();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜈ() + gapLength);
						if (current.ᜊ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
					// After a sprἝ element both trackers are cleared, so the next fragment starts
					// a new group.
					previous = null;
					current = null;
					result.Add(element);
					text.Length = 0;
					gapLength = 0;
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
		// A group still buffered at the end gets a final gap; when that gap is a single space it
		// is counted into the ᜈ adjustment as well.
		if (text.Length != 0 && previous != null)
		{
			string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spacing, ref position);
			if (tail == " ")
			{
				gapLength++;
			}
			current.ᜀ(current.ᜈ() + gapLength);
			current.ᜀ(string.Concat(text.ToString(), tail, current.ᜃ()));
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Runs from mve are tagged Superscript, runs from mvf Subscript and main runs Regular,
	/// matching how RecalculateBounds lets mve extend upward and mvf downward. The mvh comparer
	/// then orders the mixed list.
	/// </summary>
	private ArrayList CollectFragments(bool flag)
	{
		ArrayList fragments = new ArrayList();
		if (mvd)
		{
			foreach (ElementItem item in mve)
			{
				sprọ run = item.ᜇ() as sprọ;
				if (run != null)
				{
					fragments.Add(new TextFragment(run, flag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (ᜅ)
		{
			foreach (ElementItem item in mvf)
			{
				sprọ run = item.ᜇ() as sprọ;
				if (run != null)
				{
					fragments.Add(new TextFragment(run, flag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementItem item in this)
		{
			if (item.ᜇ() is sprọ run)
			{
				fragments.Add(new TextFragment(run, flag, SuperscriptStateEnum.Regular));
			}
			else if (item.ᜇ() is sprἝ element)
			{
				fragments.Add(element);
			}
		}
		fragments.Sort(mvh);
		return fragments;
	}

	/// <summary>
	/// Holds only the side-part items, mvf first and then mve; the main elements are not included.
	/// </summary>
	internal sprᤫ Flattened
	{
		get
		{
			sprᤫ items = new sprᤫ();
			if (ᜅ)
			{
				foreach (ElementItem item in mvf)
				{
					items.ᜄ(item);
				}
			}
			if (mvd)
			{
				foreach (ElementItem item in mve)
				{
					items.ᜄ(item);
				}
			}
			return items;
		}
	}

	/// <summary>
	/// With any side part present, every element from all three collections is passed to sprị.ᜁ
	/// before the texts are joined, and "-1" is appended at the end.
	/// </summary>
	internal override string Text
	{
		get
		{
			if (ᜅ | mvd)
			{
				ArrayList elements = new ArrayList();
				for (int i = 0; i < ᜌ(); i++)
				{
					elements.Add(base.ᜀ(i));
				}
				if (ᜅ)
				{
					for (int j = 0; j < mvf.ᜌ(); j++)
					{
						elements.Add(mvf.ᜀ(j));
					}
				}
				if (mvd)
				{
					for (int k = 0; k < mve.ᜌ(); k++)
					{
						elements.Add(mve.ᜀ(k));
					}
				}
				sprị.ᜁ(elements);
				StringBuilder builder = new StringBuilder();
				for (int n = 0; n < elements.Count; n++)
				{
					builder.Append(((sprῴ)elements[n]).Text);
				}
				builder.Append("-1");
				return builder.ToString();
			}
			return base.Text;
		}
	}

	/// <summary>
	/// The computed value is cached until a constructor or AddElement resets ᜉ to Undefined.
	/// </summary>
	internal override FontStyle Style
	{
		get
		{
			if (ᜉ == FontStyle.Undefined)
			{
				ComputeStyle();
			}
			return ᜉ;
		}
	}

	/// <summary>
	/// An empty main part falls back to the first element of mvf, then of mve, and throws when
	/// neither part exists.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (ᜌ() == 0)
			{
				if (ᜅ)
				{
					return mvf.ᜀ(0).Location;
				}
				if (!mvd)
				{
					throw new InvalidOperationException("Leftmost coordinate of an empty box is undefined");
				}
				return mve.ᜀ(0).Location;
			}
			return base.Location;
		}
		// Moves all three parts by the same offset and shifts mvg directly instead of rebuilding
		// it.
		set
		{
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			ᜁ(offset);
			if (ᜅ)
			{
				mvf.ᜁ(offset);
			}
			if (mvd)
			{
				mve.ᜁ(offset);
			}
			mvg.X += offset.X;
			mvg.Y += offset.Y;
		}
	}

	internal bool HasTrailingPart
	{
		get
		{
			return ᜅ;
		}
	}

	internal bool HasLeadingPart
	{
		get
		{
			return mvd;
		}
	}

	/// <summary>
	/// ᜊ is the share threshold used by ComputeStyle, and mvh is the comparer used by
	/// CollectFragments.
	/// </summary>
	static TextLine()
	{
		ᜊ = 0.7f;
		mvh = TextFragment.ᜀ();
	}
}
