/*
 * Generic base for grid cell renderers that host a WPF element of type T as the current cell's
 * editor. It records the caret position from TextBox selection changes, and CaptureEditorFocus
 * restores that position when the editor regains focus. Style fonts, alignment, padding and
 * brushes are pushed onto the element through one shared routine, which both ApplyCellStyle and
 * RefreshCellStyle call. The displayed value and text come from the live editor when one exists
 * and from the cell style otherwise. EnsureCellUIElement creates the editor lazily, and
 * ArrangeCellElement re-initializes and re-arranges it, invalidating the cell when there is no
 * element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Spire.Spreadsheet.Cells;
using Spire.Windows.Controls;
using GeneratedInternalTypeHelper = XamlGeneratedNamespace.GeneratedInternalTypeHelper;

namespace Spire.Spreadsheet.Grid
{
	internal abstract class GridVirtualizingCellRenderer<T> : GridVirtualizingCellRendererBase<T>, IAllowKeepAliveOnlyCurrentCell where T : FrameworkElement, new()
	{
		/// <summary>
		/// When set, a mouse down does not force the cell's visuals to be created.
		/// </summary>
		private bool allowKeepAliveOnlyCurrentCell;
		private RoutedEventHandler selectionChangedHandler;
		/// <summary>
		/// Caret index to restore on focus. -1 means no caret position has been recorded yet.
		/// </summary>
		private int lastSelectionStart = -1;

		public GridVirtualizingCellRenderer()
		{
			EditorType = typeof(T);
		}

		public bool AllowKeepAliveOnlyCurrentCell
		{
			get
			{
				return allowKeepAliveOnlyCurrentCell;
			}
			set
			{
				allowKeepAliveOnlyCurrentCell = value;
			}
		}

		internal override void AttachSelectionHandler(T element)
		{
			// The delegate is kept in a field so that DetachSelectionHandler can remove the same
			// instance. A second attach overwrites the field.
			element.AddHandler(TextBoxBase.SelectionChangedEvent, selectionChangedHandler = new RoutedEventHandler(OnEditorSelectionChanged));
			base.AttachSelectionHandler(element);
		}

		public new T CurrentCellUIElement
		{
			get
			{
				// The cast goes through object so that the conversion to the generic T compiles. A
				// null base value stays null.
				return (T)(object)base.CurrentCellUIElement;
			}
			private set
			{
				base.CurrentCellUIElement = value;
			}
		}

		internal override void DetachSelectionHandler(T element)
		{
			element.RemoveHandler(TextBoxBase.SelectionChangedEvent, selectionChangedHandler);
			base.DetachSelectionHandler(element);
		}

		private void OnEditorSelectionChanged(object sender, RoutedEventArgs e)
		{
			// Selection changes raised during arrange are ignored, so layout does not overwrite
			// the recorded caret.
			if (IsInArrange)
			{
				return;
			}
			TextBox textBox = e.OriginalSource as TextBox;
			// Only a collapsed selection (a caret) is recorded. A selected range leaves the
			// previous caret index in place.
			if (textBox != null && textBox.SelectionLength == 0)
			{
				lastSelectionStart = textBox.SelectionStart;
			}
		}

		/// <summary>
		/// Every editor loses mouse capture. Only a TextBox also has all of its text selected.
		/// </summary>
		protected override void SelectAllInEditor(UIElement CellUIElement)
		{
			if (!(CellUIElement is TextBox))
			{
				IInputElement inputElement = CellUIElement;
				if (inputElement != null)
				{
					inputElement.ReleaseMouseCapture();
				}
				return;
			}
			TextBox textBox = (TextBox)CellUIElement;
			textBox.ReleaseMouseCapture();
			textBox.SelectAll();
		}

		protected override void CaptureEditorFocus(UIElement CellUIElement)
		{
			if (!(CellUIElement is TextBox))
			{
				IInputElement inputElement = CellUIElement as IInputElement;
				if (inputElement != null)
				{
					inputElement.CaptureMouse();
				}
				return;
			}
			TextBox textBox = (TextBox)CellUIElement;
			// The caret recorded from an earlier selection change is put back before the editor
			// takes capture and focus.
			if (lastSelectionStart != -1)
			{
				textBox.SelectionStart = lastSelectionStart;
			}
			textBox.CaptureMouse();
			textBox.Focus();
		}

		/// <summary>
		/// Value resolution has three cases. During content initialization the raw style value is
		/// used. When control text is not shown, the value comes from the editor element if there
		/// is one. Otherwise the editor text is parsed into CurrentStyleCopy, so CurrentStyle
		/// itself is left unchanged.
		/// </summary>
		protected override object GetCellDisplayValue()
		{
			if (InInitializeContent)
			{
				return CurrentStyle.CellValue;
			}
			if (!IsControlTextShown)
			{
				if (CurrentCellUIElement != null)
				{
					return this.GetStyleCellValue(CurrentCellUIElement);
				}
				return CurrentStyle.CellValue;
			}
			string controlText = this.GetCellText();
			ApplyTextToStyle(CurrentStyleCopy, controlText);
			return CurrentStyleCopy.CellValue;
		}

		internal virtual object GetStyleCellValue(T element)
		{
			return CurrentStyle.CellValue;
		}

		/// <summary>
		/// The text comes from the live editor when one exists, otherwise from formatting the style
		/// value. A formatting exception's message is returned as the cell text instead of being
		/// thrown.
		/// </summary>
		public override sealed string GetCellText()
		{
			if (CurrentCellUIElement != null)
			{
				return this.GetElementText(CurrentCellUIElement);
			}
			try
			{
				return this.FormatCellText(CurrentStyle, CurrentStyle.CellValue);
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
		}

		internal virtual string GetElementText(T element)
		{
			return element.ToString();
		}

		/// <summary>
		/// Runs only when a current cell exists. It re-initializes that cell, then arranges the
		/// editor using the arrange arguments stored for it. Without an editor, the cell is only
		/// invalidated so that it repaints.
		/// </summary>
		public override void ArrangeCellElement()
		{
			if (!HasCurrentCellState)
			{
				return;
			}
			InitializeCurrentCell(GridControl, CellRowColumnIndex, ActivateOptions);
			if (CurrentCellUIElement != null)
			{
				T currentCellUIElement = CurrentCellUIElement;
				ArrangeCellArgs element = VirtualizingCellsControl.GetArrangeCellArgs(currentCellUIElement);
				InitializeCellUIElement(currentCellUIElement, CurrentStyle);
				ArrangeCellUIElement(element, currentCellUIElement, CurrentStyle);
			}
			else
			{
				GridControl.InvalidateCell(CellRowColumnIndex);
			}
		}

		/// <summary>
		/// Returns true only when this call created the editor. It returns false if an editor
		/// already exists or if no element container is available after trying to ensure visuals.
		/// </summary>
		public bool EnsureCellUIElement()
		{
			if (CurrentCellUIElement != null)
			{
				return false;
			}
			GridControl.TryEnsureVisuals(CellRowColumnIndex);
			CellUIElements cellUIElements = GridControl.GetCellUIElements(CellRowColumnIndex);
			if (cellUIElements != null)
			{
				CurrentCellUIElement = CreateCellUIElement(cellUIElements);
				return true;
			}
			return false;
		}

		public override void ApplyCellStyle(T element, GridRenderStyleInfo style)
		{
			this.ApplyStyleToElement(element, style);
		}

		private void ApplyStyleToElement(T element, GridRenderStyleInfo style)
		{
			// Margins start from a copy of the style's text margins. They are widened for the cell
			// image when an image index is set, and otherwise adjusted by the error info.
			Thickness textMargins = style.TextMargins.Clone();
			if (style.HasImageIndex)
			{
				textMargins = style.ApplyImageMargins(textMargins, style.GridControl);
			}
			else
			{
				textMargins = style.ErrorInfo.ModifyThickness(textMargins, style.GridControl, style.CellRowColumnIndex);
			}
			GridFontInfo readOnlyFont = style.ReadOnlyFont;
			element.SetValue(Control.FontFamilyProperty, readOnlyFont.FontFamily);
			element.SetValue(Control.FontSizeProperty, readOnlyFont.FontSize);
			element.SetValue(Control.FontStretchProperty, readOnlyFont.FontStretch);
			element.SetValue(Control.FontWeightProperty, readOnlyFont.FontWeight);
			element.SetValue(Control.FontStyleProperty, readOnlyFont.FontStyle);
			element.SetValue(TextBox.TextDecorationsProperty, readOnlyFont.TextDecorations);
			// Text alignment is derived from horizontal alignment; for example, Stretch becomes
			// Justify.
			element.SetValue(TextBox.TextAlignmentProperty, ToTextAlignment(style.HorizontalAlignment));
			element.SetValue(Control.HorizontalContentAlignmentProperty, style.HorizontalAlignment);
			element.SetValue(FrameworkElement.HorizontalAlignmentProperty, style.HorizontalAlignment);
			element.SetValue(FrameworkElement.VerticalAlignmentProperty, style.VerticalAlignment);
			element.SetValue(Control.VerticalContentAlignmentProperty, style.VerticalAlignment);
			// A nonzero orientation rotates the element by that many degrees; for example, 90
			// turns the text on its side.
			if (readOnlyFont.Orientation != 0)
			{
				element.RenderTransform = new RotateTransform(readOnlyFont.Orientation);
			}
			// Padding and text-editing properties are skipped for data-bound template cells.
			if (!(this is SpreadCellDataBoundTemplateRenderer))
			{
				element.SetValue(Control.PaddingProperty, textMargins);
				element.SetValue(TextBox.TextWrappingProperty, style.TextWrapping);
				element.SetValue(TextBox.CharacterCasingProperty, style.CharacterCasing);
				element.SetValue(TextBoxBase.AutoWordSelectionProperty, style.AutoWordSelection);
				element.SetValue(TextBoxBase.AcceptsReturnProperty, style.AcceptsReturn);
			}
			element.SetValue(Control.ForegroundProperty, style.Foreground);
			element.SetValue(TextBoxBase.SelectionBrushProperty, style.SelectionBrush);
			element.SetValue(TextBoxBase.SelectionOpacityProperty, style.SelectionOpacity);
			element.SetValue(TextBoxBase.CaretBrushProperty, style.CaretBrush);
			if (style.ReadOnlyIsThemed)
			{
				string visualStyle = GridVisualStyleHelper.GetVisualStyle(element);
				if (visualStyle != string.Empty)
				{
					SkinStorage.SetVisualStyle(element, visualStyle);
				}
				else
				{
					SkinStorage.SetVisualStyle(element, GeneratedInternalTypeHelper.DecryptString("", 3));
				}
			}
		}

		internal override void RefreshCellStyle(T element, GridRenderStyleInfo style)
		{
			this.ApplyStyleToElement(element, style);
		}

		/// <summary>
		/// Maps Left, Center and Right directly and Stretch to Justify. Any other value stays Left.
		/// </summary>
		private TextAlignment ToTextAlignment(HorizontalAlignment alignment)
		{
			TextAlignment result = TextAlignment.Left;
			switch (alignment)
			{
			case HorizontalAlignment.Left:
				result = TextAlignment.Left;
				break;
			case HorizontalAlignment.Center:
				result = TextAlignment.Center;
				break;
			case HorizontalAlignment.Right:
				result = TextAlignment.Right;
				break;
			case HorizontalAlignment.Stretch:
				result = TextAlignment.Justify;
				break;
			}
			return result;
		}

		public override void HandleCellMouseDown(RowColumnIndex cellIndex, MouseEventArgs mouseEventArgs)
		{
			// Visuals are created on mouse down only when keep-alive-only mode is off, the options
			// include ActivateOnMouseDown, and the helper reports no pressed button.
			if (!AllowKeepAliveOnlyCurrentCell && (GridControl.Model.Options.ActivateCurrentCellBehavior & SpreadCellActivateAction.ActivateOnMouseDown) != 0 && !WpfHelper.GetPressedButton(mouseEventArgs).HasValue)
			{
				GridControl.TryEnsureVisuals(cellIndex);
			}
			base.HandleCellMouseDown(cellIndex, mouseEventArgs);
		}

		protected void QueueTextBoxUndo(TextBoxBase textBox)
		{
			// The undo is posted to the dispatcher at Send priority, so it runs after the current
			// handler returns instead of inside it.
			textBox.Dispatcher.BeginInvoke(DispatcherPriority.Send, (DispatcherOperationCallback)UndoTextBox, textBox);
		}

		private object UndoTextBox(object target)
		{
			// Only a TextBox target is undone. Other TextBoxBase types pass through with no
			// effect.
			TextBox textBox = target as TextBox;
			if (textBox != null)
			{
				textBox.Undo();
			}
			return null;
		}

		public override void ClearPendingState()
		{
			// The pending state collection may be null, in which case there is nothing to clear.
			if (pendingCellStates != null)
			{
				pendingCellStates.Clear();
			}
		}
	}
}
