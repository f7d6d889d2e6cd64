/*
 * Exposes the grid control's settings as dependency properties and passes most of them on to the
 * shared TableProperties object, which holds the table-level state. Plain settings are copied into
 * TableProperties by their change callbacks whenever they change. Grouping and caption settings
 * are copied only while groupDropAreaVisible is true; otherwise their callbacks set a private flag
 * to true and leave the value only in the dependency property. The collection properties keep no
 * storage of their own and read and write TableProperties directly, so TableProperties must exist
 * before they are used. The group drop area and the column chooser are built on demand from
 * template parts and from InternalGrid's model.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Media;

    internal partial class SpreadDataControl : ContentControl, IDisposable
    {
        #region Properties

        #region Public

        #region Relations
        /// <summary>
        /// Both accessors go straight to TableProperties, so assigning a collection replaces it on
        /// that object rather than on this control.
        /// </summary>
        internal FreezableCollection<SpreadDataRelation> Relations
        {
            get { return this.TableProperties.Relations; }
            set { this.TableProperties.Relations = value; }
        }
        #endregion

        #region OneTimePopulateRelations
        /// <summary>
        /// Called when the OneTimePopulateRelations property changes.
        /// </summary>
        private static void OnOneTimePopulateRelationsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs after the new value is stored; the unboxing cast needs the stored value to be a
            // bool.
            SpreadDataControl owner = sender as SpreadDataControl;
            owner.TableProperties.OneTimePopulateRelations = (bool)e.NewValue;
        }

        /// <summary>
        /// Gets/sets the OneTimePopulateRelations property  
        /// </summary>                          
        public bool OneTimePopulateRelations
        {
            // Values live in the dependency property store, so bindings, styles and this setter
            // all reach the same value and the same change callback.
            get { return (bool)GetValue(OneTimePopulateRelationsProperty); }
            set { SetValue(OneTimePopulateRelationsProperty, value); }
        }
        #endregion

        #region RowBackground
        /// <summary>
        /// Gets/sets the RowBackground property.
        /// </summary>
        public Brush RowBackground
        {
            // Unlike the unboxing casts used by the bool and enum properties, the as-cast yields
            // null instead of throwing when no brush is stored.
            get { return this.GetValue(SpreadDataControl.RowBackgroundProperty) as Brush; }
            set { this.SetValue(SpreadDataControl.RowBackgroundProperty, value); }
        }

        #endregion

        #region RowForeground
        /// <summary>
        /// Gets/sets the RowForeground property.
        /// </summary>
        public Brush RowForeground
        {
            get { return this.GetValue(SpreadDataControl.RowForegroundProperty) as Brush; }
            set { this.SetValue(SpreadDataControl.RowForegroundProperty, value); }
        }

        private static void OnRowForegroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // A null brush is passed on as null, because casting null to a reference type
            // succeeds.
            owner.TableProperties.RowForeground = (Brush)e.NewValue;
        }
        #endregion RowForeground

        #region FilterBarMode
        /// <summary>        
        /// Gets/sets the FilterBarMode property.        
        /// </summary>        
        public SpreadDataFilterBarMode FilterBarMode
        {
            // The direct cast unboxes the stored value and needs it to be exactly a
            // SpreadDataFilterBarMode.
            get { return (SpreadDataFilterBarMode)this.GetValue(SpreadDataControl.FilterBarModeProperty); }
            set { this.SetValue(SpreadDataControl.FilterBarModeProperty, value); }
        }
        #endregion

        #region FilterType
        /// <summary>
        /// Gets/sets the AlphaNumericFilterType property.
        /// </summary>
        public AlphaNumericFilterType AlphaNumericFilterType
        {
            // Same unboxing rule as FilterBarMode, here for an AlphaNumericFilterType value.
            get { return (AlphaNumericFilterType)GetValue(SpreadDataControl.AlphaNumericFilterTypeProperty); }
            set { this.SetValue(SpreadDataControl.AlphaNumericFilterTypeProperty, value); }
        }
        #endregion

        #region ShowFilterBar
        /// <summary>
        /// Gets/sets the ShowFilterBar property.
        /// </summary>
        public bool ShowFilterBar
        {
            // The bool properties from here down unbox their stored value directly.
            get { return (bool)this.GetValue(SpreadDataControl.ShowFilterBarProperty); }
            set { this.SetValue(SpreadDataControl.ShowFilterBarProperty, value); }
        }
        #endregion

        #region ShowAddNewRow
        /// <summary>
        /// Gets/sets the ShowAddNewRow property.
        /// </summary>        
        public bool ShowAddNewRow
        {
            // Reads and writes only the dependency property; no forwarding to TableProperties
            // takes place in these accessors.
            get { return (bool)this.GetValue(SpreadDataControl.ShowAddNewRowProperty); }
            set { SetValue(SpreadDataControl.ShowAddNewRowProperty, value); }
        }
        #endregion

        #region ShowRecordPlusMinus
        /// <summary>
        /// Gets/sets the ShowRecordPlusMinus property.
        /// </summary>
        public bool ShowRecordPlusMinus
        {
            // Same store-only accessor pattern as ShowAddNewRow.
            get { return (bool)this.GetValue(SpreadDataControl.ShowRecordPlusMinusProperty); }
            set { this.SetValue(SpreadDataControl.ShowRecordPlusMinusProperty, value); }
        }
        #endregion

        #region ShowRowHeader
        /// <summary>        
        /// Gets/sets the ShowRowHeader property.        
        /// </summary>        
        public bool ShowRowHeader
        {
            // Same store-only accessor pattern as ShowAddNewRow.
            get { return (bool)this.GetValue(SpreadDataControl.ShowRowHeaderProperty); }
            set { this.SetValue(SpreadDataControl.ShowRowHeaderProperty, value); }
        }
        #endregion

        #region ShowRowHeaderArrow
        /// <summary>
        /// Gets/sets the ShowRowHeaderArrow property.
        /// </summary>
        public bool ShowRowHeaderArrow
        {
            get { return (bool)this.GetValue(SpreadDataControl.ShowRowHeaderArrowProperty); }
            set { this.SetValue(SpreadDataControl.ShowRowHeaderArrowProperty, value); }
        }

        private static void OnShowRowHeaderArrowChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Forwarded every time, with no check on groupDropAreaVisible.
            owner.TableProperties.ShowRowHeaderArrow = (bool)e.NewValue;
        } 
        #endregion ShowRowHeaderArrow

        #region TableProperties
        /// <summary>
        /// Every pass-through property and most callbacks in this class read this value, so
        /// assigning a new object sends later changes there, while values forwarded earlier stay on
        /// the old object.
        /// </summary>
        internal SpreadDataTableProperties TableProperties
        {
            get { return (SpreadDataTableProperties)this.GetValue(SpreadDataControl.TablePropertiesProperty); }
            set { this.SetValue(SpreadDataControl.TablePropertiesProperty, value); }
        }
        #endregion

        #region GroupProperties

        #region IsGroupsExpanded
        /// <summary>
        /// Called when the IsGroupsExpanded property changes.
        /// </summary>
        private static void OnIsGroupsExpandedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Gated on groupDropAreaVisible. For example, setting IsGroupsExpanded to false while
            // the flag is false leaves TableProperties.IsGroupsExpanded unchanged and sets
            // expandGroupsEnabled to true, whatever the new value was.
            if (owner.groupDropAreaVisible)
            {
                bool val = (bool)e.NewValue;
                owner.TableProperties.IsGroupsExpanded = val;
            }
            else
                owner.expandGroupsEnabled = true;
        }


        /// <summary>
        /// Gets/sets whether the groups are expanded.
        /// It is a dependency property.
        /// </summary>
        public bool IsGroupsExpanded
        {
            // Setting this runs OnIsGroupsExpandedChanged, so the value reaches TableProperties
            // only under the gate described there.
            get { return (bool)this.GetValue(SpreadDataControl.IsGroupsExpandedProperty); }
            set { this.SetValue(SpreadDataControl.IsGroupsExpandedProperty, value); }
        }
        #endregion


        #region GroupedColumns
        /// <summary>
        /// Pass-through like Relations: the grouped columns belong to TableProperties, and this
        /// control keeps no copy.
        /// </summary>
        internal FreezableCollection<SpreadDataGroupColumn> GroupedColumns
        {
            get { return this.TableProperties.GroupedColumns; }
            set { this.TableProperties.GroupedColumns = value; }
        }

        #endregion

        #region SortColumns
        internal FreezableCollection<SpreadDataSortColumn> SortColumns
        {
            // Sort state is likewise kept only on TableProperties.
            get { return this.TableProperties.SortColumns; }
            set { this.TableProperties.SortColumns = value; }
        }

        #endregion

        #region SummaryRows
        internal FreezableCollection<SpreadDataSummaryRow> SummaryRows
        {
            // SummaryRows and TableSummaryRows share an element type but map to two separate
            // TableProperties members.
            get { return this.TableProperties.SummaryRows; }
            set { this.TableProperties.SummaryRows = value; }
        }
        #endregion

        #region TableSummaryRows
        internal FreezableCollection<SpreadDataSummaryRow> TableSummaryRows
        {
            // The table-level summary rows, held apart from SummaryRows on TableProperties.
            get { return this.TableProperties.TableSummaryRows; }
            set { this.TableProperties.TableSummaryRows = value; }
        }
        #endregion

        #region StackedHeaderRows
        internal FreezableCollection<SpreadDataStackedHeaderRow> StackedHeaderRows
        {
            // Pass-through to the TableProperties collection of stacked header rows.
            get { return this.TableProperties.StackedHeaderRows; }
            set { this.TableProperties.StackedHeaderRows = value; }
        }
        #endregion

        #region ConditionalFormats
        internal FreezableCollection<SpreadDataConditionalFormat> ConditionalFormats
        {
            // Pass-through to the TableProperties collection of conditional formats.
            get { return this.TableProperties.ConditionalFormats; }
            set { this.TableProperties.ConditionalFormats = value; }
        }
        #endregion

        #region AddNewRowBehaviour
        /// <summary>
        /// Called when the AddNewRowBehaviour property changes.
        /// </summary>
        private static void OnAddNewRowBehaviourChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // While groupDropAreaVisible is false, the new value stays only in the dependency
            // property and no flag is set.
            if (owner.groupDropAreaVisible)
            {
                AddNewRowBehaviour val = (AddNewRowBehaviour)e.NewValue;
                owner.TableProperties.AddNewRowBehaviour = val;
            }
        }


        /// <summary>
        /// It is a dependency property.
        /// </summary>
        public AddNewRowBehaviour AddNewRowBehaviour
        {
            get { return (AddNewRowBehaviour)this.GetValue(SpreadDataControl.AddNewRowBehaviourProperty); }
            set { this.SetValue(SpreadDataControl.AddNewRowBehaviourProperty, value); }
        }
        #endregion

        #endregion GroupProperties

        #region SummaryRowProperties

        #region ShowTableSummaries
        static private void OnShowTableSummariesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Forwarded every time, with no check on groupDropAreaVisible.
            owner.TableProperties.ShowTableSummaries = (bool)e.NewValue;
        }

        /// <summary>
        /// Gets/sets the ShowTableSummaries property.
        /// </summary>                          
        public bool ShowTableSummaries
        {
            get { return (bool)GetValue(ShowTableSummariesProperty); }
            set { this.SetValue(SpreadDataControl.ShowTableSummariesProperty, value); }
        }
        #endregion ShowTableSummaries 

        #region ShowGroupCaptionPlusMinus
        static private void OnShowGroupCaptionPlusMinus(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Forwarded every time, like ShowTableSummaries.
            owner.TableProperties.ShowGroupCaptionPlusMinus = (bool)e.NewValue;
        }

        /// <summary>
        /// Gets/sets the ShowGroupCaptionPlusMinus property.
        /// </summary>                          
        public bool ShowGroupCaptionPlusMinus
        {
            get { return (bool)this.GetValue(SpreadDataControl.ShowGroupCaptionPlusMinusProperty); }
            set { SetValue(SpreadDataControl.ShowGroupCaptionPlusMinusProperty, value); }
        }
        #endregion ShowGroupCaptionPlusMinus

        #region ShowGroupSummaries
        /// <summary>
        /// Called when the ShowGroupSummaries property changes.
        /// </summary>
        private static void OnShowGroupSummariesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Gated on groupDropAreaVisible; when the flag is false, hasCaptionRow is set to true
            // instead, whatever the new value is.
            if (owner.groupDropAreaVisible)
                owner.TableProperties.ShowGroupSummaries = (bool)e.NewValue;
            else
                owner.hasCaptionRow = true;
        }

        /// <summary>
        /// Gets/sets the ShowGroupSummaries property.
        /// </summary>                          
        public bool ShowGroupSummaries
        {
            get { return (bool)GetValue(ShowGroupSummariesProperty); }
            set { SetValue(SpreadDataControl.ShowGroupSummariesProperty, value); }
        }
        #endregion ShowGroupSummaries

        #region ShowGroupSummaryInCaption
        /// <summary>
        /// Called when the ShowGroupSummaryInCaption property changes.
        /// </summary>
        private static void OnShowGroupSummaryInCaptionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Gated on groupDropAreaVisible; when the flag is false,
            // pendingShowGroupSummaryInCaption is set to true instead.
            if (owner.groupDropAreaVisible)
                owner.TableProperties.ShowGroupSummaryInCaption = (bool)e.NewValue;
            else
                owner.pendingShowGroupSummaryInCaption = true;
        }


        /// <summary>
        /// Gets/sets the ShowGroupSummaryInCaption property.
        /// </summary>                          
        public bool ShowGroupSummaryInCaption
        {
            get { return (bool)GetValue(ShowGroupSummaryInCaptionProperty); }
            set { SetValue(SpreadDataControl.ShowGroupSummaryInCaptionProperty, value); }
        }
        #endregion ShowGroupSummaryInCaption

        #region GroupCaptionText
        /// <summary>
        /// Called when the GroupCaptionText property changes.
        /// </summary>
        private static void OnGroupCaptionTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // The new value is turned into text with ToString before it is compared or stored.
            string val = (string)e.NewValue.ToString();
            // Gated on groupDropAreaVisible; when the flag is false, only hasGroupCaption is set.
            if (owner.groupDropAreaVisible)
            {
                owner.TableProperties.GroupCaptionText = (val != string.Empty) ? val : "";
            }
            else
                owner.hasGroupCaption = true;
        }

        /// <summary>
        /// Gets/sets the GroupCaptionText property.
        /// If specified, it will be used for formatting the various portions of the group caption
        /// It is a dependency property.
        /// </summary>
        [TypeConverterAttribute(typeof(SpreadDataFormatConverter))]
        public string GroupCaptionText
        {
            // The TypeConverter attribute on this property makes XAML attribute text go through
            // SpreadDataFormatConverter before it is stored.
            get { return (string)GetValue(GroupCaptionTextProperty); }
            set { SetValue(GroupCaptionTextProperty, value); }
        }
        #endregion GroupCaptionText

        #region CaptionSummaryRow
        /// <summary>
        /// Called when the CaptionSummaryRow property changes.
        /// </summary>
        private static void OnCaptionSummaryRowChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Gated on groupDropAreaVisible; when the flag is false, the bool field
            // captionSummaryRow is set to true.
            if (owner.groupDropAreaVisible)
                owner.TableProperties.CaptionSummaryRow = (SpreadDataSummaryRow)e.NewValue;
            else
                owner.captionSummaryRow = true;
        }

        /// <summary>
        /// Gets/sets the CaptionSummaryRow property.
        /// </summary>                          
        internal SpreadDataSummaryRow CaptionSummaryRow
        {
            get { return (SpreadDataSummaryRow)GetValue(CaptionSummaryRowProperty); }
            set { SetValue(CaptionSummaryRowProperty, value); }
        }
        #endregion CaptionSummaryRow 
        #endregion SummaryRowProperties

        #region StyleManager
        /// <summary>
        /// Called when the StyleManager property changes.
        /// </summary>
        private static void OnStyleManagerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // The as-cast gives null when the property is cleared, and ApplyStyleManager then does
            // nothing, so the previous manager stays on InternalGrid.
            owner.ApplyStyleManager(e.NewValue as SpreadDataStyleManager);
        }

        private void ApplyStyleManager(SpreadDataStyleManager style)
        {
            // A null style is ignored entirely.
            if (style != null)
            {
                // The manager gets this control and its VisibleColumns before it is handed to the
                // internal grid.
                style.VisibleColumns = this.VisibleColumns;
                style.Grid = this;

                // If InternalGrid does not exist yet, the manager is not assigned to any grid
                // here; only internalGridCreated is set to true.
                if (InternalGrid != null)
                {
                    this.InternalGrid.StyleManager = style;
                }
                else
                {
                    internalGridCreated = true;
                }
            }
        }

        /// <summary>
        /// Gets/sets the StyleManager property.
        /// </summary>                          
        internal SpreadDataStyleManager StyleManager
        {
            get { return (SpreadDataStyleManager)GetValue(StyleManagerProperty); }
            set { SetValue(StyleManagerProperty, value); }
        }
        #endregion StyleManager

        #region EnableLegacyStyle
        /// <summary>
        /// Called when the EnableLegacyStyle property changes.
        /// </summary>
        private static void OnEnableLegacyStyleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Gated on groupDropAreaVisible; when the flag is false, legacyStyleEnabled is set to
            // true instead.
            if (owner.groupDropAreaVisible)
                owner.TableProperties.EnableLegacyStyle = (bool)e.NewValue;
            else
                owner.legacyStyleEnabled = true;
        }

        /// <summary>
        /// Gets/sets the EnableLegacyStyle property.
        /// </summary>                          
        public bool EnableLegacyStyle
        {
            get { return (bool)GetValue(EnableLegacyStyleProperty); }
            set { SetValue(EnableLegacyStyleProperty, value); }
        }

        #endregion EnableLegacyStyle

        #region ShowGroupDropArea

        /// <summary>
        /// Called when the ShowGroupDropArea property changes.
        /// </summary>
        private static void OnShowGroupDropAreaChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            SpreadDataControl owner = sender as SpreadDataControl;
            // Runs first. ShowGroupDropArea already holds the new value when this callback fires,
            // so showing the area can create the drop-area grid through InitializeGroupDropArea
            // before the null check below.
            owner.UpdateGroupDropAreaHeight();

            // Reached with a null grid mostly when the area is being hidden. In that case the grid
            // comes from the template part PART_GroupDropAreaGrid instead of being built new.
            if (owner.GroupDropAreaGrid == null && owner.groupDropAreaVisible)
            {
                owner.GroupDropAreaGrid = owner.GetTemplateChild("PART_GroupDropAreaGrid") as SpreadDataGroupDropAreaGridImpl;
                // Binds the drop area to the same table model and internal grid as the main view,
                // so both views share one model.
                owner.GroupDropAreaGrid.SetModel((SpreadDataTableModel)owner.InternalGrid.Model, owner.InternalGrid);

                // Custom text replaces the model's drop-area text only when it is not empty.
                if (owner.GroupDropAreaText != string.Empty)
                    owner.GroupDropAreaGrid.Model.GroupDropAreaText = owner.GroupDropAreaText;

                owner.GroupDropAreaGrid.RefreshCells();
            }

            bool val = (bool)e.NewValue;
            // Forwarded every time, after the drop area has been prepared above.
            owner.TableProperties.ShowGroupDropArea = val;

            // When the area is shown while columns are already grouped, the cells are redrawn so
            // the area shows the current groups.
            if (val == true && owner.GroupedColumns.Count > 0)
                owner.GroupDropAreaGrid.RefreshCells();

            // Showing the area switches AllowDragColumns on; hiding it leaves AllowDragColumns as
            // it is.
            if (val == true)
            {
                if (owner.AllowDragColumns == false)
                    owner.AllowDragColumns = true;
            }
        }

        private void UpdateGroupDropAreaHeight()
        {
            RowDefinition rowToResize = null;
            // Returns null until the template has been applied, and the method then does nothing.
            Grid outerGrid = this.GetTemplateChild("PART_OuterGrid") as Grid;
            if (!this.groupDropAreaVisible || outerGrid == null)
                return;

            // The first row of PART_OuterGrid is the row that holds the drop area.
            rowToResize = outerGrid.RowDefinitions[0];

            if (this.ShowGroupDropArea == true)
            {
                if (this.GroupDropAreaGrid == null)
                    InitializeGroupDropArea();

                // With GridUnitType.Auto the number is ignored and the row sizes to its content,
                // so the row's height follows the drop area's Visibility.
                rowToResize.Height = new GridLength(50, GridUnitType.Auto);
                GroupDropAreaGrid.Visibility = Visibility.Visible;
            }
            else if (this.GroupDropAreaGrid != null)
            {
                // Collapsing the grid lets the auto-sized row shrink to nothing; the grid object
                // is kept for later reuse.
                rowToResize.Height = new GridLength(0, GridUnitType.Auto);
                GroupDropAreaGrid.Visibility = Visibility.Collapsed;
            }
        }

        private void InitializeGroupDropArea()
        {
            // Builds a new drop-area grid and places it in the template's scroll container; the
            // container must exist, because its Content is set without a check.
            ScrollViewer sv = this.GetTemplateChild("PART_GroupDropAreaScrollContainer") as ScrollViewer;
            SpreadDataGroupDropAreaGridImpl grid = new SpreadDataGroupDropAreaGridImpl();
            sv.Content = grid;
            GroupDropAreaGrid = grid;
            // The model is bound only when it is a SpreadDataTableModel; otherwise the grid is
            // left without a model.
            if (this.InternalGrid.Model is SpreadDataTableModel)
            {
                this.GroupDropAreaGrid.SetModel((SpreadDataTableModel)this.InternalGrid.Model, this.InternalGrid);
                // Text is copied only when it is neither null nor empty.
                if ((this.GroupDropAreaText != null) && (this.GroupDropAreaText != string.Empty))
                {
                    this.GroupDropAreaGrid.Model.GroupDropAreaText = this.GroupDropAreaText;
                }
            }
            // The brushes are set before the first RefreshCells, so the drop indicator is drawn
            // with them from the start.
            SetDragIndicatorInnerBrush();
            SetDragIndicatorOuterBrush();
            GroupDropAreaGrid.RefreshCells();
        }

        /// <summary>
        /// Gets/sets the ShowGroupDropArea property.
        /// </summary>                          
        public bool ShowGroupDropArea
        {
            get { return (bool)GetValue(ShowGroupDropAreaProperty); }
            set { SetValue(ShowGroupDropAreaProperty, value); }
        }

        #endregion ShowGroupDropArea

        #region ShowColumnChooser

        /// <summary>
        /// Shows the column chooser window.
        /// </summary>                          
        public void ShowColumnChooser()
        {
            // Each call builds a new window; ColumnChooserGrid then refers to the newest one and
            // drops its reference to any earlier window.
            SpreadDataColumnChooserWindow gridColumnChooser = new SpreadDataColumnChooserWindow();
            // Topmost keeps the chooser above other windows while the user works in the grid.
            gridColumnChooser.Topmost = true;
            // Column dragging is turned on before the window opens.
            AllowDragColumns = true;
            // The chooser is bound to the same table model as the grid, so changes made in either
            // one act on one model.
            gridColumnChooser.SetModel((SpreadDataTableModel)InternalGrid.Model);
            ColumnChooserGrid = gridColumnChooser;           
            
            // Show opens the window without blocking, so this method returns while the chooser
            // stays open.
            ColumnChooserGrid.Show();          
            
        }
        #endregion ShowColumnChooser

        #endregion Public

        #endregion
    }
}
