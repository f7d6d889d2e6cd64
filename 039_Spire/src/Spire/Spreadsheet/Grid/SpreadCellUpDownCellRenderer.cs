/*
 * Draws and edits numeric up-down cells in a spreadsheet grid. Cells without a live editor are
 * painted as formatted text through the shared UpDownPaint. The cell that has a recycled SprUpDown
 * control gets it configured from the render style in RefreshCellStyle, which detaches the
 * selection handlers while it updates the control and re-attaches them afterwards. Values move
 * between the cell and the control as text, parsed with the style's NumberFormatInfo or, when the
 * style has none, the default style's format. Keyboard and mouse overrides decide when editing
 * starts and when arrow keys move the caret inside the editor's text box.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Spire.Windows.Controls;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellUpDownCellRenderer : GridVirtualizingCellRenderer<SprUpDown>
    {
        /// <summary>
        /// One painter instance, created in the constructor, is reused for every static draw of
        /// this renderer's cells.
        /// </summary>
        private UpDownPaint upDownPaint;

        public SpreadCellUpDownCellRenderer()
        {
            base.SupportsRenderOptimization = true;
            base.AllowRecycle = true;
            base.IsControlTextShown = true;
            base.IsFocusable = true;
            base.AllowKeepAliveOnlyCurrentCell = true;
            this.upDownPaint = new UpDownPaint();
        }

        /// <summary>
        /// Paints only when the cell hosts no UI elements, because a live control draws itself. The
        /// text comes from the control value for the current cell and from the undetermined style
        /// value for other cells. It is parsed and reformatted with the cell's number format.
        /// </summary>
        protected override void DrawCellContent(DrawingContext drawingContext, RenderCellArgs e, GridRenderStyleInfo style)
        {
            Thickness cellMargins = default(Thickness);
            Rect rect = default(Rect);
            object obj = null;
            double num = 0.0;
            string s;
            if (e.CellUIElements != null)
            {
                return;
            }
            cellMargins = new Thickness(0);
            // Image padding takes precedence; the error-info adjustment is applied only when the
            // style has no image index.
            if (style.HasImageIndex)
            {
                cellMargins = style.GetImagePadding(cellMargins, e.CellRect.Size);
            }
            else
            {
                cellMargins = style.ErrorInfo.ApplyTo(cellMargins, style.GridControl, style.CellRowColumnIndex);
            }
            rect = e.GetEffectiveCellRect(e.CellRect, cellMargins);
            rect = e.GetEffectiveCellRect(e.CellRect, cellMargins);
            // Painted values are always centred, whatever alignment the style carried before.
            style.HorizontalAlignment = HorizontalAlignment.Center;
            if (rect.IsEmpty)
            {
                return;
            }
            // ControlValue is used only for the current cell and only when a control value exists,
            // so an edit in progress is shown before it is committed.
            if (!IsCurrentCellStyle(style) || !HasControlValue)
            {
                obj = GetUndeterminedValue(style);
            }
            else
            {
                obj = ControlValue;
            }
            NumberFormatInfo numberFormatInfo = (!style.HasNumberFormat) ? style.GetDefaultStyle(false).NumberFormat : style.NumberFormat;
            string value = obj?.ToString() ?? string.Empty;
            s = string.Empty;
            // NumberStyles.Number accepts a sign, surrounding whitespace, a decimal point and
            // group separators, but no exponent or currency symbol. For example, "-1,234.5" with a
            // "." decimal format parses to -1234.5, takes the negative branch and is then
            // reformatted.
            if (double.TryParse(value, NumberStyles.Number, numberFormatInfo, out num))
            {
                // NegativeForeground is applied only when the up-down edit style sets it
                // explicitly.
                if (num < 0.0)
                {
                    if (!style.UpDownEdit.HasNegativeForeground)
                    {
                        style.Foreground = style.Foreground;
                    }
                    else
                    {
                        style.Foreground = style.UpDownEdit.NegativeForeground;
                    }
                }
                s = string.Format(numberFormatInfo, XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 4), new object[1]
                {
                    num
                });
            }
            // Unparsable or empty input leaves s empty, so a fallback string from the helper is
            // painted instead of nothing.
            if (s.Equals(string.Empty) || s == "")
            {
                s = XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 4);
            }
            // The painter draws the number first, and the base call then draws the remaining cell
            // content over it.
            upDownPaint.PaintCell(drawingContext, rect, s, style);
            base.DrawCellContent(drawingContext, e, style);
        }

        /// <summary>
        /// Handlers are detached first so that setting Value and Text below does not trigger
        /// OnValueChanged and a re-arrange of the cell while it is half configured.
        /// </summary>
        internal override void RefreshCellStyle(SprUpDown control, GridRenderStyleInfo renderStyle)
        {
            base.RefreshCellStyle(control, renderStyle);
            DetachSelectionHandler(control);
            Thickness padding = renderStyle.TextMargins.ToThickness();
            // Each horizontal text margin shrinks by 2 and is clamped at zero. For example, a left
            // margin of 3 becomes 1, and a margin of 1 becomes 0.
            padding.Left = Math.Max(0.0, padding.Left - 2.0);
            padding.Right = Math.Max(0.0, padding.Right - 2.0);
            padding = ((!renderStyle.HasImageIndex) ? renderStyle.ErrorInfo.ApplyTo(padding, renderStyle.GridControl, renderStyle.CellRowColumnIndex) : renderStyle.GetImagePadding(padding, renderStyle.GridControl));
            control.Padding = padding;
            control.BorderThickness = new Thickness(0.0);
            control.NumberFormat = (renderStyle.HasNumberFormat ? renderStyle.NumberFormat : renderStyle.GetDefaultStyle(false).NumberFormat);
            control.NegativeForeground = (renderStyle.UpDownEdit.HasNegativeForeground ? renderStyle.UpDownEdit.NegativeForeground : GridUpDownEditStyleInfo.Default.NegativeForeground);
            control.FocusedBackground = (renderStyle.UpDownEdit.HasFocusedBackground ? renderStyle.UpDownEdit.FocusedBackground : GridUpDownEditStyleInfo.Default.FocusedBackground);
            control.FocusedForeground = (renderStyle.UpDownEdit.HasFocusedForeground ? renderStyle.UpDownEdit.FocusedForeground : GridUpDownEditStyleInfo.Default.FocusedForeground);
            control.FocusedBorderBrush = (renderStyle.UpDownEdit.HasFocusedBorderBrush ? renderStyle.UpDownEdit.FocusedBorderBrush : GridUpDownEditStyleInfo.Default.FocusedBorderBrush);
            // Step, MaxValue and MinValue are written only when the style sets them; otherwise the
            // control keeps whatever it already holds.
            if (renderStyle.UpDownEdit.HasStep)
            {
                control.Step = renderStyle.UpDownEdit.Step;
            }
            if (renderStyle.UpDownEdit.HasMaxValue)
            {
                control.MaxValue = renderStyle.UpDownEdit.MaxValue;
            }
            if (renderStyle.UpDownEdit.HasMinValue)
            {
                control.MinValue = renderStyle.UpDownEdit.MinValue;
            }
            // Animation speed falls back to 0.1 when the style does not set one.
            control.AnimationSpeed = (renderStyle.UpDownEdit.HasAnimationSpeed ? renderStyle.UpDownEdit.AnimationSpeed : 0.1);
            control.UpDown = false;
            // GetValue uses double.MinValue as its "no number" marker. That value clears the
            // control and sets UpDown, and a cell that really holds double.MinValue is treated the
            // same way.
            double num = GetValue(renderStyle);
            if (num == double.MinValue)
            {
                control.UpDown = true;
                control.Value = default(double?);
                control.Text = string.Empty;
            }
            else
            {
                control.Value = num;
            }
            // Background and foreground are fixed to white and black here, regardless of the
            // style.
            control.Background = Brushes.White;
            control.Foreground = Brushes.Black;
            if (renderStyle.FlowDirection == FlowDirection.RightToLeft)
            {
                control.FlowDirection = renderStyle.FlowDirection;
                // The matrix negates x and shifts by the control's width, so the mirrored control
                // stays within its original horizontal span.
                control.LayoutTransform = new MatrixTransform(-1.0, 0, 0, 1.0, control.Width, 0);
            }
            else
            {
                control.LayoutTransform = Transform.Identity;
            }
            AttachSelectionHandler(control);
        }

        /// <summary>
        /// Parses the displayed text with double.TryParse's default styles and the current culture,
        /// not the style's number format. For example, "12.5" gives 12.5, while "" or "abc" give
        /// double.MinValue.
        /// </summary>
        private double GetValue(GridRenderStyleInfo style)
        {
            double result = double.MinValue;
            object obj = GetResultDisplayElementFromStyle(style);
            if (obj != null && obj.ToString() != string.Empty)
            {
                if (!double.TryParse(obj.ToString(), out result))
                {
                    result = double.MinValue;
                }
            }
            return result;
        }

        /// <summary>
        /// After the base reset, the control value is reloaded from the cell's display value so
        /// that later draws and bindings use the stored text.
        /// </summary>
        protected override void ResetControlValue()
        {
            base.ResetControlValue();
            ControlValue = GetCellDisplayValue();
        }

        /// <summary>
        /// Typing on a cell that is not being edited opens the editor and begins editing; the input
        /// is not passed to the base.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            if (!CurrentCell.IsEditing)
            {
                CurrentCell.ShowEditor();
                CurrentCell.BeginEdit(true);
            }
        }

        protected override void RefreshEditor()
        {
            UpdateBindingValue();
        }

        /// <summary>
        /// Syncs the control first, then clears the dirty flag only if the current cell has left
        /// edit mode.
        /// </summary>
        protected override void HandleStateChange()
        {
            UpdateBindingValue();
            if (HasCurrentCellState)
            {
                if (!CurrentCell.IsEditing)
                {
                    ResetDirtyState();
                }
            }
        }

        /// <summary>
        /// Focus requests only mark the cell as hovered, both here and on load, rather than moving
        /// keyboard focus into the control.
        /// </summary>
        protected override void RequestCellFocus()
        {
            GridControl.SetCurrentCellHover(CellRowColumnIndex);
        }

        protected override void RequestCellFocusOnLoad()
        {
            GridControl.SetCurrentCellHover(CellRowColumnIndex);
        }

        /// <summary>
        /// Without a live control, only the hover is set. Otherwise ControlValue is parsed with the
        /// style's format, and null or unparsable text sets the control to 0.0. For example, a null
        /// ControlValue becomes "" and then 0.
        /// </summary>
        private void UpdateBindingValue()
        {
            if (CurrentCellUIElement == null)
            {
                GridControl.SetCurrentCellHover(CellRowColumnIndex);
                return;
            }
            double value = 0.0;
            GridRenderStyleInfo currentStyle = CurrentStyle;
            NumberFormatInfo numberFormatInfo = (!currentStyle.HasNumberFormat) ? currentStyle.GetDefaultStyle(false).NumberFormat : currentStyle.NumberFormat;
            object controlValue = ControlValue;
            string s = controlValue?.ToString() ?? string.Empty;
            if (double.TryParse(s, NumberStyles.Number, numberFormatInfo, out value))
            {
                CurrentCellUIElement.Value = value;
            }
            else
            {
                CurrentCellUIElement.Value = 0.0;
            }
        }

        /// <summary>
        /// Returns the control's nullable double, so an empty control yields null rather than 0.
        /// </summary>
        internal override object GetStyleCellValue(SprUpDown control)
        {
            return control.Value;
        }

        /// <summary>
        /// OnValueChanged is registered only between this call and the next DetachSelectionHandler.
        /// Attaching also removes the right-button handler that DetachSelectionHandler adds.
        /// </summary>
        internal override void AttachSelectionHandler(SprUpDown control)
        {
            base.AttachSelectionHandler(control);
            control.AddValueChangedCallback(new PropertyChangedCallback(OnValueChanged));
            control.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnGridEditorMouseRightButtonUp));
        }

        internal override void DetachSelectionHandler(SprUpDown control)
        {
            base.DetachSelectionHandler(control);
            control.RemoveValueChangedCallback(new PropertyChangedCallback(OnValueChanged));
            // The last argument, true, makes the handler run even for right-button events already
            // marked handled by inner elements.
            control.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnGridEditorMouseRightButtonUp), true);
        }

        private void OnGridEditorMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops the editor's context menu when the model disables
            // editor context menus.
            if (GridControl.Model.DisableEditorsContextMenu)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Re-arranges the cell only when no arrange is already running. It also requires that the
        /// linked-sheet check passes, that the current cell is not ending its edit and that the new
        /// value is not empty.
        /// </summary>
        private void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SprUpDown sprUpDown = (SprUpDown)obj;
            if (!base.IsInArrange)
            {
                if (CheckLinkWorkSheetClosed(sprUpDown))
                {
                    if (!base.CurrentCell.IsInEndEdit)
                    {
                        if (!IsEmptyValue(sprUpDown.Value))
                        {
                            ArrangeCellElement();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats with the current culture's default ToString, not the style's number format used
        /// when painting.
        /// </summary>
        internal override string GetElementText(SprUpDown control)
        {
            double? value = control.Value;
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return control.Value.ToString();
        }

        protected override bool HandleKeyDown(KeyEventArgs e)
        {
            // Ctrl combinations are claimed with true only while the cell is not editing; during
            // editing they go on to the key switch.
            bool controlPressed = ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0);
            bool shiftPressed = ((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0);
            if (controlPressed && !CurrentCell.IsEditing)
            {
                return true;
            }
            DoubleTextBox doubleTextBox;
            Key key = e.Key;
            switch (key)
            {
                case Key.Tab:
                    return true;
                case Key.Return:
                    // Shift+Enter skips the special handling and reaches the base handler.
                    if (shiftPressed)
                    {
                        break;
                    }
                    if (CurrentStyle != null)
                    {
                        ISpreadCellRenderer renderer = CurrentCell.Renderer;
                        if (renderer != null)
                        {
                            SpreadDataStyleInfo spreadDataStyleInfo = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                            if (spreadDataStyleInfo != null)
                            {
                                // The key is marked handled except for an add-new-record cell that
                                // is already editing. EndEdit runs in every case.
                                if (spreadDataStyleInfo.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell)
                                {
                                    e.Handled = true;
                                }
                                else if (!CurrentCell.IsEditing)
                                {
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                    CurrentCell.EndEdit();
                    return true;
                case Key.End:
                // Home and End return true only outside edit mode.
                case Key.Home:
                    return !CurrentCell.IsEditing;
                case Key.Left:
                    if (!CurrentCell.IsEditing)
                    {
                        return true;
                    }
                    if (shiftPressed)
                    {
                        return false;
                    }
                    // While editing without Shift, the caret decides the result. At position 0
                    // with no selection, the key is handled and true is returned. With the whole
                    // text selected, the caret collapses to 0 and false is returned. Any other
                    // state returns false.
                    doubleTextBox = DependencyObjectExtensions.EnumerateDescendants<DoubleTextBox>(CurrentCellUIElement).Where(t => IsValueTextBox(t)).FirstOrDefault();
                    if (doubleTextBox == null)
                    {
                        return false;
                    }
                    if (doubleTextBox.GetCaretIndex() == 0 && doubleTextBox.SelectionLength == 0)
                    {
                        e.Handled = true;
                        return true;
                    }
                    if (doubleTextBox.SelectionLength != doubleTextBox.Text.Length)
                    {
                        return false;
                    }
                    doubleTextBox.SetCaretIndex(0);
                    e.Handled = true;
                    return false;
                case Key.Up:
                case Key.Down:
                    return !CurrentCell.IsEditing;
                case Key.Right:
                    if (!CurrentCell.IsEditing)
                    {
                        return true;
                    }
                    if (shiftPressed)
                    {
                        return false;
                    }
                    // This case looks up the text box with IsInputTextBox, unlike the Left case.
                    // With the caret at 0 and no selection it returns false, and with everything
                    // selected it moves the caret to the end. Otherwise it returns true only at
                    // the end: for "12.5", caret 4 gives true and caret 2 gives false.
                    doubleTextBox = DependencyObjectExtensions.EnumerateDescendants<DoubleTextBox>(CurrentCellUIElement).Where(t => IsInputTextBox(t)).FirstOrDefault();
                    if (doubleTextBox == null)
                    {
                        return false;
                    }
                    if (doubleTextBox.GetCaretIndex() == 0 && doubleTextBox.SelectionLength == 0)
                    {
                        return false;
                    }
                    if (doubleTextBox.SelectionLength == doubleTextBox.Text.Length)
                    {
                        doubleTextBox.SetCaretIndex(doubleTextBox.Text.Length);
                        e.Handled = true;
                        return false;
                    }
                    return doubleTextBox.GetCaretIndex() == doubleTextBox.Text.Length;
                case Key.F2:
                    // F2 begins editing and returns false.
                    CurrentCell.BeginEdit(true);
                    return false;
            }
            return base.HandleKeyDown(e);
        }

        public override void HandleMouseDown(int rowIndex, int columnIndex, MouseControllerEventArgs e)
        {
            // A successful activation starts editing at once unless the DblClickOnCell flag is set
            // in the activation behavior.
            if (CurrentCell.Activate(rowIndex, columnIndex))
            {
                if (!CurrentCell.IsEditing)
                {
                    if ((GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
                    {
                        CurrentCell.BeginEdit(true);
                    }
                }
            }
            if (CurrentCellUIElement != null)
            {
                // Keyboard focus moves into the control only when the behavior is exactly
                // ClickOnCell, not a combination including it.
                if (GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.ClickOnCell)
                {
                    CurrentCellUIElement.Focus();
                }
            }
            base.HandleMouseDown(rowIndex, columnIndex, e);
        }

        /// <summary>
        /// A null box is never matched. Otherwise the box's Name is compared with a fixed string
        /// from the helper, and IsInputTextBox below works the same way.
        /// </summary>
        private static bool IsValueTextBox(DoubleTextBox textBox)
        {
            if (textBox != null)
            {
                return textBox.Name == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 2);
            }
            return false;
        }

        private static bool IsInputTextBox(DoubleTextBox textBox)
        {
            return textBox != null && textBox.Name == XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", 11);
        }
    }
}
