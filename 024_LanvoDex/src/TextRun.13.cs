/*
 * Groups layout items into a text run that also keeps two side collections, leading items and
 * trailing items, whose rectangles widen the run's own cached bounds. The constructors, Visit,
 * AddLeading and AddTrailing copy items in, flattening any nested run, and recompute bounds after
 * adding. Wrap merges all three collections, sorted by a TextMeasure comparer, into one list in
 * which neighbouring measures are joined into text with generated gaps and cell nodes stand
 * between them. Style is computed lazily from each item's share of characters and cached until an
 * accepted Visit clears it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Annotations;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal class TextRun : LayoutItemGroup {

	/// <summary>
	/// Share threshold, set to 0.7 in the static constructor; DetermineStyle sets a style flag only
	/// when that style's share of characters is above it.
	/// </summary>
	private static readonly float SpacingFactor;
	/// <summary>
	/// Comparer from TextMeasure.CreateComparer that sorts the merged list in CollectItems.
	/// </summary>
	private static readonly IComparer DefaultFormat;

	/// <summary>
	/// Set by AddLeading and AddTrailing; these flags guard every access to leadingItems and
	/// subItems, which stay null until the first add.
	/// </summary>
	private bool hasLeadingText;
	private bool hasTrailingText;
	private LayoutItemGroup leadingItems;
	private LayoutItemGroup subItems;
	/// <summary>
	/// Rectangle that covers the main items plus the side items; UpdateBounds rebuilds it, and
	/// Translate shifts it.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// Undefined means not yet computed; Style checks for it before calling DetermineStyle.
	/// </summary>
	private FontStyle fontStyle;

	/// <summary>
	/// Copies each item of the group and recomputes bounds after each add; style is left Undefined,
	/// so Style computes it on first use.
	/// </summary>
	internal TextRun(LayoutItemGroup group) {
		for (int index = 0; index < group.ItemCount(); index++) {
			((LayoutItemCollection)this).Add(group.GetItem(index));
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Takes the content of each cell of the group and releases each cell once its content has been
	/// added.
	/// </summary>
	internal TextRun(ElementGroup group) {
		foreach (Cell cell in group) {
			((LayoutItemCollection)this).Add(cell.GetContent());
			cell.Release();
			UpdateBounds();
		}
		fontStyle = FontStyle.Undefined;
	}

	internal TextRun(ArrayList items)
		: base(items) {
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	internal TextRun(ColumnGroup group)
		: base((ILayoutItem)group) {
		UpdateBounds();
		fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the base items and a frame around the combined bounds, then the trailing and the
	/// leading items, each with its own frame pen and only when its flag is set.
	/// </summary>
	internal override void Render(RenderContext context) {
		base.Render(context);
		DrawHelper.DrawFrame(context, Bounds(), DrawHelper.BorderPen);
		if (hasTrailingText) {
			((ILayoutItem)subItems).Render(context);
			DrawHelper.DrawFrame(context, subItems.Bounds(), DrawHelper.TrailingPen);
		}
		if (hasLeadingText) {
			((ILayoutItem)leadingItems).Render(context);
			DrawHelper.DrawFrame(context, leadingItems.Bounds(), DrawHelper.LeadingPen);
		}
	}

	/// <summary>
	/// Absorbs an item and reports whether it was taken. ColumnGroup and CellNode go to base.Visit.
	/// A TextRun is flattened: its main items come here, and its trailing and leading items go
	/// through AddTrailing and AddLeading so they stay on the same side. Other groups and aligners
	/// add their cells' contents. Any other type returns false and leaves bounds and style
	/// untouched.
	/// </summary>
	internal override bool Visit(ILayoutItem item) {
		bool accepted = true;
		if (item is ColumnGroup || item is CellNode) {
			base.Visit(item);
		} else {
			TextRun run = item as TextRun;
			if (run != null) {
				for (int index = 0; index < run.ItemCount(); index++) {
					((LayoutItemCollection)this).Add(((LayoutItemGroup)run).GetItem(index));
				}
				if (run.hasTrailingText) {
					for (int index = 0; index < run.subItems.ItemCount(); index++) {
						AddTrailing(run.subItems.GetItem(index));
					}
				}
				if (run.hasLeadingText) {
					for (int index = 0; index < run.leadingItems.ItemCount(); index++) {
						AddLeading(run.leadingItems.GetItem(index));
					}
				}
			} else {
				LayoutItemGroup group = item as LayoutItemGroup;
				if (group != null) {
					foreach (Cell cell in group) {
						((LayoutItemCollection)this).Add(cell.GetContent());
					}
				} else {
					ColumnAligner aligner = item as ColumnAligner;
					if (aligner != null) {
						foreach (Cell cell in aligner) {
							((LayoutItemCollection)this).Add(cell.GetContent());
						}
					} else {
						accepted = false;
					}
				}
			}
		}
		// Accepted input changes the content, so bounds are rebuilt and the cached style is
		// cleared for Style to recompute.
		if (accepted) {
			UpdateBounds();
			fontStyle = FontStyle.Undefined;
		}
		return accepted;
	}

	/// <summary>
	/// Adds to the leading collection and creates it on first use. A ColumnGroup is added as it is;
	/// a TextRun is flattened, with its main, trailing and leading items all going into leading
	/// items; any other type throws. The flag is set before the type check, so it stays set even
	/// when the call throws.
	/// </summary>
	internal void AddLeading(ILayoutItem item) {
		hasLeadingText = true;
		if (leadingItems == null) {
			leadingItems = new LayoutItemGroup();
		}
		if (item is ColumnGroup) {
			((LayoutItemCollection)leadingItems).Add(item);
		} else if (item is TextRun) {
			TextRun run = (TextRun)item;
			for (int index = 0; index < run.ItemCount(); index++) {
				((LayoutItemCollection)leadingItems).Add(((LayoutItemGroup)run).GetItem(index));
			}
			if (run.hasTrailingText) {
				for (int index = 0; index < run.subItems.ItemCount(); index++) {
					((LayoutItemCollection)leadingItems).Add(run.subItems.GetItem(index));
				}
			}
			if (run.hasLeadingText) {
				for (int index = 0; index < run.leadingItems.ItemCount(); index++) {
					((LayoutItemCollection)leadingItems).Add(run.leadingItems.GetItem(index));
				}
			}
		} else {
			throw new InvalidOperationException(Pdf3DAnnotation.Decode("㹇曢䄤恪嬬㔮腰㠲⠴㔶ㄸ\u3a7a㠼㼾", 18));
		}
		UpdateBounds();
	}

	/// <summary>
	/// Does for the trailing collection what AddLeading does for the leading one, with the same
	/// flattening and the same throw for other types.
	/// </summary>
	internal void AddTrailing(ILayoutItem item) {
		hasTrailingText = true;
		if (subItems == null) {
			subItems = new LayoutItemGroup();
		}
		if (item is ColumnGroup) {
			((LayoutItemCollection)subItems).Add(item);
		} else if (item is TextRun) {
			TextRun run = (TextRun)item;
			for (int index = 0; index < run.ItemCount(); index++) {
				((LayoutItemCollection)subItems).Add(((LayoutItemGroup)run).GetItem(index));
			}
			if (run.hasTrailingText) {
				for (int index = 0; index < run.subItems.ItemCount(); index++) {
					((LayoutItemCollection)subItems).Add(run.subItems.GetItem(index));
				}
			}
			if (run.hasLeadingText) {
				for (int index = 0; index < run.leadingItems.ItemCount(); index++) {
					((LayoutItemCollection)subItems).Add(run.leadingItems.GetItem(index));
				}
			}
		} else {
			throw new InvalidOperationException(Pdf3DAnnotation.Decode("㹇曢䄤恪嬬㔮腰㠲⠴㔶ㄸ\u3a7a㠼㼾", 17));
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base extent and grows it to enclose the side items. Leading items can extend
	/// it up, left and right, but never down; trailing items can extend it down, left and right,
	/// but never up. Example: with an extent of top 10 and height 20, a leading item at top 4 gives
	/// height 26 and Y 4, so the bottom stays at 30.
	/// </summary>
	private void UpdateBounds() {
		base.RecalculateBounds();
		bounds = extent.ToRectangle();
		if (hasLeadingText) {
			for (int index = 0; index < leadingItems.ItemCount(); index++) {
				if (bounds.Top > leadingItems.GetItem(index).Bounds().Top) {
					bounds.Height += bounds.Top - leadingItems.GetItem(index).Bounds().Top;
					bounds.Y = leadingItems.GetItem(index).Bounds().Y;
				}
				if (bounds.Left > leadingItems.GetItem(index).Bounds().Left) {
					bounds.Width += bounds.Left - leadingItems.GetItem(index).Bounds().Left;
					bounds.X = leadingItems.GetItem(index).Bounds().X;
				}
				if (bounds.Right < leadingItems.GetItem(index).Bounds().Right) {
					bounds.Width += leadingItems.GetItem(index).Bounds().Right - bounds.Right;
				}
			}
		}
		if (hasTrailingText) {
			for (int index = 0; index < subItems.ItemCount(); index++) {
				if (bounds.Bottom < subItems.GetItem(index).Bounds().Bottom) {
					bounds.Height += subItems.GetItem(index).Bounds().Bottom - bounds.Bottom;
				}
				// Width grows by the overhang before X moves left, which keeps the right edge in
				// place.
				if (bounds.Left > subItems.GetItem(index).Bounds().Left) {
					bounds.Width += bounds.Left - subItems.GetItem(index).Bounds().Left;
					bounds.X = subItems.GetItem(index).Bounds().X;
				}
				if (bounds.Right < subItems.GetItem(index).Bounds().Right) {
					bounds.Width += subItems.GetItem(index).Bounds().Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Sums the text lengths of items flagged Regular, Bold and Italic (one item can count toward
	/// several), divides each sum by the total length and ORs in each style whose share is above
	/// SpacingFactor. Example: 8 bold and 2 regular characters give shares 0.8 and 0.2, so only
	/// Bold is set.
	/// </summary>
	private void DetermineStyle() {
		float[] shares = new float[3];
		int totalLength = 0;
		for (int index = 0; index < ItemCount(); index++) {
			if ((base.GetItem(index).Style() & FontStyle.Regular) == FontStyle.Regular) {
				shares[0] += base.GetItem(index).Text().Length;
			}
			if ((base.GetItem(index).Style() & FontStyle.Bold) == FontStyle.Bold) {
				shares[1] += base.GetItem(index).Text().Length;
			}
			if ((base.GetItem(index).Style() & FontStyle.Italic) == FontStyle.Italic) {
				shares[2] += base.GetItem(index).Text().Length;
			}
			totalLength += base.GetItem(index).Text().Length;
		}
		// With a total length of zero, each share becomes NaN, no comparison below succeeds, and
		// the style falls through to Mixed.
		for (int index = 0; index < 3; index++) {
			shares[index] /= totalLength;
		}
		bool found = false;
		for (int index = 0; index < 3; index++) {
			if (shares[index] > SpacingFactor) {
				switch (index) {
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
		}
		if (!found) {
			fontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds() {
		return bounds;
	}

	/// <summary>
	/// Returns an empty list for an empty run. Otherwise it walks the sorted measures and cell
	/// nodes. The held measure's text, plus the gap to the next measure, goes into pending, and
	/// once the next measure is not a continuation, the buffer becomes the held measure's text and
	/// that measure is emitted. A cell node flushes the held measure and is emitted itself, which
	/// resets the chain.
	/// </summary>
	internal ArrayList Wrap(bool option, RecognitionMode mode, float startPosition, float tolerance) {
		ArrayList result = new ArrayList();
		if (IsEmpty()) {
			return result;
		}
		ArrayList items = CollectItems(option);
		StringBuilder pending = new StringBuilder(ItemCount());
		TextMeasure current = null;
		TextMeasure previous = null;
		int addedLength = 0;
		float carry = 0f;
		for (int index = 0; index < items.Count; index++) {
			TextMeasure measure = items[index] as TextMeasure;
			if (measure != null) {
				// Only the first item gets a leading gap measured from startPosition; carry is
				// shared by every BuildGap call in this method.
				if (index == 0) {
					string lead = measure.BuildGap(startPosition, tolerance, ref carry);
					if (lead.Length > 0) {
						measure.SetText(string.Concat(lead, measure.GetText()));
					}
				}
				if (current != null) {
					pending.Append(current.GetText());
					string gap = measure.BuildGap(current.GetLeft() + current.GetSize().Width, tolerance, ref carry);
					addedLength += gap.Length;
					if (gap.Length > 0) {
						pending.Append(gap);
					}
					// The space count grows by the gap characters added since the last flush; a
					// measure that is not Regular takes the baseline of the measure that follows
					// it.
					if (!measure.IsContinuation((object)current)) {
						current.SetText(pending.ToString());
						current.SetSpaceCount(current.GetSpaceCount() + addedLength);
						pending.Length = 0;
						addedLength = 0;
						if (current.GetScriptState() != SuperscriptStateEnum.Regular) {
							current.SetBaseline(measure.GetBaseline());
						}
						result.Add(current);
					}
				}
			} else {
				CellNode cell = items[index] as CellNode;
				if (cell != null) {
					if (current != null) {
						pending.Append(current.GetText());
						if (mode == RecognitionMode.Exact) {
							StringBuilder padding = new StringBuilder();
							RectangleF cellBounds = cell.Bounds();
							float distance = cellBounds.Right - current.GetBounds().Right;
							float spaceWidth = current.GetSpaceWidth();
							// Example: a distance of 25 with space width 10 gives 2.5 columns, so
							// 2 spaces; 2.7 gives 3, because the fraction is above 0.6; 0.5 gives
							// none.
							double columns = distance / spaceWidth;
							if (columns > 0.6f) {
								int whole = (int)Math.Floor(columns);
								int count = columns - whole > 0.6f ? whole + 1 : whole;
								for (int space = 0; space < count; space++) {
									padding.Append(' ');
								}
							}
							pending.Append(padding.ToString());
						}
						current.SetText(pending.ToString());
						current.SetSpaceCount(current.GetSpaceCount() + addedLength);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular) {
							current.SetBaseline(measure.GetBaseline());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(cell);
					pending.Length = 0;
					addedLength = 0;
				}
			}
			// previous trails current by one measure, so the tail gap after the loop can be built
			// from it.
			if (current != null) {
				previous = current;
			}
			current = measure;
		}
		// Text still pending from a continuation chain is put in front of the last measure's text,
		// joined by a tail gap.
		if (current != null) {
			if (pending.Length != 0 && previous != null) {
				string tail = previous.BuildGap(current.GetLeft() + current.GetSize().Width, tolerance, ref carry);
				if (tail == Pdf3DAnnotation.Decode("", 5)) {
					addedLength++;
				}
				current.SetSpaceCount(current.GetSpaceCount() + addedLength);
				current.SetText(string.Concat(pending.ToString(), tail, current.GetText()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Wraps leading column groups as superscript measures, trailing ones as subscript and main
	/// ones as regular; main CellNodes are added as they are, other contents are dropped, and the
	/// combined list is sorted with DefaultFormat.
	/// </summary>
	private ArrayList CollectItems(bool option) {
		ArrayList result = new ArrayList();
		if (hasLeadingText) {
			foreach (Cell cell in leadingItems) {
				ColumnGroup group = cell.GetContent() as ColumnGroup;
				if (group != null) {
					result.Add(new TextMeasure(group, option, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailingText) {
			foreach (Cell cell in subItems) {
				ColumnGroup group = cell.GetContent() as ColumnGroup;
				if (group != null) {
					result.Add(new TextMeasure(group, option, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (Cell cell in this) {
			ColumnGroup group = cell.GetContent() as ColumnGroup;
			if (group != null) {
				result.Add(new TextMeasure(group, option, SuperscriptStateEnum.Regular));
			} else {
				CellNode node = cell.GetContent() as CellNode;
				if (node != null) {
					result.Add(node);
				}
			}
		}
		result.Sort(DefaultFormat);
		return result;
	}

	/// <summary>
	/// Returns a new group holding only the side cells, trailing before leading; main items are
	/// left out.
	/// </summary>
	internal ElementGroup GetItems() {
		ElementGroup group = new ElementGroup();
		if (hasTrailingText) {
			foreach (Cell cell in subItems) {
				group.AddCell(cell);
			}
		}
		if (hasLeadingText) {
			foreach (Cell cell in leadingItems) {
				group.AddCell(cell);
			}
		}
		return group;
	}

	/// <summary>
	/// Without side items, returns the base text. Otherwise it gathers the main, trailing and
	/// leading items, passes the list to LineMerger.Arrange, joins each item's text in the
	/// resulting order and appends one more decoded string.
	/// </summary>
	internal override string Text() {
		if (!(hasTrailingText || hasLeadingText)) {
			return base.Text();
		}
		ArrayList items = new ArrayList();
		for (int index = 0; index < ItemCount(); index++) {
			items.Add(base.GetItem(index));
		}
		if (hasTrailingText) {
			for (int index = 0; index < subItems.ItemCount(); index++) {
				items.Add(subItems.GetItem(index));
			}
		}
		if (hasLeadingText) {
			for (int index = 0; index < leadingItems.ItemCount(); index++) {
				items.Add(leadingItems.GetItem(index));
			}
		}
		LineMerger.Arrange(items);
		StringBuilder builder = new StringBuilder();
		for (int index = 0; index < items.Count; index++) {
			builder.Append(((ILayoutItem)items[index]).Text());
		}
		builder.Append(Pdf3DAnnotation.Decode("⚏契曓渕ᙗ瑙栙灯汱ᑳ捵格换瑩摯浱⁳ⱳ⑵", 14));
		return builder.ToString();
	}

	internal RectangleF Region() {
		return base.Region();
	}

	internal override FontStyle Style() {
		if (fontStyle == FontStyle.Undefined) {
			DetermineStyle();
		}
		return fontStyle;
	}

	/// <summary>
	/// Uses the main items' origin when any exist, else the first trailing item's origin, else the
	/// first leading item's origin; a run with none of these throws.
	/// </summary>
	internal override PointF Origin() {
		if (ItemCount() != 0) {
			return base.Origin();
		}
		if (hasTrailingText) {
			return subItems.GetItem(0).Origin();
		}
		if (hasLeadingText) {
			return leadingItems.GetItem(0).Origin();
		}
		throw new InvalidOperationException(Pdf3DAnnotation.Decode("曢䄤恪嬬㔮腰㠲⠴㔶ㄸ\u3a7a㠼㼾", 13));
	}

	/// <summary>
	/// Moves the run so its base origin lands on target, shifting main, trailing and leading items
	/// by the same delta and shifting the cached bounds instead of recomputing them. Example:
	/// origin (5,5) and target (8,2) give delta (3,-3).
	/// </summary>
	internal override void Translate(PointF target) {
		PointF origin = base.Origin();
		PointF delta = new PointF(target.X - origin.X, target.Y - base.Origin().Y);
		Offset(delta);
		if (hasTrailingText) {
			subItems.Offset(delta);
		}
		if (hasLeadingText) {
			leadingItems.Offset(delta);
		}
		bounds.X += delta.X;
		bounds.Y += delta.Y;
	}

	internal bool HasLeading() {
		return hasTrailingText;
	}

	internal bool HasTrailing() {
		return hasLeadingText;
	}

	static TextRun() {
		SpacingFactor = 0.7f;
		DefaultFormat = TextMeasure.CreateComparer();
	}
}
