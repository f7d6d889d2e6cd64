/*
 * Draws spreadsheet cell text and drives a WPF TextBox as the editor for the current cell.
 * Inactive cells are painted straight from their style, and the current cell's TextBox is set up
 * from the same style. When floating cells are enabled, activating or typing in the current cell
 * measures its text and grows a range across later columns, then rows, until the text fits. That
 * range lives in floatingRange, is reported to covered-range queries and stretches the arranged
 * editor. Selection state saved in the TextBox event handlers lets arranging restore the caret,
 * and lets an arrow key leave the cell only when the caret did not move.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using Spire.Spreadsheet;
using Spire.Spreadsheet.Properties;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellTextBoxRenderer : GridVirtualizingCellRenderer<TextBox> 
    {
        /// <summary>
        /// Length of the last selection recorded by OnSelectionChanged outside of arranging.
        /// ArrangeCellElement reapplies it together with selectionStart.
        /// </summary>
        int selectionLength;
        /// <summary>
        /// The selection as it stood before the TextBox handled an arrow key, captured in
        /// OnPreviewKeyDown. OnKeyDown compares it with the selection afterwards.
        /// </summary>
        int arrowSelectionStart;
        int arrowSelectionLength;
        /// <summary>
        /// -1 means no saved selection, so ArrangeCellElement leaves the editor's selection alone.
        /// OnInitCellValue sets it back to -1 for each new cell value.
        /// </summary>
        int selectionStart = -1;
        /// <summary>
        /// Range the current cell's text spills over, counted in cells. It is set on activation,
        /// reset to GridRangeInfo.der on deactivation, and read by OnQueryCoveredRange and
        /// OnArrangeControl.
        /// </summary>
        GridRangeInfo floatingRange = GridRangeInfo.der;
        /// <summary>
        /// Added to the measured text width before comparing it with the cell width. For example,
        /// text 95 wide plus 7 gives 102, which exceeds a 100-wide cell, so the next column is
        /// added.
        /// </summary>
        double floatingTextPadding = 7;

        public SpreadCellTextBoxRenderer()
        {
            SupportsRenderOptimization = true;
            AllowRecycle = true;
            IsControlTextShown = true;
            IsFocusable = true;

            AllowKeepAliveOnlyCurrentCell = true;
        }

        /// <summary>
        /// Paints the text of a cell that has no hosted editor. When CellUIElements is set, the
        /// elements draw themselves and nothing is painted here.
        /// </summary>
        protected override void DrawText(DrawingContext g, RenderCellArgs e, GridRenderStyleInfo R)
        {
            Thickness padding = new Thickness();
            if (e.CellUIElements != null)
                return;

            #region Draw a covered cell
            padding = R.TextMargins.t();

            if (R.HasImageIndex)
                padding = R.a(padding, e.CellRect.Size);
            else
                padding = R.ErrorInfo.a(padding, e.CellRect.Size);

            // Keeps at least 2 units of horizontal padding, even after the image or error
            // adjustments, so the text does not touch the cell border.
            padding.Left = Math.Max(padding.Left, 2);
            padding.Right = Math.Max(padding.Right, 2);

            //make room for an error symbol at left of edit box
            if (R.HorizontalAlignment == HorizontalAlignment.Left && R.ErrorInfo.HasErrorMessage
                && R.ErrorInfo.ErrorContentAlignment == ImageContentAlignment.Left)
                padding.Left = 20;

            // When the padding consumes the whole cell, the rectangle is empty and no text is
            // drawn.
            Rect rectDisplay = e.a(e.CellRect, padding);
            if (rectDisplay.IsEmpty)
                return;
            #endregion

            #region Render the text
            string displayText;
            double cellValue = 0;

            // When w8(R) holds and the cell is editing with pending control text, that text is
            // painted instead of the formatted value, so the cell shows what was typed.
            if (w8(R) && HasControlText && CurrentCell.IsEditing)
                displayText = ControlText;
            else
                displayText = c(R);

            // Negative numbers switch the style's own Foreground to NegativeForeground when one is
            // set. For example, "-3.5" parses to -3.5 and switches. Values that are not numeric,
            // or not negative, keep their colour.
            if (R.CellValue != null && double.TryParse(R.CellValue.ToString(), out cellValue) && cellValue < 0)
                R.Foreground = R.HasNegativeForeground ? R.NegativeForeground : R.Foreground;

            // Truncates to MaxLength when HasMaxLength is set. For example, MaxLength 5 turns
            // "abcdefgh" into "abcde". Empty text skips the check.
            if (displayText.Length != 0 && displayText.Length > R.MaxLength && R.HasMaxLength)
                displayText = displayText.Remove(R.MaxLength);

            GridTextBoxPaint.PaintText(g, rectDisplay, displayText, R);
            #endregion
        }

        /// <summary>
        /// Prepares a possibly recycled TextBox from the style, so every property a previous cell
        /// may have set is assigned again here.
        /// </summary>
        internal override void RefreshCellStyle(TextBox control, GridRenderStyleInfo style)
        {
            #region Prepare control from style
            base.RefreshCellStyle(control, style);

            GridControl.Model.a(new GridQueryCoveredRangeEventHandler(OnQueryCoveredRange));

            // Narrows each side margin by 2, clamped at zero. A margin of 3 becomes 1, and a
            // margin of 1 becomes 0.
            Thickness padding = style.TextMargins.t();
            //Adjust to make display at the center
            padding.Left = Math.Max(0, padding.Left - 2);
            padding.Right = Math.Max(0, padding.Right - 2);
            if (style.HasImageIndex)
                padding = style.a(padding, style.GridControl);
            else
                padding = style.ErrorInfo.a(padding, style.GridControl, style.CellRowColumnIndex);
            control.Padding = padding;

            // During editing, the editor's text is kept equal to the pending ControlText. It is
            // assigned only when it differs.
            if (w8(style) && HasControlText && CurrentCell.IsEditing)
            {
                if (!control.Text.Equals(ControlText))
                    control.Text = ControlText;
            }

            // Applies the same MaxLength truncation as DrawText to the editor's text. It also sets
            // the control's MaxLength so further typing is capped.
            if (control.Text.Length != 0 && control.Text.Length > style.MaxLength && style.HasMaxLength)
                control.Text = control.Text.Remove(style.MaxLength);

            control.MaxLength = style.MaxLength;

            // The editor always uses a white background, black text and no border, whatever
            // colours the cell style carries.
            control.Background = Brushes.White;

            control.Foreground = Brushes.Black;

            control.BorderThickness = new Thickness(0);

            // Left-to-right resets the transform to identity, which clears a mirror left on a
            // recycled control. Right-to-left mirrors horizontally: the matrix maps x to Width -
            // x, so a point at 0 lands at the right edge.
            if (style.FlowDirection != FlowDirection.RightToLeft)
            {
                control.LayoutTransform = Transform.Identity;
            }
            else
            {
                control.FlowDirection = style.FlowDirection;
                control.TextWrapping = TextWrapping.NoWrap;
                control.LayoutTransform = new System.Windows.Media.MatrixTransform(-1, 0, 0, 1, control.Width, 0);
            }
            #endregion


            GridControl.Model.b(new GridQueryCoveredRangeEventHandler(OnQueryCoveredRange));

        }

        /// <summary>
        /// When floatingRange.a holds for the queried cell, the whole floating range is reported as
        /// that cell's covered range. This makes the spilled-over cells behave as one cell.
        /// </summary>
        private void OnQueryCoveredRange(Object sender, GridQueryCoveredRangeEventArgs args)
        {
            if (floatingRange.a(GridRangeInfo.d(args.CellRowColumnIndex.RowIndex, args.CellRowColumnIndex.ColumnIndex)))
            {
                // OK, cell is within range
                args.Range = new CoveredCellInfo(
                    floatingRange.Top,
                    floatingRange.Left,
                    floatingRange.Bottom,
                    floatingRange.Right);
                args.c(true);
            }
        }

        /// <summary>
        /// Starts from the single cell and adds columns to the right one at a time while the text
        /// plus floatingTextPadding is wider than the margin-reduced range. It then adds rows
        /// downward while the text is taller. For example, with 60-wide columns, zero margins and
        /// text 130 wide: 137 &gt; 60 gives columns c..c+1 (120 wide), and 137 &gt; 120 gives
        /// columns c..c+2 (180 wide), which fits.
        /// </summary>
        private GridRangeInfo ComputeFloatingRange(RowColumnIndex cellIndex)
        {
            GridRangeInfo range = GridRangeInfo.d(cellIndex.RowIndex, cellIndex.ColumnIndex);

            Rect rectMeasure = new Rect();
            FormattedText formattedText;
            TextBox textBox = CurrentCell.Renderer.CurrentCellUIElement as TextBox;
            GridStyleInfo style = GridControl.Model[cellIndex.RowIndex, cellIndex.ColumnIndex];

            // Text still being typed in the editor is measured in preference to the style's
            // formatted text.
            string text = textBox != null
                ? textBox.Text
                : style.FormattedText;

            // rectMeasure is the range's rectangle from GridControl.a, shrunk by the text margins
            // through ApplyMargins.
            rectMeasure = ApplyMargins(GridControl.a(ScrollAxisRegion.Body, ScrollAxisRegion.Body, range, false, false),
                style.TextMargins.t());

            CultureInfo culture = style.q(true);
            FlowDirection flowDirection = style.FlowDirection;
            Typeface typeface = style.Typeface;
            double fontSize = style.ReadOnlyFont.FontSize;
            style.ReadOnlyFont.ad();
            formattedText = new FormattedText(text,
                culture,
                flowDirection,
                typeface,
                fontSize,
                style.Foreground);

            // The column loop is bounded by ColumnCount, so the range never runs past the last
            // column, however wide the text.
            int columnIndex = cellIndex.ColumnIndex + 1;
            while (formattedText.Width + floatingTextPadding > rectMeasure.Width && columnIndex < GridControl.Model.ColumnCount)
            {
                range = GridRangeInfo.c(cellIndex.RowIndex, cellIndex.ColumnIndex, cellIndex.RowIndex, columnIndex);
                columnIndex++;
                rectMeasure = ApplyMargins(this.GridControl.a(ScrollAxisRegion.Body, ScrollAxisRegion.Body, range, false, false), style.TextMargins.t());
            }

            // The row loop keeps the column span found above. columnIndex - 1 is the last column
            // added, or the original column when none was added.
            int rowIndex = cellIndex.RowIndex + 1;
            while (formattedText.Height > rectMeasure.Height && rowIndex < GridControl.Model.RowCount)
            {
                range = GridRangeInfo.c(cellIndex.RowIndex, cellIndex.ColumnIndex, rowIndex, columnIndex - 1);
                rowIndex++;
                rectMeasure = ApplyMargins(this.GridControl.a(ScrollAxisRegion.Body, ScrollAxisRegion.Body, range, false, false), style.TextMargins.t());
            }
            return range;
        }

        /// <summary>
        /// Shrinks rect by the margins on all four sides. For example, (10,10,100,20) with
        /// left/right 2 and top/bottom 1 gives (12,11,96,18). An empty rect, or margins that use up
        /// the whole width or height, return a zero-size rect at the origin rather than Rect.Empty.
        /// </summary>
        public Rect ApplyMargins(Rect rect, Thickness margins)
        {
            System.Windows.Rect result = rect;
            if (result.IsEmpty || rect.Width <= (margins.Left + margins.Right) || rect.Height <= (margins.Top + margins.Bottom))
            {
                return new Rect(0, 0, 0, 0);
            }
            else
            {
                result.Height -= margins.Bottom + margins.Top;
                result.Y += margins.Top;
                result.Width -= margins.Right + margins.Left;
                result.X += margins.Left;
            }
            return result;
        }

        protected override void OnArrangeControl(ArrangeCellArgs args, TextBox control, GridRenderStyleInfo style)
        {
            if (style.TextWrapping != TextWrapping.NoWrap)
            {
                Rect cellRect = args.CellRect;
                if (cellRect.Height < style.Font.ad() * 2)
                    control.TextWrapping = TextWrapping.NoWrap;
            }

            if (style.Font.Orientation != 0)
                control.RenderTransform = null;

            Thickness padding = style.TextMargins.t();
            if (style.HasImageIndex)
                padding = style.a(padding, style.GridControl);
            else
                padding = style.ErrorInfo.a(padding, style.GridControl, style.CellRowColumnIndex);
            control.Padding = padding;

            Rect rectDisplay = new Rect();

            // Stretches the cell rect to cover the floating range by multiplying one cell's size
            // by the cell count. For example, a 60-wide cell with floatingRange.Width 3 arranges
            // the editor 180 wide. The height step works on the already-widened rect.
            if (floatingRange.Width >= 2)
            {
                double dblWidth;
                rectDisplay = args.CellRect;
                dblWidth = rectDisplay.Width * floatingRange.Width;
                args.CellRect = new Rect(args.CellRect.X, args.CellRect.Y, dblWidth, args.CellRect.Height);
            }

            if (floatingRange.Height >= 2)
            {
                double dblHeight;
                rectDisplay = args.CellRect;
                dblHeight = rectDisplay.Height * floatingRange.Height;
                args.CellRect = new Rect(args.CellRect.X, args.CellRect.Y, args.CellRect.Width, dblHeight);
            }

            base.OnArrangeControl(args, control, style);
        }
        
        /// <summary>
        /// Clearing selectionStart here keeps ArrangeCellElement from restoring a caret from a
        /// previous cell value. ControlText is then reloaded from the current style.
        /// </summary>
        protected override void OnInitCellValue()
        {
            base.OnInitCellValue();
            selectionStart = -1;

            ControlText = c(CurrentStyle);
        }

        /// <summary>
        /// A floating range is computed only for cells that are not already covered cells, and only
        /// when floating is enabled in the options or the style. Reset then reloads the editor
        /// text.
        /// </summary>
        protected override void OnActivateCurrentCell()
        {
            CoveredCellInfo coveredCell = GridControl.CoveredCells.d(CurrentCell.RowIndex, CurrentCell.ColumnIndex);
            if (coveredCell == null)
            {
                if (GridControl.Model.Options.EnableFloatingCell || CurrentStyle.EnableFloatingCell)
                    floatingRange = ComputeFloatingRange(CurrentCell.CellRowColumnIndex);
            }

            Reset();
        }
        
        protected override void OnKeepAlive()
        {
            Reset();
        }

        /// <summary>
        /// When floating is enabled, the floating range is dropped and every selected range in the
        /// model is cleared before GridControl.abf is called.
        /// </summary>
        protected override void OnDeactivateCurrentCell()
        {
            if (GridControl.Model.Options.EnableFloatingCell || CurrentStyle.EnableFloatingCell)
            {
                floatingRange = GridRangeInfo.der;
                GridControl.Model.SelectedRanges.Clear();
            }

            GridControl.abf(CellRowColumnIndex);
        }

        protected override void OnRefreshCurrentCell()
        {
            Reset();
            GridControl.abf(CellRowColumnIndex);
        }

        /// <summary>
        /// Replaces the editor text and ControlText with the style's display text, which discards
        /// unsaved typing. IsReadOnly follows the style only when AllowTextSelectionOnReadOnly is
        /// set. Without an editor, GridControl.abf is called instead.
        /// </summary>
        void Reset()
        {

            if (CurrentCellUIElement != null)
            {
                GridRenderStyleInfo style = CurrentStyle;

                string displayText = c(style);

                CurrentCellUIElement.Text = displayText;
                ControlText = displayText;

                if (GridControl.Model.Options.AllowTextSelectionOnReadOnly)
                    CurrentCellUIElement.IsReadOnly = style.ReadOnly;
            }
            else
                GridControl.abf(CellRowColumnIndex);
        }

        internal override string GetElementText(TextBox control)
        {
            return control.Text;
        }

        /// <summary>
        /// Reapplies the selection saved by OnSelectionChanged after the base arrange, so the
        /// user's caret and selection survive a rearrange.
        /// </summary>
        public override void ArrangeCellElement()
        {
            base.ArrangeCellElement();

            if (CurrentCellUIElement != null && selectionStart != -1)
                CurrentCellUIElement.Select(selectionStart, selectionLength);
        }

        /// <summary>
        /// The key and mouse handlers are added with handledEventsToo set to true, so they still
        /// run after the TextBox has marked the event handled. OnKeyDown relies on this for arrow
        /// keys.
        /// </summary>
        internal override void AttachSelectionHandler(TextBox control)
        {
            base.AttachSelectionHandler(control);

            control.AddHandler(TextBoxBase.SelectionChangedEvent, new RoutedEventHandler(this.OnSelectionChanged));
            control.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(this.OnTextChanged));
            control.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(this.OnPreviewKeyDown), true);
            control.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(this.OnKeyDown), true);
            control.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(this.OnMouseRightButtonUp), true);

        }

        /// <summary>
        /// Right-button-up is marked handled only when DisableEditorsContextMenu is set. Otherwise
        /// it passes through untouched.
        /// </summary>
        void OnMouseRightButtonUp(Object sender, MouseButtonEventArgs args)
        {
            if (!GridControl.Model.DisableEditorsContextMenu)
                return;

            args.Handled = true;
        }

        /// <summary>
        /// RemoveHandler matches delegates by target and method, so the new delegate instances here
        /// remove the ones added in AttachSelectionHandler.
        /// </summary>
        internal override void DetachSelectionHandler(TextBox control)
        {
            base.DetachSelectionHandler(control);

            control.RemoveHandler(TextBoxBase.SelectionChangedEvent, new RoutedEventHandler(this.OnSelectionChanged));
            control.RemoveHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(this.OnTextChanged));
            control.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(this.OnPreviewKeyDown));
            control.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(this.OnKeyDown));
            control.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(this.OnMouseRightButtonUp));
        }

        /// <summary>
        /// Runs before the TextBox moves the caret, recording the selection for OnKeyDown to
        /// compare.
        /// </summary>
        void OnPreviewKeyDown(Object sender, KeyEventArgs args)
        {
            TextBox control = (TextBox)sender;

            switch (args.Key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    arrowSelectionStart = control.SelectionStart;
                    arrowSelectionLength = control.SelectionLength;
                    break;
            }
        }

        protected override void OnEditingChanged(Boolean value)
        {
            base.OnEditingChanged(value);
        }
        /// <summary>
        /// Without Shift, if an arrow key left the selection unchanged, the TextBox could not move
        /// the caret, so the grid moves the current cell instead. For example, with text "abc" and
        /// the caret at 3, Right leaves 3/0 as it was and moves to the next cell.
        /// </summary>
        void OnKeyDown(Object sender, KeyEventArgs args)
        {
            TextBox control = (TextBox)sender;
            bool extendSelect = ((args.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0);

            switch (args.Key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                    if (!extendSelect
                       && arrowSelectionStart == control.SelectionStart
                       && arrowSelectionLength == control.SelectionLength)
                        GridControl.MoveCurrentCellWithArrowKey(args);

                    break;
            }
        }

        /// <summary>
        /// string.Equals(object) is true only when CellValue is a string with the same content, so
        /// a non-string value never takes the early return.
        /// </summary>
        void OnTextChanged(Object sender, TextChangedEventArgs args)
        {
            TextBox control = (TextBox)sender;

            if (control.Text.Equals(CurrentStyle.CellValue) && !IsModified)
                return;

            // An undo step is queued only outside arranging and ending an edit, and only when w9
            // and the negated xh check pass.
            if (!IsInArrange && w9(control) && !CurrentCell.IsInEndEdit && !xh(control.Text))
                QueueTextBoxUndo(control);

            if (GridControl.Model.Options.EnableFloatingCell || CurrentStyle.EnableFloatingCell)
            {
                GridRangeInfo range = ComputeFloatingRange(CurrentCell.CellRowColumnIndex);

                // Only growth of the recomputed range in width or height triggers the CurrentCell
                // calls. A range that stays the same or shrinks leaves the current floatingRange
                // in place.
                if (range.Width > floatingRange.Width || range.Height > floatingRange.Height)
                {
                    CurrentCell.ai();
                    CurrentCell.j();
                }
            }

        }

        void OnSelectionChanged(Object sender, RoutedEventArgs args)
        {
            TextBox textbox = (TextBox)sender;

            // Selection changes made while arranging are ignored, so the restore in
            // ArrangeCellElement does not overwrite the saved selection.
            if (IsInArrange)
                return;

            selectionStart = textbox.SelectionStart;
            selectionLength = textbox.SelectionLength;
        }

        /// <summary>
        /// Typing while not editing starts an edit and replaces the editor's whole text with the
        /// typed characters. The event is marked handled afterwards so the TextBox does not insert
        /// them again.
        /// </summary>
        protected override void HandleTextInput(TextCompositionEventArgs args)
        {
            if (CurrentCell.IsEditing)
                return;

            CurrentCell.av();
            CurrentCell.g(true);
            TextBox currentCellUIElement = CurrentCellUIElement;

            if (currentCellUIElement != null)
            {
                #region CharacterCasing

                // Every "\r\n" pair is removed from the typed text before it is assigned.
                Regex rx = new Regex("\r\n");
                string newText = rx.Replace(args.Text, "");

                // Casing is applied by hand because assigning Text directly does not pass through
                // the TextBox's CharacterCasing conversion.
                CharacterCasing CC = currentCellUIElement.CharacterCasing;
                switch (CC)
                {
                    case System.Windows.Controls.CharacterCasing.Lower:
                        {
                            newText = newText.ToLower();
                            break;
                        }
                    case System.Windows.Controls.CharacterCasing.Upper:
                        {
                            newText = newText.ToUpper();
                            break;
                        }
                }
                #endregion

                if (newText == "\r\n")
                    currentCellUIElement.Text += newText;
                else
                    currentCellUIElement.Text = newText;

                // Puts the caret after the new text so typing continues at the end.
                currentCellUIElement.CaretIndex = currentCellUIElement.Text.Length;
            }

            args.Handled = true;
        }

        protected override void OnInitSelectText()
        {
            // A bit test on the option flags: SelectAll selects the whole text, otherwise the
            // selection collapses to the end.
            if ((GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.SelectAll) != 0)
            {
                CurrentCellUIElement.SelectAll();
            }
            else
            {
                // we don't want to transfer the selection from outside the cell, so do a zero length select:
                int textLength = CurrentCellUIElement.Text.Length;
                CurrentCellUIElement.Select(textLength, 0);
                // make sure the edit box has focus, since when clicking cell we might jump to some buffer
                CurrentCellUIElement.Focus();
            }
        }
        protected override void UninitSelectText()
        {
        }

        /// <summary>
        /// Returning false leaves the key for the TextBox or later handlers, as the Back/Delete
        /// case notes; true keeps it here. Ctrl combinations while not editing always return true.
        /// </summary>
        protected override bool OnProcessKeyEvent(KeyEventArgs args)
        {
            bool ctrl = ((args.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0);
            bool extendSelect = ((args.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0);
            TextBox control;
            ISpreadCellRenderer renderer;
            SpreadDataStyleInfo data;

            if (ctrl && !CurrentCell.IsEditing)
                return true;

            switch (args.Key)
            {
                case Key.Back:
                case Key.Delete:
                    CurrentCell.g(true);
                    return false; // the keys are not handled here, someone further in the path needs to handle them!
                case Key.Tab:
                    return true;
                case Key.Up:
                case Key.Down:
                    return true;
                case Key.End:
                case Key.Home:
                    if (!CurrentCell.IsEditing)
                        return true;
                    return false;
                // While editing without Shift, Left at caret 0 with no selection is marked handled
                // and returns true. When the whole text is selected, the selection collapses to
                // position 0 and false is returned, so the TextBox processes nothing further.
                case Key.Left:
                    if (!CurrentCell.IsEditing)
                        return true;
                    if (extendSelect)
                        return false;

                    control = CurrentCellUIElement;
                    if (control == null)
                        return true;

                    if (control.CaretIndex == 0 && control.SelectionLength == 0)
                    {
                        args.Handled = true;
                        return true;
                    }

                    if (control.SelectionLength == control.Text.Length)
                    {
                        control.CaretIndex = 0;
                        args.Handled = true;
                        return false;
                    }
                    return false;
                // Right returns true only when the caret is already at the end of the text, for
                // example caret 2 in "ab". A fully selected text collapses to the end instead.
                case Key.Right:
                    if (!CurrentCell.IsEditing)
                        return true;
                    if (extendSelect)
                        return false;

                    control = CurrentCellUIElement;
                    if (control == null)
                        return true;

                    if (control.CaretIndex == 0 && control.SelectionLength == 0)
                        return false;

                    if (control.SelectionLength == control.Text.Length)
                    {
                        control.CaretIndex = control.Text.Length;
                        args.Handled = true;
                        return false;
                    }

                    if (control.CaretIndex == control.Text.Length)
                        return true;
                    return false;
                // With AcceptsReturn in the style, or with Shift held, the editor is switched to
                // accept returns so a newline is inserted, and false is returned.
                case Key.Return:
                    if (CurrentStyle.AcceptsReturn || extendSelect)
                    {
                        if (CurrentCellUIElement != null && !CurrentCellUIElement.AcceptsReturn)
                            CurrentCellUIElement.AcceptsReturn = true;
                        return false;
                    }

                    if (CurrentStyle != null)
                    {
                        renderer = CurrentCell.Renderer;
                        if (renderer != null)
                        {
                            // The event is marked handled for data cells, except an add-new-record
                            // cell that is being edited.
                            data = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                            if (data != null
                                && (data.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell || !CurrentCell.IsEditing))
                                args.Handled = true;
                        }
                    }

                    if (!(GridControl is GridControl))
                    {
                        CurrentCell.g();
                        return true;
                    }

                    if (GridControl.Model.Options.EnterKeyBehaviour == GridEnterKeyBehaviour.DownArrow)
                        CurrentCell.h();
                    else
                        CurrentCell.g();
                    return true;
                // F2 while the whole text is selected moves the caret to the end instead of
                // keeping the selection. Other cases fall through to the base handling.
                case Key.F2:
                    control = CurrentCellUIElement;
                    if (control != null && CurrentCell.IsEditing && control.SelectionLength == control.Text.Length)
                    {
                        control.CaretIndex = control.Text.Length;
                        args.Handled = true;
                        return false;
                    }
                    break;
                // IME input on a cell that is not editing calls CurrentCell.j before the key is
                // reported as handled.
                case Key.ImeProcessed:
                    if (!CurrentCell.IsEditing)
                        CurrentCell.j();
                    return true;
            }

            return base.OnProcessKeyEvent(args);


        }


        /// <summary>
        /// When CurrentCell.d holds for the clicked cell, it is not editing and DblClickOnCell is
        /// not set in the activation flags, CurrentCell.g(true) runs before the base mouse
        /// handling.
        /// </summary>
        public override void OnMouseDown(int rowIndex, int colIndex, MouseControllerEventArgs eargs)
        {
            if (CurrentCell.d(rowIndex, colIndex) && !CurrentCell.IsEditing
                && (GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
            {
                CurrentCell.g(true);
            }

            base.OnMouseDown(rowIndex, colIndex, eargs);
        }
    }
}
