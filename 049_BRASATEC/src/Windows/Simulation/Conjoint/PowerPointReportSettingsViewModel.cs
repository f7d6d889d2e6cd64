/*
 * Settings behind the PowerPoint report dialog. Create builds one check-box item per scenario,
 * loads segment and weight choices from the project's demographic variables, and sets the default
 * slide options. The save command is enabled only when CanCloseWindowSave passes, and that check
 * also writes the message shown in ErrorText. Save and cancel record Success and close the Window
 * passed as the command parameter. Each scenario item reports when it becomes the base case, and
 * BaseCaseClicked then clears the flag on every other item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BRASATEC.Analysis;
using BRASATEC.Windows.Application;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class PowerPointReportSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// One scenario row in the dialog. The handler given to the constructor is called whenever
        /// IsBaseCase is set to true.
        /// </summary>
        public class SelectionItem : ViewModelBase
        {
            event EventHandler isbasecaseclicked;

            private string label = string.Empty;
            public string Label { get { return label; } set { label = value; RaisePropertyChanged("Label"); } }

            private bool ischecked = true;
            public bool IsChecked { get { return ischecked; } set { ischecked = value; RaisePropertyChanged("IsChecked"); } }

            private bool canbebasecase;
            public bool CanBeBaseCase { get { return canbebasecase; } set { canbebasecase = value; RaisePropertyChanged("CanBeBaseCase"); } }

            private bool isbasecase;
            /// <summary>
            /// Valid only if CanBeBaseCase is true
            /// </summary>
            public bool IsBaseCase { get { return isbasecase; }  
                set 
                { 
                    // The field is stored before the event fires, so the handler sees the new
                    // value. When the handler sets other items to false, the event does not fire
                    // again, so nothing recurses.
                    isbasecase = value;
                    if (isbasecase && isbasecaseclicked != null)
                    {
                        isbasecaseclicked(this, EventArgs.Empty);
                    }
                    RaisePropertyChanged("IsBaseCase"); 
                } }

            private bool isdirty;
            public bool IsDirty { get { return isdirty; } set { isdirty = value; RaisePropertyChanged("IsDirty"); } }

            public SelectionItem(EventHandler isbasecasehandler)
            {
                isbasecaseclicked += isbasecasehandler;
            }
        }

        private ObservableCollection<SelectionItem> colSelectedScenarios = new ObservableCollection<SelectionItem>();
        
        public ObservableCollection<SelectionItem> SelectedScenarios { get { return colSelectedScenarios; } set { colSelectedScenarios = value; RaisePropertyChanged("SelectedScenarios"); } }
        
        public bool IncludeAttributeSummary { get; set; }
        public bool IncludeLevelSummaries { get; set; }
        private bool includeutilities;
        public bool IncludeUtilities { get { return includeutilities; } set { includeutilities = value; RaisePropertyChanged("IncludeUtilities"); } }
        public ObservableCollection<SegmentsViewModel> SegmentOptions { get; set; }
        public ObservableCollection<CheckBoxOption> WeightOptions { get; set; }

        public BRASATEC.Data.UtilityConversionType ScalingMethod { get; set; }
        /// <summary>
        /// Maps a check box onto ScalingMethod. True selects ZeroCentered and false selects
        /// RawScoreUnstandardized. The getter is true only for ZeroCentered.
        /// </summary>
        public bool RescaleUtilities { get { return (ScalingMethod == UtilityConversionType.ZeroCentered); } set {if (value) { ScalingMethod = UtilityConversionType.ZeroCentered; } else { ScalingMethod = UtilityConversionType.RawScoreUnstandardized; } RaisePropertyChanged("RescaleUtilities"); } }
        private bool includeimportances;
        public bool IncludeImportances { get { return includeimportances; } set { includeimportances = value; RaisePropertyChanged("IncludeImportances"); } }
        public bool IncludeUtilityExplanations { get; set; }
        
        public bool IncludeScenarioDescriptionShares { get; set; }
        public bool IncludeScenarioShares { get; set; }
        public bool IncludeScenarioSharesNone { get; set; }
        
        public bool IncludeScenarioBaseCaseComparison { get; set; }
        public bool IncludeScenarioGraphs { get; set; }

        public int Precision { get; set; }
        
        /// <summary>
        /// Read by the caller after the dialog closes, to tell save from cancel.
        /// </summary>
        public bool Success { get; private set; }

        private string errortext = string.Empty;
        public string ErrorText { get {return errortext; } private set {errortext = value; RaisePropertyChanged("ErrorText"); } }

        /// <summary>
        /// Private, so instances are built only through Create.
        /// </summary>
        PowerPointReportSettingsViewModel()
        {
            this.CloseWindowSaveCommand = new BasicCommand(
                new Action<object>(CloseWindowSave),
                new Predicate<object>(CanCloseWindowSave));
            
            this.CloseWindowCancelCommand = new BasicCommand(
                new Action<object>(CloseWindowCancel)); 
        }

        public static PowerPointReportSettingsViewModel Create(ProjectViewModel projectvm, Dictionary<string, bool> selectedscenarios, Dictionary<string, PowerPointReportItem> scenarioinfo)
        {
            PowerPointReportSettingsViewModel newvm = new PowerPointReportSettingsViewModel();
            newvm.PermissionsManager = projectvm.PermissionsManager;
            SelectionItem si;
            // The scenarios come from the keys of scenarioinfo. A scenario missing from
            // selectedscenarios starts checked, and one present takes its stored flag. For
            // example, a stored false leaves that row unchecked.
            foreach (string scenario in scenarioinfo.Keys)
            {
                si = new SelectionItem(newvm.BaseCaseClicked);
                si.Label = scenario;
                si.IsChecked = true;
                if (selectedscenarios.ContainsKey(scenario))
                {
                    si.IsChecked = selectedscenarios[scenario];
                }
                si.IsDirty = scenarioinfo[scenario].IsDirty;
                // Only results of type "Simulation" may be chosen as the base case.
                si.CanBeBaseCase = (scenarioinfo[scenario].Result.ResultType == "Simulation");
                newvm.colSelectedScenarios.Add(si);
            }
            newvm.LoadSegmentAndWeightInfo(projectvm.Project);

            //set default values for report settings
            newvm.IncludeAttributeSummary = true;
            newvm.IncludeLevelSummaries = true;
            newvm.IncludeUtilities = false;
            // Starting with ZeroCentered makes RescaleUtilities read true. IncludeScenarioShares
            // and IncludeScenarioSharesNone are left at false.
            newvm.ScalingMethod = UtilityConversionType.ZeroCentered;
            newvm.IncludeImportances = false;
            newvm.IncludeUtilityExplanations = true;

            newvm.IncludeScenarioDescriptionShares = true;
            newvm.IncludeScenarioBaseCaseComparison = true;
            newvm.IncludeScenarioGraphs = true;
            newvm.Precision = 2;

            return newvm;
        }
        

       
        /// <summary>
        /// If the project has no demographic variables, both collections stay empty but are not
        /// null.
        /// </summary>
        private void LoadSegmentAndWeightInfo(IConjointProject project)
        {
            SegmentOptions = new ObservableCollection<SegmentsViewModel>();
            WeightOptions = new ObservableCollection<CheckBoxOption>();
            if (project.DemographicProvider != null && project.DemographicProvider.DemographicVariables != null && project.DemographicProvider.DemographicVariables.Count() > 0)
            {
                // A checked "None" weight comes first. Numeric variables follow as unchecked
                // weights, and variable types other than numeric and categorical are ignored.
                WeightOptions.Add(new CheckBoxOption("None", true, -1));
                foreach (DemographicVariable var in project.DemographicProvider.DemographicVariables)
                {
                    if (var.VariableType == VariableDataType.Numeric)
                    {
                        WeightOptions.Add(new CheckBoxOption(var.Label, false, -1));
                    }
                    else if (var.VariableType == VariableDataType.Categorical)
                    {
                        // A categorical variable becomes a parent segment with one unchecked child
                        // per category, and each child gets the parent in its constructor.
                        SegmentsViewModel segmentvm = new SegmentsViewModel(null) { Name = var.Label, IsChecked = false };

                        foreach (SegmentsViewModel svm in var.Categories.Select(v => new SegmentsViewModel(segmentvm) { Name = v.Label, IsChecked = false }))
                        {
                            segmentvm.SubCategories.Add(svm);
                        }
                        SegmentOptions.Add(segmentvm);
                    }
                }
            }
        }


        public ISimulatorPermissions PermissionsManager { get; private set; }

        public BasicCommand CloseWindowSaveCommand { get; private set; }
        /// <summary>
        /// Sets <see cref="Success"/> to true, and closes the dialog.
        /// </summary>
        private void CloseWindowSave(object parameter)
        {
            // Success is set even when the parameter is not a Window; in that case nothing closes.
            UIServices.SetBusyState();
            this.Success = true;
            Window win = parameter as Window;
            if (win != null)
            {
                win.Close();
            }
        }

        /// <summary>
        /// Returns true if the data are valid and the dialog can close.
        /// </summary>
        private bool CanCloseWindowSave(object parameter)
        {
            // The checks run in order, and the first failure sets ErrorText and returns false.
            // ErrorText is cleared only when every check passes.
            if (SelectedScenarios.All(x => !x.IsChecked))
            {
                ErrorText = "At least one scenario must be included in the report.";
                return false;
            }
            int slidetypes = 0;
            if (IncludeAttributeSummary) { slidetypes++; }
            if (IncludeLevelSummaries) { slidetypes++; }
            if (IncludeUtilities) { slidetypes++; }
            // Description shares and plain shares count as one slide type. Importances,
            // explanations and base-case comparison are not counted, so a report with only
            // importances ticked fails here.
            if (IncludeScenarioDescriptionShares || IncludeScenarioShares) { slidetypes++; }
            if (IncludeScenarioGraphs) { slidetypes++; }
            if (slidetypes == 0)
            {
                ErrorText = "At least one type of slide must be included.";
                return false;
            }
            // A base case must itself be one of the checked scenarios.
            if (SelectedScenarios.Any(x => !x.IsChecked && x.IsBaseCase))
            {
                ErrorText = "A scenario must be included before it can be used as a base case.";
                return false;
            }
            if (!SelectedScenarios.Any(x => x.IsChecked))
            {
                //should never occur
                return false;
            }

            ErrorText = string.Empty;
            return true;
        }

        public BasicCommand CloseWindowCancelCommand { get; private set; }
        /// <summary>
        /// Sets <see cref="Success"/> to false, and closes the dialog.
        /// </summary>
        private void CloseWindowCancel(object parameter)
        {
            Success = false;
            Window win = parameter as Window;
            if (win != null)
            {
                win.Close();
            }
        }

        /// <summary>
        /// Clears IsBaseCase on every item except the sender, so setting one item as base case
        /// leaves at most one set.
        /// </summary>
        private void BaseCaseClicked(object sender, EventArgs e)
        {
            foreach (var si in SelectedScenarios)
            {
                if (si != sender)
                {
                    si.IsBaseCase = false;
                }
            }
        }
    }
}
