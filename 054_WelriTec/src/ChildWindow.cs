/*
 * Presents a slice of a parent document source as its own source, where index 0 is the owner
 * element and every later index is shifted by the slice's start and read from the parent. Its size
 * is not stored but worked out on each read from how far the parent's start index has moved past
 * its own. Layout work goes up the chain of nested windows to the root source. AdjustLayout first
 * lines up the cells of one row side by side before passing the block on.
 */
using System;

[System.Reflection.DefaultMember("Item")]
internal class ChildWindow : DocumentSource {
	private DocumentSource parent;
	private LayoutElement2 owner;
	private int startIndex;
	private int count;

	/// <summary>
	/// Starts the window at the parent's current start index with no owner, so Count begins at 0
	/// and grows as the parent's StartIndex moves forward.
	/// </summary>
	public ChildWindow(DocumentSource A_0) {
		this.parent = A_0;
		this.owner = null;
		this.startIndex = this.parent.StartIndex;
		this.count = 0;
	}

	public ChildWindow(DocumentSource A_0, LayoutElement2 A_1, int A_2) {
		if (A_0 == null) {
			throw new System.ArgumentNullException("cc");
		}
		if (A_1 == null) {
			throw new System.ArgumentNullException("owner");
		}
		if (A_2 < 0) {
			throw new System.ArgumentOutOfRangeException("startColIndex", A_2, "<0");
		}
		this.parent = A_0;
		this.owner = A_1;
		this.startIndex = A_2;
	}

	internal LayoutElement2 GetOwner() {
		return this.owner;
	}

	/// <summary>
	/// Walks up through nested windows and returns the first parent that is not itself a
	/// ChildWindow.
	/// </summary>
	public DocumentSource GetRoot() {
		ChildWindow cgh = this.parent as ChildWindow;
		if (cgh != null) {
			return cgh.GetRoot();
		}
		return this.parent;
	}

	/// <summary>
	/// The parent must be a LayoutElement2, or the cast throws InvalidCastException.
	/// </summary>
	public ILayoutContainer GetLayoutInfo() {
		return ((LayoutElement2)this.parent).GetLayoutInfo();
	}

	/// <summary>
	/// Only acts when the block and its first child are both owned by windows, the last row under
	/// that first child has cells, its first cell is not Distributed, and its last cell is owned by
	/// text. Then every cell becomes a placeholder and the cells are placed end to end. Inline
	/// tables and pictures are placed this way, while floating ones keep their bounds. The root's
	/// AdjustLayout runs in every case.
	/// </summary>
	public void AdjustLayout(FontResolver A_0, LayoutBlock A_1) {
		if (A_1.Owner() is ChildWindow && A_1.Children().Count > 0) {
			LayoutBlock first = A_1.Children()[0];
			if (first.Owner() is ChildWindow && first.Children().Count > 0) {
				LayoutBlock row = first.Children()[first.Children().Count - 1];
				int cellCount = row.Children().Count;
				if (cellCount > 0 && row.Children()[0].Alignment != Spire.Layouting.HorizontalAlignment.Distributed) {
					object lastOwner = row.Children()[cellCount - 1].Owner();
					if (lastOwner is TextSegment || lastOwner is WelriTec.Fields.TextRange) {
						for (int cgl = 0; cgl < row.Children().Count; cgl++) {
							row.Children()[cgl].IsPlaceholder = true;
						}

						LayoutBlock firstCell = row.Children()[0];
						System.Drawing.RectangleF cgn = firstCell.Bounds();
						// The first cell keeps its X and loses Level times Spacing from its width.
						firstCell.Bounds(new System.Drawing.RectangleF(cgn.X, cgn.Y, cgn.Width - System.Convert.ToSingle(firstCell.Level * firstCell.Spacing), cgn.Height));

						for (int cgm = 1; cgm < row.Children().Count; cgm++) {
							LayoutBlock p = row.Children()[cgm - 1];
							LayoutBlock interval = row.Children()[cgm];
							object previousOwner = p.Owner;
							object currentOwner = interval.Owner;

							if (previousOwner is WelriTec.Table && ((WelriTec.Table)previousOwner).TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
								continue;
							}
							if (currentOwner is WelriTec.Table && ((WelriTec.Table)currentOwner).TextBoxFormat.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
								continue;
							}
							if (previousOwner is WelriTec.Fields.DocPicture && ((WelriTec.Fields.DocPicture)previousOwner).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
								continue;
							}
							if (currentOwner is WelriTec.Fields.DocPicture && ((WelriTec.Fields.DocPicture)currentOwner).TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
								continue;
							}

							System.Drawing.RectangleF cgo = interval.Bounds();
							float cgp = cgo.Width;

							float cgq = 0;
							if (interval.Scale != 0f) {
								cgq = System.Convert.ToSingle(interval.Level * interval.Spacing);
							}
							float cgr = cgp - cgq;
							// Places the cell right after the one before it. For example, a cell
							// before it at X 10 with width 40 puts this cell at X 50. A width of
							// 30 with Level 2, Spacing 1.5 and a nonzero Scale becomes 27.
							interval.Bounds(new System.Drawing.RectangleF(p.Bounds().X + p.Bounds().Width, interval.Bounds().Y, cgr, interval.Bounds().Height));
						}
					}
				}
			}
		}

		((LayoutElement2)this.GetRoot()).AdjustLayout(A_0, A_1);
	}

	public void Layout(FontResolver A_0, LayoutBlock A_1) {
		((LayoutElement2)this.GetRoot()).Layout(A_0, A_1);
	}

	public int Count {
		get {
			if (this.parent != null) {
				// Recomputed on every read, for example a parent StartIndex of 10 and a start of 7
				// gives 3.
				this.count = this.parent.StartIndex - this.startIndex;
			}
			return this.count;
		}
	}

	public int StartIndex {
		get {
			return this.startIndex;
		}
	}

	/// <summary>
	/// Index 0 returns the owner, not the parent's item. Other indexes are offset, so with a start
	/// of 5, index 2 reads the parent's child 7.
	/// </summary>
	public LayoutElement2 GetChild(int A_0) {
		if (A_0 == 0) {
			return this.owner;
		}
		return this.parent.GetChild(A_0 + this.startIndex);
	}
}
