using System;
using System.Windows.Forms;

namespace Debbuger
{
	/// <summary>
	/// Summary description for MyDataGrid.
	/// </summary>
	internal class MyDataGrid : System.Windows.Forms.DataGrid
	{
		internal bool clickable = false;
		/// <summary>
		/// Up and Down count as input keys, so the grid handles them itself instead of passing
		/// focus elsewhere.
		/// </summary>
		protected override Boolean IsInputKey(Keys keyData)
		{
			if (keyData == Keys.Down)
			{
				return true;
			}
			if (keyData == Keys.Up)
			{
				return true;
			}
			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// The position of the bound list, -1 while it has no rows, as the callers expect. Mono's
		/// DataGrid reports row 0 for an empty list.
		/// </summary>
		internal new int CurrentRowIndex
		{
			get { return ListManager == null ? -1 : ListManager.Position; }
		}

		internal void setclickable(bool clickable)
		{
			this.clickable = clickable;
		}

		internal bool getclickable()
		{
			return clickable;
		}
	}
}
