internal partial class ComposedElement : Column {
	/// <summary>
	/// Copies the column's children in index order. Each pass runs through Add, so nested composed
	/// elements, columns and groups are flattened, and any child of another type is dropped because
	/// Add returns false for it. The font style is set back to Undefined so that the FontStyle
	/// getter computes it again on first read.
	/// </summary>
	internal ComposedElement(Column column) {
		int index = 0;
		while (true) {
			if (index >= column.xlr()) {
				break;
			}
			Add(column.__n5feceb66ffc86f38d952786c(index));
			UpdateFrame();
			index++;
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ComposedElement(ElementCollection2 elements) {
		// Each cell's element is unwrapped with nel() and added, and then neh() is called on the
		// cell. The frame is grown after every cell, so Bounds is correct once the loop ends.
		foreach (Cell cell in elements) {
			Add(cell.nel());
			cell.neh();
			UpdateFrame();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ComposedElement(System.Collections.ArrayList items)
		: base(items) {
		// The base constructor fills the children without going through this class's Add, so the
		// frame has to be computed here.
		UpdateFrame();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ComposedElement(LayoutSlot slot)
		: base((Block)slot) {
		UpdateFrame();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base content is handled first, then the trailing column, then the leading column. Each
	/// call to RenderHelper.alte gets its own constant, so the main, trailing and leading areas are
	/// passed with different values.
	/// </summary>
	internal override void kpl(ClipRegion2 clip) {
		base.kpl(clip);
		RenderHelper.alte(clip, Bounds, RenderHelper.alsy);
		if (hasTrailing) {
			trailing.kpl(clip);
			RenderHelper.alte(clip, trailing.Bounds, RenderHelper.alsz);
		}
		if (hasLeading) {
			leading.kpl(clip);
			RenderHelper.alte(clip, leading.Bounds, RenderHelper.galtenix);
		}
	}

	/// <summary>
	/// Accepts LayoutSlot and TextRun2 directly and flattens containers into them. A
	/// ComposedElement is checked before Column because it derives from Column. If the order were
	/// reversed, its leading and trailing items would go through the Column branch, which walks
	/// only its cells. Any other block returns false and leaves the frame and font style as they
	/// were.
	/// </summary>
	internal override bool Add(Block block) {
		bool result = true;
		if (block is LayoutSlot || block is TextRun2) {
			base.Add(block);
		}
		else if (block is ComposedElement composed) {
			// Main children of the nested element are added recursively. Its trailing and leading
			// items keep their roles here, but AddToTrailing and AddToLeading do not keep them.
			for (int i = 0; i < composed.xlr(); i++) {
				Add(composed.__n5feceb66ffc86f38d952786c(i));
			}
			if (composed.hasTrailing) {
				for (int k = 0; k < composed.trailing.xlr(); k++) {
					AddToTrailing(composed.trailing.__n5feceb66ffc86f38d952786c(k));
				}
			}
			if (composed.hasLeading) {
				for (int j = 0; j < composed.leading.xlr(); j++) {
					AddToLeading(composed.leading.__n5feceb66ffc86f38d952786c(j));
				}
			}
		}
		else if (block is Column column) {
			foreach (Cell cell in column) {
				Add(cell.nel());
			}
		}
		else if (block is LayoutGroup group) {
			foreach (Cell cell in group) {
				Add(cell.nel());
			}
		}
		else {
			result = false;
		}
		if (result) {
			UpdateFrame();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Both flags and the column are set up before the type check. If the block is neither a slot
	/// nor a composed element, the method throws, but hasLeading stays true and leading stays
	/// allocated.
	/// </summary>
	internal void AddToLeading(Block block) {
		hasLeading = true;
		if (leading == null) {
			leading = new Column();
		}
		if (block is LayoutSlot) {
			leading.Add(block);
		}
		else if (block is ComposedElement) {
			ComposedElement composed = (ComposedElement)block;
			for (int i = 0; i < composed.xlr(); i++) {
				leading.Add(composed.__n5feceb66ffc86f38d952786c(i));
			}
			if (composed.hasTrailing) {
				for (int k = 0; k < composed.trailing.xlr(); k++) {
					leading.Add(composed.trailing.__n5feceb66ffc86f38d952786c(k));
				}
			}
			if (composed.hasLeading) {
				for (int j = 0; j < composed.leading.xlr(); j++) {
					leading.Add(composed.leading.__n5feceb66ffc86f38d952786c(j));
				}
			}
		}
		else {
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("0*\u0005:9;\u0003$#5]\u001610*\u001a`\u0017336(\u001e71/+L", 5));
		}
		UpdateFrame();
	}

	/// <summary>
	/// Mirrors AddToLeading but fills the trailing column. A nested element's leading items end up
	/// in trailing too.
	/// </summary>
	internal void AddToTrailing(Block block) {
		hasTrailing = true;
		if (trailing == null) {
			trailing = new Column();
		}
		if (block is LayoutSlot) {
			trailing.Add(block);
		}
		else if (block is ComposedElement) {
			ComposedElement composed = (ComposedElement)block;
			for (int i = 0; i < composed.xlr(); i++) {
				trailing.Add(composed.__n5feceb66ffc86f38d952786c(i));
			}
			if (composed.hasTrailing) {
				for (int k = 0; k < composed.trailing.xlr(); k++) {
					trailing.Add(composed.trailing.__n5feceb66ffc86f38d952786c(k));
				}
			}
			if (composed.hasLeading) {
				for (int j = 0; j < composed.leading.xlr(); j++) {
					trailing.Add(composed.leading.__n5feceb66ffc86f38d952786c(j));
				}
			}
		}
		else {
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("0*\u0005:9;\u0003$#5]\u001610*\u001a`\u0017336(\u001e71/+L", 19));
		}
		UpdateFrame();
	}

	/// <summary>
	/// Starts from the rectangle that RectangleFactory.arxg() returns after the base refresh, then
	/// widens it to take in extra items. Leading items can push the left, right and top edges.
	/// Trailing items can push the bottom, left and right edges.
	/// </summary>
	private void UpdateFrame() {
		base.__neb1e33e8a81b697b75855af6();
		frame = RectangleFactory.arxg();
		if (hasLeading) {
			for (int i = 0; i < leading.xlr(); i++) {
				if (frame.Left > leading.__n5feceb66ffc86f38d952786c(i).Bounds.Left) {
					// The width grows before X moves, so the right edge stays fixed. Example: with
					// X=10 and Width=50 (right edge 60), an item with Left=5 gives Width=55 and
					// X=5, so the right edge is still 60.
					frame.Width += frame.Left - leading.__n5feceb66ffc86f38d952786c(i).Bounds.Left;
					frame.X = leading.__n5feceb66ffc86f38d952786c(i).Bounds.X;
				}
				if (frame.Right < leading.__n5feceb66ffc86f38d952786c(i).Bounds.Right) {
					frame.Width += leading.__n5feceb66ffc86f38d952786c(i).Bounds.Right - frame.Right;
				}
				if (frame.Top > leading.__n5feceb66ffc86f38d952786c(i).Bounds.Top) {
					// The top edge is extended in the same way. With Y=20 and Height=10, an item
					// with Top=15 gives Height=15 and Y=15, and the bottom stays at 30.
					frame.Height += frame.Top - leading.__n5feceb66ffc86f38d952786c(i).Bounds.Top;
					frame.Y = leading.__n5feceb66ffc86f38d952786c(i).Bounds.Y;
				}
			}
		}
		if (hasTrailing) {
			for (int j = 0; j < trailing.xlr(); j++) {
				if (frame.Bottom < trailing.__n5feceb66ffc86f38d952786c(j).Bounds.Bottom) {
					frame.Height += trailing.__n5feceb66ffc86f38d952786c(j).Bounds.Bottom - frame.Bottom;
				}
				if (frame.Left > trailing.__n5feceb66ffc86f38d952786c(j).Bounds.Left) {
					frame.Width += frame.Left - trailing.__n5feceb66ffc86f38d952786c(j).Bounds.Left;
					frame.X = trailing.__n5feceb66ffc86f38d952786c(j).Bounds.X;
				}
				if (frame.Right < trailing.__n5feceb66ffc86f38d952786c(j).Bounds.Right) {
					frame.Width += trailing.__n5feceb66ffc86f38d952786c(j).Bounds.Right - frame.Right;
				}
			}
		}
	}

	/// <summary>
	/// Slot 0 sums the text length of Regular children, slot 1 Bold and slot 2 Italic. A child with
	/// several flags counts toward each of them.
	/// </summary>
	private void ComputeFontStyle() {
		float[] lengths = new float[3];
		int total = 0;
		for (int i = 0; i < xlr(); i++) {
			if ((base.__n5feceb66ffc86f38d952786c(i).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
				lengths[1] += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
				lengths[2] += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(i).FontStyle & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
				lengths[0] += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
			}
			total += base.__n5feceb66ffc86f38d952786c(i).Text.Length;
		}
		for (int k = 0; k < 3; k++) {
			// Each sum becomes a share of the total text length. If the total is zero, 0/0 gives
			// NaN, every comparison below is false, and the result is Mixed.
			lengths[k] /= total;
		}
		bool found = false;
		for (int j = 0; j < 3; j++) {
			// Example: 10 bold characters and 2 regular ones give Bold a share of 0.83, which is
			// above the 0.7 threshold, so Bold is set. Regular's share of 0.17 is not.
			if (lengths[j] > FontSizeThreshold) {
				switch (j) {
				case 0:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					found = true;
					break;
				case 1:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					found = true;
					break;
				case 2:
					fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found) {
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override System.Drawing.RectangleF Bounds {
		get {
			return frame;
		}
	}

	/// <summary>
	/// Returns an empty list when kpy() holds. Otherwise it walks the sorted runs and merges
	/// consecutive script runs into one text, using gap strings sized from their positions.
	/// TextRun2 items are passed through unchanged and break any merge in progress.
	/// </summary>
	internal System.Collections.ArrayList BuildTextRuns(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startPosition, float spaceWidth) {
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		if (kpy()) {
			return result;
		}
		System.Collections.ArrayList runs = CollectRuns(flag);
		System.Text.StringBuilder pending = new System.Text.StringBuilder(xlr());
		ScriptRun current = null;
		ScriptRun previous = null;
		int added = 0;
		float offset = 0f;
		for (int index = 0; index < runs.Count; index++) {
			ScriptRun run = runs[index] as ScriptRun;
			if (run != null) {
				// Only the first item, and only if it is a script run, gets a prefix from
				// startPosition. The prefix is joined to the front of the run's text.
				if (index == 0) {
					string prefix = run.pzr(startPosition, spaceWidth, ref offset);
					if (prefix.Length > 0) {
						run.pzr(string.Concat(prefix, run.pzu()));
					}
				}
				if (current != null) {
					pending.Append(current.pzu());
					// The gap is measured from the right end of the pending run. Its length is
					// counted in added so that pzt() can be raised by the same number of
					// characters when the run is flushed.
					string gap = run.pzr(current.pzw() + current.qab().Width, spaceWidth, ref offset);
					added += gap.Length;
					if (gap.Length > 0) {
						pending.Append(gap);
					}
					// When the new run does not pair with the current one, the accumulated text is
					// written into the current run, the run is emitted, and the buffer and counter
					// are cleared.
					if (!run.pzr((object)current)) {
						current.pzr(pending.ToString());
						current.pzr(current.pzt() + added);
						pending.Length = 0;
						added = 0;
						if (current.pzx() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
							current.pzr(run.pzs());
						}
						result.Add(current);
					}
				}
			}
			else {
				TextRun2 textRun = runs[index] as TextRun2;
				if (textRun != null) {
					if (current != null) {
						pending.Append(current.pzu());
						// In mode 0, spaces stand in for the distance to the text run's right
						// edge, measured in units of qae(). Examples: a ratio of 2.5 gives 2
						// spaces, 2.7 gives 3, 0.7 gives 1, and 0.5 gives none.
						if (mode == 0) {
							System.Text.StringBuilder spaces = new System.Text.StringBuilder();
							float distance = textRun.Bounds.Right - current.qab().Right;
							double ratio = distance / current.qae();
							if (ratio > 0.6f) {
								int whole = (int)System.Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++) {
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.pzr(pending.ToString());
						current.pzr(current.pzt() + added);
						if (current.pzx() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
							current.pzr(run.pzs());
						}
						result.Add(current);
					}
					// After a TextRun2, run is null, so current also becomes null at the end of
					// this pass. No merge carries across a text run.
					previous = null;
					current = null;
					result.Add(textRun);
					pending.Length = 0;
					added = 0;
				}
			}
			if (current != null) {
				previous = current;
			}
			current = run;
		}
		// The last script run picks up any buffered text from earlier runs, plus a final gap
		// measured through previous, and is then emitted.
		if (current != null) {
			if (pending.Length != 0 && previous != null) {
				string gap = previous.pzr(current.pzw() + current.qad().Width, spaceWidth, ref offset);
				if (gap == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
					added++;
				}
				current.pzr(current.pzt() + added);
				current.pzr(string.Concat(pending.ToString(), gap, current.pzu()));
			}
			result.Add(current);
		}
		return result;
	}

	/// <summary>
	/// Leading slots are tagged Superscript, trailing slots Subscript and main slots Regular. Main
	/// TextRun2 items are kept as they are, and anything else is dropped. The final order comes
	/// from ArrayListComparer, not from the order of insertion, and ArrayList.Sort does not keep
	/// equal items in their original order.
	/// </summary>
	private System.Collections.ArrayList CollectRuns(bool flag) {
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (hasLeading) {
			foreach (Cell cell in leading) {
				LayoutSlot slot = cell.nel() as LayoutSlot;
				if (slot != null) {
					arrayList.Add(new ScriptRun(slot, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasTrailing) {
			foreach (Cell cell in trailing) {
				LayoutSlot slot = cell.nel() as LayoutSlot;
				if (slot != null) {
					arrayList.Add(new ScriptRun(slot, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (Cell cell in this) {
			LayoutSlot slot = cell.nel() as LayoutSlot;
			if (slot != null) {
				arrayList.Add(new ScriptRun(slot, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else {
				TextRun2 textRun = cell.nel() as TextRun2;
				if (textRun != null) {
					arrayList.Add(textRun);
				}
			}
		}
		arrayList.Sort(ArrayListComparer);
		return arrayList;
	}

	/// <summary>
	/// Holds only the trailing cells followed by the leading cells. Main children are not included.
	/// </summary>
	internal ElementCollection2 Elements {
		get {
			ElementCollection2 elements = new ElementCollection2();
			if (hasTrailing) {
				foreach (Cell cell in trailing) {
					elements.Add(cell);
				}
			}
			if (hasLeading) {
				foreach (Cell cell in leading) {
					elements.Add(cell);
				}
			}
			return elements;
		}
	}

	internal override string Text {
		get {
			string text = default(string);
			// When there are no extra items, the base text is used as it is. Otherwise the main,
			// trailing and leading blocks are pooled and passed to ArrayListUtil.afuw before their
			// texts are joined.
			if (hasTrailing || hasLeading) {
				System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
				int index = 0;
				while (true) {
					if (index >= xlr()) {
						break;
					}
					arrayList.Add(base.__n5feceb66ffc86f38d952786c(index));
					index++;
				}
				if (hasTrailing) {
					for (int k = 0; k < trailing.xlr(); k++) {
						arrayList.Add(trailing.__n5feceb66ffc86f38d952786c(k));
					}
				}
				if (hasLeading) {
					for (int j = 0; j < leading.xlr(); j++) {
						arrayList.Add(leading.__n5feceb66ffc86f38d952786c(j));
					}
				}
				ArrayListUtil.afuw(arrayList);
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				for (int i = 0; i < arrayList.Count; i++) {
					stringBuilder.Append(((Block)arrayList[i]).Text);
				}
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 0));
				text = stringBuilder.ToString();
			}
			else {
				text = base.Text;
			}
			return text;
		}
	}

	internal System.Drawing.RectangleF ContentArea {
		get {
			return xlp();
		}
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle {
		get {
			// Undefined marks the style as stale. The constructors and a successful Add reset it,
			// so ComputeFontStyle runs again on the next read.
			if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
				ComputeFontStyle();
			}
			return fontStyle;
		}
	}

	internal override System.Drawing.PointF Origin {
		get {
			System.Drawing.PointF empty = System.Drawing.PointF.Empty;
			// Uses the main content first, then the first trailing item, then the first leading
			// item. It throws only when all three are empty.
			if (xlr() != 0) {
				empty = base.Origin;
			}
			else if (hasTrailing) {
				empty = trailing.__n5feceb66ffc86f38d952786c(0).Origin;
			}
			else if (hasLeading) {
				empty = leading.__n5feceb66ffc86f38d952786c(0).Origin;
			}
			else {
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("0*\u0005:6>\u0007>14\u001a21`\u0014*\u0013585F/1\u001a221\u001f\f+\u001671\u0016/.U", 0));
			}
			return empty;
		}
		set {
			System.Drawing.PointF pointF = base.Origin;
			// Computes a delta from the current base origin. Example: a base origin of (10,20) and
			// a value of (15,18) give (5,-2). The delta is applied to the main, leading and
			// trailing content, and the frame is shifted by the same amount instead of being
			// recomputed.
			float x = value.X - pointF.X;
			float y = value.Y;
			System.Drawing.PointF empty = base.Origin;
			System.Drawing.PointF pointF2 = new System.Drawing.PointF(x, y - empty.Y);
			xlo(pointF2);
			if (hasLeading) {
				leading.xlo(pointF2);
			}
			if (hasTrailing) {
				trailing.xlo(pointF2);
			}
			frame.X += pointF2.X;
			frame.Y += pointF2.Y;
		}
	}

	internal bool HasTrailing {
		get {
			return hasTrailing;
		}
	}

	internal bool HasLeading {
		get {
			return hasLeading;
		}
	}

	static ComposedElement() {
		// FontSizeThreshold is the share of text a style needs in ComputeFontStyle.
		// ArrayListComparer sets the order of runs in CollectRuns.
		FontSizeThreshold = 0.7f;
		ArrayListComparer = ScriptRun.pzr();
	}
}
