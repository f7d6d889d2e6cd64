/*
 * Renders and edits currency cells in a spreadsheet grid. When a cell has no live element, its
 * text is painted directly; otherwise a CurrencyTextBox edits it. Cell values pass through
 * ConvertStringToDecimal, which yields a decimal or the decimal.MinValue sentinel, and
 * LoadControlValue, RefreshCellStyle and SetCellControlValue branch on that sentinel.
 * RefreshCellStyle copies margins, currency formatting and null options onto the editor between
 * detaching and reattaching its handlers. Arrow keys are handled in two stages: OnPreviewKeyDown
 * records the selection before the editor acts, OnKeyDown compares it afterwards, and
 * HandleKeyDown settles each key for the grid.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.Controls;
using System.Globalization;
using Spire.Spreadsheet.Data;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellCurrencyEditCellRenderer : GridVirtualizingCellRenderer<CurrencyTextBox>
    {
        /// <summary>
        /// Recycled editors are reused across cells, and only the current cell's element is kept
        /// alive; the rest are painted by PaintCell.
        /// </summary>
        public SpreadCellCurrencyEditCellRenderer()
        {
            SupportsRenderOptimization = true;
            AllowRecycle = true;
            IsModifiable = true;
            IsFocusable = true;
            AllowKeepAliveOnlyCurrentCell = true;
        }

        /// <summary>
        /// Only paints when no live element hosts the cell; if e.CellUIElements is set, that
        /// element draws itself and nothing is painted here.
        /// </summary>
        protected override void PaintCell(DrawingContext dc, RenderCellArgs e, GridRenderStyleInfo style)
        {
            if (e.CellUIElements != null)
            {
                return;
            }

            Thickness m = style.TextMargins.ToThickness();
            // Image margins take precedence; error margins are added only for cells without an
            // image index.
            if (style.HasImageIndex)
            {
                m = style.AddImageMargins(m, e.CellRect.Size);
            }
            else
            {
                m = style.ErrorInfo.AddErrorMargins(m, e.CellRect.Size);
            }
            // Painted text keeps at least 2 units on each side, while RefreshCellStyle reduces the
            // editor's padding by the same 2, so change the two together.
            m.Left = Math.Max(m.Left, 2.0);
            m.Right = Math.Max(m.Right, 2.0);

            Rect r = e.ApplyMargins(e.CellRect, m);
            string s = string.Empty;

            if (!r.IsEmpty)
            {
                // The current cell shows the text the user has typed into the control, if any;
                // every other cell shows its formatted display text.
                if (!IsCurrentCell(style) || !HasControlText)
                {
                    s = GetDisplayText(style);
                }
                else
                {
                    s = ControlText;
                }

                decimal result=0;
                // Parsing uses NumberStyles.Currency with the style's own format, so the symbol,
                // group separators and parentheses are accepted; a value such as -12.50 parses as
                // negative and switches the colour.
                if (style.CellValue != null && decimal.TryParse(style.CellValue.ToString(), NumberStyles.Currency, style.NumberFormat, out result))
                {
                    if(result<0)
                    {
                        // Assigns to the style object itself, and only when a NegativeForeground
                        // is set; otherwise the foreground is left as it was.
                        style.Foreground = style.HasNegativeForeground ? style.NegativeForeground : style.Foreground;
                    }
                }
                GridTextBoxPaint.PaintText(dc, r, s, style);
            }
        }

        /// <summary>
        /// Prefers the parsed decimal; when the bind value is empty or unparseable, the raw
        /// CellValue is used instead, so ControlValue is not always a decimal.
        /// </summary>
        protected override void LoadControlValue()
        {
            base.LoadControlValue();
            decimal decimalValue = ConvertStringToDecimal(CurrentStyle);
            if(decimalValue!=decimal.MinValue)
            {
                ControlValue = decimalValue;
            }
            else  
            {
                object value = CurrentStyle.CellValue;
                ControlValue = value;
            }
        }

        private decimal ConvertStringToDecimal(GridRenderStyleInfo style)
        {
            // decimal.MinValue is the "no value" sentinel that callers test for. An empty or null
            // bind value returns it unchanged, and so does unparseable text.
            decimal decima=decimal.MinValue;
            object value = GetCurrentBindValue(style);
            if(value!=null && value.ToString()!=string.Empty)
            {
                // This overload uses the current culture and NumberStyles.Number, so text carrying
                // a currency symbol, such as "$5", fails and yields the sentinel. A real value
                // equal to decimal.MinValue cannot be told apart from "no value".
                if (!decimal.TryParse(value.ToString(), out decima))
                {
                    decima = decimal.MinValue;
                }
            }
            return decima;
        }

        internal override void RefreshCellStyle(CurrencyTextBox cellElement, GridRenderStyleInfo style)
        {
            base.RefreshCellStyle(cellElement, style);

            // Handlers stay off while the properties below are written, so assigning Value,
            // including null, does not reach OnValueChanged, which can turn a null into 0. They
            // are reattached at the end.
            DetachSelectionHandler(cellElement);
            // Editor padding is the text margin less 2, floored at 0; a left margin of 5 gives
            // padding 3, and a margin of 1 gives 0.
            Thickness p = style.TextMargins.ToThickness();
            p.Left = Math.Max(0, p.Left - 2);
            p.Right = Math.Max(0, p.Right - 2);

            if (!style.HasImageIndex)
            {
                p = style.ErrorInfo.AddErrorMargins(p, style.GridControl, style.CellRowColumnIndex);
            }
            else
            {
                p = style.AddImageMargins(p, style.GridControl);
            }
            cellElement.Padding = p;
            cellElement.BorderThickness = new Thickness(0);

            NumberFormatInfo n;
            // An explicit NumberFormat on the style wins; otherwise the style's culture supplies
            // the currency rules.
            if (style.HasNumberFormat)
            {
                n = style.NumberFormat;
            }
            else
            {
                n = style.GetCultureInfo(false).NumberFormat;
            }
            GridCurrencyEditStyleInfo ceStyle = style.CurrencyEdit;
            cellElement.DecimalDigits = n.CurrencyDecimalDigits;
            cellElement.DecimalSeparator = n.CurrencyDecimalSeparator;
            cellElement.GroupSeparator = n.CurrencyGroupSeparator;
            // The group sizes are copied into a new Int32Collection built from the format's array.
            cellElement.GroupSizes = new Int32Collection(n.CurrencyGroupSizes.ToList());
            cellElement.PositivePattern = n.CurrencyPositivePattern;
            cellElement.CurrencySymbol = n.CurrencySymbol;
            cellElement.NegativePattern = n.CurrencyNegativePattern;
            // The editor's colours are fixed to white on black, whatever colours the style sets.
            cellElement.Background = Brushes.White;
            cellElement.Foreground = Brushes.Black;
            if (ceStyle.HasIsScrollingOnCircle)
            {
                cellElement.IsScrollingOnCircle = ceStyle.IsScrollingOnCircle;
            }
            else
            {
                // Self-assignment keeps the element's current setting when the style does not
                // specify one.
                cellElement.IsScrollingOnCircle = cellElement.IsScrollingOnCircle;
            }
            cellElement.UseNullOption = ceStyle.UseNullOption;
            cellElement.NullValue = ceStyle.NullValue;
            // An empty or unparseable bind value leaves the editor with a null Value rather than
            // 0.
            decimal currentValue = ConvertStringToDecimal(style);
            if (currentValue != decimal.MinValue)
            {
                cellElement.Value = currentValue;
            }
            else
            {
                cellElement.Value = null;
            }

            // Right-to-left cells are mirrored horizontally: the matrix scales x by -1 and shifts
            // by the element's Width. Wrapping is turned off.
            if (style.FlowDirection == FlowDirection.RightToLeft)
            {
                cellElement.FlowDirection = style.FlowDirection;
                cellElement.TextWrapping = TextWrapping.NoWrap;
                cellElement.LayoutTransform = new MatrixTransform(-1, 0, 0, 1, cellElement.Width, 0);
            }
            else
            {
                // Resets any mirror left over from a previous use of a recycled element.
                cellElement.LayoutTransform = Transform.Identity;
            }
            AttachSelectionHandler(cellElement);
        }

        /// <summary>
        /// With no editor present, the cell is repainted instead of being synchronized.
        /// </summary>
        protected override void SyncControlValueFromCell()
        {
            if (CurrentCellUIElement == null)
            {
                this.GridControl.InvalidateCell(this.CellRowColumnIndex);
                return;
            }
            GridRenderStyleInfo style = CurrentStyle;
            // If either side is null, ControlValue is left untouched, so a cleared cell does not
            // clear the editor's value through this path.
            if (style.CellValue == null || ControlValue == null)
            {
                return;
            }
            // Equals compares the boxed objects, so decimal 5 and the string "5" count as
            // different and the assignment happens.
            if(style.CellValue.Equals(ControlValue))
            {
                return;
            }
            ControlValue = style.CellValue;
        }

        /// <summary>
        /// The parsed value is pushed into the editor before the Excel-like current-cell option is
        /// applied.
        /// </summary>
        protected override void BeginCellEdit()
        {
            SetCellControlValue();
            if (CurrentCell.Grid.Model.Options.ExcelLikeCurrentCell)
            {
                ApplyExcelLikeCurrentCell();
            }
        }

        protected override void RefreshCurrentCell()
        {
            this.GridControl.InvalidateCell(this.CellRowColumnIndex);
        }

        protected override void MoveCaretToStart()
        {
            this.GridControl.InvalidateCell(this.CellRowColumnIndex);
            if (CurrentCellUIElement != null)
            {
                CurrentCellUIElement.CaretPosition = 0;
            }
        }

        /// <summary>
        /// The first typed character on a cell that is not yet editing starts editing. If the whole
        /// text is selected, the typed text replaces the content.
        /// </summary>
        protected override void OnTextCompositionInput(TextCompositionEventArgs e)
        {
            if (CurrentCell.IsEditing)
            {
                return;
            }
            CurrentCell.EnterEditing();
            CurrentCell.ShowEdit(true);
            if (CurrentCellUIElement != null)
            {
                if (((TextBox)CurrentCellUIElement).SelectionLength == ((TextBox)CurrentCellUIElement).Text.Length)
                {
                    ((TextBox)CurrentCellUIElement).Text = e.Text;
                }
            }
        }

        /// <summary>
        /// Value is written only when parsing succeeds; on the sentinel, the editor keeps whatever
        /// Value it already had.
        /// </summary>
        void SetCellControlValue()
        {
            GridRenderStyleInfo style = CurrentStyle;
            if (style != null)
            {
                decimal value = ConvertStringToDecimal(style);
                if (value != decimal.MinValue && CurrentCellUIElement != null)
                {
                    CurrentCellUIElement.Value = value;
                }
            }
            // The editor's read-only flag follows the style only when text selection on read-only
            // cells is allowed.
            if (CurrentCellUIElement != null && GridControl.Model.Options.AllowTextSelectionOnReadOnly)
            {
                ((TextBoxBase)CurrentCellUIElement).IsReadOnly = style.ReadOnly;
            }
        }

        /// <summary>
        /// A null Value gives an empty string. Otherwise the number is plain decimal text in the
        /// current culture, without currency formatting.
        /// </summary>
        internal override string GetElementText(CurrencyTextBox element)
        {
            return element.Value.ToString();
        }

        /// <summary>
        /// Restores the selection recorded by the selection-change handlers. A start of -1 means
        /// nothing has been recorded.
        /// </summary>
        public override void ArrangeCellElement()
        {
            base.ArrangeCellElement();
            if (savedSelectionStart != -1 && CurrentCellUIElement != null)
            {
                ((TextBox)CurrentCellUIElement).SelectionStart = savedSelectionStart;
                ((TextBox)CurrentCellUIElement).SelectionLength = savedSelectionLength;
            }
        }

        /// <summary>
        /// Returns the nullable decimal, so an empty editor stores null.
        /// </summary>
        internal override object GetStyleCellValue(CurrencyTextBox element)
        {
            return element.Value;
        }
        /// <summary>
        /// With the SelectAll flag, the whole text is selected. Otherwise the caret goes to the end
        /// of the text and the editor takes focus.
        /// </summary>
        protected override void ActivateEditor()
        {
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

        internal override void AttachSelectionHandler(CurrencyTextBox cellElement)
        {
            base.AttachSelectionHandler(cellElement);

            cellElement.AddValueChanged(new PropertyChangedCallback(OnValueChanged));

            // Passing true for handledEventsToo keeps these handlers running even after the editor
            // marks a key or mouse event as handled.
            cellElement.AddHandler(Keyboard.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewKeyDown), true);
            cellElement.AddHandler(Keyboard.KeyDownEvent, new KeyEventHandler(OnKeyDown), true);
            cellElement.AddHandler(CurrencyTextBox.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseRightButtonUp), true);
        }

        internal override void DetachSelectionHandler(CurrencyTextBox cellElement)
        {
            base.DetachSelectionHandler(cellElement);

            // Removal with freshly created delegates works because delegates compare equal when
            // they share target and method.
            cellElement.RemoveValueChanged(new PropertyChangedCallback(OnValueChanged));
            cellElement.RemoveHandler(Keyboard.KeyDownEvent, new KeyEventHandler(OnKeyDown));
            cellElement.RemoveHandler(Keyboard.PreviewKeyDownEvent, new KeyEventHandler(OnPreviewKeyDown));
            cellElement.RemoveHandler(CurrencyTextBox.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseRightButtonUp));
        }
        /// <summary>
        /// When editor context menus are disabled, marking the right-button release as handled
        /// stops further handling of it.
        /// </summary>
        void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.GridControl.Model.DisableEditorsContextMenu)
            {
                e.Handled = true;
            }
        }
        void OnSelectionStartChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Selection changes made during arrange are ignored, so the restore in
            // ArrangeCellElement cannot overwrite the values it restores.
            if (IsInArrange)
                return;
            savedSelectionStart = ((TextBox)(CurrencyTextBox)sender).SelectionStart;
        }
        void OnSelectionLengthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsInArrange)
                return;

            savedSelectionLength = ((TextBox)((CurrencyTextBox)sender)).SelectionLength;
        }
        /// <summary>
        /// Selection recorded from the editor; -1 means there is nothing to restore.
        /// </summary>
        int savedSelectionStart = -1;
        int savedSelectionLength = 0;
        /// <summary>
        /// Returns early during arrange, when the cell needs no value, or while editing is ending.
        /// Otherwise a null is replaced with 0, so the editor cannot stay empty mid-edit.
        /// </summary>
        void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CurrencyTextBox currencyTextBox = (CurrencyTextBox)sender;

            if (IsInArrange)
                return;
            if (!IsValueRequired(currencyTextBox))
                return;
            if (CurrentCell.IsInEndEdit)
                return;

            Nullable<decimal> value = currencyTextBox.Value;
            if (!value.HasValue)
            {
                currencyTextBox.Value = 0;
            }

            // If IsDecimal rejects the new value, the saved selection is reapplied through
            // ArrangeCellElement.
            if (!IsDecimal(currencyTextBox.Value))
            {
                ArrangeCellElement();
            }
        }

        /// <summary>
        /// Selection captured just before an arrow key reaches the editor, for comparison in
        /// OnKeyDown.
        /// </summary>
        int startSelectionStart=0, startSelectionLength=0;
        void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            CurrencyTextBox currencyTextBox = (CurrencyTextBox)sender;
           // The preview event tunnels before the editor moves the caret, so these values are the
           // state before the key.
           switch(e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    startSelectionLength = currencyTextBox.SelectionLength;
                     startSelectionStart = currencyTextBox.SelectionStart;
                     break;
            }
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            CurrencyTextBox input = (CurrencyTextBox)sender;
            bool isShift = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;
            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    // An unchanged selection means the editor could not move. For example, the
                    // caret at 0 with no selection stays 0/0 after Left, so the grid moves to the
                    // neighbouring cell. Shift is excluded, so extending a selection never leaves
                    // the cell.
                    if (!isShift && startSelectionStart == input.SelectionStart && startSelectionLength == input.SelectionLength)
                    {
                        this.GridControl.MoveCurrentCellWithArrowKey(e);
                    }
                    break;
            }
        }

        protected override bool HandleKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            bool isControl = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            bool isShift = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;

            // Any Ctrl combination on a cell that is not editing returns true before the key is
            // examined.
            if (isControl && !CurrentCell.IsEditing)
            {
                return true;
            }

            switch (e.Key)
            {
                // Delete and Backspace open the editor first and return false for the key.
                case Key.Delete:
                    CurrentCell.ShowEdit(true);
                    return false;
                case Key.Back:
                    CurrentCell.ShowEdit(true);
                    return false;
                case Key.Tab:
                    return true;
                case Key.Enter:
                    // Shift+Enter skips this handling and goes to the base class.
                    if (isShift)
                    {
                        break;
                    }
                    if (CurrentStyle != null)
                    {
                        ISpreadCellRenderer renderer = CurrentCell.Renderer;
                        if (renderer != null)
                        {
                            SpreadDataStyleInfo sd = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                            if (sd != null)
                            {
                                // Enter is marked handled except while editing an add-new-record
                                // cell; in every case editing is exited.
                                if (sd.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell || !CurrentCell.IsEditing)
                                {
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                    CurrentCell.ExitEdit();
                    return true;
                case Key.Home:
                case Key.End:
                    if (CurrentCell.IsEditing)
                    {
                        return false;
                    }
                    return true;
                // Up and Down return false only while editing with IsScrollingOnCircle set on the
                // editor; in all other cases they return true.
                case Key.Up:
                case Key.Down:
                    {
                        if (!CurrentCell.IsEditing)
                        {
                            return true;
                        }
                        CurrencyTextBox output = CurrentCellUIElement;
                        if (output == null)
                        {
                            return true;
                        }
                        if (output.IsScrollingOnCircle)
                        {
                            return false;
                        }
                        return true;
                    }
                case Key.Left:
                    {
                        if (!CurrentCell.IsEditing)
                        {
                            return true;
                        }
                        if (isShift)
                        {
                            return false;
                        }
                        CurrencyTextBox cell = CurrentCellUIElement;
                        if (cell == null)
                        {
                            return true;
                        }
                        // With the caret at the start and nothing selected, Left is consumed here
                        // and returns true.
                        if (cell.CaretPosition == 0 && cell.SelectionLength == 0)
                        {
                            e.Handled = true;
                            return true;
                        }
                        // When all text is selected, Left collapses the selection to the start.
                        if (cell.SelectionLength == cell.Text.Length)
                        {
                            cell.CaretPosition = 0;
                            e.Handled = true;
                        }
                        return false;
                    }
                case Key.Right:
                    {
                        if (!CurrentCell.IsEditing)
                        {
                            return true;
                        }
                        if (isShift)
                        {
                            return false;
                        }
                        CurrencyTextBox cell = CurrentCellUIElement;
                        if (cell == null)
                        {
                            return true;
                        }
                        // This test comes before the end-of-text test. For empty text, where caret
                        // 0 equals length 0, Right therefore returns false.
                        if (cell.CaretPosition == 0 && cell.SelectionLength == 0)
                        {
                            return false;
                        }
                        if (cell.SelectionLength == cell.Text.Length)
                        {
                            cell.CaretPosition = cell.Text.Length;
                            e.Handled = true;
                            return false;
                        }
                        // A caret already at the end with no full selection returns true.
                        if (cell.CaretPosition == cell.Text.Length)
                        {
                            return true;
                        }
                        return false;
                    }
                case Key.F2:
                    CurrencyTextBox cellElement1 = CurrentCellUIElement;
                    // While editing with all text selected, F2 drops the selection and places the
                    // caret at the end.
                    if (cellElement1 != null && CurrentCell.IsEditing && cellElement1.SelectionLength == cellElement1.Text.Length)
                    {
                        cellElement1.CaretPosition = cellElement1.Text.Length;
                        e.Handled = true;
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return base.HandleKeyDown(e);
        }

        public override void HandleMouseDown(int rowIndex, int colIndex, MouseControllerEventArgs e)
        {
            // A click on the current cell opens the editor unless activation requires a double
            // click.
            if (CurrentCell.HitTestInfoMouseDown(rowIndex, colIndex))
            {
                if (!CurrentCell.IsEditing && (this.GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
                {
                    CurrentCell.ShowEdit(true);
                }
            }

            // Equality, not a flag test: only the exact ClickOnCell setting puts the caret at the
            // end and focuses the editor.
            if (CurrentCellUIElement != null && this.GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.ClickOnCell)
            {
                ((TextBox)CurrentCellUIElement).Select(((TextBox)CurrentCellUIElement).Text.Length, 0);
                ((CurrencyTextBox)CurrentCellUIElement).Focus();
            }

            base.HandleMouseDown(rowIndex, colIndex, e);
        }
    }
}
