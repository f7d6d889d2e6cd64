/*
 * Code-behind for the attribute info view. It keeps each attribute level's Selected flag in step
 * with the rows selected in a XamDataGrid. Ticking an attribute's continuous or price check box
 * expands its Expander, and the continuous box also shows or hides the grid's Value column. A help
 * popup opens when the mouse enters a price help icon, and a one-shot timer closes it two seconds
 * after the mouse leaves. The popup and timer fields are shared by the mouse handlers and the
 * timer callback.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using BRASATEC.Windows.Application;
using System.Threading;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for AttributeInfoView.xaml
    /// </summary>
    internal partial class AttributeInfoView
    {
        /// <summary>
        /// One-shot close timer. It is created on mouse leave and disposed either by the next mouse
        /// enter or by its own callback.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// The last popup shown. It stays set after closing, so the next mouse enter closes it
        /// again first.
        /// </summary>
        private Popup popup;

        public AttributeInfoView()
        {
            InitializeComponent();
        }

        //
        //  For some reason, the datacontext gets cleared inside the DataGrid after the data grid
        //  is laid out, and then reset.  This causes the current record to be reset to -1, which
        //  means the Selected Attribute list no longer works until you tab out from the datapresenter.
        //
        [Obsolete("Refactor this somehow")]
        private void DataPresenterBase_OnSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            XamDataGrid dataGrid = (XamDataGrid)sender;
            ObservableCollection<AttributeInfoViewModel.AttributeLevelViewModel> attViewModel = (ObservableCollection<AttributeInfoViewModel.AttributeLevelViewModel>)dataGrid.DataSource;

            if (attViewModel == null)
            {
                return;
            }

            // Record indexes of the selected rows. For example, rows 0 and 2 selected gives {0,
            // 2}.
            List<int> iSelectedItems = new List<int>();

            for (int iItem = 0; iItem < dataGrid.SelectedItems.Records.Count; iItem++)
            {
                iSelectedItems.Add(dataGrid.SelectedItems.Records[iItem].Index);
            }

            // Each item's position in the data source is matched against those indexes, so {0, 2}
            // over four items gives Selected true, false, true, false.
            for (int iDataSource = 0; iDataSource < attViewModel.Count; iDataSource++)
            {
                attViewModel[iDataSource].Selected = iSelectedItems.Contains(iDataSource);
            }
        }

        private void IsContinuous_Clicked(object sender, RoutedEventArgs e)
        {
            CheckBox cbContinuous = (CheckBox)sender;
            // The check box must sit directly in a Grid whose parent is the Expander; any other
            // XAML layout makes these casts throw.
            Expander expand = (Expander)((Grid)cbContinuous.Parent).Parent;
            // The Value field of the first field layout is shown when the box is ticked and
            // collapsed otherwise. The grid is reached as the first child of the first child Grid
            // of the content.
            if (expand.HasContent)
            {
                if (cbContinuous.IsChecked == true)
                {
                    expand.IsExpanded = true;
                }
                ((XamDataGrid)((Grid)((Grid)expand.Content).Children[0]).Children[0]).FieldLayouts[0].Fields["Value"].Visibility = cbContinuous.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }



        private void IsPrice_Clicked(object sender, RoutedEventArgs e)
        {
            CheckBox isPrice = (CheckBox)sender;
            // This uses the same layout as the continuous handler, but it only expands and never
            // changes grid columns.
            Expander expand = (Expander)((Grid)isPrice.Parent).Parent;
            if (expand.HasContent)
            {
                if (isPrice.IsChecked == true)
                {
                    expand.IsExpanded = true;
                }
            }
        }

        private void FrameworkElement_OnInitialized(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // Turning a ticked box off and on again raises Unchecked then Checked, so anything
            // reacting to those events sees the initial state.
            if (cb.IsChecked == true)
            {
                cb.IsChecked = false;
                cb.IsChecked = true;
            }
        }

        private void PriceHelpIconMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Closing the earlier popup and disposing its pending timer keeps only one help popup
            // open.
            if (popup != null)
            {
                popup.IsOpen = false;
                if (timer != null)
                {
                    timer.Dispose();
                }
            }
            // Each help icon carries its own Popup in Tag.
            popup = (Popup) ((Image) sender).Tag;
            popup.IsOpen = true;
        }

        private void PriceHelpIconMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // A period of 0 makes the timer fire only once, 2000 ms after the mouse leaves.
            timer = new Timer(TimerProc, timer, 2000, 0);
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timer fires, so both branches close the popup and
        /// dispose the timer on the UI thread.
        /// </summary>
        private void TimerProc(object state)
        {
            // Could be a background thread, use main UI thread whenever possible
            if (this.Dispatcher.CheckAccess())
            {
                // Check if the main thread still didn't close the popup.
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
                if(timer != null)
                {
                    timer.Dispose();
                }
            }
            else this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Check if the main thread still didn't close the popup.
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
                if (timer != null)
                {
                    timer.Dispose();
                }
            }));
        }

        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            HelpProvider.ShowHelpTopic("PriceAttributesAndRFC");
        }
    }
}
