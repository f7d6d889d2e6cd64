/*
 * Resolves the font, brushes and current-cell border settings used for value cells. When the grid
 * is a SpreadDataControlBaseImpl whose style manager provides a ValueCellAppearance, that
 * appearance wins; otherwise the value comes from GridVisualStyle or from a visual style the
 * caller passes in. The same partial class also builds column lengths from
 * TableProperties.ColumnSizer and turns cell clicks into sorting, nested-row expansion or group
 * expand/collapse. It records whether Ctrl and Shift are held in two flags, and clears grid render
 * caches and model data before refreshing the views.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using DV = Spire.Windows.Data;
using Spire.Windows.Data;

#endregion

namespace Spire.Spreadsheet.Grid
{
	// A class that is hosting a grid control and the associated data source.
	// This class works with the SpreadDataControl grid control as
	// one logical unit.
	internal partial class SpreadDataTableModel: GridModel, ISupportInitialize
	{
		/// <summary>
		/// Returns the style manager's ValueFont only when the grid is a SpreadDataControlBaseImpl
		/// and StyleManager, ValueCellAppearance and ValueFont are all non-null; otherwise it
		/// returns the GridVisualStyle default. The getters below repeat this pattern.
		/// </summary>
		internal GridFontInfo GetValueFont()
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueFont!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueFont;
			}

			
			return GridVisualStyle.ValueFont;
		}

		/// <summary>
		/// Same lookup as GetValueFont, but the fallback reads from the supplied style, so
		/// DataVisualStyle must be non-null whenever the style manager has no font.
		/// </summary>
		internal GridFontInfo GetValueFontOrDefault(ISpreadDataVisualStyle DataVisualStyle)
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueFont!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueFont;
			}
			return DataVisualStyle.ValueFont;
		}

		/// <summary>
		/// Returns the appearance's background brush if set, else the caller's style; a null
		/// ValueBackgroundBrush on the appearance falls through to DataVisualStyle.
		/// </summary>
		internal Brush GetBackgroundBrush(ISpreadDataVisualStyle DataVisualStyle)
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueBackgroundBrush!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueBackgroundBrush;
			}
			return DataVisualStyle.ValueBackgroundBrush;
		}

		/// <summary>
		/// Same null-checked lookup for the foreground brush, falling back to DataVisualStyle.
		/// </summary>
		internal Brush GetForegroundBrush(ISpreadDataVisualStyle DataVisualStyle)
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueForegroundBrush!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueForegroundBrush;
			}
			return DataVisualStyle.ValueForegroundBrush;
		}


		/// <summary>
		/// Like GetBackgroundBrush, but the fallback is GridVisualStyle, so no style argument is
		/// needed.
		/// </summary>
		internal Brush GetDefaultBackgroundBrush()
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueBackgroundBrush!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueBackgroundBrush;
			}
			return GridVisualStyle.ValueBackgroundBrush;
		}


		internal Brush GetDefaultForegroundBrush()
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueForegroundBrush!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.ValueForegroundBrush;
			}
			return GridVisualStyle.ValueForegroundBrush;
		}


		/// <summary>
		/// Current-cell border brush from the appearance, or GridVisualStyle's when any link in the
		/// chain is null.
		/// </summary>
		internal Brush GetDefaultCurrentCellBorderBrush()
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.CurrentCellBorderBrush!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.CurrentCellBorderBrush;
			}
			return GridVisualStyle.CurrentCellBorderBrush;
		}


		/// <summary>
		/// The width is a double and cannot be null, so only StyleManager and ValueCellAppearance
		/// are checked; once both exist, their width is returned even if it is zero.
		/// </summary>
		internal double GetCurrentCellBorderWidth()
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null)
				
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.CurrentCellBorderWidth;
			}
			return GridVisualStyle. CurrentCellBorderWidth;
		}

		/// <summary>
		/// Same as GetDefaultCurrentCellBorderBrush, but falls back to the supplied style.
		/// </summary>
		internal Brush GetCurrentCellBorderBrush(ISpreadDataVisualStyle DataVisualStyle)
		{
			if (this.Grid is SpreadDataControlBaseImpl)
			{
				if((this.Grid as SpreadDataControlBaseImpl).StyleManager!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance!=null
					&& (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.CurrentCellBorderBrush!=null)
					return (this.Grid as SpreadDataControlBaseImpl).StyleManager.ValueCellAppearance.CurrentCellBorderBrush;
			}
			return DataVisualStyle. CurrentCellBorderBrush;
		}


		/// <summary>
		/// Maps the table's ColumnSizer mode to a length; offset is compared with StyleBinding to
		/// pick the column that gets a Star length in the last-column-fill modes. Example: with
		/// AutoWithLastColumnFill, offset 5 and StyleBinding 5 yields 1 Star, while offset 3 yields
		/// 1 Auto.
		/// </summary>
		private SpreadDataControlLength CreateColumnLength( int offset, int StyleBinding )
		{
			SpreadDataControlLength   ret_Length =null;
			GridControlLengthUnitType len_type = TableProperties.ColumnSizer;;

			
			switch( len_type )
			{
				// None sizing uses the fixed DefaultColumnWidth.
				case GridControlLengthUnitType.None:
					ret_Length = new SpreadDataControlLength( TableProperties.DefaultColumnWidth );
					break;

				case GridControlLengthUnitType.Auto:
				case GridControlLengthUnitType.AutoOnLoad:
					ret_Length = new SpreadDataControlLength( 1d, GridControlLengthUnitType.Auto );
					break;

				case GridControlLengthUnitType.AutoWithLastColumnFill:
				case GridControlLengthUnitType.AutoOnLoadWithLastColumnFill:
					if( StyleBinding == offset )
					{
						ret_Length = new SpreadDataControlLength( 1d, GridControlLengthUnitType.Star );
					}
					else
					{
						ret_Length = new SpreadDataControlLength( 1d, GridControlLengthUnitType.Auto );
					}
					break;

				// These modes pass the sizer type straight through with a factor of 1.
				case GridControlLengthUnitType.SizeToCells:
				case GridControlLengthUnitType.SizeToHeader:
				case GridControlLengthUnitType.Star:
					ret_Length = new SpreadDataControlLength( 1d, TableProperties.ColumnSizer ); 
					break;
			}

			// Any ColumnSizer value not handled above leaves ret_Length null, so it also gets the
			// fixed default width.
			if( ret_Length == null )
			{
				ret_Length = new SpreadDataControlLength( TableProperties.DefaultColumnWidth );
			}

			return ret_Length;
		}

		/// <summary>
		/// When ClearMultiSelectionInNestedGrid is set, selections in child table models are
		/// cleared first. The clicked cell type then decides the action: header cells sort, record
		/// plus/minus cells toggle row expansion, and a group plus/minus cell or a double-clicked
		/// group caption toggles a group.
		/// </summary>
		internal virtual void HandleCellClick( object sender, SpreadCellClickEventArgs e)
		{
			if( TableProperties.ClearMultiSelectionInNestedGrid )
			{
				foreach( SpreadDataChildTableModel childModel in ChildTableModelCollection )
				{
					if( childModel.SelectedRanges.Count >= 1 )
					{
						childModel.SelectedCells = GridRangeInfo.Empty;
						childModel.SelectedRanges.Clear();

						// refresh both the nested grid and all the parent grid(s).
						SpreadDataTableModelHelper.RenderChildren( childModel );
					}
				}
			}

			// a nested table only handles the clicks that belong to it
			if( this is SpreadDataChildTableModel )	
			{	
				// For a child model the sender is expected to be a nested grid editor; clicks
				// raised by an editor holding a different table model are ignored.
				SpreadDataCellNestedGridEditor c = sender as SpreadDataCellNestedGridEditor;
				if( !Object.Equals( this, c.TableModel ) )	
					return;		
			}

			// Negative indices mean no real cell was hit, and such clicks do nothing.
			if( e.RowIndex > -1 && e.ColumnIndex > -1)
			{
				SpreadDataStyleInfo Style = this[e.RowIndex, e.ColumnIndex] as SpreadDataStyleInfo;
				SpreadDataTableStyleInfoIdentity identity = Style.CellIdentity;

				if( identity.TableCellType == SpreadDataTableCellType.ColumnHeaderCell
					|| identity.TableCellType == SpreadDataTableCellType.UnboundColumnHeaderCell )
				{
					SpreadDataVisibleColumn col = identity.Column;
					if( View == null )
						return;

					// With the DoubleClick sort action, a ClickCount of 1 returns here and a count
					// of 2 goes on to sort.
					if( TableProperties.SortClickAction == SortClickAction.DoubleClick && e.ClickCount != 2 )
						return;

					if( !View.CanSort )
						return;

					// The add-new-row state is read before sorting; a pending edit that is not an
					// add-new row is committed first, so the sort sees committed data.
					bool bIsAddNewRow = CurrencyManager.IsInAddNewRow;
					if( !bIsAddNewRow && CurrencyManager.IsEditing )
					{
						CurrencyManager.EndEdit();
					}

					RequestSort( col );
					base.InvalidateViewsForRange( GridRangeInfo.Cell( e.RowIndex, e.ColumnIndex ) );

					// Sorting moves the add-new row, so the record is looked up again from the
					// clicked row index; -1 means no record maps to the row, and the position is
					// left unchanged.
					if( bIsAddNewRow )
					{
						int records = SpreadDataTableModelHelper.GetRecordIndex( this, e.RowIndex );
						if( records > -1 )
						{
							CurrencyManager.MoveToRecord( records );
						}
					}
				}
				else if( identity.TableCellType == SpreadDataTableCellType.RecordPlusMinusCell) 
				{
					// Rows expand only when the table has nested tables. A child model also
					// re-renders its children, and column auto-sizing is refreshed because the row
					// layout changed.
					if( Table.HasNestedTables )
					{
						ToggleRowExpansion( e.RowIndex, e.ColumnIndex );
						if( this is SpreadDataChildTableModel )
						{
							SpreadDataTableModelHelper.RenderChildren( this );
						}
						ColumnAutoSizer.Refresh();
					}
				}
				else if( identity.TableCellType == SpreadDataTableCellType.GroupCaptionPlusMinusCell
					|| ( identity.TableCellType == SpreadDataTableCellType.GroupCaptionCell && e.ClickCount == 2 ) )
				{
					// Maps the row to a display element index; -1 means the row has no caption
					// element, and the click is ignored.
					int offset = SpreadDataTableModelHelper.GetCaptionGroupDisplayElementIndex(this, e.RowIndex);
					if( offset > -1 )
					{
						SpreadDataGroupModel groupMdl = this.View.TopLevelGroup;
						groupMdl.ResetCache = true;

						NodeEntry nodeEntry = Table.GroupModel.DisplayElements[ offset ];

						// Only Group entries are toggled, but the cell is invalidated and the
						// source list refreshed in either case.
						bool bIsGroup = ( nodeEntry is Spire.Windows.Data.Group );
						if (bIsGroup)
						{
							Group group = nodeEntry as Group;

							// toggle the expanded/collapsed state
							if( group.IsExpanded )
							{
								Table.CollapseGroup( group );
							}
							else
							{
								Table.ExpandGroup( group );
							}
						}
						base.InvalidateViewsForRange( GridRangeInfo.Cell( e.RowIndex, e.ColumnIndex ) );
						RefreshSourceList();
					}
				}
				
			}
		}

		/// <summary>
		/// Either Ctrl key sets ctrlKeyDown and either Shift key sets hasPendingGroupChange;
		/// HandleKeyUp clears the same flags, so both handlers are needed for the flags to track
		/// the keys.
		/// </summary>
		private void HandleKeyDown( object sender, KeyEventArgs e)
		{
			if ( e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl )
			{
				ctrlKeyDown =true;
			}
			if ( e.Key == Key.LeftShift || e.Key == Key.RightShift )
			{
				hasPendingGroupChange =true;
			}
		}

		private void HandleKeyUp( object sender, KeyEventArgs e)
		{
			if ( e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl )
			{
				ctrlKeyDown =false;
			}
			if ( e.Key == Key.LeftShift || e.Key == Key.RightShift )
			{
				hasPendingGroupChange =false;
			}
		}

		/// <summary>
		/// Full reset, which also clears the arranged cell UI elements.
		/// </summary>
		internal void ResetCaches()
		{
			InvalidateCaches( true );
		}

		/// <summary>
		/// Refreshes the current cell's edit control, then clears render styles, the arranged
		/// elements (optionally), rendered visuals, cell renderers, volatile cell styles and model
		/// data. UpdateViews(true) then redraws from empty caches. Each collection is null-checked
		/// except RenderStyles.
		/// </summary>
		internal void InvalidateCaches( bool resetArrangedElements ) 
		{
			if ( this.Grid != null) 
			{
				if ( this.Grid.CurrentCell != null) 
				{
					this.Grid.CurrentCell.UpdatedEditControl();
				}
				this.Grid.RenderStyles.Clear();
				// When resetArrangedElements is false, the arranged cell UI elements are kept
				// while the other caches are cleared.
				if ( resetArrangedElements && this.Grid.ArrangedCellUIElements != null )
				{
					this.Grid.ArrangedCellUIElements.Clear();
				}
				if ( this.Grid.RenderedCellVisuals != null)
				{
					this.Grid.RenderedCellVisuals.Clear();
				}
				if ( this.Grid.CellRenderers != null)
				{
					this.Grid.CellRenderers.Clear();
				}
			}
			if (  VolatileCellStyles !=  null) 
			{
				VolatileCellStyles.Clear();
			}
			// Data is cleared with the caches so the next render rebuilds cell data.
			if ( this.Data != null )
			{
				this.Data.Clear();
			}
			UpdateViews( true );
		}
	}  
}
