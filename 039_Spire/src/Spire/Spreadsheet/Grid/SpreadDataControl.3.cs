/*
 * Connects the control to its grid: it builds or takes a pending table model, attaches it to the
 * internal grid, and copies the control's configured values onto the model, its table properties
 * and the grid. InitializeGrid drives the sequence: it does the first setup, calls
 * ApplyTableProperties once an items source exists, then refreshes and applies flow direction.
 * Most copies are guarded by private flags, so an unguarded value keeps whatever the model or grid
 * already holds. The gridLoaded flag stops the full property pass from running more than once.
 * Text for the group drop area that arrives before the area is visible is held back by a flag and
 * applied during that pass.
 */
using Spire.Linq;
using Spire.Precious.WPF;
using Spire.Spreadsheet.Grid;
using Spire.Windows.WPF;
using Spire.Windows.ComponentModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Spire.Spreadsheet.Grid
{
    internal partial class SpreadDataControl : ContentControl, IDisposable
    {
        /// <summary>
        /// Uses a model handed in through pendingModel when one exists; otherwise it creates one
        /// and subscribes to its current-record selection changes here, so a handed-in model gets
        /// no subscription from this method.
        /// </summary>
        private void InitializeGrid()
        {
            if (pendingModel == null)
            {
                pendingModel = CreateTableModel();
                pendingModel.CurrencyManager.CurrentRecordSelectionChanged += new SpreadDataCurrentRecordSelectionChangedEventHandler(OnCurrentRecordSelectionChanged);
            }

            // Assign the table model    
            SpreadDataTableModel initializedModel = pendingModel;
            // Clearing the field before configuring means a later call builds or receives a fresh
            // model instead of reusing this one.
            pendingModel = null;
            initializedModel.TableProperties = TableProperties;
            // The grid and model reference each other, and both links are set before any
            // grid-level property below is copied.
            InternalGrid.Model = initializedModel;
            initializedModel.Grid = InternalGrid;

            if (legacyStyleEnabled)
            {
                initializedModel.TableProperties.EnableLegacyStyle = EnableLegacyStyle;
            }

            if (verticalScrollEnabled)
            {
                initializedModel.Grid.VerticalPixelScroll = VerticalPixelScroll;
            }

            if (horizontalScrollEnabled)
            {
                initializedModel.Grid.HorizontalPixelScroll = HorizontalPixelScroll;
            }

            if (enableBlendStyling)
            {
                InternalGrid.EnableBlendStyling = EnableBlendStyling;
            }

            if (hasRowStyle)
            {
                InternalGrid.RowStyle = RowStyle;
            }

            if (hasAlternateRowStyle)
            {
                InternalGrid.AlternateRowStyle = AlternateRowStyle;
            }

            if (applyRenderOptimization)
            {
                InternalGrid.EnableRenderOptimization = EnableRenderOptimization;
            }

            // StyleManager goes onto the grid only after the internal grid has been created.
            if (internalGridCreated && InternalGrid != null)
            {
                InternalGrid.StyleManager = StyleManager;
            }

            if (captionSummaryRow)
            {
                initializedModel.TableProperties.CaptionSummaryRow = CaptionSummaryRow;
            }

            if (showAddNewRow)
            {
                initializedModel.TableProperties.ShowAddNewRow = this.ShowAddNewRow;
            }

            if (showFilters)
            {
                initializedModel.TableProperties.ShowFilters = this.ShowFilters;
            }

            if (selectFirstRowOnLoad)
            {
                initializedModel.TableProperties.SelectFirstRowOnLoad = SelectFirstRowOnLoad;
            }

            if (showColumnOptions)
            {
                initializedModel.TableProperties.ShowColumnOptions = this.ShowColumnOptions;
            }

            if (hasHeaderContextMenu && this.HeaderContextMenuItems != null)
            {
                initializedModel.TableProperties.HeaderContextMenuItems = HeaderContextMenuItems;
            }

            if (enableContextMenu && GroupHeaderContextMenuItems != null)
            {
                initializedModel.TableProperties.GroupHeaderContextMenuItems = GroupHeaderContextMenuItems;
            }

            if (hasRecordContextMenu && this.RecordContextMenuItems != null)
            {
                initializedModel.TableProperties.RecordContextMenuItems = RecordContextMenuItems;
            }

            if (showGroupHeaderMenu)
            {
                initializedModel.EnableContextMenu = EnableContextMenu;
            }

            // Assigns the items source and raises ItemsSourceChanged as part of this setup, so
            // that change is announced only after the model is in place.
            if (pendingInitialization)
            {
                initializedModel.TableProperties.ItemsSource = ItemsSource;
                OnItemsSourceChanged(new GridRoutedEventArgs(ItemsSourceChangedEvent, this));
            }

            // A custom style takes priority. Otherwise a new default style object is chosen by
            // EnableLegacyStyle: the legacy default when it is true, the standard default when it
            // is false.
            if (customStyleApplied)
            {
                initializedModel.TableProperties.CustomVisualStyle = CustomVisualStyle;
                initializedModel.TableProperties.VisualStyle = this.VisualStyle;
            }
            else if (EnableLegacyStyle)
            {
                initializedModel.GridVisualStyle = new SpreadDataLegacyDefaultGridVisualStyle() as ISpreadDataVisualStyle;
            }
            else
            {
                initializedModel.GridVisualStyle = new SpreadDataDefaultGridVisualStyle() as ISpreadDataVisualStyle;
            }

            if (loadCompleted)
            {
                initializedModel.TableProperties.ColumnSizer = ColumnSizer;
            }

            if (hasDefaultHeaderRowHeight)
            {
                initializedModel.TableProperties.DefaultHeaderRowHeight = DefaultHeaderRowHeight;
            }

            // With a source and no earlier load, the full property pass runs, calling
            // PrepareGridControl itself and setting gridLoaded. Without a source, only
            // PrepareGridControl runs and gridLoaded stays false, so a later call that has a
            // source still gets the full pass.
            if (ItemsSource != null && !gridLoaded)
            {
                ApplyTableProperties();
            }
            else if (!gridLoaded)
            {
                PrepareGridControl();
            }

            // Hiding the scroll viewer waits for the model's loaded notification, which is when
            // OnModelInitialized runs.
            if (DisableGridScrollViewer && Model != null)
            {
                Model.AddLoaded(new System.EventHandler(OnModelInitialized));
            }

            RefreshGridControl();
            ApplyFlowDirection();
        }

        /// <summary>
        /// Virtual factory returning a new, empty properties object, so derived controls can supply
        /// their own type.
        /// </summary>
        internal virtual SpreadDataTableProperties GetTableProperties()
        {
            return new SpreadDataTableProperties();
        }

        /// <summary>
        /// Virtual factory used by InitializeGrid when no model is pending, so derived controls can
        /// supply their own model type.
        /// </summary>
        internal virtual SpreadDataTableModel CreateTableModel()
        {
            return new SpreadDataTableModel();
        }

        /// <summary>
        /// Copies the control's FlowDirection only when both the model and its table style exist,
        /// then raises styleChanged to any subscribers.
        /// </summary>
        protected virtual void ApplyFlowDirection()
        {
            if (Model != null && Model.TableStyle != null)
            {
                Model.TableStyle.FlowDirection = this.FlowDirection;
            }

            if (styleChanged != null)
            {
                styleChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handler for the model's loaded notification. It looks up the template part by name, so
        /// it does nothing until the template has been applied.
        /// </summary>
        private void OnModelInitialized(object sender, EventArgs e)
        {
            if (DisableGridScrollViewer)
            {
                ScrollViewer scrollViewer = GetTemplateChild("PART_GridScrollViewer") as ScrollViewer;

                if (scrollViewer != null)
                {
                    // Turning off content scrolling and hiding both bars leaves the scroll viewer
                    // with no visible scrolling of its own.
                    scrollViewer.CanContentScroll = false;
                    scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    scrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    // Unsubscribes only after the part was found, so a load that occurs before the
                    // template exists leaves the handler attached to try again. A new delegate
                    // removes the old one because delegates compare by target and method.
                    Model.RemoveLoaded(new System.EventHandler(this.OnModelInitialized));
                }
            }
        }

        /// <summary>
        /// Pushes UpdateMode only when its flag is set and at least one visible column exists. With
        /// zero columns the model keeps its current mode.
        /// </summary>
        private void ApplyUpdateMode()
        {
            if (updateModeEnabled && VisibleColumns.Count >= 1)
            {
                Model.TableProperties.UpdateMode = this.UpdateMode;
            }
        }

        /// <summary>
        /// Runs the second, source-dependent stage of setup and finishes by marking the grid as
        /// loaded.
        /// </summary>
        private void ApplyTableProperties()
        {
            Action<SpreadDataRelation> updateRelation = null;
            SpreadDataTableModel model = Model;
            PrepareGridControl();

            if (legacyStyleEnabled)
            {
                model.TableProperties.EnableLegacyStyle = EnableLegacyStyle;
            }

            if (hasColumnOptionPaneStyle)
            {
                InternalGrid.ColumnOptionPaneStyle = ColumnOptionPaneStyle;
            }

            if (allowGroup)
            {
                model.TableProperties.AllowGroup = true;
            }

            if (showRecordPlusMinus)
            {
                model.TableProperties.ShowRecordPlusMinus = ShowRecordPlusMinus;
            }

            if (showRowHeader)
            {
                model.TableProperties.ShowRowHeader = ShowRowHeader;
            }

            if (allowSort)
            {
                model.TableProperties.AllowSort = this.AllowSort;
            }

            if (allowDragColumns)
            {
                model.TableProperties.AllowDragColumns = AllowDragColumns;
            }

            // Copies when the flag is set or when the current value is true, so a true value is
            // always applied even if never explicitly set.
            if (allowResizeRows || AllowResizeRows)
            {
                model.TableProperties.AllowResizeRows = AllowResizeRows;
            }

            if (useDefaultVisualStyle)
            {
                model.TableProperties.AllowResizeColumns = AllowResizeColumns;
            }

            if (ShowGroupDropArea && GroupDropAreaGrid != null)
            {
                // The drop-area grid copies its settings from the model and grid, so this happens
                // only when the area is shown and its grid exists.
                GroupDropAreaGrid.CopyTablePropertiesFrom(model, InternalGrid);
            }

            // A font sync runs if any one of the five rebuild flags is set.
            if (rebuildOnGridChange || rebuildOnModelChange || rebuildOnColumnChange || rebuildOnStyleChange || rebuildOnRecordChange)
            {
                Model.SyncFontWithControl();
            }

            if (hasDragIndicatorInnerBrush)
            {
                model.TableProperties.DragIndicatorInnerBrush = DragIndicatorInnerBrush;
                // Each brush is first stored in the table properties and then applied through its
                // own setter; the outer brush below follows the same two steps.
                SetDragIndicatorInnerBrush();
            }

            if (hasDragIndicatorOuterBrush)
            {
                model.TableProperties.DragIndicatorOuterBrush = DragIndicatorOuterBrush;
                SetDragIndicatorOuterBrush();
            }

            if (updateModeEnabled)
            {
                ApplyUpdateMode();
            }

            // Applies drop-area text that OnGroupDropAreaTextChanged deferred because the area was
            // not visible when the text changed.
            if (groupDropAreaHidden && ShowGroupDropArea && GroupDropAreaGrid != null && GroupDropAreaGrid.Model != null)
            {
                GroupDropAreaGrid.Model.GroupDropAreaText = GroupDropAreaText;
            }

            if (hasGroupCaption)
            {
                SpreadDataTableProperties properties = model.TableProperties;

                if (GroupCaptionText == string.Empty)
                {
                    properties.GroupCaptionText = string.Empty;
                }
                else
                {
                    properties.GroupCaptionText = GroupCaptionText;
                }
            }

            if (hasCaptionRow)
            {
                model.TableProperties.ShowGroupSummaries = ShowGroupSummaries;
            }

            if (pendingShowGroupSummaryInCaption)
            {
                model.TableProperties.ShowGroupSummaryInCaption = ShowGroupSummaryInCaption;
            }

            if (expandGroupsEnabled)
            {
                model.TableProperties.IsGroupsExpanded = IsGroupsExpanded;
            }

            if (expandGroupsWhenGrouped)
            {
                model.TableProperties.ExpandGroupsWhenGrouped = this.ExpandGroupsWhenGrouped;
            }

            // As with row resizing, a true value is applied even without the flag. The tooltip
            // settings are attached to the internal grid rather than stored on the model.
            if (showErrorTooltipsEnabled || this.ShowErrorTooltips)
            {
                GridTooltipService.SetShowErrorTooltips(this.InternalGrid, ShowErrorTooltips);
            }

            if (showTooltipsEnabled || this.ShowTooltips)
            {
                GridTooltipService.SetShowTooltips(InternalGrid, ShowTooltips);
            }

            if (notifyPropertyChanges)
            {
                model.TableProperties.NotifyPropertyChanges = this.NotifyPropertyChanges;
            }

            // Each relation is passed through ApplyRelation. The delegate is created only when
            // relations are auto-populated.
            if (AutoPopulateRelations)
            {
                var relations = Relations;
                if (updateRelation == null)
                {
                    updateRelation = new Action<SpreadDataRelation>(ApplyRelation);
                }

                relations.ForEach(updateRelation);
            }

            if (enableOptimizations)
            {
                model.TableProperties.EnableOptimizations = EnableOptimizations;
            }

            // Unlike the guarded copies, the add-new-row behaviour is copied on every pass.
            model.TableProperties.AddNewRowBehaviour = this.AddNewRowBehaviour;
            // Setting this makes InitializeGrid skip both ApplyTableProperties and
            // PrepareGridControl on later calls.
            gridLoaded = true;
        }

        /// <summary>
        /// Change callback for GroupDropAreaText. When the area is visible, shown and has a grid,
        /// the new text is pushed and the layout refreshed at once. When the area is not visible,
        /// only groupDropAreaHidden is set, and ApplyTableProperties reads the text later. If the
        /// area is visible but has no grid, the text is neither pushed nor deferred.
        /// </summary>
        private static void OnGroupDropAreaTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SpreadDataControl control = obj as SpreadDataControl;

            if (control.groupDropAreaVisible)
            {
                if (control.ShowGroupDropArea)
                {
                    if (control.GroupDropAreaGrid != null)
                    {
                        control.GroupDropAreaGrid.Model.GroupDropAreaText = (string)args.NewValue;
                        control.GroupDropAreaGrid.RefreshLayout();
                    }
                }
            }
            else
            {
                control.groupDropAreaHidden = true;
            }
        }

        /// <summary>
        /// Gets or sets the visible columns <see cref="SpreadDataControl"/>.
        /// </summary>
        internal SpreadDataVisibleColumns VisibleColumns
        {
            // Has no storage of its own: it reads and writes the table properties' collection.
            get { return TableProperties.VisibleColumns; }
            set { TableProperties.VisibleColumns = value; }
        }

        internal ISpreadDataVisualStyle CustomVisualStyle
        {
            // Backed by a dependency property; InitializeGrid copies it to the table properties
            // only when a custom style has been applied.
            get { return (ISpreadDataVisualStyle)this.GetValue(CustomVisualStyleProperty); }
            set { this.SetValue(CustomVisualStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the visual style of this <see cref="SpreadDataControl"/>
        /// </summary>
        public VisualStyle VisualStyle
        {
            get { return (VisualStyle)GetValue(VisualStyleProperty); }
            set { SetValue(VisualStyleProperty, value); }
        }

        /// <summary>
        /// Backed by a dependency property whose changes go through OnGroupDropAreaTextChanged.
        /// </summary>
        public string GroupDropAreaText 
        {
            get { return (string)GetValue(GroupDropAreaTextProperty); }
            set { SetValue(GroupDropAreaTextProperty, value); }
        }
    }
}
