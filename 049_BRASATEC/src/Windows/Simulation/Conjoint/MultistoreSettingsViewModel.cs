/*
 * A WPF view model that edits a conjoint scenario's multi-store simulation settings and converts
 * them back into a MultiStoreSimulatorSettings. Create copies the scenario's stored settings into
 * three editable tables: marginal per-product availability, per-store rows (name, aggregate visit
 * probability, one carried flag per product) and per-respondent store visit probabilities.
 * Fractions are shown as percentages and divided by 100 again in FromViewModel. Edits set IsDirty,
 * which raises IsDirtyChanged. CanCloseWindowSave validates the tables and fills Error,
 * ImportRespondentStoreHitProbabilities replaces the respondent table from a CSV file, and
 * FromViewModel skips store rows with no content, using the same rule as the validation.
 */
using DF = Infragistics.Documents.Excel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows;
using SAWTOOTH.Presentations.Spire;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATECApp = BRASATEC.Windows.Application;

using SAMBA.GUI;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// The constructor is private, so instances come from Create, which fills every collection and
    /// clears IsDirty at the end.
    /// </summary>
    class MultistoreSettingsViewModel : BRASATEC.Windows.Application.ViewModelBase
    {
        /// <summary>
        /// Set once in Create; its Options supply the product labels both when loading and again in
        /// FromViewModel, so the two label lists must be built the same way.
        /// </summary>
        ScenarioViewModel scenariovm = null;
        /// <summary>
        /// Held as text so the box can contain invalid input; CanCloseWindowSave checks it is an
        /// integer from 1 to 100,000 before FromViewModel converts it with Convert.ToInt32.
        /// </summary>
        private string simulatedrespondenttripcount = "500";
        public string SimulatedRespondentTripCount
        {
            get { return simulatedrespondenttripcount; }
            // The comparison keeps a re-assignment of the same value from marking the view model
            // dirty.
            set { if (value != simulatedrespondenttripcount) { simulatedrespondenttripcount = value; IsDirty = true; RaisePropertyChanged("SimulatedRespondentTripCount"); } }
        }

        private bool usemarginalprobabilities = true;
        public bool UseMarginalProbabilities
        {
            get { return usemarginalprobabilities; }
            set { if (value != usemarginalprobabilities) { usemarginalprobabilities = value; IsDirty = true; RaisePropertyChanged("UseMarginalProbabilities"); } }
        }

        private ObservableCollection<ProductHitProbability> marginalproducthitprobabilities
            = new ObservableCollection<ProductHitProbability>();
        public ObservableCollection<ProductHitProbability> MarginalProductHitProbabilities
        {
            get { return marginalproducthitprobabilities; }
            // Unlike the scalar properties, this setter marks dirty and notifies even when the
            // same instance is assigned again.
            set { marginalproducthitprobabilities = value; IsDirty = true; RaisePropertyChanged("MarginalProductHitProbabilities"); }
        }

        /// <summary>
        /// These two strings are keys in every store-row dictionary; every other key in a store row
        /// is a product label holding a bool carried flag.
        /// </summary>
        public const string StoreLabel = "Store (Region) Name";
        public const string AggregateVisitProbability = "Aggregate Store Visit Probability";

        private bool usegranularstoreinfo = false;
        public bool UseGranularStoreInfo
        {
            get { return usegranularstoreinfo; }
            set { if (value != usegranularstoreinfo) { usegranularstoreinfo = value; IsDirty = true; RaisePropertyChanged("UseGranularStoreInfo"); } }
        }

        /// <summary>
        /// One dictionary per store, with visit probability as a percentage (0–100) rather than a
        /// fraction.
        /// </summary>
        private BRASATECApp.DynamicDictionaryCollection granularstoreinfo = new BRASATECApp.DynamicDictionaryCollection();
        public BRASATECApp.DynamicDictionaryCollection GranularStoreInfo
        {
            get { return granularstoreinfo; }
            set { granularstoreinfo = value; IsDirty = true; RaisePropertyChanged("GranularStoreInfo"); }
        }

        private bool usegranularrespondentstoreprobabilities;
        public bool UseGranularRespondentStoreProbabilities
        {
            get { return usegranularrespondentstoreprobabilities; }
            set { if (usegranularrespondentstoreprobabilities != value) { usegranularrespondentstoreprobabilities = value; IsDirty = true; RaisePropertyChanged("UseGranularRespondentStoreProbabilities"); } }
        }

        /// <summary>
        /// Each row has a "Respondent ID" key plus one percentage value per store, keyed by store
        /// name.
        /// </summary>
        private ObservableCollection<BRASATECApp.BindableDynamicDictionary> granularrespondentstoreprobabilities = new ObservableCollection<BRASATECApp.BindableDynamicDictionary>();
        public ObservableCollection<BRASATECApp.BindableDynamicDictionary> GranularRespondentStoreProbabilities
        {
            get { return granularrespondentstoreprobabilities; }
            set { granularrespondentstoreprobabilities = value; IsDirty = true; RaisePropertyChanged("GranularRespondentStoreProbabilities"); }
        }

        public event EventHandler IsDirtyChanged;
        bool isdirty = false;
        public bool IsDirty
        {
            get { return isdirty; }
            // Raises both notifications on every assignment, including when the value does not
            // change.
            internal set { isdirty = value; RaisePropertyChanged("IsDirty"); if (IsDirtyChanged != null) IsDirtyChanged(this, EventArgs.Empty); }
        }

        /// <summary>
        /// Empty when the last validation passed; it can also hold a warning while
        /// CanCloseWindowSave still returns true, as in the store-label mismatch case.
        /// </summary>
        private string error = string.Empty;
        public string Error
        {
            get { return error; }
            private set { error = value; RaisePropertyChanged("Error"); }
        }

        MultistoreSettingsViewModel()
        {
            // CanCloseWindowSave is passed to the save command alongside CloseWindowSave, so
            // validation runs through the command rather than inside CloseWindowSave.
            CloseWindowSaveCommand = new BRASATEC.Windows.Application.BasicCommand(CloseWindowSave, CanCloseWindowSave);
            CloseWindowCancelCommand = new BRASATEC.Windows.Application.BasicCommand(CloseWindowCancel);
            ImportRespondentStoreHitProbabilitiesCommand = new BRASATEC.Windows.Application.BasicCommand(ImportRespondentStoreHitProbabilities);
        }

        public static MultistoreSettingsViewModel Create(ScenarioViewModel scenariovm)
        {
            var vm = new MultistoreSettingsViewModel();
            vm.scenariovm = scenariovm;
            var ees = vm.scenariovm.Settings.ExternalEffectsSettings;
            vm.SimulatedRespondentTripCount = ees.MultiStoreSettings.TripCount.ToString();
            // UseGranularStoreInfo is set to the opposite, so exactly one mode is on after
            // loading; later edits are not kept mutually exclusive here.
            vm.UseMarginalProbabilities = ees.MultiStoreSettings.Type == BRASATEC.Analysis.Simulation.Conjoint.MultiStoreSimulatorSettings.DataType.Marginal;
            vm.UseGranularStoreInfo = !vm.UseMarginalProbabilities;

            // Count of stored availabilities, or 0 when none are stored; products at or beyond
            // this index get the 50% default below.
            int? numhits = (ees.MultiStoreSettings.MarginalProductAvailability == null) ? 0 : ees.MultiStoreSettings.MarginalProductAvailability.Length;

            var prodlabels = new List<string>();
            for (int o = 0; o < scenariovm.Options.Count; o++)
            {
                // Options with a blank or missing label are named by 1-based position, for example
                // the third option becomes "Product 3"; these names become the product keys in
                // every store row.
                string cur = scenariovm.Options[o]["LABEL@INTERNAL"] as string;
                if (cur == null || cur == "")
                    cur = string.Format("Product {0}", o + 1);
                prodlabels.Add(cur);

				// Stored fractions are shown as percentages, so 0.3 becomes 30; products with no
				// stored value start at 50.
				vm.MarginalProductHitProbabilities.Add(new ProductHitProbability(cur)
                {
                    Availability = (ees.MultiStoreSettings.MarginalProductAvailability == null || numhits <= o) ? 50f : ees.MultiStoreSettings.MarginalProductAvailability[o] * 100f
                });
            }

            for (int cur = 0; cur < scenariovm.Options.Count; cur++)
            {
                // Only edits to existing entries mark the view model dirty, because the collection
                // itself is not observed.
                vm.MarginalProductHitProbabilities[cur].PropertyChanged += (o, e) => { vm.IsDirty = true; };
            }

            var storelabels = new List<string>();

            if (ees.MultiStoreSettings.StoreLabels != null)
                storelabels.AddRange(ees.MultiStoreSettings.StoreLabels);

            // With no stored store labels, a default model is built: two stores at 50% each that
            // carry every product, plus one sample respondent.
            var needstoremodel = (storelabels.Count() == 0);

            if (needstoremodel)
            {
                storelabels.Add("Store 1");
                storelabels.Add("Store 2");
            }

            for (int o = 0; o < storelabels.Count; o++)
            {
                var label = storelabels[o];

                var bdd = new BRASATECApp.BindableDynamicDictionary();

                bdd[StoreLabel] = label;
                // StoreHitProbability is read by the same position as StoreLabels, so the two
                // stored arrays must line up; 0.25 becomes 25.
                bdd[AggregateVisitProbability] = needstoremodel ? 50f : (ees.MultiStoreSettings.StoreHitProbability[o] * 100);

                for (int j = 0; j < prodlabels.Count; j++)
                {
                    var plabel = prodlabels[j];

                    bool am;
                    // In the default model every product is carried. When a stored availability
                    // row is shorter than the product list, the products past its end are not
                    // carried.
                    if (needstoremodel)
                    {
                        am = needstoremodel;
                    }
                    else if (ees.MultiStoreSettings.StoreAvailability[o].Length <= j)
                    {
                        am = false;
                    }
                    else
                    {
                        am = ees.MultiStoreSettings.StoreAvailability[o][j];
                    }
                    bdd[plabel] = am;

                }


                vm.GranularStoreInfo.Add(bdd);
            }

            vm.UseGranularRespondentStoreProbabilities = ees.MultiStoreSettings.UseRespondentStoreHitProbabilities;

            // A placeholder respondent row with 50 per store is used when nothing is stored, or
            // when the default store model replaced the stored one.
            if (needstoremodel || ees.MultiStoreSettings.RespondentStoreHitProbabilities == null || ees.MultiStoreSettings.RespondentStoreHitProbabilities.Count == 0)
            {
                var sample = new BRASATECApp.BindableDynamicDictionary();
                sample["Respondent ID"] = "Sample Respondent 1";
                for (int o = 0; o < storelabels.Count; o++)
                {
                    sample[storelabels[o]] = 50f;
                }
                vm.GranularRespondentStoreProbabilities.Add(sample);
            }
            else
            {
                // Each stored array is read by store position, so its order must match StoreLabels
                // and it needs at least as many entries as there are labels.
                foreach (var kvp in ees.MultiStoreSettings.RespondentStoreHitProbabilities)
                {
                    var bdd = new BRASATECApp.BindableDynamicDictionary();
                    bdd["Respondent ID"] = kvp.Key;
                    for (int o = 0; o < storelabels.Count; o++)
                    {
                        bdd[storelabels[o]] = ees.MultiStoreSettings.RespondentStoreHitProbabilities[kvp.Key][o] * 100;
                    }

                    vm.GranularRespondentStoreProbabilities.Add(bdd);
                }
            }

            // Only changes to a value mark the view model dirty, and the |= keeps any dirtiness
            // already present; respondent rows are not observed here.
            vm.GranularStoreInfo.DictionaryValueChanged += (o, e) => { vm.IsDirty |= e.OldValue != e.NewValue; };

            // The property assignments above set IsDirty while loading, so it is cleared last to
            // show an unedited state.
            vm.IsDirty = false;
            return vm;
        }

        public BRASATEC.Windows.Application.BasicCommand ImportRespondentStoreHitProbabilitiesCommand { get; private set; }
        /// <summary>
        /// Replaces every respondent row from a CSV file. All errors are thrown, caught at the end
        /// and shown in a message box; the existing rows stay unchanged until the whole file passes
        /// validation.
        /// </summary>
        void ImportRespondentStoreHitProbabilities(object parameter)
        {
            try
            {
                var ssopen = new Microsoft.Win32.OpenFileDialog();
                ssopen.Title = "Select Respondent Store Visit Probabilities File";
                ssopen.DefaultExt = ".csv";
                ssopen.Filter = SimulatorApp.CSVFileFilter;

                string helpmsg = "Positive numeric values are expected.";

                var fdgr = ssopen.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true continues.
                if (fdgr == true)
                {
                    if (GranularRespondentStoreProbabilities.Count > 0)
                    {
                        var sr = MessageBox.Show(string.Format("Values imported from '{0}' will overwrite all per-respondent store visit probability rows. Continue?", ssopen.FileName),
                                    SimulatorApp.MessageBoxTitle, MessageBoxButton.YesNo, MessageBoxImage.Information);

                        if (sr == MessageBoxResult.No)
                            return;
                    }

                    // The header only sets the expected width: one ID column plus one column per
                    // store row, so three stores need four columns.
                    string[] header = BRASATEC.Data.IO.CSVFileReader.GetFirstRow(ssopen.FileName, SimulatorApp.AppSettings.CurrentCulture);

                    if (header.Length != GranularStoreInfo.Count + 1)
                    {
                        MessageBox.Show(string.Format("CSV file '{0}' expected to have {1} columns, but found {2} columns.  The first column should be the respondent ID and then one column for each store.  {3}", ssopen.FileName, GranularStoreInfo.Count + 1, header.Length, helpmsg),
                                        SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);

                        return;
                    }

                    var errRespondents = new List<string>();

                    BRASATECApp.UIServices.SetBusyState();

                    using (var file = BRASATEC.Data.IO.CSVFileReader.Open(ssopen.FileName, SimulatorApp.AppSettings.CurrentCulture))
                    {
                        var tmpP = file.ReadLine();

                        var tmp = new ObservableCollection<BRASATECApp.BindableDynamicDictionary>();
                        var isPercent = false;
                        // The first row counts as a header and is skipped when it has at most one
                        // numeric field: "ID,Store A,Store B" is skipped, and "101,40,60" is kept
                        // as data. A one-store file whose IDs are not numeric also matches this
                        // rule, so its first row is skipped.
                        if (tmpP.Count(v => { double d; return double.TryParse(v, out d); }) <= 1)
                            tmpP = file.ReadLine();
                        while (tmpP != null)
                        {
                            // A blank line reads as one empty field and is skipped without
                            // creating a row.
                            if (tmpP.Length == 1 && string.IsNullOrEmpty(tmpP[0]))
                                tmpP = file.ReadLine();
                            else
                            {
                                var bdd = new BRASATECApp.BindableDynamicDictionary();

                                if (string.IsNullOrEmpty(tmpP[0]))
                                    throw new Exception("Blank respondent ID found on line " + file.Line + ".");

                                bdd["Respondent ID"] = tmpP[0];
                                for (int o = 0; o < GranularStoreInfo.Count; o++)
                                {
                                    // Each line needs at least one field per store after the ID;
                                    // extra trailing fields are ignored.
                                    if (o + 1 > tmpP.Length - 1)
                                        throw new Exception(string.Format("Expected {0} values on line {1}, found {2}.", header.Length, file.Line, tmpP.Length));

                                    var curval = 0d;
                                    if (!double.TryParse(tmpP[o + 1], out curval))
                                        throw new Exception(string.Format("Invalid value '{0}' on line {1} column '{2}'.  {3}", tmpP[o + 1], file.Line, header[o + 1], helpmsg));

                                    // CSV columns are mapped to stores by position, not by header
                                    // text: the nth value is keyed by the name of the nth store
                                    // row.
                                    var sname = GranularStoreInfo[o][StoreLabel];
                                    if (sname == null)
                                        throw new Exception("One or more of the store names appears to be missing.  Store names are required for the import.  Please make sure each store has a valid name and try again.");

                                    bdd[sname.ToString()] = curval;
                                }

                                // Skips the first member name, which is taken to be the Respondent
                                // ID key added first, and leaves the store value keys.
                                var cProducts = bdd.GetDynamicMemberNames().Where((v, i) => i != 0).ToList();

                                // The first row whose values sum below 1.6 switches on scaling by
                                // 100 for that row and every later row. Rows read earlier keep
                                // their values, so a row of 0.4 and 0.6 becomes 40 and 60.
                                if (!isPercent && cProducts.Sum(name => Convert.ToDouble(bdd[name])) < 1.6)
                                {
                                    //Encounter instance of data having probabilities as values between 0 and 1
                                    //Treat all data as between 0 and 1 instead of percentage
                                    isPercent = true;
                                }
                                if (isPercent)
                                {
                                    //Convert to percents
                                    foreach (var p in cProducts)
                                    {
                                        bdd[p] = Convert.ToDouble(bdd[p]) * 100;
                                    }
                                }
                                // The sum must be within 0.05 of 100: 99.96 passes and 99.9 fails.
                                // Failing IDs are collected so a single error lists all of them.
                                if (Math.Abs(cProducts.Sum(name => Convert.ToDouble(bdd[name])) - 100.0) > 0.05)
                                    errRespondents.Add(bdd["Respondent ID"].ToString());

                                tmp.Add(bdd);

                                tmpP = file.ReadLine();
                            }
                        }
                        if (errRespondents.Count > 0)
                            throw new Exception(string.Format("The following respondent IDs store visit probabilities do not sum to 100: {0}", string.Join(", ", errRespondents)));
                        // Assigned only after every row passed, so a failed import leaves the
                        // previous rows in place.
                        GranularRespondentStoreProbabilities = tmp;

                        //Forceful UI refresh
                        var grid = (Infragistics.Windows.DataPresenter.XamDataGrid)parameter;
                        // Clearing the field layout and rebinding makes the grid rebuild its
                        // columns for the new store keys; parameter must be the XamDataGrid, and
                        // the cast is made only after the rows are replaced.
                        if (grid.DefaultFieldLayout != null)
                            grid.DefaultFieldLayout.Fields.Clear();
                        grid.DataSource = null;
                        grid.DataSource = GranularRespondentStoreProbabilities;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        public BRASATEC.Windows.Application.BasicCommand CloseWindowSaveCommand { get; private set; }
        /// <summary>
        /// Does not reset IsDirty, unlike CloseWindowCancel, so the edits remain marked as pending
        /// after the window closes.
        /// </summary>
        void CloseWindowSave(object parameter)
        {
            BRASATECApp.UIServices.SetBusyState();

            var win = parameter as Window;
            if (win != null)
                win.Close();
        }
        /// <summary>
        /// Validates the trip count, then the store table when granular mode is on, then marginal
        /// availability. It stops at the first failure, writes the message to Error and returns
        /// false.
        /// </summary>
        private bool CanCloseWindowSave(object parameter)
        {
            try
            {
                if (string.IsNullOrEmpty(SimulatedRespondentTripCount))
                    throw new Exception("The simulated trip count per respondent cannot be blank.");
                else if (!SimulatedRespondentTripCount.IsPositiveInteger())
                    throw new Exception("The simulated trip count per respondent must be a positive integer.");
                else
                {
                    var cnt = Convert.ToInt32(SimulatedRespondentTripCount);
                    // The range check follows the integer check, so "0" and "200000" both reach
                    // this line and fail here.
                    if (cnt < 1 || cnt > 100000)
                        throw new Exception("The simulated trip count per respondent must be between 1 and 100,000.");
                }
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                return false;
            }

            Error = string.Empty;
            bool storelabelmismatch = false;

            if (UseGranularStoreInfo)
            {
                List<int> rowIdxsToIgnore = new List<int>();
                // A store row is ignored only when every member is empty: aggregate probability
                // "0", a blank name and every product flag "False". The first member with content
                // ends the loop, so a row named "North" with 0% and no products is kept. A row
                // with no members is also kept.
                for (int o = GranularStoreInfo.Count - 1; o >= 0; o--)
                {
                    var bdd = GranularStoreInfo[o];
                    bool ignore = false;
                    foreach (var item in bdd.GetDynamicMemberNames())
                    {
                        ignore = false;
                        if (item == AggregateVisitProbability)
                        {
                            if (!bdd.ContainsKey(item) || bdd[item] == null || bdd[item].ToString() == "0")
                                ignore = true;
                        }
                        else if (item == StoreLabel)
                        {
                            if (!bdd.ContainsKey(item) || bdd[item] == null || bdd[item].ToString() == "")
                                ignore = true;
                        }
                        else
                        {
                            if (!bdd.ContainsKey(item) || bdd[item] == null || bdd[item].ToString() == "False")
                                ignore = true;
                        }

                        if (!ignore)
                            break;
                    }
                    if (ignore)
                        rowIdxsToIgnore.Add(o);
                }

                // Names of the kept rows only; a missing or null name counts as blank so that the
                // next check rejects it.
                var storelabels = GranularStoreInfo.Where((v, i) => !rowIdxsToIgnore.Contains(i)).Select((v, i) => !v.ContainsKey(StoreLabel) || v[StoreLabel] == null ? "" : v[StoreLabel].ToString()).ToList();

                if (storelabels.Any(string.IsNullOrEmpty))
                {
                    Error = string.Format("Store names may not be blank.");
                    return false;
                }
                // Names are compared exactly, so "North" and "north" count as different stores.
                if (storelabels.Distinct().Count() != storelabels.Count)
                {
                    Error = string.Format("Store names must be unique.");
                    return false;
                }

                // The sum covers every row, ignored ones included, and must be within 0.5 of 100:
                // 99.6 passes and 99.4 fails. An empty table sums to 0 and fails here, which is
                // why index 0 exists on the next step.
                var sum = GranularStoreInfo.Sum(v => !v.ContainsKey(AggregateVisitProbability) || v[AggregateVisitProbability] == null || v[AggregateVisitProbability].ToString() == "" ? 0 : Convert.ToDouble(v[AggregateVisitProbability].ToString()));
                if (Math.Abs(sum - 100) > 0.5)
                {
                    Error = string.Format("{0} must sum to 100% across all stores.  Current sum: {1}%", AggregateVisitProbability, sum.ToString("F2"));
                    return false;
                }

                // Product keys come from the first row, which is assumed to have the same keys as
                // the other rows.
                var productnames = GranularStoreInfo[0].GetDynamicMemberNames().Where(v => v != AggregateVisitProbability && v != StoreLabel).ToList();
                for (int o = 0; o < GranularStoreInfo.Count; o++)
                {
                    if (rowIdxsToIgnore.Contains(o))
                        continue;

                    var row = GranularStoreInfo[o];

                    bool isok = false;
                    foreach (var col in productnames)
                    {
                        // Cast straight to bool, so a product value that is present but not a bool
                        // throws here rather than returning false.
                        if (row.ContainsKey(col) && row[col] != null && ((bool)row[col]) == true)
                            isok = true;
                    }

                    if (!isok)
                    {
                        Error = string.Format("All stores must carry at least one product.  Store '{0}' does not carry any products.",
                                                        row.ContainsKey(StoreLabel) ? row[StoreLabel] : string.Empty);
                        return false;
                    }
                }

                if (UseGranularRespondentStoreProbabilities)
                {
                    if (GranularRespondentStoreProbabilities.Count > 0)
                    {
                        // if our # of stores match but not all respondent store labels match
                        if (GranularRespondentStoreProbabilities[0].GetDynamicMemberNames().Count() - 1 == storelabels.Count &&
                            !GranularRespondentStoreProbabilities[0].GetDynamicMemberNames().ContainsAll(storelabels))
                        {
                            storelabelmismatch = true;
                        }
                        else
                        {
                            if (!GranularRespondentStoreProbabilities[0].GetDynamicMemberNames().ContainsAll(storelabels) ||
                                !storelabels.ContainsAll(GranularRespondentStoreProbabilities[0].GetDynamicMemberNames().Where(v => v != "Respondent ID" && v != "Selected")))
                            {
                                Error = "Per-respondent store visit probabilities do not match current store definitions.  Import a .csv file with one column for respondent IDs followed by a column for each store.";
                                return false;
                            }
                        }

                    }

                    var hs = new HashSet<string>();

                    foreach (var bdd in GranularRespondentStoreProbabilities)
                    {
                        // The as-string test also treats a non-string ID as blank.
                        if (!bdd.ContainsKey("Respondent ID") || string.IsNullOrEmpty(bdd["Respondent ID"] as string))
                        {
                            Error = "Respondent IDs may not be blank.";
                            return false;
                        }

                        // HashSet.Add returns false for an ID already seen, which catches the
                        // second occurrence.
                        if (!hs.Add(bdd["Respondent ID"].ToString()))
                        {
                            Error = string.Format("Respondent IDs must be unique.  Respondent '{0}' listed twice.", bdd["Respondent ID"]);
                            return false;
                        }
                    }
                }

            }

            if (UseMarginalProbabilities)
            {
                // Only the upper bound is checked; values below zero pass.
                if (MarginalProductHitProbabilities.Any(v => v.Availability > 100.0f))
                {
                    Error = string.Format("Average product availability in market may not be greater than 100%.");
                    return false;
                }
            }

            if (storelabelmismatch)
            {
                // This warning does not block saving: Error is set, yet the method returns true.
                Error = "The store labels do not match.  They will be updated when you close the window.";
            }

            return true;
        }

        public BRASATEC.Windows.Application.BasicCommand CloseWindowCancelCommand { get; private set; }
        void CloseWindowCancel(object parameter)
        {
            // Clearing IsDirty here raises IsDirtyChanged before the window closes.
            IsDirty = false;

            var win = parameter as Window;
            if (win != null)
                win.Close();
        }

        /// <summary>
        /// Expects a trip count that CanCloseWindowSave accepted, since Convert.ToInt32 throws on
        /// other text. Percentages are turned back into fractions, and store rows ignored by
        /// validation are left out of every store array.
        /// </summary>
        public BRASATEC.Analysis.Simulation.Conjoint.MultiStoreSimulatorSettings FromViewModel()
        {
            BRASATEC.Analysis.Simulation.Conjoint.MultiStoreSimulatorSettings rv = new BRASATEC.Analysis.Simulation.Conjoint.MultiStoreSimulatorSettings();

            rv.TripCount = Convert.ToInt32(SimulatedRespondentTripCount);

            // A missing availability is saved as 0, so an emptied cell becomes 0% availability.
            rv.MarginalProductAvailability = (from v in MarginalProductHitProbabilities
                                              select ((v.Availability ?? 0f) / 100f)).ToArray();

            // This must match the ignore rule in CanCloseWindowSave; otherwise the set of stores
            // that was validated and the set that is saved would differ.
            List<int> rowIdxsToIgnore = new List<int>();
            for (int o = GranularStoreInfo.Count - 1; o >= 0; o--)
            {
                var bdd = GranularStoreInfo[o];
                bool ignore = false;
                foreach (var item in bdd.GetDynamicMemberNames())
                {
                    ignore = false;
                    if (item == AggregateVisitProbability)
                    {
                        if (!bdd.ContainsKey(item) || bdd[item] == null || bdd[item].ToString() == "0")
                            ignore = true;
                    }
                    else if (item == StoreLabel)
                    {
                        if (!bdd.ContainsKey(item) || bdd[item] == null || bdd[item].ToString() == "")
                            ignore = true;
                    }
                    else
                    {
                        if (!bdd.ContainsKey(item) || bdd[item] == null || bdd[item].ToString() == "False")
                            ignore = true;
                    }

                    if (!ignore)
                        break;
                }
                if (ignore)
                    rowIdxsToIgnore.Add(o);
            }

            var storelabels = GranularStoreInfo.Where((v, i) => !rowIdxsToIgnore.Contains(i)).Select((v, i) => !v.ContainsKey(StoreLabel) || v[StoreLabel] == null ? "" : v[StoreLabel].ToString()).ToList();
            rv.StoreLabels = storelabels.ToArray();

            // Parsed with float.Parse in the current culture; 25 becomes 0.25, and a missing value
            // becomes 0.
            rv.StoreHitProbability = (from v in GranularStoreInfo.Where((v, i) => !rowIdxsToIgnore.Contains(i))
                                      select float.Parse(!v.ContainsKey(AggregateVisitProbability) || v[AggregateVisitProbability] == null ? "0" : v[AggregateVisitProbability].ToString())
                                           / 100f
                                          ).ToArray();

            // Sized by the kept stores, and filled through scount, which advances only for rows
            // that are not ignored.
            rv.StoreAvailability = new bool[rv.StoreLabels.Length][];

            // Product keys are the option labels, with the same "Product n" fallback as Create for
            // blank labels.
            var productlabels = scenariovm.Options.Select((v, i) => { var s = v["LABEL@INTERNAL"] as string; return string.IsNullOrEmpty(s) ? string.Format("Product {0}", i + 1) : s; }).ToList();

            int scount = 0;
            for (int o = 0; o < GranularStoreInfo.Count; o++)
            {
                var bdd = GranularStoreInfo[o];

                if (!rowIdxsToIgnore.Contains(o))
                {
                    // One flag per option label in option order; a label missing from the row
                    // counts as not carried.
                    var row = (from col in productlabels
                               select bdd.ContainsKey(col) && (bool?)bdd[col] == true
                              ).ToList();

                    if (row.Count == scenariovm.Options.Count)
                    {
                        rv.StoreAvailability[scount++] = row.ToArray();
                    }
                    else
                    {
                        var padded = new bool[scenariovm.Options.Count];
                        Array.Copy(row.ToArray(), padded, row.Count);
                        rv.StoreAvailability[scount++] = padded;
                    }
                }
            }

            BRASATECApp.BindableDynamicDictionary grsp = null;

           
            rv.RespondentStoreHitProbabilities = new SerializableDictionary<string, float[]>();

            // Each respondent ID goes through Uniqueify before it is used as the dictionary key,
            // because Add throws on a repeated key.
            var unique = new BRASATEC.Application.UniqueLabelManager();

            // True when the first respondent row has as many store columns as there are kept
            // stores. In that case values are read by that row's own column names in order, so the
            // i-th respondent column is stored under the i-th store. This is the mismatch case
            // that CanCloseWindowSave only warns about.
            var sameprodstores = (storelabels.Count == (GranularRespondentStoreProbabilities.Count < 1 ? 0 : GranularRespondentStoreProbabilities[0].GetDynamicMemberNames().Count() - 1));
            var inputrepstorenames = new List<string>();

            if (sameprodstores)
            {
                inputrepstorenames = GranularRespondentStoreProbabilities[0].GetDynamicMemberNames().Where(v => v != "Respondent ID" && v != "Selected").ToList();
            }

            for (int o = 0; o < GranularRespondentStoreProbabilities.Count; o++)
            {
                grsp = GranularRespondentStoreProbabilities[o];

                bool ignore = false;

                // Unlike the store-row loop, ignore is not reset for each member here, so the
                // first member decides: the row is skipped when that value is missing, null or
                // "False", and kept otherwise.
                foreach (var item in grsp.GetDynamicMemberNames())
                {
                    if (item == AggregateVisitProbability)
                    {
                        if (!grsp.ContainsKey(item) || grsp[item] == null || grsp[item].ToString() == "0")
                            ignore = true;
                    }
                    else if (item == StoreLabel)
                    {
                        if (!grsp.ContainsKey(item) || grsp[item] == null || grsp[item].ToString() == "")
                            ignore = true;
                    }
                    else
                    {
                        if (!grsp.ContainsKey(item) || grsp[item] == null || grsp[item].ToString() == "False")
                            ignore = true;
                    }

                    if (!ignore)
                        break;
                }
                if (!ignore)
                {
                    var vals = new float[storelabels.Count];
                    for (int i = 0; i < storelabels.Count; i++)
                    {
                        var sname = sameprodstores ? inputrepstorenames[i] : storelabels[i];

                        // Percentages become fractions, so 40 is stored as 0.4; a missing store
                        // value becomes 0.
                        vals[i] = float.Parse(!grsp.ContainsKey(sname) || grsp[sname] == null ? "0" : grsp[sname].ToString()) / 100f;
                    }

                    // A row without an ID is saved under "New Respondent", made unique by the
                    // label manager.
                    var id = grsp.ContainsKey("Respondent ID") && grsp["Respondent ID"] != null ? grsp["Respondent ID"].ToString() : "New Respondent";
                    rv.RespondentStoreHitProbabilities.Add(unique.Uniqueify(id, true), vals);
                }
            }

            rv.UseRespondentStoreHitProbabilities = UseGranularRespondentStoreProbabilities;

            // The saved type depends only on UseGranularStoreInfo; UseMarginalProbabilities is not
            // consulted when saving.
            rv.Type = UseGranularStoreInfo ? BRASATEC.Analysis.Simulation.Conjoint.MultiStoreSimulatorSettings.DataType.Individual : BRASATEC.Analysis.Simulation.Conjoint.MultiStoreSimulatorSettings.DataType.Marginal;

            return rv;
        }
    }

}
