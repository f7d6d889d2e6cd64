/*
 * Backs a dialog that chooses which scenarios go into an Excel report and which one serves as the
 * base case. Create turns the caller's scenario info and earlier selections into SelectionItem
 * rows. Each row reports base-case clicks back to its parent, which clears the flag on every other
 * row. The save command is enabled only while the row rules hold, and both close commands record
 * Success before closing the window the view passes in, so the caller can read Success once the
 * dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class ExcelReportSettingsViewModel : ViewModelBase
    {
        public class SelectionItem : ViewModelBase
        {
            public string Label
            {
                get
                {
                    return label;
                }

                set
                {
                    label = value;
                    RaisePropertyChanged("Label");
                }
            }

            public bool IsChecked
            {
                get
                {
                    return ischecked;
                }

                set
                {
                    ischecked = value;
                    RaisePropertyChanged("IsChecked");
                }
            }

            public bool CanBeBaseCase
            {
                get
                {
                    return canbebasecase;
                }

                set
                {
                    canbebasecase = value;
                    RaisePropertyChanged("CanBeBaseCase");
                }
            }

            /// <summary>
            /// Only setting true raises the click event, and it does so before the change
            /// notification. The handler sets the other rows to false, which fires nothing further,
            /// so at most one row stays a base case through this setter.
            /// </summary>
            public bool IsBaseCase
            {
                get
                {
                    return isbasecase;
                }

                set
                {
                    isbasecase = value;
                    if (isbasecase && isbasecaseclicked != null) { isbasecaseclicked(this, EventArgs.Empty); }
                    RaisePropertyChanged("IsBaseCase");
                }
            }

            public bool IsDirty
            {
                get
                {
                    return isdirty;
                }

                set
                {
                    isdirty = value;
                    RaisePropertyChanged("IsDirty");
                }
            }

            private event EventHandler isbasecaseclicked;

            private string label = string.Empty;
            private bool ischecked = true;
            private bool canbebasecase = false;
            private bool isbasecase = false;
            private bool isdirty = false;

            /// <summary>
            /// The handler passed in is the parent's BaseCaseClicked, which ties the row to the
            /// list that holds it.
            /// </summary>
            public SelectionItem(EventHandler isbasecasehandler)
            {
                isbasecaseclicked += new EventHandler(isbasecasehandler);
            }
        }

        public bool IncludeSummary { get; set; }

        public ObservableCollection<SelectionItem> SelectedScenarios
        {
            get
            {
                return colSelectedScenarios;
            }

            set
            {
                colSelectedScenarios = value;
                RaisePropertyChanged("SelectedScenarios");
            }
        }

        public string ErrorText
        {
            get
            {
                return errortext;
            }

            private set
            {
                errortext = value;
                RaisePropertyChanged("ErrorText");
            }
        }

        public bool Success { get; private set; }

        public BasicCommand CloseWindowSaveCommand { get; private set; }

        /// <summary>
        /// Throws unless the command parameter is the dialog window. Success is set before Close,
        /// so it is already true when the caller regains control.
        /// </summary>
        void CloseWindowSave(object parameter)
        {
            UIServices.SetBusyState();

            System.Windows.Window oWindow = parameter as System.Windows.Window;
            if (!(parameter is System.Windows.Window))
            {
                throw new Exception("Unable to close window.");
            }

            Success = true;

            oWindow.Close();
        }

        /// <summary>
        /// Checks run in order, so only the first failing rule sets ErrorText. ErrorText is
        /// cleared when the rules pass.
        /// </summary>
        bool CanCloseWindowSave(object parameter)
        {
            if (SelectedScenarios.All(x => !x.IsChecked))
            {
                ErrorText = "At least one scenario must be included in the report.";
                return false;
            }
            else if (SelectedScenarios.Any(x => !x.IsChecked && x.IsBaseCase))
            {
                ErrorText = "A scenario must be included before it can be used as a base case.";
                return false;
            }
            else
            {
                // Reaching this branch means the first rule found a checked row, so this returns
                // true.
                ErrorText = string.Empty;
                return SelectedScenarios.Any(x => x.IsChecked);
            }
        }

        public BasicCommand CloseWindowCancelCommand { get; private set; }

        /// <summary>
        /// Uses the same window check as the save path, but records Success as false.
        /// </summary>
        void CloseWindowCancel(object parameter)
        {
            System.Windows.Window oWindow = parameter as System.Windows.Window;
            if (!(parameter is System.Windows.Window))
            {
                throw new Exception("Unable to close window.");
            }

            Success = false;

            oWindow.Close();
        }

        private ObservableCollection<SelectionItem> colSelectedScenarios = new ObservableCollection<SelectionItem>();
        private string errortext = string.Empty;

        /// <summary>
        /// Private, so instances come only from Create, which fills the rows that the save
        /// command's CanExecute reads.
        /// </summary>
        private ExcelReportSettingsViewModel()
        {
            CloseWindowSaveCommand = new BasicCommand(CloseWindowSave, CanCloseWindowSave);
            CloseWindowCancelCommand = new BasicCommand(CloseWindowCancel);
        }

        /// <summary>
        /// Rows follow the keys of scenarioinfo, and selectedscenarios only supplies the checked
        /// state. A scenario missing from it starts checked, so keys A and B with selections {A:
        /// false} give A unchecked and B checked. A row may be a base case only when its result
        /// type is the string "Simulation".
        /// </summary>
        public static ExcelReportSettingsViewModel Create(Dictionary<string, bool> selectedscenarios, Dictionary<string, ProjectViewModel.ExcelReportSettingsViewItem> scenarioinfo)
        {
            ExcelReportSettingsViewModel retval = new ExcelReportSettingsViewModel();

            retval.IncludeSummary = true;

            foreach (var scenarioname in scenarioinfo.Keys)
            {
                SelectionItem oItem = new SelectionItem(retval.BaseCaseClicked);
                oItem.Label = scenarioname;
                oItem.IsChecked = true;

                if (selectedscenarios.ContainsKey(scenarioname)) { oItem.IsChecked = selectedscenarios[scenarioname]; }

                oItem.IsDirty = scenarioinfo[scenarioname].IsDirty;
                oItem.CanBeBaseCase = (scenarioinfo[scenarioname].Result.ResultType == "Simulation");

                retval.colSelectedScenarios.Add(oItem);
            }

            return retval;
        }

        /// <summary>
        /// The sender is the row whose base-case flag was just set to true; every other row is
        /// cleared by reference comparison.
        /// </summary>
        private void BaseCaseClicked(object sender, EventArgs e)
        {
            foreach (var item in SelectedScenarios)
            {
                if (item != sender) { item.IsBaseCase = false; }
            }
        }
    }
}
