/*
 * Code-behind for a ribbon report window that adds small behaviours to its controls. Pie slices
 * toggle their exploded state when clicked, and pasting into a grid first grows its bound
 * collection to fit the clipboard rows. A ribbon click commits an edit in a popup grid, and some
 * check boxes reopen their menus so they stay open.
 */
using Infragistics.Controls.Charts;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Ribbon;
using BRASATEC.Windows.Application;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for UtilityReportWindow.xaml
    /// </summary>
    public partial class UtilityReportWindow : XamRibbonWindow
    {
        public UtilityReportWindow()
        {
            InitializeComponent();
        }

        private Popup oCurrentPopup;

        private void pieChart_SliceClick(object sender, SliceClickEventArgs e)
        {
            e.IsExploded = !e.IsExploded;
        }

        /// <summary>
        /// Calls UIServices.SetBusyState for every command, but only paste gets any further
        /// handling.
        /// </summary>
        private void DataPresenterBase_OnExecutingCommand(object sender, ExecutingCommandEventArgs e)
        {
            UIServices.SetBusyState();

            if(e.Command == DataPresenterCommands.Paste)
            {
                XamDataGrid xdg = (XamDataGrid)sender;

                var recordsToPaste = RecordsToPasteInClipboard();
                // Counts the rows below the active one. With 10 records, active index 7 and 5
                // newlines on the clipboard, available is 2 and the loop adds 5-2-1 = 2 records,
                // so the active row and the 4 rows after it hold the 5 lines. This assumes an
                // active record and a data source of type ObservableCollection of
                // BindableDynamicDictionary.
                var availableRecords = xdg.Records.Count - 1 - xdg.ActiveRecord.Index;

                if(availableRecords < recordsToPaste)
                {
                    // add records
                    for(int i = 1; i < recordsToPaste - availableRecords; i++)
                    {
                        var newRecord = new BindableDynamicDictionary();
                        ((System.Collections.ObjectModel.ObservableCollection<BindableDynamicDictionary>)xdg.DataSource).Add(newRecord);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the newline characters in the clipboard text, so a final line without a trailing
        /// newline is not counted. Returns 0 when the clipboard holds no text.
        /// </summary>
        private int RecordsToPasteInClipboard()
        {
            var data = Clipboard.GetData(DataFormats.Text) as string;
            if(data == null)
                return 0;
            return data.ToCharArray().Count(c => c == '\n');
        }

        private void RibbonClick_OnHandler(object sender, RoutedEventArgs e)
        {
            // Commits the pending edit in the grid that is the first child of the popup's parent
            // Grid.
            if (oCurrentPopup != null)
            {
                ((XamDataGrid)((Grid)oCurrentPopup.Parent).Children[0]).ExecuteCommand(
                    DataPresenterCommands.EndEditModeAndCommitRecord);
            }
        }

        private void WeightCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            // Reopens the weight menu so it stays open after the check box is clicked.
            WeightMenuTool.IsOpen = true;
        }

        private void SegmentsCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            //Don't actually want the event to fire, but since the segment tool wasn't set as a radio button,
            //otherwise it would close automatically
            SegmentsMenuTool.IsOpen = true;
        }

        private void SegmentsParentCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            //Don't actually want the event to fire, but since the segment tool wasn't set as a radio button,
            //otherwise it would close automatically
            SegmentsMenuTool.IsOpen = true;
            CheckBox parentCheckBox = (CheckBox)sender;
            // If the click left the box indeterminate, it is set back to false, so clicking only
            // moves it between checked and unchecked.
            if(!parentCheckBox.IsChecked.HasValue)
            {
                parentCheckBox.IsChecked = false;
            }
        }
    }
}
