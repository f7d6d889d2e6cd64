/*
 * Backs the dialog that collects options for creating an Excel simulator workbook: simulation
 * method, maximum product count (default 6), exactly one utility run, optional segmentation and
 * weighting variables, and the target file. The constructor fills the utility run list from the
 * project. When demographics exist, it puts numeric variables into the weighting choices and
 * categorical ones into checkable segmentation items. Create asks for an .xlsx path and closes
 * with Success set; Cancel closes with Success false, so Success and SimulatorFileName carry the
 * outcome once the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using BRASATEC.Data;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class CreateExcelSimulatorViewModel : ViewModelBase
    {
        public bool Success { get; private set; }

        /// <summary>
        /// The ToDescription text of each SimulationMethod value.
        /// </summary>
        public IEnumerable<string> SimulationMethods
        {
            get { return EnumerationExtensions.GetValues<SimulationMethod>().Select(x => x.ToDescription()); }
        }

        private SimulationMethod simmethod;
        public SimulationMethod SelectedSimulationMethod
        {
            get { return simmethod; }
            set
            {
                if (simmethod != value)
                {
                    simmethod = value;
                    RaisePropertyChanged("SelectedSimulationMethod");
                }
            }
        }

        private int maxproducts = 6;
        public int MaxProducts
        {
            get { return maxproducts; }
            set
            {
                if (maxproducts != value)
                {
                    maxproducts = value; 
                    RaisePropertyChanged("MaxProducts");
                }
            }
        }

        public Visibility SegmentationVisible
        {
            get
            {
                if (SegmentsVisible == Visibility.Visible ||
                    WeightsVisible == Visibility.Visible)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility SegmentsVisible
        {
            get
            {
                // SegmentationVariables is created only when demographics has variables and stays
                // null otherwise, which hides this section.
                if (SegmentationVariables != null && SegmentationVariables.Count() > 0)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility WeightsVisible
        {
            get
            {
                // The check is for more than one entry because the first is always
                // NoWeightingText; a project without numeric variables hides the weighting choice.
                if (WeightingVariables != null && WeightingVariables.Count() > 1)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }
        
        private string errortext = String.Empty;
        public string ErrorText
        {
            get { return errortext; }
            private set
            {
                errortext = value;
                RaisePropertyChanged("ErrorText");
            }
        }

        public string SimulatorFileName { get; private set; }

        public readonly string NoWeightingText = "No weighting";

        public CreateExcelSimulatorViewModel(ProjectViewModel projectvm)
        {
            CreateCommand = new BasicCommand(Create, CanCreate);
            CancelCommand = new BasicCommand(CancelWindow);

            Success = false;
            this.projectvm = projectvm;

            UtilityRuns = new ObservableCollection<SelectableItem>();
            foreach (string utilityRun in projectvm.UtilityRunLabels)
            {
                UtilityRuns.Add(new SelectableItem(utilityRun, UtilityRunClicked));
            }
            // Indexing throws when the project has no utility run labels. Checking this item calls
            // UtilityRunClicked, which unchecks every other run.
            UtilityRuns[0].IsChecked = true;

            if (this.projectvm.DemographicsVM.HasVariables)
            {
                SegmentationVariables = new ObservableCollection<SelectableItem>();
                WeightingVariables = new ObservableCollection<string>();

                WeightingVariables.Add(NoWeightingText);
                foreach (var variable in this.projectvm.DemographicProvider.DemographicVariables)
                {
                    if (variable.VariableType == VariableDataType.Numeric)
                    {
                        WeightingVariables.Add(variable.Label);
                    }
                    else if (variable.VariableType == VariableDataType.Categorical)
                    {
                        // Segmentation items get no handler, so several can be checked at once.
                        SegmentationVariables.Add(new SelectableItem(variable.Label, null));
                    }
                }
                // NoWeightingText is the default selection.
                SelectedWeightingVariable = WeightingVariables.First();
            }
        }

        /// <summary>
        /// Every utility run item has this handler, so checking one unchecks the rest and the list
        /// behaves as a single choice. Unchecking raises nothing.
        /// </summary>
        private void UtilityRunClicked(object sender, EventArgs e)
        {
            foreach (SelectableItem item in UtilityRuns)
            {
                if (item != sender)
                {
                    item.IsChecked = false;
                }
            }
        }

        public ObservableCollection<SelectableItem> UtilityRuns { get; set; }
        public string SelectedUtilityRun
        {
            get
            {
                // First() throws when no run is checked; CanCreate keeps Create disabled in that
                // state.
                return UtilityRuns.Where(x => x.IsChecked).First().Label;
            }   
        }

        public ObservableCollection<SelectableItem> SegmentationVariables { get; set; }
        public IEnumerable<string> SelectedSegmentationVariables
        {
            get
            {
                // Without demographics, an empty array is returned instead of null.
                if (SegmentationVariables == null)
                {
                    return new string[0];
                }

                return SegmentationVariables.Where(x => x.IsChecked).Select(x => x.Label);
            }
        }

        public ObservableCollection<string> WeightingVariables { get; set; }

        private string selectedweightingvariable;
        public string SelectedWeightingVariable
        {
            get { return selectedweightingvariable; }
            set
            {
                if (value != selectedweightingvariable)
                {
                    selectedweightingvariable = value;
                    RaisePropertyChanged("SelectedWeightingVariable");
                }
            }
        }

        public BasicCommand CreateCommand { get; private set; }
        /// <summary>
        /// If the file dialog is cancelled, the method returns with the window open and Success
        /// unchanged. The chosen path is stored before the parameter is checked, so a non-Window
        /// parameter throws after SimulatorFileName is already set.
        /// </summary>
        private void Create(object parameter)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "Save Simulator";
            sfd.DefaultExt = ".xlsx";
            sfd.Filter = "Excel 2007 and later Workbook (*.xlsx)|*.xlsx";
            sfd.FileName = "Simulator.xlsx";

            if (sfd.ShowDialog() == true)
            {
                SimulatorFileName = sfd.FileName;
            }
            else
            {
                return;
            }

             Window w = parameter as Window;
            if (!(parameter is Window))
            {
                throw new Exception("Unable to close window.");
            }

            Success = true;
            w.Close();
        }
        /// <summary>
        /// CanExecute for CreateCommand: it resets ErrorText on every query and fails only when no
        /// utility run is checked.
        /// </summary>
        private bool CanCreate(object parameter)
        {
            ErrorText = String.Empty;

            if (!UtilityRuns.Any(x => x.IsChecked))
            {
                ErrorText = "At least one utility run must be selected.";
                return false;
            }

            return String.IsNullOrEmpty(ErrorText);
        }

        public BasicCommand CancelCommand { get; private set; }
        /// <summary>
        /// Throws unless the parameter is a Window; otherwise closes with Success false.
        /// </summary>
        private void CancelWindow(object parameter)
        {
            Window w = parameter as Window;
            if (!(parameter is Window))
            {
                throw new Exception("Unable to close window.");
            }
            Success = false;
            w.Close();
        }

        private ProjectViewModel projectvm;

        /// <summary>
        /// A checkable label for binding. The handler given to the constructor is attached to a
        /// private event that fires only when IsChecked is set to true, before PropertyChanged is
        /// raised; a null handler attaches nothing.
        /// </summary>
        public class SelectableItem : ViewModelBase
        {
            public bool IsChecked
            {
                get { return ischecked; }
                set
                {
                    // Setting true fires the handler even when the item was already checked.
                    ischecked = value;

                    if (ischecked && ischeckedclicked != null)
                    {
                        ischeckedclicked(this, EventArgs.Empty);
                    }

                    RaisePropertyChanged("IsChecked");
                }
            }

            public string Label { get; private set; }

            public SelectableItem(string label, EventHandler ischeckedhandler)
            {
                Label = label;
                ischeckedclicked += ischeckedhandler;
            }

            private event EventHandler ischeckedclicked;
            private bool ischecked;
        }
    }
}
