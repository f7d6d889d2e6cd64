/*
 * Renders and drives a combo box cell in a spreadsheet grid. ArrangeCell rebinds the drop-down
 * list to the cell model's items source on each arrange, using the style's display and value
 * members, and restores the selection from the cell value. The key, click and paste handlers keep
 * the list's selection and highlight in step with the text box. GetComboboxValueFromList,
 * GetCellValue and ControlValue turn a selected item into display text or a value member through
 * ITypedList or TypeDescriptor. The handlers are added in AttachHandlers and removed in
 * DetachHandlers. The F2 flag is set by ProcessKeyDown, read by ApplyRenderStyle and cleared by
 * ResetState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.Windows;
using Spire.Windows.Data;
using Spire.Windows.Editors;
using Spire.Spreadsheet.Grid.Editing;
using Spire.Spreadsheet.Grid.Library;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Grid.UIAdorners;
using System.ComponentModel;
using System.Windows;
using Spire.Windows._2010.MVVM.Model;
using System.Windows.Controls.Primitives;
using Spire.Windows.Views.Grid.Library;

namespace Spire.Spreadsheet.Grid
{
	/// <summary>
	/// This SpreadCellComboBoxCellRenderer is responsible for renderering a combobox in cell.
	/// </summary>
	internal class SpreadCellComboBoxCellRenderer : SpreadCellDropDownCellRenderer<SpreadCellComboBoxDropDown>
	{
		/// <summary>
		/// Set when F2 is pressed while the cell is not editing. While it is set, ApplyRenderStyle
		/// focuses the text box of a non-exclusive combo, puts the caret at the end and copies the
		/// text into the cell value. ResetState clears it.
		/// </summary>
		private bool m_bDropDownWidthAdjusted;

		/// <summary>
		/// Sets the base renderer's flags for this cell type: render optimization, recycled
		/// elements, shown control text, focusability and keep-alive for the current cell only.
		/// </summary>
		public SpreadCellComboBoxCellRenderer()
		{
			SupportsRenderOptimization = true;
			AllowRecycle = true;
			IsControlTextShown = true;
			IsFocusable = true;
			AllowKeepAliveOnlyCurrentCell = true;
		}

		/// <summary>
		/// Null when the cell model is some other type. ArrangeCell and the Enter branch of
		/// ProcessKeyDown use it directly, so they rely on the model being a
		/// SpreadCellComboBoxCellModel.
		/// </summary>
		private SpreadCellComboBoxCellModel ComboBoxModel
		{
			get
			{
				return this.CellModel as SpreadCellComboBoxCellModel;
			}
		}
		/// <summary>
		///  Occurs while preparing for the visual view of a cell.
		/// </summary>
		/// <param name="content">
		/// the passed cell type.
		/// </param>
		/// <param name="style">
		/// the style information</param>
		internal override void ApplyRenderStyle(SpreadCellComboBoxDropDown content, GridRenderStyleInfo style)
		{
			// Base styling runs first, and the read-only and flow-direction settings below are
			// applied after it.
			base.ApplyRenderStyle(content, style);
			if (content.TextBoxPart != null)
			{
				// The editable check reads CurrentStyle, while the read-only check below reads the
				// passed style.
				if (CurrentStyle.DropDownStyle != GridDropDownStyle.Exclusive)
				{
					content.IsReadOnly = false;
					if (this.m_bDropDownWidthAdjusted)
					{
						// This is the deferred F2 action: focus the text box, move the caret past
						// the last character and seed the cell value with the typed text.
						content.TextBoxPart.Focus();
						content.TextBoxPart.CaretIndex = content.TextBoxPart.Text.Length;
						style.CellValue = content.TextBoxPart.Text;
					}
				}

				if (style.DropDownStyle == GridDropDownStyle.Exclusive)
				{
					content.IsReadOnly = true;
				}
			}
			// The matrix (-1, 0, 0, 1, Width, 0) mirrors the element horizontally and then shifts
			// it by its own width so it stays in its box. For example, with Width 100 an x of 10
			// maps to -10 + 100 = 90.
			if (style.FlowDirection == FlowDirection.RightToLeft)
			{
				content.FlowDirection = style.FlowDirection;
				content.LayoutTransform = new MatrixTransform(-1.0, 0.0, 0.0, 1.0, content.Width, 0.0);
			}
			else
			{
				// Identity removes any mirror left on the same element by an earlier right-to-left
				// pass.
				content.LayoutTransform = Transform.Identity;
			}
		}

		/// <summary>
		///  Attaches the handlers of the list and the text box of the cell.
		/// </summary>
		/// <param name="content">
		///  the passed cell type.
		/// </param>
		protected override void AttachHandlers(SpreadCellComboBoxDropDown content)
		{
			if (content.ListBoxPart != null)
			{
				// The preview event lets the click be seen before the list box itself handles the
				// mouse-up.
				content.ListBoxPart.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(list_MouseLeftButtonUp);
				// StatusChanged is subscribed only while containers are not yet generated.
				// HighlightItemAt returns early before generation, so MoveToList redoes the
				// highlight once the containers exist.
				if (content.ListBoxPart.ItemContainerGenerator.Status == GeneratorStatus.NotStarted)
				{
					content.ListBoxPart.ItemContainerGenerator.StatusChanged += new EventHandler(MoveToList);
				}
			}
			if (content.TextBoxPart != null)
			{
				// The final argument true makes HandleExecutedEvent receive commands the text box
				// has already handled. It acts only on such handled paste commands.
				content.TextBoxPart.AddHandler(CommandManager.ExecutedEvent, new RoutedEventHandler(HandleExecutedEvent), true);
			}
			base.AttachHandlers(content);
		}

        /// <summary>
        /// Update cell UI element text
        /// </summary>
        protected override void SyncCellText()
        {
            // With no live element, the cell is invalidated so it redraws from its style.
            // Otherwise the text is assigned only when it differs from what the element already
            // shows.
            if (CurrentCellUIElement == null)
            {
                this.GridControl.InvalidateCell(this.CellRowColumnIndex);
            }
            else
            {
                string text = GetComboValue(CurrentStyle);
                if (!text.Equals(CurrentCellUIElement.Text))
                {
                    CurrentCellUIElement.Text = text;
                }
            }
        }

		/// <summary>
		/// Takes over the clicked list item.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		void list_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Ignored while arranging and when nothing is selected. Clicks whose X lies within 20
			// units of the list's right edge are also ignored: on a list 150 wide, X 130 is taken
			// (130 <= 130) and X 135 is dropped. An accepted item is written to the control and
			// the cell unless the text already changed, and then the drop-down closes.
			object sel = null;
			var list = sender as HoverListBox;
			var temppos = e.GetPosition(list);
			if (!IsInArrange)
			{
				if (list.SelectedItem != null && temppos.X <= list.ActualWidth - 20)
				{
					sel = list.SelectedItem;
					sel = GetComboboxValueFromList(list, sel);
					if (!AlreadyTextChanged)
					{
						SetControlValueInternal(sel == null ? string.Empty : sel.ToString());
						SetComboValue(this.CellRowColumnIndex, sel);
					}
					if (CurrentCellUIElement.IsDropDownOpen)
					{
						CurrentCellUIElement.IsDropDownOpen = false;
					}
				}
			}
		}
		/// <summary>
		/// Gets the combobox value from list.
		/// </summary>
		/// <param name="list">
		/// The list.
		/// </param>
		/// <param name="sel">
		/// The sel.
		/// </param>
		/// <returns/>
		private static object GetComboboxValueFromList(HoverListBox list, object sel)
		{
			// Null in gives null out. Non-simple types and types whose base is Type return
			// ToString(). Simple types return the DisplayMemberPath property as a string, read
			// through the source's ITypedList descriptors when present and through TypeDescriptor
			// otherwise.
			if (sel == null)
			{
				return null;
			}
			var type = sel.GetType();
			if (!PropertyValueHelper.IsSimpleType(type) || type.BaseType == typeof(Type))
			{
				return sel.ToString();
			}
			if (list.ItemsSource is ITypedList)
			{
				PropertyDescriptorCollection perperties = ((ITypedList)list.ItemsSource).GetItemProperties(null);
				sel = perperties.GetValue(sel, list.DisplayMemberPath).ToString();
				return sel;
			}
			sel = TypeDescriptor.GetProperties(sel.GetType())[list.DisplayMemberPath].GetValue(sel).ToString();
			return sel;
		}
		/// <summary>
		/// Detaches the handlers of the list and the text box of the cell.
		/// </summary>
		/// <param name="content">
		/// the passed cell type.
		/// </param>
		protected override void DetachHandlers(SpreadCellComboBoxDropDown content)
		{
			// Removing the StatusChanged handler here has no effect if it was never added, because
			// removing a delegate that is not subscribed changes nothing.
			if (content.ListBoxPart != null)
			{
				content.ListBoxPart.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(list_MouseLeftButtonUp);
				content.ListBoxPart.ItemContainerGenerator.StatusChanged -= new EventHandler(MoveToList);
			}
			if (content.TextBoxPart != null)
			{
				content.TextBoxPart.RemoveHandler(CommandManager.ExecutedEvent, new RoutedEventHandler(HandleExecutedEvent));
			}

			base.DetachHandlers(content);
		}


		/// <summary>
		/// Arranges the list of the cell.
		/// </summary>
		/// <param name="e">
		/// the argument of this event.
		/// </param>
		/// <param name="content">
		/// the passed cell type.
		/// </param>
		/// <param name="style">
		/// the style information.
		/// </param>
		protected override void ArrangeCell(ArrangeCellArgs e, SpreadCellComboBoxDropDown content, GridRenderStyleInfo style)
		{
			// On every arrange, the list is rebound to the model's items source with the style's
			// display and value paths. The selection is restored from the style value, and then
			// the index FindChoiceIndex gives for the cell value is selected and highlighted.
			base.ArrangeCell(e, content, style);
			SpreadCellComboBoxDropDown elem = content;

			int index;
			HoverListBoxItem item;
			if (elem.ListBoxPart != null)
			{
				elem.ListBoxPart.ItemsSource = this.ComboBoxModel.GetItemsSource((GridStyleInfo)style);
				elem.ListBoxPart.DisplayMemberPath = style.HasDisplayMember ? style.DisplayMember : string.Empty;
				elem.ListBoxPart.SelectedValuePath = style.ValueMember;

				if (elem.ListBoxPart.Items != null && elem.ListBoxPart.Items.CurrentItem != null)
				{
					// The selection is restored only when the list has a current item and the
					// style value is non-null and not empty.
					if (GetStyleValue(style) != null && GetStyleValue(style).ToString() != string.Empty)
					{
						elem.ListBoxPart.SelectedValue = GetStyleValue(style);
						elem.ListBoxPart.SelectedValue = GetStyleValue(style).ToString();
					}
				}
				elem.DropDownStyle = style.DropDownStyle;
				// When the style has a value member, the list's current item becomes its selected
				// item.
				if (style.HasValueMember)
				{
					elem.ListBoxPart.SelectedItem = elem.ListBoxPart.Items.CurrentItem;
				}
				elem.DropDownStyle = style.DropDownStyle;
			}

			// An index of -1 means the cell value matches no choice; the list selection is then
			// left as set above.
			index = this.ComboBoxModel.FindChoiceIndex((GridStyleInfo)style, style.CellValue);

			if (index > -1 && elem.ListBoxPart != null)
			{
				elem.ListBoxPart.SelectedIndex = index;
				var list = elem.ListBoxPart;
				// ContainerFromIndex yields null while the container is not generated, for example
				// before the drop-down has opened. In that case MoveToList highlights the item
				// later.
				item = (HoverListBoxItem)list.ItemContainerGenerator.ContainerFromIndex(index);
				if (item != null && !item.IsHighlighted)
				{
					item.IsHighlighted = true;
				}
			}
		}

		#region PreviewKeyDown Code
		/// <summary>
		/// Closes the drop-down when an enclosing SpreadDataControl disallows editing. Only for a
		/// drop-down that is still open, it then fills an empty ItemsSource from the style, focuses
		/// the grid when not editing, picks a default selection and highlights it.
		/// </summary>
		protected override void OnCellActivated(object sender, EventArgs e)
		{
			base.OnCellActivated(sender, e);
			SpreadCellComboBoxDropDown cell = sender as SpreadCellComboBoxDropDown;
			// Null when the grid is not inside a SpreadDataControl, in which case editing is not
			// restricted here.
			SpreadDataControl data = DependencyObjectExtensions.FindParentElementOfType<SpreadDataControl>(this.GridControl);
			if (data != null && !data.AllowEdit)
			{
				cell.IsDropDownOpen = false;
			}
			if (!cell.IsDropDownOpen)
			{
				return;
			}
			if (cell.ListBoxPart.ItemsSource == null)
			{
				cell.ListBoxPart.ItemsSource = this.CurrentStyle.ItemsSource as IEnumerable;
			}
			if (CurrentCell != null && !CurrentCell.IsEditing)
			{
				if (!this.GridControl.IsKeyboardFocusWithin)
				{
					this.GridControl.Focus();
				}
			}
			HoverListBox list = cell.ListBoxPart;
			// Example: with three items and no selection, index 0 is selected and made current. If
			// the text box is empty, the check below clears it again, so nothing is scrolled to or
			// highlighted.
			if (list.SelectedIndex == -1)
			{
				if (list.Items.Count > 0)
				{
					list.SelectedIndex = 0;
					list.Items.MoveCurrentTo(list.Items[0]);
				}
			}
			if (cell.TextBoxPart.Text == string.Empty)
			{
				list.SelectedIndex = -1;
			}
			if (list.SelectedIndex > -1)
			{
				list.ScrollIntoView(list.SelectedItem);
				HighlightItemAt(list.SelectedIndex);
			}
		}
		/// <summary>
		/// Highlights the item at the given index.
		/// </summary>
		/// <param name="index">
		/// The index.
		/// </param>
		protected void HighlightItemAt(int  index)
		{
			// Does nothing until the containers are generated. It then clears the highlight on
			// every generated container and sets it on the one at index, so this method leaves at
			// most one item highlighted.
			if (CurrentCellUIElement.ListBoxPart.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
			{
				return;
			}
			var i = 0;
			while (i < CurrentCellUIElement.ListBoxPart.Items.Count)
			{
				var item = (HoverListBoxItem)CurrentCellUIElement.ListBoxPart.ItemContainerGenerator.ContainerFromIndex(i);
				if (item != null)
				{
					item.IsHighlighted = false;
				}
				i++;
			}
			var selitem = (HoverListBoxItem)CurrentCellUIElement.ListBoxPart.ItemContainerGenerator.ContainerFromIndex(index);
			if (selitem != null && !selitem.IsHighlighted)
			{
				selitem.IsHighlighted = true;
			}
		}

		/// <summary>
		/// Runs on every generator status change; HighlightItemAt ignores every status except
		/// ContainersGenerated.
		/// </summary>
		private void MoveToList(object sender, EventArgs e)
		{
			if(CurrentCellUIElement!=null)
			{
				if (CurrentCellUIElement.ListBoxPart != null)
				{
					if (CurrentCellUIElement.ListBoxPart.SelectedIndex >= 0)
					{
						HighlightItemAt(CurrentCellUIElement.ListBoxPart.SelectedIndex);
					}
				}
			}
		}

		#region Selection Status
		/// <summary>
		/// Selects the item status.
		/// </summary>
		/// <param name="selectedIndex">
		/// Index of the selected.
		/// </param>
		protected override void SetSelectedIndex(int selectedIndex)
		{
			// Negative and unchanged indexes are ignored, so the highlight is redone only when the
			// selection really moves.
			if (selectedIndex < 0)
				return;
			if (selectedIndex == CurrentCellUIElement.ListBoxPart.SelectedIndex)
				return;
			CurrentCellUIElement.ListBoxPart.SelectedIndex = selectedIndex;
			this.HighlightItemAt(CurrentCellUIElement.ListBoxPart.SelectedIndex);
		}
		#endregion

		#region ResetStyle
		/// <summary>
		/// Resets the state.
		/// </summary>
		protected override void ResetState()
		{
			// The F2 flag is cleared before the base reset so a recycled renderer does not repeat
			// the deferred focus.
			m_bDropDownWidthAdjusted = false;
			base.ResetState();
		}
		#endregion
		#region ResetTextTo
		/// <summary>
		/// Resets the text of the editor.
		/// </summary>
		protected override void ResetEditor()
		{
			// In AutoComplete mode, text that selects no list item is cleared after the base
			// reset. Disabled cells and cells without an element are left alone.
			base.ResetEditor();
			if (CurrentCellUIElement != null && !IsDisabled)
			{
				if (CurrentCellUIElement.DropDownStyle == GridDropDownStyle.AutoComplete)
				{
					if (CurrentCellUIElement.ListBoxPart.SelectedIndex == -1)
					{
						CurrentCellUIElement.TextBoxPart.Text = string.Empty;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Processes a pressed key.
		/// </summary>
		/// <param name="e">
		/// The key event arguments.
		/// </param>
		/// <returns>
		/// 	<c>true</c> if the key is left to further processing; otherwise, <c>false</c>.
		/// </returns>
		protected override bool ProcessKeyDown(KeyEventArgs e)
		{
			HoverListBox list;
			HoverListBoxItem item;
			TextBox tb;
			// With Alt held, WPF reports Key.System and puts the real key in SystemKey, which is
			// why the Alt checks read SystemKey.
			bool isCtrlPressed = ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != 0);
			bool isAltPressed = ((e.KeyboardDevice.Modifiers & ModifierKeys.Alt) != 0);
			bool isShiftPressed = ((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) != 0);

			// Alt+Down, F4, and Space in an Exclusive combo toggle the drop-down. Alt+Up below
			// only closes it.
			if ((isAltPressed && e.SystemKey == Key.Down) || e.Key == Key.F4
				|| (CurrentStyle.DropDownStyle == GridDropDownStyle.Exclusive && e.Key == Key.Space))
			{
				if (this.CurrentCellUIElement != null)
				{
					CurrentCellUIElement.IsDropDownOpen = !CurrentCellUIElement.IsDropDownOpen;
					e.Handled = true;
				}
			}
			if (isAltPressed && e.SystemKey == Key.Up)
			{
				if (this.CurrentCellUIElement != null && CurrentCellUIElement.IsDropDownOpen)
				{
					CurrentCellUIElement.IsDropDownOpen = !CurrentCellUIElement.IsDropDownOpen;
					e.Handled = true;
				}
			}
			// While editing, Ctrl or Shift combinations other than Tab end processing here with
			// false.
			if ((isCtrlPressed || isShiftPressed) && CurrentCell.IsEditing && e.Key != Key.Tab)
			{
				return false;
			}

			switch (e.Key)
			{
			case Key.Tab:
				return true;
			// Outside editing, Enter is only forwarded to the current cell. While editing, the
			// selected item's text is committed, the drop-down closes, the model's index is
			// updated, editing closes and Enter is forwarded.
			case Key.Return:
				if (!CurrentCell.IsEditing)
				{
					CurrentCell.EnterPressed();
					e.Handled = true;
					return false;
				}
				list = this.CurrentCellUIElement.ListBoxPart;
				SyncList(list);
				// A commit needs a selection, no arrange in progress, and a list model current
				// index of 0 or more.
				if (!IsInArrange && list.SelectedItem != null && this.GridListModel.ListModel.CurrentIndex > -1)
				{
					if (IsDroppedDown)
					{
						// While the list is open, the current item moved by the Up and Down keys
						// takes precedence over SelectedItem.
						list.SelectedItem = list.Items.CurrentItem;
					}
					object newValue = list.SelectedItem;
					Type type = list.SelectedItem.GetType();
					if (PropertyValueHelper.IsSimpleType(type) && type.BaseType != typeof(Type))
					{
						if (list.ItemsSource is ITypedList)
						{
							PropertyDescriptorCollection perperties = ((ITypedList)list.ItemsSource).GetItemProperties(null);
							newValue = perperties.GetValue(list.SelectedItem, list.DisplayMemberPath).ToString();
						}
						else
						{
							newValue = TypeDescriptor.GetProperties(list.SelectedItem.GetType())[list.DisplayMemberPath].GetValue(list.SelectedItem).ToString();
						}
					}
					if (CurrentCellUIElement != null)
					{
						// The Text is written with SuspendEvents set, and the flag is cleared
						// before RefreshEditingValue reads the editing value.
						SuspendEvents = true;
						SpreadCellComboBoxDropDown cell = CurrentCellUIElement;
						cell.Text = newValue == null ? string.Empty : newValue.ToString();
						SuspendEvents = false;
						CurrentCell.RefreshEditingValue();
						CurrentCellUIElement.IsDropDownOpen = false;
					}
					this.ComboBoxModel.ListModel.CurrentIndex = this.ComboBoxModel.FindChoiceIndex((GridStyleInfo)CurrentStyle, newValue);
					if (!AlreadyTextChanged)
					{
						SetControlValueInternal(newValue == null ? string.Empty : newValue.ToString());
						SetComboValue(this.CellRowColumnIndex, newValue);
						e.Handled = true;
					}
				}
				if (isShiftPressed)
				{
					return true;
				}
				if (CurrentStyle != null)
				{
					ISpreadCellRenderer renderer = CurrentCell.Renderer;
					if (renderer != null)
					{
						SpreadDataStyleInfo curStyle = renderer.CurrentStyle.ModelStyle as SpreadDataStyleInfo;
						if (curStyle != null)
						{
							// Enter is marked handled in every case except an add-new-record cell
							// that is still editing.
							if (curStyle.CellIdentity.TableCellType != SpreadDataTableCellType.AddNewRecordCell || !CurrentCell.IsEditing)
							{
								e.Handled = true;
							}
						}
					}
				}
				if (CurrentCell.IsEditing)
				{
					CurrentCell.CloseEditing();
					e.Handled = true;
				}
				CurrentCell.EnterPressed();
				return true;
			// Escape closes any open list, cancels editing and deactivates the cell, always
			// reporting true.
			case Key.Escape:
				if (this.CurrentCellUIElement != null && CurrentCellUIElement.IsDropDownOpen)
				{
					CurrentCellUIElement.IsDropDownOpen = false;
				}
				CurrentCell.CancelEditing();
				CurrentCell.Deactivate();
				e.Handled = true;
				return true;
			case Key.End:
			case Key.Home:
				// Home and End are passed on only outside editing; while editing they return
				// false.
				return !CurrentCell.IsEditing;
			case Key.Left:
				{
					// Left goes on when not editing or when the combo is Exclusive. With the caret
					// at 0 and no selection it is handled and returns true. When the whole text is
					// selected, for example all of "abc", the caret moves to 0 and it returns
					// false.
					if (!this.CurrentCell.IsEditing || CurrentCellUIElement.DropDownStyle == GridDropDownStyle.Exclusive)
					{
						return true;
					}
					tb = CurrentCellUIElement.TextBoxPart;
					if (tb == null)
					{
						return true;
					}
					if (tb.CaretIndex == 0 && tb.SelectionLength == 0)
					{
						e.Handled = true;
						return true;
					}
					if (tb.SelectionLength == tb.Text.Length)
					{
						tb.CaretIndex = 0;
						e.Handled = true;
					}
					return false;
				}
			case Key.Right:
				{
					if (!this.CurrentCell.IsEditing || CurrentCellUIElement.DropDownStyle == GridDropDownStyle.Exclusive)
					{
						return true;
					}
					tb = CurrentCellUIElement.TextBoxPart;
					if (tb == null)
					{
						return true;
					}
					// With the caret at 0 and no selection, Right returns false. When the whole
					// text is selected, the caret jumps to the end. Otherwise it returns true only
					// at the end: for "abc", caret 3 gives true and caret 1 gives false.
					if (tb.CaretIndex == 0 && tb.SelectionLength == 0)
					{
						return false;
					}
					if (tb.SelectionLength == tb.Text.Length)
					{
						tb.CaretIndex = tb.Text.Length;
						e.Handled = true;
						return false;
					}
					return tb.CaretIndex == tb.Text.Length;
				}
			case Key.Up:
				// With the list closed, Up goes on unless the element has no text box, in which
				// case it is handled and returns false.
				if (!IsDroppedDown)
				{
					if (this.CurrentCellUIElement == null)
					{
						return true;
					}
					if (this.CurrentCellUIElement.TextBoxPart == null)
					{
						e.Handled = true;
						return false;
					}
					return true;
				}
				list = this.CurrentCellUIElement.ListBoxPart;
				SyncList(list);
				// Moves only when the selection is above 0. It unhighlights the current container,
				// steps the current item back, selects the container at the selected index minus
				// one, and copies that item's display text into the text box fully selected.
				// CanProcessKey is cleared first.
				if (list.SelectedIndex > 0)
				{
					item = ((HoverListBoxItem)(list.ItemContainerGenerator.ContainerFromIndex(list.Items.IndexOf(list.Items.CurrentItem))));
					if (item != null)
					{
						item.IsHighlighted = false;
						list.Items.MoveCurrentToPrevious();
						if (list.Items.CurrentItem != null)
						{
							item = ((HoverListBoxItem)(list.ItemContainerGenerator.ContainerFromIndex(list.Items.IndexOf(list.SelectedItem) - 1)));
							list.SelectItemStatus(item);
							this.CanProcessKey = false;
							this.CurrentCellUIElement.TextBoxPart.Text = GetComboboxValueFromList(list, list.SelectedItem).ToString();
							this.CurrentCellUIElement.TextBoxPart.SelectAll();
							list.ScrollIntoView(list.SelectedItem);
						}
					}
				}
				e.Handled = true;
				return false;
			case Key.Down:
				if (!IsDroppedDown)
				{
					if (this.CurrentCellUIElement == null)
					{
						return true;
					}
					if (this.CurrentCellUIElement.TextBoxPart == null)
					{
						e.Handled = true;
						return false;
					}
					return true;
				}
				list = this.CurrentCellUIElement.ListBoxPart;
				SyncList(list);
				// Moves only while the selection is at most Count - 2: with 5 items, index 3 moves
				// to 4 and index 4 stays. A selection of -1 becomes 0 first.
				if (list.SelectedIndex <= list.Items.Count - 2)
				{
					if (list.SelectedIndex == -1)
					{
						list.SelectedIndex = 0;
					}
					if (list.Items.CurrentItem != null)
					{
						item = ((HoverListBoxItem)(list.ItemContainerGenerator.ContainerFromIndex(list.Items.IndexOf(list.Items.CurrentItem))));
						if (item != null)
						{
							list.ScrollIntoView(list.SelectedItem);
							item.IsHighlighted = false;
							list.Items.MoveCurrentToNext();
							item = ((HoverListBoxItem)(list.ItemContainerGenerator.ContainerFromIndex(list.Items.IndexOf(list.SelectedItem) + 1)));
							list.SelectItemStatus(item);
							this.CanProcessKey = false;
							this.CurrentCellUIElement.TextBoxPart.Text = GetComboboxValueFromList(list, list.SelectedItem).ToString();
							this.CurrentCellUIElement.TextBoxPart.SelectAll();
						}
					}
				}
				e.Handled = true;
				return false;
			case  Key.F2:
				{
					// While editing a non-exclusive combo, F2 toggles between the two text box
					// states: a focused box closes editing, and an unfocused one is focused with
					// its text copied into the cell value. Outside editing, it sets the flag that
					// ApplyRenderStyle acts on.
					if (this.CurrentCell.IsEditing && CurrentStyle.DropDownStyle != GridDropDownStyle.Exclusive)
					{
						SpreadCellComboBoxDropDown cell = CurrentCellUIElement;
						GridRenderStyleInfo style = CurrentStyle;
						if (cell.TextBoxPart.IsFocused)
						{
							CurrentCell.CloseEditing();
						}
						else
						{
							cell.TextBoxPart.Focus();
							cell.TextBoxPart.CaretIndex = cell.TextBoxPart.Text.Length;
							style.CellValue = cell.TextBoxPart.Text;
						}
						e.Handled = true;
						return false;
					}
					if (!this.CurrentCell.IsEditing)
					{
						m_bDropDownWidthAdjusted = true;
					}
					return true;
				}
			default:
				return true;
			}
		}
		#endregion

		/// <summary>
		/// Gets the selected value of the list.
		/// </summary>
		protected override object GetCellValue()
		{
			// Returns the SelectedValuePath property of a simple-type selected item that is not
			// DBNull, read through ITypedList or TypeDescriptor. Every other case falls back to
			// the base value.
			SpreadCellComboBoxDropDown combo = CurrentCellUIElement;
			if (combo != null)
			{
				if (combo.ListBoxPart != null)
				{
					object selected = combo.ListBoxPart.SelectedItem;
					if (selected != null)
					{
						var type = selected.GetType();
						if (PropertyValueHelper.IsSimpleType(type) && type.BaseType != typeof(Type))
						{
							if (combo.ListBoxPart.SelectedValuePath != "" && !(selected is System.DBNull))
							{
								if (combo.ListBoxPart.ItemsSource is ITypedList)
								{
									PropertyDescriptorCollection perperties = ((ITypedList)combo.ListBoxPart.ItemsSource).GetItemProperties(null);
									selected = perperties.GetValue(selected, combo.ListBoxPart.SelectedValuePath);
								}
								else
								{
									selected = TypeDescriptor.GetProperties(type)[combo.ListBoxPart.SelectedValuePath].GetValue(selected);
								}
								return selected;
							}
						}
					}
				}
			}
			return base.GetCellValue();
		}
		public override object ControlValue
		{
			get
			{
				Type type;
				SpreadCellComboBoxDropDown list;
				object selVal;
				// Applies the same mapping to the base control value using the list's
				// SelectedValuePath. Without that path it falls back to the style's ValueMember. A
				// null base value is returned unchanged.
				selVal = base.ControlValue;
				if (selVal == null)
				{
					return selVal;
				}
				type = selVal.GetType();
				list = CurrentCellUIElement;
				if (list != null && PropertyValueHelper.IsSimpleType(type) && type.BaseType != typeof(Type))
				{
					if (list.ListBoxPart != null)
					{
						if (list.ListBoxPart.SelectedValuePath != "" && !(selVal is System.DBNull))
						{
							if (list.ListBoxPart.ItemsSource is ITypedList)
							{
								PropertyDescriptorCollection perperties = ((ITypedList)list.ListBoxPart.ItemsSource).GetItemProperties(null);
								selVal = perperties.GetValue(selVal, list.ListBoxPart.SelectedValuePath);
							}
							else
							{
								selVal = TypeDescriptor.GetProperties(type)[list.ListBoxPart.SelectedValuePath].GetValue(selVal);
							}
							return selVal;
						}
					}
				}

				if (PropertyValueHelper.IsSimpleType(type) && type.BaseType != typeof(Type) && CurrentStyle != null)
				{
					if (!string.IsNullOrEmpty(CurrentStyle.ValueMember) && !(selVal is System.DBNull))
					{
						selVal = TypeDescriptor.GetProperties(type)[CurrentStyle.ValueMember].GetValue(selVal);
					}
				}
				return selVal;
			}

			set
			{
				base.ControlValue = value;
			}
		}

		private void HandleExecutedEvent(object sender, RoutedEventArgs e)
		{
			// Acts only on Paste commands that are already handled. It trims the pasted text and
			// looks for a matching entry with FindString.
			if ((e as ExecutedRoutedEventArgs).Command != ApplicationCommands.Paste)
			{
				return;
			}
			if (!e.Handled)
			{
				return;
			}
			TextBox tb = sender as TextBox;
			string text = tb.Text;

			text = text.Trim();

			string s = string.Empty;
			int index = FindString(text, true, -1, true, out s);

			HoverListBox list = this.CurrentCellUIElement.ListBoxPart;
			if (index > -1)
			{
				// On a match, the index is selected, the current item moves to the text, and the
				// current item becomes the selection.
				SetSelectedIndex(index);
				list.HighlightedItem = null;
				list.Items.MoveCurrentTo(text);
				list.Items.MoveCurrentTo(text);
				list.SelectedItem = list.Items.CurrentItem;
				int currentIndex = list.Items.IndexOf(list.Items.CurrentItem);
				if (currentIndex > -1)
				{
					// The drop-down is opened before ContainerFromIndex and closed after
					// SelectItemStatus, so the container lookup runs while the list is shown.
					this.CurrentCellUIElement.IsDropDownOpen = true;
					var item = (HoverListBoxItem)list.ItemContainerGenerator.ContainerFromIndex(currentIndex);
					list.SelectItemStatus(item);
					this.CurrentCellUIElement.IsDropDownOpen = false;
				}
				return;
			}
			// With no match, AutoComplete and Exclusive combos discard the pasted text. Every
			// style clears the highlight and the selection.
			if (this.CurrentStyle.DropDownStyle == GridDropDownStyle.AutoComplete || this.CurrentStyle.DropDownStyle == GridDropDownStyle.Exclusive)
			{
				this.CurrentCellUIElement.TextBoxPart.Text = string.Empty;
			}
			list.Items.MoveCurrentTo(text);
			list.HighlightedItem = null;
			list.SelectedItem = null;
		}

		/// <summary>
		/// Moves the current item of the list to the selected item.
		/// </summary>
		/// <param name="list"></param>
		private void SyncList(HoverListBox list)
		{
			// When an item is selected but the view has no current item, the current item is moved
			// to the selection. The Up, Down and Return handlers read Items.CurrentItem, so they
			// act on the selected entry.
			if (list.SelectedIndex > -1 && list.Items.CurrentItem == null)
				list.Items.MoveCurrentTo(list.SelectedItem);
		}

		internal override void PasteClipboardText(GridCutPasteEventArgs e)
		{
			// After the base paste, a cell that is not editing still gets CloseEditing.
			base.PasteClipboardText(e);
			if (!CurrentCell.IsEditing)
			{
				CurrentCell.CloseEditing();
			}
		}
	}
}
