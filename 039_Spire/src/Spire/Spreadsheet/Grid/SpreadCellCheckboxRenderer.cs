/*
 * Renders boolean grid cells as checkboxes: a live WPF CheckBox where the cell has UI elements,
 * and a painted checkbox from CheckBoxPaint everywhere else. ApplyCellStyle and RefreshCellStyle
 * convert the cell value to bool? and load it into the control with the change handlers detached,
 * so loading a value is not taken as a user toggle. User toggles raise Checked, Unchecked or
 * Indeterminate, and each of these routes to CommitCheckState, which starts editing and pushes the
 * display value into the cell. Three queues of pre-built CheckBoxes, one per entry of `states`,
 * are filled by UpdatePreventQueue and drawn from by GetPooledCheckBox.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet.Scroll;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellCheckboxRenderer : GridVirtualizingCellRenderer<System.Windows.Controls.CheckBox>
    {
        /// <summary>
        /// The order fixes the pool keys: index 0 is null (indeterminate), 1 is true and 2 is
        /// false. Any bool? value is one of these, so Array.IndexOf in GetPooledCheckBox always
        /// finds a key.
        /// </summary>
        private static readonly bool?[] states = new bool?[]
		{
			null,
			true,
			false
		};
		private CheckBoxPaint checkBoxPaint;
		/// <summary>
		/// Keyed by state index 0..2; each queue holds CheckBoxes already set to that state.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.Queue<CheckBox>> preventCheckBoxes = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Queue<CheckBox>>();
		/// <summary>
		/// Default number of boxes per queue, so the constructor builds 3 × 20 = 60 CheckBoxes.
		/// </summary>
		private int preventAnimiationQueueCount = 20;
		public SpreadCellCheckboxRenderer()
		{
			this.AllowKeepAliveOnlyCurrentCell = true;
			this.SupportsRenderOptimization = true;
			this.AllowRecycle = true;
			this.IsModifiable = true;
			this.IsFocusable = true;
			// Used only to read the default font family and size for the painter.
			CheckBox checkBox = new CheckBox();
			this.checkBoxPaint = new CheckBoxPaint(CheckerPlacement.BeforeContent, false, new Thickness(0), new Typeface(checkBox.FontFamily.Source), checkBox.FontSize, Brushes.Black);
			((IPaintOptions)this.checkBoxPaint).SetTextTrimming(TextTrimming.None);
			((IPaintOptions)this.checkBoxPaint).SetHorizontalAlignment(TextAlignment.Center);
			((IPaintOptions)this.checkBoxPaint).SetVerticalAlignment(VerticalAlignment.Center);
			this.checkBoxPaint.SetMustHitTestOverride(true);
			// UpdatePreventQueue sets AllowRecycle to false, so the flag set above does not
			// survive construction.
			this.UpdatePreventQueue();
		}
		public int PreventAnimationQueueCount
		{
			get
			{
				return this.preventAnimiationQueueCount;
			}
			// Every set rebuilds all three queues from scratch. A value of zero or less leaves
			// them empty, which GetPooledCheckBox tolerates because it pads before dequeuing.
			set
			{
				this.preventAnimiationQueueCount = value;
				this.UpdatePreventQueue();
			}
		}
		internal override void RefreshCellStyle(CheckBox rendererControl, GridRenderStyleInfo style)
		{
			Thickness thickness = style.TextMargins.ThicknessToMargin();
			// Only one extra margin is added: the image margin wins, and the error-info margin
			// applies only when the cell has no image.
			if (style.HasImageIndex)
			{
				thickness = style.GetImageMargin(thickness, style.GridControl);
			}
			else
			{
				thickness = style.ErrorInfo.GetErrorInfoMargin(thickness, style.GridControl, style.CellRowColumnIndex);
			}
			rendererControl.Padding = thickness;
			rendererControl.FontFamily = style.Font.FontFamily;
			rendererControl.FontSize = style.Font.FontSize;
			rendererControl.FontStretch = style.Font.FontStretch;
			rendererControl.FontWeight = style.Font.FontWeight;
			rendererControl.FontStyle = style.Font.FontStyle;
			rendererControl.HorizontalAlignment = style.HorizontalAlignment;
			rendererControl.VerticalAlignment = style.VerticalAlignment;
			if (style.ReadOnlyIsThemed)
			{
				string text = GridVisualStyleHelper.GetCurrentVisualStyle(rendererControl);
				if (text != string.Empty)
				{
#pragma warning disable 612, 618
                    Spire.Windows.Controls.SkinStorage.SetVisualStyle(rendererControl, text);
#pragma warning restore 612, 618
				}
				else
				{
#pragma warning disable 612, 618
                    Spire.Windows.Controls.SkinStorage.SetVisualStyle(rendererControl, "");
#pragma warning restore 612, 618
				}
			}
			// Detaching before IsChecked is assigned stops the Checked/Unchecked events from
			// calling CommitCheckState while the value is loaded; AttachSelectionHandler at the
			// end restores them.
			this.DetachSelectionHandler(rendererControl);
			rendererControl.BeginInit();
			rendererControl.IsThreeState = style.IsThreeState;
			object obj = base.GetCellValue(style);
			// In two-state mode a null or empty value becomes false, so an empty cell shows as
			// unchecked. In three-state mode null is kept.
			if (!style.IsThreeState && (obj == null || obj.ToString() == ""))
			{
				obj = false;
			}
			rendererControl.IsChecked = (bool?)ValueConverter.ConvertObject(obj, typeof(bool?), style.GetFormat(true));
			rendererControl.EndInit();
			if (style.FlowDirection == FlowDirection.RightToLeft)
			{
				rendererControl.FlowDirection = style.FlowDirection;
				// The matrix (-1, 0, 0, 1, Width, 0) mirrors horizontally and shifts by the
				// control width: with Width 16, x = 4 maps to -4 + 16 = 12.
				double dx = -1.0;
				double scaleY = 1.0;
				double offsetX = rendererControl.Width;
				double offsetY = 0.0;
				rendererControl.LayoutTransform = new MatrixTransform(dx, 0.0, 0.0, scaleY, offsetX, offsetY);
			}
			else
			{
				// Resetting to identity keeps a recycled control that was last used for a
				// right-to-left cell from staying mirrored.
				rendererControl.LayoutTransform = Transform.Identity;
			}
			this.AttachSelectionHandler(rendererControl);
		}
		/// <summary>
		/// Same work as RefreshCellStyle, except the value is loaded before the styling and flow
		/// direction is not touched.
		/// </summary>
		public override void ApplyCellStyle(CheckBox rendererControl, GridRenderStyleInfo style)
		{
			this.DetachSelectionHandler(rendererControl);
			rendererControl.BeginInit();
			rendererControl.IsThreeState = style.IsThreeState;
			object obj = base.GetCellValue(style);
			if (!style.IsThreeState && (obj == null || obj.ToString() == ""))
			{
				obj = false;
			}
			rendererControl.IsChecked = (bool?)ValueConverter.ConvertObject(obj, typeof(bool?), style.GetFormat(true));
			rendererControl.EndInit();
			this.AttachSelectionHandler(rendererControl);
			Thickness thickness = style.TextMargins.ThicknessToMargin();
			if (style.HasImageIndex)
			{
				thickness = style.GetImageMargin(thickness, style.GridControl);
			}
			else
			{
				thickness = style.ErrorInfo.GetErrorInfoMargin(thickness, style.GridControl, style.CellRowColumnIndex);
			}
			rendererControl.Padding = thickness;
			rendererControl.FontFamily = style.Font.FontFamily;
			rendererControl.FontSize = style.Font.FontSize;
			rendererControl.FontStretch = style.Font.FontStretch;
			rendererControl.FontWeight = style.Font.FontWeight;
			rendererControl.FontStyle = style.Font.FontStyle;
			rendererControl.HorizontalAlignment = style.HorizontalAlignment;
			rendererControl.VerticalAlignment = style.VerticalAlignment;
			if (style.ReadOnlyIsThemed)
			{
				string text = GridVisualStyleHelper.GetCurrentVisualStyle(rendererControl);
				if (text != string.Empty)
				{
#pragma warning disable 612, 618
                    Spire.Windows.Controls.SkinStorage.SetVisualStyle(rendererControl, text);
#pragma warning restore 612, 618
				}
				else
				{
#pragma warning disable 612, 618
                    Spire.Windows.Controls.SkinStorage.SetVisualStyle(rendererControl, "");
#pragma warning restore 612, 618
				}
			}
		}
		protected override void ArrangeCheckBox(ArrangeCellArgs args, CheckBox rendererControl, GridRenderStyleInfo style)
		{
			// The painter's rect is centered, following the alignments set in the constructor.
			// Left, Right, Top and Bottom then move it to a 1-pixel inset, while Center and
			// Stretch keep it centered.
			Rect location = this.checkBoxPaint.CalculateCheckBoxRect(args.CellRect, string.Empty);
			if (style.HorizontalAlignment == HorizontalAlignment.Left)
			{
				location.X = args.CellRect.X + 1.0;
			}
			else
			{
				if (style.HorizontalAlignment == HorizontalAlignment.Right)
				{
					// Example: cell X = 100, Width = 80 and control Width = 13 give 100 + 80 - 1 -
					// 13 = 166.
					location.X = args.CellRect.X + args.CellRect.Width - 1.0 - rendererControl.Width;
				}
			}
			if (style.VerticalAlignment == VerticalAlignment.Top)
			{
				location.Y = args.CellRect.Y + 1.0;
			}
			else
			{
				if (style.VerticalAlignment == VerticalAlignment.Bottom)
				{
					location.Y = args.CellRect.Y + args.CellRect.Height - 1.0 - rendererControl.Height;
				}
			}
			base.ArrangeElement(rendererControl, location, args.ForceMeasure, false);
		}
		protected override CheckBox GetPooledCheckBox(ArrangeCellArgs args, GridRenderStyleInfo style)
		{
			// A value that is not a bool gives null and so draws from the indeterminate queue,
			// index 0.
			bool? key = style.CellValue as bool?;
			int num = Array.IndexOf<bool?>(SpreadCellCheckboxRenderer.states, key);
			Queue<CheckBox> queue = this.preventCheckBoxes[num];
			// Adding one box before taking one means the queue is never empty on Dequeue, and its
			// size stays the same.
			this.PadQueue(queue, num);
			return queue.Dequeue();
		}
		internal override object GetStyleCellValue(CheckBox rendererControl)
		{
			// Indeterminate is returned as null, so three-state cells store null.
			return rendererControl.IsChecked;
		}
		protected override void HookKeyDown()
		{
			// Paired with the removal in UnhookKeyDown, so the Space handler is attached only
			// while the key hook is active.
			this.GridControl.PreviewKeyDown += new KeyEventHandler(this.CheckBox_PreviewKeyDown);
			base.HookKeyDown();
			// Scrolls the current cell into view when its element does not exist yet.
			if (this.CurrentCellUIElement == null)
			{
				this.GridControl.MakeCurrentCellVisible(base.CellRowColumnIndex);
			}
		}
		public override void HandleMouseDown(int rowIndex, int colIndex, MouseControllerEventArgs e)
		{
			// Starting the edit first means the base handling works against an editing cell.
			if (this.CurrentCell.IsCurrentCell(rowIndex, colIndex) && !this.CurrentCell.IsEditing)
			{
				this.CurrentCell.BeginEdit(true);
			}
			base.HandleMouseDown(rowIndex, colIndex, e);
		}
		protected override bool HandleKeyDown(KeyEventArgs e)
		{
			if (e.Handled)
			{
				return true;
			}
			Key key = e.Key;
			if (key != Key.Return)
			{
				return base.HandleKeyDown(e);
			}
			if (this.CurrentStyle != null)
			{
				ISpreadCellRenderer renderer = this.CurrentCell.Renderer;
				if (renderer != null)
				{
					SpreadDataStyleInfo spreadDataStyleInfo = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
					if (spreadDataStyleInfo != null)
					{
						// Return is marked handled except on an add-new-record cell that is being
						// edited, where it stays unhandled for other handlers.
						if (spreadDataStyleInfo.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell || !this.CurrentCell.IsEditing)
						{
							e.Handled = true;
						}
					}
				}
			}
			// Return commits any open edit and then reopens editing on the same cell. The method
			// reports true whether or not e was marked handled.
			if (this.CurrentCell.IsEditing)
			{
				this.CurrentCell.EndEdit();
			}
			this.CurrentCell.BeginEdit();
			return true;
		}
		protected virtual void CommitCheckState(CheckBox rendererControl)
		{
			// A false result from the change notification cancels the commit before any edit
			// starts.
			if (!this.NotifyCurrentCellChanging(rendererControl))
			{
				return;
			}
			this.CurrentCell.BeginEdit(true);
			this.CurrentCellUIElement.Focus();
			object cellValue = this.GetCellDisplayValue();
			// The cell element is re-arranged only when ChangeValue returns false.
			if (this.ChangeValue(cellValue))
			{
				return;
			}
			this.ArrangeCellElement();
		}
		public override void HandleSelection(FrameworkElement element, MouseControllerEventArgs e)
		{
			// In MultiSimple mode each click toggles the selection of the clicked row, covering
			// columns 0 to ColumnCount - 1.
			if (this.GridControl.Model.Options.ListBoxSelectionMode == GridSelectionMode.MultiSimple)
			{
				RowColumnIndex rowColumnIndex = ((Spire.Spreadsheet.Scroll.ScrollAxisControl)this.GridControl).GetRowColumnIndexFromPoint(e.Location);
				GridRangeInfo gridRangeInfo = GridRangeInfo.Cells(rowColumnIndex.RowIndex, 0, rowColumnIndex.RowIndex, this.GridControl.Model.ColumnCount - 1);
				SpreadDataControl spreadDataControl = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(this.GridControl);
				// A whole-table selection is removed first, so the toggle below acts on a single
				// row range.
				if (this.GridControl.Model.SelectedRanges.Contains(GridRangeInfo.Table()))
				{
					this.GridControl.Model.SelectedRanges.Remove(GridRangeInfo.Table());
				}
				if (this.GridControl.Model.SelectedRanges.Contains(gridRangeInfo))
				{
					this.GridControl.Model.SelectedRanges.Remove(gridRangeInfo);
					// The data control's SelectedItems is kept in step with the row toggle, using
					// its current SelectedItem, when such a parent exists.
					if (spreadDataControl != null && spreadDataControl.SelectedItem != null)
					{
						spreadDataControl.SelectedItems.Remove(spreadDataControl.SelectedItem);
					}
				}
				else
				{
					this.GridControl.Model.SelectedRanges.Add(gridRangeInfo);
					if (spreadDataControl != null && spreadDataControl.SelectedItem != null)
					{
						spreadDataControl.SelectedItems.Add(spreadDataControl.SelectedItem);
					}
				}
				this.CurrentCell.InitValue();
				this.GridControl.InvalidateCells(gridRangeInfo);
			}
			// Base handling runs in every selection mode.
			base.HandleSelection(element, e);
		}
		protected override void UnhookKeyDown()
		{
			this.GridControl.PreviewKeyDown -= new KeyEventHandler(this.CheckBox_PreviewKeyDown);
			base.UnhookKeyDown();
			this.GridControl.MakeCurrentCellVisible(base.CellRowColumnIndex); 
		}
		protected override void UpdateControlValue()
		{
			base.UpdateControlValue();
			// Set after the base call, so the checkbox display value is what ControlValue holds.
			this.ControlValue = this.GetCellDisplayValue();
		}
		protected override void DrawCell(DrawingContext dc, RenderCellArgs args, GridRenderStyleInfo style)
		{
			// A cell with live UI elements is drawn by its CheckBox control, so nothing is painted
			// here.
			if (args.CellUIElements != null)
			{
				return;
			}
			Rect cellRect = args.CellRect;
			string visualState = "Empty";
			// Matches the value loading: a two-state cell with a null value is painted unchecked
			// instead of indeterminate.
			if (!style.IsThreeState && style.CellValue == null)
			{
				this.checkBoxPaint.RenderControl(dc, cellRect, visualState, new bool?(false), style, base.AllowRecycle);
			}
			else
			{
				this.checkBoxPaint.RenderControl(dc, cellRect, visualState, style.CellValue as bool?, style, base.AllowRecycle);
			}
			base.DrawCell(dc, args, style);
		}
		internal override void DetachSelectionHandler(CheckBox rendererControl)
		{
			// All three events must be removed together, because RefreshCellStyle and
			// ApplyCellStyle always detach before attaching. This keeps each handler subscribed at
			// most once.
			rendererControl.Indeterminate -= new RoutedEventHandler(this.ApplyThreeStateCheckBoxState);
			rendererControl.Checked -= new RoutedEventHandler(this.ApplyCheckBoxState);
			rendererControl.Unchecked -= new RoutedEventHandler(this.ApplyTwoStateCheckBoxState);
		}
		internal override void AttachSelectionHandler(CheckBox rendererControl)
		{
			rendererControl.Checked += new RoutedEventHandler(this.ApplyCheckBoxState);
			rendererControl.Unchecked += new RoutedEventHandler(this.ApplyTwoStateCheckBoxState);
			rendererControl.Indeterminate += new RoutedEventHandler(this.ApplyThreeStateCheckBoxState);
		}
		private void UpdatePreventQueue()
		{
			this.AllowRecycle = false;
			// Three iterations, one per entry of `states`; each pass replaces that key's queue.
			for (int i = 0; i < 3; i++)
			{
				Queue<CheckBox> queue = new Queue<CheckBox>();
				this.preventCheckBoxes[i] = queue;
				while (queue.Count < this.preventAnimiationQueueCount)
				{
					this.PadQueue(queue, i);
				}
			}
		}
		private void ApplyThreeStateCheckBoxState(object sender, RoutedEventArgs e)
		{
			// State changes raised during layout are ignored, so arranging a pooled box does not
			// commit a value.
			if (this.IsInArrange)
			{
				return;
			}
			CheckBox rendererControl = (CheckBox)sender;
			this.CommitCheckState(rendererControl);
		}
		private void ApplyCheckBoxState(object sender, RoutedEventArgs e)
		{
			if (this.IsInArrange)
			{
				return;
			}
			CheckBox rendererControl = (CheckBox)sender;
			this.CommitCheckState(rendererControl);
		}
		private void ApplyTwoStateCheckBoxState(object sender, RoutedEventArgs e)
		{
			if (this.IsInArrange)
			{
				return;
			}
			CheckBox rendererControl = (CheckBox)sender;
			this.CommitCheckState(rendererControl);
		}
		private void CheckBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Space)
			{
				// Space on a cell that is not editing opens an edit and confirms it at once. The
				// key is not marked handled, so the CheckBox still receives it.
				if (!CurrentCell.IsEditing)
				{
					CurrentCell.BeginEdit(true);
					CurrentCell.ConfirmChanges();
				}
			}
		}

		private void PadQueue(Queue<CheckBox> queue, int state)
		{
			// Each call adds exactly one box, preset to states[state] and arranged at the
			// painter's checkbox size from the origin inside BeginInit/EndInit.
			CheckBox checkBox = new CheckBox();
			checkBox.BeginInit();
			checkBox.IsChecked = SpreadCellCheckboxRenderer.states[state];
			Rect rect = new Rect(new Point(0.0, 0.0), this.checkBoxPaint.CheckBoxSize);
			checkBox.Arrange(rect);
			checkBox.EndInit();
			queue.Enqueue(checkBox);
		}
	}
}
