#pragma warning disable

using System;
using System.Collections;
using System.Runtime;
internal partial class SheetRecordWriter {
	private void TraceOutline(ArrayList items, ArrayList result, RecordFlags2 flags) {
		ArrayList columnItems = new ArrayList();
		ArrayList rowItems = new ArrayList();
		ArrayList spanItems = new ArrayList();
		ExpandTree(items, columnItems, rowItems, spanItems);

		if (columnItems.Count == 0 && rowItems.Count == 0 && spanItems.Count == 0) {
			// With no grouped entries, a single cell is emitted only when the input list is empty,
			// the level is 8 and aluv is 0. Any other combination yields nothing.
			if (items.Count != 0 || flags.GetLevel() != 8 || flags.aluv != 0) {
				return;
			}
			if (context.Columns().anyp() == 0 && context.Rows().anyp() > 0 && context.Values().anyp() == 1) {
				result.Add((object) new int[]{context.AnchorRight, context.BaseColumn});
				return;
			}
			if (context.Rows().anyp() == 0 && context.Columns().anyp() > 0 && context.Values().anyp() == 1) {
				result.Add((object) new int[]{context.BaseIndex, context.AnchorBottom});
				return;
			}
			if (context.Rows().anyp() == 0 && context.Columns().anyp() == 0) {
				result.Add((object) new int[]{context.BaseIndex, context.BaseColumn});
			}
			return;
		}

		if (spanItems.Count > 0) {
			for (int index = 0; index < spanItems.Count; index++) {
				int span = ((CellFormat6) spanItems[index]).Span();
				// Span items whose Span is -2 are skipped. The rest each add one cell in the
				// column right after BaseColumn.
				if (span != -2) {
					int offset = context.Cells().anyq(span).GetLevel();
					result.Add((object) new int[]{context.BaseIndex - 1 - context.Names().anyp() + offset, context.BaseColumn + 1});
				}
			}
			return;
		}

		// When both column and row items are present, nothing is emitted.
		if (columnItems.Count > 0 && rowItems.Count > 0) {
			return;
		}

		if (columnItems.Count > 0) {
			ArrayList positions = CollectChain(columnItems, MellaRio.AxisTypes.Column, flags.alve);
			if (positions.Count == 0) {
				return;
			}
			CellFormat6 last = (CellFormat6) columnItems[columnItems.Count - 1];
			short lastSpan = (short) last.Span();
			int band;
			if (lastSpan != -2) {
				band = context.Cells().anyq((int) lastSpan).GetLevel();
			} else {
				// A Span of -2 marks an item with no cell of its own, so the band falls back to
				// recordIndex.
				band = recordIndex;
			}
			int end = FindSegmentEnd(band);
			ArrayList offsets = new ArrayList();

			if (last.BuildFlags() == 1
				// the band field's test osr (the row field's compact form, as the mirrored row branch below lacks it) is held nowhere
#if MELLARIO_UNSETTLED_PIVOTFIELD_OSR
				|| context.Columns().anyq(band).osr()
#endif
				) {
				// The last band, a band failing ott, or a collapsed outline keeps only the segment
				// end. In those cases the positions are left as collected.
				if (band == context.Columns().anyp() - 1 || !context.Columns().anyq(band).HasTotals() || !flags.IsExpanded()) {
					offsets.Add((object) end);
				} else if (flags.alva != 255) {
					ArrayList expanded = new ArrayList();
					for (int index = 0; index < positions.Count; index++) {
						for (int step = flags.alva; step <= flags.group; step++) {
							expanded.Add((object) ((int) positions[index] + step));
						}
					}
					positions = expanded;
					offsets.Add((object) end);
				} else if (flags.slot != 255) {
					// Both bounds are inclusive and are relative to end. For example, end 5 with
					// slot 0 and alvd 2 gives offsets 5, 6 and 7.
					for (int step = end + flags.slot; step <= end + flags.alvd; step++) {
						offsets.Add((object) step);
					}
				} else {
					ArrayList bands = new ArrayList();
					for (int index = 0; index < positions.Count; index++) {
						bands.Add((object) LocateBand((int) positions[index], band, MellaRio.AxisTypes.Column));
					}
					positions = bands;
					offsets.Add((object) end);
				}
			} else if (!flags.IsExpanded()) {
				// A collapsed outline runs from end up to the column before AnchorBottom, relative
				// to BaseColumn. If end is already past that, the loop adds nothing.
				for (int step = end; step < context.AnchorBottom - context.BaseColumn; step++) {
					offsets.Add((object) step);
				}
			} else if (flags.slot != 255) {
				for (int step = end + flags.slot; step <= end + flags.alvd; step++) {
					offsets.Add((object) step);
				}
			} else {
				offsets.Add((object) (context.AnchorBottom - 1 - context.BaseColumn));
			}

			for (int p = 0; p < positions.Count; p++) {
				for (int q = 0; q < offsets.Count; q++) {
					result.Add((object) new int[]{context.AnchorRight + (int) positions[p], context.BaseColumn + (int) offsets[q]});
				}
			}
		}

		if (rowItems.Count > 0) {
			ArrayList offsets = CollectChain(rowItems, MellaRio.AxisTypes.Row, flags.alve);
			if (offsets.Count == 0) {
				return;
			}
			CellFormat6 last = (CellFormat6) rowItems[rowItems.Count - 1];
			short lastSpan = (short) last.Span();
			int band;
			if (lastSpan != -2) {
				band = context.Cells().anyq((int) lastSpan).GetLevel();
			} else {
				band = recordIndex;
			}
			ArrayList positions = new ArrayList();

			// This mirrors the column branch with the axes swapped. Here slot and alvd widen the
			// offsets, and alva and group widen the band positions.
			if (last.BuildFlags() == 1) {
				if (!flags.IsExpanded()) {
					positions.Add((object) band);
				} else if (flags.slot != 255) {
					ArrayList shifted = new ArrayList();
					for (int index = 0; index < offsets.Count; index++) {
						for (int step = flags.slot; step <= flags.alvd; step++) {
							shifted.Add((object) ((int) offsets[index] + step));
						}
					}
					offsets = shifted;
					positions.Add((object) band);
				} else {
					ArrayList bands = new ArrayList();
					for (int index = 0; index < offsets.Count; index++) {
						bands.Add((object) LocateBand((int) offsets[index], band, MellaRio.AxisTypes.Row));
					}
					offsets = bands;
					positions.Add((object) band);
				}
			} else if (!flags.IsExpanded()) {
				// The range is inclusive up to AnchorRight - 1 - BaseIndex, the last row relative
				// to BaseIndex.
				for (int step = band; step <= context.AnchorRight - 1 - context.BaseIndex; step++) {
					positions.Add((object) step);
				}
			} else if (flags.alva != 255) {
				for (int step = band + flags.alva; step <= band + flags.group; step++) {
					positions.Add((object) step);
				}
			} else {
				positions.Add((object) (context.AnchorRight - 1 - context.BaseIndex));
			}

			for (int p = 0; p < positions.Count; p++) {
				for (int q = 0; q < offsets.Count; q++) {
					result.Add((object) new int[]{context.BaseIndex + (int) positions[p], context.AnchorBottom + (int) offsets[q]});
				}
			}
		}
	}
	private int LocateBand(int start, int limit, MellaRio.AxisTypes kind) {
		ArrayList views;
		if (kind != MellaRio.AxisTypes.Column) {
			views = cellViews;
		} else {
			views = columnViews;
		}
		// Scans forward from the entry after start and returns the index just before the first
		// record whose Row is at or below limit. If none is found, it returns the last index. For
		// an empty list that is -1.
		for (int index = start + 1; index < views.Count; index++) {
			BiffRecord2 record = (BiffRecord2) views[index];
			if (record.Row <= limit) {
				return index - 1;
			}
		}
		return views.Count - 1;
	}
	private int FindEdge(int start, int limit, MellaRio.AxisTypes kind) {
		ArrayList views;
		if (kind != MellaRio.AxisTypes.Column) {
			views = cellViews;
		} else {
			views = columnViews;
		}
		// Scans backward from the entry before start and returns the first index whose Row is at
		// or below limit. If none is found, or start is 0, it returns 0.
		for (int index = start - 1; index >= 0; index--) {
			BiffRecord2 record = (BiffRecord2) views[index];
			if (record.Row <= limit) {
				return index;
			}
		}
		return 0;
	}
	private void BuildContours(ArrayList items, ArrayList result, bool option) {
		ArrayList columnItems = new ArrayList();
		ArrayList rowItems = new ArrayList();
		ArrayList spanItems = new ArrayList();
		ExpandTree(items, columnItems, rowItems, spanItems);
		ArrayList positions = null;
		ArrayList offsets = null;

		if (columnItems.Count > 0) {
			positions = CollectChain(columnItems, MellaRio.AxisTypes.Column, option);
		}
		if (rowItems.Count > 0) {
			offsets = CollectChain(rowItems, MellaRio.AxisTypes.Row, option);
		}

		// With no grouped entries, the whole anchored rectangle is filled, with both bounds
		// inclusive.
		if (positions == null && offsets == null) {
			for (int row = context.AnchorRight; row <= context.FirstRow; row++) {
				for (int column = context.AnchorBottom; column <= context.ColumnSpan; column++) {
					result.Add((object) new int[]{row, column});
				}
			}
			return;
		}

		// When one axis was collected but came back empty, nothing is emitted. A missing axis
		// alone is still filled in below.
		if ((positions == null || positions.Count == 0) && (offsets == null || offsets.Count == 0)) {
			return;
		}

		if (positions == null) {
			if (context.Columns().anyp() != 0) {
				positions = BuildIndexList(MellaRio.AxisTypes.Column, (byte) 2);
			} else {
				// When an axis has no fields, a single offset 0 stands in for it, so the cross
				// product still yields cells.
				positions = new ArrayList();
				positions.Add((object) 0);
			}
		}
		if (offsets == null) {
			if (context.Rows().anyp() != 0) {
				offsets = BuildIndexList(MellaRio.AxisTypes.Row, (byte) 2);
			} else {
				offsets = new ArrayList();
				offsets.Add((object) 0);
			}
		}

		for (int p = 0; p < positions.Count; p++) {
			for (int q = 0; q < offsets.Count; q++) {
				result.Add((object) new int[]{context.AnchorRight + (int) positions[p], context.AnchorBottom + (int) offsets[q]});
			}
		}
	}
}
