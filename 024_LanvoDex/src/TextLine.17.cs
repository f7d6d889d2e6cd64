/*
 * Builds a text line from runs and treats superscript and subscript runs as two side collections
 * next to its main elements. The leadingRuns collection feeds the top edge of the bounds and
 * becomes Superscript fragments. The trailingRuns collection feeds the bottom edge and becomes
 * Subscript fragments. Each change to the content recomputes the cached bounds and resets the
 * style to Undefined, so Style() computes it again the next time it is read. WrapFragments sorts
 * every fragment, joins neighbours with computed gap text, and splits the line wherever a space
 * element appears.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;

internal class TextLine : sprḶ {

	/// <summary>
	/// A share of text length above which a style counts as dominant in ComputeStyle.
	/// </summary>
	private static readonly float widthRatio;
	/// <summary>
	/// Orders the mixed list of TextFragment and space objects built in CollectFragments.
	/// </summary>
	private static readonly IComparer orderComparer;

	/// <summary>
	/// Set only by AppendTrailing, so it tells whether trailingRuns exists; every read of
	/// trailingRuns checks this flag first.
	/// </summary>
	private bool leadingPart;
	/// <summary>
	/// Set only by AppendLeading, so it tells whether leadingRuns exists.
	/// </summary>
	private bool trailingPart;
	private sprḶ leadingRuns;
	private sprḶ trailingRuns;
	/// <summary>
	/// Cached union of the main bounds and both side collections, kept current by UpdateBounds.
	/// </summary>
	private RectangleF bounds;
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;

	static TextLine() {
		widthRatio = 0.7f;
		orderComparer = TextFragment.ᜀ();
	}

	internal TextLine(sprḶ source) {
		int index = 0;
		// Bounds are recomputed after each element is added, not only once at the end.
		while (true) {
			if (index >= source.ᜌ()) {
				break;
			}
			((spr᭰)this).ᜀ(source.ᜀ(index));
			this.UpdateBounds();
			index++;
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(sprᤣ entries) {
		ElementEntry entry;
		IEnumerator enumerator = entries.GetEnumerator();
		// This is the hand-written form of foreach, so the enumerator is disposed even if adding
		// an entry throws.
		try {
			while (enumerator.MoveNext()) {
				entry = (ElementEntry)enumerator.Current;
				((spr᭰)this).ᜀ(entry.ᜇ());
				entry.ᜆ();
				this.UpdateBounds();
			}
		} finally {
			IDisposable disposable = (object)enumerator as IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(ArrayList elements) : base(elements) {
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextLine(sprẼ run) : base((sprῙ)run) {
		this.UpdateBounds();
		this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the main content and its outline, then each side collection with its own outline,
	/// using a distinct Renderer value for each.
	/// </summary>
	internal override void Draw(ElementVisitor visitor) {
		base.Draw(visitor);
		Renderer.ᜀ(visitor, this.Bounds(), Renderer.mbr);
		if (this.leadingPart) {
			((sprῙ)this.trailingRuns).Draw(visitor);
			Renderer.ᜀ(visitor, this.trailingRuns.Bounds(), Renderer.ᜁ);
		}
		if (this.trailingPart) {
			((sprῙ)this.leadingRuns).Draw(visitor);
			Renderer.ᜀ(visitor, this.leadingRuns.Bounds(), Renderer.ᜂ);
		}
	}

	/// <summary>
	/// Returns false and leaves the line unchanged when the element is none of the handled kinds;
	/// on success the bounds are recomputed and the style is reset.
	/// </summary>
	internal override bool TryAppend(sprῙ element) {
		bool appended = true;
		if (element is sprẼ || element is sprἈ) {
			base.TryAppend(element);
		} else {
			// A merged TextLine keeps its side collections on the same sides they had, instead of
			// moving them into the main elements.
			TextLine line = element as TextLine;
			if (line != null) {
				for (int i = 0; i < line.ᜌ(); i++) {
					((spr᭰)this).ᜀ(((sprḶ)line).ᜀ(i));
				}
				if (line.leadingPart) {
					for (int i = 0; i < line.trailingRuns.ᜌ(); i++) {
						this.AppendTrailing(line.trailingRuns.ᜀ(i));
					}
				}
				if (line.trailingPart) {
					for (int i = 0; i < line.leadingRuns.ᜌ(); i++) {
						this.AppendLeading(line.leadingRuns.ᜀ(i));
					}
				}
			} else {
				sprḶ composite = element as sprḶ;
				if (composite != null) {
					foreach (ElementEntry entry in composite) {
						((spr᭰)this).ᜀ(entry.ᜇ());
					}
				} else {
					spr᷾ group = element as spr᷾;
					if (group != null) {
						foreach (ElementEntry entry in group) {
							((spr᭰)this).ᜀ(entry.ᜇ());
						}
					} else {
						appended = false;
					}
				}
			}
		}
		if (appended) {
			this.UpdateBounds();
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return appended;
	}

	/// <summary>
	/// Adds a run to leadingRuns, which marks the line as having content raised above it; a nested
	/// TextLine is flattened, and its main elements and both of its side collections all land in
	/// leadingRuns.
	/// </summary>
	internal void AppendLeading(sprῙ element) {
		this.trailingPart = true;
		if (this.leadingRuns == null) {
			this.leadingRuns = new sprḶ();
		}
		if (element is sprẼ) {
			((spr᭰)this.leadingRuns).ᜀ(element);
		} else if (element is TextLine) {
			TextLine line = (TextLine)(object)element;
			for (int i = 0; i < line.ᜌ(); i++) {
				((spr᭰)this.leadingRuns).ᜀ(((sprḶ)line).ᜀ(i));
			}
			if (line.leadingPart) {
				for (int i = 0; i < line.trailingRuns.ᜌ(); i++) {
					((spr᭰)this.leadingRuns).ᜀ(line.trailingRuns.ᜀ(i));
				}
			}
			if (line.trailingPart) {
				for (int i = 0; i < line.leadingRuns.ᜌ(); i++) {
					((spr᭰)this.leadingRuns).ᜀ(line.leadingRuns.ᜀ(i));
				}
			}
		} else {
			// Only runs and TextLines are accepted; any other element throws.
			throw new InvalidOperationException("ShapeComposite cannot be added to ShapeOption");
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Mirrors AppendLeading for trailingRuns, which sit below the line.
	/// </summary>
	internal void AppendTrailing(sprῙ element) {
		this.leadingPart = true;
		if (this.trailingRuns == null) {
			this.trailingRuns = new sprḶ();
		}
		if (element is sprẼ) {
			((spr᭰)this.trailingRuns).ᜀ(element);
		} else if (element is TextLine) {
			TextLine line = (TextLine)(object)element;
			for (int i = 0; i < line.ᜌ(); i++) {
				((spr᭰)this.trailingRuns).ᜀ(((sprḶ)line).ᜀ(i));
			}
			if (line.leadingPart) {
				for (int i = 0; i < line.trailingRuns.ᜌ(); i++) {
					((spr᭰)this.trailingRuns).ᜀ(line.trailingRuns.ᜀ(i));
				}
			}
			if (line.trailingPart) {
				for (int i = 0; i < line.leadingRuns.ᜌ(); i++) {
					((spr᭰)this.trailingRuns).ᜀ(line.leadingRuns.ᜀ(i));
				}
			}
		} else {
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		this.UpdateBounds();
	}

	/// <summary>
	/// Starts from the base recomputation and dvk.ᜌ(), then widens the rectangle. Leading runs can
	/// lift the top or widen the sides, and trailing runs can lower the bottom or widen the sides.
	/// </summary>
	private void UpdateBounds() {
		base.__n6235e2d6b703075f237d6e78();
		this.bounds = dvk.ᜌ();
		if (this.trailingPart) {
			for (int i = 0; i < this.leadingRuns.ᜌ(); i++) {
				RectangleF runBounds = this.leadingRuns.ᜀ(i).Bounds();
				// Height grows before Y moves, so the bottom stays fixed; example: Y=10, H=20, run
				// top 6 gives H=24, Y=6, bottom still 30.
				if (this.bounds.Top > runBounds.Top) {
					this.bounds.Height += this.bounds.Top - runBounds.Top;
					this.bounds.Y = runBounds.Y;
				}
				if (this.bounds.Left > runBounds.Left) {
					this.bounds.Width += this.bounds.Left - runBounds.Left;
					this.bounds.X = runBounds.X;
				}
				if (this.bounds.Right < runBounds.Right) {
					this.bounds.Width += runBounds.Right - this.bounds.Right;
				}
			}
		}
		if (this.leadingPart) {
			for (int i = 0; i < this.trailingRuns.ᜌ(); i++) {
				RectangleF runBounds = this.trailingRuns.ᜀ(i).Bounds();
				if (this.bounds.Bottom < runBounds.Bottom) {
					this.bounds.Height += runBounds.Bottom - this.bounds.Bottom;
				}
				if (this.bounds.Left > runBounds.Left) {
					this.bounds.Width += this.bounds.Left - runBounds.Left;
					this.bounds.X = runBounds.X;
				}
				if (this.bounds.Right < runBounds.Right) {
					this.bounds.Width += runBounds.Right - this.bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums text length per style flag and divides each sum by the total length. Every style whose
	/// share exceeds widthRatio is ORed in; example: 8 bold chars of 10 gives 0.8 &gt; 0.7, so Bold
	/// is set.
	/// </summary>
	private void ComputeStyle() {
		float[] shares = new float[3];
		int total = 0;
		for (int i = 0; i < this.ᜌ(); i++) {
			if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
				shares[0] += base.ᜀ(i).Text().Length;
			}
			if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
				shares[1] += base.ᜀ(i).Text().Length;
			}
			if ((base.ᜀ(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
				shares[2] += base.ᜀ(i).Text().Length;
			}
			total += base.ᜀ(i).Text().Length;
		}
		for (int i = 0; i < 3; i++) {
			// With zero total length every share becomes NaN, no comparison passes, and the style
			// ends as Mixed.
			shares[i] /= total;
		}
		bool matched = false;
		for (int i = 0; i < 3; i++) {
			if (shares[i] > widthRatio) {
				switch (i) {
				case 0:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					matched = true;
					break;
				case 1:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					matched = true;
					break;
				case 2:
					this.style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					matched = true;
					break;
				}
			}
		}
		// When no style is dominant, the result is replaced by Mixed instead of being combined
		// with other flags.
		if (!matched) {
			this.style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds() {
		return this.bounds;
	}

	/// <summary>
	/// Returns fragments and spaces in sorted order. Adjacent fragments that fragment.ᜀ(current)
	/// accepts are merged into one text buffer, and position is shared by ref across every gap
	/// computation.
	/// </summary>
	internal ArrayList WrapFragments(bool preserveSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode recognitionMode, float startX, float tolerance) {
		ArrayList result = new ArrayList();
		if (ᜠ()) {
			return result;
		}
		ArrayList fragments = this.CollectFragments(preserveSpace);
		StringBuilder text = new StringBuilder(this.ᜌ());
		TextFragment current = null;
		TextFragment previous = null;
		int added = 0;
		float position = 0f;
		for (int index = 0; index < fragments.Count; index++) {
			TextFragment fragment = fragments[index] as TextFragment;
			if (fragment != null) {
				// The first fragment gets leading text computed from startX.
				if (index == 0) {
					string lead = fragment.ᜀ(startX, tolerance, ref position);
					if (lead.Length > 0) {
						fragment.ᜀ(string.Concat(lead, fragment.ᜃ()));
					}
				}
				if (current != null) {
					text.Append(current.ᜃ());
					SizeF currentSize = current.ᜄ();
					// The gap text is measured from the right edge of the previous fragment, which
					// is its start plus its measured width.
					string gap = fragment.ᜀ(current.ᜌ() + currentSize.Width, tolerance, ref position);
					added += gap.Length;
					if (gap.Length > 0) {
						text.Append(gap);
					}
					// A rejected pairing flushes the buffered text into current and adds the count
					// of inserted gap characters to its ᜈ() value.
					if (!fragment.ᜀ((object)current)) {
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜈ() + added);
						text.Length = 0;
						added = 0;
						if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
				}
			} else {
				sprἈ space = fragments[index] as sprἈ;
				if (space != null) {
					if (current != null) {
						text.Append(current.ᜃ());
						// Only the default recognition mode pads with spaces. The count is
						// distance divided by character width, rounded up when the fraction
						// exceeds 0.6; example: 10/3=3.33 gives 3 spaces, and 2.7 gives 3.
						if (recognitionMode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)) {
							StringBuilder spaces = new StringBuilder();
							RectangleF spaceBounds = space.Bounds();
							RectangleF currentBounds = current.ᜉ();
							float distance = spaceBounds.Right - currentBounds.Right;
							float charWidth = current.ᜆ();
							double ratio = distance / charWidth;
							if (ratio > 0.6f) {
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6f ? whole + 1 : whole;
								for (int i = 0; i < count; i++) {
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.ᜀ(text.ToString());
						current.ᜀ(current.ᜈ() + added);
						if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
							current.ᜀ(fragment.ᜁ());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					// The space element is kept in the output, and the buffer starts over after
					// it.
					result.Add(space);
					text.Length = 0;
					added = 0;
				}
			}
			if (current != null) {
				previous = current;
			}
			// In the space branch fragment is null, so this clears current.
			current = fragment;
		}
		if (current == null) {
			return result;
		}
		// Any buffered text from merged fragments is prepended to the last fragment, along with a
		// tail gap.
		if (text.Length != 0 && previous != null) {
			SizeF lastSize = current.ᜄ();
			string tail = previous.ᜀ(current.ᜌ() + lastSize.Width, tolerance, ref position);
			if (tail == LanvoDex.Actions.PdfNamedAction.b("", 8)) {
				added++;
			}
			current.ᜀ(current.ᜈ() + added);
			current.ᜀ(string.Concat(text.ToString(), tail, current.ᜃ()));
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Side runs are tagged Superscript for leadingRuns and Subscript for trailingRuns. Spaces are
	/// taken only from the main elements, and the whole list is sorted by orderComparer.
	/// </summary>
	private ArrayList CollectFragments(bool preserveSpace) {
		ArrayList fragments = new ArrayList();
		if (this.trailingPart) {
			foreach (ElementEntry entry in this.leadingRuns) {
				sprẼ run = (object)entry.ᜇ() as sprẼ;
				if (run != null) {
					fragments.Add(new TextFragment(run, preserveSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (this.leadingPart) {
			foreach (ElementEntry entry in this.trailingRuns) {
				sprẼ run = (object)entry.ᜇ() as sprẼ;
				if (run != null) {
					fragments.Add(new TextFragment(run, preserveSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementEntry entry in this) {
			sprẼ run = (object)entry.ᜇ() as sprẼ;
			if (run != null) {
				fragments.Add(new TextFragment(run, preserveSpace, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			} else {
				sprἈ space = (object)entry.ᜇ() as sprἈ;
				if (space != null) {
					fragments.Add(space);
				}
			}
		}
		fragments.Sort(orderComparer);
		return fragments;
	}

	/// <summary>
	/// Returns only the side-collection entries, trailingRuns first; main elements are not
	/// included.
	/// </summary>
	internal sprᤣ FlattenElements() {
		sprᤣ entries = new sprᤣ();
		if (this.leadingPart) {
			foreach (ElementEntry entry in this.trailingRuns) {
				entries.ᜄ(entry);
			}
		}
		if (this.trailingPart) {
			foreach (ElementEntry entry in this.leadingRuns) {
				entries.ᜄ(entry);
			}
		}
		return entries;
	}

	/// <summary>
	/// Without side runs this is the base text. Otherwise all three collections are combined and
	/// passed to sprẺ.ᜁ before their texts are joined, followed by a fixed suffix.
	/// </summary>
	internal override string Text() {
		if (!(this.leadingPart | this.trailingPart)) {
			return base.Text();
		}
		ArrayList elements = new ArrayList();
		for (int i = 0; i < this.ᜌ(); i++) {
			elements.Add((object)base.ᜀ(i));
		}
		if (this.leadingPart) {
			for (int i = 0; i < this.trailingRuns.ᜌ(); i++) {
				elements.Add((object)this.trailingRuns.ᜀ(i));
			}
		}
		if (this.trailingPart) {
			for (int i = 0; i < this.leadingRuns.ᜌ(); i++) {
				elements.Add((object)this.leadingRuns.ᜀ(i));
			}
		}
		sprẺ.ᜁ(elements);
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < elements.Count; i++) {
			builder.Append(((sprῙ)elements[i]).Text());
		}
		builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 0));
		return builder.ToString();
	}

	/// <summary>
	/// Computed lazily; every content change resets the style to Undefined so it is computed again.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style() {
		if (this.style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
			this.ComputeStyle();
		}
		return this.style;
	}

	/// <summary>
	/// Falls back to the first trailing run and then the first leading run when there are no main
	/// elements.
	/// </summary>
	internal override PointF Location() {
		if (this.ᜌ() != 0) {
			return base.Location();
		}
		if (this.leadingPart) {
			return this.trailingRuns.ᜀ(0).Location();
		}
		if (this.trailingPart) {
			return this.leadingRuns.ᜀ(0).Location();
		}
		throw new InvalidOperationException("Specified composite contains no element and has no location.");
	}

	/// <summary>
	/// Moves every collection by the same offset and shifts the cached bounds directly instead of
	/// recomputing them.
	/// </summary>
	internal override void Location(PointF value) {
		PointF current = base.Location();
		PointF offset = new PointF(value.X - current.X, value.Y - current.Y);
		this.ᜁ(offset);
		if (this.leadingPart) {
			this.trailingRuns.ᜁ(offset);
		}
		if (this.trailingPart) {
			this.leadingRuns.ᜁ(offset);
		}
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	/// <summary>
	/// Reports whether trailingRuns is present, despite the method's name.
	/// </summary>
	internal bool HasLeadingPart() {
		return this.leadingPart;
	}

	/// <summary>
	/// Reports whether leadingRuns is present.
	/// </summary>
	internal bool HasTrailingPart() {
		return this.trailingPart;
	}
}
