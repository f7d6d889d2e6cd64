/*
 * Edits spreadsheet cells in a text box, with handling for percent formats. A keystroke made
 * outside an edit starts an edit seeded with the typed digits and dots, and adds a % for percent
 * formats. RefreshCellStyle turns a bare integer into a percentage.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet
{
	/// <summary>
	/// Implements default cell renderer capable of painting text string from <see cref="ISpreadCellTableModel"/>.
	/// </summary>
	internal class SpreadsheetSpreadCellTextBoxRenderer : SpreadCellTextBoxRenderer
	{
		public SpreadsheetSpreadCellTextBoxRenderer()
		{
			this.AllowRecycle = true;
			this.IsControlTextShown = true;
			this.SupportsRenderOptimization = true;
			this.IsFocusable=true;
			this.AllowKeepAliveOnlyCurrentCell = true;
		}

		#region InitializeUIElement

		internal override void RefreshCellStyle(TextBox e, GridRenderStyleInfo style)
		{
				base.RefreshCellStyle(e, style);
				if (this.CurrentStyle.Format.ToString().EndsWith("%"))
				{
					if (this.CurrentStyle.FormulaTag == null && !e.Text.EndsWith("%"))
					{
						// This applies only to a percent format with no formula tag and no % in
						// the text: a positive integer without a leading zero is scaled, so "5"
						// becomes "500%" with the caret before the %.
						if (new Regex("^[1-9]{1}[0-9]{0,}$").IsMatch(e.Text))
						{
							int value = int.Parse(e.Text) * 100;
							e.Text = value.ToString() + "%";
							e.Select(e.Text.Length - 1, 0);
						}
					}
				}
		}

		internal override string GetDisplayText(GridRenderStyleInfo style, object o)
		{
			// Depending on the option, the display string is shown always, only while this current
			// cell is editing, or only while it is current; otherwise the formatted text is shown.
			switch(this.GridControl.Model.Options.FormulaDisplayBehavior)
			{
				case GridShowFormulaBehavior.Always:
					return style.ToDisplayString(o);
				case GridShowFormulaBehavior.WhenEditing:
					if (this.CurrentCell.IsCurrentCell(style.CellRowColumnIndex) && this.CurrentCell.IsEditing)
						return style.ToDisplayString(o);
					else
						break;
				case GridShowFormulaBehavior.WhenCurrent:
					if (this.CurrentCell.IsCurrentCell(style.CellRowColumnIndex))
						return style.ToDisplayString(o);
					else
						break;
				case GridShowFormulaBehavior.Never:
				default:
					break;
			}

			return style.GetFormattedText(o);
		}


		protected override bool ClearFormulaTag()
		{
			bool b = base.ClearFormulaTag();
			// When the base clears the tag, the model style's tag is cleared as well.
			if (b)
				CurrentStyle.ModelStyle.FormulaTag = null;

			return b;
		}

		#endregion

		protected override void HandleTextInput(TextCompositionEventArgs e)
		{
			TextBox tb = null;
			string txt=null;

			Regex r;
			// Keys typed during an edit go to the text box untouched, and a leading carriage
			// return does not start an edit.
			if (CurrentCell.IsEditing)
			{
				return;
			}

			if (e.Text.Length > 0 && e.Text[0] == '\r')
			{
				return;
			}

			CurrentCell.SaveEditText();
			CurrentCell.BeginEdit(true);

			tb = CurrentCellUIElement as TextBox;

			if (tb != null)
			{
				// Keeps only digits and dots; if none remain, the text left by BeginEdit stays.
				r = new Regex("[^0-9\\.]"); // 去除非数据
				txt = r.Replace(e.Text, "");
				if (!txt.Equals(string.Empty))
				{
					tb.Text = txt;
					tb.Select(tb.Text.Length, 1);
				}

				if (e.Text.Length > 0)
				{
					// Typing 7 in a percent cell gives "7%" with the caret after the 7.
					int ch = e.Text[0];
					// '%'百分比
					if (ch <= 57 && ch >= 48
						&& this.CurrentStyle.Format.ToString().EndsWith("%")
						&& tb.Text != string.Empty)
					{
						tb.Text += "%";
						tb.Select(1, 0);// 1 代表光标向右边移动一格 光标必须在 % 左边
					}
				}
			}

			e.Handled = true;
		}

		protected override void OnEditingChanged(bool editable)
		{
			base.OnEditingChanged(editable);
		}

	}
}
