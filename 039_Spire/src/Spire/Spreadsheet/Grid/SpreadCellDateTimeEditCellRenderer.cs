/*
 * Shows a grid cell's value as a date and edits it with a SprDateEditor. When a cell has no live
 * editor, PaintCell draws the value as text. When the editor is arranged, RefreshCellStyle parses
 * the cell value into the editor's Value, and ApplyEditorStyle copies the date-editor settings
 * onto it. The edit hooks write the editor's value back to the cell through ApplyRowColInEndEdit.
 * RefreshCellStyle detaches the value, selection and right-click handlers before it sets Value and
 * reattaches them afterwards, so its own assignment never reaches control_PropertyChanged.
 */
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Common;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Renderer for date cells. ProcessKeyDown and HandleMouseDown decide when the editor takes
    /// focus and which keys it keeps.
    /// </summary>
    internal class SpreadCellDateTimeEditCellRenderer : GridVirtualizingCellRenderer<SprDateEditor>
    {
        /// <summary>
        /// Both fields are refreshed from the editor on every SelectionChanged event while the
        /// handlers are attached.
        /// </summary>
        private int selectionStart;
        private int selectionLength;

        /// <summary>
        /// Lets the editor be recycled between cells and kept alive only for the current cell.
        /// </summary>
        public SpreadCellDateTimeEditCellRenderer()
		{
			base.SupportsRenderOptimization = true;
			base.AllowRecycle = true;
			base.IsFocusable = true;
            base.AllowKeepAliveOnlyCurrentCell = true;
		}

		/// <summary>
		/// Draws the cell without a live editor, so it returns at once when the cell already has UI
		/// elements. Image margins replace error margins when the style has an image index. Left
		/// and right insets are then raised to at least 2, so a text margin of 0 becomes 2 while 5
		/// stays 5.
		/// </summary>
		protected override void PaintCell(DrawingContext dc, RenderCellArgs e, GridRenderStyleInfo style)
		{
			if (e.CellUIElements != null)
			{
				return;
			}
			Thickness thickness = style.TextMargins.ToThickness();
			Rect rect;
			if (!style.HasImageIndex)
			{
				thickness = style.ErrorInfo.AddErrorMargins(thickness, e.CellRect.Size);
			}
			else
			{
				thickness = style.AddImageMargins(thickness, e.CellRect.Size);
			}
			thickness.Left = Math.Max(thickness.Left, 2.0);
			thickness.Right = Math.Max(thickness.Right, 2.0);
			rect = e.DeflateRect(e.CellRect, thickness);
			if (rect.IsEmpty)
			{
				return;
			}
			string controlText;
			// Shows the editor's pending text when the style asks for it and such text exists;
			// otherwise shows the cell value formatted as a string.
			if (this.ShouldUseControlText(style) && this.HasControlText)
			{
				controlText = this.ControlText;
			}
			else
			{
				controlText = base.GetCellValueAsString(style);
			}
			GridTextBoxPaint.PaintText(dc, rect, controlText, (GridStyleInfo)style);
		}
		/// <summary>
		/// Loads one cell's style and value into a recycled editor. The handlers are detached first
		/// so that setting Value here doesn't go through control_PropertyChanged.
		/// </summary>
		internal override void RefreshCellStyle(SprDateEditor control, GridRenderStyleInfo style)
		{
			base.RefreshCellStyle(control, style);
			this.DetachSelectionHandler(control);
			DateTime dateTime;
			double oADate = 0.0;
			bool flag = false;
			Thickness padding = style.TextMargins.ToThickness();
			// Takes 2 from each side of the text margin and never goes below zero: a margin of 3
			// gives padding 1, and a margin of 1 gives 0.
			padding.Left = Math.Max(0.0, padding.Left - 2.0);
			padding.Right = Math.Max(0.0, padding.Right - 2.0);
			if (style.HasImageIndex)
			{
				padding = style.AddImageMargins(padding, style.GridControl);
			}
			else
			{
				padding = style.ErrorInfo.AddErrorMargins(padding, style.GridControl, style.CellRowColumnIndex);
			}
			control.Padding = padding;
			control.BorderThickness = new Thickness(0.0);
			dateTime = DateTime.Now;
			if (style.CellValue != null)
			{
				string text = style.CellValue.ToString();
				// A date string is tried first; if that fails, a number is read as an OLE
				// Automation date, so 1.5 becomes noon on 31 December 1899. A value that fits
				// neither leaves the editor empty (Value null).
				if (DateTime.TryParse(text, out dateTime))
				{
					flag = true;
				}
				else if (double.TryParse(text, out oADate))
				{
					flag = true;
					dateTime = DateTime.FromOADate(oADate);
				}
			}
			if (flag)
			{
				control.Value = dateTime;
			}
			else
			{
				control.Value = null;
			}
			control.Background = Brushes.White;
			control.Foreground = Brushes.Black;
			// For right-to-left cells, the matrix mirrors the editor horizontally (X scaled by -1)
			// and shifts it right by its own Width, so the mirrored content lands back in the
			// cell's area.
			if (style.FlowDirection == FlowDirection.RightToLeft)
			{
				control.FlowDirection = style.FlowDirection;
				control.TextWrapping = TextWrapping.NoWrap;
				double m = -1.0;
				double m2 = 1.0;
				double width = control.Width;
				double num = 0.0;
				control.LayoutTransform = new MatrixTransform(m, 0.0, 0.0, m2, width, num);
			}
			else
			{
				control.LayoutTransform = Transform.Identity;
			}
			this.AttachSelectionHandler(control);
		}
		/// <summary>
		/// Each editor property takes the cell's own setting when its Has flag is set, else
		/// GridDateTimeEditStyleInfo.Default. PopupDelay and CultureInfo are assigned only when
		/// set, so otherwise the editor keeps whatever value it already holds.
		/// </summary>
		protected override void ApplyEditorStyle(ArrangeCellArgs e, SprDateEditor control, GridRenderStyleInfo style)
		{
			base.ApplyEditorStyle(e, control, style);
			GridDateTimeEditStyleInfo sprDateEditor = style.SprDateEditor;
			GridDateTimeEditStyleInfo modelDefaultStyle = GridDateTimeEditStyleInfo.Default;
			control.CorrectForeground = (sprDateEditor.HasCorrectForeground ? sprDateEditor.CorrectForeground : modelDefaultStyle.CorrectForeground);
			if (sprDateEditor.HasPopupDelay)
			{
				control.PopupDelay = sprDateEditor.PopupDelay;
			}
			control.RepeatButtonBackground = (sprDateEditor.HasRepeatButtonBackground ? sprDateEditor.RepeatButtonBackground : modelDefaultStyle.RepeatButtonBackground);
			control.CustomPattern = (sprDateEditor.HasCustomPattern ? sprDateEditor.CustomPattern : modelDefaultStyle.CustomPattern);
			control.DateTimePattern = (sprDateEditor.HasDateTimePattern ? sprDateEditor.DateTimePattern : modelDefaultStyle.DateTimePattern);
			control.IncorrectForeground = (sprDateEditor.HasIncorrectForeground ? sprDateEditor.IncorrectForeground : modelDefaultStyle.IncorrectForeground);
			control.IsAnimation = (sprDateEditor.HasIsAnimation ? sprDateEditor.IsAnimation : modelDefaultStyle.IsAnimation);
			control.IsAutoCorrect = (sprDateEditor.HasIsAutoCorrect ? sprDateEditor.IsAutoCorrect : modelDefaultStyle.IsAutoCorrect);
			control.IsButtonPopUpEnabled = (sprDateEditor.HasIsButtonPopUpEnabled ? sprDateEditor.IsButtonPopUpEnabled : modelDefaultStyle.IsButtonPopUpEnabled);
			control.IsCalendarEnabled = (sprDateEditor.HasIsCalendarEnabled ? sprDateEditor.IsCalendarEnabled : modelDefaultStyle.IsCalendarEnabled);
			control.IsEmptyDateEnabled = (sprDateEditor.HasIsEmptyDateEnabled ? sprDateEditor.IsEmptyDateEnabled : modelDefaultStyle.IsEmptyDateEnabled);
			control.IsEnabledRepeatButton = (sprDateEditor.HasIsEnabledRepeatButton ? sprDateEditor.IsEnabledRepeatButton : modelDefaultStyle.IsEnabledRepeatButton);
			control.IsHoldMaxWidth = (sprDateEditor.HasIsHoldMaxWidth ? sprDateEditor.IsHoldMaxWidth : modelDefaultStyle.IsHoldMaxWidth);
			control.IsPopupEnabled = (sprDateEditor.HasIsPopupEnabled ? sprDateEditor.IsPopupEnabled : modelDefaultStyle.IsPopupEnabled);
			control.IsScrollingOnCircle = (sprDateEditor.HasIsScrollingOnCircle ? sprDateEditor.IsScrollingOnCircle : modelDefaultStyle.IsScrollingOnCircle);
			control.IsVisibleRepeatButton = (sprDateEditor.HasIsVisibleRepeatButton ? sprDateEditor.IsVisibleRepeatButton : modelDefaultStyle.IsVisibleRepeatButton);
			control.IsWatchEnabled = (sprDateEditor.HasIsWatchEnabled ? sprDateEditor.IsWatchEnabled : modelDefaultStyle.IsWatchEnabled);
			control.MaxDateTime = (sprDateEditor.HasMaxDateTime ? sprDateEditor.MaxDateTime : modelDefaultStyle.MaxDateTime);
			control.MinDateTime = (sprDateEditor.HasMinDateTime ? sprDateEditor.MinDateTime : modelDefaultStyle.MinDateTime);
			control.NoneDateText = (sprDateEditor.HasNoneDateText ? sprDateEditor.NoneDateText : modelDefaultStyle.NoneDateText);
			control.RepeatButtonBorderBrush = (sprDateEditor.HasRepeatButtonBorderBrush ? sprDateEditor.RepeatButtonBorderBrush : modelDefaultStyle.RepeatButtonBorderBrush);
			control.UncertainForeground = (sprDateEditor.HasUncertainForeground ? sprDateEditor.UncertainForeground : modelDefaultStyle.UncertainForeground);
			control.AutoCorrectedHighlightDuration = (sprDateEditor.HasAutoCorrectedHighlighDuration ? sprDateEditor.AutoCorrectedHighlightDuration : modelDefaultStyle.AutoCorrectedHighlightDuration);
			control.Cursor = (sprDateEditor.HasCursor ? sprDateEditor.Cursor : modelDefaultStyle.Cursor);
			if (style.HasCultureInfo)
			{
				control.CultureInfo = style.CultureInfo;
			}
		}
		/// <summary>
		/// After the base sync, ControlValue is reloaded from the current style so the edit starts
		/// from the stored cell value.
		/// </summary>
		protected override void SyncControlValue()
		{
			base.SyncControlValue();
            this.ControlValue = this.GetCellValueFromStyle(this.CurrentStyle);
		}
		/// <summary>
		/// Beginning and ending an edit both push the editor's value into the cell element.
		/// </summary>
		protected override void OnBeginEdit()
		{
			this.ApplyRowColInEndEdit();
		}
		protected override void OnEndEdit()
		{
			this.ApplyRowColInEndEdit();
		}
		/// <summary>
		/// Saving writes the value back and then invalidates the cell so it repaints with the
		/// committed value.
		/// </summary>
		protected override void OnSaveEdit()
		{
			this.ApplyRowColInEndEdit();
			this.GridControl.InvalidateCell(this.CellRowColumnIndex);
		}
		/// <summary>
		/// Cancelling writes nothing back and only repaints the cell.
		/// </summary>
		protected override void OnCancelEdit()
		{
			this.GridControl.InvalidateCell(this.CellRowColumnIndex);
		}
		/// <summary>
		/// A null value, an empty string or the none-date text clears the element's Value to null.
		/// Any other value is parsed as a date and stored; text that fails to parse leaves Value as
		/// it was. Without a live element, the cell is only invalidated.
		/// </summary>
		private void ApplyRowColInEndEdit()
		{
			if (this.CurrentCellUIElement != null)
			{
				GridRenderStyleInfo currentStyle = this.CurrentStyle;
				string text = currentStyle.SprDateEditor.HasNoneDateText ? currentStyle.SprDateEditor.NoneDateText : GridDateTimeEditStyleInfo.Default.NoneDateText;
				if (this.ControlValue == null || this.ControlValue.ToString() == string.Empty || this.ControlValue.ToString() == text)
				{
					this.CurrentCellUIElement.Value = null;
					return;
				}
				DateTime value = DateTime.Now;
				string text2 = this.ControlValue.ToString();
				if (DateTime.TryParse(text2, out value))
				{
					this.CurrentCellUIElement.Value = value;
				}
			}
			else
			{
				this.GridControl.InvalidateCell(this.CellRowColumnIndex);
			}
		}
        /// <summary>
        /// The editor's Value is taken as the cell value as it stands.
        /// </summary>
        internal override object GetStyleCellValue(SprDateEditor _control)
        {
            return _control.Value;
        }
		internal override void AttachSelectionHandler(SprDateEditor _control)
		{
			base.AttachSelectionHandler(_control);
			_control.AddValueChangedHandler(new PropertyChangedCallback(this.control_PropertyChanged));
			_control.SelectionChanged += new RoutedEventHandler(this.control_SelectionChanged);
			// Passing true as the last argument makes the handler run even after the editor has
			// already marked the right-button-up as handled.
			_control.AddHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(this.OnCellControlPreviewMouseRightButtonUp), true);
		}
		/// <summary>
		/// When the model disables editor context menus, the right-button-up is marked handled so
		/// later handlers for the event see it as handled.
		/// </summary>
		private void OnCellControlPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this.GridControl.Model.DisableEditorsContextMenu)
			{
				e.Handled = true;
			}
		}
		/// <summary>
		/// Copies the editor's current selection into the renderer's fields.
		/// </summary>
		private void control_SelectionChanged(object sender, RoutedEventArgs e)
		{
			SprDateEditor sprDateEditor = sender as SprDateEditor;
			this.selectionLength = sprDateEditor.SelectionLength;
			this.selectionStart = sprDateEditor.SelectionStart;
		}
		internal override void DetachSelectionHandler(SprDateEditor _control)
		{
			base.DetachSelectionHandler(_control);
			// New delegate instances still remove the ones added in AttachSelectionHandler,
			// because delegates compare equal by target and method.
			_control.RemoveValueChangedHandler(new PropertyChangedCallback(this.control_PropertyChanged));
			_control.SelectionChanged -= new RoutedEventHandler(this.control_SelectionChanged);
			_control.RemoveHandler(UIElement.MouseRightButtonUpEvent, new MouseButtonEventHandler(this.OnCellControlPreviewMouseRightButtonUp));
		}
		/// <summary>
		/// Reacts to the editor's Value changing. A non-null new value is unboxed as a DateTime.
		/// Changes are ignored during arrange, while the editor is not loaded, or while the current
		/// cell is ending its edit. Any other change rearranges the cell unless
		/// ShouldSkipValueChange rejects the new value.
		/// </summary>
		private void control_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SprDateEditor sprDateEditor = d as SprDateEditor;
			object newValue = null;
			if (e.NewValue != null)
			{
				DateTime dateTime = (DateTime)e.NewValue;
				newValue = dateTime;
			}
			if (this.IsInArrange || !this.IsLoaded(sprDateEditor) || this.CurrentCell.IsInEndEdit)
			{
				return;
			}
			if (!this.ShouldSkipValueChange(newValue))
			{
				this.ArrangeCellElement();
			}
		}

        protected override void OnEditorTextInput(TextCompositionEventArgs e)
        {
            // Text typed while not editing starts an edit and focuses the editor before the typed
            // text is applied. If the cell is already editing, the editor handles the input
            // itself.
            if (this.CurrentCell.IsEditing)
            {
                return;
            }
            this.CurrentCell.BeginEdit();
            this.CurrentCell.FocusCellControl(true);
            if (CurrentCellUIElement != null)
            {
                // Replaces the editor text with the typed characters only when the selection spans
                // the full text length; otherwise the typed text goes
                // wherever the editor already puts it. The caret then lands after the typed
                // characters.
                if (((SprDateEditor)CurrentCellUIElement).SelectionLength == ((SprDateEditor)CurrentCellUIElement).Text.Length)
                {
                    ((SprDateEditor)CurrentCellUIElement).Text = e.Text;
                }
                ((SprDateEditor)CurrentCellUIElement).CaretIndex = e.Text.Length;
            }
        }

        /// <summary>
        /// Each case returns true or false, or falls through to the base handler. With Ctrl held
        /// and no edit running, true is returned before the key is even examined.
        /// </summary>
        protected override bool ProcessKeyDown(KeyEventArgs e)
        {
			bool flag = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) != ModifierKeys.None;
			bool flag2 = (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != ModifierKeys.None;
            if (flag && !this.CurrentCell.IsEditing)
            {
                return true;
            }
            SprDateEditor sprDateEditor = this.CurrentCellUIElement;
            switch (e.Key)
            {
                case Key.Back:
                case Key.End:
                case Key.Home:
                case Key.Delete:
                    // Back, End, Home and Delete go to the editor (focused first, false returned)
                    // only while editing or with Ctrl held.
                    if (this.CurrentCell.IsEditing || flag)
                    {
                        this.CurrentCell.FocusCellControl(true);
                        return false;
                    }
                    return true;

                case Key.Tab:
                    return true;

                // Shift+Return breaks out to the base handler. Plain Return marks the key handled
                // for data cells other than the add-new-record cell, or for that cell when it is
                // not editing, and then always ends the edit.
                case Key.Return:
                    if (flag2)
                    {
                        break;
                    }
                    if (this.CurrentStyle != null)
                    {
                        ISpreadCellRenderer spreadCellRenderer = this.CurrentCell.Renderer;
                        if (spreadCellRenderer != null)
                        {
                            SpreadDataStyleInfo spreadDataStyleInfo = spreadCellRenderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                            if (spreadDataStyleInfo != null && spreadDataStyleInfo.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell)
                            {
                                e.Handled = true;
                            }
                            else if (spreadDataStyleInfo != null && !this.CurrentCell.IsEditing)
                            {
                                e.Handled = true;
                            }
                        }
                    }
                    this.CurrentCell.EndEdit();
                    return true;

                // Left returns true when not editing, or when the selection starts at index 0 with
                // no Shift. Shift+Left returns false.
                case Key.Left:
                    if (!this.CurrentCell.IsEditing)
                    {
                        return true;
                    }
                    if (flag2)
                    {
                        return false;
                    }
                    if (sprDateEditor != null && sprDateEditor.SelectionStart == 0)
                    {
                        return true;
                    }
                    return false;

                case Key.Right:
                    if (!this.CurrentCell.IsEditing)
                    {
                        return true;
                    }
                    if (flag2)
                    {
                        return false;
                    }
                    // Right returns true when the selection reaches the end: with text length 10,
                    // SelectionStart 8 and SelectionLength 2, 8 + 2 == 10, so the result is true.
                    if (sprDateEditor != null && sprDateEditor.SelectionStart + sprDateEditor.SelectionLength == sprDateEditor.Text.Length)
                    {
                        return true;
                    }
                    return false;

                case Key.Up:
                case Key.Down:
                    // Up and Down return true when the whole text is selected. Otherwise they
                    // return true only when the cell is not editing.
                    if (sprDateEditor != null && sprDateEditor.SelectionStart == 0 && sprDateEditor.SelectionLength == sprDateEditor.Text.Length)
                    {
                        return true;
                    }
                    return !this.CurrentCell.IsEditing;
            }
            return base.ProcessKeyDown(e);
        }
		/// <summary>
		/// A click on the current, non-editing cell focuses the editor at once, unless the
		/// activation options include DblClickOnCell. The base handler then runs in every case.
		/// </summary>
		public override void HandleMouseDown(int rowIndex, int columnIndex, MouseControllerEventArgs e)
		{
			if (this.CurrentCell.IsCurrentCell(rowIndex, columnIndex) && !this.CurrentCell.IsEditing && (this.GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
			{
				this.CurrentCell.FocusCellControl(true);
			}
			base.HandleMouseDown(rowIndex, columnIndex, e);
		}
	}
}
