/*
 * Reworks multi-column sections after the base balancing by taking already placed layout elements
 * back off the end of eiq().hyv().vjn() and restarting layout from them. The first pass handles a
 * section that ends the document or is followed by a real section break, when its content is wider
 * than its column geometry. The second pass handles a section followed by a NoBreak section,
 * giving it a height that spreads its content over all its columns. Both passes walk backward
 * until FindOwningSection reports another section, then set section.ReLayout, reset the column
 * counters and call eix with new bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ColumnBalancer : LayoutBase {
	protected override void BalanceColumns() {
		base.BalanceColumns();

		// fitColumns holds for a multi-column section not yet re-laid out that has no next
		// sibling, or whose next section's break code is not NoBreak; the second test covers
		// eie.skh() being a LayoutSlice of that section.
		bool fitColumns = false;
		if (eie.slk().Count > 0 && eie.skh() is WelriTec.Section) {
			WelriTec.Section current = eie.skh() as WelriTec.Section;
			if (current.Columns.Count > 1 && !current.ReLayout) {
				WelriTec.Section next = current.NextSibling as WelriTec.Section;
				fitColumns = current.NextSibling == null || (next != null && next.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak);
			}
		}
		if (!fitColumns && eie.slk().Count > 0 && eie.skh() is LayoutSlice) {
			WelriTec.Section current = (eie.skh() as LayoutSlice).Parent as WelriTec.Section;
			if (current != null && current.Columns.Count > 1 && !current.ReLayout) {
				WelriTec.Section next = current.NextSibling as WelriTec.Section;
				fitColumns = current.NextSibling == null || (next != null && next.BreakCode != WelriTec.Documents.SectionBreakType.NoBreak);
			}
		}

		if (fitColumns) {
			WelriTec.Section section = eie.skh() as WelriTec.Section;
			if (section == null && eie.skh() is LayoutSlice) {
				section = (eie.skh() as LayoutSlice).Parent as WelriTec.Section;
			}
			eie.slk()[eie.slk().Count - 1].skh();
			ShapeGeometry geometry = eiq().hyv().vjr(eie.sli(), (IIndexable)section);
			RectangleF bounds = geometry.Bounds();
			RectangleF area = eie.sli();
			// The walk only starts when the area is narrower than a non-empty geometry bound.
			if (!bounds.IsEmpty && area.Width < bounds.Width) {
				List<LayoutElement> list = new List<LayoutElement>();
				IIndexable columnBreaker = null;
				RectangleF rect = default(RectangleF);
				int index = eiq().hyv().vjn().Count - 1;
				// The walk stops above index 1, so the first two elements are never taken; rect
				// ends as the bounds of the earliest element collected, where layout restarts.
				while (index > 1) {
					LayoutElement element = eiq().hyv().vjn()[index];
					IIndexable elementBreaker = null;
					if ((object)section != (object)FindOwningSection(element, ref elementBreaker)) {
						break;
					}
					geometry = eiq().hyv().vjr(element.sli(), (IIndexable)section);
					RectangleF elementBounds = geometry.Bounds();
					// Stops at the first element that already fits its geometry and clears the
					// breaker, so no re-layout is started and the elements stay in place.
					if (elementBounds.IsEmpty || !(element.sli().Width < geometry.Bounds().Width)) {
						columnBreaker = null;
						break;
					}
					columnBreaker = elementBreaker;
					list.Add(element);
					rect = element.sli();
					index--;
				}
				int count = list.Count;
				// For example, three collected elements in a two-column section fail the count
				// test, and nothing is removed.
				bool relayout = columnBreaker != null && !rect.IsEmpty && count <= section.Columns.Count
					&& count <= eij.__nd4735e3a265e16eee03f5971().lqv();
				if (relayout) {
					foreach (LayoutElement item in list) {
						eiq().hyv().vjn().Remove(item);
					}
				}
				// Re-layout is only done when the number of removed columns is no more than the
				// section has and than the current column index, so the column counters cannot go
				// below zero.
				if (relayout) {
					section.ReLayout = true;
					ColumnStateHandle state = eij.__nd4735e3a265e16eee03f5971();
					// Both counters drop by the removed count, and hym gets the width plus space
					// of the column at the new index: index 2 with 2 removed gives column 0.
					state.lql(state.lqv() - count);
					DocumentLayout2 layout = eiq().rql().__n5feceb66ffc86f38d952786c();
					layout.hyk(layout.hyr() - count);
					eiq().rql().__n5feceb66ffc86f38d952786c().hym(section.Columns[eij.__nd4735e3a265e16eee03f5971().lqv()].Width + section.Columns[eij.__nd4735e3a265e16eee03f5971().lqv()].Space);
					// Layout restarts from the breaker of the earliest removed element, with eie
					// cleared and the state set to Unknown before eix receives rect.
					eid = columnBreaker;
					eic = columnBreaker;
					OnLayoutStep(0);
					eib = Spire.Layouting.LayoutState.Unknown;
					eie = null;
					this.eix(rect);
				}
			}
		}

		// balance applies to a multi-column section with no column break, not yet re-laid out,
		// whose next sibling is a section with break code NoBreak.
		bool balance = false;
		if (eie.slk().Count > 0 && eie.skh() is WelriTec.Section) {
			WelriTec.Section current = eie.skh() as WelriTec.Section;
			if (current.Columns.Count > 1 && !current.ReLayout && !current.IsColumnsBreak && current.NextSibling is WelriTec.Section) {
				balance = (current.NextSibling as WelriTec.Section).BreakCode == WelriTec.Documents.SectionBreakType.NoBreak;
			}
		}
		if (!balance && eie.slk().Count > 0 && eie.skh() is LayoutSlice) {
			WelriTec.Section current = (eie.skh() as LayoutSlice).Parent as WelriTec.Section;
			if (current != null && current.Columns.Count > 1 && !current.ReLayout && !current.IsColumnsBreak && current.NextSibling is WelriTec.Section) {
				balance = (current.NextSibling as WelriTec.Section).BreakCode == WelriTec.Documents.SectionBreakType.NoBreak;
			}
		}

		if (balance) {
			WelriTec.Section section = eie.skh() as WelriTec.Section;
			if (section == null && eie.skh() is LayoutSlice) {
				section = (eie.skh() as LayoutSlice).Parent as WelriTec.Section;
			}
			WelriTec.DocumentObject docObject = eie.slk()[eie.slk().Count - 1].skh() as WelriTec.DocumentObject;
			if (section == null || docObject == null) {
				return;
			}
			// Balancing waits until the last layout child refers to the final body child of the
			// section.
			if (section.Body.ChildObjects.IndexOf(docObject) != section.Body.ChildObjects.Count - 1) {
				return;
			}
			if (eiq().hyv().vjn().Count < 2) {
				return;
			}
			float offset = eiq().rql().__n5feceb66ffc86f38d952786c().hyu();
			// A width under one point is replaced by hyu(), so a near-zero-width element still
			// adds area.
			float width = eie.sli().Width < 1f ? offset : eie.sli().Width;
			float contentArea = width * eie.sli().Height;
			List<LayoutElement> collected = new List<LayoutElement>();
			IIndexable source = eie.skh();
			PointF origin = eie.sli().Location;
			int index = eiq().hyv().vjn().Count - 1;
			// Same backward walk as above, summing width times height and tracking the smallest X
			// and Y as the new top-left corner.
			while (index > 1) {
				IIndexable owner = null;
				LayoutElement element = eiq().hyv().vjn()[index];
				if ((object)section != (object)FindOwningSection(element, ref owner)) {
					break;
				}
				float elementWidth = element.sli().Width < 1f ? offset : element.sli().Width;
				contentArea += elementWidth * element.sli().Height;
				source = owner;
				collected.Add(element);
				origin.X = Math.Min(origin.X, element.sli().X);
				origin.Y = Math.Min(origin.Y, element.sli().Y);
				index--;
			}
			float minHeight = 0f;
			if (collected.Count > 0) {
				foreach (LayoutElement item in collected) {
					eiq().hyv().vjn().Remove(item);
				}
			} else {
				// With nothing collected, slm() of eie gives a lower bound for the height.
				minHeight = eie.slm();
			}
			if (source == null) {
				return;
			}
			float spacing = 11f;
			float totalWidth = 0f;
			foreach (WelriTec.Column column in section.Columns) {
				totalWidth += column.Width;
			}
			// Example: two 200-wide columns give totalWidth 400; an area of 80000 gives 200 + 11 =
			// 211, then 211.75 if minHeight is 0.
			float height = Math.Max(contentArea / totalWidth + spacing, minHeight) + 0.75f;
			// The bounds use the first column's width; the counters are set to 0 and 1 and the
			// pitch to column 0's width plus space before layout restarts from source.
			RectangleF sectionBounds = new RectangleF(origin, new SizeF(section.Columns[0].Width, height));
			section.ReLayout = true;
			section.Height = height;
			eij.__nd4735e3a265e16eee03f5971().lql(0);
			eiq().rql().__n5feceb66ffc86f38d952786c().hyk(1);
			eiq().rql().__n5feceb66ffc86f38d952786c().hym(section.Columns[0].Width + section.Columns[0].Space);
			eid = source;
			eic = source;
			OnLayoutStep(0);
			eib = Spire.Layouting.LayoutState.Unknown;
			eie = null;
			this.eix(sectionBounds);
		}
	}

	/// <summary>
	/// Returns the section an element belongs to when its skh() is a Document, or a LayoutSlice
	/// whose parent is a Document, and its first child's skh() is a Section or a LayoutSlice of
	/// one; source is then set to that child's skh(), otherwise null is returned and source is left
	/// unchanged.
	/// </summary>
	private WelriTec.Section FindOwningSection(LayoutElement element, ref IIndexable source) {
		if (element.skh() is WelriTec.Document && element.slk().Count > 0 && element.slk()[0].skh() is WelriTec.Section) {
			source = element.slk()[0].skh();
			return element.slk()[0].skh() as WelriTec.Section;
		}
		LayoutSlice slice = element.skh() as LayoutSlice;
		if (slice != null && slice.Parent is WelriTec.Document && element.slk().Count > 0) {
			LayoutSlice first = element.slk()[0].skh() as LayoutSlice;
			if (first != null && first.Parent is WelriTec.Section) {
				source = element.slk()[0].skh();
				return first.Parent as WelriTec.Section;
			}
			if (element.slk()[0].skh() is WelriTec.Section) {
				source = element.slk()[0].skh();
				return element.slk()[0].skh() as WelriTec.Section;
			}
		}
		return null;
	}
}
