/*
 * Holds the text runs and shapes of one line, plus optional lists of raised and lowered elements,
 * with a combined bounding rectangle and a cached font style. Every constructor and merge
 * refreshes the rectangle through UpdateBounds and resets the style cache to Undefined, so ᜉ
 * detects it again on its next call. The string-building ᜀ overload gathers all three lists as up
 * runs, sorts them with the shared comparer ᜋ, and walks them in that order. It joins mergeable
 * runs with computed gap text and emits shapes as separate entries. Moving the group shifts every
 * list and the rectangle by the same offset.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class sprᰴ : ajh
{
	/// <summary>
	/// Copies each element of source in order, recomputing the bounds after every addition.
	/// </summary>
	internal sprᰴ(ajh source)
	{
		int i = 0;
		while (true)
		{
			if (i >= source.ᜍ())
			{
				break;
			}
			((sprᤸ)this).ᜀ(source.ᜀ(i));
			UpdateBounds();
			i++;
		}
		rse = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal sprᰴ(bja elements)
	{
		// Each item's element is added, then ᜆ is called on the item itself before the bounds are
		// refreshed.
		foreach (oq item in elements)
		{
			((sprᤸ)this).ᜀ(item.ᜇ());
			item.ᜆ();
			UpdateBounds();
		}
		rse = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal sprᰴ(ArrayList list)
		: base(list)
	{
		UpdateBounds();
		rse = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal sprᰴ(sprᠼ text)
		: base((jj)text)
	{
		UpdateBounds();
		rse = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Writes the main elements and their bounds under marker bnq.rby, then the subscript list
	/// under bnq.ᜁ and the superscript list under bnq.ᜂ, each only when its flag is set.
	/// </summary>
	internal override void ᜀ(sprṖ target)
	{
		base.ᜀ(target);
		bnq.ᜀ(target, ᜇ(), bnq.rby);
		if (rsb)
		{
			((jj)rsc).ᜀ(target);
			bnq.ᜀ(target, rsc.ᜇ(), bnq.ᜁ);
		}
		if (rsa)
		{
			((jj)ᜆ).ᜀ(target);
			bnq.ᜀ(target, ᜆ.ᜇ(), bnq.ᜂ);
		}
	}

	/// <summary>
	/// Merges an element and returns whether its type was accepted; only accepted merges refresh
	/// the bounds and reset the cached style.
	/// </summary>
	internal override bool ᜀ(jj element)
	{
		bool flag = true;
		if (element is sprᠼ || element is ank)
		{
			base.ᜀ(element);
		}
		else
		{
			// This test must come before the ajh test because sprᰴ derives from ajh; otherwise the
			// other group's subscript and superscript lists would be dropped.
			sprᰴ other = element as sprᰴ;
			if (other != null)
			{
				for (int i = 0; i < other.ᜍ(); i++)
				{
					((sprᤸ)this).ᜀ(((ajh)other).ᜀ(i));
				}
				if (other.rsb)
				{
					for (int j = 0; j < other.rsc.ᜍ(); j++)
					{
						// The other group's subscripts go through ᜂ and its superscripts through
						// ᜁ, so each keeps its role here.
						ᜂ(other.rsc.ᜀ(j));
					}
				}
				if (other.rsa)
				{
					for (int k = 0; k < other.ᜆ.ᜍ(); k++)
					{
						ᜁ(other.ᜆ.ᜀ(k));
					}
				}
			}
			else
			{
				ajh list = element as ajh;
				if (list != null)
				{
					foreach (oq item in list)
					{
						((sprᤸ)this).ᜀ(item.ᜇ());
					}
				}
				else
				{
					jk group = element as jk;
					if (group != null)
					{
						foreach (oq item2 in group)
						{
							((sprᤸ)this).ᜀ(item2.ᜇ());
						}
					}
					else
					{
						// Unsupported types change nothing and report false.
						flag = false;
					}
				}
			}
		}
		if (flag)
		{
			UpdateBounds();
			rse = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return flag;
	}

	/// <summary>
	/// Adds to the superscript list, which CollectElements tags Superscript; a sprᰴ is flattened,
	/// so its main, subscript and superscript elements all become superscripts here.
	/// </summary>
	internal void ᜁ(jj element)
	{
		rsa = true;
		if (ᜆ == null)
		{
			ᜆ = new ajh();
		}
		if (element is sprᠼ)
		{
			((sprᤸ)ᜆ).ᜀ(element);
		}
		else
		{
			// Only sprᠼ or sprᰴ are accepted; the flag and list are already set up before this
			// throw.
			if (!(element is sprᰴ))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
			}
			sprᰴ other = (sprᰴ)element;
			for (int i = 0; i < other.ᜍ(); i++)
			{
				((sprᤸ)ᜆ).ᜀ(((ajh)other).ᜀ(i));
			}
			if (other.rsb)
			{
				for (int j = 0; j < other.rsc.ᜍ(); j++)
				{
					((sprᤸ)ᜆ).ᜀ(other.rsc.ᜀ(j));
				}
			}
			if (other.rsa)
			{
				for (int k = 0; k < other.ᜆ.ᜍ(); k++)
				{
					((sprᤸ)ᜆ).ᜀ(other.ᜆ.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of ᜁ for the subscript list (rsb, rsc), which CollectElements tags Subscript.
	/// </summary>
	internal void ᜂ(jj element)
	{
		rsb = true;
		if (rsc == null)
		{
			rsc = new ajh();
		}
		if (element is sprᠼ)
		{
			((sprᤸ)rsc).ᜀ(element);
		}
		else
		{
			if (!(element is sprᰴ))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
			}
			sprᰴ other = (sprᰴ)element;
			for (int i = 0; i < other.ᜍ(); i++)
			{
				((sprᤸ)rsc).ᜀ(((ajh)other).ᜀ(i));
			}
			if (other.rsb)
			{
				for (int j = 0; j < other.rsc.ᜍ(); j++)
				{
					((sprᤸ)rsc).ᜀ(other.rsc.ᜀ(j));
				}
			}
			if (other.rsa)
			{
				for (int k = 0; k < other.ᜆ.ᜍ(); k++)
				{
					((sprᤸ)rsc).ᜀ(other.ᜆ.ᜀ(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the main elements' rectangle and grows it: superscripts can extend the top, left
	/// and right edges; subscripts can extend the bottom, left and right edges.
	/// </summary>
	private void UpdateBounds()
	{
		base.__n8e460346e8391531988bbcb9();
		rsd = hhb.ᜌ();
		if (rsa)
		{
			for (int i = 0; i < ᜆ.ᜍ(); i++)
			{
				if (rsd.Top > ᜆ.ᜀ(i).ᜇ().Top)
				{
					// Example: Top 10 and a superscript Top 6 give Height += 4 and Y = 6, keeping
					// the bottom fixed.
					rsd.Height += rsd.Top - ᜆ.ᜀ(i).ᜇ().Top;
					rsd.Y = ᜆ.ᜀ(i).ᜇ().Y;
				}
				if (rsd.Left > ᜆ.ᜀ(i).ᜇ().Left)
				{
					rsd.Width += rsd.Left - ᜆ.ᜀ(i).ᜇ().Left;
					rsd.X = ᜆ.ᜀ(i).ᜇ().X;
				}
				if (rsd.Right < ᜆ.ᜀ(i).ᜇ().Right)
				{
					rsd.Width += ᜆ.ᜀ(i).ᜇ().Right - rsd.Right;
				}
			}
		}
		if (rsb)
		{
			for (int j = 0; j < rsc.ᜍ(); j++)
			{
				if (rsd.Bottom < rsc.ᜀ(j).ᜇ().Bottom)
				{
					// Only the bottom grows here; a subscript never moves the top.
					rsd.Height += rsc.ᜀ(j).ᜇ().Bottom - rsd.Bottom;
				}
				if (rsd.Left > rsc.ᜀ(j).ᜇ().Left)
				{
					rsd.Width += rsd.Left - rsc.ᜀ(j).ᜇ().Left;
					rsd.X = rsc.ᜀ(j).ᜇ().X;
				}
				if (rsd.Right < rsc.ᜀ(j).ᜇ().Right)
				{
					rsd.Width += rsc.ᜀ(j).ᜇ().Right - rsd.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums the text length of main elements carrying each style flag; a style whose share exceeds
	/// ᜊ (0.7) is set, and if none does the style is Mixed. Subscripts and superscripts are not
	/// counted.
	/// </summary>
	private void DetectFontStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < ᜍ(); i++)
		{
			if ((base.ᜀ(i).ᜉ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += base.ᜀ(i).ᜌ().Length;
			}
			if ((base.ᜀ(i).ᜉ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += base.ᜀ(i).ᜌ().Length;
			}
			if ((base.ᜀ(i).ᜉ() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += base.ᜀ(i).ᜌ().Length;
			}
			num += base.ᜀ(i).ᜌ().Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// With no text num is 0, so every share is NaN (0/0 in float), no comparison passes,
			// and the result is Mixed.
			array[j] /= num;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			int num3 = k;
			// Example: 10 bold characters out of 12 give 0.83 > 0.7, so Bold is set; 8 of 12
			// (0.67) would not be.
			if (array[k] > ᜊ)
			{
				switch (num3)
				{
				case 0:
					rse |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					flag = true;
					break;
				case 1:
					rse |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					flag = true;
					break;
				case 2:
					rse |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					flag = true;
					break;
				}
			}
		}
		if (!flag)
		{
			rse = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF ᜇ()
	{
		return rsd;
	}

	/// <summary>
	/// Returns up runs and shapes in the comparer's order, with each run's text padded by gap
	/// strings built from left and unit; offset carries across all the gap calls.
	/// </summary>
	internal ArrayList ᜀ(bool option, RecognitionMode mode, float left, float unit)
	{
		ArrayList arrayList = new ArrayList();
		// When ᜡ reports true the result is an empty list.
		if (ᜡ())
		{
			return arrayList;
		}
		ArrayList elements = CollectElements(option);
		StringBuilder stringBuilder = new StringBuilder(ᜍ());
		up current = null;
		up previous = null;
		int num = 0;
		float offset = 0f;
		for (int i = 0; i < elements.Count; i++)
		{
			up next = elements[i] as up;
			if (next != null)
			{
				if (i == 0)
				{
					// Only the first element gets leading text measured from left.
					string leading = next.ᜀ(left, unit, ref offset);
					if (leading.Length > 0)
					{
						next.ᜀ(string.Concat(leading, next.ᜊ()));
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.ᜊ());
					// The gap is measured from the previous run's start plus its width; num counts
					// the gap characters so the run's count ᜅ can be raised by them on flush.
					string gap = next.ᜀ(current.ᜌ() + current.ᜄ().Width, unit, ref offset);
					num += gap.Length;
					if (gap.Length > 0)
					{
						stringBuilder.Append(gap);
					}
					// When next cannot merge with current, the accumulated text is written into
					// current and current is emitted; mergeable runs keep accumulating, so merged
					// text ends on the last run of the chain.
					if (!next.ᜀ((object)current))
					{
						current.ᜀ(stringBuilder.ToString());
						current.ᜀ(current.ᜅ() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(next.ᜁ());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				ank shape = elements[i] as ank;
				if (shape != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.ᜊ());
						if (mode == RecognitionMode.ByLine)
						{
							StringBuilder spaces = new StringBuilder();
							// Spaces before a shape: ratio = distance / current.ᜆ(). Example: 25 /
							// 10 = 2.5 gives 2 spaces, 2.7 gives 3, and 0.5 gives none.
							float distance = shape.ᜇ().Right - current.ᜋ().Right;
							float width = current.ᜆ();
							double ratio = distance / width;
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
						current.ᜀ(current.ᜅ() + num);
						if (current.ᜃ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(next.ᜁ());
						}
						arrayList.Add(current);
					}
					// A shape breaks the chain; it is emitted after the flushed run, and
					// accumulation restarts.
					previous = null;
					current = null;
					arrayList.Add(shape);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = next;
		}
		if (current == null)
		{
			return arrayList;
		}
		// The last run keeps its own text if nothing was accumulated; otherwise the pending text
		// and a final gap are put in front of it.
		if (stringBuilder.Length != 0 && previous != null)
		{
			string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, unit, ref offset);
			if (tail == LanvoDex.Actions.PdfNamedAction.b("", 12))
			{
				num++;
			}
			current.ᜀ(current.ᜅ() + num);
			current.ᜀ(string.Concat(stringBuilder.ToString(), tail, current.ᜊ()));
		}
		arrayList.Add(current);
		return arrayList;
	}

	/// <summary>
	/// Wraps only sprᠼ elements as up, tagging them by list; shapes are taken only from the main
	/// list.
	/// </summary>
	private ArrayList CollectElements(bool option)
	{
		ArrayList arrayList = new ArrayList();
		if (rsa)
		{
			foreach (oq item in ᜆ)
			{
				sprᠼ text = item.ᜇ() as sprᠼ;
				if (text != null)
				{
					arrayList.Add(new up(text, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (rsb)
		{
			foreach (oq item2 in rsc)
			{
				sprᠼ text2 = item2.ᜇ() as sprᠼ;
				if (text2 != null)
				{
					arrayList.Add(new up(text2, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (oq item3 in this)
		{
			sprᠼ text3 = item3.ᜇ() as sprᠼ;
			if (text3 != null)
			{
				arrayList.Add(new up(text3, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			ank shape = item3.ᜇ() as ank;
			if (shape != null)
			{
				arrayList.Add(shape);
			}
		}
		// Sorting with ᜋ makes the comparer, not list membership, decide the order; ArrayList.Sort
		// is unstable, so equal elements may swap.
		arrayList.Sort(ᜋ);
		return arrayList;
	}

	/// <summary>
	/// Returns subscript items then superscript items; main elements are not included.
	/// </summary>
	internal bja ᜅ()
	{
		bja bja = new bja();
		if (rsb)
		{
			foreach (oq item in rsc)
			{
				bja.ᜄ(item);
			}
		}
		if (rsa)
		{
			foreach (oq item2 in ᜆ)
			{
				bja.ᜄ(item2);
			}
		}
		return bja;
	}

	/// <summary>
	/// Without subscripts or superscripts this is the base text; otherwise all three lists are
	/// pooled, passed to bad.ᜁ, and their texts are joined.
	/// </summary>
	internal override string ᜌ()
	{
		if (!rsb && !rsa)
		{
			return base.ᜌ();
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < ᜍ(); i++)
		{
			arrayList.Add(ᜀ(i));
		}
		if (rsb)
		{
			for (int j = 0; j < rsc.ᜍ(); j++)
			{
				arrayList.Add(rsc.ᜀ(j));
			}
		}
		if (rsa)
		{
			for (int k = 0; k < ᜆ.ᜍ(); k++)
			{
				arrayList.Add(ᜆ.ᜀ(k));
			}
		}
		bad.ᜁ(arrayList);
		StringBuilder stringBuilder = new StringBuilder();
		for (int l = 0; l < arrayList.Count; l++)
		{
			stringBuilder.Append(((jj)arrayList[l]).ᜌ());
		}
		// A single trailing space is added only on this path.
		stringBuilder.AppendFormat(" ");
		return stringBuilder.ToString();
	}

	internal new RectangleF ᜃ()
	{
		return base.ᜃ();
	}

	/// <summary>
	/// Detection runs only while the cache is Undefined; ᜁ and ᜂ do not reset it, since detection
	/// reads only the main elements.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜉ()
	{
		if (rse == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			DetectFontStyle();
		}
		return rse;
	}

	/// <summary>
	/// Falls back to the first subscript, then the first superscript, when the main list is empty,
	/// and throws if neither flag is set.
	/// </summary>
	internal override PointF ᜂ()
	{
		if (ᜍ() != 0)
		{
			return base.ᜂ();
		}
		if (rsb)
		{
			return rsc.ᜀ(0).ᜂ();
		}
		if (rsa)
		{
			return ᜆ.ᜀ(0).ᜂ();
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
	}

	internal override void ᜀ(PointF location)
	{
		// The offset is taken from the base point of the main elements. Example: base (10,20) and
		// location (15,18) give (5,-2).
		PointF pointF = new PointF(location.X - base.ᜂ().X, location.Y - base.ᜂ().Y);
		ᜁ(pointF);
		if (rsb)
		{
			rsc.ᜁ(pointF);
		}
		if (rsa)
		{
			ᜆ.ᜁ(pointF);
		}
		// The rectangle is shifted by the same offset rather than recomputed, so it stays
		// consistent with the moved lists.
		rsd.X += pointF.X;
		rsd.Y += pointF.Y;
	}

	internal bool ᜈ()
	{
		return rsb;
	}

	internal bool ᜄ()
	{
		return rsa;
	}

	static sprᰴ()
	{
		// ᜊ is the share above which DetectFontStyle accepts a style; ᜋ orders the elements in
		// CollectElements.
		ᜊ = 0.7f;
		ᜋ = up.ᜀ();
	}
}
