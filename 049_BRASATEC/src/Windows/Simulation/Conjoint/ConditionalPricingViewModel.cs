/*
 * Backs a dialog for editing the conditional price tables of a conjoint simulation. The static
 * Create factory loads tables from an external and a local IConditionalPriceInfo into one
 * PricingTables list, external ones first and flagged ExternalReadOnly, giving each a unique name
 * and restoring its expander state from application settings. Commands add a table through a child
 * window, remove the selected one after confirmation, and close the window. The save command is
 * enabled only while CanCloseWindowSave validates every included table and finds no circular
 * dependencies. After closing, FromViewModel writes the list back into the two info objects, and
 * IsDirty (true after save, false after cancel) reports the outcome.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BRASATEC.Application;
using BRASATEC.Windows.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Analysis.Simulation.Conjoint;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class ConditionalPricingViewModel : ViewModelBase
    {
        public ObservableCollection<ConditionalPricingTableViewModel> PricingTables { get; set; }
        public int SelectedIndex { get; set; }

        /// <summary>
        /// Rows of the table at SelectedIndex, or null when nothing is selected (-1).
        /// </summary>
        public ObservableCollection<BindableDynamicDictionary> SelectedTable
        {
            get
            {
                if (SelectedIndex == -1)
                {
                    return null;
                }

                return PricingTables[SelectedIndex].ConditionalPriceRows;
            }
        }

        public event EventHandler IsDirtyChanged;
        private bool _isdirty;
        /// <summary>
        /// Every assignment raises both PropertyChanged and IsDirtyChanged, even when the value is
        /// unchanged. Child tables only OR their state in, so once true it stays true until
        /// CloseWindowCancel sets it to false.
        /// </summary>
        public bool IsDirty
        {
            get { return _isdirty; }
            internal set
            {
                _isdirty = value;
                RaisePropertyChanged("IsDirty");
                if (IsDirtyChanged != null)
                    IsDirtyChanged(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Holds the message from the last failed check in CanCloseWindowSave; each check clears it
        /// first.
        /// </summary>
        private string errortext = String.Empty;
        public string ErrorText
        {
            get { return errortext; }
            set
            {
                errortext = value;
                RaisePropertyChanged("ErrorText");
            }
        }

        /// <summary>
        /// Private, so instances come only from Create, which fills the fields that table loading
        /// depends on. The add command is always enabled; remove and cancel have no CanExecute.
        /// </summary>
        private ConditionalPricingViewModel()
        {
            AddConditionalPriceTableCommand = new BasicCommand(AddConditionalPriceTable, CanAddConditionalPriceTable);
            RemovePricingTableCommand = new BasicCommand(RemovePricingTable);
            CloseWindowSaveCommand = new BasicCommand(CloseWindowSave, CanCloseWindowSave);
            CloseWindowCancelCommand = new BasicCommand(CloseWindowCancel);
            uniquelabelmanager = new UniqueLabelManager();
            PricingTables = new ObservableCollection<ConditionalPricingTableViewModel>();
        }

        /// <summary>
        /// Settings key prefix: the runtime type's full name plus ".ConditionalPricing". With
        /// exercise "E", run "R" and the first table, the full key becomes "E.R.&lt;full type
        /// name&gt;.ConditionalPricing.PricingTable0".
        /// </summary>
        private string SettingsBasePrefix
        {
            get { return this.GetType().ToString() + ".ConditionalPricing"; }
        }

        public static ConditionalPricingViewModel Create(IConditionalPriceInfo externalcpinfo, IConditionalPriceInfo localcpinfo, IAttributeInfo attinfo, string exerciselabel, string utilityrun, bool isreadonly)
        {
            // The initializer sets the fields before AddTables runs, because AddTables reads
            // attinfo, exerciselabel and utilityrun.
            var cpvm = new ConditionalPricingViewModel
            {
                exerciselabel = exerciselabel,
                utilityrun = utilityrun,
                isreadonly = isreadonly,
                attinfo = attinfo
            };

            // External tables come first, so list positions, and the expander settings keyed by
            // them, place external tables before local ones.
            cpvm.AddTables(externalcpinfo, true);
            cpvm.AddTables(localcpinfo, false);

            return cpvm;
        }

        /// <summary>
        /// Converts each table of cpinfo into a table view model and appends it to PricingTables; a
        /// null cpinfo adds nothing.
        /// </summary>
        private void AddTables(IConditionalPriceInfo cpinfo, bool externalreadonly)
        {
            if (cpinfo == null)
            {
                return;
            }

            for (var i = 0; i < cpinfo.TableCount; i++)
            {
                int priceattidx = -1;
                int[] participatingattidxs = default(int[]);
                int[][] tuples = default(int[][]);
                double[] values = default(double[]);
                string[] labels = default(string[]);

                // GetTable returns the price attribute, participating attributes, level tuples,
                // values and labels of table i through out parameters.
                cpinfo.GetTable(i, out priceattidx, out participatingattidxs, out tuples, out values, out labels);

                ConditionalPricingTableViewModel vm = ConditionalPricingTableViewModel.FromModel(
                    this,
                    attinfo,
                    priceattidx,
                    participatingattidxs,
                    tuples,
                    labels,
                    values,
                    cpinfo.IsTableEnabled(i));
                vm.ExternalReadOnly = externalreadonly;
                // PricingTables.Count is this table's position in the combined list, the same
                // index SaveExpanders writes; a missing setting defaults to "True", so tables
                // start expanded.
                vm.IsExpanded = ApplicationSettingsHelper.Get(exerciselabel + "." + utilityrun + "." + SettingsBasePrefix + ".PricingTable" + PricingTables.Count, "True") == "True";
                // The price attribute label is made unique, so two tables on the same attribute
                // get distinct names.
                vm.PricingTableName = uniquelabelmanager.Uniqueify(attinfo.GetAttributeLabel(priceattidx), true);
                vm.UseMissingLevels = cpinfo.IsMissingsIncluded(i);
                // The handler ORs the child's state in, so a child becoming clean never clears
                // IsDirty here.
                vm.IsDirtyChanged += (sender, args) => { IsDirty |= vm.IsDirty; };
                PricingTables.Add(vm);
            }
        }

        public BasicCommand AddConditionalPriceTableCommand { get; private set; }

        private bool CanAddConditionalPriceTable(object obj)
        {
            return true;
        }

        /// <summary>
        /// The new table is edited in a window opened with the command parameter cast to Window. It
        /// is kept only if it is dirty once ShowWindow returns; its rows are then filled through
        /// FillPriceRowsFromScratch.
        /// </summary>
        private void AddConditionalPriceTable(object parameter)
        {
            ConditionalPricingTableViewModel vm = ConditionalPricingTableViewModel.CreateNew(this, attinfo);
            vm.IsExpanded = true;
            WindowViewLoadService.ShowWindow(vm, true, (Window)parameter);
            if (vm.IsDirty)
            {
                vm.PricingTableName = uniquelabelmanager.Uniqueify(attinfo.GetAttributeLabel(vm.PriceAttributeIdx), true);
                vm.FillPriceRowsFromScratch();
                PricingTables.Add(vm);
            }
            IsDirty |= vm.IsDirty;

            RaisePropertyChanged("PricingTables");
            RaisePropertyChanged("ConditionalPriceRows");
        }

        public BasicCommand RemovePricingTableCommand { get; private set; }
        /// <summary>
        /// Throws when nothing is selected. Otherwise it asks for confirmation and, on Yes, frees
        /// the table's name in uniquelabelmanager so a later table can reuse it, removes the table
        /// and marks the dialog dirty.
        /// </summary>
        private void RemovePricingTable(object parameter)
        {
            if (SelectedIndex == -1)
            {
                throw new Exception("No task selected to remove.");
            }

            ConditionalPricingTableViewModel vm = PricingTables[SelectedIndex];
            if (vm != null && MessageBox.Show("Are you sure you want to delete this conditional price table?", SimulatorApp.MessageBoxTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                MessageBoxResult.Yes)
            {
                uniquelabelmanager.Remove(vm.PricingTableName);
                PricingTables.Remove(vm);
                IsDirty = true;

                RaisePropertyChanged("PricingTables");
                RaisePropertyChanged("ConditionalPriceRows");
            }
        }

        public BasicCommand CloseWindowSaveCommand { get; private set; }
        /// <summary>
        /// Stores expander states, then sets IsDirty to true even if nothing was edited, raising
        /// IsDirtyChanged before the window closes. A non-Window parameter leaves the window open.
        /// </summary>
        private void CloseWindowSave(object parameter)
        {
            SaveExpanders();

            IsDirty = true;

            var window = parameter as Window;
            if (window != null) window.Close();
        }

        /// <summary>
        /// Runs as the save command's CanExecute, so every query also resets ErrorText. A read-only
        /// dialog fails at once. Otherwise each included table is checked in turn and the first
        /// problem stops the check; excluded tables are not examined. Circular dependencies are
        /// checked last.
        /// </summary>
        private bool CanCloseWindowSave(object parameter)
        {
            ErrorText = String.Empty;

            if (isreadonly)
            {
                ErrorText = "Conditional price information is read only.  Changes cannot be saved.";
                return false;
            }

            // Collects the price attributes of included tables; a failing Add means a second
            // included table prices the same attribute.
            var attset = new HashSet<int>();
            foreach (ConditionalPricingTableViewModel tablevm in PricingTables)
            {
                if (tablevm.IsIncluded && !attset.Add(tablevm.PriceAttributeIdx))
                {
                    ErrorText = "Attribute '" + attinfo.GetAttributeLabel(tablevm.PriceAttributeIdx) + "' has more than one table checked.  Please check only one table for this attribute.";
                    return false;
                }

                if (tablevm.IsIncluded)
                {
                    // An included table fails when no row holds a non-empty Value.
                    if (tablevm.ConditionalPriceRows.All(v => !v.ContainsKey("Value") || v["Value"] == null || String.IsNullOrEmpty(v["Value"].ToString())))
                    {
                        ErrorText = String.Format("Table '{0}' must contain values if checked.", tablevm.PricingTableName);
                        return false;
                    }

                    bool usemissing = tablevm.UseMissingLevels;
                    bool useemptyrows = false;
                    // Product of the level counts of all participating attributes; for example,
                    // attributes with 3 and 2 levels give 6.
                    int totalrows = tablevm.ParticipatingAttributeIndices.Select(a => attinfo.GetAttributeLevelCount(a)).Aggregate((acc, val) => acc * val);
                    // More rows than that means each non-price attribute carries one extra level.
                    // With a 3-level price attribute and one other 2-level attribute, 3 × (2+1) =
                    // 9 rows are required, and any other count fails.
                    if (tablevm.ConditionalPriceRows.Count() > totalrows)
                    {
                        int expectedrows = attinfo.GetAttributeLevelCount(tablevm.PriceAttributeIdx);
                        foreach (int attidx in tablevm.ParticipatingAttributeIndices.Except(new int[] { tablevm.PriceAttributeIdx }))
                        {
                            expectedrows *= (attinfo.GetAttributeLevelCount(attidx) + 1);
                        }

                        if (tablevm.ConditionalPriceRows.Count() != expectedrows)
                        {
                            ErrorText = "The conditional price table does not have the correct number of rows.";
                            return false;
                        }

                        useemptyrows = true;
                    }

                    // Rows form consecutive groups of levelcount rows, one row per price level.
                    // For example, 9 rows with 3 levels give groups at rows 1-3, 4-6 and 7-9, the
                    // 1-based ranges used in the messages.
                    int levelcount = attinfo.GetAttributeLevelCount(tablevm.PriceAttributeIdx);
                    int startrow = 0;
                    for (int idx = 0; idx < tablevm.ConditionalPriceRows.Count(); idx += levelcount)
                    {
                        List<BindableDynamicDictionary> group = tablevm.ConditionalPriceRows.Skip(idx).Take(levelcount).ToList();
                        startrow = idx;

                        bool isrowempty = false;
                        foreach (var row in group)
                        {
                            foreach (var key in row.GetDynamicMemberNames())
                            {
                                // A group counts as empty when any of its rows has "N/A" in a
                                // column other than Value, Displayed Text and Selected.
                                if (key != "Value" && key != "Displayed Text" && key != "Selected" && row[key] != null && row[key].ToString() == "N/A")
                                {
                                    isrowempty = true;
                                    break;
                                }
                            }

                            if (isrowempty)
                            {
                                break;
                            }
                        }

                        // When the extra rows are present, empty groups are skipped. With missing
                        // levels in use, a group is skipped only if all its Value and Displayed
                        // Text cells are blank, so a partly filled group is still validated.
                        if (isrowempty && useemptyrows)
                        {
                            if (usemissing)
                            {
                                bool valuesempty = group.All(v => !v.ContainsKey("Value") || String.IsNullOrWhiteSpace(v["Value"] as string));
                                bool displayedtextempty = group.All(v => !v.ContainsKey("Displayed Text") || String.IsNullOrWhiteSpace(v["Displayed Text"] as string));
                                if (valuesempty && displayedtextempty)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }

                        // A null Value counts as blank.
                        if (!ValuesDescendingOrAscendingOrBlank(group.Select(v => v["Value"] == null ? "" : v["Value"].ToString())))
                        {
                            ErrorText = string.Format("Table '{0}' must have ascending, descending, or all blank values in the Value column for rows {1}-{2}.", tablevm.PricingTableName, startrow + 1, startrow + levelcount);
                            return false;
                        }

                        // If any Displayed Text is given, every Value in the group must be
                        // non-blank and distinct.
                        if (group.Any(v => !String.IsNullOrWhiteSpace(v["Displayed Text"] as String)))
                        {
                            if (!DisplayedTextUnique(group.Select(v => v["Value"] as String)))
                            {
                                ErrorText = string.Format("Table '{0}' must have unique values in the Value column when Displayed Text has been specified for rows {1}-{2}.", tablevm.PricingTableName, startrow + 1, startrow + levelcount);
                                return false;
                            }
                        }

                        // If any Value is given, every Displayed Text in the group must be
                        // non-blank and distinct.
                        if (group.Any(v => !String.IsNullOrWhiteSpace(v["Value"] as String)))
                        {
                            if (!DisplayedTextUnique(group.Select(v => v["Displayed Text"] as String)))
                            {
                                ErrorText = string.Format("Table '{0}' must have unique values in the Displayed Text column when values have been specified for rows {1}-{2}.", tablevm.PricingTableName, startrow + 1, startrow + levelcount);
                                return false;
                            }
                        }

                        startrow += levelcount;
                    }

                    // Rechecks only the first row of each group. With a single row,
                    // DisplayedTextUnique just requires the paired column to be non-blank.
                    if (usemissing && useemptyrows)
                    {
                        for (int idx = 0; idx < tablevm.ConditionalPriceRows.Count(); idx += levelcount)
                        {
                            var pricerow = tablevm.ConditionalPriceRows.Skip(idx).Take(1);
                            if (pricerow.Any(v => !String.IsNullOrWhiteSpace(v["Displayed Text"] as String)))
                            {
                                if (!DisplayedTextUnique(pricerow.Select(v => v["Value"] as String)))
                                {
                                    ErrorText = string.Format("Table '{0}' must have unique values in the Value column when Displayed Text has been specified for row {1}.", tablevm.PricingTableName, idx + 1);
                                    return false;
                                }
                            }

                            if (pricerow.Any(v => !String.IsNullOrWhiteSpace(v["Value"] as String)))
                            {
                                if (!DisplayedTextUnique(pricerow.Select(v => v["Displayed Text"] as String)))
                                {
                                    ErrorText = string.Format("Table '{0}' must have unique values in the Displayed Text column when values have been specified for row {1}.", tablevm.PricingTableName, idx + 1);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return VerifyNoCircular();
        }

        /// <summary>
        /// Fails when any entry is null or whitespace; otherwise true when no entry repeats under
        /// default string equality, so "a" and "A" differ.
        /// </summary>
        private bool DisplayedTextUnique(IEnumerable<string> values)
        {
            if (values.Any(v => String.IsNullOrWhiteSpace(v)))
            {
                return false;
            }

            return values.Distinct().Count() == values.Count();
        }

        /// <summary>
        /// Accepts all-empty input. Otherwise every entry must parse with Double.TryParse and the
        /// sequence must be strictly monotonic. "1","2","5" passes the first loop; "5","2","1"
        /// breaks it at 2 and passes the second; "1","1" fails both; "1","","2" fails on the blank.
        /// </summary>
        private bool ValuesDescendingOrAscendingOrBlank(IEnumerable<string> values)
        {
            if (values.All(v => String.IsNullOrEmpty(v)))
            {
                return true;
            }

            //Check for strictly increasing values
            bool descending = true;
            double lastvalue = Double.MinValue;
            foreach (var value in values)
            {
                double d;
                if (!Double.TryParse(value, out d))
                {
                    return false;
                }
                if (d <= lastvalue)
                {
                    descending = false;
                    break;
                }
                lastvalue = d;
            }

            if (descending)
            {
                return true;
            }

            //Check for strictly decreasing values
            bool ascending = true;
            lastvalue = Double.MaxValue;
            foreach (var value in values)
            {
                double d;
                if (!Double.TryParse(value, out d))
                {
                    return false;
                }
                if (d >= lastvalue)
                {
                    ascending = false;
                    break;
                }
                lastvalue = d;
            }

            return ascending;
        }

        /// <summary>
        /// Starts a search from each included table's price attribute and names the first table
        /// whose chain returns to an attribute already on its path.
        /// </summary>
        private bool VerifyNoCircular()
        {
            for (int i = 0; i < PricingTables.Count; i++)
            {
                ConditionalPricingTableViewModel tablevm = PricingTables[i];
                if (tablevm.IsIncluded)
                {
                    var usedatts = new HashSet<int>();
                    if (!VerifyNoCircularRecursive(tablevm.PriceAttributeIdx, tablevm, usedatts))
                    {
                        ErrorText = string.Format("Circular on '{0}'.", tablevm.PricingTableName);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Depth-first search. idx joins the path, then for each participating attribute other than
        /// idx, every included table priced on it is followed with a copy of the path, so sibling
        /// branches do not share visits. With table A priced on 1 using {1,2} and table B priced on
        /// 2 using {2,1}, the chain 1 → 2 → 1 repeats and yields false.
        /// </summary>
        private bool VerifyNoCircularRecursive(int idx, ConditionalPricingTableViewModel vm, HashSet<int> usedatts)
        {
            if (!usedatts.Add(idx))
            {
                return false;
            }

            foreach (int att in vm.ParticipatingAttributeIndices)
            {
                if (att != idx)
                {
                    if (PricingTables.Where(x => x.IsIncluded && (x.PriceAttributeIdx == att)).Any(x => !VerifyNoCircularRecursive(att, x, new HashSet<int>(usedatts))))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public BasicCommand CloseWindowCancelCommand { get; private set; }
        /// <summary>
        /// Stores expander states, sets IsDirty to false (raising IsDirtyChanged) and closes the
        /// window when the parameter is one.
        /// </summary>
        private void CloseWindowCancel(object parameter)
        {
            SaveExpanders();

            IsDirty = false;

            var window = parameter as Window;
            if (window != null) window.Close();
        }

        /// <summary>
        /// Empties each info object from its last table down, then re-adds tables in list order:
        /// ExternalReadOnly ones go into externalcpinfo and the rest into localcpinfo. localcpinfo
        /// must not be null, and externalcpinfo may be null only when no table is ExternalReadOnly.
        /// </summary>
        internal void FromViewModel(IConditionalPriceInfo externalcpinfo, IConditionalPriceInfo localcpinfo)
        {
            if (externalcpinfo != null)
            {
                while (externalcpinfo.TableCount > 0)
                {
                    externalcpinfo.RemoveTable(externalcpinfo.TableCount - 1);
                }
            }

            while (localcpinfo.TableCount > 0)
            {
                localcpinfo.RemoveTable(localcpinfo.TableCount - 1);
            }

            // Separate counters give each table its position within its own target, since the two
            // targets are filled independently.
            int externalindex = 0;
            int localindex = 0;
            foreach (ConditionalPricingTableViewModel priceVM in PricingTables)
            {
                if (priceVM.ExternalReadOnly)
                {
                    externalcpinfo.AddTable(priceVM.PriceAttributeIdx, priceVM.ParticipatingAttributeIndices, priceVM.GetTuples(), priceVM.GetValues(), priceVM.GetLabels());
                    externalcpinfo.SetTableEnabled(externalindex, priceVM.IsIncluded);
                    externalcpinfo.SetMissingsIncluded(externalindex, priceVM.UseMissingLevels);
                    externalindex++;
                }
                else
                {
                    localcpinfo.AddTable(priceVM.PriceAttributeIdx, priceVM.ParticipatingAttributeIndices, priceVM.GetTuples(), priceVM.GetValues(), priceVM.GetLabels());
                    localcpinfo.SetTableEnabled(localindex, priceVM.IsIncluded);
                    localcpinfo.SetMissingsIncluded(localindex, priceVM.UseMissingLevels);
                    localindex++;
                }
            }
        }

        /// <summary>
        /// Writes each table's expander state under its list position, the key AddTables reads.
        /// Settings for positions beyond the current count are left untouched.
        /// </summary>
        private void SaveExpanders()
        {
            for (int i = 0; i < PricingTables.Count; i++)
            {
                ConditionalPricingTableViewModel vm = PricingTables[i];
                ApplicationSettingsHelper.AddOrUpdate(exerciselabel + "." + utilityrun + "." + SettingsBasePrefix + ".PricingTable" + i, vm.IsExpanded.ToString());
            }
        }

        /// <summary>
        /// Supplies the attribute labels and level counts used in naming and validation.
        /// </summary>
        private IAttributeInfo attinfo;
        /// <summary>
        /// Tracks table names so that Uniqueify and Remove keep them distinct.
        /// </summary>
        private UniqueLabelManager uniquelabelmanager;
        private string exerciselabel;
        private string utilityrun;
        private bool isreadonly;
    }
}
