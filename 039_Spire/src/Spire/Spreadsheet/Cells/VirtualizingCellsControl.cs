/*
 * Hosts virtualized spreadsheet cells inside a scroll-axis control and gives subclasses the hooks
 * CreateRenderCellInfo and CreateCellRenderer. Attached properties tie each cell element to its
 * owning control, its renderer, its render info and its row and column index. The constructor
 * creates layered drawing visuals for backgrounds, cell borders and grid lines, plus a clip visual
 * in the foreground frame. OnRender rebuilds them in a fixed order: backgrounds, borders and
 * cells, the rendered cell visuals inside a Begin/End pass, then grid lines, and finally unused
 * arranged elements are removed. Replacing the covered-cell, overlapping-cell or span-background
 * provider drops the matching cached layout and requests a redraw, and navigation keys are mapped
 * to scroll calls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Cells
{
    internal abstract partial class VirtualizingCellsControl : ScrollAxisControl {

        #region CellsControl
        /// <summary>
        /// XAML users can specify the <c>CellsControl</c> attached property
        /// to cause cell uielements (hosted by <c>CellPresenter</c>s) to specify the <c>VirtualizingCellsControl</c> that
        /// owns them. Note that this property only needs to be set in cases where the cell owner uielements do not have <c>VirtualizingCellsControl</c> somewhere
        /// in their parent chains.  If one of the parents in the chain is a <c>VirtualizingCellsControl</c> then setting this property is redundant.
        /// </summary>
        public static readonly DependencyProperty CellsControlProperty =
            DependencyProperty.RegisterAttached("CellsControl", typeof(VirtualizingCellsControl), typeof(VirtualizingCellsControl), null);
        /// <summary>
        /// Returns the value of the VirtualizingCellsControl attached property for the specified DependencyObject.
        /// </summary>
        /// <param name="d">The DependencyObject from which the property value is read.</param>
        /// <returns>The VirtualizingCellsControl property value for the dependency object.</returns>
        public static VirtualizingCellsControl GetCellsControl(DependencyObject d) {
            // The lookup goes through WpfHelper.FindInheritedValue with null as the default, so
            // callers must handle a null result when nothing is found.
            return (VirtualizingCellsControl)WpfHelper.FindInheritedValue(d, CellsControlProperty, null);
        }
        /// <summary>
        /// Looks up the VirtualizingCellsControl for the specified DependencyObject, also taking the cell renderer property into account.
        /// </summary>
        /// <param name="d">The DependencyObject from which the property value is read.</param>
        /// <returns>The VirtualizingCellsControl for the dependency object.</returns>
        public static VirtualizingCellsControl FindCellsControl(DependencyObject d) {
            // Works like GetCellsControl, but passes CellRendererProperty to
            // FindInheritedValueWithFallback as a second property to consult, and casts the result
            // to VirtualizingCellsControl.
            return (VirtualizingCellsControl)WpfHelper.FindInheritedValueWithFallback(d, CellsControlProperty, CellRendererProperty, null);
        }
        /// <summary>
        /// Sets the value of the VirtualizingCellsControl attached property for the specified DependencyObject.
        /// </summary>
        /// <param name="d">The DependencyObject upon which to set the VirtualizingCellsControl value.</param>
        /// <param name="virtualizingCellsControl">The VirtualizingCellsControl property value to set.</param>
        public static void SetCellsControl(DependencyObject d, VirtualizingCellsControl virtualizingCellsControl) {
            // Stores the value locally on d. CreateChildFrame uses this to tag every child frame
            // with its owning control.
            d.SetValue(CellsControlProperty, virtualizingCellsControl);
        }
        #endregion
        #region CellUIElement
        /// <summary>
        /// Attached property that holds the cell uielement.
        /// </summary>
        public static readonly DependencyProperty CellUIElementProperty =
            DependencyProperty.RegisterAttached("CellUIElement", typeof(UIElement), typeof(VirtualizingCellsControl), null);
        /// <summary>
        /// Returns the value of the CellUIElement attached property for the specified DependencyObject.
        /// </summary>
        /// <param name="d">The DependencyObject from which the property value is read.</param>
        /// <returns>The CellUIElement property value for the dependency object.</returns>
        public static UIElement GetCellUIElement(DependencyObject d) {
            // Resolved the same way as GetCellsControl, with null as the default when no element
            // is found.
            return (UIElement)WpfHelper.FindInheritedValue(d, CellUIElementProperty, null);
        }
        /// <summary>
        /// Sets the value of the CellUIElement attached property for the specified DependencyObject.
        /// </summary>
        /// <param name="d">The DependencyObject upon which to set the CellUIElement value.</param>
        /// <param name="cellUIElement">The CellUIElement property value to set.</param>
        public static void SetCellUIElement(DependencyObject d, UIElement cellUIElement) {
            d.SetValue(CellUIElementProperty, cellUIElement);
        }
        #region ArrangeOverride :: ArrangeCellArgs
        /// <summary>
        /// Registered with no metadata, so the value is null wherever it has not been set.
        /// </summary>
        public static readonly DependencyProperty ArrangeCellArgsProperty =
            DependencyProperty.RegisterAttached("ArrangeCellArgs", typeof(ArrangeCellArgs), typeof(VirtualizingCellsControl), null);
        /// <summary>
        /// Unlike the other getters in this class, this reads only the element's own value through
        /// GetValue, without the WpfHelper lookup.
        /// </summary>
        public static ArrangeCellArgs GetArrangeCellArgs(DependencyObject element) {
            return (ArrangeCellArgs)element.GetValue(ArrangeCellArgsProperty);
        }
        public static void SetArrangeCellArgs(DependencyObject element, ArrangeCellArgs value) {
            element.SetValue(ArrangeCellArgsProperty, value);
        }
        #endregion
        #endregion

        #region CellRowColumnIndex
        /// <summary>
        /// Internal dependency property that indicates the row and column index of the
        /// cell that is represented.
        /// </summary>
        public static readonly DependencyProperty CellRowColumnIndexProperty =
            DependencyProperty.RegisterAttached("CellRowColumnIndex", typeof(RowColumnIndex), typeof(VirtualizingCellsControl), new PropertyMetadata(RowColumnIndex.Empty));
        public static RowColumnIndex GetCellRowColumnIndex(DependencyObject d) {
            // RowColumnIndex.Empty is the default both in the metadata and in this lookup, so
            // callers can compare against Empty to tell that an element is not bound to a cell.
            return (RowColumnIndex)WpfHelper.FindInheritedValue(d, CellRowColumnIndexProperty, RowColumnIndex.Empty);
        }
        public static void SetCellRowColumnIndex(DependencyObject d, RowColumnIndex value) {
            d.SetValue(CellRowColumnIndexProperty, value);
        }
        #endregion

        #region RenderCellInfoProperty
        /// <summary>
        /// Attached property that indicates the cell info object that is being rendered by a cell
        /// renderer.
        /// </summary>
        public static readonly DependencyProperty RenderCellInfoProperty =
            DependencyProperty.RegisterAttached("RenderCellInfo", typeof(IRenderCellInfo), typeof(VirtualizingCellsControl), null);
        public static IRenderCellInfo GetRenderCellInfo(DependencyObject d) {
            // Null is returned when no render info is found for d.
            return (IRenderCellInfo)WpfHelper.FindInheritedValue(d, RenderCellInfoProperty, null);
        }
        public static void SetRenderCellInfo(DependencyObject d, IRenderCellInfo value) {
            d.SetValue(RenderCellInfoProperty, value);
        }
        #endregion

        #region CellRenderer
        public static readonly DependencyProperty CellRendererProperty =
            DependencyProperty.RegisterAttached("CellRenderer", typeof(ICellRenderer), typeof(VirtualizingCellsControl), null);
        public static ICellRenderer GetCellRenderer(DependencyObject element) {
            // Null is returned when no renderer is found for the element.
            return (ICellRenderer)WpfHelper.FindInheritedValue(element, CellRendererProperty, null);
        }
        public static void SetCellRenderer(DependencyObject element, ICellRenderer value) {
            element.SetValue(CellRendererProperty, value);
        }
        #endregion

        #region Visual properties stored as attached properties on the CellsControl
        /// <summary>
        /// Reports the element's own IsKeyboardFocusWithin; no state of the control is consulted.
        /// </summary>
        public static bool IsCellKeyboardFocusWithin(UIElement e) {
            return e.IsKeyboardFocusWithin;
        }
        #endregion

        #region ShowGridLines
        /// <summary>
        /// Wrapper over ShowGridLinesProperty; each change goes through OnShowGridLinesChanged.
        /// </summary>
        public bool ShowGridLines {
            get { return (bool)GetValue(ShowGridLinesProperty); }
            set { SetValue(ShowGridLinesProperty, value); }
        }
        /// <summary>
        /// Property for ShowGridLines
        /// </summary>
        public static readonly DependencyProperty ShowGridLinesProperty = DependencyProperty.Register(
            "ShowGridLines",
            typeof(bool),
            typeof(VirtualizingCellsControl),
            new PropertyMetadata(OnShowGridLinesChanged),
            null);

        /// <summary>
        /// The static callback forwards only when d is a VirtualizingCellsControl, so the property
        /// has no effect on other object types.
        /// </summary>
        private static void OnShowGridLinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if(d is VirtualizingCellsControl cellsControl)
                cellsControl.ApplyShowGridLinesChange(e);
        }

        /// <summary>
        /// The base implementation does nothing, so a ShowGridLines change has a visual effect only
        /// when a subclass overrides this.
        /// </summary>
        protected virtual void ApplyShowGridLinesChange(DependencyPropertyChangedEventArgs e) { }
        #endregion

        #region Abstract members
        /// <summary>
        /// Subclasses build the per-cell info object for the given row and column index.
        /// </summary>
        internal abstract IRenderCellInfo CreateRenderCellInfo(int rowIndex, int columnIndex);
        /// <summary>
        /// Subclasses supply the renderer that draws the given cell info.
        /// </summary>
        internal abstract ICellRenderer CreateCellRenderer(IRenderCellInfo renderCellInfo);
        #endregion

        #region Fields:
        /// <summary>
        /// Selects which branch OnRender takes. It starts as true, so the drawing-visual branch
        /// runs unless a caller turns it off.
        /// </summary>
        private bool enableRenderCellDrawingVisuals = true;
        /// <summary>
        /// The constructor adds clipVisual to ForegroundFrame and the three visuals below to
        /// BackgroundFrame.
        /// </summary>
        private DrawingVisual clipVisual = new NoHitTestDrawingVisual();
        private DrawingVisual gridLinesVisual = new NoHitTestDrawingVisual();
        private DrawingVisual backgroundVisual = new NoHitTestDrawingVisual();
        private DrawingVisual cellBorderVisual = new NoHitTestDrawingVisual();

        protected Dictionary<RowColumnIndex, int> CellIndexes = new Dictionary<RowColumnIndex, int>();
        /// <summary>
        /// Starts true so the first RenderGridLines call draws. RenderGridLines clears it before
        /// drawing.
        /// </summary>
        private bool gridLinesDirty = true;
        /// <summary>
        /// Starts true so the first RenderCellBackgrounds call draws. It is cleared before
        /// backgroundVisual is reopened.
        /// </summary>
        private bool backgroundDirty = true;

        // COVERED CELL BACKGROUNDS
        private bool renderDirty = true;
        /// <summary>
        /// Cleared together with borderIndexGroups in OnUnloaded when ClearVisualsCacheWhenUnloaded
        /// is set.
        /// </summary>
        private List<VisibleCombinedCellBackgroundInfo> combinedCellBackgrounds = new List<VisibleCombinedCellBackgroundInfo>();
        private List<List<int>> borderIndexGroups = new List<List<int>>();
        private int activeSpanIndex = 1;

        // COVERED CELLS
        private bool isCoveredCellsDirty = true;
        private bool bordersReady = true;
        private ICoveredCellsProvider coveredCellsProvider;
        /// <summary>
        /// Reset to null whenever CoveredCellsProvider is replaced.
        /// </summary>
        private VisibleCellSpanLayout<VisibleCoveredCellInfo> coveredCellSpanLayout;
        private int arrangePassId;

        // OVERLAPPING CELLS
        private IOverlappingCellProvider overlappingCellProvider;
        /// <summary>
        /// Reset to null whenever OverlappingCellsProvider is replaced.
        /// </summary>
        private VisibleCellSpanLayout<VisibleOverlappingCellInfo> overlappingCellSpanLayout;
        private int drawCount;
        private ICellSpanBackgroundsProvider cellSpanBackgroundsProvider;
        /// <summary>
        /// Reset to null whenever CellSpanBackgroundsProvider is replaced.
        /// </summary>
        private List<List<VisibleCellSpanBackgroundInfo>> backgroundRows;
        private bool isArrangingCells;
        /// <summary>
        /// Chooses the target of RenderCellBorders: true draws into cellBorderVisual and false into
        /// clipVisual. OnRender sets it to true around the dirty pass and back to false for the
        /// second pass.
        /// </summary>
        private bool hasClipRegion;
        /// <summary>
        /// True only while OnRender is running. OnVisualContainerInit reads it through
        /// IsInOnRender.
        /// </summary>
        private bool isInOnRender;
        private List<CellBorderRangeList> horizontalBorderRanges = new List<CellBorderRangeList>();
        private List<CellBorderRangeList> verticalBorderRanges = new List<CellBorderRangeList>();
        private bool isArrangePending;
		private bool clearVisualsCacheWhenUnloaded;
        private VisualContainer cellVisualContainer;
        private CellMouseControllerDispatcher mouseControllerDispatcher;
        private ArrangedCellUIElementsManager arrangedCellUIElementsManager;
        private RenderedCellsManager renderedCellsManager;
        private bool allowBorderRounding;
        public bool AllowCellOverflow;
        #endregion
        #region AllowBorderRounding
        
        /// <summary>
        /// A plain field-backed flag. The DefaultValue attribute only describes the default, which
        /// the field's initial value of false matches.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
		public bool AllowBorderRounding
		{
			get { return allowBorderRounding; }
			set { allowBorderRounding = value; }
		}

		#endregion
		#region ClearVisualsCacheWhenUnloaded
        /// <summary>
        /// Read by OnUnloaded to decide whether cached visuals and span lists are cleared.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
		public bool ClearVisualsCacheWhenUnloaded
		{
			get { return clearVisualsCacheWhenUnloaded; }
			set { clearVisualsCacheWhenUnloaded = value; }
		}
		#endregion
        #region OnUnloaded
        /// <summary>
        /// When ClearVisualsCacheWhenUnloaded is set, the rendered and arranged caches and both
        /// span lists are emptied before base.OnUnloaded. The two managers are null-checked first.
        /// </summary>
        protected override void OnUnloaded(RoutedEventArgs e) {
            if(ClearVisualsCacheWhenUnloaded) {
                if(RenderedCellVisuals != null)
                    RenderedCellVisuals.Clear();
                if(ArrangedCellUIElements != null)
                    ArrangedCellUIElements.Clear();
                combinedCellBackgrounds.Clear();
                borderIndexGroups.Clear();
            }
            base.OnUnloaded(e);
        }
        #endregion
        #region Constructor
        public VirtualizingCellsControl() {
            // The managers are created before any frame children are added. The rendered-cells
            // manager is handed InnerFrame.Children, so the cell visuals it manages live in the
            // inner frame.
            arrangedCellUIElementsManager = new ArrangedCellUIElementsManager(this);
            renderedCellsManager = new RenderedCellsManager(InnerFrame.Children);
            // The background visual, cell borders, grid lines and the focus container are added to
            // BackgroundFrame in this order, which fixes their order among that frame's children.
            BackgroundFrame.Children.Add(backgroundVisual);
            BackgroundFrame.Children.Add(cellBorderVisual);
            ForegroundFrame.Children.Add(clipVisual);
            BackgroundFrame.Children.Add(gridLinesVisual);
            cellVisualContainer = new VisualContainer("KeyboardFocusFakeVisual");
            BackgroundFrame.Children.Add(cellVisualContainer);
            // Opts this control into mouse input through VisualContainer.SetWantsMouseInput.
            VisualContainer.SetWantsMouseInput(this, true);
        }
        #endregion
        #region ZIndex Backgrounds and foreground
        #region MouseControllerDispatcher
        /// <summary>
        /// Created lazily on the first read. The assignment goes through the setter, so the new
        /// dispatcher is also registered in MouseEventListeners.
        /// </summary>
        public CellMouseControllerDispatcher MouseControllerDispatcher {
            get {
                // After-the-fact initialization
                if(mouseControllerDispatcher == null)
                    MouseControllerDispatcher = new CellMouseControllerDispatcher(this);
                return mouseControllerDispatcher;
            }
            internal set {
                // Assigning the same instance does nothing. Otherwise the old dispatcher is
                // removed from MouseEventListeners and the new one is added, and null only
                // unregisters.
                if(mouseControllerDispatcher != value) {
                    if(mouseControllerDispatcher != null)
                        MouseEventListeners.Remove(mouseControllerDispatcher);
                    mouseControllerDispatcher = value;
                    if(mouseControllerDispatcher != null)
                        MouseEventListeners.Add(mouseControllerDispatcher);
                }
            }
        }
        #endregion
        protected override ScrollControlChildFrame CreateChildFrame() {
            // Each child frame is a VirtualizingCellsControlChildFrame tagged with this control as
            // CellsControl, so GetCellsControl on the frame returns this control. The frame also
            // asks for mouse input.
            ScrollControlChildFrame scrollControlChildFrame = new VirtualizingCellsControlChildFrame();
            SetCellsControl(scrollControlChildFrame, this);
            VisualContainer.SetWantsMouseInput(scrollControlChildFrame, true);
            return scrollControlChildFrame;
        }
        protected override void OnVisualContainerInit(VisualContainer visualContainer, ScrollControlChildFrame scrollControlChildFrame) {
            // A render pass on the frame's RenderedCells starts only when all of these hold: the
            // container is named "ShowGridLinesVisual", OnRender is running, and the frame is a
            // VirtualizingCellsControlChildFrame whose IsPrepareRenderCellIntialized is true.
            if(visualContainer.Name.Equals("ShowGridLinesVisual") && IsInOnRender && scrollControlChildFrame is VirtualizingCellsControlChildFrame virtualizingCellsControlChildFrame && virtualizingCellsControlChildFrame.IsPrepareRenderCellIntialized)
                virtualizingCellsControlChildFrame.RenderedCells.BeginRender();
        }
        public ICoveredCellsProvider CoveredCellsProvider {
            get { return coveredCellsProvider; }
            set {
                // Assigning the current provider returns early. Otherwise the cached covered-cell
                // layout is dropped so it is rebuilt from the new provider, and
                // InvalidateVisualRender(true) requests a redraw.
                if(coveredCellsProvider == value)
                    return;
                coveredCellSpanLayout = null;
                coveredCellsProvider = value;
                InvalidateVisualRender(true);
            }
        }
        public IOverlappingCellProvider OverlappingCellsProvider {
            get { return overlappingCellProvider; }
            set {
                // Same pattern as CoveredCellsProvider: the overlapping-cell layout is dropped and
                // a redraw is requested.
                if(overlappingCellProvider == value)
                    return;
                overlappingCellSpanLayout = null;
                overlappingCellProvider = value;
                InvalidateVisualRender(true);
            }
        }
        public ICellSpanBackgroundsProvider CellSpanBackgroundsProvider {
            get { return cellSpanBackgroundsProvider; }
            set {
                // Same pattern again: the cached background rows are dropped and a redraw is
                // requested.
                if(cellSpanBackgroundsProvider == value)
                    return;
                cellSpanBackgroundsProvider = value;
                backgroundRows = null;
                InvalidateVisualRender(true);
            }
        }
        #endregion
        #region Keyboard navigation
        #region OnPreviewKeyDown
        /// <summary>
        /// Escape cancels any active mouse controller before base handling runs. The event is not
        /// marked handled here, and reading MouseControllerDispatcher creates a dispatcher if none
        /// exists yet.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            if(!e.Handled) {
                // If a Mouse controller is active, it gets first crack at handling the
                // escape key
                if(e.Key == Key.Escape) {
                    if(MouseControllerDispatcher.ActiveController != null)
                        MouseControllerDispatcher.CancelActiveController();
                }
            }
            base.OnPreviewKeyDown(e);
        }
        #endregion
        /// <summary>
        /// Returns true by default. Subclasses can override it to stop keys from scrolling the
        /// control.
        /// </summary>
        protected virtual bool ShouldCellsControlHandleKeyDownScrolling(KeyEventArgs e) { return true; }

        #region OnKeyDown
        /// <summary>
        /// The ShouldCellsControlHandleKeyDownScrolling hook is checked before ScrollInDirection,
        /// and base.OnKeyDown runs after any scrolling.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            if(e.Handled) {
                if(ShouldCellsControlHandleKeyDownScrolling(e))
                    ScrollInDirection(e);
            }
            base.OnKeyDown(e);
        }
        #endregion
        /// <summary>
        /// Maps navigation keys to scroll calls. Any key pressed with Alt does nothing, Ctrl widens
        /// Home and End from the row to the whole content, and keys not listed leave e.Handled as
        /// it was.
        /// </summary>
        public void ScrollInDirection(KeyEventArgs e) {
            // based on the modifier keys that are currently down
            // determine which direction the scroll should happen in
            bool ctrlDown = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            bool altDown = (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0;
            // if the alt key is down, don't scroll...just return
            if(altDown)
                return;
            switch(e.Key) {
                case Key.Left: {
                    // In right-to-left layout the horizontal keys are swapped to follow the
                    // mirrored view. For example, with FlowDirection RightToLeft, Left calls
                    // LineRight and Right calls LineLeft.
                    if(FlowDirection == System.Windows.FlowDirection.RightToLeft)
                        LineRight();
                    else
                        LineLeft();
                    break;
                }
                case Key.Right: {
                    if(FlowDirection == System.Windows.FlowDirection.RightToLeft)
                        LineLeft();
                    else
                        LineRight();
                    e.Handled = true;
                    break;
                }
                case Key.Home:
                    // Ctrl+Home calls ScrollToStart; Home alone calls ScrollToRowStart.
                    if(ctrlDown)
                        ScrollToStart();
                    else
                        ScrollToRowStart();
                    e.Handled = true;
                    break;

                case Key.End:
                    // Ctrl+End calls ScrollToEnd; End alone calls ScrollToRowEnd.
                    if(ctrlDown)
                        ScrollToEnd();
                    else
                        ScrollToRowEnd();
                    e.Handled = true;
                    break;

                case Key.Up:
                    LineUp();
                    e.Handled = true;
                    break;

                case Key.Down:
                    LineDown();
                    e.Handled = true;
                    break;

                case Key.PageDown:
                    PageDown();
                    e.Handled = true;
                    break;

                case Key.PageUp:
                    PageUp();
                    e.Handled = true;
                    break;
            }
        }
        #endregion
        #region VisualRendering
        #region Rendering Visibility Properties
        /// <summary>
        /// The setter only stores the flag and requests no redraw, so a change shows on the next
        /// OnRender.
        /// </summary>
        public bool EnableRenderCellDrawingVisuals {
            get { return enableRenderCellDrawingVisuals; }
            set { enableRenderCellDrawingVisuals = value; }
        }
        #endregion
        /// <summary>
        /// Built over InnerFrame.Children in the constructor. OnRender wraps its cell drawing in
        /// BeginRender and EndRender on this manager.
        /// </summary>
        public RenderedCellsManager RenderedCellVisuals {
            get { return renderedCellsManager; }
        }
        #region IsInOnRender
        public bool IsInOnRender {
            get { return isInOnRender; }
        }
        #endregion
        #region OnRender
        /// <summary>
        /// Both branches render backgrounds first, then borders and cells with hasClipRegion true
        /// and then false, then grid lines, then RemoveUnused and base.OnRender. isInOnRender
        /// brackets the whole sequence.
        /// </summary>
        protected override void OnRender(DrawingContext dc) {
            isInOnRender = true;
            if(enableRenderCellDrawingVisuals) {
                clipVisual.Clip = null;
                RenderCellBackgrounds();
                hasClipRegion = true;
                if(renderDirty) {
                    // RenderOpen replaces the previous content of cellBorderVisual. The finally
                    // block disposes the context, which commits what was drawn even when a drawing
                    // call throws.
                    DrawingContext drawingContext = cellBorderVisual.RenderOpen();
                    try {
                        DrawRows(drawingContext);
                        RenderCoveredCells(drawingContext);
                        RenderOverlappingCells(drawingContext);
                    }
                    finally {
                        if(drawingContext != null)
                            drawingContext.Dispose();
                    }
                }
                hasClipRegion = false;
                RenderedCellVisuals.BeginRender();
                // The same three routines run again with no drawing context, this time inside the
                // RenderedCellVisuals render pass.
                DrawRows(null);
                RenderCoveredCells(null);
                RenderOverlappingCells(null);
                RenderedCellVisuals.EndRender();
                RenderGridLines();
            }
            else {
                RenderCellBackgrounds();
                hasClipRegion = true;
                // With hasClipRegion true, this call targets cellBorderVisual and runs only when
                // renderDirty is set.
                if(renderDirty)
                    RenderCellBorders();
                hasClipRegion = false;
                // With hasClipRegion false, this call always redraws clipVisual.
                RenderCellBorders();
                RenderGridLines();
            }
            // Runs after all drawing in either branch, before base.OnRender.
            ArrangedCellUIElements.RemoveUnused();
            base.OnRender(dc);
            isInOnRender = false;
        }
        /// <summary>
        /// When covered cells are dirty, span backgrounds are arranged and rendered at the current
        /// RenderSize. backgroundVisual is redrawn only when backgroundDirty is set, and that flag
        /// is cleared before drawing, so it stays cleared even if DrawCellSpanBackgrounds throws.
        /// </summary>
        private void RenderCellBackgrounds() {
            if(isCoveredCellsDirty) {
                ArrangeCellSpanBackgrounds(this.RenderSize);
                RenderBackgrounds(this.RenderSize);
            }
            if(backgroundDirty) {
                backgroundDirty = false;
                DrawingContext drawingContext = backgroundVisual.RenderOpen();
                try {
                    DrawCellSpanBackgrounds(drawingContext);
                }
                finally {
                    if(drawingContext != null)
                        drawingContext.Dispose();
                }
            }
        }
        /// <summary>
        /// The target visual is chosen by hasClipRegion. Its clip and children are cleared before
        /// RenderOpen, so it holds only what this call draws.
        /// </summary>
        private void RenderCellBorders() {
            DrawingVisual drawingVisual;
            if(hasClipRegion)
                drawingVisual = cellBorderVisual;
            else
                drawingVisual = clipVisual;
            drawingVisual.Clip = null;
            drawingVisual.Children.Clear();
            DrawingContext dc = drawingVisual.RenderOpen();
            try {
                DrawRows(dc);
                RenderCoveredCells(dc);
                RenderOverlappingCells(dc);
            }
            finally {
                if(dc != null)
                    dc.Dispose();
            }
        }
        /// <summary>
        /// Does nothing unless gridLinesDirty is set. The flag is cleared first, then RenderCells
        /// draws into gridLinesVisual after its clip and children have been cleared.
        /// </summary>
        private void RenderGridLines() {
            if(!gridLinesDirty)
                return;
            gridLinesDirty = false;
            gridLinesVisual.Clip = null;
            gridLinesVisual.Children.Clear();
            DrawingContext dc = gridLinesVisual.RenderOpen();
            try {
                RenderCells(dc);
            }
            finally {
                if(dc != null)
                    dc.Dispose();
            }
        }
        #endregion
        #endregion
    }
}
