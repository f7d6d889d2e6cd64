/*
 * Holds the combo box shapes of one worksheet and creates new ones on it. The constructor finds
 * the owning worksheet among the parents and stores it in _sheet, which the creating overload of
 * AddComboBox needs. That overload makes the shape through the worksheet's Shapes collection, then
 * sets its anchor, size and position. An internal indexer finds a combo box by name.
 */
using System;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Collections
{
    /// <summary>
    ///	Represents a collection of all the combobox objects in the specified worksheet.
    /// </summary>
    public class ComboBoxCollection:CollectionExtended<IComboBoxShape>, IComboBoxes
    {
        /// <summary>
        /// Owning worksheet; set once in the constructor and never null afterwards.
        /// </summary>
        private XlsWorksheetBase _sheet;

        #region Invokable Methods

        /// <summary>
        /// insert a combobox control
        /// </summary>
        /// <param name="row">Top left position row</param>
        /// <param name="column">Top left position column</param>
        /// <param name="height">Height</param>
        /// <param name="width">Width</param>
        /// <returns>ComboBox object</returns>
        public IComboBoxShape AddComboBox(int row, int column, int height, int width)
        {
            XlsComboBoxShape comboBox = _sheet.Shapes.AddComboBox() as XlsComboBoxShape;

            ClientAnchor2 anchor = comboBox.ClientAnchor;
            anchor.SetRightColumn(column - 1);
            anchor.SetLeftColumn(row - 1);
            anchor.SetBottomRow(column);
            anchor.SetTopRow(row);
            // All four offsets are zero, so the shape sits on the cell boundaries given above, and
            // it neither moves nor resizes when cells change.
            anchor.SetRightOffset(0);
            anchor.SetBottomOffset(0);
            anchor.SetLeftOffset(0);
            anchor.SetTopOffset(0);
            anchor.SetSizeWithCells(false);
            anchor.SetMoveWithCells(false);

            comboBox.Width = width;
            comboBox.Height = height;
            // Runs after Width and Height are set, so the position is computed from the final
            // size.
            comboBox.EvaluateTopLeftPosition();
            return comboBox;
        }
        #endregion
        #region Constructor
        internal ComboBoxCollection(IApplicationContext parent, object parms)
            :base(parent,parms)
        {
            _sheet = FindParent(typeof(XlsWorksheetBase), true) as XlsWorksheetBase;
            // A collection created outside any worksheet fails here.
            if (_sheet ==null)
                throw new ArgumentOutOfRangeException("WorksheetBase");
            
        }
        /// <summary>
        /// add a comboBox
        /// </summary>
        public void AddComboBox(IComboBoxShape combobox)
        {
            if (combobox == null)
                throw new ArgumentNullException("combobox");

            // Unlike the other overload, this only adds to this collection and does not go through
            // _sheet.Shapes.
            Add(combobox);
        }
        #endregion
        #region Internal Methods

        internal IComboBoxShape this[string name]
        {
            get 
            {
                 IComboBoxShape comboBox=null;
                 int count = Count;
                 // A linear scan that returns the first shape whose Name equals name, using
                 // case-sensitive string equality, or null when none matches.
                 for (int i = 0; i < count; i++)
                 {
                     if (this[i].Name == name)
                     {
                         comboBox = this[i];
                         break;
                     }
                 }
                 return comboBox;
            }
        }
        #endregion
    }
}
