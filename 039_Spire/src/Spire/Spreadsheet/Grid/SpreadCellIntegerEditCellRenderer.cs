/*
 * Draws and edits integer cells in a spreadsheet grid, painting text directly when a cell has no
 * live editor and configuring an IntegerTextBox when it does. RefreshCellStyle and ArrangeEditor
 * copy number grouping, circular scrolling and min/max validation from the cell's integer-edit
 * style into the editor. GetLongValue parses the current cell's text-box value and uses
 * long.MinValue to mean "no integer"; LoadControlValue, RefreshCellStyle and UpdateEditorValue all
 * test for that value. Handlers attached in AttachSelectionHandler compare the selection before
 * and after an arrow key, so the grid moves the current cell only when the caret could not move.
 * HandleKeyDown decides key by key whether the grid or the text box acts.
 */
namespace Spire.Spreadsheet.Grid
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using Spire.Spreadsheet.Cells;
    using Spire.Spreadsheet.Scroll;
    using Spire.Windows.Controls;

    internal class SpreadCellIntegerEditCellRenderer : GridVirtualizingCellRenderer<IntegerTextBox>
    {
        /// <summary>
        /// Selection captured in the preview key handler and compared in the key-down handler to
        /// tell whether an arrow key moved the caret.
        /// </summary>
        private int keySelectionStart;
        private int keySelectionLength;
        private int savedSelectionLength;
        /// <summary>
        /// A value of -1 means no selection is saved, so ArrangeCellElement leaves the editor's
        /// selection alone.
        /// </summary>
        private int savedSelectionStart = -1;

        public SpreadCellIntegerEditCellRenderer()
        {
            this.SupportsRenderOptimization = true;
            this.AllowRecycle = true;
            this.IsControlTextShown = true;
            this.IsFocusable = true;
            this.AllowKeepAliveOnlyCurrentCell = true;
        }

        /// <summary>
        /// Paints cells that have no live UI elements; a cell with elements returns at once because
        /// the editor draws itself. Left and right padding are raised to at least 2 before the text
        /// rectangle is computed, and an empty rectangle draws nothing.
        /// </summary>
        protected override void DrawCellContent(DrawingContext dc, RenderCellArgs ea, GridRenderStyleInfo style)
        {
            if (ea.CellUIElements != null)
            {
                return;
            }

            Thickness padding = style.TextMargins.ToThickness();
            if (style.HasImageIndex)
            {
                padding = style.AdjustPadding(padding, ea.CellRect.Size);
            }
            else
            {
                padding = style.ErrorInfo.AdjustPadding(padding, ea.CellRect.Size);
            }

            padding.Left = Math.Max(padding.Left, 2.0);
            padding.Right = Math.Max(padding.Right, 2.0);
            Rect paddingRect = ea.PaddingRect(ea.CellRect, padding);
            if (paddingRect.IsEmpty)
            {
                return;
            }

            string controlText;
            // The current cell shows the text being typed when there is any; every other cell
            // shows its formatted display text.
            if (IsCurrentCell(style) && this.HasControlText)
            {
                controlText = ControlText;
            }
            else
            {
                controlText = GetDisplayText(style);
            }

            if (IsIntegerValue(style.CellValue))
            {
                // Writes the colour into the style passed to PaintText. For example, a value of
                // "-5" makes IsIntegerValue true and uses NegativeForeground when one is set,
                // while "5" or "abc" keep the normal foreground.
                style.Foreground = style.HasNegativeForeground ? style.NegativeForeground : style.Foreground;
            }

            GridTextBoxPaint.PaintText(dc, paddingRect, controlText, (GridStyleInfo)style);
        }

        /// <summary>
        /// Returns true only for a value whose string parses as a negative long. For example, "-12"
        /// gives true, while "0", "7", "1.5" and null give false.
        /// </summary>
        protected virtual bool IsIntegerValue(object value)
        {
            long intValue = long.MinValue;
            if (value == null)
            {
                return false;
            }

            if (!long.TryParse(value.ToString(), out intValue))
            {
                return false;
            }

            return intValue < 0L;
        }

        /// <summary>
        /// Handlers are detached first so that setting the value, text and limits below does not
        /// raise OnIntegerTextBoxValueChanged; they are reattached at the end.
        /// </summary>
        internal override void RefreshCellStyle(IntegerTextBox editor, GridRenderStyleInfo rs)
        {
            base.RefreshCellStyle(editor, rs);
            DetachSelectionHandler(editor);

            Thickness padding = rs.TextMargins.ToThickness();
            // The editor draws its own inner margin, so 2 is taken off each side and clamped at
            // zero. A margin of 5 becomes 3, and a margin of 1 becomes 0.
            padding.Left = Math.Max(0, padding.Left - 2);
            padding.Right = Math.Max(0, padding.Right - 2);
            if (rs.HasImageIndex)
            {
                padding = rs.AdjustPadding(padding, rs.GridControl);
            }
            else
            {
                padding = rs.ErrorInfo.AdjustPadding(padding, rs.GridControl, rs.CellRowColumnIndex);
            }

            editor.Padding = padding;
            editor.BorderThickness = new Thickness(0.0);
            GridIntegerEditStyleInfo ies = rs.IntegerEdit;
            editor.SetIsScrollingOnCircle(ies.HasIsScrollingOnCircle ? ies.IsScrollingOnCircle : editor.IsScrollingOnCircle());

            // The style's own NumberFormat takes precedence; otherwise the culture's format
            // provides the group separator and group sizes.
            NumberFormatInfo nf = rs.HasNumberFormat ? rs.NumberFormat : rs.GetCultureInfo(false).NumberFormat;
            editor.SetNumberGroupSeparator(nf.NumberGroupSeparator);
            editor.SetNumberGroupSizes(new Int32Collection(nf.NumberGroupSizes.ToList()));
            editor.Background = Brushes.White;
            editor.Foreground = Brushes.Black;

            GridIntegerEditStyleInfo st = rs.IntegerEdit;
            editor.SetIsScrollingOnCircle(st.HasIsScrollingOnCircle ? st.IsScrollingOnCircle : editor.IsScrollingOnCircle());
            editor.SetWithText(false);
            editor.SetMinValidation(st.HasMinValidation ? st.MinValidation : editor.GetMinValidation());
            editor.SetMaxValidation(st.HasMaxValidation ? st.MaxValidation : editor.GetMaxValidation());

            // The style's MinValue is copied only while MinValidation equals the enum's zero
            // value; otherwise the editor keeps its current minimum. The maximum below follows the
            // same rule.
            if (editor.GetMinValidation() == default(MinValidation))
            {
                editor.SetMinValue(st.HasMinValue ? st.MinValue : editor.GetMinValue());
            }

            if (editor.GetMaxValidation() == default(MaxValidation))
            {
                editor.SetMaxValue(st.HasMaxValue ? st.MaxValue : editor.GetMaxValue());
            }

            // long.MinValue means the text was empty or not an integer, so the editor is cleared
            // and allowed to hold null. A cell whose value really is long.MinValue is also shown
            // as empty.
            long longValue = GetLongValue((GridStyleInfo)rs);
            if (longValue == long.MinValue)
            {
                editor.SetAllowNull(true);
                editor.SetIntegerValue(default(long?));
                editor.Text = string.Empty;
            }
            else
            {
                editor.SetIntegerValue(new long?(longValue));
            }

            // Right-to-left cells get a horizontal mirror matrix offset by the editor width, so a
            // point at x is placed at Width - x.
            if (rs.FlowDirection == FlowDirection.RightToLeft)
            {
                editor.FlowDirection = rs.FlowDirection;
                editor.TextWrapping = TextWrapping.NoWrap;
                double m11 = -1;
                double m22 = 1;
                double offsetX = editor.Width;
                double offsetY = 0;
                editor.LayoutTransform = new MatrixTransform(m11, 0, 0, m22, offsetX, offsetY);
            }
            else
            {
                editor.LayoutTransform = Transform.Identity;
            }

            AttachSelectionHandler(editor);
        }

        /// <summary>
        /// Reapplies grouping, circular scrolling and min/max limits on each arrange, with the same
        /// fallback to the editor's existing values as RefreshCellStyle.
        /// </summary>
        protected override void ArrangeEditor(ArrangeCellArgs e, IntegerTextBox editor, GridRenderStyleInfo style)
        {
            base.ArrangeEditor(e, editor, style);
            GridIntegerEditStyleInfo info = style.IntegerEdit;

            NumberFormatInfo nf = style.HasNumberFormat ? style.NumberFormat : style.GetCultureInfo(false).NumberFormat;
            editor.SetNumberGroupSeparator(nf.NumberGroupSeparator);
            editor.SetNumberGroupSizes(new Int32Collection(nf.NumberGroupSizes.ToList()));
            editor.SetWithText(false);

            editor.SetIsScrollingOnCircle(info.HasIsScrollingOnCircle ? info.IsScrollingOnCircle : editor.IsScrollingOnCircle());
            editor.SetMinValidation(info.HasMinValidation ? info.MinValidation : editor.GetMinValidation());
            editor.SetMaxValidation(info.HasMaxValidation ? info.MaxValidation : editor.GetMaxValidation());

            if (editor.GetMinValidation() == default(MinValidation))
            {
                editor.SetMinValue(info.HasMinValue ? info.MinValue : editor.GetMinValue());
            }

            if (editor.GetMaxValidation() == default(MaxValidation))
            {
                editor.SetMaxValue(info.HasMaxValue ? info.MaxValue : editor.GetMaxValue());
            }
        }

        /// <summary>
        /// An integer cell loads its parsed long as the control value; any other content keeps the
        /// raw CellValue, so non-integer text is not lost.
        /// </summary>
        protected override void LoadControlValue()
        {
            base.LoadControlValue();
            long @long = this.GetLongValue((GridStyleInfo)this.CurrentStyle);
            if (@long != long.MinValue)
            {
                this.ControlValue = @long;
                return;
            }

            object value = CurrentStyle.CellValue;
            ControlValue = value;
        }

        /// <summary>
        /// Redraws the cell and moves the caret to the start when an editor exists.
        /// </summary>
        protected override void ResetEditorCaret()
        {
            this.GridControl.InvalidateCell(CellRowColumnIndex);
            if (CurrentCellUIElement != null)
            {
                CurrentCellUIElement.SetCaretIndex(0);
            }
        }

        protected override void RefreshEditor()
        {
            UpdateEditorValue();
        }

        protected override void RefreshEditorOnActivate()
        {
            UpdateEditorValue();
        }

        /// <summary>
        /// Pushes only a parsable value into the editor, so text that does not parse leaves the
        /// editor's current value unchanged.
        /// </summary>
        protected virtual void UpdateEditorValue()
        {
            GridRenderStyleInfo style = this.CurrentStyle;
            if (style != null)
            {
                long value = this.GetLongValue((GridStyleInfo)style);
                if (value != long.MinValue && this.CurrentCellUIElement != null)
                {
                    CurrentCellUIElement.SetIntegerValue(new long?(value));
                }
            }

            // When text selection is allowed on read-only cells, the editor's IsReadOnly follows
            // the style instead of the editor being replaced.
            if (this.CurrentCellUIElement != null && this.GridControl.Model.Options.AllowTextSelectionOnReadOnly)
            {
                this.CurrentCellUIElement.IsReadOnly = style.ReadOnly;
            }

            // With no live editor, invalidation makes DrawCellContent repaint the new value.
            if (this.CurrentCellUIElement == null)
            {
                this.GridControl.InvalidateCell(CellRowColumnIndex);
            }
        }

        protected override void InvalidateCurrentCell()
        {
            this.GridControl.InvalidateCell(CellRowColumnIndex);
        }

        /// <summary>
        /// Reads CurrentStyle's text-box value, not the style argument. long.TryParse uses integer
        /// style with the current culture: "42" gives 42, while null, "", "4.2" and "1,000" all
        /// give long.MinValue.
        /// </summary>
        private long GetLongValue(GridStyleInfo style)
        {
            long result = long.MinValue;
            object cellValue = this.GetCurrentCellTextBoxValue(CurrentStyle);
            if (cellValue != null && cellValue.ToString() != string.Empty)
            {
                if (!long.TryParse(cellValue.ToString(), out result))
                {
                    result = long.MinValue;
                }
            }

            return result;
        }

        /// <summary>
        /// GetIntegerValue returns a nullable long, so an empty editor gives an empty string.
        /// </summary>
        internal override string GetElementText(IntegerTextBox element)
        {
            return element.GetIntegerValue().ToString();
        }

        /// <summary>
        /// After the base arrange, a saved selection is restored so that re-arranging does not
        /// reset the caret.
        /// </summary>
        public override void ArrangeCellElement()
        {
            base.ArrangeCellElement();
            if (this.savedSelectionStart != -1 && this.CurrentCellUIElement != null)
            {
                this.CurrentCellUIElement.SelectionStart = this.savedSelectionStart;
                this.CurrentCellUIElement.SelectionLength = savedSelectionLength;
            }
        }

        /// <summary>
        /// The key and mouse handlers are registered with handledEventsToo set to true, so they
        /// still run after the text box has marked the event handled.
        /// </summary>
        internal override void AttachSelectionHandler(IntegerTextBox element)
        {
            base.AttachSelectionHandler(element);
            element.AddValueChangedHandler(new PropertyChangedCallback(OnIntegerTextBoxValueChanged));
            element.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnIntegerTextBoxPreviewKeyDown), true);
            element.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnIntegerTextBoxKeyDown), true);
            element.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnIntegerUIElementMouseUp), true);
        }

        /// <summary>
        /// Re-arranges the cell only for a real value change on the current cell's element outside
        /// arrange and end-edit. Changes whose string form matches the control text are ignored,
        /// and a null value compares as "".
        /// </summary>
        private void OnIntegerTextBoxValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            IntegerTextBox p = (IntegerTextBox)sender;
            if (this.IsInArrange)
            {
                return;
            }

            if (!IsCurrentCellElement(p))
            {
                return;
            }

            if (CurrentCell.IsInEndEdit)
            {
                return;
            }

            long? value = p.GetIntegerValue();
            if (IsControlTextEqual(value.ToString()))
            {
                return;
            }

            ArrangeCellElement();
        }

        /// <summary>
        /// Each new delegate uses the same method and target as the one added, so it compares equal
        /// and removes the registered handler.
        /// </summary>
        internal override void DetachSelectionHandler(IntegerTextBox element)
        {
            base.DetachSelectionHandler(element);
            element.RemoveValueChangedHandler(new PropertyChangedCallback(OnIntegerTextBoxValueChanged));
            element.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnIntegerTextBoxKeyDown));
            element.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnIntegerTextBoxPreviewKeyDown));
            element.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnIntegerUIElementMouseUp));
        }

        /// <summary>
        /// When the model disables editor context menus, the right-button release is marked
        /// handled.
        /// </summary>
        private void OnIntegerUIElementMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.GridControl.Model.DisableEditorsContextMenu)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs before the text box processes an arrow key and records its selection for
        /// OnIntegerTextBoxKeyDown.
        /// </summary>
        private void OnIntegerTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            IntegerTextBox edit = (IntegerTextBox)sender;

            switch (e.Key)
            {
                default:
                    return;

                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    this.keySelectionLength = edit.SelectionLength;
                    keySelectionStart = edit.SelectionStart;
                    return;
            }
        }

        /// <summary>
        /// Runs after the text box has processed the key. If Shift is not held and the selection
        /// did not change, the caret was already at an edge, so the grid moves the current cell.
        /// For example, with the caret at index 3 of "123", Right leaves start 3 and length 0
        /// unchanged, and the grid moves right.
        /// </summary>
        private void OnIntegerTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            IntegerTextBox edit = (IntegerTextBox)sender;
            bool shiftHold = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;

            switch (e.Key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    if (!shiftHold
                        && keySelectionStart == edit.SelectionStart
                        && keySelectionLength == edit.SelectionLength)
                    {
                        this.GridControl.MoveCurrentCellWithArrowKey(e);
                    }
                    return;
            }
        }

        /// <summary>
        /// A typed character on a cell that is not being edited scrolls it into view and starts
        /// editing. If the whole text is then selected, the character replaces it, so "42" fully
        /// selected becomes "7" after typing 7.
        /// </summary>
        protected override void OnTextCompositionInput(TextCompositionEventArgs e)
        {
            if (this.CurrentCell.IsEditing)
            {
                return;
            }

            this.CurrentCell.ScrollInView();
            this.CurrentCell.BeginEdit(true);

            if (this.CurrentCellUIElement == null)
            {
                return;
            }

            if (this.CurrentCellUIElement.SelectionLength == this.CurrentCellUIElement.Text.Length)
            {
                this.CurrentCellUIElement.Text = e.Text;
            }
        }

        /// <summary>
        /// With the SelectAll activation flag the whole text is selected; otherwise the caret goes
        /// to the end and the editor takes focus.
        /// </summary>
        protected override void SelectEditorText()
        {
            if ((this.GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.SelectAll) != 0)
            {
                this.CurrentCellUIElement.SelectAll();
                return;
            }

            CurrentCellUIElement.Select(this.CurrentCellUIElement.Text.Length, 0);
            CurrentCellUIElement.Focus();
        }

        /// <summary>
        /// Returns true where the text box has nothing left to do with the key, such as Tab,
        /// Home/End outside editing, or Left at index 0. Returns false where the text box should
        /// process it, and gives all other keys to the base handling.
        /// </summary>
        protected override bool HandleKeyDown(KeyEventArgs e)
        {
            bool ctrlHold = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0;
            bool shiftHold = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0;

            // Ctrl combinations are claimed before any key-specific logic whenever the cell is not
            // being edited.
            if (ctrlHold && !CurrentCell.IsEditing)
            {
                return true;
            }

            IntegerTextBox edit = this.CurrentCellUIElement;

            switch (e.Key)
            {
                // Back and Delete start editing and then return false, so the text box performs
                // the deletion itself.
                case Key.Back:
                case Key.Delete:
                    this.CurrentCell.BeginEdit(true);
                    return false;

                case Key.Tab:
                    return true;

                case Key.LineFeed:
                case Key.Clear:
                case Key.Select:
                case Key.Print:
                case Key.Execute:
                case Key.Snapshot:
                case Key.Insert:
                    return base.HandleKeyDown(e);

                // Shift+Enter goes to the base handling. Plain Enter is marked handled unless the
                // cell is an add-new-record cell being edited; it then ends the edit.
                case Key.Enter:
                    if (shiftHold)
                    {
                        return base.HandleKeyDown(e);
                    }

                    if (CurrentStyle != null)
                    {
                        ISpreadCellRenderer renderer = this.CurrentCell.Renderer;
                        if (renderer != null)
                        {
                            SpreadDataStyleInfo brasatec = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                            if (brasatec != null
                                && (brasatec.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell || !CurrentCell.IsEditing))
                            {
                                e.Handled = true;
                            }
                        }
                    }

                    this.CurrentCell.EndEdit();
                    return true;

                case Key.Home:
                case Key.End:
                    return !CurrentCell.IsEditing;

                // While editing, Left with the caret at 0 and nothing selected is claimed so the
                // cell can be left. With the whole text selected, the selection collapses to the
                // start and the key is consumed. Any other case returns false so the caret moves
                // inside the text.
                case Key.Left:
                    if (!CurrentCell.IsEditing)
                    {
                        return true;
                    }

                    if (shiftHold)
                    {
                        return false;
                    }

                    if (edit == null)
                    {
                        return true;
                    }

                    if (edit.GetCaretIndex() == 0 && edit.SelectionLength == 0)
                    {
                        e.Handled = true;
                        return true;
                    }

                    if (edit.SelectionLength == edit.Text.Length)
                    {
                        edit.SetCaretIndex(0);
                        e.Handled = true;
                    }

                    return false;

                // While editing "123": with the caret at 3 the key is claimed, with the caret at 1
                // it is not, and with all text selected the caret jumps to 3 and the key is
                // consumed. A caret at 0 with no selection also returns false.
                case Key.Right:
                    if (!CurrentCell.IsEditing)
                    {
                        return true;
                    }

                    if (shiftHold)
                    {
                        return false;
                    }

                    if (edit == null)
                    {
                        return true;
                    }

                    if (edit.GetCaretIndex() == 0 && edit.SelectionLength == 0)
                    {
                        return false;
                    }

                    if (edit.SelectionLength == edit.Text.Length)
                    {
                        edit.SetCaretIndex(edit.Text.Length);
                        e.Handled = true;
                        return false;
                    }

                    return edit.GetCaretIndex() == edit.Text.Length;

                // Up and Down stay with the editor only when it scrolls values in a circle during
                // editing; otherwise they are claimed.
                case Key.Up:
                case Key.Down:
                    if (!CurrentCell.IsEditing || edit == null)
                    {
                        return true;
                    }

                    return !edit.IsScrollingOnCircle();

                // F2 on a fully selected editor collapses the selection to a caret at the end
                // instead of running the base F2 handling.
                case Key.F2:
                    if (edit != null && CurrentCell.IsEditing && edit.SelectionLength == edit.Text.Length)
                    {
                        edit.SetCaretIndex(edit.Text.Length);
                        e.Handled = true;
                        return false;
                    }

                    return base.HandleKeyDown(e);

                default:
                    return base.HandleKeyDown(e);
            }
        }

        /// <summary>
        /// A press on the edit cell that is not being edited starts editing at once, unless the
        /// DblClickOnCell activation flag is set; the base mouse handling runs in both cases.
        /// </summary>
        public override void HandleMouseDown(int nRow, int nColumn, MouseControllerEventArgs mea)
        {
            if (CurrentCell.IsEditCell(nRow, nColumn)
                && !CurrentCell.IsEditing
                && (GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
            {
                CurrentCell.BeginEdit(true);
            }

            base.HandleMouseDown(nRow, nColumn, mea);
        }
    }
}
