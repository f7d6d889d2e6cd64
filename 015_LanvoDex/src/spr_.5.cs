/*
 * Holds a group of text elements that can carry superscript and subscript elements in their own
 * collections beside its main list. It keeps one bounding rectangle over all three and works out a
 * dominant font style when first asked. It also turns its contents into ordered text pieces. The
 * constructors and the merge method ᜀ(je) fill the main list, while ᜁ and ᜂ fill the superscript
 * and subscript lists. Each of these recomputes the bounds through UpdateBounds. Only the
 * constructors and a successful merge reset fontStyle to Undefined, so that ᜉ recomputes the style
 * on its next call.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class sprᰳ : ajd
{
	/// <summary>
	/// These flags are set on the first add to each collection, and the collection is created at
	/// that point. Every read of superscripts or subscripts is guarded by its flag because the
	/// field stays null until then.
	/// </summary>
	private bool hasSuperscripts;

	private bool hasSubscripts;

	private ajd subscripts;

	private ajd superscripts;

	/// <summary>
	/// Starts as the main list's rectangle from hfq.ᜌ(). Superscripts widen it upward and sideways,
	/// and subscripts widen it downward and sideways.
	/// </summary>
	private System.Drawing.RectangleF bounds;

	private FontStyle fontStyle;

	/// <summary>
	/// This is a minimum fraction of the total text length, set to 0.7 in the static constructor.
	/// </summary>
	private static float StyleShareThreshold;

	private static IComparer ElementComparer;

	internal sprᰳ(ajd A_0)
	{
		// Bounds are recomputed after every copied element, not once at the end.
		for (int index = 0; index < A_0.ᜍ(); index++)
		{
			((sprᤵ)this).ᜀ(A_0.ᜀ(index));
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal sprᰳ(biu A_0)
	{
		foreach (op item in A_0)
		{
			((sprᤵ)this).ᜀ(item.ᜇ());
			item.ᜆ();
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal sprᰳ(ArrayList A_0)
		: base(A_0)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal sprᰳ(sprᠹ A_0)
		: base((je)A_0)
	{
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal override void ᜀ(sprṗ A_0)
	{
		base.ᜀ(A_0);
		bnj.ᜀ(A_0, ᜇ(), bnj.rbc);
		if (hasSubscripts)
		{
			((je)subscripts).ᜀ(A_0);
			bnj.ᜀ(A_0, subscripts.ᜇ(), bnj.ᜁ);
		}
		if (hasSuperscripts)
		{
			((je)superscripts).ᜀ(A_0);
			bnj.ᜀ(A_0, superscripts.ᜇ(), bnj.ᜂ);
		}
	}

	/// <summary>
	/// The sprᰳ test must come before the ajd test, because sprᰳ is itself an ajd. In the other
	/// order, a merged group would lose its superscripts and subscripts. Input of any other type
	/// returns false and leaves the bounds and the style untouched.
	/// </summary>
	internal override bool ᜀ(je A_0)
	{
		bool result = true;
		if ((object)A_0 is sprᠹ || (object)A_0 is anc)
		{
			base.ᜀ(A_0);
		}
		else
		{
			sprᰳ group = (object)A_0 as sprᰳ;
			if (group != null)
			{
				for (int index = 0; index < group.ᜍ(); index++)
				{
					((sprᤵ)this).ᜀ(((ajd)group).ᜀ(index));
				}
				if (group.hasSubscripts)
				{
					for (int index = 0; index < group.subscripts.ᜍ(); index++)
					{
						ᜂ(group.subscripts.ᜀ(index));
					}
				}
				if (group.hasSuperscripts)
				{
					for (int index = 0; index < group.superscripts.ᜍ(); index++)
					{
						ᜁ(group.superscripts.ᜀ(index));
					}
				}
			}
			else
			{
				ajd list = (object)A_0 as ajd;
				if (list != null)
				{
					foreach (op item in list)
					{
						((sprᤵ)this).ᜀ(item.ᜇ());
					}
				}
				else
				{
					jf other = (object)A_0 as jf;
					if (other == null)
					{
						result = false;
					}
					else
					{
						foreach (op item in other)
						{
							((sprᤵ)this).ᜀ(item.ᜇ());
						}
					}
				}
			}
		}
		if (result)
		{
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// A sprᰳ argument is flattened, so its main, subscript and superscript elements all land in
	/// this group's superscripts. Any type other than sprᠹ or sprᰳ throws.
	/// </summary>
	internal void ᜁ(je A_0)
	{
		hasSuperscripts = true;
		if (superscripts == null)
		{
			superscripts = new ajd();
		}
		if ((object)A_0 is sprᠹ)
		{
			((sprᤵ)superscripts).ᜀ(A_0);
		}
		else
		{
			if (!((object)A_0 is sprᰳ))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 0));
			}
			sprᰳ group = (sprᰳ)(object)A_0;
			for (int index = 0; index < group.ᜍ(); index++)
			{
				((sprᤵ)superscripts).ᜀ(((ajd)group).ᜀ(index));
			}
			if (group.hasSubscripts)
			{
				for (int index = 0; index < group.subscripts.ᜍ(); index++)
				{
					((sprᤵ)superscripts).ᜀ(group.subscripts.ᜀ(index));
				}
			}
			if (group.hasSuperscripts)
			{
				for (int index = 0; index < group.superscripts.ᜍ(); index++)
				{
					((sprᤵ)superscripts).ᜀ(group.superscripts.ᜀ(index));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// This mirrors ᜁ for subscripts: a sprᰳ argument has all three of its lists copied into
	/// subscripts.
	/// </summary>
	internal void ᜂ(je A_0)
	{
		hasSubscripts = true;
		if (subscripts == null)
		{
			subscripts = new ajd();
		}
		if ((object)A_0 is sprᠹ)
		{
			((sprᤵ)subscripts).ᜀ(A_0);
		}
		else
		{
			if (!((object)A_0 is sprᰳ))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 17));
			}
			sprᰳ group = (sprᰳ)(object)A_0;
			for (int index = 0; index < group.ᜍ(); index++)
			{
				((sprᤵ)subscripts).ᜀ(((ajd)group).ᜀ(index));
			}
			if (group.hasSubscripts)
			{
				for (int index = 0; index < group.subscripts.ᜍ(); index++)
				{
					((sprᤵ)subscripts).ᜀ(group.subscripts.ᜀ(index));
				}
			}
			if (group.hasSuperscripts)
			{
				for (int index = 0; index < group.superscripts.ᜍ(); index++)
				{
					((sprᤵ)subscripts).ᜀ(group.superscripts.ᜀ(index));
				}
			}
		}
		UpdateBounds();
	}

	private void UpdateBounds()
	{
		base.__n8e460346e8391531988bbcb9();
		// The rectangle is reassigned on every call, so repeated calls never compound the
		// widening.
		bounds = hfq.ᜌ();
		if (hasSuperscripts)
		{
			for (int index = 0; index < superscripts.ᜍ(); index++)
			{
				System.Drawing.RectangleF rect = superscripts.ᜀ(index).ᜇ();
				// Example: the bounds have Y=20 and Height=10, and a superscript has Y=15 and
				// Height=6. Its top of 15 lies above 20, so Height becomes 15 and Y becomes 15,
				// while the bottom stays at 30.
				if (bounds.Top > rect.Top)
				{
					bounds.Height += bounds.Top - rect.Top;
					bounds.Y = rect.Y;
				}
				if (bounds.Left > rect.Left)
				{
					bounds.Width += bounds.Left - rect.Left;
					bounds.X = rect.X;
				}
				if (bounds.Right < rect.Right)
				{
					bounds.Width += rect.Right - bounds.Right;
				}
			}
		}
		if (hasSubscripts)
		{
			for (int index = 0; index < subscripts.ᜍ(); index++)
			{
				System.Drawing.RectangleF rect = subscripts.ᜀ(index).ᜇ();
				// Subscripts only ever push the bottom edge down. A subscript whose bottom is at
				// 34 against a bounds bottom of 30 adds 4 to Height.
				if (bounds.Bottom < rect.Bottom)
				{
					bounds.Height += rect.Bottom - bounds.Bottom;
				}
				if (bounds.Left > rect.Left)
				{
					bounds.Width += bounds.Left - rect.Left;
					bounds.X = rect.X;
				}
				if (bounds.Right < rect.Right)
				{
					bounds.Width += rect.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Only the main list is counted. An element whose style carries several flags adds its text
	/// length to each matching share.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int index = 0; index < ᜍ(); index++)
		{
			if ((base.ᜀ(index).ᜉ() & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += base.ᜀ(index).ᜌ().Length;
			}
			if ((base.ᜀ(index).ᜉ() & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += base.ᜀ(index).ᜌ().Length;
			}
			if ((base.ᜀ(index).ᜉ() & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += base.ᜀ(index).ᜌ().Length;
			}
			totalLength += base.ᜀ(index).ᜌ().Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// If the total length is zero, 0/0 gives NaN. No comparison then passes, and the style
			// ends as Mixed.
			shares[i] /= totalLength;
		}
		bool found = false;
		for (int i = 0; i < 3; i++)
		{
			// Example: 8 bold characters and 2 regular ones give shares of 0.8 and 0.2, so only
			// Bold is set. A 6/4 split passes no share over 0.7 and yields Mixed.
			if (!(shares[i] > StyleShareThreshold))
			{
				continue;
			}
			switch (i)
			{
			case 0:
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

	internal override System.Drawing.RectangleF ᜇ()
	{
		return bounds;
	}

	/// <summary>
	/// Returns nothing when ᜡ() is true. Otherwise it walks the position-sorted elements and joins
	/// consecutive ur items into one while word.ᜀ(current) holds. Their text builds up in pending,
	/// and the length of any inserted gap strings is added to the closing item's ᜅ value. Each anc
	/// element closes the open item and is emitted unchanged.
	/// </summary>
	internal ArrayList ᜀ(bool option, RecognitionMode mode, float lineOffset, float spaceWidth)
	{
		ArrayList result = new ArrayList();
		if (ᜡ())
		{
			return result;
		}
		ArrayList elements = CollectElements(option);
		StringBuilder pending = new StringBuilder(ᜍ());
		ur current = null;
		ur previous = null;
		int insertedLength = 0;
		float position = 0f;
		for (int index = 0; index < elements.Count; index++)
		{
			ur word = elements[index] as ur;
			if (word != null)
			{
				if (index == 0)
				{
					// Only the first element receives the leading string computed from lineOffset.
					string leading = word.ᜀ(lineOffset, spaceWidth, ref position);
					if (leading.Length > 0)
					{
						word.ᜀ(string.Concat(leading, word.ᜊ()));
					}
				}
				if (current != null)
				{
					pending.Append(current.ᜊ());
					string gap = word.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref position);
					insertedLength += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// When the new word does not join with current, current takes the accumulated
					// text and is emitted. When it does join, pending keeps growing and current is
					// replaced by word below.
					if (!word.ᜀ((object)current))
					{
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + insertedLength);
						pending.Length = 0;
						insertedLength = 0;
						if (current.ᜃ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(word.ᜁ());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				anc other = elements[index] as anc;
				if (other != null)
				{
					if (current != null)
					{
						pending.Append(current.ᜊ());
						// Example: a distance of 2.7 character widths floors to 2, and the
						// fraction 0.7 exceeds 0.6, so 3 spaces are added. A distance of 2.5 gives
						// 2 spaces and one of 0.5 gives none.
						if (mode == default(RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							float distance = other.ᜇ().Right - current.ᜋ().Right;
							float charWidth = current.ᜆ();
							double ratio = distance / charWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + insertedLength);
						if (current.ᜃ() != SuperscriptStateEnum.Regular)
						{
							current.ᜀ(word.ᜁ());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(other);
					pending.Length = 0;
					insertedLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// Because word is null for an anc element, current becomes null after it, and the next
			// word starts a fresh item.
			current = word;
		}
		// An empty element list, or one ending in an anc element, leaves nothing open to emit.
		if (current == null)
		{
			return result;
		}
		// Pending text left over from joined words is placed before the last item's own text,
		// together with one more gap.
		if (pending.Length != 0 && previous != null)
		{
			string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref position);
			if (gap == PdfNamedAction.b("", 8))
			{
				insertedLength++;
			}
			current.ᜀ(current.ᜅ() + insertedLength);
			current.ᜀ(string.Concat(pending.ToString(), gap, current.ᜊ()));
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Superscripts and subscripts contribute only their sprᠹ elements, while the main list also
	/// keeps anc elements. Sorting with ElementComparer interleaves all of them by position.
	/// </summary>
	private ArrayList CollectElements(bool option)
	{
		ArrayList result = new ArrayList();
		if (hasSuperscripts)
		{
			foreach (op item in superscripts)
			{
				sprᠹ run = (object)item.ᜇ() as sprᠹ;
				if (run != null)
				{
					result.Add(new ur(run, option, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSubscripts)
		{
			foreach (op item in subscripts)
			{
				sprᠹ run = (object)item.ᜇ() as sprᠹ;
				if (run != null)
				{
					result.Add(new ur(run, option, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (op item in this)
		{
			sprᠹ run = (object)item.ᜇ() as sprᠹ;
			if (run != null)
			{
				result.Add(new ur(run, option, SuperscriptStateEnum.Regular));
			}
			else
			{
				anc other = (object)item.ᜇ() as anc;
				if (other != null)
				{
					result.Add(other);
				}
			}
		}
		result.Sort(ElementComparer);
		return result;
	}

	/// <summary>
	/// The result holds subscripts first and then superscripts, and leaves out the main list.
	/// </summary>
	internal biu ᜅ()
	{
		biu result = new biu();
		if (hasSubscripts)
		{
			foreach (op item in subscripts)
			{
				result.ᜄ(item);
			}
		}
		if (hasSuperscripts)
		{
			foreach (op item in superscripts)
			{
				result.ᜄ(item);
			}
		}
		return result;
	}

	/// <summary>
	/// With superscripts or subscripts present, all three lists are handed to azy.ᜁ before
	/// concatenation. The order it leaves decides the text order, and a fixed suffix is appended at
	/// the end.
	/// </summary>
	internal override string ᜌ()
	{
		if (!(hasSubscripts || hasSuperscripts))
		{
			return base.ᜌ();
		}
		ArrayList parts = new ArrayList();
		for (int index = 0; index < ᜍ(); index++)
		{
			parts.Add(base.ᜀ(index));
		}
		if (hasSubscripts)
		{
			for (int index = 0; index < subscripts.ᜍ(); index++)
			{
				parts.Add(subscripts.ᜀ(index));
			}
		}
		if (hasSuperscripts)
		{
			for (int index = 0; index < superscripts.ᜍ(); index++)
			{
				parts.Add(superscripts.ᜀ(index));
			}
		}
		azy.ᜁ(parts);
		StringBuilder stringBuilder = new StringBuilder();
		for (int index = 0; index < parts.Count; index++)
		{
			stringBuilder.Append(((je)parts[index]).ᜌ());
		}
		stringBuilder.Append(PdfNamedAction.b("", 14));
		return stringBuilder.ToString();
	}

	internal new System.Drawing.RectangleF ᜃ()
	{
		return base.ᜃ();
	}

	/// <summary>
	/// The style is cached until a constructor or a successful merge resets it. ᜁ and ᜂ do not
	/// reset it.
	/// </summary>
	internal override FontStyle ᜉ()
	{
		if (fontStyle == FontStyle.Undefined)
		{
			ComputeFontStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// The main list supplies the origin when it is non-empty. Otherwise the first subscript does,
	/// then the first superscript, and with all three lists empty the call throws.
	/// </summary>
	internal override System.Drawing.PointF ᜂ()
	{
		if (ᜍ() != 0)
		{
			return base.ᜂ();
		}
		if (hasSubscripts)
		{
			return subscripts.ᜀ(0).ᜂ();
		}
		if (hasSuperscripts)
		{
			return superscripts.ᜀ(0).ᜂ();
		}
		throw new InvalidOperationException(PdfNamedAction.b("", 7));
	}

	/// <summary>
	/// The offset is measured from the main list's origin, and all three lists plus the cached
	/// bounds move by it. This keeps bounds consistent without calling UpdateBounds.
	/// </summary>
	internal override void ᜀ(System.Drawing.PointF A_0)
	{
		System.Drawing.PointF origin = base.ᜂ();
		System.Drawing.PointF offset = new System.Drawing.PointF(A_0.X - origin.X, A_0.Y - origin.Y);
		ᜁ(offset);
		if (hasSubscripts)
		{
			subscripts.ᜁ(offset);
		}
		if (hasSuperscripts)
		{
			superscripts.ᜁ(offset);
		}
		bounds.X += offset.X;
		bounds.Y += offset.Y;
	}

	internal bool ᜈ()
	{
		return hasSubscripts;
	}

	internal bool ᜄ()
	{
		return hasSuperscripts;
	}

	static sprᰳ()
	{
		StyleShareThreshold = 0.7f;
		ElementComparer = ur.ᜀ();
	}
}
