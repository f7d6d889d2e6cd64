/*
 * Model behind a data-bound spreadsheet grid. The parameterless constructor sets grid options and
 * registers the cell models for headers, filter bars, nested child rows, dropdowns and templates,
 * then creates the table, the current-record manager and the child-model collection. Setting Grid
 * attaches handlers and resets that manager, so the grid constructor chains to the parameterless
 * one first. Reading Table loads the model on demand, and TableProperties links itself back to
 * this model. The font and brush methods find the enclosing SpreadDataControl from Grid and copy
 * its values into TableStyle and HeaderStyle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Spire.Spreadsheet.Grid.SpreadCellRenderer.ColumnHeaderCellRenderers;
using Spire.Spreadsheet.Grid.SpreadCellRenderer.DropdownCellRenderers;
using Spire.Windows.Base.Model;
using Spire.Windows.Data;
using Spire.Spreadsheet.Grid.SpreadCellRenderer;
using Spire.Spreadsheet.Grid.Filter;

namespace Spire.Spreadsheet.Grid
{
    using VisualStyleKind = VisualStyle;

    /// <summary>
    /// Provides information about the data displayed in the grid.
    /// </summary>
    internal partial class SpreadDataTableModel : GridModel, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// The constructor uses DefaultRowHeight as the initial RowHeights.DefaultLineSize;
        /// ApplyFontSettings may later replace that size with one based on the control's font size.
        /// </summary>
        public const double DefaultRowHeight = 24;
        public const double DefaultHeaderRowHeight = 28;
        public const double DefaultRowHeaderWidth = 24;
        private GridControlBase gridControl;
        /// <summary>
        /// Filled lazily by the GridVisualStyle getter. Because this field has the same name as a
        /// type, that getter reaches the type's Default member through the VisualStyleKind alias.
        /// </summary>
        private ISpreadDataVisualStyle VisualStyle;
        private IEnumerable SourceItems;
        /// <summary>
        /// Created in the constructor and normally read through Table, whose getter may run Load
        /// first.
        /// </summary>
        internal SpreadDataTable table;
        private SpreadDataTableProperties tableProperties;

        private bool ctrlKeyDown;
        private bool hasPendingGroupChange;

        internal bool IsRebuilt;

        /// <summary>
        /// Static, so one dictionary from source collection to view is shared by every model
        /// instance in the process.
        /// </summary>
        private static Dictionary<IEnumerable, ICollectionViewAdv> ViewCache = new Dictionary<IEnumerable, ICollectionViewAdv>();

        private static SpreadDataTableModel DefaultModel;

        private SpreadDataQueryUnboundCellInfoEventHandler queryUnboundCellInfo;

        /// <summary>
        /// Stays null until TextDataExchange is first read, and is then reused for later reads.
        /// </summary>
        private SpreadDataModelTextDataExchange textDataExchange;

        private bool isRefreshPending;

        private EventHandler loadedHandler;

        private int pendingIndex;

        private GridFilterEventHandler filterApplying;

        private GridFilterEventHandler filterApplied;

        private int columnCount;

        internal bool isSorting;

        private GridStyleInfo cachedIndentStyle;

        private Func<string, object, object> valueConverter;

        private SpreadDataQueryUnboundColumnCellEventHandler queryUnboundColumnCell;

        private EventHandler columnRefreshHandler;

        private bool isUpdating;

        internal bool NeedsRefresh;

        private bool initPending;

        private bool isAttached;

        private GridQueryContextMenuInfoEventArgs contextMenuInfo;

        private SpreadDataCurrentRecordManager currencyManager;

        private GridStyleInfo emptyColumnStyle;

        private bool isDisposing;

        private bool isInitialized;

        private ICollectionViewAdv collectionView;

        private int unboundRowsCount;

        private bool isColumnSizing;

        private bool isRowSizing;

        private bool isLoaded;

        private bool isNestedGridVisible;

        private bool isFilterActive;

        private bool isGroupingEnabled;

        private ObservableCollection<SpreadDataChildTableModel> childTableModels;
        private int nestingDepth;
        private bool isHeaderDirty;

        private bool isFontDirty;
        private bool isFontRefreshing;
        private bool isHeaderFontDirty;
        private bool inCurrencyManager;
        private bool inCollectionViewCurrency;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadDataTableModel"/> class.
        /// </summary>
        /// <param name="grid">The <see cref="GridControlBase"/> the model is used for.</param>
        public SpreadDataTableModel(GridControlBase grid)
            : this()
        {
            // Runs after the chained constructor, so CurrencyManager already exists when the Grid
            // setter calls Reset on it.
            this.Grid = grid;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadDataTableModel"/> class.
        /// </summary>
        public SpreadDataTableModel()
        {
            Options.ExcelLikeCurrentCell = true;
            Options.ExcelLikeSelectionFrame = false;
            Options.ShowCurrentCell = true;
            Options.ListBoxModeAllowUIElementClick = true;
            Options.ListBoxSelectionMode = GridSelectionMode.One;
            Options.ActivateCurrentCellBehavior = SpreadCellActivateAction.DblClickOnCell;
            Options.AllowSelection = GridSelectionFlags.Any;
            Options.WrapCell = true;
            // Each AddCellModelType call pairs a cell type name with the model that renders it.
            // Cells whose style names one of these types use the registered model.
            this.CellModels.AddCellModelType(SpreadDataDropDownFilterBarCellType.Name, new SpreadDataDropDownFilterBarCellModel());
            Options.DrawSelectionOptions = GridDrawSelectionOptions.FocusRectangle |
                                           GridDrawSelectionOptions.SelectionBackgroundUnfocused |
                                           GridDrawSelectionOptions.SolidCurrentCellBorder;

            this.CellModels.AddCellModelType(SpreadDataCellRowHeaderType.Name, new SpreadDataCellRowHeaderModel());

            this.CellModels.AddCellModelType(SpreadDataSortHeaderCellType.Name, new SpreadCellModel<SpreadCellSortHeaderRenderer>());

            this.CellModels.AddCellModelType(SpreadDataExpandCollapseVisualCellType.Name,
                                             new SpreadCellModel<SpreadDataExpandCollapseVisualCellRenderer>());
            this.CellModels.AddCellModelType(DropDownCellModel.DropDownCellType.Name, new Spire.Spreadsheet.Grid.SpreadCellRenderer.DropdownCellRenderers.SpreadDataControlDropDownCellModel());            

            this.CellModels.AddCellModelType(SpreadDataFilterBarCellType.Name, new SpreadDataFilterBarCellModel());
            // The two layout arguments make nested child rows lay out nested on the first axis and
            // normally on the second.
            this.CellModels.AddCellModelType(SpreadHierarchyChildCellType.Name, new SpreadDataCellNestedGridModel(GridNestedAxisLayout.Nested, GridNestedAxisLayout.Normal));
            var spreadHeaderCell = new SpreadDataHeaderCellModel();
            spreadHeaderCell.CanShowFilterButton = true;
            spreadHeaderCell.CanShowColumnOptionsButton = true;
            this.CellModels.AddCellModelType(SpreadDataHeaderCellModel.SpreadDataHeaderCellModelType,
                                             spreadHeaderCell);
            this.CellModels.AddCellModelType(SpreadDataSortFilterTableCaptionCellType.Name,
                                             new SpreadCellModel<SpreadDataAddNewRowContentCellRenderer>());

            this.CellModels.AddCellModelType(SpreadDataDataBoundTemplateCellType.Name, new SpreadDataDataBoundTemplateCellBoundModel());

            // Cells of empty columns get a transparent background, the bound-template cell type,
            // and borders drawn with a plain Pen.
            var emptyStyle = new GridStyleInfo();
            emptyStyle.Background = Brushes.Transparent;

            emptyStyle.CellType = SpreadDataDataBoundTemplateCellBoundModel.ModelName;
            EmptyColumnStyle = emptyStyle;
            // EmptyColumnStyle returns the stored instance, so setting Borders here changes the
            // style assigned just above.
            EmptyColumnStyle.Borders.All = new Pen();
            TableStyle.VerticalAlignment = VerticalAlignment.Center;
            HeaderStyle.VerticalAlignment = VerticalAlignment.Center;

            // Sets the default height that rows take when none is given for them, 24 units here.
            RowHeights.DefaultLineSize = DefaultRowHeight;

            this.FrozenColumns = 0;

            table = new SpreadDataTable(this);
            CurrencyManager = new SpreadDataCurrentRecordManager(this);
            ChildTableModelCollection = new ObservableCollection<SpreadDataChildTableModel>();
        }


        /// <summary>
        /// Add and remove avoid locks. Each reads the current delegate, builds a combined or
        /// reduced one, and swaps it in only if the field still holds what was read. If another
        /// thread changed it in between, CompareExchange returns a different delegate and the loop
        /// retries with the new value.
        /// </summary>
        internal event SpreadDataQueryUnboundCellInfoEventHandler QueryUnboundCellInfo
        {
            add
            {
                SpreadDataQueryUnboundCellInfoEventHandler original;
                SpreadDataQueryUnboundCellInfoEventHandler newCombined;

                do
                {
                    original = queryUnboundCellInfo;
                    // Delegates are immutable, so combining creates a new instance and leaves the
                    // one another thread may be reading unchanged.
                    newCombined = original + value;
                }
                while (original != Interlocked.CompareExchange(ref queryUnboundCellInfo, newCombined, original));
            }

            remove
            {
                SpreadDataQueryUnboundCellInfoEventHandler original;
                SpreadDataQueryUnboundCellInfoEventHandler newSubtracted;

                do
                {
                    original = queryUnboundCellInfo;
                    newSubtracted = original - value;
                }
                while (original != Interlocked.CompareExchange(ref queryUnboundCellInfo, newSubtracted, original));
            }
        }


        internal SpreadDataCurrentRecordManager CurrencyManager
        {
            get
            {
                return currencyManager;
            }
            set
            {
                currencyManager = value;
            }
        }


        internal GridStyleInfo EmptyColumnStyle
        {
            get
            {
                return emptyColumnStyle;
            }
            set
            {
                emptyColumnStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="GridControlBase"/> this <see cref="GridModel"/> is used for. The
        /// <see cref="GridControlBase"/> takes care of rendering the <see cref="GridModel"/> on the screen.
        /// </summary>
        /// <value>The <see cref="GridControlBase"/> that orders the grid control to draw itself according to the properties that are
        /// stored in the <see cref="GridModel"/>.</value>
        public GridControlBase Grid
        {
            get
            {
                return gridControl;
            }
            set
            {
                // Assigning the same grid again does nothing. A new grid gets handlers attached,
                // the current-record state reset and column auto-sizing suspended, in that order.
                if (gridControl != value)
                {
                    gridControl = value;
                    AttachGridHandlers();
                    CurrencyManager.Reset();
                    ColumnAutoSizer.SuspendAutoSizer();
                }
            }
        }



        internal ISpreadDataVisualStyle GridVisualStyle
        {
            get
            {
                // Needs TableProperties to be set, because the default style comes from it the
                // first time the style is read.
                if (VisualStyle == null)
                    VisualStyle = TableProperties.GetVisualStyle(VisualStyleKind.Default);
                return VisualStyle;
            }
            set
            {
                if (VisualStyle != value)
                {
                    // Runs before the field is replaced, so ApplyVisualStyleChange receives both
                    // the previous and the new style.
                    ApplyVisualStyleChange(VisualStyle, value);
                    // The setter dereferences Grid, so a grid must be assigned before the style is
                    // changed.
                    var parentControl = this.Grid.FindParentElementOfType<SpreadDataControl>();
                    // The control's border brush and thickness follow the new style only when a
                    // parent control exists, legacy styling is off and the new style is non-null.
                    if (parentControl != null && !TableProperties.IsLegacyStyleEnabled && value != null)
                    {
                        parentControl.BorderBrush = value.GridBorderBrush;
                        parentControl.BorderThickness = value.GridBorderThickness;
                    }

                    VisualStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the model is being disposed.
        /// </summary>
        public bool IsDisposing
        {
            get
            {
                return isDisposing;
            }
            private set
            {
                isDisposing = value;
            }
        }

        /// <summary>
        /// <c>true</c>, if the current record is in edit mode, <c>false</c>
        /// otherwise.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                // With no current-record manager there is no record to edit, so the result is
                // false.
                if (CurrencyManager != null)
                    return CurrencyManager.IsEditing;
                else
                    return false;
            }
        }

        /// <summary>
        /// A <see cref="GridModelTextDataExchange"/> used to format the cut, copy, paste
        /// and drag &amp; drop operations.
        /// </summary>
        /// <value>Default implementation: <see cref="SpreadDataModelTextDataExchange"/>
        /// instance.</value>
        internal override GridModelTextDataExchange TextDataExchange
        {
            get
            {
                if (textDataExchange == null)
                {
                    textDataExchange = new SpreadDataModelTextDataExchange(this);
                }
                return textDataExchange;
            }
        }


        /// <summary>
        /// Gets a value indicating whether the model has been initialized.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return isInitialized;
            }
            private set
            {
                isInitialized = value;
            }
        }

        /// <summary>
        /// Handles only grids with nested tables and defers all others to the base rule. With
        /// nested tables, the main indent column (from GetIndentColumnIndex) and every non-indent
        /// column can be selected. Any other indent column can be selected only when its neighbour
        /// is also an indent column. The neighbour is the next column when considerHidden is true
        /// and the previous one otherwise. For example, checking indent column 2 with
        /// considerHidden false looks at column 1 and returns false if column 1 is not an indent
        /// column.
        /// </summary>
        protected override bool CanSelectColumn(int colIndex, bool considerHidden)
        {
            // Reading Table can trigger Load when the model is not initialized yet.
            if (Table.HasNestedTables)
            {
                if (colIndex == SpreadDataTableModelHelper.GetIndentColumnIndex(this))
                {
                    return true;
                }

                if (!SpreadDataTableModelHelper.IsIndentColumn(this, colIndex))
                {
                    return true;
                }

                int neighbourIndex = considerHidden ? colIndex + 1 : colIndex - 1;
                if (!SpreadDataTableModelHelper.IsIndentColumn(this, neighbourIndex))
                {
                    return false;
                }

                return true;
            }
            else
                return base.CanSelectColumn(colIndex, considerHidden);
        }

        /// <summary>
        /// The underlying data source object (e.g <see cref="DataTable"/> object) to which the grid is bound to.
        /// </summary>
        /// <value>The list.</value>
        public IEnumerable SourceList
        {
            get
            {
                return SourceItems;
            }
            internal set
            {
                // Only stores the reference; assigning a new source does not rebuild the view or
                // the table here.
                if (SourceItems != value)
                    SourceItems = value;
            }
        }

        /// <summary>
        /// Exposes the <see cref="ICollectionViewAdv"/> used for sorting/filtering.
        /// </summary>
        internal ICollectionViewAdv View
        {
            get
            {
                return collectionView;
            }
            private set
            {
                collectionView = value;
            }
        }
        /// <summary>
        /// Gets the table, loading the model first if it is not initialized yet.
        /// </summary>
        /// <value>The table.</value>
        internal SpreadDataTable Table
        {
            get
            {
                // Lazy load: the first read on a model that is not initialized runs Load, so
                // reading this property can have side effects. While the model is disposing no
                // load happens and the current field is returned.
                if (!this.IsDisposing && !this.IsInitialized)
                    Load();
                return this.table;
            }
        }


        /// <summary>
        /// Gets or sets the properties of the Current Table.
        /// </summary>
        /// <value>The properties.</value>
        internal SpreadDataTableProperties TableProperties
        {
            get
            {
                return tableProperties;
            }
            set
            {
                // Only a different instance is stored and linked back to this model through
                // SetTableModel; assigning the same one again does nothing.
                if (tableProperties != value)
                {
                    tableProperties = value;
                    tableProperties.SetTableModel(this);
                }
            }
        }


        /// <summary>
        /// The number of rows in the model which are not backed by any underlying value.
        /// </summary>
        /// <value>The number of unbound rows.</value>
        public int UnboundRowsCount
        {
            get
            {
                return unboundRowsCount;
            }
            set
            {
                unboundRowsCount = value;
            }
        }
        /// <summary>
        /// Copies font parts from the enclosing SpreadDataControl into the given font. Each part is
        /// copied only when its matching parent flag is true; otherwise the font keeps its own
        /// value. With no parent control the method returns without changes.
        /// </summary>
        private void ApplyFontSettings(GridFontInfo headerstyle)
        {
            var parentControl = this.Grid.FindParentElementOfType<SpreadDataControl>();

            if (parentControl == null)
            {
                return;
            }

            headerstyle.FontFamily = parentControl.rebuildOnModelChange ? parentControl.FontFamily : headerstyle.FontFamily;
            headerstyle.FontSize = parentControl.rebuildOnGridChange ? parentControl.FontSize : headerstyle.FontSize;
            headerstyle.FontStretch = parentControl.rebuildOnRecordChange ? parentControl.FontStretch : headerstyle.FontStretch;
            headerstyle.FontStyle = parentControl.rebuildOnColumnChange ? parentControl.FontStyle : headerstyle.FontStyle;
            headerstyle.FontWeight = parentControl.rebuildOnStyleChange ? parentControl.FontWeight : headerstyle.FontWeight;

            // The row-height changes below depend only on rebuildOnGridChange, the same flag that
            // controls copying FontSize.
            if (!parentControl.rebuildOnGridChange)
            {
                return;
            }
            // Header and data row heights become 1.8 times the font size. For example, FontSize 12
            // gives 21.6, which replaces the default 24 set in the constructor.
            if (TableProperties != null)
                TableProperties.DefaultHeaderRowHeight = parentControl.FontSize * 1.8d;


            RowHeights.DefaultLineSize = parentControl.FontSize * 1.8d;
        }

        /// <summary>
        /// Applies brushes from the given style. Without a parent control only the table's
        /// foreground and background are set from the style. With a parent control, a brush the
        /// control marks as set from another reference is used in place of the style's brush.
        /// </summary>
        private void ApplyVisualStyle2(ISpreadDataVisualStyle style)
        {
            var parentControl = this.Grid.FindParentElementOfType<SpreadDataControl>();

            if (parentControl == null)
            {
                TableStyle.Foreground = TableProperties.Model.GetForegroundBrush(style);
                TableStyle.Background = TableProperties.Model.GetBackgroundBrush(style);
                return;
            }
            if (!parentControl.isBackgroundRefOtherBrushSet)
            {
                parentControl.Background = TableProperties.Model.GetBackgroundBrush(style);
                parentControl.isBackgroundRefOtherBrushSet = false;
            }
            // A header brush that was set explicitly is left alone. Otherwise the header takes the
            // control's brush or the style's header brush, with the style's default as fallback.
            if (!HeaderStyle.HasHeaderForeGround)
            {
                HeaderStyle.Foreground = parentControl.isForegroundRefOtherBrushSet ? parentControl.Foreground : TableProperties.Model.GetHeaderForegroundOrDefault(style);
            }
            if (!HeaderStyle.HasHeaderBackGround)
            {
                HeaderStyle.Background = parentControl.isBackgroundRefOtherBrushSet ? parentControl.Background : TableProperties.Model.GetHeaderBackgroundOrDefault(style);
            }
            TableStyle.Foreground = parentControl.isForegroundRefOtherBrushSet ? parentControl.Foreground : TableProperties.Model.GetForegroundBrush(style);
            TableStyle.Background = parentControl.isBackgroundRefOtherBrushSet ? parentControl.Background : TableProperties.Model.GetBackgroundBrush(style);
        }

        /// <summary>
        /// Copies each font property of the parent control into both the table and the header
        /// fonts, but only when it differs from that property's default metadata value for
        /// SpreadDataControl. Properties left at their defaults do not overwrite values already on
        /// the styles.
        /// </summary>
        public void SyncFontWithControl()
        {
            var parentControl = this.Grid.FindParentElementOfType<SpreadDataControl>();

            if (parentControl == null)
            {
                return;
            }

            var familyMetaData = Control.FontFamilyProperty.GetMetadata(typeof(SpreadDataControl));
            // The font family is compared by reference with the default value, not by family name.
            var defaultFamilyChanged
                = !(familyMetaData.DefaultValue == (object)parentControl.FontFamily);
            if (defaultFamilyChanged)
            {
                TableStyle.Font.FontFamily = parentControl.FontFamily;
                HeaderStyle.Font.FontFamily = parentControl.FontFamily;
            }

            var sizeMetaData = Control.FontSizeProperty.GetMetadata(typeof(SpreadDataControl));
            // The default metadata value is unboxed to double so that font sizes are compared by
            // value.
            var defaultSizeChanged
                = !((double)sizeMetaData.DefaultValue == parentControl.FontSize);
            if (defaultSizeChanged)
            {
                TableStyle.Font.FontSize = parentControl.FontSize;
                HeaderStyle.Font.FontSize = parentControl.FontSize;
            }

            var stretchMetaData = Control.FontStretchProperty.GetMetadata(typeof(SpreadDataControl));
            var defaultStretchChanged
                = (FontStretch)stretchMetaData.DefaultValue != parentControl.FontStretch;
            if (defaultStretchChanged)
            {
                TableStyle.Font.FontStretch = parentControl.FontStretch;
                HeaderStyle.Font.FontStretch = parentControl.FontStretch;
            }

            var styleMetaData = Control.FontStyleProperty.GetMetadata(typeof(SpreadDataControl));
            var defaultStyleChanged
                = (FontStyle)styleMetaData.DefaultValue != parentControl.FontStyle;
            if (defaultStyleChanged)
            {
                TableStyle.Font.FontStyle = parentControl.FontStyle;
                HeaderStyle.Font.FontStyle = parentControl.FontStyle;
            }

            var weightMetaData = Control.FontWeightProperty.GetMetadata(typeof(SpreadDataControl));
            var defaultFontWeightChanged
                = (FontWeight)weightMetaData.DefaultValue != parentControl.FontWeight;
            if (defaultFontWeightChanged)
            {
                TableStyle.Font.FontWeight = parentControl.FontWeight;
                HeaderStyle.Font.FontWeight = parentControl.FontWeight;
            }

            // Caches are reset only when the table reports it needs invalidating. Reading Table
            // here can load the model if it was not initialized.
            if (this.Grid != null && Table.NeedsInvalidate)
            {
                ResetCaches();
            }
        }
    }
}
