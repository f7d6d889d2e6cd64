/*
 * Draws and edits percent cells in a spreadsheet grid. A cell is painted as text when it has no
 * live editor; otherwise a recycled PercentTextBox is set up from the cell style. A shared helper
 * parses the cell value as a double and returns double.MinValue when there is no number, and each
 * caller checks for that marker before choosing the parsed number or a fallback. RefreshCellStyle
 * detaches the editor's handlers, applies padding, value and number format, and then reattaches
 * them. ProcessEditKey decides whether the grid or the editor acts on a key, and the key-down
 * handler moves the current cell on plain arrow keys.
 */
using System;
using System.Globalization;
using System.Linq;
using Spire.Windows.Controls;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// Renderer whose hosted editor is a PercentTextBox, built on the grid's virtualizing renderer
	/// so editor controls can be reused across cells.
	/// </summary>
	internal class SpreadCellPercentEditCellRenderer : GridVirtualizingCellRenderer<PercentTextBox>
	{
		/// <summary>
		/// OnTextBoxKeyDown compares this and the next field with the editor's current selection
		/// start and length, and moves the current cell only when both match.
		/// </summary>
		private int currentCaretIndexPositionBeforeAdditionalKeyPressed;
		private int selectionLengthBeforeAdditionalKeyPressed;

		#region Constructor

		/// <summary>
		/// Turns on render optimization and editor recycling, shows control text, allows focus, and
		/// keeps only the current cell's editor alive.
		/// </summary>
		public SpreadCellPercentEditCellRenderer()
		{
			SupportsRenderOptimization = true;
			AllowRecycle = true;
			IsControlTextShown = true;
			IsFocusable = true;
			this.AllowKeepAliveOnlyCurrentCell = true;
		}

		#endregion

		#region Overrides drawing cell value

		/// <summary>
		/// Cells that already carry UI elements are shown by their editor, so nothing is painted.
		/// An image indicator takes precedence over an error indicator when the margins are
		/// adjusted.
		/// </summary>
		protected override void DrawCell(DrawingContext dc, RenderCellArgs args, GridRenderStyleInfo style)
		{
            Thickness marginsWithError = new Thickness();
            if (args.CellUIElements != null)
			{
				return;
			}

			marginsWithError = style.TextMargins.Thickness();
			if (style.HasImageIndex)
			{
				marginsWithError = style.AdjustWhenImageShown(marginsWithError, args.CellRect.Size);
			}
			else
			{
				marginsWithError = style.ErrorInfo.AdjustWhenErrorShown(marginsWithError, args.CellRect.Size);
			}

			string text = String.Empty;
			Rect forDrawing = args.GetCellClientRectWithGridLine(args.CellRect, marginsWithError);
			// Left and right margins have a floor of 2 (for example, 0 becomes 2 and 5 stays 5),
			// so the drawing rect is computed again with the clamped margins.
			marginsWithError.Left = Math.Max(marginsWithError.Left, 2);
            marginsWithError.Right = Math.Max(marginsWithError.Right, 2);
            forDrawing = args.GetCellClientRectWithGridLine(args.CellRect, marginsWithError);
			if (!forDrawing.IsEmpty) {
                // Control text wins only when the style allows it and some text exists; otherwise
                // the formatted display string is used.
                if (ShouldShowControlText(style) && this.HasControlText)
                {
                    text = ControlText;
                }
                else
                {
					text = this.GetCellDisplayString(style);
                }

				decimal cellValue = 0;
				// The value is parsed with currency rules and the cell's number format, so "-0.25"
				// counts as negative and switches to NegativeForeground when one is set. Zero,
				// positive or unparsable values keep the current foreground, and the change is
				// written into the style itself.
				if (style.CellValue != null && decimal.TryParse(style.CellValue.ToString(), NumberStyles.Currency, style.NumberFormat, out cellValue) && cellValue < 0)
				{
					style.Foreground = style.HasNegativeForeground ? style.NegativeForeground : style.Foreground;
				}

                GridTextBoxPaint.PaintText(dc, forDrawing, text, style);
			}
		}

		#endregion
		/// <summary>
		/// After the base load, the editor receives the parsed double when parsing succeeded, and
		/// the raw cell value (for example, non-numeric text) otherwise.
		/// </summary>
		protected override void LoadControlValue()
		{
			base.LoadControlValue();
			double percentEditCurrentValue = GetCurrentPercentEditValue(CurrentStyle);
			// 获取百分比
			if (percentEditCurrentValue != double.MinValue)
            {
				ControlValue = percentEditCurrentValue;
			}
			else
			{
				ControlValue = CurrentStyle.CellValue;
			}
        }

		/// <summary>
		/// Returns the cell value as a double, or double.MinValue for a null, empty or unparsable
		/// value: "0.15" gives 0.15, while "" or "abc" gives the marker. The parse uses the current
		/// culture.
		/// </summary>
		private double GetCurrentPercentEditValue(GridRenderStyleInfo style)
		{
			double parsedAmount = double.MinValue;
            object cellValue = GetCellValue(style);
            if (cellValue != null && cellValue.ToString() != string.Empty)
			{
				// On failure TryParse writes 0 into the out value, so the marker has to be
				// restored to keep "no number" apart from a real zero.
				if (!double.TryParse(cellValue.ToString(),out parsedAmount))
				{
					parsedAmount = double.MinValue;
				}
			}
            return parsedAmount;
		}

		internal override void RefreshCellStyle(PercentTextBox control, GridRenderStyleInfo style)
		{
			base.RefreshCellStyle(control, style);
			// Handlers are detached during setup so the value and text assignments below do not
			// reach OnControlValueChanged; they are attached again at the end.
			DetachSelectionHandler(control);
			Thickness padding = style.TextMargins.Thickness();
			// The editor's padding is the text margin reduced by 2 and floored at 0: a margin of 5
			// gives 3, and a margin of 1 gives 0.
			padding.Left = Math.Max(0, padding.Left - 2);
			padding.Right = Math.Max(0, padding.Right - 2);
			if (style.HasImageIndex)
			{
				padding = style.AdjustWhenImageShown(padding, style.GridControl);
			}
			else
			{
				padding = style.ErrorInfo.AdjustWhenErrorShown(padding, style.GridControl, style.CellRowColumnIndex);
			}

			control.Padding = padding;
			control.BorderThickness = new Thickness(0);

			var parsedAmount = GetCurrentPercentEditValue(style);
			if (parsedAmount != double.MinValue)
			{
				control.Value = parsedAmount;
			}
			else
			{
				// clear value
				control.AllowNull = true;
				control.Value = null;
				control.Text = String.Empty;
			}

			// Falls back to the base style's number format when the cell defines none.
			NumberFormatInfo numberFormat = style.NumberFormat != null ? style.NumberFormat : style.GetBaseStyle(false).NumberFormat;
			control.PercentDecimalDigits = numberFormat.PercentDecimalDigits;
			control.PercentGroupSizes = new Int32Collection(numberFormat.PercentGroupSizes.ToList());
			control.PercentSymbol = numberFormat.PercentSymbol;
			control.PercentGroupSeparator = numberFormat.PercentGroupSeparator;
			control.PercentDecimalSeparator = numberFormat.PercentDecimalSeparator;
			control.PercentEditMode = style.PercentEditMode;
			// The editor always uses a white background and black text, whatever the cell's colors
			// are.
			control.Background = Brushes.White;
			control.Foreground = Brushes.Black;
			GridPercentEditStyleInfo percentEditCurrentStyle = style.PercentEdit;
			if(!percentEditCurrentStyle.HasIsScrollingOnCircle)
            {
				control.IsScrollingOnCircle = control.IsScrollingOnCircle;
			}
			else
			{
				 control.IsScrollingOnCircle = percentEditCurrentStyle.IsScrollingOnCircle;
			}

			// For right-to-left cells the matrix maps x to Width - x, which mirrors the editor
			// horizontally within its own width. All other cells reset to the identity transform.
			if (style.FlowDirection == FlowDirection.RightToLeft)
			{
				control.FlowDirection = style.FlowDirection;
				control.TextWrapping = TextWrapping.NoWrap;
				control.LayoutTransform = new MatrixTransform(-1, 0, 0, 1, control.Width, 0);
			}
			else
			{
				control.LayoutTransform = Transform.Identity;
			}

			AttachSelectionHandler(control);
		}

		/// <summary>
		/// With no live editor, the cell range is refreshed so it is redrawn. Otherwise the cell
		/// value is copied into the control only when both are non-null and not Equal; a boxed
		/// double 0.5 and the string "0.5" count as different.
		/// </summary>
		protected override void SyncControlValue()
		{
			if (CurrentCellUIElement == null)
			{
				GridControl.RefreshRange(CellRowColumnIndex);
				return;
			}

			var cellStyle = CurrentStyle;
			if (cellStyle.CellValue == null || ControlValue == null)
			{
                return;
			}
			if (cellStyle.CellValue.Equals(ControlValue))
			{
				return;
			}

			ControlValue = cellStyle.CellValue;
        }

		/// <summary>
		/// Reloads the editor value and read-only state first, then applies the Excel-like current
		/// cell look only when that option is on.
		/// </summary>
		protected override void ApplyExcelLikeSelection()
		{
			ResetCurrentCellUIElement();
			if (CurrentCell.Grid.Model.Options.ExcelLikeCurrentCell)
			{
				UpdateExcelLikeCurrentCell();
			}
		}

		protected override void MoveCaretToStart()
		{
			// The refresh happens before the caret is moved, and the caret is set only if an
			// editor exists.
			GridControl.RefreshRange(CellRowColumnIndex);
			if (CurrentCellUIElement != null)
				CurrentCellUIElement.CaretIndex = 0;
		}

		protected override void InvalidateCurrentCell()
		{
			GridControl.RefreshRange(CellRowColumnIndex);
		}

		/// <summary>
		/// Only the first keystroke before editing starts is handled here: it starts an edit and,
		/// when the editor's whole text is selected, replaces that text with the typed characters.
		/// Empty text also counts, because a selection length of 0 equals a text length of 0.
		/// </summary>
		protected override void OnTextInput(TextCompositionEventArgs e)
		{
			if (CurrentCell.IsEditing)
			{
				return;
			}

			CurrentCell.StartEditAction();
			CurrentCell.BeginEdit(true);

			if (CurrentCellUIElement == null)
			{
				return;
			}

			if (CurrentCellUIElement.SelectionLength != CurrentCellUIElement.Text.Length)
			{
				return;
			}

            CurrentCellUIElement.Text = e.Text;
        }

		private void ResetCurrentCellUIElement()
		{
			GridRenderStyleInfo style = CurrentStyle;
			if (style != null)
			{
				// The editor is updated only when the cell holds a number, so a non-numeric cell
				// leaves the previous editor value in place.
				double amount = GetCurrentPercentEditValue(style);
				if (amount != double.MinValue && CurrentCellUIElement != null)
					CurrentCellUIElement.Value = amount;
			}

            if (CurrentCellUIElement != null && this.GridControl.Model.Options.AllowTextSelectionOnReadOnly)
                CurrentCellUIElement.IsReadOnly = style.ReadOnly;
        }

        /// <summary>
        /// Uses the numeric Value rather than the displayed text, so 0.25 gives "0.25" without a
        /// percent symbol, and a null value gives an empty string.
        /// </summary>
        internal override string GetElementText(PercentTextBox textBox)
		{
            if(textBox.Value == null)
                return string.Empty;

			return textBox.Value.ToString();
		}

		internal override void AttachSelectionHandler(PercentTextBox control)
		{
			base.AttachSelectionHandler(control);
			control.RegisterValueChangedCallback(new PropertyChangedCallback(OnControlValueChanged));
			// The key-down and right-button-up handlers are added with handledEventsToo set to
			// true, so they still run when the text box has already handled the event.
			control.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnTextBoxKeyDown), true);
			control.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseUpInTextBox), true);
		}

        /// <summary>
        /// Marks right-button-up as handled when editor context menus are disabled, so no context
        /// menu opens.
        /// </summary>
        private void OnMouseUpInTextBox(object sender, MouseButtonEventArgs e)
        {
            if (this.GridControl.Model.DisableEditorsContextMenu)
            {
                e.Handled = true;
            }
        }

        internal override void DetachSelectionHandler(PercentTextBox control)
		{
			base.DetachSelectionHandler(control);
            control.UnregisterValueChangedCallback(new PropertyChangedCallback(OnControlValueChanged));
            control.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnMouseUpInTextBox));
            control.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(OnTextBoxKeyDown));
		}

		/// <summary>
		/// Ignores changes made during arrange, changes from an editor that is not the current
		/// cell's (recycled controls), and changes made while the edit is ending. A null value is
		/// coerced to 0, and the cell is re-arranged only when the value differs from the stored
		/// one.
		/// </summary>
		private void OnControlValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
            var percentEdit = (PercentTextBox)d;
            if (this.IsInArrange)
                return;

            if (!IsCurrentCellElement(percentEdit))
                return;

            if (CurrentCell.IsInEndEdit)
                return;

            if (!percentEdit.Value.HasValue)
			{
				percentEdit.Value = 0d;
			}

            if (IsControlValueUnchanged(percentEdit.Value))
                return;

            ArrangeCellElement();
		}

		/// <summary>
		/// A plain arrow key moves the current cell only when the selection start and length match
		/// the stored fields; Shift+arrow always stays with the editor.
		/// </summary>
		private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
		{
            PercentTextBox textBox = (PercentTextBox)sender;
            bool shift = (e.KeyboardDevice.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0;
            switch ((e.Key))
            {
                case System.Windows.Input.Key.Left:
                case System.Windows.Input.Key.Up:
                case System.Windows.Input.Key.Right:
                case System.Windows.Input.Key.Down:
                    if (!shift &&
                        currentCaretIndexPositionBeforeAdditionalKeyPressed == textBox.SelectionStart &&
                        selectionLengthBeforeAdditionalKeyPressed == textBox.SelectionLength)
                    {
                        this.GridControl.MoveCurrentCellWithArrowKey(e);
                    }
                    break;
            }
        }

        /// <summary>
        /// With the SelectAll activation flag the whole text is selected and the method returns
        /// without calling Focus. Otherwise the caret goes to the end of the text and the editor is
        /// focused.
        /// </summary>
        protected override void ActivateEditor()
        {
            if ((this.GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.SelectAll) != 0)
            {
                CurrentCellUIElement.SelectAll();
                return;
            }

            CurrentCellUIElement.Select(CurrentCellUIElement.Text.Length, 0);
            CurrentCellUIElement.Focus();
        }

        /// <summary>
        /// Returns true where the key is left to the grid (no edit in progress, caret at an edge,
        /// Tab, Enter) and false where the editor keeps it.
        /// </summary>
        protected override bool ProcessEditKey(KeyEventArgs e)
        {
            PercentTextBox textBox;
            SpreadDataStyleInfo style;
            var ctrlKeyPressed = (e.KeyboardDevice.Modifiers & System.Windows.Input.ModifierKeys.Control) != 0;
            var shiftKeyPressed = (e.KeyboardDevice.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0;

            // Ctrl combinations outside an edit go straight to the grid.
            if (ctrlKeyPressed && !CurrentCell.IsEditing)
                return true;

            switch (e.Key)
            {
                // Delete and Backspace start an edit and then let the editor apply the key.
                case Key.Delete:
                    {
                        CurrentCell.BeginEdit(true);
                        return false;
                    }

                case Key.Home:
                case Key.End:
                    {
                        if (CurrentCell.IsEditing)
                            return false;

                        return true;
                    }

                case Key.Up:
                case Key.Down:
                    {
                        if (!CurrentCell.IsEditing)
                            return true;

                        textBox = CurrentCellUIElement;
                        if (textBox == null)
                            return true;

                        // Up and Down stay in the editor only when it scrolls values on a circle.
                        if (textBox.IsScrollingOnCircle)
                            return false;

                        return true;
                    }

                case Key.Left:
                    {
                        if (!CurrentCell.IsEditing)
                            return true;

                        if (shiftKeyPressed)
                            return false;

                        textBox = CurrentCellUIElement;
                        if (textBox == null)
                            return true;

                        // Left with the caret at 0 and no selection goes to the grid. When the
                        // whole text is selected, for example "25%", Left collapses the selection
                        // to the start instead of leaving the cell.
                        if (textBox.CaretIndex == 0 && textBox.SelectionLength == 0)
                        {
                            e.Handled = true;
                            return true;
                        }

                        if (textBox.SelectionLength != textBox.Text.Length)
                            return false;

                        textBox.CaretIndex = 0;
                        e.Handled = true;
                        return false;
                    }

                case Key.Right:
                    {
                        if (!CurrentCell.IsEditing)
                            return true;

                        if (shiftKeyPressed)
                            return false;

                        textBox = CurrentCellUIElement;
                        if (textBox == null)
                            return true;

                        // Right collapses a full selection to the end and stays in the editor. It
                        // goes to the grid only when the caret already sits at the end, and a
                        // caret at 0 with no selection also stays in the editor.
                        if (textBox.CaretIndex == 0 && textBox.SelectionLength == 0)
                            return false;

                        if (textBox.SelectionLength == textBox.Text.Length)
                        {
                            textBox.CaretIndex = textBox.Text.Length;
                            e.Handled = true;
                            return false;
                        }

                        if (textBox.CaretIndex != textBox.Text.Length)
                            return false;

                        return true;
                    }

                case Key.Back:
                    {
                        CurrentCell.BeginEdit(true);
                        return false;
                    }

                case Key.Return:
                    {
                        // Shift+Enter gets the base handling. Plain Enter is marked handled for
                        // ordinary cells, and for add-new-record cells only when no edit is in
                        // progress; in every case the edit is then ended.
                        if (shiftKeyPressed)
                            return base.ProcessEditKey(e);

                        if (CurrentStyle != null)
                        {
                            ISpreadCellRenderer renderer = CurrentCell.Renderer;
                            if (renderer != null)
                            {
                                style = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                                if (style != null && style.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell)
                                {
                                    e.Handled = true;
                                }
                                else if (style != null && !CurrentCell.IsEditing)
                                {
                                    e.Handled = true;
                                }
                            }
                        }

                        CurrentCell.EndEdit();
                        return true;
                    }

                case Key.F2:
                    {
                        textBox = this.CurrentCellUIElement;
                        // When the whole text is selected during an edit, F2 moves the caret to
                        // the end instead of taking the base handling.
                        if (textBox == null || !CurrentCell.IsEditing || textBox.SelectionLength != textBox.Text.Length)
                            return base.ProcessEditKey(e);

                        textBox.CaretIndex = textBox.Text.Length;
                        e.Handled = true;
                        return false;
                    }

                case Key.Tab:
                    {
                        return true;
                    }
            }
            return base.ProcessEditKey(e);
        }

        /// <summary>
        /// A click on the cell that is already current starts an edit unless activation requires a
        /// double-click. Only the exact ClickOnCell setting then puts the caret at the end and
        /// focuses the editor, before the base handling runs.
        /// </summary>
        public override void OnCellMouseDown(int rowIndex, int colIndex, MouseControllerEventArgs e)
		{
			if (CurrentCell.HasCurrentCellAt(rowIndex, colIndex) && !CurrentCell.IsEditing &&
				(GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
			{
				CurrentCell.BeginEdit(true);
			}

			if (CurrentCellUIElement != null && GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.ClickOnCell)
			{
				CurrentCellUIElement.Select(CurrentCellUIElement.Text.Length, 0);
				CurrentCellUIElement.Focus();
			}

			base.OnCellMouseDown(rowIndex, colIndex, e);
		}
	}
}
