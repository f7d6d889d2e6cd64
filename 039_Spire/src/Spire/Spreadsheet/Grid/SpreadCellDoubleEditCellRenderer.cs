/*
 * Paints and edits numeric grid cells through a DoubleTextBox editor. When a cell has no live
 * editor, DrawCellContent draws its text directly and switches to the negative foreground for
 * values below zero. RefreshCellStyle and ArrangeCellEditor copy margins, number format, null
 * handling and validation settings from the style onto a possibly recycled editor. GetValue turns
 * the cell's edit value into a double and uses double.MinValue as a "not a number" marker, which
 * every caller checks before assigning. For arrow keys, a preview handler records the selection
 * and the later key-down handler compares against it to decide whether the grid should move to
 * another cell.
 */
using Spire.Spreadsheet.Cells;
using Spire.Windows.Controls;
using Spire.Spreadsheet.Scroll;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellDoubleEditCellRenderer : GridVirtualizingCellRenderer<DoubleTextBox>
    {
        /// <summary>
        /// Selection recorded by ControlPreviewKeyDown before the editor handles an arrow key;
        /// ControlKeyDown compares against it afterwards.
        /// </summary>
        private int m_lastSelectionStart;
        private int m_lastSelectionLength;
        private int m_restoreSelectionLength;
        /// <summary>
        /// -1 means there is no selection to restore; any other start, with the length above, is
        /// reapplied by ArrangeCellElement.
        /// </summary>
        private int m_restoreSelectionStart = -1;

        public SpreadCellDoubleEditCellRenderer()
        {
            this.SupportsRenderOptimization = true;
            this.AllowRecycle = true;
            this.IsControlTextShown = false;
            this.IsFocusable = true;
            this.AllowKeepAliveOnlyCurrentCell = true;
        }

        /// <summary>
        /// Draws the cell as text when no editor element is hosted; a cell that has UI elements
        /// shows its content through them instead.
        /// </summary>
        protected override void DrawCellContent(DrawingContext dc, RenderCellArgs e, GridRenderStyleInfo style)
        {
            if (e.CellUIElements != null)
            {
                return;
            }

            Thickness padding = style.TextMargins.ToThickness();

            // Only one extra margin is added: image margins take precedence, and error-icon
            // margins apply only when there is no image.
            if (style.HasImageIndex)
            {
                padding = style.AddImageMargins(padding, e.CellRect.Size);
            }
            else
            {
                padding = style.ErrorInfo.AddErrorIconMargins(padding, e.CellRect.Size);
            }

            Rect clipBounds = e.GetTextRect(e.CellRect, padding);
            // Keeps at least 2 units of horizontal padding, so a margin of 0 becomes 2 while a
            // margin of 5 stays 5.
            padding.Left = Math.Max(padding.Left, 2);
            padding.Right = Math.Max(padding.Right, 2);
            clipBounds = e.GetTextRect(e.CellRect, padding);

            // An empty text rectangle means the cell is too small for text, so nothing is drawn.
            if (clipBounds.IsEmpty)
            {
                return;
            }

            string text = string.Empty;

            // For the current cell with pending editor text, that text is drawn in place of the
            // stored display text.
            if (IsCurrentCellStyle(style) && HasControlText)
            {
                text = ControlText;
            }
            else
            {
                text = GetDisplayText(style);
            }

            double value = 0;

            // NumberStyles.Currency permits currency symbols, group separators and parentheses, so
            // with the cell's format a value such as "(5)" parses as -5 and takes the negative
            // colour.
            if (style.CellValue != null
                && double.TryParse(style.CellValue.ToString(), System.Globalization.NumberStyles.Currency, style.NumberFormat, out value)
                && value < 0)
            {
                // Writes into the style's Foreground; without a negative foreground the colour
                // stays as it was.
                style.Foreground = style.HasNegativeForeground ? style.NegativeForeground : style.Foreground;
            }

            GridTextBoxPaint.PaintText(dc, clipBounds, text, style);
        }

        /// <summary>
        /// A numeric edit value is loaded as a double; otherwise the raw CellValue is passed
        /// through so non-numeric content reaches the editor unchanged.
        /// </summary>
        protected override void LoadControlValue()
        {
            base.LoadControlValue();

            var value = GetValue(CurrentStyle);

            if (value != double.MinValue)
            {
                this.ControlValue = value;
            }
            else
            {
                var currentValue = CurrentStyle.CellValue;
                this.ControlValue = currentValue;
            }
        }

        /// <summary>
        /// Returns the edit value as a double, or double.MinValue when it is null, empty or
        /// unparsable. The parse uses the current culture, so "12.5" gives 12.5 only where '.' is
        /// the decimal separator. A cell actually holding double.MinValue cannot be told apart from
        /// the marker.
        /// </summary>
        private double GetValue(GridRenderStyleInfo style)
        {
            double result = double.MinValue;
            var value = GetEditValue(style);
            if ((value != null) && (value.ToString() != string.Empty))
            {
                // On a failed parse TryParse sets result to 0, so the marker is put back and text
                // such as "abc" yields double.MinValue.
                if (!double.TryParse(value.ToString(), out result))
                {
                    result = double.MinValue;
                }
            }

            return result;
        }

        /// <summary>
        /// Handlers are detached first so the Value and Text assignments below do not raise
        /// ControlValueChanged and write back into the cell; they are reattached as the last step.
        /// </summary>
        internal override void RefreshCellStyle(DoubleTextBox cellUI, GridRenderStyleInfo style)
        {
            base.RefreshCellStyle(cellUI, style);
            DetachSelectionHandler(cellUI);

            Thickness textMargin = style.TextMargins.ToThickness();

            // Shrinks each horizontal margin by 2 and clamps at zero, for example 5 becomes 3 and
            // 1 becomes 0.
            textMargin.Left = Math.Max(0, textMargin.Left - 2);
            textMargin.Right = Math.Max(0, textMargin.Right - 2);

            if (style.HasImageIndex)
            {
                textMargin = style.AddImageMargins(textMargin, style.GridControl);
            }
            else
            {
                textMargin = style.ErrorInfo.AddErrorIconMargins(textMargin, style.GridControl, style.CellRowColumnIndex);
            }

            cellUI.Padding = textMargin;
            cellUI.BorderThickness = new Thickness(0);

            double value = GetValue(style);

            GridDoubleEditStyleInfo doubleEditStyle = style.DoubleEdit;

            cellUI.UseNullOption = doubleEditStyle.UseNullOption;

            if (value != double.MinValue)
            {
                cellUI.Value = value;
            }
            else
            {
                // Non-numeric content forces the null option on so the editor can show empty text,
                // even when the style disables null values.
                cellUI.UseNullOption = true;
                cellUI.Value = null;
                cellUI.Text = string.Empty;
            }

            // Uses CurrentStyle's NumberFormat when the given style has a number format, otherwise
            // CurrentStyle's valid default format.
            System.Globalization.NumberFormatInfo formatInfo =
                    style.HasNumberFormat ? CurrentStyle.NumberFormat : CurrentStyle.GetValidNumberFormat(false).NumberFormat;

            cellUI.NumberGroupSeparator = formatInfo.NumberGroupSeparator;
            // Group sizes are copied into a new Int32Collection for the editor.
            cellUI.NumberGroupSizes = new Int32Collection(formatInfo.NumberGroupSizes.ToList());
            cellUI.NumberDecimalDigits = formatInfo.NumberDecimalDigits;
            cellUI.NumberDecimalSeparator = formatInfo.NumberDecimalSeparator;

            cellUI.IsDataValidation = false;
            // Editor colours are fixed to white on black rather than taken from the style.
            cellUI.Background = Brushes.White;
            cellUI.Foreground = Brushes.Black;
            cellUI.NullValue = doubleEditStyle.NullValue;

            if (doubleEditStyle.HasIsScrollingOnCircle)
            {
                cellUI.IsScrollingOnCircle = doubleEditStyle.IsScrollingOnCircle;
            }
            else
            {
                cellUI.IsScrollingOnCircle = cellUI.IsScrollingOnCircle;
            }

            if (style.FlowDirection == FlowDirection.RightToLeft)
            {
                cellUI.FlowDirection = style.FlowDirection;
                cellUI.TextWrapping = TextWrapping.NoWrap;
                // The matrix mirrors horizontally across the editor's width, mapping x to Width −
                // x; with Width 80, x = 10 lands at 70.
                cellUI.LayoutTransform = new MatrixTransform(-1, 0, 0, 1, cellUI.Width, 0);
            }
            else
            {
                cellUI.LayoutTransform = Transform.Identity;
            }

            AttachSelectionHandler(cellUI);
        }

        /// <summary>
        /// Runs on each arrange of the editor. It takes the style's own NumberFormat when that
        /// differs from CurrentStyle's valid default, otherwise the default, then applies the
        /// validation settings.
        /// </summary>
        protected override void ArrangeCellEditor(ArrangeCellArgs args, DoubleTextBox cellUI, GridRenderStyleInfo style)
        {
            base.ArrangeCellEditor(args, cellUI, style);

            GridDoubleEditStyleInfo doubleEditStyle = style.DoubleEdit;

            System.Globalization.NumberFormatInfo formatInfo =
                    style.NumberFormat != null && style.NumberFormat != CurrentStyle.GetValidNumberFormat(false).NumberFormat ? style.NumberFormat : CurrentStyle.GetValidNumberFormat(false).NumberFormat;

            if (formatInfo != null)
            {
                cellUI.NumberGroupSeparator = formatInfo.NumberGroupSeparator;
                cellUI.NumberGroupSizes = new Int32Collection(formatInfo.NumberGroupSizes.ToList());
                cellUI.NumberDecimalDigits = formatInfo.NumberDecimalDigits;
                cellUI.NumberDecimalSeparator = formatInfo.NumberDecimalSeparator;
            }

            // A validation mode is copied only when the style sets one; otherwise the editor keeps
            // its current mode.
            cellUI.MinValidation = doubleEditStyle.HasMinValidation ? doubleEditStyle.MinValidation : cellUI.MinValidation;
            cellUI.MaxValidation = doubleEditStyle.HasMaxValidation ? doubleEditStyle.MaxValidation : cellUI.MaxValidation;

            // Min and max values are copied only when a validation mode is set on the control.
            if (cellUI.MinValidation != MinValidation.None)
            {
                cellUI.MinValue = doubleEditStyle.HasMinValue ? doubleEditStyle.MinValue : cellUI.MinValue;
            }

            if (cellUI.MaxValidation != MaxValidation.None)
            {
                cellUI.MaxValue = doubleEditStyle.HasMaxValue ? doubleEditStyle.MaxValue : cellUI.MaxValue;
            }
        }

        /// <summary>
        /// Without an editor element the cell is just redrawn. With one, the editor value is
        /// replaced only when both values are non-null and differ, so a null cell value never
        /// clears the editor.
        /// </summary>
        protected override void ReadCellValueIntoControl()
        {
            if (CurrentCellUIElement == null)
            {
                this.GridControl.InvalidateCell(CellRowColumnIndex);
                return;
            }

            GridRenderStyleInfo style = CurrentStyle;
            if ((style.CellValue != null) && (ControlValue != null) && (!style.CellValue.Equals(ControlValue)))
            {
                ControlValue = style.CellValue;
            }
        }

        protected override void ActivateCurrentCell()
        {
            SetupCurrentCellControl();

            // In Excel-like current-cell mode the edit control is also initialised as soon as the
            // cell becomes current.
            if (CurrentCell.Grid.Model.Options.ExcelLikeCurrentCell)
            {
                InitEditControl();
            }
        }

        protected override void InvalidateCurrentCell()
        {
            this.GridControl.InvalidateCell(CellRowColumnIndex);
        }

        /// <summary>
        /// Redraws the cell and, if an editor exists, moves its caret to the start of the text.
        /// </summary>
        protected override void ResetEditorCaret()
        {
            this.GridControl.InvalidateCell(CellRowColumnIndex);

            if (CurrentCellUIElement != null)
            {
                CurrentCellUIElement.CaretIndex = 0;
            }
        }

        /// <summary>
        /// Typing into a cell that is not editing scrolls it into view and starts editing; once
        /// editing has begun, input is left to the editor.
        /// </summary>
        protected override void HandleTextInput(TextCompositionEventArgs e)
        {
            if (CurrentCell.IsEditing)
            {
                return;
            }

            CurrentCell.ScrollInView();
            CurrentCell.BeginEdit(true);

            // Replaces the whole text with the typed character when, after BeginEdit, all of the
            // text is selected. In any other selection state the editor handles the typed
            // character itself.
            if ((CurrentCellUIElement != null) && (CurrentCellUIElement.SelectionLength == CurrentCellUIElement.Text.Length))
            {
                CurrentCellUIElement.Text = e.Text;
            }
        }

        /// <summary>
        /// Pushes only numeric values into the editor; for non-numeric content the editor's current
        /// value is left alone.
        /// </summary>
        private void SetupCurrentCellControl()
        {
            GridRenderStyleInfo style = CurrentStyle;

            if (style != null)
            {
                double value = GetValue(style);

                if ((value != double.MinValue) && (CurrentCellUIElement != null))
                {
                    CurrentCellUIElement.Value = value;
                }
            }

            // Read-only state is copied to the editor only when the grid allows text selection in
            // read-only cells.
            if ((CurrentCellUIElement != null) && (this.GridControl.Model.Options.AllowTextSelectionOnReadOnly))
            {
                CurrentCellUIElement.IsReadOnly = style.ReadOnly;
            }
        }

        /// <summary>
        /// After the base arrange, reapplies a saved selection when one is recorded.
        /// ControlValueChanged also calls this when ApplyControlValue returns false.
        /// </summary>
        public override void ArrangeCellElement()
        {
            base.ArrangeCellElement();

            if (this.m_restoreSelectionStart != -1)
            {
                if (CurrentCellUIElement != null)
                {
                    CurrentCellUIElement.SelectionStart = this.m_restoreSelectionStart;
                    CurrentCellUIElement.SelectionLength = this.m_restoreSelectionLength;
                }
            }
        }

        internal override object GetStyleCellValue(DoubleTextBox cellUI)
        {
            return cellUI.Value;
        }

        internal override string GetElementText(DoubleTextBox cellUI)
        {
            // Value is a nullable double, so a null value yields an empty string.
            return cellUI.Value.ToString();
        }

        /// <summary>
        /// Passing true registers the handlers for already-handled events too, so they still run
        /// when the editor marks a key handled. DetachSelectionHandler removes the same set.
        /// </summary>
        internal override void AttachSelectionHandler(DoubleTextBox cellUI)
        {
            base.AttachSelectionHandler(cellUI);

            cellUI.AddValueChanged(ControlValueChanged);
            cellUI.AddHandler(UIElement.PreviewKeyDownEvent, (KeyEventHandler)ControlPreviewKeyDown, true);
            cellUI.AddHandler(UIElement.KeyDownEvent, (KeyEventHandler)ControlKeyDown, true);
            cellUI.AddHandler(UIElement.MouseRightButtonUpEvent,(MouseButtonEventHandler)CellUI_MouseRightButtonUp,true);
        }

        private void CellUI_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the right-button release handled is how the editor's context menu is
            // suppressed when the model disables it.
            if (this.GridControl.Model.DisableEditorsContextMenu)
            {
                e.Handled = true;
            }
        }

        internal override void DetachSelectionHandler(DoubleTextBox cellUI)
        {
            base.DetachSelectionHandler(cellUI);

            cellUI.RemoveValueChanged(ControlValueChanged);
            cellUI.RemoveHandler(UIElement.KeyDownEvent, (KeyEventHandler)ControlKeyDown);
            cellUI.RemoveHandler(UIElement.PreviewKeyDownEvent, (KeyEventHandler)ControlPreviewKeyDown);
            cellUI.RemoveHandler(UIElement.MouseRightButtonUpEvent, (MouseButtonEventHandler)CellUI_MouseRightButtonUp);
        }

        private void ControlValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs dpcea)
        {
            DoubleTextBox cellUI = (DoubleTextBox)d;

            // Ignores changes made during arrange, from editors other than the current cell's, or
            // while an edit is ending.
            if (IsInArrange ||
                    (!IsCurrentCellUIElement(cellUI)) ||
                    (CurrentCell.IsInEndEdit))
            {
                return;
            }

            // A cleared value becomes NullValue when the null option is on, otherwise 0. The
            // assignment raises this handler again with the replacement value.
            if (!cellUI.Value.HasValue && cellUI.UseNullOption)
            {
                cellUI.Value = cellUI.NullValue;
            }
            else if (!cellUI.Value.HasValue)
            {
                cellUI.Value = 0d;
            }

            // When ApplyControlValue returns false, the element is arranged again.
            if (!ApplyControlValue(cellUI.Value))
            {
                ArrangeCellElement();
            }
        }

        private void ControlPreviewKeyDown(object sender, KeyEventArgs e)
        {
            DoubleTextBox cellUI = (DoubleTextBox)sender;

            switch (e.Key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    this.m_lastSelectionLength = cellUI.SelectionLength;
                    this.m_lastSelectionStart = cellUI.SelectionStart;
                    break;
            }
        }

        /// <summary>
        /// Runs after the editor has processed the key. If the selection is unchanged and Shift is
        /// up, the caret could not move. For example, with text "12.5", the caret at 4 and nothing
        /// selected, Right leaves start 4 and length 0, so the grid moves the current cell instead.
        /// </summary>
        private void ControlKeyDown(object sender, KeyEventArgs e)
        {
            DoubleTextBox cellUI = (DoubleTextBox)sender;

            bool shift = ((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0);

            switch (e.Key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    if ((this.m_lastSelectionStart == cellUI.SelectionStart) &&
                        (this.m_lastSelectionLength == cellUI.SelectionLength) &&
                        (shift == false))
                    {
                        GridControl.MoveCurrentCellWithArrowKey(e);
                    }
                    break;
            }
        }

        protected override void SelectAllOnActivate()
        {
            // ActivateCurrentCellBehavior is a flag set. With SelectAll, all text is selected;
            // otherwise the caret goes to the end and the editor takes focus.
            if ((this.GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.SelectAll) != 0)
            {
                CurrentCellUIElement.SelectAll();
            }
            else
            {
                CurrentCellUIElement.Select(CurrentCellUIElement.Text.Length, 0);
                CurrentCellUIElement.Focus();
            }
        }

        /// <summary>
        /// Handles keys this editor treats specially, returning early for them; any other key,
        /// Shift+Enter, and F2 without a full selection fall through to the base handler.
        /// </summary>
        protected override bool HandleKeyDown(KeyEventArgs e)
        {

            bool control = ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0);
            bool shift = ((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0);

            // Ctrl combinations on a cell that is not editing return true without reaching the
            // base handler.
            if (control && !CurrentCell.IsEditing)
            {
                return true;
            }

            DoubleTextBox cellUI;

            Key key = e.Key;
            switch (key)
            {
                // Backspace and Delete start editing and return false, so the key itself is still
                // processed.
                case Key.Back:
                case Key.Delete:
                    CurrentCell.BeginEdit(true);
                    return false;
                case Key.Tab:
                    return true;
                case Key.Enter:
                    if (shift)
                    {
                        break;
                    }

                    // Enter ends the edit. The key is marked handled unless the cell is an
                    // add-new-record cell that is being edited.
                    if (CurrentStyle != null)
                    {
                        ISpreadCellRenderer renderer = CurrentCell.Renderer;
                        if (renderer != null)
                        {
                            SpreadDataStyleInfo style = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                            if (style != null)
                            {
                                if (style.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell
                                    || !CurrentCell.IsEditing)
                                {
                                    e.Handled = true;
                                }
                            }
                        }
                    }

                    CurrentCell.EndEdit();
                    return true;

                case Key.Home:
                case Key.End:
                    // Home and End return true only when the cell is not editing.
                    return !CurrentCell.IsEditing;

                case Key.Left:
                    if (!CurrentCell.IsEditing)
                    {
                        return true;
                    }

                    if (shift)
                    {
                        return false;
                    }

                    cellUI = CurrentCellUIElement;
                    if (cellUI == null)
                    {
                        return true;
                    }

                    // With the caret at 0 and no selection, Left is marked handled and returns
                    // true. With everything selected, it collapses the caret to the start.
                    if (cellUI.CaretIndex == 0 && cellUI.SelectionLength == 0)
                    {
                        e.Handled = true;
                        return true;
                    }

                    if (cellUI.SelectionLength == cellUI.Text.Length)
                    {
                        cellUI.CaretIndex = 0;
                        e.Handled = true;
                    }
                    return false;

                case Key.Right:
                    if (!CurrentCell.IsEditing)
                    {
                        return true;
                    }

                    if (shift)
                    {
                        return false;
                    }

                    cellUI = CurrentCellUIElement;
                    if (cellUI == null)
                    {
                        return true;
                    }

                    // Right at position 0 with no selection returns false. A full selection
                    // collapses to the end. Otherwise it returns true only when the caret is
                    // already at the end of the text.
                    if (cellUI.CaretIndex == 0 && cellUI.SelectionLength == 0)
                    {
                        return false;
                    }

                    if (cellUI.SelectionLength == cellUI.Text.Length)
                    {
                        cellUI.CaretIndex = cellUI.Text.Length;
                        e.Handled = true;
                        return false;
                    }
                    return cellUI.CaretIndex == cellUI.Text.Length;

                case Key.Up:
                case Key.Down:
                    if (!CurrentCell.IsEditing)
                    {
                        return true;
                    }

                    cellUI = CurrentCellUIElement;
                    if (cellUI == null)
                    {
                        return true;
                    }

                    // Up and Down return false when the editor scrolls on circle, since the editor
                    // uses those keys then; otherwise they return true.
                    return !cellUI.IsScrollingOnCircle;

                case Key.F2:
                    cellUI = CurrentCellUIElement;

                    if (cellUI != null && CurrentCell.IsEditing)
                    {
                        // F2 while everything is selected collapses the caret to the end of the
                        // text.
                        if (cellUI.SelectionLength == cellUI.Text.Length)
                        {
                            cellUI.CaretIndex = cellUI.Text.Length;
                            e.Handled = true;
                            return false;
                        }
                    }

                    break;
            }

            return base.HandleKeyDown(e);
        }

        public override void HandleMouseDown(int rowIndex, int columnIndex, MouseControllerEventArgs e)
        {
            // A click on the current cell that is not editing starts editing, unless activation
            // requires a double click.
            if (CurrentCell.IsCurrentCell(rowIndex, columnIndex) && !CurrentCell.IsEditing)
            {
                if ((this.GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
                {
                    CurrentCell.BeginEdit(true);
                }
            }

            // This compares for equality, not a flag test, so the caret moves to the end and the
            // editor takes focus only when ClickOnCell is the sole behaviour set.
            if ((CurrentCellUIElement != null)
                && (this.GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.ClickOnCell))
            {
                CurrentCellUIElement.Select(CurrentCellUIElement.Text.Length, 0);
                CurrentCellUIElement.Focus();
            }

            base.HandleMouseDown(rowIndex, columnIndex, e);
        }
    }
}
