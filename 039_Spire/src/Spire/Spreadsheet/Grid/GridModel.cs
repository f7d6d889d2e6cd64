/*
 * Holds the grid's sizing, styles, cell data and view list, and fans model events out to attached
 * views. Row and column counts, frozen counts and footer counts have no fields of their own: they
 * are read from and written to the RowHeights and ColumnWidths line-size hosts. Volatile cell
 * styles come from a replaceable factory. The stateChanged handler list is updated without locks.
 * DisposeComponents detaches every view, then disposes or drops each owned member, and finally
 * disposes the views and the formula engine.
 */
namespace Spire.Spreadsheet.Grid
{
    using Spire.Spreadsheet;
    using Spire.Spreadsheet.Scroll;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Serialization;

    internal partial class GridModel : FormulaEngineBase, IGridVolatileCellStylesHost
    {
        /// <summary>
        /// Changing the factory rebuilds volatileCellStyles at once only if an instance already
        /// exists; otherwise the new factory is used whenever CreateVolatileCellStyles is next
        /// called. Assigning the factory already held does nothing.
        /// </summary>
        [XmlIgnore]
        public Func<GridModel, GridVolatileCellStyles> VolatileCellStylesFactoryMethod
        {
            get { return this.volatileCellStylesFactory; }
            set
            {
                if (this.volatileCellStylesFactory != value)
                {
                    this.volatileCellStylesFactory = value;
                    if (this.volatileCellStyles != null)
                    {
                        this.volatileCellStyles = CreateVolatileCellStyles();
                    }
                }
            }
        }

        /// <summary>
        /// When no factory is set, a GridVolatileCellStyles built on this model is returned, so
        /// callers get an instance whether or not a factory was assigned.
        /// </summary>
        protected virtual GridVolatileCellStyles CreateVolatileCellStyles()
        {
            if (VolatileCellStylesFactoryMethod != null) return VolatileCellStylesFactoryMethod(this);
            else return new GridVolatileCellStyles(this);
        }

        /// <summary>
        /// Adds a handler without a lock. The handler list is read, combined with value, and
        /// written back by CompareExchange only if the field still holds the list that was read. If
        /// another thread changed it in between, CompareExchange returns that newer list and the
        /// loop combines again from it, so no concurrent add or remove is lost.
        /// </summary>
        public void AddStateChanged(EventHandler value)
        {
            EventHandler current = this.stateChanged;
            EventHandler original;
            do
            {
                original = current;
                EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                // CompareExchange returns the field's prior value; equality with original means
                // the swap took effect and the loop ends.
                current = Interlocked.CompareExchange(ref this.stateChanged, combined, original);
            }
            while (current != original);
        }

        /// <summary>
        /// Mirrors AddStateChanged with Delegate.Remove. Removing a handler that is not in the list
        /// leaves it unchanged, and removing the last handler leaves the field null.
        /// </summary>
        public void RemoveStateChanged(EventHandler value)
        {
            EventHandler current = this.stateChanged;
            EventHandler original;
            do
            {
                original = current;
                EventHandler remaining = (EventHandler)Delegate.Remove(original, value);
                current = Interlocked.CompareExchange(ref this.stateChanged, remaining, original);
            }
            while (current != original);
        }

        /// <summary>
        /// The base cleanup always runs first. When disposing is false, the method returns right
        /// after it and touches no managed members.
        /// </summary>
        protected override void DisposeComponents(bool disposing)
        {
            base.DisposeComponents(disposing);
            if (!disposing)
            {
                return;
            }

            if (Views != null)
            {
                // Each view first gets a chance to release this model if it implements
                // IGridModelEventsHost. Then the tooltip and comment services are detached from
                // it, whichever interfaces it implements.
                foreach (GridControlBase current in Views)
                {
                    IGridModelEventsHost host = current as IGridModelEventsHost;
                    if (host != null)
                    {
                        host.ReleaseModel(disposing);
                    }
                    GridTooltipService.Detach(current);
                    GridCommentService.Detach((DependencyObject)current);
                }
            }

            if (BaseStylesMap != null)
            {
                // Each owned member is disposed or cleared and then set to null, so later checks
                // in this method and elsewhere see it as gone.
                this.baseStylesMap.Dispose();
                this.baseStylesMap = null;
            }

            if (cells != null)
            {
                this.cells.Dispose();
                this.cells = null;
            }

            if (this.StandardValuesCache != null)
            {
                this.StandardValuesCache.Clear();
                this.StandardValuesCache = null;
            }

            if (cellSpanBackgrounds != null)
            {
                this.cellSpanBackgrounds.Clear();
                this.cellSpanBackgrounds = null;
            }

            if (colStyles != null)
            {
                this.colStyles = null;
            }

            if (columnWidths != null)
            {
                columnWidths.Dispose();
                columnWidths = null;
            }

            if (coveredCells != null)
            {
                this.coveredCells.Clear();
                this.coveredCells = null;
            }

            if (CoveredRanges != null)
            {
                this.CoveredRanges.Clear();
            }

            if (Data != null)
            {
                this.cellData.Dispose();
                this.cellData = null;
            }

            if (footerStyle != null)
            {
                this.footerStyle.ResetValues();
                this.footerStyle.Dispose();
                this.footerStyle = null;
            }

            if (contextMenu != null)
            {
                contextMenu = null;
            }

            if (copyPaste != null)
            {
                this.copyPaste = null;
            }

            if ((object)this.linePen != null)
            {
                this.linePen = null;
            }

            if (headerStyle != null)
            {
                this.headerStyle.ResetValues();
                this.headerStyle.Dispose();
                this.headerStyle = null;
            }

            if (HiddenColRanges != null)
            {
                this.HiddenColRanges = null;
            }
            if (HiddenRowRanges != null)
            {
                this.HiddenRowRanges = null;
            }

            // Options is disposed only when present, but the field is set to null either way.
            if (options != null) this.options.Dispose();
            this.options = null;

            if (rowHeights != null)
            {
                rowHeights.Dispose();
                rowHeights = null;
            }

            if (rowStyles != null)
            {
                this.rowStyles = null;
            }

            if (SelectedCells != null)
            {
                SelectedCells.Dispose();
            }

            if (rangeInfos != null)
            {
                rangeInfos.Clear();
                rangeInfos = null;
            }

            if (selections != null)
            {
                // Selections are cleared before the reference is dropped; the false argument is
                // passed through to ClearSelections as is.
                selections.ClearSelections(false); selections = null;
            }

            if (this.columnAutoSizer != null)
            {
                this.columnAutoSizer.Dispose();
                this.columnAutoSizer = null;
            }

            if (tableStyle != null)
            {
                this.tableStyle.ResetValues();
                this.tableStyle.Dispose();
                this.tableStyle = null;
            }

            if (textDataExchange != null)
            {
                this.textDataExchange = null;
            }

            if (namedItems != null)
            {
                this.namedItems.Clear();
                this.namedItems = null;
            }

            // The views are disposed only after all model-owned collections have been released.
            // The controls collection is then emptied and dropped.
            if (Views != null)
            {
                foreach (GridControlBase view in Views)
                {
                    view.DisposeView(false);
                }
                controls.Clear();
                controls = null;
            }

            if (this.overlappingCells != null)
            {
                this.overlappingCells.Clear();
                this.overlappingCells = null;
            }

            if (cellSpanBackgrounds != null)
            {
                this.cellSpanBackgrounds.Clear();
                this.cellSpanBackgrounds = null;
            }

            if (volatileCellStyles != null)
            {
                volatileCellStyles.Dispose();
                volatileCellStyles.Clear();
                volatileCellStyles = null;
            }

            // The formula engine is disposed last, after the styles and cell data have been
            // released.
            if (FormulaEngine != null)
            {
                FormulaEngine.Dispose();
                this.formulaEngine = null;
            }
        }

        /// <summary>
        /// The row count is the line count of RowHeights. The setter changes it by removing or
        /// inserting at the end. For example, going from 10 to 7 calls RemoveRows(7, 3), and going
        /// from 10 to 12 calls InsertRows(10, 2). Setting the current value does nothing.
        /// </summary>
        public int RowCount
        {
            get { return RowHeights.LineCount; }
            set { if (value < RowCount) RemoveRows(value, RowCount - value); else if (value > RowCount) InsertRows(RowCount, value - RowCount); }
        }

        /// <summary>
        /// The column count is the line count of ColumnWidths. When growing from 5 to 8,
        /// InsertColumns(5, 3) appends the three new columns at the end.
        /// </summary>
        public int ColumnCount
        {
            get { return ColumnWidths.LineCount; }
            set
            {
                if (value > ColumnCount) InsertColumns(ColumnCount, value - ColumnCount);
                else if (value < ColumnCount) RemoveRange(value, ColumnCount - value);
            }
        }

        /// <summary>
        /// Gets or sets the grid control options object.
        /// </summary>
        [Browsable(false)]
        public GridModelOptions Options { get { return this.options; } set { this.options = value; } }

        /// <summary>Gets the <see cref="T:LineSizeCollection"/> for the height of rows.
        /// </summary>
        /// <value>
        /// Gets the <see cref="T:LineSizeCollection"/> for the height of rows.
        /// </value>
        public IPaddedEditableLineSizeHost RowHeights
        {
            get { return this.rowHeights; }
        }

        /// <summary>
        /// Virtual so a derived model can supply its own row-height host; the default is a
        /// LineSizeCollection.
        /// </summary>
        protected virtual IPaddedEditableLineSizeHost CreateRowHeights()
        {
            return new LineSizeCollection();
        }

        /// <summary>Gets or sets the <see cref="T:LineSizeCollection"/> for the width of columns.
        /// </summary>
        /// <value>
        /// Gets or sets the <see cref="T:LineSizeCollection"/> for the width of columns.
        /// </value>
        [XmlIgnore]
        public IPaddedEditableLineSizeHost ColumnWidths
        {
            get { return this.columnWidths; }
            set { this.columnWidths = value; }
        }

        /// <summary>
        /// Virtual so a derived model can supply its own column-width host; the default is a
        /// LineSizeCollection.
        /// </summary>
        protected virtual IPaddedEditableLineSizeHost CreateColumnWidths()
        {
            return new LineSizeCollection();
        }

        [XmlIgnore]
        public GridCoveredCellInfoCollection CoveredCells
        {
            get { return coveredCells; }
        }

        /// <summary>
        /// Gets the overlapping cell information collection.
        /// </summary>
        /// <value>The overlapping cell information collection.</value>
        [XmlIgnore]
        public GridOverlappingCellInfoCollection OverlappingCells
        {
            get { return this.overlappingCells; }
        }

        [XmlIgnore]
        public SpreadCellSpanBackgroundInfoCollection CellSpanBackgrounds
        {
            get { return this.cellSpanBackgrounds; }
        }

        [XmlArray("Data")]
        public SpreadCellData Data
        {
            get { return this.cellData; }
        }

        /// <summary>
        /// The frozen row count is stored as the HeaderLineCount of RowHeights. Negative values
        /// throw, and no upper bound against RowCount is checked here.
        /// </summary>
        public int FrozenRows
        {
            get { return RowHeights.HeaderLineCount; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                RowHeights.HeaderLineCount = value;
            }
        }

        /// <summary>
        /// The frozen column count is stored as the HeaderLineCount of ColumnWidths, with the same
        /// check against negative values.
        /// </summary>
        public int FrozenColumns
        {
            get { return ColumnWidths.HeaderLineCount; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                ColumnWidths.HeaderLineCount = value;
            }
        }

        /// <summary>
        /// The footer row count is stored as the FooterLineCount of RowHeights. Negative values are
        /// rejected.
        /// </summary>
        public int FooterRows
        {
            get { return RowHeights.FooterLineCount; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                RowHeights.FooterLineCount = value;
            }
        }

        /// <summary>
        /// The footer column count is stored as the FooterLineCount of ColumnWidths. Negative
        /// values are rejected.
        /// </summary>
        public int FooterColumns
        {
            get { return ColumnWidths.FooterLineCount; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                ColumnWidths.FooterLineCount = value;
            }
        }

        /// <summary>Gets or sets header row count.
        /// </summary>
        /// <value>
        /// Gets or sets header row count.
        /// </value>
        public int HeaderRows
        {
            // Unlike FrozenRows, the header row count is kept in its own field and is not passed
            // to RowHeights. Only negative values are rejected.
            get { return this.headerRows; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                this.headerRows = value;
            }
        }

        /// <summary>Gets or sets header column count.
        /// </summary>
        /// <value>
        /// Gets or sets header column count.
        /// </value>
        public int HeaderColumns
        {
            // The header column count is also kept in its own field, separate from the
            // ColumnWidths header line count.
            get { return this.headerColumns; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                this.headerColumns = value;
            }
        }

        /// <summary>Gets or sets the grid control table style.
        /// </summary>
        /// <value>
        /// Gets or sets the grid control table style.
        /// </value>
        public GridStyleInfo TableStyle
        {
            get { return this.tableStyle; }
            set { this.tableStyle = value; }
        }

        /// <summary>Gets the row styles of the grid.
        /// </summary>
        /// <value>
        /// The row styles of the grid.
        /// </value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridStyleInfoIndexer RowStyles
        {
            get { return this.rowStyles; }
        }

        /// <summary>Gets the column styles of the grid.
        /// </summary>
        /// <value>
        /// The column styles of the grid.
        /// </value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridStyleInfoIndexer ColStyles
        {
            get { return this.colStyles; }
        }

        /// <summary>
        /// Gets the style for header rows.
        /// </summary>
        /// <value>The style for header rows.</value>
        public GridStyleInfo HeaderStyle
        {
            get { return this.headerStyle; }
        }

        /// <summary>
        /// Gets the style for footer rows.
        /// </summary>
        /// <value>The style for footer rows.</value>
        public GridStyleInfo FooterStyle
        {
            get { return this.footerStyle; }
        }

        /// <summary>
        /// The same args instance goes to each receiver in a fixed order: each view that implements
        /// IGridModelEventsHost, then EventsHost if set, then the queryBaseStyles delegate. A
        /// receiver later in that order therefore sees whatever earlier receivers wrote to the
        /// args.
        /// </summary>
        internal virtual void OnQueryBaseStyles(GridQueryBaseStylesEventArgs A_0)
        {
            foreach (GridControlBase current in Views)
            {
                IGridModelEventsHost host = current as IGridModelEventsHost;
                if (host != null)
                {
                    host.RaiseQueryBaseStyles(A_0);
                }
            }
            if (EventsHost != null) EventsHost.RaiseQueryBaseStyles(A_0);
            if (queryBaseStyles != null)
            {
                queryBaseStyles(this, A_0);
            }
        }

        /// <summary>
        /// The commit notification uses the same order: each view that hosts model events, then
        /// EventsHost if set, then commitCellInfoHandler. All of them share one args instance.
        /// </summary>
        protected virtual void OnCommitCellInfo(GridCommitCellInfoEventArgs A_0)
        {
            foreach (GridControlBase current in Views)
            {
                IGridModelEventsHost host = current as IGridModelEventsHost;
                if (host != null)
                {
                    host.RaiseCommitCellInfo(A_0);
                }
            }
            if (EventsHost != null) EventsHost.RaiseCommitCellInfo(A_0);
            if (commitCellInfoHandler != null)
            {
                commitCellInfoHandler(this, A_0);
            }
        }
    }
}
