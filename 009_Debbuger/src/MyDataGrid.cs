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
