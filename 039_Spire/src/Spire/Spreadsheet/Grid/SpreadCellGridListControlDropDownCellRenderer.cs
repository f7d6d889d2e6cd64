/*
 * Renders and drives a spreadsheet cell whose drop-down shows a grid list. ApplyStyle copies the
 * display and value members, the items source and the header visibility from the cell style into
 * the list model. AttachHandlers wires the paste-command, mouse-down and current-item handlers,
 * and DetachHandlers removes them. Choosing a list row updates the cell model's choice index and
 * the text box, and ControlValue reads the stored value through ValueMember. A pasted text that
 * matches an item moves the list to that item and opens the drop-down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PropertyDescriptorExtensions=Spire.Windows.Data.PropertyDescriptorExtensions;
using System.Collections;
using System.ComponentModel;
using Platform9=Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid {
	class SpreadCellGridListControlDropDownCellRenderer : SpreadCellDropDownCellRenderer<SpreadCellGridListControlDropDown> {
		public SpreadCellGridListControlDropDownCellRenderer() {
		AllowRecycle = false;
		}

		/// <summary>
		/// Bounds from the last ArrangeCell, used to size the popup content. Before any arrange it
		/// is the default Rect at the origin with zero size.
		/// </summary>
		Rect cellRect;

		public SpreadCellGridListControlDropDownCellModel Model {
			get { return CellModel as SpreadCellGridListControlDropDownCellModel; }
		}

		protected override void ArrangeCell(Platform9.ArrangeCellArgs args, GridRenderStyleInfo style) {
			base.ArrangeCell(args, style);
			cellRect = args.CellRect;
		}

		/// <summary>
		/// Does nothing unless the style has an items source and the list exists. A missing display
		/// or value member becomes an empty string, which ControlValue reads as "no mapping". The
		/// items source is set only while the list has none, so a later style never replaces it.
		/// Row 0 is shown or hidden only when the style sets ShowDropDownHeaders.
		/// </summary>
		internal override void ApplyStyle(SpreadCellGridListControlDropDown dropDown, GridRenderStyleInfo style) {
			base.ApplyStyle(dropDown, style);

			if (style.ItemsSource != null)
			{
				if (dropDown.GridListControlPart != null)
				{
					dropDown.GridListControlPart.Model.DisplayMember = style.HasDisplayMember ? style.DisplayMember : string.Empty;
					dropDown.GridListControlPart.Model.ValueMember = style.HasValueMember ? style.ValueMember : string.Empty;

					if (dropDown.GridListControlPart.Model.ItemsSource == null)
						dropDown.GridListControlPart.Model.ItemsSource = Model.GetItemsSource(style);

					if (style.HasShowDropDownHeaders)
					{
						bool showDropDownHeaders = style.ShowDropDownHeaders;
						if (showDropDownHeaders)
							dropDown.GridListControlPart.Model.RowHeights.SetHidden(0, 0, false);
						else
							dropDown.GridListControlPart.Model.RowHeights.SetHidden(0, 0, true);
					}
					dropDown.GridListControlPart.Model.Sizer.Refresh();
				}
			}
		}

		/// <summary>
		/// Measures and arranges the popup to cellRect, so ArrangeCell must have run for this cell
		/// first.
		/// </summary>
		protected override void ArrangePopupContent(Platform9.ArrangeCellArgs args, SpreadCellGridListControlDropDown dropDown, GridRenderStyleInfo style) {
			base.ArrangePopupContent(args, dropDown, style);

			if (dropDown.PopupContent != null)
			{
				dropDown.PopupContent.Measure(cellRect.Size);
				dropDown.PopupContent.Arrange(cellRect);
			}
		}

		/// <summary>
		/// After the base binding, SourceList becomes the choices for CurrentStyle. A result that
		/// is not an IList becomes null through the as cast.
		/// </summary>
		protected override void BindSourceList() {
			base.BindSourceList();

			if (CurrentCellUIElement != null)
			{
				if (CurrentCellUIElement.GridListControlPart != null)
				{
					GridListModel gridListControlPart = CurrentCellUIElement.GridListControlPart.Model;
					gridListControlPart.SourceList = ((GridModel)gridListControlPart).GetChoices(CurrentStyle) as IList;
				}
			}
		}

		/// <summary>
		/// The getter maps the base value only when it is non-null, not DBNull and a simple type,
		/// and a ValueMember is set. An ITypedList source supplies the property descriptors for
		/// ValueMember. Any other source uses the properties of the value's own type. The setter
		/// passes values through unchanged.
		/// </summary>
		public override object ControlValue {
			get {
				object value = base.ControlValue;
				SpreadCellGridListControlDropDown dropDown = CurrentCellUIElement;

				if (value != null && value != DBNull.Value && dropDown != null)
				{
					if (dropDown.GridListControlPart.Model.ValueMember != string.Empty)
					{
						Type valueType = value.GetType();
						if (PropertyValueHelper.IsSimpleType(valueType) && valueType.BaseType != typeof(Type))
						{
							if (dropDown.GridListControlPart.Model.ItemsSource is ITypedList)
							{
								PropertyDescriptorCollection properties = ((ITypedList)dropDown.GridListControlPart.Model.ItemsSource).GetItemProperties(null);
								value = PropertyDescriptorExtensions.GetValue(properties, value, dropDown.GridListControlPart.Model.ValueMember);
							}
							else
							{
								value = TypeDescriptor.GetProperties(valueType)[dropDown.GridListControlPart.Model.ValueMember].GetValue(value);
							}
						}
					}
				}
				return value;
			}

			set {
				base.ControlValue = value;
			}
		}

		/// <summary>
		/// When activation did not come from a mouse-down into the cell's element, focus goes to
		/// the grid control.
		/// </summary>
		protected override void ActivateCell() {
			base.ActivateCell();

			if (CurrentCell != null)
			{
				if (CurrentCell.ActivateOptions != null)
				{
					bool handled = CurrentCell.ActivateOptions.IsActivateTriggeredByMouseDownIntoUIElement;
					if (!handled)
					{
						this.GridControl.Focus();
					}
				}
			}
		}

		/// <summary>
		/// Does not call base. The text box gets focus only when it exists and the cell is not
		/// disabled.
		/// </summary>
		protected override void FocusTextBox() {
			if (CurrentCellUIElement != null)
			{
				if (CurrentCellUIElement.TextBoxPart != null)
				{
					if (IsDisabled)
						return;
					else
						CurrentCellUIElement.TextBoxPart.Focus();
				}
			}
		}

		/// <summary>
		/// Writes CurrentIndex only when it differs. CurrentCellUIElement must be non-null.
		/// </summary>
		protected override void SetCurrentIndex(int index) {
			if (index != CurrentCellUIElement.GridListControlPart.Model.CurrentIndex)
				CurrentCellUIElement.GridListControlPart.Model.CurrentIndex = index;
		}

		/// <summary>
		/// Runs when the list model's current item changes. It turns the item's value into a choice
		/// index on the cell model's ListModel. Unless AlreadyTextChanged is set, it clears
		/// CanProcessKey and writes the item's display text into the text box, fully selected. A
		/// non-empty style DisplayMember is applied to the list first.
		/// </summary>
		void OnCurrentItemChanged(object sender, EventArgs e) {
			GridListModel gridListControlPart = (GridListModel)sender;

			if (Model != null)
			{
				Model.ListModel.CurrentIndex = Model.FindChoiceIndex(CurrentStyle, gridListControlPart.GetItemValue(gridListControlPart.CurrentItem));
			}

			if (!AlreadyTextChanged)
			{
				if (CurrentCellUIElement != null)
				{
					CanProcessKey = false;

					if (CurrentStyle.DisplayMember.ToString() != string.Empty)
					{
						gridListControlPart.DisplayMember = CurrentStyle.DisplayMember;
					}

					CurrentCellUIElement.TextBoxPart.Text = gridListControlPart.CurrentDisplayText;
					CurrentCellUIElement.TextBoxPart.SelectAll();
				}
			}
		}

		/// <summary>
		/// If base handled the key or returned false, its result is returned as is. While the
		/// drop-down is open, Down, Up, PageDown (Key.Next), PageUp (Key.Prior), Home and End move
		/// the list's current row, mark the key handled and return false. Any other key returns
		/// true.
		/// </summary>
		protected override bool HandleKeyDown(KeyEventArgs args) {
			bool res = base.HandleKeyDown(args);

			if (args.Handled)
				return res;

			if (!res)
				return res;

			if (CurrentCellUIElement != null)
			{
				if (CurrentCellUIElement.IsDropDownOpen)
				{
					GridListModel gm = CurrentCellUIElement.GridListControlPart.Model;
					Key k = args.Key;

					switch (k)
					{
					case Key.Down:
						gm.MoveDown();
						args.Handled = true;
						return false;
					case Key.Up:
						// Up does not move when the first row is current and drop-down headers
						// are shown.
						if (gm.CurrentIndex != 0 || !CurrentStyle.ShowDropDownHeaders)
							gm.MoveUp();
						args.Handled = true;
						return false;
					case Key.Next:
						gm.MovePageDown();
						args.Handled = true;
						return false;
					case Key.Prior:
						gm.MovePageUp();
						args.Handled = true;
						return false;
					case Key.Home:
						gm.MoveFirst();
						args.Handled = true;
						return false;
					case Key.End:
						gm.MoveLast();
						args.Handled = true;
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The paste handler is added with handledEventsToo set to true, because
		/// OnTextBoxCommandExecuted acts only on pastes the text box already handled.
		/// </summary>
		protected override void AttachHandlers(SpreadCellGridListControlDropDown dropDown) {
			if (dropDown.TextBoxPart != null)
			{
				dropDown.TextBoxPart.AddHandler(CommandManager.ExecutedEvent, new RoutedEventHandler(this.OnTextBoxCommandExecuted), true);
			}
			if (dropDown != null)
			{
				dropDown.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.OnPreviewMouseLeftButtonDown);
			}
			if (dropDown.GridListControlPart != null)
			{
				dropDown.GridListControlPart.Model.AddCurrentItemChanged(new EventHandler(this.OnCurrentItemChanged));
			}

			base.AttachHandlers(dropDown);
		}

		/// <summary>
		/// Every activate mode except DblClickOnCell sets IsDroppedDown. ClickOnCell also moves the
		/// caret to the end of the text, and SelectAll selects the whole text.
		/// </summary>
		void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			if (this.GridControl.Model.Options.ActivateCurrentCellBehavior != SpreadCellActivateAction.DblClickOnCell)
			{
				IsDroppedDown = true;
			}
			if (this.GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.ClickOnCell)
			{
				CurrentCellUIElement.TextBoxPart.CaretIndex = CurrentCellUIElement.TextBoxPart.Text.Length;
			}
			if (this.GridControl.Model.Options.ActivateCurrentCellBehavior == SpreadCellActivateAction.SelectAll)
			{
				CurrentCellUIElement.TextBoxPart.SelectAll();
			}
		}

		/// <summary>
		/// Removal with new delegates works because delegates to the same method and target compare
		/// equal.
		/// </summary>
		protected override void DetachHandlers(SpreadCellGridListControlDropDown dropDown) {
			if (dropDown.TextBoxPart != null)
			{
				dropDown.TextBoxPart.RemoveHandler(CommandManager.ExecutedEvent, new RoutedEventHandler(this.OnTextBoxCommandExecuted));
			}
			if (dropDown != null)
			{
				dropDown.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(this.OnPreviewMouseLeftButtonDown);
			}
			if (dropDown.GridListControlPart != null)
			{
				dropDown.GridListControlPart.Model.RemoveCurrentItemChanged(new EventHandler(this.OnCurrentItemChanged));
			}

			base.DetachHandlers(dropDown);
		}

		/// <summary>
		/// Runs after the text box has handled a Paste, so the pasted text is already in place. On
		/// a match the list moves to row index + 1, so item 2 goes to row 3, column 0, and the
		/// drop-down opens. With no match, Exclusive and AutoComplete styles also clear the text,
		/// and every style clears the list's selection.
		/// </summary>
		void OnTextBoxCommandExecuted(object sender, RoutedEventArgs args) {
			if ((args as ExecutedRoutedEventArgs).Command != ApplicationCommands.Paste)
				return;

			if (!args.Handled)
				return;

			TextBox tb = sender as TextBox;
			string content = tb.Text;
			string regValue = string.Empty;
			int index = FindItemIndex(content, true, -1, true, out regValue);
			if (index > -1)
			{
				CurrentCellUIElement.GridListControlPart.CurrentCell.MoveTo(index + 1, 0);
				CurrentCellUIElement.IsDropDownOpen = true;
			}
			else if (CurrentStyle.DropDownStyle == GridDropDownStyle.Exclusive || CurrentStyle.DropDownStyle == GridDropDownStyle.AutoComplete)
			{
				CurrentCellUIElement.TextBoxPart.Text = string.Empty;
				CurrentCellUIElement.GridListControlPart.Model.SelectedRanges.Clear();
			}
			else
			{
				CurrentCellUIElement.GridListControlPart.Model.SelectedRanges.Clear();
			}
		}

		/// <summary>
		/// Each TabDelimiter is removed before matching. On a match the list moves to row index +
		/// 1, opens, and the paste is marked set. Without a match args stay unchanged.
		/// </summary>
		protected override void OnPasteClipboard(GridCutPasteEventArgs args) {
			string clipText = args.ClipboardText;
			clipText = clipText.Replace(this.GridControl.Model.TextDataExchange.TabDelimiter, string.Empty);

			string key = string.Empty;
			int index = FindItemIndex(clipText, true, -1, true, out key);
			if (index > -1)
			{
				CurrentCellUIElement.GridListControlPart.CurrentCell.MoveTo(index + 1, 0);
				CurrentCellUIElement.IsDropDownOpen = true;
				args.SetIsSet(true);
			}
		}

		/// <summary>
		/// Same steps as OnPasteClipboard, so changes to the matching must be made in both.
		/// </summary>
		internal override void PasteClipboard(GridCutPasteEventArgs args) {
			string clipText = args.ClipboardText;
			clipText = clipText.Replace(this.GridControl.Model.TextDataExchange.TabDelimiter, string.Empty);
			string key = string.Empty;
			int index = FindItemIndex(clipText, true, -1, true, out key);
			if (index > -1)
			{
				CurrentCellUIElement.GridListControlPart.CurrentCell.MoveTo(index + 1, 0);
				CurrentCellUIElement.IsDropDownOpen = true;
				args.SetIsSet(true);
			}
		}
	}
}
