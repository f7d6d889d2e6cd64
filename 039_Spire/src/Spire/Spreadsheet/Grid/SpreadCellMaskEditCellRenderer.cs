/*
 * Renders and edits spreadsheet grid cells through a masked text box. A cell with no live element
 * has its text painted directly onto the drawing context. A cell with an element has that box
 * configured from the cell's mask-edit style, loaded with the cell's text, and wired to event
 * handlers. Keyboard, mouse and text-input handlers decide whether input goes to the box or to
 * grid navigation. CommitEditValue writes the box's value back to the model style, using the
 * mask's minimum length and the value snapshot taken in RefreshCellStyle to choose what is stored.
 */
using Spire.Windows.Controls;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// The generic argument makes MaskedTextBox the element type the virtualizing base renderer
    /// creates, recycles and hands to the overrides below.
    /// </summary>
    internal class SpreadCellMaskEditCellRenderer : GridVirtualizingCellRenderer<MaskedTextBox>
    {
        /// <summary>
        /// Saved selection reapplied by ArrangeCellElement; a selectionStart of -1 means there is
        /// nothing to reapply.
        /// </summary>
        int selectionLength;
        int selectionStart = -1;
        /// <summary>
        /// Value read back from the box right after RefreshCellStyle loads it; CommitEditValue
        /// falls back to it when the edited value is shorter than MinLength.
        /// </summary>
        string maskedValue = String.Empty;
        public SpreadCellMaskEditCellRenderer()
            : base()
        {
            this.SupportsRenderOptimization = true;
            this.AllowRecycle = true;
            this.IsControlTextShown = true;
            this.IsFocusable = true;
            this.AllowKeepAliveOnlyCurrentCell = true;
        }

        protected override void PaintCellContent(DrawingContext g, RenderCellArgs cell, GridRenderStyleInfo style)
        {
            // When the cell already has live UI elements, the method returns so that only the
            // element shows the content.
            if (cell.CellUIElements != null)
            {
                return;
            }

            // Padding starts from the style's text margins and then makes room for either an image
            // or the error indicator, never both.
            Thickness padding = style.TextMargins.ToThickness();

            if (style.HasImageIndex)
            {
                padding = style.AddImageMargins(padding, cell.CellRect.Size);
            }
            else
            {
                padding = style.ErrorInfo.Position(padding, cell.CellRect.Size);
            }

            var r = cell.EmbeddedTextBoxRect(cell.CellRect, padding);
            // Horizontal padding is raised to at least 2 before the final text rectangle is taken:
            // a margin of 0 becomes 2, while a margin of 5 stays 5.
            padding.Left = Math.Max(padding.Left, 2);
            padding.Right = Math.Max(padding.Right, 2);
            r = cell.EmbeddedTextBoxRect(cell.CellRect, padding);

            // An empty rectangle, e.g. when the cell is narrower than its padding, leaves the cell
            // unpainted.
            if (r.IsEmpty)
            {
                return;
            }

            String text;

            // If HasControlText we didn't create a UIElement (e.g. CurrentCell), we can directly paint it 
            // on the canvas.
            if (IsCurrentCellStyle(style) && HasControlText)
            {
                text = ControlText;
            }
            else
            {
                text = GetAccessText(style);
            }

            // The current cell shows the control's pending text when it has some; every other cell
            // shows the style's accessible text.
            GridTextBoxPaint.PaintText(g, r, text, style);
        }

        internal override void RefreshCellStyle(MaskedTextBox cellElement, GridRenderStyleInfo style)
        {
            base.RefreshCellStyle(cellElement, style);
            // Handlers are detached while the box is reconfigured, so the mask and value changes
            // below do not reach VisibleCharacterChanged; they are reattached at the end.
            DetachSelectionHandler(cellElement);

            Thickness padding = style.TextMargins.ToThickness();
            // The element gets the text margins minus 2 on each side, floored at 0: a margin of 5
            // gives 3, a margin of 1 gives 0.
            padding.Left = Math.Max(0, padding.Left - 2);
            padding.Right = Math.Max(0, padding.Right - 2);

            if (style.HasImageIndex)
            {
                padding = style.AddImageMargins(padding, style.GridControl);
            }
            else
            {
                padding = style.ErrorInfo.Position(padding, style.GridControl, style.CellRowColumnIndex);
            }

            cellElement.Padding = padding;
            cellElement.BorderThickness = new Thickness(0);

            GridMaskEditInfo m = style.MaskEdit;
            // Every unset mask property is passed as an empty string, so one style's settings do
            // not carry over through this call.
            cellElement.SetMask(m.HasMask ? m.Mask : string.Empty);

            // NOTE: Order is important
            cellElement.SetDateSeparator(m.HasDateSeparator ? m.DateSeparator : string.Empty);
            cellElement.SetTimeSeparator(m.HasTimeSeparator ? m.TimeSeparator : string.Empty);
            cellElement.SetDecimalSeparator(m.HasDecimalSeparator ? m.DecimalSeparator : string.Empty);
            cellElement.SetNumberGroupSeparator(m.HasNumberGroupSeparator ? m.NumberGroupSeparator : string.Empty);
            // Without a configured prompt character, '_' marks unfilled mask positions.
            cellElement.SetPromptChar(m.HasPromptChar ? m.PromptChar : '_');
            cellElement.SetCurrencySymbol(m.HasCurrencySymbol ? m.CurrencySymbol : string.Empty);

            // The same mask format is applied to every cell, whatever its style says.
            cellElement.SetMaskFormat(MaskFormat.IncludeLiterals);

            // When the style sets no validation, the element keeps the setting it already has.
            cellElement.SetStringValidation(m.HasStringValidation ? m.StringValidation : cellElement.StringValidation);
            // MaxLength and MinLength are applied only under IgnoreWhenEmpty; otherwise the
            // element keeps its current limits.
            if (cellElement.StringValidation == StringValidation.IgnoreWhenEmpty)
            {
                cellElement.MaxLength = m.HasMaxLength ? m.MaxLength : cellElement.MaxLength;
                cellElement.SetMinLength(m.HasMinLength ? m.MinLength : cellElement.MinLength);
            }

            //  NOTE: Order is important
            string text = GetAccessText(style);
            // A null or empty text clears both the masked value and the raw Text.
            if (text != null && text != string.Empty)
                cellElement.SetValue(text);
            else
            {
                cellElement.SetValue(string.Empty);
                cellElement.Text = string.Empty;
            }

            // The value is snapshotted after loading, so it reflects what the mask accepted from
            // the style's text.
            this.maskedValue = cellElement.GetValue();
            // Colors are fixed to black on white rather than taken from the style.
            cellElement.Background = Brushes.White;
            cellElement.Foreground = Brushes.Black;

            // add support for text direction
            if (style.FlowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                cellElement.FlowDirection = style.FlowDirection;
                cellElement.TextWrapping = System.Windows.TextWrapping.NoWrap;
                // The matrix scales x by -1 and shifts by the element's Width, mirroring the
                // content horizontally back into the same area.
                cellElement.LayoutTransform = new MatrixTransform(-1.0, 0.0, 0.0, 1.0, cellElement.Width, 0.0);
            }
            else
            {
                // Resetting to Identity removes a mirror a recycled element may still carry from a
                // right-to-left cell.
                cellElement.LayoutTransform = Transform.Identity;
            }

            AttachSelectionHandler(cellElement);
        }

        protected override void LoadControlValue()
        {
            base.LoadControlValue();

            // ControlValue is overwritten only when the style yields a non-empty value; otherwise
            // the base method's result stays.
            object value = GetControlValue(this.CurrentStyle);
            if (value != null && value.ToString() != string.Empty)
                this.ControlValue = Convert.ToString(value);
        }

        /// <summary>
        /// Pushes the style's current value into the live box, mirrors the style's read-only flag
        /// when the grid option allows selection on read-only cells, and repaints the cell when no
        /// element exists.
        /// </summary>
        protected virtual void UpdateEditState()
        {
            GridRenderStyleInfo style = this.CurrentStyle;

            if (style != null)
            {
                object value = GetControlValue(style);
                if (value != null && value.ToString() != string.Empty)
                {
                    String displayValue = Convert.ToString(value);

                    if ((object)this.CurrentCellUIElement != null)
                    {
                        ((MaskedTextBox)this.CurrentCellUIElement).SetValue(displayValue);
                    }
                }
            }

            if ((object)this.CurrentCellUIElement != null && GridControl.Model.Options.AllowTextSelectionOnReadOnly)
            {
                ((MaskedTextBox)this.CurrentCellUIElement).IsReadOnly = style.ReadOnly;
            }

            if ((object)this.CurrentCellUIElement == null)
            {
                GridControl.InvalidateCell(this.CellRowColumnIndex);
            }
        }

        /// <summary>
        /// The cell is repainted first; the caret then moves to the start only if an editor element
        /// exists.
        /// </summary>
        protected override void ActivateCellEditor()
        {
            GridControl.InvalidateCell(this.CellRowColumnIndex);

            if ((object)this.CurrentCellUIElement == null)
            {
                return;
            }
            ((MaskedTextBox)this.CurrentCellUIElement).SetCaretIndex(0);
        }

        /// <summary>
        /// With the Excel-like option, moving to a cell starts editing at once instead of waiting
        /// for input.
        /// </summary>
        protected override void HandleCurrentCellChanged()
        {
            UpdateEditState();

            if (CurrentCell.Grid.Model.Options.ExcelLikeCurrentCell)
            {
                ActivateEditing();
            }
        }

        protected override void NotifyCellChanged()
        {
            GridControl.InvalidateCell(this.CellRowColumnIndex);
        }

        internal override string GetElementText(MaskedTextBox cellElement)
        {
            // Returns the masked value instead of the raw Text property.
            return cellElement.GetValue().ToString();
        }

        public override void ArrangeCellElement()
        {
            base.ArrangeCellElement();

            // After the base arrange, a saved selection is written back to the box.
            if (this.selectionStart != -1 && (object)this.CurrentCellUIElement != null)
            {
                ((MaskedTextBox)this.CurrentCellUIElement).SelectionStart = this.selectionStart;
                ((MaskedTextBox)this.CurrentCellUIElement).SelectionLength = this.selectionLength;
            }
        }

        internal override void AttachSelectionHandler(MaskedTextBox it)
        {
            base.AttachSelectionHandler(it);

            // Bind events
            it.OnVisibleCharacterChanged(VisibleCharacterChanged);
            // Passing true registers the handler for already-handled events too, so it still runs
            // after the box itself handles the right button release.
            it.AddHandler(MaskedTextBox.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnSpreadCellMaskEditMouseRightDown), true);
        }

        private void VisibleCharacterChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            MaskedTextBox ctrl = (MaskedTextBox)dependencyObject;
            // Re-arranges only when not already arranging, so the arrange it triggers cannot start
            // another one; also skipped for non-current elements, while edit is ending, and for
            // empty values.
            if (!IsInArrange && IsCurrentCellElement(ctrl) && !CurrentCell.IsInEndEdit && !IsEmptyValue(ctrl.GetValue()))
            {
                ArrangeCellElement();
            }
        }

        protected override void ResetEditorState()
        {
            UpdateEditState();
        }

        #region Binding
        internal override void DetachSelectionHandler(MaskedTextBox it)
        {
            base.DetachSelectionHandler(it);

            // Unbind events
            it.RemoveVisibleCharacterChanged(VisibleCharacterChanged);
            // Removal works with a new delegate instance because delegates compare equal by target
            // and method.
            it.RemoveHandler(MaskedTextBox.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnSpreadCellMaskEditMouseRightDown));

        }

        void OnSpreadCellMaskEditMouseRightDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the release as handled keeps the editor's context menu from opening when the
            // model disables it.
            if (GridControl.Model.DisableEditorsContextMenu == true)
                e.Handled = true;
        }
        #endregion

        #region GridCurrentCellEvents

        /// <summary>
        /// Called when a TextCompositionEvent occurred for the current cell and inserts text into the control.
        /// </summary>
        protected override void HandleTextInput(TextCompositionEventArgs e)
        {
            // While editing, the method returns without acting; otherwise pending changes are
            // confirmed and edit mode starts before the typed text is applied.
            if (this.CurrentCell.IsEditing)
            {
                return;
            }

            this.CurrentCell.OnConfirmChanges();
            CurrentCell.OnEnterEdit(true);

            // When all of the text is selected after entering edit mode, the typed text
            // replaces the whole content, so the first keystroke starts a new value.
            if (this.CurrentCellUIElement != null
                && ((MaskedTextBox)CurrentCellUIElement).SelectionLength == ((MaskedTextBox)CurrentCellUIElement).Text.Length)
            {
                ((MaskedTextBox)this.CurrentCellUIElement).Text = e.Text;
            }
        }
        #endregion

        #region GridCurrentCellInfo events

        protected override void FocusEditor()
        {
            // Keyboard or programmatic activation selects all text, so the next keystroke replaces
            // it.
            if (ActivateOptions.IsActivateTriggeredByMouseDownIntoUIElement==false)
            {
                ((MaskedTextBox)this.CurrentCellUIElement).SelectAll();
            }
            else
            {
                // do not select all because it will override selection area produced by mouse down logic
                ((MaskedTextBox)this.CurrentCellUIElement).Select(((MaskedTextBox)this.CurrentCellUIElement).Text.Length, 0);
                // The caret goes to the end and the box takes focus.
                this.CurrentCellUIElement.Focus();
            }
        }

        /// <summary>
        /// Called when the value shown inside the control should be committed to the underlying model.
        /// </summary>
        /// <returns>true if it was successful, false otherwise</returns>
        protected override bool CommitEditValue()
        {
            try
            {
                // Traced with MinLength 3: "12345" is stored as is; "12" stores maskedValue when
                // that has 3 or more characters, else an empty string; a null or empty value
                // stores an empty string. Without MinLength the value is stored unchanged.
                if (!CurrentStyle.MaskEdit.HasMinLength)
                    CurrentStyle.ModelStyle.CellValue = ControlValue;
                else if (ControlValue != null && ControlValue.ToString().Length >= CurrentStyle.MaskEdit.MinLength)
                    CurrentStyle.ModelStyle.CellValue = ControlValue;
                else if (ControlValue != null && ControlValue.ToString() != string.Empty)
                {
                    if (maskedValue != null && maskedValue.Length >= CurrentStyle.MaskEdit.MinLength)
                    {
                        CurrentStyle.ModelStyle.CellValue = maskedValue;
                    }
                    else
                        CurrentStyle.ModelStyle.CellValue = String.Empty;
                }
                else
                    CurrentStyle.ModelStyle.CellValue = String.Empty;
            }
            catch (Exception ex)
            {
                // A failed write is recorded on the style and reported as false instead of being
                // thrown.
                CurrentStyle.Exception = ex;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called when a key was down for the current cell.
        /// <p/>
        /// On this point we decide weather a key information will be processed by the editing
        /// control (or processed by the grid's current cell subsystem to navigate within the grid).
        /// </summary>
        protected override bool HandleKeyDown(KeyEventArgs e)
        {
            // A true result sends the key to the grid for navigation; false leaves it to the
            // editing box.
            bool isCtrl = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            bool isShift = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;

            // Ctrl combinations outside edit mode always go to the grid.
            if (isCtrl && !CurrentCell.IsEditing)
                return true;

            switch (e.Key)
            {
                case Key.Back:
                    // Backspace starts editing and lets the box delete the character.
                    CurrentCell.OnEnterEdit(true);
                    return false;

                case Key.Tab:
                    return true;

                case Key.Return:
                    // Shift+Enter gets the base behaviour; a plain Enter commits and deactivates
                    // below.
                    if (isShift)
                        return base.HandleKeyDown(e);

                    if (CurrentStyle != null)
                    {
                        ISpreadCellRenderer renderer = CurrentCell.Renderer;
                        if (renderer != null)
                        {
                            var datainfo = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                            if (datainfo != null)
                            {
                                // The key is marked handled except while an add-new-record cell is
                                // being edited.
                                if (datainfo.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell || !CurrentCell.IsEditing)
                                    e.Handled = true;
                            }
                        }
                    }

                    if (CurrentCell.IsEditing)
                        CurrentCell.CommitChanges();
                    CurrentCell.Deactivate();
                    return true;

                case Key.Home:
                case Key.End:
                    // Home and End stay in the box while editing or with Ctrl; otherwise they
                    // navigate the grid.
                    if (CurrentCell.IsEditing || isCtrl)
                    {
                        CurrentCell.OnEnterEdit(true);
                        return false;
                    }
                    return true;

                case Key.Left:
                    if (CurrentCell.IsEditing == false)
                        return true;
                    if (isShift)
                        return false;

                    MaskedTextBox leftCell = CurrentCellUIElement;
                    // Without an element, the switch exits and the final return sends the key to
                    // the grid only when not editing.
                    if (leftCell == null)
                        break;
                    // A Left press with the caret at 0 and nothing selected leaves the cell; with
                    // all text selected it collapses the selection to the start and is consumed.
                    if (leftCell.GetCaretIndex() == 0 && leftCell.SelectionLength == 0)
                    {
                        e.Handled = true;
                        return true;
                    }
                    if (leftCell.SelectionLength == leftCell.Text.Length)
                    {
                        leftCell.SetCaretIndex(0);
                        e.Handled = true;
                        return false;
                    }
                    return false;
                    
                case Key.Right:
                    if (CurrentCell.IsEditing == false)
                        return true;
                    if (isShift)
                        return false;

                    MaskedTextBox rightCell = CurrentCellUIElement;
                    if (rightCell == null)
                        break;
                    // A caret at 0 with nothing selected keeps Right in the box; all text selected
                    // collapses to the end; a caret already at the end moves to the next cell.
                    if (rightCell.GetCaretIndex() == 0 && rightCell.SelectionLength == 0)
                        return false;
                    if (rightCell.SelectionLength == rightCell.Text.Length)
                    {
                        rightCell.SetCaretIndex(rightCell.Text.Length);
                        e.Handled = true;
                        return false;
                    }
                    if (rightCell.GetCaretIndex() == rightCell.Text.Length)
                        return true;
                    return false;

                case Key.Up:
                case Key.Down:
                    MaskedTextBox verticalCell = CurrentCellUIElement;
                    // Up and Down leave the cell directly only when the whole text is selected
                    // from position 0; otherwise the final return decides.
                    if (verticalCell != null && verticalCell.SelectionStart == 0 && verticalCell.SelectionLength == verticalCell.Text.Length)
                        return true;
                    break;

                case Key.F2:
                    MaskedTextBox tempcell = CurrentCellUIElement;
                    // While editing with all text selected, F2 collapses the selection to the end
                    // instead of reaching the base handler.
                    if (tempcell != null && CurrentCell.IsEditing && tempcell.SelectionLength == tempcell.Text.Length)
                    {
                        tempcell.SetCaretIndex(tempcell.Text.Length);
                        e.Handled = true;
                        return false;
                    }
                    return base.HandleKeyDown(e);

                default:
                    return base.HandleKeyDown(e);
            }     
            // Keys that break out of the switch go to the grid only when the cell is not being
            // edited.
            return !CurrentCell.IsEditing;
        }

        public override void HandleMouseDown(int colIndex, int rowIndex, MouseControllerEventArgs e)
        {
            // A click on a cell that accepts the position starts editing, unless activation is
            // configured to need a double click.
            if (CurrentCell.TrySetPos(colIndex, rowIndex)
                && !CurrentCell.IsEditing
                && (GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
            {
                CurrentCell.OnEnterEdit(true);
            }

            // In plain click activation mode, the caret goes to the end and the box takes focus
            // before the base handling runs.
            if (this.CurrentCellUIElement != null &&
                GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.ClickOnCell)
            {
                ((MaskedTextBox)this.CurrentCellUIElement).Select(((MaskedTextBox)this.CurrentCellUIElement).Text.Length, 0);
                this.CurrentCellUIElement.Focus();
            }

            base.HandleMouseDown(colIndex, rowIndex, e);
        }
        #endregion
    }
}
