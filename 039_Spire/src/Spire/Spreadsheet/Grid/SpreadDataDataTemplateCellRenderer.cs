/*
 * Renders data template cells and keeps them in step with their bound value.
 * AttachCellValueHandler subscribes OnCellValueChanged to the cell's DataSource wrapper, and
 * DetachCellValueHandler unsubscribes it; both touch the wrapper only when HasCurrentCellState is
 * true. DetachCellValueHandler clears DataSource either way. The constructor makes cells focusable
 * and turns off recycling and child measure invalidation.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
	internal class SpreadDataDataTemplateCellRenderer : SpreadCellDataBoundTemplateRenderer
	{
		protected SpreadDataTableModel TableModel
		{
			get
			{
				return GridControl.Model as SpreadDataTableModel;
			}
		}

		public SpreadDataDataTemplateCellRenderer()
		{
			base.IsFocusable = true;
			AllowRecycle = false;
			ListenToSelectorChanged = true;
			AllowInvalidateMeasureChildren = false;
		}

		internal override void DetachCellValueHandler(SpreadCell cell)
		{
			if (HasCurrentCellState)
			{
				SpreadDataCellBoundWrapper spreadDataCellBoundWrapper = cell.DataSource;
				if (spreadDataCellBoundWrapper != null)
				{
					// A new delegate for the same method and instance still removes the one added
					// in AttachCellValueHandler, because removal compares target and method.
					spreadDataCellBoundWrapper.RemoveValueChanged(new EventHandler<SpreadDataValueEventArgs<object>>(OnCellValueChanged));
				}
			}
			cell.DataSource = null;
		}

		protected override void ApplyControlValue()
		{
			if (CurrentCellUIElement == null)
			{
				GridControl.InvalidateCell(CellRowColumnIndex);
				return;
			}
			GridRenderStyleInfo gridRenderStyleInfo = CurrentStyle;
			string text = c(gridRenderStyleInfo);
			// With no control value yet, nothing is written back; otherwise the text replaces it
			// only when it differs.
			if (ControlValue == null)
			{
				return;
			}
			if (!ControlValue.Equals(text))
			{
				ControlValue = text;
			}
		}

		internal override void AttachCellValueHandler(SpreadCell cell)
		{
			if (!HasCurrentCellState)
			{
				return;
			}
			SpreadDataCellBoundWrapper spreadDataCellBoundWrapper = cell.DataSource;
			if (spreadDataCellBoundWrapper != null)
			{
				spreadDataCellBoundWrapper.AddValueChanged(new EventHandler<SpreadDataValueEventArgs<object>>(OnCellValueChanged));
			}
		}

		protected override void OnCellActivated()
		{
			base.OnCellActivated();
		}

		protected override void OnCellDeactivated()
		{
			base.OnCellDeactivated();
		}

		/// <summary>
		/// Returns early during arrange, while the current cell ends editing, without current cell
		/// state, or when d returns true for the new value.
		/// </summary>
		public void OnCellValueChanged(object sender, SpreadDataValueEventArgs<object> args)
		{
			if (IsInArrange)
			{
				return;
			}
			if (CurrentCell.IsInEndEdit)
			{
				return;
			}
			if (!HasCurrentCellState)
			{
				return;
			}
			if (d(args.Value))
			{
				return;
			}
			gs();
		}
	}
}
