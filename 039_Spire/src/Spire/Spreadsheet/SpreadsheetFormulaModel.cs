/*
 * Gives formula cells a text-box renderer bound to this model, and keeps the base class's editing
 * subscriptions unchanged.
 */
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet
{
	/// <summary>
	/// Implements an Excel look-alike model for formula cell display.
	/// </summary>
	class SpreadsheetFormulaModel : SpreadCellFormulaModel
	{
		internal SpreadsheetFormulaModel(GridModel grid):base(grid)
		{
		}

		#region Renderers
    
		internal override ISpreadCellRenderer CreateRenderer()
		{
			SpreadsheetSpreadCellTextBoxRenderer r=new SpreadsheetSpreadCellTextBoxRenderer();
			// The renderer is bound to this model before it is returned.
			r.BindToModel(this);
			return r;
		}

		
		protected override void SetEventSubscriptions(bool editable)
		{
			base.SetEventSubscriptions(editable);
		}

		#endregion
	}

    
   
}
