/*
 * Command that selects every data record in a XamDataGrid passed as its parameter, skipping
 * records that are filtered out. It is always executable and never raises CanExecuteChanged, since
 * its add and remove accessors drop subscribers.
 */
using System;
using Infragistics.Windows.DataPresenter;
using System.Windows.Input;
using Infragistics.Windows.Controls;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class SelectAllCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public void Execute(object parameter)
        {
            IterateRecords(parameter, null);
        }

        public void IterateRecords(object sender, RecordCollectionBase records = null)
        {
            // The parameter must be a XamDataGrid; anything else makes the cast throw.
            XamDataGrid theGrid = (XamDataGrid)sender;

            // Gives the grid an active record and cell when it has none. The cell is set only when
            // the first record is a DataRecord.
            if (theGrid.ActiveRecord == null && theGrid.Records.Count > 0)
            {
                theGrid.ActiveRecord = theGrid.Records[0];
                DataRecord firstDataRecord = theGrid.Records[0] as DataRecord;
                if (firstDataRecord != null)
                    theGrid.ActiveCell = firstDataRecord.Cells[0];
            }

            SelectionType prevSelType = theGrid.FieldLayoutSettings.SelectionTypeRecord;
            // Selection type is switched to Extended so many records can be selected at once, then
            // restored after the loop.
            if (prevSelType != SelectionType.Extended)
            {
                prevSelType = theGrid.FieldLayoutSettings.SelectionTypeRecord;
                theGrid.FieldLayoutSettings.SelectionTypeRecord = SelectionType.Extended;
            }

            foreach (var rec in theGrid.Records)
            {
                // Non-data records are deselected, and only an IsFilteredOut of true keeps a data
                // record unselected.
                rec.IsSelected = rec.IsDataRecord && (rec as DataRecord).IsFilteredOut != true;
            }

            theGrid.FieldLayoutSettings.SelectionTypeRecord = prevSelType;
        }
    }
}
