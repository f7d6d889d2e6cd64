internal partial class BoxList : ComponentBase {
	/// <summary>
	/// Extent bounds start inverted, so the first Add replaces both with that box's Extent().
	/// </summary>
	internal BoxList() {
		MaxExtent = -32768;
		MinExtent = 32767;
		items = new System.Collections.ArrayList();
	}

	/// <summary>
	/// Marks the list as attached, so each box that Add accepts is also registered with the page.
	/// </summary>
	internal BoxList(PageContext page) {
		MaxExtent = -32768;
		MinExtent = 32767;
		items = new System.Collections.ArrayList();
		owner = page;
		attached = true;
	}

	/// <summary>
	/// The setter only replaces an existing slot: an index at or past Count throws
	/// ArgumentException instead of appending.
	/// </summary>
	internal Box this[int index] {
		get {
			return (Box)items[index];
		}
		set {
			if (index < Count) {
				items[index] = value;
			} else {
				throw new System.ArgumentException("Invalid quad.");
			}
		}
	}

	/// <summary>
	/// Both lists are sorted first. The scan then collects runs of neighbours whose start
	/// coordinate (Y when horizontal, X otherwise) differs by less than 3 and hands each run to
	/// MergeGroup. Only adjacent pairs are compared, so starts of 0, 2 and 4 form one run although
	/// 0 and 4 differ by 4.
	/// </summary>
	internal void MergeRows(bool horizontal, BoxList crossing) {
		System.Collections.ArrayList alignedQuads = new System.Collections.ArrayList();
		System.Collections.ArrayList unjoinedPairs = new System.Collections.ArrayList();
		SortPair(horizontal, crossing);
		int index = 1;
		while (index < Count) {
			// A run of one box leaves the group empty, and MergeGroup then does nothing.
			alignedQuads.Clear();
			while (true) {
				Box previousQuad = this[index - 1];
				Box currentQuad = this[index];
				bool yCheck;
				if (horizontal) {
					yCheck = System.Math.Abs(previousQuad.Start().Y - currentQuad.Start().Y) < 3f;
				} else {
					yCheck = System.Math.Abs(previousQuad.Start().X - currentQuad.Start().X) < 3f;
				}
				if (!yCheck) {
					break;
				}
				if (!alignedQuads.Contains(index - 1)) {
					alignedQuads.Add(index - 1);
				}
				if (!alignedQuads.Contains(index)) {
					alignedQuads.Add(index);
				}
				index++;
				if (index == Count) {
					break;
				}
			}
			MergeGroup(horizontal, this, crossing, alignedQuads, unjoinedPairs);
			// Skips past the box that broke the run. That box is still compared with its successor
			// as this[index - 1] in the next run.
			index++;
		}
		// Absorbed indices are removed only after every group is done, so indices inside later
		// groups stay valid during the scan. The comparer decides the removal order.
		unjoinedPairs.Sort(Ordering.ReverseComparer());
		for (int index2 = 0; index2 < unjoinedPairs.Count; index2++) {
			items.RemoveAt((int)unjoinedPairs[index2]);
		}
	}

	/// <summary>
	/// Orders the group along the row (left X, or top Y when vertical) and tries to join each box
	/// into its successor. The joined box is stored in the successor's slot, so the next pair
	/// starts from it and chains of joins accumulate. Each absorbed box's list index is added to
	/// removed.
	/// </summary>
	private void MergeGroup(bool horizontal, BoxList list, BoxList crossing, System.Collections.ArrayList group, System.Collections.ArrayList removed) {
		float[] yValues = new float[group.Count];
		if (horizontal) {
			for (int k = 0; k < group.Count; k++) {
				yValues[k] = list[(int)group[k]].LeftPoint().X;
			}
		} else {
			for (int j = 0; j < group.Count; j++) {
				yValues[j] = list[(int)group[j]].TopPoint().Y;
			}
		}
		int[] order = Ordering.ArgSort(yValues);
		for (int index3 = 1; index3 < group.Count; index3++) {
			Box quad1 = list[(int)group[order[index3 - 1]]];
			Box quad2 = list[(int)group[order[index3]]];
			float gap;
			if (horizontal) {
				// Gap is the smaller distance from quad2's start to either end of quad1 along the
				// row.
				gap = System.Math.Min(System.Math.Abs(quad1.Start().X - quad2.Start().X), System.Math.Abs(quad1.End().X - quad2.Start().X));
			} else {
				gap = System.Math.Min(System.Math.Abs(quad1.Start().Y - quad2.Start().Y), System.Math.Abs(quad1.End().Y - quad2.Start().Y));
			}
			bool isPossible;
			if (!Ordering.Matches(quad1.Style(), quad2.Style())) {
				isPossible = false;
			} else {
				// With thicknesses 1 and 1 and no crossing box, the tolerance is 2, so a gap must
				// be below 4 to join.
				isPossible = gap < 2f * GetJoinTolerance(horizontal, quad1, quad2, crossing);
			}
			if (isPossible) {
				list[(int)group[order[index3]]] = Box.Join(quad2, quad1);
				removed.Add((int)group[order[index3 - 1]]);
			}
		}
	}

	/// <summary>
	/// The crossing list is always sorted on the other axis from this list.
	/// </summary>
	private void SortPair(bool horizontal, BoxList crossing) {
		if (horizontal) {
			SortByRows();
			crossing.SortByPosition();
		} else {
			SortByPosition();
			crossing.SortByRows();
		}
	}

	/// <summary>
	/// Adds the thickness of the first crossing box whose start lies between the two boxes, widened
	/// by its own thickness, to both boxes' thicknesses. For example, a crossing thickness of 2
	/// plus 1 and 1 gives 4. When no crossing box fits, only the two thicknesses count.
	/// </summary>
	private float GetJoinTolerance(bool horizontal, Box first, Box second, BoxList crossing) {
		float crossingThickness = 0f;
		if (horizontal) {
			for (int index = 0; index < crossing.Count; index++) {
				Box crossQuad = crossing[index];
				if (crossQuad.Start().X <= second.LeftPoint().X + crossQuad.Thickness() && crossQuad.Start().X >= first.RightPoint().X - crossQuad.Thickness()) {
					crossingThickness = crossQuad.Thickness();
					break;
				}
			}
		} else {
			for (int index = 0; index < crossing.Count; index++) {
				Box crossQuad = crossing[index];
				if (crossQuad.Start().Y <= first.BottomPoint().Y + crossQuad.Thickness() && crossQuad.Start().Y >= second.TopPoint().Y - crossQuad.Thickness()) {
					crossingThickness = crossQuad.Thickness();
					break;
				}
			}
		}
		return crossingThickness + first.Thickness() + second.Thickness();
	}

	/// <summary>
	/// Repeats whole passes until one pass joins nothing. Each pass walks from the end, folding a
	/// box into its left neighbour, so a freshly joined box can join again within the same pass.
	/// </summary>
	internal void Arrange(bool horizontal) {
		if (horizontal) {
			SortByRows();
		} else {
			SortByPosition();
		}
		bool anyMerged;
		do {
			System.Collections.ArrayList unjoinedQuads = new System.Collections.ArrayList();
			anyMerged = false;
			for (int counter = Count - 1; counter >= 1; counter--) {
				Box rightQuad = this[counter];
				Box leftQuad = this[counter - 1];
				Box joinedQuad = null;
				float diff = 0f;
				bool isMerged = false;
				bool isMergeable = Overlaps(horizontal, rightQuad, leftQuad, rightQuad.Thickness() + leftQuad.Thickness()) && Ordering.Matches(rightQuad.Style(), leftQuad.Style());
				if (isMergeable) {
					if (!horizontal) {
						// Vertical join: the new line sits halfway between the two X starts and
						// spans from the higher top to the lower bottom.
						if (rightQuad.Start().X - leftQuad.Start().X <= (rightQuad.Thickness() + leftQuad.Thickness()) / 2f) {
							diff = (rightQuad.Start().X - leftQuad.Start().X) / 2f;
							float x = leftQuad.Start().X + diff;
							joinedQuad = new Box(new System.Drawing.PointF(x, System.Math.Min(rightQuad.TopPoint().Y, leftQuad.TopPoint().Y)), new System.Drawing.PointF(x, System.Math.Max(rightQuad.BottomPoint().Y, leftQuad.BottomPoint().Y)));
							isMerged = true;
						}
					} else {
						// Horizontal case: starts at Y 10 and 11 with thicknesses 2 and 2 give 1 ≤
						// 2. That yields diff 1, y 10.5 and thickness 2 + 1 = 3. The vertical case
						// halves diff, so the same numbers give thickness 2.5 there.
						if (rightQuad.Start().Y - leftQuad.Start().Y <= (rightQuad.Thickness() + leftQuad.Thickness()) / 2f) {
							diff = rightQuad.Start().Y - leftQuad.Start().Y;
							float y = leftQuad.Start().Y + diff / 2f;
							joinedQuad = new Box(new System.Drawing.PointF(System.Math.Min(rightQuad.LeftPoint().X, leftQuad.LeftPoint().X), y), new System.Drawing.PointF(System.Math.Max(rightQuad.RightPoint().X, leftQuad.RightPoint().X), y));
							isMerged = true;
						}
					}
				}
				if (isMerged == false) {
					continue;
				}
				// Counters are recorded in descending order, so removing them in list order never
				// shifts an index still waiting to be removed.
				unjoinedQuads.Add(counter);
				joinedQuad.SetThickness((rightQuad.Thickness() + leftQuad.Thickness()) / 2f + diff);
				joinedQuad.SetExtent(System.Math.Min(rightQuad.Extent(), leftQuad.Extent()));
				joinedQuad.SetStyle(rightQuad.Style());
				this[counter - 1] = joinedQuad;
				anyMerged = true;
			}
			for (int tempIndex = 0; tempIndex < unjoinedQuads.Count; tempIndex++) {
				items.RemoveAt((int)unjoinedQuads[tempIndex]);
			}
		} while (anyMerged);
	}

	/// <summary>
	/// Widens first's span by margin on both sides and reports whether second's start or end falls
	/// inside it. Only the endpoints are tested, so a second span that encloses the whole widened
	/// span gives false.
	/// </summary>
	private static bool Overlaps(bool horizontal, Box first, Box second, float margin) {
		float low;
		float high;
		float start;
		float end;
		if (horizontal) {
			low = first.LeftPoint().X - margin;
			high = first.RightPoint().X + margin;
			start = second.LeftPoint().X;
			end = second.RightPoint().X;
		} else {
			low = first.TopPoint().Y - margin;
			high = first.BottomPoint().Y + margin;
			start = second.TopPoint().Y;
			end = second.BottomPoint().Y;
		}
		if (start >= low && start <= high) {
			return true;
		}
		if (end >= low) {
			return end <= high;
		}
		return false;
	}

	/// <summary>
	/// Draws each box and writes its list index at its top-left corner, shifted by offset.
	/// </summary>
	internal override void DrawLabels(System.Drawing.Graphics graphics, System.Drawing.PointF offset) {
		for (int index = 0; index < Count; index++) {
			this[index].Draw(graphics, offset);
			System.Drawing.Font font = new System.Drawing.Font("Collections", 3f);
			System.Drawing.SolidBrush text = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
			graphics.DrawString(index.ToString(), font, text, this[index].LeftPoint().X - offset.X, this[index].TopPoint().Y - offset.Y);
		}
	}

	/// <summary>
	/// Normalises direction so each box starts at its smaller X (smaller Y on ties) before sorting.
	/// This keeps Start() and End() consistent for the comparisons in the merge methods.
	/// </summary>
	internal void SortByPosition() {
		for (int index = 0; index < Count; index++) {
			if (this[index].Start().X > this[index].End().X) {
				this[index].Reverse();
				continue;
			}
			if (this[index].Start().X == this[index].End().X && this[index].Start().Y > this[index].End().Y) {
				this[index].Reverse();
			}
		}
		items.Sort(Box.PositionComparer());
	}

	/// <summary>
	/// Same as SortByPosition with the axes swapped: the start gets the smaller Y, with ties broken
	/// by smaller X.
	/// </summary>
	internal void SortByRows() {
		for (int index = 0; index < Count; index++) {
			if (this[index].Start().Y > this[index].End().Y) {
				this[index].Reverse();
				continue;
			}
			if (this[index].Start().Y == this[index].End().Y && this[index].Start().X > this[index].End().X) {
				this[index].Reverse();
			}
		}
		items.Sort(Box.RowComparer());
	}

	internal void Add(Box box) {
		// Duplicates are decided by Box.AreEqual. A rejected box changes neither the extents nor
		// the page registration.
		if (this.Contains(box)) {
			return;
		}
		items.Add(box);
		MinExtent = System.Math.Min(MinExtent, box.Extent());
		MaxExtent = System.Math.Max(MaxExtent, box.Extent());
		if (attached) {
			owner.RegisterBox(box);
		}
	}

	internal bool Contains(Box box) {
		for (int index = 0; index < Count; index++) {
			if (Box.AreEqual(this[index], box)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes only the last matching box and leaves MinExtent and MaxExtent unchanged.
	/// </summary>
	internal bool Remove(Box box) {
		for (int index = Count - 1; index >= 0; index--) {
			if (Box.AreEqual(this[index], box)) {
				items.RemoveAt(index);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes from this list each box of other that it holds, and returns true if at least one was
	/// removed.
	/// </summary>
	internal bool ContainsAny(BoxList other) {
		bool found = false;
		for (int quadIndex = 0; quadIndex < other.Count; quadIndex++) {
			found |= this.Remove(other[quadIndex]);
		}
		return found;
	}

	internal int Count {
		get {
			return items.Count;
		}
	}
}
