/*
 * Arranges the visible cells of a virtualizing grid and the background spans drawn behind them,
 * and offers helpers that compute span rectangles and invalidate cached cell elements.
 * ArrangeCellsCore wraps ArrangeRows between two calls on ArrangedCellUIElements and then clears
 * isArrangePending. ArrangeRows walks each visible row and either reuses a cached row through
 * RemoveRow or builds it through ArrangeRowCells, and both paths end in ArrangeCellElements.
 * arrangePassId and drawCount are bumped once per ArrangeRows so that a merged or overlapping cell
 * reached from several visible positions is handled once per pass. MarkArrangePending sets a flag
 * that makes the next pass rebuild rows instead of reusing them.
 */
using System;
using System.Windows;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.GridCommon;
using System.Windows.Media;
using System.Collections.Generic;

namespace Spire.Spreadsheet.Cells
{
	// Virtualizing cells control base class (as known as the Ancestor).
	// Optimized for the display of large cell arrays.
	// Cell virtualization is done by doing column and row virtualization.
	internal abstract partial class VirtualizingCellsControl : ScrollAxisControl
	{
		#region Measure
		//----------------------------------------
		/// <summary>
		/// Arranges background spans.
		/// </summary>
		/// <param name="constraint"></param>
		protected virtual void ArrangeCellSpanBackgrounds(Size constraint)
		{
			// Without a provider no spans are collected, and backgroundRows keeps the lists built
			// by the previous pass.
			if (this.cellSpanBackgroundsProvider == null)
			{
				return;
			}
			// Clears information from the last pass.
			backgroundRows = new List<List<VisibleCellSpanBackgroundInfo>>();
			#region Span
			//----------------------------------------
			// Gets span heights.
			VisibleLinesCollection spanRows = ScrollRows.c();
			// Gets span widths.
			VisibleLinesCollection spanColumns = ScrollColumns.c();
			//----------------------------------------
			#endregion

			#region Backgound span
			//----------------------------------------
			for (int r = 0; r < 3; r++)
			{
				// Three row sections by three column sections give nine lists in backgroundRows,
				// added row section first, so list index is r * 3 + c; r and c are also cast to
				// ScrollAxisRegion for GetSpanBounds.
				int maxM;
				int minM;
				// Gets the first and last visible rows in the current row viewing region.
				ScrollRows.a(r, out minM, out maxM);
				//
				for (int c = 0; c < 3; c++)
				{
					#region Collect spans.
					//----------------------------------------
					int maxN;
					// minN and maxN are inclusive indices into spanColumns, as the loops below use
					// <=.
					int minN;
					//
					ScrollColumns.a(c, out minN, out maxN);
					// Creates the internal background-span cache.
					BackgroundSpanDictionary backgroundSpanCache = new BackgroundSpanDictionary();
					//
					for (int row = minM; row <= maxM; row++)
					{
						// row is a position in the visible collection, while rowInfo.LineIndex is
						// the absolute row passed to GetCellSpanBackgrounds.
						VisibleLineInfo rowInfo = spanRows[row];
						//
						for (int column = minN; column <= maxN; column++)
						{
							VisibleLineInfo columnInfo = spanColumns[column];
							List<CellSpanBackgroundInfo> backgrounds = this.GetCellSpanBackgrounds(rowInfo.LineIndex, columnInfo.LineIndex);
							//
							if (backgrounds == null)
							{
								// A null list means the cell contributes no background span.
								continue;
							}
							foreach (CellSpanBackgroundInfo background in backgrounds)
							{
								// A span covering several visible cells is reached from each of
								// them; keying the cache on the span means only the first cell met
								// creates its entry, the top-left visible cell of that section,
								// since rows and columns are scanned upward. The cache is per
								// section, so a span crossing sections gets one entry in each
								// section's list.
								if (!backgroundSpanCache.ContainsKey(background))
								{
									VisibleCellSpanBackgroundInfo visibleBackground = new VisibleCellSpanBackgroundInfo();
									//
									((VisibleCellSpanInfo)visibleBackground).a = row;
									((VisibleCellSpanInfo)visibleBackground).b = column;
									visibleBackground.dyp = background;
									visibleBackground.RowSection = r;
									visibleBackground.ColumnSection = c;
									// Insert spans into hash table.
									backgroundSpanCache.Add(background, visibleBackground);
									// Bounds are limited to this row and column section;
									// GetSpanBounds yields Rect.Empty when the span has no extent
									// on either axis there.
									visibleBackground.dyq = this.GetSpanBounds((ScrollAxisRegion)r, (ScrollAxisRegion)c, background);
									// Finds the last visible row and column covered by the span.
									for (int rr = row; rr <= maxM; rr++)
									{
										// Scanning stops at the first visible row past the span's
										// Bottom, so c ends on the last visible row inside it.
										// Example: span rows 4 to 6 with visible rows 4, 5, 6, 7
										// leaves c at the position of row 6.
										if (spanRows[rr].LineIndex > background.Bottom)
										{
											break;
										}
										((VisibleCellSpanInfo)visibleBackground).c = rr;
										// The column scan repeats for every row and gives the same
										// result each time: dyo ends on the last visible column
										// not past background.Right.
										for (int cc = column; cc <= maxN; cc++)
										{
											if (spanColumns[cc].LineIndex > background.Right)
											{
												break;
											}
											visibleBackground.dyo = cc;
										}
									}
									// The rectangle runs from the clipped origin of the starting
									// cell to the clipped corners of the last row and column,
									// using visibleBackground.Right and Bottom as positions in the
									// visible collections.
									visibleBackground.dyr = WpfHelper.CreateRectFromBounds(columnInfo.ClippedOrigin, rowInfo.ClippedOrigin, spanColumns[visibleBackground.Right].ClippedCorner, spanRows[visibleBackground.Bottom].ClippedCorner);
								}
							}
						}
					}
					//----------------------------------------
					#endregion

					#region Wrap spans.
					//----------------------------------------
					List<VisibleCellSpanBackgroundInfo> managers = new List<VisibleCellSpanBackgroundInfo>();
					//
					managers.AddRange(backgroundSpanCache.Values);
					// Sorting relies on the comparison VisibleCellSpanBackgroundInfo defines,
					// which sets the order of each section's list.
					managers.Sort();
					backgroundRows.Add(managers);
					#endregion
					//----------------------------------------
				}
			}
			//----------------------------------------
			#endregion
		}


		/// <summary>
		/// This function calculates the bounds of a cell span
		/// inside the given row and column sections.
		/// </summary>
		/// <param name="rowSection"></param>
		/// <param name="columnSection"></param>
		/// <param name="span"></param>
		/// <returns></returns>
		public Rect GetSpanBounds(ScrollAxisRegion rowSection, ScrollAxisRegion columnSection, CellSpanInfo span)
		{
			// Each axis is resolved separately, passing the span's own clip flags; the column
			// result supplies X and width, the row result Y and height.
			DoubleSpan v = ScrollRows.ac0(rowSection, span.Top, span.Bottom, span.ClipRows);
			DoubleSpan h = ScrollColumns.ac0(columnSection, span.Left, span.Right, span.ClipColumns);
			//
			if (!v.IsEmpty &&
				!h.IsEmpty)
			{
				return new Rect(h.Start, v.Start, h.Length, v.Length);
			}
			else
			{
				// Empty whenever either axis gives an empty span, for example when the span lies
				// outside the section.
				return Rect.Empty;
			}
		}


		/// <summary>
		/// This function calculates the bounds of a cell span.
		/// </summary>
		/// <param name="span"></param>
		/// <returns></returns>
		public Rect GetCellSpanRect(CellSpanInfo span)
		{
			// Same construction as GetSpanBounds, but with no section and no clip flags.
			DoubleSpan v = ScrollRows.b(span.Top, span.Bottom);
			DoubleSpan h = ScrollColumns.b(span.Left, span.Right);
			//
			if (!v.IsEmpty &&
				!h.IsEmpty)
			{
				return new Rect(h.Start, v.Start, h.Length, v.Length);
			}
			else
			{
				return Rect.Empty;
			}
		}


		public ArrangedCellUIElementsManager ArrangedCellUIElements
		{
			get
			{
				return bar;
			}
		}


		public virtual void ResetRenderedCells()
		{
			// Both caches are cleared only if present; ak is then called with true, whereas
			// single-cell invalidation passes false.
			if (ArrangedCellUIElements != null)
			{
				ArrangedCellUIElements.d();
			}
			if (RenderedCellVisuals != null)
			{
				RenderedCellVisuals.b();
			}
			ak(true);
		}


		public void ResetAllCells()
		{
			ResetRenderedCells();
		}


		public virtual void InvalidateCell(RowColumnIndex cellRowColumnIndex)
		{
			// Unlike ResetRenderedCells there are no null checks, so both ArrangedCellUIElements
			// and RenderedCellVisuals must exist.
			ArrangedCellUIElements.d(cellRowColumnIndex);
			RenderedCellVisuals.a(cellRowColumnIndex);
			ak(false);
		}


		internal virtual void InvalidateCellSpan(CellSpanInfoBase viewingCellSpan)
		{
			// Both caches are invalidated regardless of visibility; only the ak call depends on
			// isVisible.
			bool isVisible = ScrollRows.a(viewingCellSpan.Top, viewingCellSpan.Bottom) &&
				ScrollColumns.a(viewingCellSpan.Left, viewingCellSpan.Right);
			//
			ArrangedCellUIElements.a(viewingCellSpan);
			//
			RenderedCellVisuals.a(viewingCellSpan);
			if (isVisible)
			{
				ak(false);
			}
		}


		public CellUIElements GetCellUIElements(RowColumnIndex cellRowColumnIndex)
		{
			return bar.b(cellRowColumnIndex);
		}


		public CellUIElements GetCellUIElements(int row, int column)
		{
			return GetCellUIElements(new RowColumnIndex(row, column));
		}


		/// <summary>
		/// Arranges cell UI elements.
		/// </summary>
		/// <param name="constraint"></param>
		protected virtual void ArrangeCellsCore(Size constraint)
		{
			// Initial.
			ArrangedCellUIElements.b();
			this.ArrangeRows(AllowCellOverflow);
			// Clear backups.
			ArrangedCellUIElements.a();
			//
			isArrangePending = false;
		}


		/// <summary>
		/// Arranges the cells of all visible rows. Rows which are still cached
		/// from the last pass are moved over and rearranged, all other rows are
		/// arranged anew.
		/// </summary>
		/// <param name="forceArrange"></param>
		protected void ArrangeRows(bool forceArrange)
		{
			// Gets the start corner of the current viewing region.
			Point viewCorner = new Point(ScrollColumns.ViewCorner, ScrollRows.ViewCorner);
			// Gets visible spans.
			VisibleLinesCollection spanRows = ScrollRows.c();
			//
			arrangePassId++;
			// Covered and overlapping cell infos are stamped with these counters, so incrementing
			// them here starts a new pass for those checks.
			drawCount++;
			#region Arrange
			//----------------------------------------
			foreach (VisibleLineInfo havingRowInfo in spanRows)
			{
				// A row is reused only when overflow is allowed, no arrange is pending and bar.dzk
				// holds the row. Its entry moves to bar.dzj before RemoveRow and is removed from
				// dzk only afterwards, because RemoveRow still looks cells up in dzk.
				if (AllowCellOverflow &&
					bar.dzk.Rows.Count > 0 &&
					!isArrangePending &&
					bar.dzk.Rows.ContainsKey(havingRowInfo.LineIndex))
				{
					bar.dzj.Rows.Add(havingRowInfo.LineIndex, bar.dzk.Rows[havingRowInfo.LineIndex]);
					this.RemoveRow(havingRowInfo);
					bar.dzk.Rows.Remove(havingRowInfo.LineIndex);
				}
				else
				{
					this.ArrangeRowCells(havingRowInfo, viewCorner);
				}
			}
			//----------------------------------------
			#endregion
		}


		private void RemoveRow(VisibleLineInfo line)
		{
			// Starts as the whole row band; X and Width are overwritten for each column.
			Rect rect = new Rect(0, line.Origin, ScrollColumns.ViewSize, line.Size);
			//
			VisibleLinesCollection havingColumnsInCurrentLine = ScrollColumns.c();
			//
			foreach (VisibleLineInfo column in havingColumnsInCurrentLine)
			{
				rect.X = column.Origin;
				rect.Width = column.Size;
				RowColumnIndex cellIndex = new RowColumnIndex(line.LineIndex, column.LineIndex);
				CellUIElements cell = null;
				ArrangeCellArgs arrangeArgs = new ArrangeCellArgs(this, line, column, rect, CreateRenderCellInfo(line, column));
				//
				if (bar.dzk == null || !bar.dzk.a(cellIndex, out cell))
				{
					// Cells absent from the cache are built as new elements, after bar.dzj.d is
					// called with their index.
					bar.dzj.d(arrangeArgs.CellRowColumnIndex);
					this.ArrangeCellElements(arrangeArgs, this.ElementsFrame);
					continue;
				}
				VisibleOverlappingCellInfo overlappingCellInfo = this.GetOverlappingCellInfo(line, column);
				if (overlappingCellInfo != null)
				{
					// Overlapping cells are not touched when a row is reused.
					continue;
				}
				// Is covered by merged cell
				VisibleCoveredCellInfo coveredCellInfo = this.GetCoveredCellInfo(line, column);
				if (coveredCellInfo != null)
				{
					// Every visible position under a merged cell reaches the same info; the eap
					// stamp lets only the first one arrange it in this pass, and ambiguous-section
					// infos are skipped.
					if (coveredCellInfo.eap == arrangePassId || coveredCellInfo.IsAmbiguousSection)
					{
						continue;
					}
					// The merged cell is then arranged over its exact bounds rather than the
					// single cell rectangle.
					coveredCellInfo.eap = arrangePassId;
					arrangeArgs.VisibleCoveredCellInfo = coveredCellInfo;
					((CellArgs)arrangeArgs).CellRect = coveredCellInfo.ExactBounds;
				}
				// The base returns false; a derived class returning true forces this cell to be
				// rebuilt.
				if (this.ShouldSkipCell(arrangeArgs.CellRowColumnIndex))
				{
					// Regenerate the cell object
					bar.dzj.d(arrangeArgs.CellRowColumnIndex);
					this.ArrangeCellElements(arrangeArgs, this.ElementsFrame);
					continue;
				}
				// Get the renderer
				ICellRenderer renderer = CreateCellRenderer(arrangeArgs.CellInfo);
				// Only the first existing element is re-arranged, over a rectangle adjusted by
				// arrangeArgs.a.
				if (renderer != null && cell.UIElements.Count > 0)
				{
					((CellArgs)arrangeArgs).CellRect = arrangeArgs.a(arrangeArgs.CellRect, arrangeArgs.CellInfo.b());
					//
					renderer.av(cell.UIElements[0], arrangeArgs.CellRect, arrangeArgs.ForceMeasure, false);
				}
			}
		}


		protected override void MarkArrangePending()
		{
			// Makes the next ArrangeRows rebuild every row instead of reusing cached ones.
			isArrangePending = true;
		}


		protected virtual bool ShouldSkipCell(RowColumnIndex cellRowColumnIndex)
		{
			// Default behavior: never forces a rebuild during row reuse.
			return false;
		}


		private void ArrangeRowCells(VisibleLineInfo line, Point p)
		{
			// Starts as the row band; X and Width are set per column.
			System.Windows.Rect rowRect = new System.Windows.Rect(0, line.Origin, ScrollColumns.ViewSize, line.Size);
			//
			VisibleLinesCollection invalidColumns = ScrollColumns.c();
			//
			foreach (VisibleLineInfo invalidColumnInfo in invalidColumns)
			{
				rowRect.X = invalidColumnInfo.Origin;
				rowRect.Width = invalidColumnInfo.Size;
				ArrangeCellArgs arrangeArgs =
					new ArrangeCellArgs(this, line, invalidColumnInfo, rowRect,
						this.CreateRenderCellInfo(line, invalidColumnInfo));
				VisibleOverlappingCellInfo overlappingCellInfo = this.GetOverlappingCellInfo(line, invalidColumnInfo);
				if (overlappingCellInfo != null)
				{
					// The first visit in this draw takes the overlapping cell's exact bounds and
					// turns on both clip flags; later visits in the same draw, or ambiguous
					// sections, keep the plain cell rectangle. Either way the cell goes to
					// InnerFrame, not ElementsFrame.
					if (overlappingCellInfo.eax != drawCount && !overlappingCellInfo.IsAmbiguousSection)
					{
						overlappingCellInfo.eax = drawCount;
						arrangeArgs.VisibleoverlappingCellInfo = overlappingCellInfo;
						((CellArgs)arrangeArgs).CellRect = overlappingCellInfo.ExactBounds;
						//
						arrangeArgs.VisibleoverlappingCellInfo.dyv = true;

						arrangeArgs.VisibleoverlappingCellInfo.CellSpan.ClipRows = true;
						arrangeArgs.VisibleoverlappingCellInfo.CellSpan.ClipColumns = true;
						//
						arrangeArgs.IsProcessingArrangeCellUIElements = true;
					}
					//
					arrangeArgs.IsProcessingArrangeCellUIElements = true;
					//
					this.ArrangeCellElements(arrangeArgs, this.InnerFrame);
					continue;
				}
				VisibleCoveredCellInfo coveredCellInfo = this.GetCoveredCellInfo(line, invalidColumnInfo);

				if (coveredCellInfo != null)
				{
					// As in RemoveRow, a merged cell is arranged once per pass, from the first
					// visible position that reaches it.
					if (coveredCellInfo.eap == arrangePassId || coveredCellInfo.IsAmbiguousSection)
					{
						continue;
					}
					coveredCellInfo.eap = arrangePassId;
					//
					arrangeArgs.VisibleCoveredCellInfo = coveredCellInfo;
					((CellArgs)arrangeArgs).CellRect = coveredCellInfo.ExactBounds;
				}
				// Generate UI element
				arrangeArgs.IsProcessingArrangeCellUIElements = true;
				//
				this.ArrangeCellElements(arrangeArgs, this.ElementsFrame);
			}
		}


		public bool IsInArrageCell
		{
			get
			{
				// True only while ArrangeCellChildren is running.
				return isArrangingCells;
			}
		}


		private void ArrangeCellElements(ArrangeCellArgs args, VisualContainer container)
		{
			// The new frame is registered with ArrangedCellUIElements before the elements are
			// attached to it.
			VirtualizingCellsControlChildFrame frame = this.CreateChildFrame(args, container);
			ArrangedCellUIElements.a(args, frame);
			this.ArrangeCellChildren(args, frame);
		}


		// IMPORANT : This method represents the default behavior of the arrange
		//				process. We must know how to replace a cell when its customized
		//				cell element got replaced. This method handles the replacement.
		private void ArrangeCellChildren(ArrangeCellArgs args, VirtualizingCellsControlChildFrame container)
		{
			// Reset in finally so an exception during arrange cannot leave the flag set.
			this.isArrangingCells = true;
			try
			{
				#region 
				//----------------------------------------
				List<UIElement> uiList = args.CellUIElements.UIElements;
				if (args.ShouldCreateVisuals)
				{
					this.ArrangeCellChildren(args, uiList, container);
				}
				foreach (UIElement element in uiList)
				{
					// Elements already parented by a VirtualizingCellsControlChildFrame keep that
					// parent; others are added to the new frame.
					VirtualizingCellsControlChildFrame previousFrame = VisualTreeHelper.GetParent(element) as VirtualizingCellsControlChildFrame;

					if (previousFrame == null)
					{
						container.Children.Add(element);// Add to the new parent
					}
					// Marks the cell dirty whenever it has at least one element.
					args.CellUIElements.IsDirty = true;// Reset the element
				}
				//
				this.ArrangeCell(args);
				//----------------------------------------
				#endregion
			}
			finally
			{
				// Cleared before the final ArrangedCellUIElements call, which thus runs outside
				// the arranging state.
				this.isArrangingCells = false;
			}
			//
			this.ArrangedCellUIElements.a(args);
		}
		#endregion
	}
}
