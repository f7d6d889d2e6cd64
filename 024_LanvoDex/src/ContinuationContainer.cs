/// <summary>
/// Lays out this container's children as a row tree, running left to right when the continuation
/// flag is set and top to bottom when it is not. LayoutLines first merges overlapping children into
/// neighbouring containers, then sorts the children along the layout axis. It adds an empty gap row
/// wherever two consecutive items leave space between them, and it places each item either
/// directly, wrapped in a new frame, or through PlaceItem. PlaceItem records the last cell it
/// created in currentRow, and that state carries across calls to PlaceItem within a layout.
/// </summary>
internal class ContinuationContainer : sprᬽ {
	private bool continuation;
	private ElementCollection childList;
	private sprᨘ currentRow;

	internal ContinuationContainer(bool isContinuation) {
		continuation = isContinuation;
	}

	internal sprᨘ LayoutLines() {
		ᜣ();
		// The root frame gets the inverse of the continuation flag, while gap, wrapper and cell
		// frames get the flag as it is.
		sprỽ frame = CreateFrame(ᜆ(), !IsContinuation());
		sprᨘ result = new sprᨘ(frame);
		// Merging runs before the sort, so the sort and the gap pass see the children as they are
		// after merging.
		MergeOverlapping();
		// Empty means "no previous item", so the first item never produces a gap row.
		System.Drawing.RectangleF previous = System.Drawing.RectangleF.Empty;
		ElementList items = IsContinuation()
			? base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left, false)
			: base.ᜀ(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top, false);
		foreach (LayoutItem item in items) {
			if (previous != System.Drawing.RectangleF.Empty) {
				System.Drawing.RectangleF bounds = item.ᜇ().ᜆ();
				// For example, in vertical mode a previous bottom of 100 and a next top of 112
				// give a gap of 12. That creates a gap row at y=100 with height 12, spanning the
				// full width of ᜆ(). When items overlap, the gap is zero or negative and no row is
				// added.
				float gap = IsContinuation() ? bounds.Left - previous.Right : bounds.Top - previous.Bottom;
				if (gap > 0f) {
					System.Drawing.RectangleF gapBounds;
					if (IsContinuation()) {
						gapBounds = new System.Drawing.RectangleF(previous.Right, ᜆ().Top, gap, ᜆ().Height);
					}
					else {
						gapBounds = new System.Drawing.RectangleF(ᜆ().Left, previous.Bottom, ᜆ().Width, gap);
					}
					sprỽ gapFrame = CreateFrame(gapBounds, IsContinuation());
					gapFrame.ᜁ(true);
					gapFrame.ᜀ(false);
					sprᨘ gapRow = new sprᨘ(gapFrame);
					frame.ᜀ(gapFrame);
					result.ᜀ((sprὬ)gapRow);
				}
			}
			previous = item.ᜇ().ᜆ();
			sprᨘ row = item.ᜇ() as sprᨘ;
			if (row == null) {
				PlaceItem(item, result, frame);
			}
			else if (frame.ᜁ() == row.ᜀ().ᜁ()) {
				result.ᜀ((sprὬ)WrapRow(row, frame));
			}
			else {
				result.ᜀ((sprὬ)row);
				frame.ᜀ(row.ᜀ());
			}
		}
		result.ᜅ(ᜦ());
		return result;
	}

	private sprᨘ WrapRow(sprᨘ row, sprỽ parentFrame) {
		sprỽ frame = CreateFrame(row.ᜆ(), IsContinuation());
		frame.ᜀ(false);
		sprᨘ wrapper = new sprᨘ(frame);
		parentFrame.ᜀ(frame);
		wrapper.ᜀ((sprὬ)row);
		frame.ᜀ(row.ᜀ());
		return wrapper;
	}

	private void MergeOverlapping() {
		foreach (LayoutItem item in this) {
			if (item.ᜇ() is sprᨘ) {
				continue;
			}
			// The 0.5 tolerance is passed in the first argument in continuation mode and in the
			// second argument otherwise.
			ElementList neighbours = IsContinuation() ? ᜅ(item, 0.5f, 0f) : ᜆ(item, 0f, 0.5f);
			neighbours.ᜁ(FilterOverlapping(item, IsContinuation(), neighbours));
			if (neighbours.ᜇ()) {
				continue;
			}
			// Only items of type sprᬽ take in their overlapping neighbours; any other item is left
			// unchanged.
			sprᬽ container = item.ᜇ() as sprᬽ;
			if (container == null) {
				continue;
			}
			foreach (LayoutItem other in neighbours) {
				container.ᜀ(other.ᜇ());
				other.ᜆ();
			}
		}
	}

	private static ElementList FilterOverlapping(LayoutItem reference, bool horizontal, ElementList candidates) {
		ElementList result = new ElementList();
		foreach (LayoutItem candidate in candidates) {
			bool overlaps = horizontal
				? FloatUtil.ᜋ(candidate.ᜇ(), reference.ᜇ())
				: FloatUtil.ᜊ(candidate.ᜇ(), reference.ᜇ());
			if (overlaps) {
				result.ᜄ(candidate);
			}
		}
		return result;
	}

	/// <summary>
	/// Stretches the rectangle across the cross axis to ᜆ(). For example, in horizontal mode,
	/// bounds (10,5,20,8) inside a rectangle with y=0 and height 50 become (10,0,20,50).
	/// </summary>
	private System.Drawing.RectangleF AlignToBounds(System.Drawing.RectangleF bounds) {
		if (IsContinuation()) {
			bounds.Height = ᜆ().Height;
			bounds.Location = new System.Drawing.PointF(bounds.Location.X, ᜆ().Location.Y);
		}
		else {
			bounds.Width = ᜆ().Width;
			bounds.Location = new System.Drawing.PointF(ᜆ().Location.X, bounds.Location.Y);
		}
		return bounds;
	}

	private void DistributeTable(TableLayout table, sprᬽ target) {
		// Splits the table into parts, rebuilds them as a sorted collection, and moves the results
		// into the target.
		System.Collections.ArrayList parts = ElementUtil.ᜀ(table, false);
		ElementCollection collection = new ElementCollection();
		foreach (TableLayout part in parts)
			((sprᬽ)collection).ᜀ((sprὬ)part);
		sprṡ builder = new sprṡ(collection);
		collection.ᜀ(builder.ᜇ());
		ElementSorter.ᜂ(collection);
		foreach (LayoutItem item in collection)
			target.ᜀ(item.ᜇ());
	}

	private static float OverlapWidth(System.Drawing.RectangleF first, System.Drawing.RectangleF second) {
		// Projects the second rectangle onto the first one's vertical span, so only horizontal
		// overlap counts. For example, X ranges 0–100 and 80–150 give 20, and disjoint ranges give
		// 0.
		return System.Drawing.RectangleF.Intersect(first, new System.Drawing.RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
	}

	private void PlaceItem(LayoutItem item, sprᨘ target, sprỽ frame) {
		// A table that overlaps the previously placed cell by more than 1 horizontally has its
		// children appended to that cell instead of getting a new cell.
		if (currentRow != null && item.ᜇ() is TableLayout && OverlapWidth(currentRow.ᜆ(), item.ᜇ().ᜆ()) > 1f) {
			foreach (LayoutItem child in item.ᜇ()) {
				currentRow.ᜀ(child.ᜇ());
			}
			return;
		}
		System.Drawing.RectangleF bounds = AlignToBounds(item.ᜇ().ᜆ());
		sprỽ cellFrame = CreateFrame(bounds, IsContinuation());
		cellFrame.ᜀ(false);
		sprᨘ cell = new sprᨘ(cellFrame);
		frame.ᜀ(cellFrame);
		if (item.ᜇ() is TableLayout) {
			DistributeTable((TableLayout)item.ᜇ(), cell);
		}
		else if (item.ᜇ() is ContinuationContainer) {
			ContinuationContainer nested = new ContinuationContainer(true);
			nested.ᜅ(item.ᜇ().ᜦ());
			foreach (LayoutItem child in item.ᜇ()) {
				TableLayout table = child.ᜇ() as TableLayout;
				if (table != null)
					DistributeTable(table, nested);
				else
					((sprᬽ)nested).ᜀ(child.ᜇ());
				cell.ᜀ((sprὬ)nested);
			}
		}
		else {
			cell.ᜀ(item.ᜇ());
		}
		target.ᜀ((sprὬ)cell);
		// Only newly created cells update currentRow.
		currentRow = cell;
	}

	private static sprỽ CreateFrame(System.Drawing.RectangleF bounds, bool horizontal) {
		sprἔ[] corners = new sprṭ(bounds).ᜋ();
		return new sprỽ(corners[3], corners[0], corners[1], corners[2], horizontal);
	}

	internal bool IsContinuation() {
		return continuation;
	}

	internal override void Paint(DrawContext context) {
		base.Paint(context);
		spr៉.ᜀ(context, ᜆ(), spr៉.ᜄ);
	}

	internal bool HasNarrowChild() {
		if (IsContinuation()) {
			foreach (LayoutItem item in this) {
				// The result is true as soon as one child is below 1.3, and always false outside
				// continuation mode.
				if (FloatUtil.ᜁ(item.ᜇ()) < 1.3f)
					return true;
			}
		}
		return false;
	}

	internal bool AllChildrenNarrow() {
		if (!IsContinuation())
			return false;
		foreach (LayoutItem item in this) {
			// A child exactly at 1.3 still counts as narrow here. An empty continuation container
			// returns true.
			if (FloatUtil.ᜁ(item.ᜇ()) > 1.3f)
				return false;
		}
		return true;
	}

	internal ElementCollection ChildList() {
		return childList;
	}

	internal void SetChildList(ElementCollection value) {
		childList = value;
	}
}
