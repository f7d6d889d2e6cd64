using System.Windows.Controls;
using System.Windows;

namespace Spire.Spreadsheet.Grid
{
	///	<p class="Real"> Draws a formula cell. Depending on the formula display behavior the
	/// formula or its value is shown. <br></br> Renders values of type string and displays them in a <b>System.Windows.Controls.TextBox</b> </p>
	/// <p class="Code"> Spire.Spreadsheet.Grid </p>
	///	<seealso cref="SpreadCellTextBoxRenderer"/>
	internal class SpreadCellFormulaRenderer: SpreadCellTextBoxRenderer 
	{
		#region Constructor

		/// <p class="Code"><b>SpreadCellFormulaRenderer Constructor</b>
		/// <br></br>This constructor assigns the basic properties
		///	<b>SupportsRenderOptimization, AllowRecycle, IsControlTextShown</b>
		///	and <b>IsFocusable</b>.</p>
		///	<seealso cref="SpreadCellStaticRenderer"/>
		///	<seealso cref="SpreadCellTextBoxRenderer"/>
		///	<seealso cref="SpreadCellFormulaRenderer"/>
		public SpreadCellFormulaRenderer()
		{
			// Changed default values
			this.SupportsRenderOptimization       = true;
			this.AllowRecycle                     = true;
			this.IsControlTextShown               = true;
			this.IsFocusable                 = true;
		}

		#endregion

        #region SpreadCellFormulaRenderer overrides
        /// <summary>
        /// Returns the string that will be assigned to the controls Text Property.
        /// </summary>
        /// <remarks>
        /// The formula text is returned when the formula display behavior asks for it;
        /// otherwise the formatted cell text is returned.
        /// </remarks>
        /// <param name="style">The style object for this cell.</param>
        /// <param name="value">
        /// The cell value for this cell.
        /// </param>
        /// <returns>
        /// A string value that Grid will use for the Text property of the 
        /// control embedded in the grid cell.
        /// </returns>
        internal override string GetDisplayText(GridRenderStyleInfo style, object value)
        {
            switch (this.GridControl.Model.Options.FormulaDisplayBehavior)
            {
                case GridShowFormulaBehavior.WhenEditing:
                {
                    if (this.CurrentCell.IsCurrentCell(style.CellRowColumnIndex) && this.CurrentCell.IsEditing)
                        return style.GetFormulaText(value);
                    break;
                }
                    
                case GridShowFormulaBehavior.WhenCurrent:
                {
                    if (this.CurrentCell.IsCurrentCell(style.CellRowColumnIndex))
                        return style.GetFormulaText(value);
                    break;
                }

                case GridShowFormulaBehavior.Always:
                {
                    return style.GetFormulaText(value);
                }
            }

            return style.GetFormattedText(value);
        }
        #endregion
        
        /// <p class="Code"><b>TryClearFormulaTag</b>
        /// <br></br> Runs the base implementation and clears the <b>FormulaTag</b>
        /// of the current style when it succeeds.</p>
		/// <returns> Returns the result of the base implementation.</returns>
		///	<seealso cref="SpreadCellFormulaRenderer"/>
		protected override bool TryClearFormulaTag()
		{
			bool result = base.TryClearFormulaTag ();

			if (result) 
			{
				CurrentStyle.ModelStyle.FormulaTag = null;
			}
			
			return result;
		}
	}
}
