/*
 * Renders and edits spreadsheet cells that hold time spans: a SprTimeEditor control serves the
 * live cell, and a TimeSpanEditPaint draws every other cell. RefreshCellStyle copies format,
 * limits and null text from the cell style into a recycled control, using
 * GridTimeSpanEditStyleInfo.Default for any setting the style lacks, and parses the cell value
 * with TimeSpan.TryParse. ControlValue is shared state: InitializeValue fills it, PaintCell draws
 * it for the current cell, and CopyAndSelectValueText pushes it into the control when editing
 * starts or ends. Keyboard and mouse overrides decide when editing begins and ends.
 */
using Spire.Spreadsheet.Calculations;
using Spire.Spreadsheet.CellEdit;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.PrintInfo;
using Spire.Spreadsheet.Scroll;
using Spire.Spreadsheet.Utilities;
using Spire.Spreadsheet.StringUtilities;
using Spire.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadCellTimeSpanEditCellRenderer : GridVirtualizingCellRenderer<SprTimeEditor>
	{
		/// <summary>
		/// One painter is created per renderer and reused for every cell that PaintCell draws
		/// without a live control.
		/// </summary>
		private TimeSpanEditPaint m_paint;

		#region Init
		public SpreadCellTimeSpanEditCellRenderer()
		{
			// These flags let the base renderer paint cells statically and recycle one editor
			// control, keeping it alive only for the current cell.
			this.SupportsRenderOptimization = true;
			this.AllowRecycle = true;
			this.IsControlTextShown = true;
			this.IsFocusable = true;
			this.AllowKeepAliveOnlyCurrentCell = true;
			this.m_paint = new TimeSpanEditPaint();
		}
		#endregion

		#region Rendering

		protected override void PaintCell(DrawingContext dc, RenderCellArgs e, GridRenderStyleInfo style)
		{
			Thickness childRenderPadding;
			Rect controlRect;

			// A cell that already has UI elements is drawn by its control, so nothing is painted
			// here.
			if (e.CellUIElements != null)
				return;
			childRenderPadding = new Thickness(0);
			if (!style.HasImageIndex)
				childRenderPadding = style.ErrorInfo.InflateThickness(childRenderPadding,
						  style.GridControl, style.CellRowColumnIndex);
			else
				childRenderPadding = style.InflateThickness(childRenderPadding, e.CellRect.Size);

			// Necessary space needed so I can see the mouse cat
			childRenderPadding.Left = Math.Max(childRenderPadding.Left, 2);
			// With zero style padding, both sides end up at 2; a style padding of 5 stays at 5.
			childRenderPadding.Right = Math.Max(childRenderPadding.Right, 2);

			 controlRect = e.InflateRect(e.CellRect, childRenderPadding);
			// An empty rectangle (cell too small after padding) would give nothing to draw.
			if (controlRect.IsEmpty)
				return;

            object controlValue;
            // The current cell shows its uncommitted ControlValue, so typed edits appear before
            // they are stored; other cells show the style value.
            if (this.IsCurrentCellStyle(style) && this.HasControlValue)
                controlValue = this.ControlValue;
            else
                controlValue = this.GetStyleInfoValueForRendering(style);
            m_paint.Paint(dc, controlRect, controlValue.ToString(), style);

			base.PaintCell(dc, e, style);
		}


		/// <summary>
		/// Falls back to the default format when the style is null, has no time span edit settings,
		/// or sets no format; otherwise the style's own format is used.
		/// </summary>
		private string ConvertDateTimeToMaskedTimeFormat(GridRenderStyleInfo info)
		{
			if (info == null)
				return GridTimeSpanEditStyleInfo.Default.Format;
			else if (!info.HasTimeSpanEdit)
				return GridTimeSpanEditStyleInfo.Default.Format;
			else if (info.SprTimeEditor.HasFormat)
				return info.SprTimeEditor.Format;
			else
				return GridTimeSpanEditStyleInfo.Default.Format;
		}

		/// <summary>
		/// Called on a recycled control, so every property is reset from the style here rather than
		/// left over from a previous cell.
		/// </summary>
		internal override void RefreshCellStyle(SprTimeEditor control, GridRenderStyleInfo info)
		{
			base.RefreshCellStyle(control, info);
			// DetachSelectionHandler and AttachSelectionHandler bracket the property updates
			// below; in this class they add and then remove the value-change and right-button
			// handlers.
			this.DetachSelectionHandler(control);
			// Cloned so the adjustment below does not change the style's own margins.
			Thickness p = info.TextMargins.Clone();

			// Subtract necessary space needed so I can see the mouse cat
			p.Left = Math.Max(0, p.Left - 2);
			// Undoes the 2-unit minimum that PaintCell adds, so the control lines up with the
			// painted text: a margin of 5 becomes 3, and a margin of 1 becomes 0.
			p.Right = Math.Max(0, p.Right - 2);

			if (!info.HasImageIndex)
				p = info.ErrorInfo.InflateThickness(p,
						  info.GridControl, info.CellRowColumnIndex);
			else
				p = info.InflateThickness(p, info.GridControl);

			control.Padding = p;
			control.BorderThickness = new Thickness(0);
			control.Foreground = info.Foreground;
            control.AllowNull = info.SprTimeEditor.HasAllowNull ? info.SprTimeEditor.AllowNull : GridTimeSpanEditStyleInfo.Default.AllowNull;
            control.Format = info.SprTimeEditor.HasFormat
				? info.SprTimeEditor.Format : GridTimeSpanEditStyleInfo.Default.Format;
            control.IncrementOnScrolling = info.SprTimeEditor.HasIncrementOnScrolling
				? info.SprTimeEditor.IncrementOnScrolling : GridTimeSpanEditStyleInfo.Default.IncrementOnScrolling;
            control.MinValue = info.SprTimeEditor.HasMinValue
				? info.SprTimeEditor.MinValue : GridTimeSpanEditStyleInfo.Default.MinValue;
            control.MaxValue = info.SprTimeEditor.HasMaxValue
				? info.SprTimeEditor.MaxValue : GridTimeSpanEditStyleInfo.Default.MaxValue;
            control.NullString = info.SprTimeEditor.HasNullString
				? info.SprTimeEditor.NullString : GridTimeSpanEditStyleInfo.Default.NullString;
            control.ShowArrowButtons = info.SprTimeEditor.HasShowArrowButtons
				? info.SprTimeEditor.ShowArrowButtons : GridTimeSpanEditStyleInfo.Default.ShowArrowButtons;
            
			// A cell value of "01:30:00" parses to 1 h 30 min; a null or unparsable value such as
			// "abc" leaves the control empty (null).
			TimeSpan value = new TimeSpan();
			bool parseSucceed = false;
			if (info.CellValue != null)
			{
				string sValue = info.CellValue.ToString();
				if (TimeSpan.TryParse(sValue, out value))
				{
					parseSucceed = true;
				}
			}
			if (parseSucceed)
			{
				control.Value = value;
			}
			else
			{
				control.Value = null;
			}
			control.Background = Brushes.White;
			control.Foreground = Brushes.Black;

			// Right-to-left cells are mirrored horizontally with a scale of -1 on X, shifted back
			// by the control width.
			if (info.FlowDirection == FlowDirection.RightToLeft)
			{
				control.FlowDirection = info.FlowDirection;
                double changeX = -1.0; double changeY = 1.0;
                double width = control.Width; double height = 0;
                
                control.LayoutTransform = new MatrixTransform(changeX, 0, 0, changeY, width, height);

			}
			else
			{
				control.LayoutTransform = System.Windows.Media.Transform.Identity;
			}
			this.AttachSelectionHandler(control);
		}

		protected override void InitializeValue()
		{
			base.InitializeValue();
			// Seeds ControlValue from the display value so PaintCell and CopyAndSelectValueText
			// start from what the cell shows.
			this.ControlValue = GetCellDisplayValue();
			return;
		}

		protected override void OnTextInput(TextCompositionEventArgs e)
		{
			// Typing into a cell that is not yet editing activates it and starts editing, so the
			// first keystroke opens the editor.
			if (CurrentCell.IsEditing)
				return;

			this.CurrentCell.Activate();
			this.CurrentCell.BeginEdit(true);
		}

		protected override void OnEnterEdit()
		{
			CopyAndSelectValueText();
			return;
		}
		protected override void OnExitEdit()
		{
			CopyAndSelectValueText();
			return;
		}
		/// <summary>
		/// Activation and deactivation only raise a change notification for this cell's row and
		/// column so it is redrawn.
		/// </summary>
		protected override void OnCellActivated()
		{
			this.GridControl.NotifyPropertyChanged(CellRowColumnIndex);
			return;
		}
		protected override void OnCellDeactivated()
		{
			this.GridControl.NotifyPropertyChanged(CellRowColumnIndex);
			return;
		}

		/// <summary>
		/// Runs on both entering and leaving edit, re-applying the format and syncing the control
		/// from ControlValue.
		/// </summary>
		private void CopyAndSelectValueText()
		{
            // With no live control there is nothing to sync, so only a redraw of the cell is
            // requested.
            if (this.CurrentCellUIElement == null)
            {
                GridControl.NotifyPropertyChanged(CellRowColumnIndex);
                return;
            }
            this.CurrentCellUIElement.Format = ConvertDateTimeToMaskedTimeFormat(this.CurrentStyle);
			GridRenderStyleInfo styleInfo = this.CurrentStyle;
            string nullString;
            if (styleInfo.SprTimeEditor.HasNullString)
                nullString = styleInfo.SprTimeEditor.NullString;
            else
                nullString = GridTimeSpanEditStyleInfo.Default.NullString;
            // A null value, an empty string or the configured null text all mean "no time", so the
            // control is cleared.
            if (ControlValue == null || ControlValue.ToString() == string.Empty || ControlValue.ToString() == nullString)
            {
                this.CurrentCellUIElement.Value = null;
                return;
            }
            TimeSpan value;
            // If ControlValue does not parse, the control keeps whatever value it already had.
            if (TimeSpan.TryParse(ControlValue.ToString(), out value))
                this.CurrentCellUIElement.Value = value;
        }

		internal override object GetStyleCellValue(SprTimeEditor control)
		{
			// Returns a nullable TimeSpan, so an empty editor stores null in the cell.
			return control.Value;
		}

		#endregion

		#region Init control

		internal override void AttachSelectionHandler(SprTimeEditor control)
		{
			base.AttachSelectionHandler(control);
			// Removes the value-change and right-button-up handlers that DetachSelectionHandler
			// adds.
			control.PropertyChanged -= new PropertyChangedCallback(OnEditControl_ValueChanged);
			control.RemoveHandler(MouseRightButtonUpEvent, new MouseButtonEventHandler(OnEditControl_MouseRightButtonUp));
		}

		internal override void DetachSelectionHandler(SprTimeEditor control)
		{
			base.DetachSelectionHandler(control);
			control.PropertyChanged += new PropertyChangedCallback(OnEditControl_ValueChanged);
			// Passing true registers the handler even for events that are already marked handled.
			control.AddHandler(MouseRightButtonUpEvent, new MouseButtonEventHandler(OnEditControl_MouseRightButtonUp), true);
		}

		void OnEditControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The editor keeps its context menu unless the model disables it; in that case the
			// right-button release is marked handled.
			if (!this.GridControl.Model.DisableEditorsContextMenu)
				return;

			e.Handled = true;
		}

		private void OnEditControl_ValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			SprTimeEditor control = (SprTimeEditor)sender;

			// Changes raised while arranging, from another cell's control, during end-edit, or
			// that leave the value unchanged are ignored; only a real edit of the current cell
			// re-arranges it.
			if (this.IsInArrange)
				return;

			if (!IsCurrentCellUIElement(control))
				return;

			if (this.CurrentCell.IsInEndEdit)
				return;

			if (IsControlValueUnchanged(control.Value))
				return;

			this.ArrangeCellElement();
		}

        #endregion

        #region ICellRenderer Members
        internal override string GetElementText(SprTimeEditor control)
        {
            // An empty editor yields an empty string rather than a text for null.
            Nullable<TimeSpan> ts = control.Value;
            if (ts == null)
                return string.Empty;
            return control.Value.ToString();
        }

		protected override bool OnPreviewKeyDown(KeyEventArgs e)
		{
			bool ctrl = ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != ModifierKeys.None);
            bool shift = ((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != ModifierKeys.None);
			ISpreadCellRenderer renderer;
            SpreadDataStyleInfo info;

            // Ctrl shortcuts on a cell that is not editing return true at once, before any per-key
            // handling.
            if (ctrl && !this.CurrentCell.IsEditing)
                return true;
         
            switch (e.Key)
            {
                #region F2
                case Key.F2:
                    {
                        this.CurrentCell.BeginEdit(true);
                        return false;
                    }
                #endregion
                #region Left & Right
                // Left and Right return true when the cell is not editing, so they act like the
                // other navigation keys; Shift selection is left to the editor.
                case Key.Left:
                    {
                        if (!this.CurrentCell.IsEditing)
                            return true;
                        if (shift)
                            return false;
                        TextBox tb = this.CurrentCellUIElement as TextBox;
                        if (tb == null)
                            return false;
                        // Caret at 0 with no selection: the key is consumed and true is returned.
                        if (tb.CaretIndex == 0 && tb.SelectionLength == 0)
                        {
                            e.Handled = true;
                            return true;
                        }
                        // With all text selected (for example 8 of 8 characters in "01:30:00"),
                        // the caret moves to the start instead of the selection being cleared.
                        if (tb.SelectionLength != tb.Text.Length)
                            return false;
                        tb.CaretIndex = 0;
                        e.Handled = true;
                        return false;
                    }
                case Key.Right:
                    {
                        if (!this.CurrentCell.IsEditing)
                            return true;
                        if (shift)
                            return false;
                        TextBox tb = this.CurrentCellUIElement as TextBox;
                        if (tb == null)
                            return false;
                        // Right mirrors Left: a full selection moves the caret to the end, and a
                        // caret already at the end returns true.
                        if (tb.CaretIndex == 0 && tb.SelectionLength == 0)
                            return false;
                        if (tb.SelectionLength == tb.Text.Length)
                        {
                            tb.CaretIndex = tb.Text.Length;
                            e.Handled = true;
                            return false;
                        }
                        if (tb.CaretIndex != tb.Text.Length)
                            return false;
                        return true;
                    }
                #endregion
                #region Up & Down
                // Arrow, Home and End keys stay inside the editor while editing and return true
                // otherwise.
                case Key.Up:
                case Key.Down:
                    {
                        if (!this.CurrentCell.IsEditing)
                            return true;
                        return false;
                    }
                #endregion
                #region Home & End
                case Key.Home:
                case Key.End:
                    {
                        if (!this.CurrentCell.IsEditing)
                            return true;
                        return false;
                    }
                #endregion
                #region Enter
                case Key.Enter:
                    {
                        // Shift+Enter skips this handling and goes to the base implementation.
                        if (shift)
                            break;
                        if (this.CurrentStyle != null)
                        {
                            renderer = this.CurrentCell.Renderer;
                            if (renderer != null)
                            {
                                info = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
                                if (info != null)
                                {
                                    // Enter is marked handled except while editing the
                                    // add-new-record cell, where it stays unhandled; editing ends
                                    // in both cases.
                                    if (info.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell)
                                        e.Handled = true;
                                    else if (!this.CurrentCell.IsEditing)
                                        e.Handled = true;
                                }
                            }
                        }
                        this.CurrentCell.EndEdit();
						return true;
                    }
                #endregion
                #region Tab & Shift+Tab
                // Tab always returns true without reaching the base implementation.
                case Key.Tab:
                    {
                        return true;
                    }
                #endregion
            }

            return base.OnPreviewKeyDown(e);
		}
		#endregion

		#region SupportMouseOperations
		public override void HandleMouseClick(int clickRowIndex, int clickColIndex, MouseControllerEventArgs e)
		{
			// Clicking the current cell starts editing unless activation needs a double click.
			if (this.CurrentCell.IsCurrentCell(clickRowIndex, clickColIndex) &&
				!this.CurrentCell.IsEditing &&
				(this.GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.DblClickOnCell) == 0)
			{
				this.CurrentCell.BeginEdit(true);
			}

			// Focus is moved only when the activation behavior is exactly ClickOnCell, not when it
			// is combined with other flags.
			if (this.CurrentCell.IsEditing &&
				this.CurrentCellUIElement != null &&
				this.GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.ClickOnCell)
			{
				((UIElement)this.CurrentCellUIElement).Focus();
			}
			base.HandleMouseClick(clickRowIndex, clickColIndex, e);
		}
		#endregion
	}
}
