/*
 * Draws the plus or minus expander for a cell whose bool value means expanded when true. DrawCell
 * first calls GetButton, which refreshes the cached visual style and expanded state and picks a
 * prebuilt button grid from SpreadDataResourceWrapper by legacy flag, style and state; DrawChange
 * then recolors that grid's paths for expanded, selected-caption and hover states. DrawCell sizes
 * the button rectangle from the margin and style, wraps the grid in a laid-out Border, turns it
 * into a VisualBrush (or uses the style manager's plus/minus paths) and fills the rectangle with
 * it. The brush and caches persist in fields between draws.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
namespace Spire.Spreadsheet.Grid
{
    internal class SpreadDataExpandCollapseVisualCellRenderer : SpreadCellRendererBase
    {
        public SpreadDataExpandCollapseVisualCellRenderer() { }
        /// <summary>
        /// Default inset of 4 on every side between the cell rectangle and the button; non-legacy
        /// styles other than Office2007 and GlassyGreen can switch it to 4,5,4,5 below.
        /// </summary>
        private Thickness _expandCollapseMargin = new Thickness(4);
        public Thickness ExpandCollapseMargin
        {
            get { return _expandCollapseMargin; }
            set { _expandCollapseMargin = value; }
        }
        /// <summary>
        /// Button grid last chosen by GetButton; DrawChange recolors its child paths in place, so
        /// it must hold the grid for the current draw.
        /// </summary>
        System.Windows.Controls.Grid _button = SpreadDataResourceWrapper.PlusGrid;
        /// <summary>
        /// Brush that DrawCell reuses when IsChanged is false; it is null until the first changed
        /// draw.
        /// </summary>
        private VisualBrush visualBrush;
        private bool _isChanged; 
        protected override void DrawCell(DrawingContext dc, RenderCellArgs e, GridRenderStyleInfo info)
        {
            // true selects the minus (expanded) button, false the plus button.
            bool isExpand = (bool)info.CellValue;
            // GetButton must run before DrawChange, because it refreshes _visualStyle and _button,
            // which DrawChange reads and recolors.
            System.Windows.Controls.Grid button = GetButton(isExpand);
            Thickness cellMargin = this.ExpandCollapseMargin;
            Rect expBounds;

            if (TableModel.TableProperties.IsLegacyStyleEnabled != true)
            {
                // Recolors the freshly selected button for this cell's state before it is captured
                // into a brush.
                DrawChange(info, isExpand);
                // Outside the Office2007 and GlassyGreen styles, a margin whose text form matches
                // the stored value gets a taller top and bottom inset.
                if (_visualStyle != null
                    && cellMargin.ToString() == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 8)
                    && _visualStyle != VisualStyle.Office2007Blue
                    && _visualStyle != VisualStyle.Office2007Black
                    && _visualStyle != VisualStyle.Office2007Silver
                    && _visualStyle != VisualStyle.GlassyGreen)
                {
                    cellMargin = new Thickness(4, 5, 4, 5);
                }
            }

            Thickness margin = info.TextMargins.ToThickness();
            expBounds = e.ApplyMargins(e.CellRect, margin);
            // Only the expander margin decides the final bounds, because the text margins are
            // replaced side by side.
            margin.Left = cellMargin.Left;
            margin.Right = cellMargin.Right;
            margin.Top = cellMargin.Top;
            margin.Bottom = cellMargin.Bottom;
            expBounds = e.ApplyMargins(e.CellRect, margin);

            if (!(info.CellValue is bool))
            {
                return;
            }

            // Fixed sizes override the width and height left by the margins, while the rectangle
            // keeps its margin-derived top-left corner. A legacy Office14 style gives a 10 by 10
            // button, and other legacy styles give 15 by 15.
            if (TableModel.TableProperties.IsLegacyStyleEnabled == true)
            {
                if (_visualStyle != null)
                {
                    if (_visualStyle == VisualStyle.Office14Silver || _visualStyle == VisualStyle.Office14Blue || _visualStyle == VisualStyle.Office14Black)
                    {
                        expBounds.Height = expBounds.Width = 10;
                    }
                    else
                    {
                        expBounds.Height = expBounds.Width = 15;
                    }
                }
            }
            else if (_visualStyle != null)
            {
                if (_visualStyle == VisualStyle.Office2007Black || _visualStyle == VisualStyle.Office2007Blue || _visualStyle == VisualStyle.Office2007Silver || _visualStyle == VisualStyle.GlassyGreen)
                {
                    expBounds.Height = expBounds.Width = 13;
                }
                else if (isExpand)
                {
                    expBounds.Width = 9;
                    expBounds.Height = 10;
                }
                else
                {
                    expBounds.Width = 11;
                    expBounds.Height = 11;
                }
            }

            // GetButton always leaves IsChanged true, so the brush is rebuilt on every draw from a
            // sized Border around the current button.
            if (IsChanged == true)
            {
                var f = CreateButtonBorder(expBounds, button);
                visualBrush = new VisualBrush(f);

                var dataControl = this.GridControl as SpreadDataControlBaseImpl;
                // A style manager supplying a PlusPath replaces the button brush with its own
                // geometry: PlusPath when collapsed and MinusPath when expanded. When MinusPath is
                // null, an expanded cell keeps the button brush.
                if (dataControl != null && dataControl.StyleManager != null && dataControl.StyleManager.ExpanderAppearence != null && dataControl.StyleManager.ExpanderAppearence.PlusPath != null)
                {
                    if (isExpand)
                    {
                        if (dataControl.StyleManager.ExpanderAppearence.MinusPath != null)
                        {
                            visualBrush = new VisualBrush(dataControl.StyleManager.ExpanderAppearence.MinusPath);
                        }
                    }
                    else
                    {
                        visualBrush = new VisualBrush(dataControl.StyleManager.ExpanderAppearence.PlusPath);
                    }
                }
            }

            // The brush fills expBounds with no outline pen.
            dc.DrawRectangle(visualBrush, null, expBounds);
        }
        private bool IsChanged
        {
            get { return _isChanged; }
            set { _isChanged = value; }
        }
        /// <summary>
        /// Refreshes the cached style and expanded state, then selects the button grid for the
        /// legacy flag, style and state. isChanged is forced true right after the style check, so
        /// the selection and its legacy recoloring run on every call whatever the caches hold. The
        /// result is stored in IsChanged for DrawCell.
        /// </summary>
        System.Windows.Controls.Grid GetButton(bool isExpanded)
        {
            bool isChanged;
            UpdateVisualStyle(out isChanged);
            isChanged = true;
            if (_isExpanded == null || _isExpanded != isExpanded)
            {
                _isExpanded = isExpanded;
                isChanged = true;
            }
            if (isChanged)
            {
                // Legacy Office14 colors only the minus grid's second path, and the plus grid
                // keeps its resource colors. Other legacy styles color paths 0, 1 and 3 with the
                // border, background and foreground brushes.
                if (TableModel.TableProperties.IsLegacyStyleEnabled == true)
                {
                    if (_visualStyle == VisualStyle.Office14Silver || _visualStyle == VisualStyle.Office14Blue || _visualStyle == VisualStyle.Office14Black)
                    {
                        if (isExpanded)
                        {
                            _button = SpreadDataResourceWrapper.LegacyMinusOff14;

                            var path = _button.Children[1] as Path;
                            path.Fill = TableModel.ResolvePlusMinusButtonBackground();
                            path.Stroke = TableModel.ResolvePlusMinusButtonBorderBrush();
                        }
                        else
                        {
                            _button = SpreadDataResourceWrapper.LegacyPlusOff14;
                        }
                    }
                    else
                    {
                        if (isExpanded)
                        {
                            _button = SpreadDataResourceWrapper.LegacyMinusGrid;
                        }
                        else
                        {
                            _button = SpreadDataResourceWrapper.LegacyPlusGrid;
                        }

                        var path = _button.Children[0] as Path;
                        path.Fill = TableModel.ResolvePlusMinusButtonBorderBrush();
                        var path1 = _button.Children[1] as Path;
                        path1.Fill = TableModel.ResolvePlusMinusButtonBackground();
                        var path3 = _button.Children[3] as Path;
                        path3.Fill = TableModel.ResolvePlusMinusButtonForeground();
                    }
                }
                else if (_visualStyle == VisualStyle.GlassyGreen || _visualStyle == VisualStyle.Office2007Blue || _visualStyle == VisualStyle.Office2007Black || _visualStyle == VisualStyle.Office2007Silver)
                {
                    if (isExpanded)
                    {
                        _button = SpreadDataResourceWrapper.MinusGrid;
                    }
                    else
                    {
                        _button = SpreadDataResourceWrapper.PlusGrid;
                    }
                }
                else
                {
                    if (isExpanded)
                    {
                        _button = SpreadDataResourceWrapper.MinusOff14;
                    }
                    else
                    {
                        _button = SpreadDataResourceWrapper.PlusOff14;
                    }
                }
            }
            IsChanged = isChanged;
            return _button;
        }
        /// <summary>
        /// Picks fill, foreground and border brushes by state, with later checks winning. The order
        /// is: base brushes, then expanded brushes, then selected-caption brushes when the current
        /// cell is on this row of a group caption plus/minus cell outside the Office2007 styles.
        /// Last come hover brushes, when the mouse is over this exact cell on a row other than the
        /// current one. Legacy mode uses only the base brushes.
        /// </summary>
        private void DrawChange(GridRenderStyleInfo info, bool isExpanded)
        {
            var fillBrush = TableModel.ResolvePlusMinusButtonBackground();
            var foregroundBrush = TableModel.ResolvePlusMinusButtonForeground();
            var penBrush = TableModel.ResolvePlusMinusButtonBorderBrush();

            bool isOffice2007Style = _visualStyle == VisualStyle.GlassyGreen || _visualStyle == VisualStyle.Office2007Blue || _visualStyle == VisualStyle.Office2007Black || _visualStyle == VisualStyle.Office2007Silver;

            if (TableModel.TableProperties.IsLegacyStyleEnabled != true)
            {
                if (isExpanded)
                {
                    fillBrush = TableModel.ResolvePlusMinusExpandedButtonBackground();
                    foregroundBrush = TableModel.ResolvePlusMinusExpandedButtonForeground();
                    penBrush = TableModel.ResolvePlusMinusExpandedButtonBorderBrush();
                }

                if (this.GridControl.CurrentCell.RowIndex == info.RowIndex && info.ModelStyle.CellIdentity is SpreadDataTableStyleInfoIdentity && ((SpreadDataTableStyleInfoIdentity)info.ModelStyle.CellIdentity).TableCellType == SpreadDataTableCellType.GroupCaptionPlusMinusCell && !isOffice2007Style)
                {
                    fillBrush = TableModel.ResolvePlusMinusCaptionSelectedButtonBackground();
                    foregroundBrush = TableModel.ResolvePlusMinusCaptionSelectedButtonForeground();
                    penBrush = TableModel.ResolvePlusMinusCaptionSelectedButtonBorderBrush();
                }

                if (this.GridControl.MouseOverCell.RowIndex == info.RowIndex && this.GridControl.MouseOverCell.ColumnIndex == info.ColumnIndex && this.GridControl.CurrentCell.RowIndex != info.RowIndex)
                {
                    fillBrush = TableModel.ResolvePlusMinusHoverButtonBackground();
                    foregroundBrush = TableModel.ResolvePlusMinusHoverButtonForeground();
                    penBrush = TableModel.ResolvePlusMinusHoverButtonBorderBrush();
                }
            }

            // Office2007-style grids have a second path for the glyph, which takes the foreground
            // brush; other grids get only fill and stroke on their first path.
            if (isOffice2007Style)
            {
                var viewPath = _button.Children[0] as Path;
                var viewPath2 = _button.Children[1] as Path;
                viewPath.Fill = fillBrush;
                viewPath.Stroke = penBrush;
                viewPath2.Fill = foregroundBrush;
            }
            else
            {
                var viewPath = _button.Children[0] as Path;
                viewPath.Fill = fillBrush;
                viewPath.Stroke = penBrush;
            }
        }

        /// <summary>
        /// Caches compared on each GetButton call; null means no value has been seen yet.
        /// </summary>
        bool? _isExpanded = null;
        VisualStyle? _visualStyle = null;
        /// <summary>
        /// Reports changed and stores the table's style when none is cached or it differs from the
        /// cache; otherwise leaves the cache untouched.
        /// </summary>
        private void UpdateVisualStyle(out bool changed)
        {
            if (_visualStyle == null || _visualStyle != TableModel.TableProperties.VisualStyle)
            {
                _visualStyle = TableModel.TableProperties.VisualStyle;
                changed = true;
                return;
            }
            changed = false;
        }
        /// <summary>
        /// Null when the grid's model is not a SpreadDataTableModel.
        /// </summary>
        public SpreadDataTableModel TableModel { get { return this.GridControl.Model as SpreadDataTableModel; } }
        /// <summary>
        /// Builds a Border fixed to the bounds' size, with minimum, preferred and maximum all
        /// equal, and marked with WantsMouseInput false. It holds the icon centered and is measured
        /// and arranged at those bounds, so a VisualBrush has a laid-out visual to paint. The icon
        /// is then measured 5 units shorter: for 13 by 13 bounds it gets 13 by 8.
        /// </summary>
        Border CreateButtonBorder(Rect arrowBounds, System.Windows.Controls.Grid icon)
        {
            var arrowGrid = new Border();
            double num = arrowBounds.Width;
            double num2 = arrowBounds.Width;
            arrowGrid.MinWidth = num;
            arrowGrid.Width = num2;
            arrowGrid.MaxWidth = num2;
            double num3 = arrowBounds.Height;
            double num4 = arrowBounds.Height;
            arrowGrid.MinHeight = num3;
            arrowGrid.Height = num4;
            arrowGrid.MaxHeight = num4;
            arrowGrid.Measure(new Size(arrowBounds.Width, arrowBounds.Height));
            VisualContainer.SetWantsMouseInput(arrowGrid, new bool?(false));
            arrowGrid.Child = icon;
            arrowGrid.BorderThickness = new Thickness(0.0);
            arrowGrid.HorizontalAlignment = HorizontalAlignment.Center;
            arrowGrid.VerticalAlignment = VerticalAlignment.Center;
            arrowGrid.Measure(new Size(arrowBounds.Width, arrowBounds.Height));
            arrowGrid.Arrange(arrowBounds);
            if (arrowBounds.Width > 0.0 && arrowBounds.Height > 0.0)
            {
                icon.Measure(new Size(arrowBounds.Width, arrowBounds.Height - 5));
            }
            return arrowGrid;
        }
    }
}
