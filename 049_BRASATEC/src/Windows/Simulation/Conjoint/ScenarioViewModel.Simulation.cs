/*
 * Rebuilds the segment and weight choices from the demographic variables, checks a scenario before
 * simulation, runs the simulation and keeps the per-product external-effect settings in step when
 * product rows are added. SimulationPreCheck publishes ScenarioErrors and ScenarioWarnings and
 * reuses its last result until needssimulationprecheck is set again. CanSimulateScenario returns
 * that result, so the simulate command is enabled only while validation passes. The simulate
 * command queues the public SimulateScenario overload on SimulatorApp.SimulationQueue. That
 * overload builds segmentation and weighting providers, runs ScenarioAnalysis and builds the
 * report on the window's dispatcher thread. Row insertions call AddOption once per new row, so
 * every per-product settings array stays indexed the same way as Options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using BRASATEC.Application;
using BRASATEC.Windows.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Analysis.Simulation.Conjoint;
using System.Threading.Tasks;
using Microsoft.Win32;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter.Events;
using System.Runtime.Serialization.Json;
using System.IO;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    partial class ScenarioViewModel : ViewModelBase
    {
        #region Additional Properties
        /// <summary>
        /// Builds new SegmentOptions from categorical demographic variables and new WeightOptions
        /// from numeric ones. Check states are carried over from the previous lists by matching
        /// labels, so a renamed variable or category starts unchecked.
        /// </summary>
        public void UpdateSegmentAndWeightInfo()
        {
            // New collections are filled here while the old SegmentOptions and WeightOptions are
            // still readable for matching; the old ones are replaced only at the end.
            var newsegmentoptions = new ObservableCollection<SegmentsViewModel>();
            var newweightoptions = new ObservableCollection<CheckBoxOption>();
            // The "None" entry is always at index 0. The default selection below depends on that
            // position.
            newweightoptions.Add(new CheckBoxOption("None", false, -1));

            // With no provider or no variables, the segment list ends up empty and "None" is left
            // as the only weight option.
            if (DemographicProvider != null && DemographicProvider.DemographicVariables != null && DemographicProvider.DemographicVariables.Count() > 0)
            {
                foreach (var segvar in DemographicProvider.DemographicVariables.Where(v => v.VariableType == VariableDataType.Categorical))
                {
                    // SingleOrDefault throws if two previous segment entries share a label.
                    var oldsegvm = SegmentOptions.SingleOrDefault(v => v.Name == segvar.Label);
                    SegmentsViewModel newsegmentvm = null;
                    if (oldsegvm != null)
                    {
                        // A top-level entry gets a null parent, and its categories get it as their
                        // parent. The IsChecked copied here is overwritten by the tri-state rule
                        // below.
                        newsegmentvm = new SegmentsViewModel(null) { IsChecked = oldsegvm.IsChecked, Name = oldsegvm.Name };
                        foreach (var cat in segvar.Categories.ToList())
                        {
                            // Categories that are new start unchecked. Categories from the old
                            // list that no longer exist are dropped, because only the current
                            // categories are looped over.
                            var oldvar = oldsegvm.SubCategories.SingleOrDefault(v => v.Name == cat.Label);
                            SegmentsViewModel svm = new SegmentsViewModel(newsegmentvm) { IsChecked = false, Name = cat.Label };
                            if (oldvar != null)
                            {
                                svm.IsChecked = oldvar.IsChecked;
                            }
                            newsegmentvm.SubCategories.Add(svm);
                        }
                    }
                    else
                    {
                        newsegmentvm = new SegmentsViewModel(null) { Name = segvar.Label, IsChecked = false };
                        foreach (var svm in segvar.Categories.Select(v => new SegmentsViewModel(newsegmentvm) { Name = v.Label, IsChecked = false }))
                        {
                            newsegmentvm.SubCategories.Add(svm);
                        }
                    }

                    // Sets the parent's tri-state from its children: none checked gives false, all
                    // checked gives true, and a mix gives null. For example, three categories with
                    // one checked give null. With no categories, both All tests pass, so the first
                    // branch wins and the parent is false.
                    if (newsegmentvm.SubCategories.All(v => v.IsChecked == false))
                    {
                        newsegmentvm.IsChecked = false;
                    }
                    else if (newsegmentvm.SubCategories.All(v => v.IsChecked == true))
                    {
                        newsegmentvm.IsChecked = true;
                    }
                    else
                    {
                        newsegmentvm.IsChecked = null;
                    }

                    newsegmentoptions.Add(newsegmentvm);
                }


                // Each numeric variable becomes a weight choice that keeps its previous check
                // state. A label not seen before starts unchecked.
                foreach (var label in DemographicProvider.DemographicVariables.Where(v => v.VariableType == VariableDataType.Numeric).Select(v => v.Label))
                {
                    var oldcb = WeightOptions.SingleOrDefault(v => v.Name == label);
                    var isChecked = oldcb != null && oldcb.IsChecked;
                    newweightoptions.Add(new CheckBoxOption(label, isChecked, -1));
                }
            }

            // Ensures at least one weight option is checked by falling back to "None".
            // SimulateScenario later selects the single checked entry.
            if (!newweightoptions.Any(v => v.IsChecked))
            {
                newweightoptions[0].IsChecked = true;
            }

            // Assigns and notifies first. The dirty handlers below are attached to the new items
            // only after this.
            this.SegmentOptions = newsegmentoptions;
            RaisePropertyChanged("SegmentOptions");
            this.WeightOptions = newweightoptions;
            RaisePropertyChanged("WeightOptions");

            foreach (var segoption in SegmentOptions)
            {
                if (segoption.SubCategories != null)
                {
                    foreach (var subVM in segoption.SubCategories)
                    {
                        // Each handler ORs the sender's IsDirty into the scenario's IsDirty. Any
                        // dirty option marks the scenario dirty, and an option going clean never
                        // clears the scenario's flag.
                        subVM.IsDirtyChanged += (object sender, EventArgs e) => { this.IsDirty |= ((SegmentsViewModel)sender).IsDirty; };
                    }
                }
                segoption.IsDirtyChanged += (object sender, EventArgs e) => { this.IsDirty |= ((SegmentsViewModel)sender).IsDirty; };
            }
            foreach (var weightoption in WeightOptions)
            {
                weightoption.IsDirtyChanged += (object sender, EventArgs e) => { this.IsDirty |= ((CheckBoxOption)sender).IsDirty; };
            }
        }
        #endregion Additional Properties

        /// <summary>
        /// Renames keys in every Options row, using a table that maps old attribute labels to new
        /// ones. It then passes Options through its setter as null and back, raises the change
        /// notice and marks the scenario dirty.
        /// </summary>
        internal void FixupAttributeLabels(Dictionary<string, string> attlabelfixuptable)
        {

            foreach (var oldkey in attlabelfixuptable.Keys)
            {
                Options.ChangeKey(oldkey, attlabelfixuptable[oldkey]);
            }

            // An empty Options gets one temporary row, cloned from ItemTemplate, for the duration
            // of the reassignment. The row is removed afterwards, so the row count is unchanged.
            bool temporary = Options.Count() == 0;
            if (temporary)
            {
                Options.Add(Options.ItemTemplate.Clone());
            }
            var tmp = Options;
            // Assigning null and then the same instance routes the collection through the Options
            // setter twice instead of leaving the reference untouched.
            Options = null;
            Options = tmp;
            if (temporary)
            {
                Options.RemoveAt(0);
            }

            RaisePropertyChanged("Options");
            this.IsDirty = true;
        }

        #region Commands
        public BasicCommand SimulateScenarioCommand { get; private set; }

        /// <summary>
        /// Returns true when there are no errors; warnings never block. A full check runs only when
        /// needssimulationprecheck is set. Otherwise the cached ScenarioErrors decides, and a null
        /// collection counts as no errors.
        /// </summary>
        public bool SimulationPreCheck()
        {

            if (needssimulationprecheck == false)
            {
                return ScenarioErrors != null ? ScenarioErrors.Count == 0 : true;
            }
            else
            {
                // The flag is cleared before the checks run, so later calls reuse this result
                // until something sets the flag again.
                needssimulationprecheck = false;
            }
            TraceTimer timer = new TraceTimer("Simulation Pre-Check");

            ObservableCollection<string> errors = new ObservableCollection<string>();
            ObservableCollection<string> warnings = new ObservableCollection<string>();


            // Check the conditional pricing table
            if (Exercise.ConditionalPriceInfo != null && Exercise.ConditionalPriceInfo.EnabledPriceAttributes != null && Exercise.ConditionalPriceInfo.EnabledPriceAttributes.Count() > 0 || Exercise.LocalConditionalPriceInfo != null && Exercise.LocalConditionalPriceInfo.EnabledPriceAttributes != null && Exercise.LocalConditionalPriceInfo.EnabledPriceAttributes.Count() > 0)
            {
                // The pricing tables are validated by building their editor view model and calling
                // CanExecute on its save command. The returned value is discarded; only the
                // ErrorText left behind is read.
                ConditionalPricingViewModel vm = ConditionalPricingViewModel.Create(Exercise.ConditionalPriceInfo, Exercise.LocalConditionalPriceInfo, Exercise.AttributeInfo, "", "", false);
                vm.CloseWindowSaveCommand.CanExecute(null);
                if (!string.IsNullOrWhiteSpace(vm.ErrorText))
                {
                    errors.Add("A conditional pricing table has an error or is incomplete.");
                }
            }
            // Check scenario options for errors
            ConjointScenario scenario = ToScenario(AttributeInfo, false);
            // A scenario with no products produces only the "No products have been added." error.
            if (scenario.Options.Length > 0)
            {
                // Extrapolated levels are rejected only under Randomized First Choice.
                bool bCheckForExtrapolation = SelectedSimulationMethod == SimulationMethod.RFC;

                // Counts segment variables that are fully or partly checked, because null
                // (partial) is not false. A third such variable is an error.
                if (SegmentOptions.Count(v => v.IsChecked != false) > 2)
                {
                    errors.Add("Only two segmentation variables are allowed.");
                }

                // Checks labels on the raw grid rows, numbered from 1 in row order.
                for (int i = 0; i < Options.Count; i++)
                {
                    var option = Options[i];
                    if (!option.ContainsKey("LABEL@INTERNAL") || option["LABEL@INTERNAL"] == null || string.IsNullOrEmpty(option["LABEL@INTERNAL"].ToString()))
                    {
                        errors.Add(string.Format("Product #{0} does not have a label.", i + 1));
                    }
                }

                // Products are checked in parallel. The shared errors collection is written only
                // under its lock, so the order of messages from different products is not fixed.
                // Each product's number is its row position, found by its label. If the label
                // matches no row, the product's position in scenario.Options is used instead. For
                // example, an unmatched label at i = 2 is reported as "Product #3".
                Parallel.For(0, scenario.Options.Length, (int i) =>
                {
                    var option = scenario.Options[i];
                    int idxval = Options.IndexOf(v => v.ContainsKey("LABEL@INTERNAL") && v["LABEL@INTERNAL"] != null && v["LABEL@INTERNAL"].Equals(option.Label));
                    int idx = (idxval == -1 ? i : idxval) + 1;
                    if (string.IsNullOrEmpty(option.Label))
                    {
                        // A per-product missing-label error appears only when at most two
                        // non-empty products lack labels. With more, the single summary error
                        // below is reported instead.
                        if (((from o in scenario.Options where string.IsNullOrEmpty(o.Label) && o.Variables.Any(v => !string.IsNullOrEmpty(v)) select o).Count() <= 2))
                        {
                            lock (errors) errors.Add(string.Format("Product #{0} does not have a label.", idx));
                        }
                    }

                    // Requires one level per attribute, and no entry may be empty. An attribute
                    // meant to have no level must say 'N/A'.
                    if (option.Variables.Length != AttributeInfo.AttributeCount || option.Variables.Any(v => string.IsNullOrEmpty(v)))
                    {
                        lock (errors) errors.Add(string.Format("Product #{0} contains an attribute with no level defined. If the attribute is not to include any level, please specify 'N/A'.", idx));
                    }


                    if (bCheckForExtrapolation)
                    {
                        // The loop is bounded by both the attribute count and the array length, so
                        // a short Variables array is never indexed past its end.
                        for (int j = 0; j < AttributeInfo.AttributeCount && j < option.Variables.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(option.Variables[j]) && option.IsExtrapolated(j, Exercise, SimulatorApp.AppSettings.CurrentCulture))
                            {
                                lock (errors) errors.Add(string.Format("Product #{0} has an extrapolated value for attribute '{1}'.  Extrapolation is not permitted when running {2}.", idx, AttributeInfo.GetAttributeLabel(j), SelectedSimulationMethod.ToDescription()));
                            }
                        }
                    }
                });

                if (((from o in scenario.Options where string.IsNullOrEmpty(o.Label) && o.Variables.Any(v => !string.IsNullOrEmpty(v)) select o).Count() > 2))
                {
                    errors.Add("Multiple products have blank labels.");
                }

                // Groups products by label, and Skip(1) yields each extra occurrence. A label used
                // three times therefore gives two identical messages. Blank labels are ignored
                // here because they were handled above.
                foreach (var s in (from o in scenario.Options group o.Label by o.Label into grp from o in grp.Skip(1) select o))
                {
                    if (!string.IsNullOrEmpty(s))
                        errors.Add(string.Format("There are two or more products with the label '{0}'.", s));
                }

                if (SelectedSimulationMethod == SimulationMethod.RFC && Exercise.ShowRFCAttributeCorrelatedErrorWarning)
                {
                    // The warning is raised when no correlated-error attribute list is set, or
                    // when CompareTo against every attribute index from 0 to AttributeCount - 1
                    // returns true.
                    if (Settings.RFCSettings.AttributesUsingCorrelatedError == null || Settings.RFCSettings.AttributesUsingCorrelatedError.CompareTo(Enumerable.Range(0, AttributeInfo.AttributeCount)))
                    {
                        warnings.Add("Randomized First Choice is set to apply correlated error for all attributes, which may lead to poor results for price attributes.  Please visit the RFC settings to change which attributes have correlated error applied.");
                    }
                }

                try
                {
                    // Converts every product to option values. If any value is a range and a
                    // search algorithm is chosen, the license size must be "Advanced". An
                    // exception during the conversion is reported as an error message instead of
                    // escaping.
                    if ((from o in (from s in scenario.Options select s.ToOptionValues(Exercise, SimulatorApp.AppSettings.CurrentCulture, true).ToArray()).ToArray() where o.Any(v => v.IsRange) select o).Any())
                    {
                        if (scenario.Settings.SearchSettings.SearchAlgorithm != SearchAlgorithm.None && LicensingHelpers.GetLicenseSize(Project) != "Advanced")
                        {
                            errors.Add("This scenario requires an Advanced license, which is not currently available.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    errors.Add(ex.Message);
                }
            }
            else
            {
                errors.Add("No products have been added.");
            }

            // Empty collections are published as null, so a null ScenarioErrors means the last
            // check found nothing. The return value below relies on this.
            ScenarioErrors = errors.Count > 0 ? errors : null;
            RaisePropertyChanged("ScenarioErrors");
            ScenarioWarnings = warnings.Count > 0 ? warnings : null;
            RaisePropertyChanged("ScenarioWarnings");
            RaisePropertyChanged("HasWarningsOrErrors");
            RaisePropertyChanged("FirstError");
            timer.Finish(false);
            return ScenarioErrors != null ? ScenarioErrors.Count == 0 : true;
        }
        /// <summary>
        /// CanExecute hook for SimulateScenarioCommand. It may run a full pre-check or return the
        /// cached result.
        /// </summary>
        private bool CanSimulateScenario(object parameter)
        {
            return SimulationPreCheck();
        }

        /// <summary>
        /// Command entry point. The parameter must be a SimulationRunInfo. The shared progress view
        /// model is pointed at the caller's window and reset before the real run is queued on
        /// SimulatorApp.SimulationQueue.
        /// </summary>
        private void SimulateScenario(object parameter)
        {
            if (parameter == null || !(parameter is ScenarioViewModel.SimulationRunInfo))
            {
                throw new Exception("There was an error in simulation.  Information needed for simulation was not provided.");
            }
            var runinfo = parameter as ScenarioViewModel.SimulationRunInfo;
            ProgressVM.ParentWindow = runinfo.ParentWindow;
            ProgressVM.Value = 0;

            SimulatorApp.SimulationQueue.Enqueue(() =>
            {
                SimulateScenario(runinfo, ProgressVM);
            });
        }
        /// <summary>
        /// Runs the simulation for the current scenario and stores the result. It clears results on
        /// failure and reports errors through runinfo.UserInteraction when one is given.
        /// IsSimulating brackets the run, and the finally block below resets the state whether the
        /// run succeeds or fails.
        /// </summary>
        public void SimulateScenario(ScenarioViewModel.SimulationRunInfo runinfo, IProgressMeter progress)
        {
            IsSimulating = true;
            RaisePropertyChanged("HasWarningsOrErrors");

            ConjointScenario scenario = ToScenario(AttributeInfo, false);

            if (scenario.Options.Length > 0)
            {
                BRASATEC.Analysis.IUtilityDataProvider utilities = null;
                try
                {
                    UIServices.SetBusyState();
                    utilities = Exercise.UtilityManager.GetRun(runinfo.SelectedUtilityRun);
                    BRASATEC.Analysis.Simulation.ISegmentationProvider segProvider = null;
                    // Uses a single segment when no segment variable is checked. A partly checked
                    // variable (null) still goes to SegmentationProvider.
                    if (SegmentOptions.Count == 0 || SegmentOptions.All(v => v.IsChecked == false))
                    {
                        segProvider = new BRASATEC.Analysis.Simulation.SingleSegmentProvider();
                    }
                    else
                    {
                        segProvider = new SegmentationProvider(this.DemographicProvider, SegmentOptions);
                    }
                    BRASATEC.Analysis.Simulation.IRespondentWeightingProvider weightProvider = null;
                    // Single throws unless exactly one weight option is checked. Choosing "None"
                    // leaves weightProvider null, so respondents are not weighted.
                    if (WeightOptions != null && WeightOptions.Count() > 0 && WeightOptions.Single(v => v.IsChecked).Name != "None")
                    {
                        weightProvider = new RespondentWeightingProvider(this.DemographicProvider, WeightOptions.Single(v => v.IsChecked).Name);
                    }

                    BRASATEC.Analysis.Simulation.Conjoint.SimulationResult result = BRASATEC.Analysis.Simulation.Conjoint.ScenarioAnalysis.Run(
                        scenario
                        , utilities
                        , scenario.Settings.Exponent
                        , Exercise
                        , segProvider
                        , weightProvider
                        , SimulatorApp.AppSettings.CurrentCulture
                        , progress
                        );

                    // A failed analysis clears every result property and rethrows its message, so
                    // the catch block below shows it.
                    if (!result.Success)
                    {
                        this.SimulationResult = null;
                        this.ResultsWorkbook = null;
                        this.ResultGraphTabs = null;
                        throw new Exception(result.ErrorMessage);
                    }
                    else
                    {
                        SimulationResult = result;
                        List<string> labels = (from o in scenario.Options select o.Label).ToList();
                        // Appends "None" only when the exercise has a none parameter and the
                        // scenario includes the none option. This gives one label per product plus
                        // the None alternative.
                        if (Exercise.NoneParameter && scenario.IncludeNoneOption)
                        {
                            labels.Add("None");
                        }

                        // Called from the simulation queue off the UI thread, the report is built
                        // synchronously on the parent window's dispatcher. Without a window, or
                        // when already on its thread, it is built directly.
                        if (runinfo.ParentWindow != null && !runinfo.ParentWindow.Dispatcher.CheckAccess())
                        {
                            runinfo.ParentWindow.Dispatcher.Invoke(() => { GenerateReport(scenario, labels, Exercise.AttributeInfo, utilities); });
                        }
                        else
                        {
                            GenerateReport(scenario, labels, Exercise.AttributeInfo, utilities);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are shown only when UserInteraction is set; otherwise they end here.
                    // The scenario label is prefixed unless the message already contains it.
                    if (runinfo.UserInteraction != null)
                    {
                        string msg = ex.Message;
                        if (!msg.Contains(scenario.Label))
                        {
                            msg = string.Format("In scenario '{0}':  ", scenario.Label) + msg;
                        }
                        runinfo.UserInteraction.Request(msg, "Simulation Error", UserInteractionOptions.OK, UserInteractionImage.Error, runinfo.ParentWindow);
                    }
                }
                finally
                {
                    // Runs on success and on failure. The results are marked as current and the
                    // utility run is disposed if it supports disposal.
                    dirtysincesimulation = false;
                    IsSimulating = false;
                    RaisePropertyChanged("HasWarningsOrErrors");
                    RaisePropertyChanged("HasResults");
                    if (utilities != null && utilities is IDisposable)
                    {
                        ((IDisposable)utilities).Dispose();
                    }
                }
            }
            else
            {
                // With no products nothing runs; only the simulating flag and its dependent
                // property are reset.
                IsSimulating = false;
                RaisePropertyChanged("HasWarningsOrErrors");
            }
            RaisePropertyChanged("Scenarios");
            RaisePropertyChanged("SelectedScenario");
        }

        public BasicCommand CancelScenarioCommand { get; private set; }

        /// <summary>
        /// Sets ShouldCancel on the same ProgressVM that the queued run was given as its progress
        /// meter.
        /// </summary>
        private void CancelScenario(object parameter)
        {
            this.ProgressVM.ShouldCancel = true;
        }

        public EventCommand RecordAddedCommand { get; private set; }

        /// <summary>
        /// Handles the grid adding a record. The record's index is used to insert default entries
        /// into the per-product settings at the same position.
        /// </summary>
        public void RecordAdded(EventToCommandArgs parameter)
        {
            int idx = ((parameter.Arguments as RecordAddedEventArgs).Record as Infragistics.Windows.DataPresenter.Record).Index;
            AddOption(idx);
            this.IsDirty = true;
        }

        /// <summary>
        /// Inserts a default entry at idx into each per-product external-effects array. The
        /// defaults are a multiplier of 1, a utility adjustment and target share of 0, awareness
        /// false, marginal availability 0 and store availability false. idx must be between 0 and
        /// each array's length; for example, with 3 entries, idx 3 appends.
        /// </summary>
        private void AddOption(int idx)
        {
            // UtilityAdjustments and TargetShares are read without their own null checks, so they
            // must exist whenever MultiplierAdjustments does.
            if (Settings.ExternalEffectsSettings.MultiplierAdjustments != null)
            {
                List<double> newlist = Settings.ExternalEffectsSettings.MultiplierAdjustments.ToList();
                newlist.Insert(idx, 1);
                Settings.ExternalEffectsSettings.MultiplierAdjustments = newlist.ToArray();

                newlist = Settings.ExternalEffectsSettings.UtilityAdjustments.ToList();
                newlist.Insert(idx, 0);
                Settings.ExternalEffectsSettings.UtilityAdjustments = newlist.ToArray();

                newlist = Settings.ExternalEffectsSettings.TargetShares.ToList();
                newlist.Insert(idx, 0);
                Settings.ExternalEffectsSettings.TargetShares = newlist.ToArray();
            }

            if (Settings.ExternalEffectsSettings.RespondentProductAwareness != null)
            {
                var newdict = new SerializableDictionary<string, bool[]>();
                foreach (var kvp in Settings.ExternalEffectsSettings.RespondentProductAwareness)
                {
                    var newarr = kvp.Value.ToList();
                    newarr.Insert(idx, false);
                    // Pads each respondent's awareness array with false up to the current product
                    // count. For example, an array with 2 entries after the insert, with 4
                    // products, gets two more false entries.
                    while (newarr.Count < Options.Count())
                        newarr.Add(false);
                    newdict.Add(kvp.Key, newarr.ToArray());
                }
                Settings.ExternalEffectsSettings.RespondentProductAwareness = newdict;
            }

            if (Settings.ExternalEffectsSettings.MultiStoreSettings.MarginalProductAvailability != null)
            {
                List<float> newsingle = Settings.ExternalEffectsSettings.MultiStoreSettings.MarginalProductAvailability.ToList();
                newsingle.Insert(idx, 0);
                Settings.ExternalEffectsSettings.MultiStoreSettings.MarginalProductAvailability = newsingle.ToArray();

                // Each store has its own availability array, and each one gets an unavailable
                // entry at the new product's position.
                for (int i = 0; i < Settings.ExternalEffectsSettings.MultiStoreSettings.StoreAvailability.Length; i++)
                {
                    List<bool> newmulti = Settings.ExternalEffectsSettings.MultiStoreSettings.StoreAvailability[i].ToList();
                    newmulti.Insert(idx, false);
                    Settings.ExternalEffectsSettings.MultiStoreSettings.StoreAvailability[i] = newmulti.ToArray();
                }
            }
        }

        public BasicCommand InsertRowAboveCommand { get; private set; }
        /// <summary>
        /// Inserts as many blank rows as there are selected rows, all at the topmost selected
        /// index. Each blank row is an EmptyCopy of whatever row is currently at that index. For
        /// example, with rows 2 and 5 selected, two blank rows go in at 2 and the old row 2 moves
        /// to 4.
        /// </summary>
        private void InsertRowAbove(object parameter)
        {
            var idcs = Options.IndicesOf(x => x.Selected);
            if (idcs == null || idcs.Count() == 0) return;
            var idx = idcs.Min();
            for (int i = 0, count = idcs.Count(); i < count; ++i)
            {
                var item = Options[idx].EmptyCopy();
                item.Selected = false;
                Options.Insert(idx, item);
                AddOption(idx);
            }
            this.IsDirty = true;
            // The pre-check revalidates only if needssimulationprecheck has been set; otherwise it
            // returns the cached result.
            SimulationPreCheck();
            RaisePropertyChanged("Options");
        }

        public BasicCommand InsertRowBelowCommand { get; private set; }
        private void InsertRowBelow(object parameter)
        {
            var idcs = Options.IndicesOf(x => x.Selected);
            if (idcs == null || idcs.Count() == 0) return;
            // Inserts just after the bottom-most selected row. When that position equals the row
            // count, the last row (idx - 1) serves as the template. For example, with 4 rows and
            // the last one selected, idx is 4, row 3 is copied and the new rows are appended.
            var idx = idcs.Max() + 1;
            for (int i = 0, count = idcs.Count(); i < count; ++i)
            {
                var item = Options[idx < Options.Count ? idx : idx - 1].EmptyCopy();
                item.Selected = false;
                Options.Insert(idx, item);
                AddOption(idx);
            }
            this.IsDirty = true;
            SimulationPreCheck();
            RaisePropertyChanged("Options");
        }

        public BasicCommand DeleteRowCommand { get; private set; }

        #endregion Commands
    }
}
