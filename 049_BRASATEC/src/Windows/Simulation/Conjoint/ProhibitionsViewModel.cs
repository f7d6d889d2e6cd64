/*
 * Backs the prohibitions editor for a conjoint exercise. Create loads the exercise's read-only and
 * editable prohibitions into two row collections; each row maps attribute labels to level text,
 * and each concept of a between-concept prohibition becomes one row in a run sharing a GroupColor.
 * Commands on SelectedDataItems link rows into such a run, dissolve runs, or delete rows while
 * repairing the IsFirst/IsLast flags of neighbouring rows. IsDirty turns true on any cell edit,
 * command or option change, and is reset only at the end of Create or on cancel. Saving is allowed
 * only when the exercise is not read-only and HasErrors finds every value valid against the
 * attribute levels or conditional price tables.
 */
using BRASATEC.Analysis;
using BRASATEC.Analysis.Simulation;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Holds a product name fixed at construction, an optional availability, and a Selected flag
    /// that raises change notifications.
    /// </summary>
    internal class ProductHitProbability : ViewModelBase
    {
        bool selected = false;
        public string ProductName { get; private set; }

        public float? Availability { get; set; }
        public bool Selected
        {
            get
            {
                return selected;
            }

            set
            {
                this.selected = value;
                RaisePropertyChanged("Selected");
            }
        }
        public ProductHitProbability(string productname)
        {
            this.ProductName = productname;
        }
    }

    /// <summary>
    /// The view model for the prohibitions.
    /// </summary>
    internal class ProhibitionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Next entry of headercolors to use. It is shared by GetProhibitions and
        /// LinkBetweenConceptProhibition and wraps modulo the five colours, so the sixth group
        /// reuses the first colour.
        /// </summary>
        private int currentcoloridx;
        /// <summary>
        /// Set only by Create; when true, CanCloseWindowSave refuses.
        /// </summary>
        private bool isreadonly;
        private bool isdirty;
        private bool showerroronprohibitednonsearch;
        /// <summary>
        /// Empty means the last check found no problem.
        /// </summary>
        private string error = string.Empty;
        private bool excludeprohibitedfromsearch = true;

        #region Constructors

        /// <summary>
        /// Each command's can-execute test reads SelectedDataItems: linking needs two rows,
        /// unlinking needs a selected row with a GroupColor, and deleting needs one row. The
        /// selection starts empty, so all three commands start disabled.
        /// </summary>
        private ProhibitionsViewModel()
        {
            LinkBetweenConceptProhibitionCommand = new BasicCommand(
                LinkBetweenConceptProhibition,
                o =>
                    SelectedDataItems != null && SelectedDataItems.Count() > 1);
            UnlinkBetweenConceptProhibitionCommand = new BasicCommand(
                UnlinkBetweenConceptProhibition,
                o =>
                    SelectedDataItems != null && SelectedDataItems.Count() > 0 && SelectedDataItems.Any(v => v != null && v.GroupColor != null));
            DeleteProhibitionCommand = new BasicCommand(
                DeleteProhibition,
                o =>
                    SelectedDataItems != null && SelectedDataItems.Count() > 0);
            CloseWindowSaveCommand = new BasicCommand(
                CloseWindowSave,
                CanCloseWindowSave);
            CloseWindowCancelCommand = new BasicCommand(
                CloseWindowCancel);
            SelectedDataItems = new ObservableCollection<ProhibitionRowItem>();
        }

        /// <summary>
        /// ExerciseInfo must be set before anything else, since AttributeHelperVM and
        /// GetProhibitions read attributes through it. ProhibitionsReadOnly stays null when
        /// ExerciseInfo.ProhibitionInfo is empty.
        /// </summary>
        public static ProhibitionsViewModel Create(IConjointExerciseInfo exercise, bool isreadonly)
        {
            var vm = new ProhibitionsViewModel();
            vm.ExerciseInfo = exercise;
            vm.isreadonly = isreadonly;
            vm.AttributeHelperVM = AttributeHelperEditorViewModel.Create(vm.ExerciseInfo, false, false, false, true);

            if (vm.ExerciseInfo.ProhibitionInfo.Count > 0)
                vm.ProhibitionsReadOnly = new ProhibitionRowItemCollection(vm.GetProhibitions(vm.ExerciseInfo.ProhibitionInfo), null);

            // Loaded after the read-only set, so currentcoloridx carries on and editable groups
            // continue the colour cycle instead of restarting it.
            var initialprohibitions = vm.GetProhibitions(vm.ExerciseInfo.LocalProhibitionInfo).ToList();
            // The template gives every attribute label an empty value, so the editable grid keeps
            // all columns even when there are no local prohibitions.
            var prohibitionTemplate = new ProhibitionRowItem();
            for (var a = 0; a < vm.ExerciseInfo.AttributeInfo.AttributeCount; a++)
                prohibitionTemplate[vm.ExerciseInfo.AttributeInfo.GetAttributeLabel(a)] = string.Empty;

            vm.Prohibitions = new ProhibitionRowItemCollection(initialprohibitions, prohibitionTemplate);
            // Subscribing here also hooks the rows copied in by the constructor. The |= means a
            // later edit whose values compare equal never clears the flag.
            vm.Prohibitions.DictionaryValueChanged +=
                (o, e) =>
                {
                    // as long as the new (dirty) value is different
                    //  from the old value       
                    vm.IsDirty |= (e.OldValue != e.NewValue);
                };
            vm.ExcludeProhibitedFromSearch = vm.ExerciseInfo.ExcludeProhibitionsFromSearch;
            vm.ShowErrorOnProhibitedNonSearch = vm.ExerciseInfo.ShowErrorForProhibitions;

            // Must come last: the two option setters above each set IsDirty, so without this every
            // freshly opened editor would report unsaved changes.
            vm.IsDirty = false;
            return vm;
        }

        /// <summary>
        /// Builds one row per concept of each prohibition, with every row starting with an empty
        /// value for every attribute. A null info yields an empty list.
        /// </summary>
        private IEnumerable<ProhibitionRowItem> GetProhibitions(IProhibitedCombinationInfo prohibitioninfo)
        {
            var items = new List<ProhibitionRowItem>();
            if (prohibitioninfo != null)
                for (int a = 0; a < prohibitioninfo.Count; a++)
                {
                    var p = prohibitioninfo.GetProhibition(a);
                    for (var b = 0; b < p.Concepts.Length; b++)
                    {
                        var pairs = p.Concepts[b];
                        var prohibition = new ProhibitionRowItem();
                        for (var a2 = 0; a2 < this.AttributeInfo.AttributeCount; a2++)
                            prohibition[AttributeInfo.GetAttributeLabel(a2)] = string.Empty;

                        //For between-concept prohibitions
                        if (p.ConceptCount > 1)
                        {
                            for (int c = 0; c < pairs.Length; c++)
                            {
                                // Attribute and Level are 1-based here, so subtracting 1 gives the
                                // zero-based indexes AttributeInfo uses. A Level of 0 becomes -1,
                                // which GetTextFromLevelIndex shows as "[All levels]".
                                string level = GetTextFromLevelIndex(pairs[c].Attribute - 1, pairs[c].Level - 1, pairs);
                                prohibition[AttributeInfo.GetAttributeLabel(pairs[c].Attribute - 1)] = level;
                            }
                            // For a two-concept prohibition, concept 0 gets IsFirst only and
                            // concept 1 gets IsLast only; with three concepts the middle row gets
                            // both. The colour index advances only on the row with IsLast alone,
                            // so once per group.
                            prohibition.IsLast = b != 0;
                            prohibition.IsFirst = b != p.ConceptCount - 1;
                            prohibition.GroupColor = new SolidColorBrush(headercolors[currentcoloridx]);
                            if (prohibition.IsLast && !prohibition.IsFirst)
                                currentcoloridx = (currentcoloridx + 1) % headercolors.Length;
                        }
                        else
                        {
                            // A single-concept prohibition stays ungrouped, with GroupColor null
                            // and both flags false.
                            for (int c = 0; c < pairs.Length; c++)
                            {
                                string level = GetTextFromLevelIndex(pairs[c].Attribute - 1, pairs[c].Level - 1, pairs);
                                prohibition[AttributeInfo.GetAttributeLabel(pairs[c].Attribute - 1)] = level;
                            }
                        }
                        items.Add(prohibition);
                    }
                }
            return items;
        }

        #endregion Constructors

        #region view model properties

        public bool IsDirty
        {
            get { return isdirty; }
            internal set
            {
                isdirty = value;
                RaisePropertyChanged("IsDirty");
            }
        }

        public string Error
        {
            get { return error; }
            private set
            {
                error = value;
                RaisePropertyChanged("Error");
            }
        }

        public IConjointExerciseInfo ExerciseInfo { get; private set; }

        public IAttributeInfo AttributeInfo
        {
            get
            {
                return this.ExerciseInfo.AttributeInfo;
            }
        }

        public AttributeHelperEditorViewModel AttributeHelperVM { get; private set; }

        /// <summary>
        /// Set by the view; the link and delete commands replace it with a sorted copy.
        /// </summary>
        public ObservableCollection<ProhibitionRowItem> SelectedDataItems { get; set; }

        public ProhibitionRowItemCollection ProhibitionsReadOnly { get; private set; }

        public ProhibitionRowItemCollection Prohibitions { get; private set; }

        public BasicCommand LinkBetweenConceptProhibitionCommand { get; private set; }
        /// <summary>
        /// Turns the selected rows into one new group. Sorting puts them in grid order, so the
        /// first and last entries are the top and bottom of the new group. The rows just outside
        /// the selection are then trimmed, so any group the selection cut into still ends in proper
        /// flags.
        /// </summary>
        private void LinkBetweenConceptProhibition(object parameter)
        {
            //check conditions
            if (SelectedDataItems == null || SelectedDataItems.Count() < 2)
                return;
            //sort
            SelectedDataItems = Sort(SelectedDataItems);
            //remove crumbs
            var firstprohibitionindex = Prohibitions.IndexOf(SelectedDataItems[0]);
            // The row above the selection becomes the bottom of its group, but is ungrouped if it
            // would stand alone: it is row 0, the row above it is ungrouped, or that row lacks
            // IsFirst. Example: with rows 2–4 grouped and rows 4–6 selected, row 3 becomes IsLast
            // only, and row 2, still IsFirst, keeps the pair 2–3 grouped.
            if (firstprohibitionindex > 0 && Prohibitions[firstprohibitionindex - 1].GroupColor != null)
            {
                Prohibitions[firstprohibitionindex - 1].IsLast = true;
                Prohibitions[firstprohibitionindex - 1].IsFirst = false;
                if (firstprohibitionindex - 1 == 0 || Prohibitions[firstprohibitionindex - 2].GroupColor == null || !Prohibitions[firstprohibitionindex - 2].IsFirst)
                {
                    Prohibitions[firstprohibitionindex - 1].GroupColor = null;
                    Prohibitions[firstprohibitionindex - 1].IsLast = false;
                    Prohibitions[firstprohibitionindex - 1].IsFirst = false;
                }
            }
            var lastprohibitionindex = Prohibitions.IndexOf(SelectedDataItems[SelectedDataItems.Count() - 1]);
            // Mirror of the step above for the row below the selection. It becomes the top of its
            // group, but is ungrouped if it is the final row, or the row after it is ungrouped or
            // lacks IsLast.
            if (lastprohibitionindex < Prohibitions.Count - 1 && Prohibitions[lastprohibitionindex + 1].GroupColor != null)
            {
                Prohibitions[lastprohibitionindex + 1].IsLast = false;
                Prohibitions[lastprohibitionindex + 1].IsFirst = true;
                if (lastprohibitionindex + 1 == Prohibitions.Count - 1 || Prohibitions[lastprohibitionindex + 2].GroupColor == null || !Prohibitions[lastprohibitionindex + 2].IsLast)
                {
                    Prohibitions[lastprohibitionindex + 1].GroupColor = null;
                    Prohibitions[lastprohibitionindex + 1].IsLast = false;
                    Prohibitions[lastprohibitionindex + 1].IsFirst = false;
                }
            }
            //update
            var color = new SolidColorBrush(headercolors[currentcoloridx]);
            currentcoloridx = (currentcoloridx + 1) % headercolors.Length;
            // The top row gets IsFirst only, the bottom row IsLast only, and rows between get
            // both, matching the pattern GetProhibitions produces.
            for (var a = 0; a < SelectedDataItems.Count(); a++)
            {
                SelectedDataItems[a].GroupColor = color;
                SelectedDataItems[a].IsLast = a != 0;
                SelectedDataItems[a].IsFirst = a != SelectedDataItems.Count() - 1;
            }
            IsDirty = true;
            RaisePropertyChanged("Prohibitions");
        }

        /// <summary>
        /// Returns a new collection in grid order and leaves the original untouched.
        /// </summary>
        private ObservableCollection<ProhibitionRowItem> Sort(ObservableCollection<ProhibitionRowItem> original)
        {
            //sort original
            var items = original.ToArray();
            Array.Sort(items, new BDDComparer() { Prohibitions = this.Prohibitions });
            return new ObservableCollection<ProhibitionRowItem>(items);
        }

        class BDDComparer : IComparer<ProhibitionRowItem>
        {
            public ObservableCollection<ProhibitionRowItem> Prohibitions { get; set; }
            /// <summary>
            /// Orders rows by their position in Prohibitions; a row not found there has index -1
            /// and sorts first.
            /// </summary>
            public int Compare(ProhibitionRowItem x, ProhibitionRowItem y)
            {
                if (this.Prohibitions.IndexOf(x) < this.Prohibitions.IndexOf(y))
                    return -1;
                else if (this.Prohibitions.IndexOf(x) > this.Prohibitions.IndexOf(y))
                    return 1;
                else
                    return 0;
            }
        }

        public BasicCommand UnlinkBetweenConceptProhibitionCommand { get; private set; }
        /// <summary>
        /// Dissolves every group that contains a selected row, not only the selected row itself.
        /// </summary>
        private void UnlinkBetweenConceptProhibition(object parameter)
        {
            //check conditions
            if (SelectedDataItems == null || SelectedDataItems.Count() < 1)
                return;

            for (var a = 0; a < SelectedDataItems.Count(); a++)
            {
                // Rows already cleared by an earlier iteration have no colour and are skipped.
                if (SelectedDataItems[a].GroupColor != null)
                {
                    // Walks up while rows are grouped and not flagged IsLast alone. A row with
                    // IsLast alone is the bottom of the group above, so the walk stops there and
                    // that group survives.
                    for (var b = Prohibitions.IndexOf(SelectedDataItems[a]) - 1; b >= 0 && Prohibitions[b].GroupColor != null && (Prohibitions[b].IsFirst || !Prohibitions[b].IsLast); b--)
                    {
                        Prohibitions[b].GroupColor = null;
                        Prohibitions[b].IsLast = false;
                        Prohibitions[b].IsFirst = false;
                    }
                    // Walks down likewise, stopping at an ungrouped row or a row with IsFirst
                    // alone, which is the top of the next group.
                    for (var c = Prohibitions.IndexOf(SelectedDataItems[a]) + 1; c < Prohibitions.Count && Prohibitions[c].GroupColor != null && (Prohibitions[c].IsLast || !Prohibitions[c].IsFirst); c++)
                    {
                        Prohibitions[c].GroupColor = null;
                        Prohibitions[c].IsLast = false;
                        Prohibitions[c].IsFirst = false;
                    }
                    SelectedDataItems[a].GroupColor = null;
                    SelectedDataItems[a].IsLast = false;
                    SelectedDataItems[a].IsFirst = false;
                }
            }

            IsDirty = true;
            RaisePropertyChanged("Prohibitions");
        }

        public BasicCommand DeleteProhibitionCommand { get; private set; }
        /// <summary>
        /// Asks for confirmation in the window passed as parameter, then removes the selected rows
        /// from the bottom of the grid upward. Along the way it fixes the flags of the rows next to
        /// each removed group end.
        /// </summary>
        private void DeleteProhibition(object parameter)
        {
            //check conditions
            if (SelectedDataItems == null || SelectedDataItems.Count() < 1)
                return;

            if (MessageBox.Show(
                    (Window)parameter,
                    string.Format("Are you sure you want to delete {0} row{1}?", SelectedDataItems.Count(), SelectedDataItems.Count() == 1 ? "" : "s"),
                    SimulatorApp.MessageBoxTitle,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            SelectedDataItems = Sort(SelectedDataItems);

            for (var a = SelectedDataItems.Count() - 1; a >= 0; a--)
            {
                if (SelectedDataItems[0] != null)
                {
                    if (SelectedDataItems[a].GroupColor != null)
                    {
                        int prohibitionindex = Prohibitions.IndexOf(SelectedDataItems[a]);
                        // Middle rows carry both flags and are skipped, because their neighbours
                        // stay linked through each other once the row is gone. Only a group's top
                        // or bottom row needs neighbour repair.
                        if (!Prohibitions[prohibitionindex].IsFirst || !Prohibitions[prohibitionindex].IsLast)
                        {
                            var previousitemi = Prohibitions.IndexOf(SelectedDataItems[a]) - 1;
                            if (previousitemi >= 0 && Prohibitions[previousitemi].GroupColor != null)
                            {
                                // When a bottom row is removed, a middle row above it becomes the
                                // new bottom, while a top row above it would be left alone and so
                                // is ungrouped. Example: deleting the second row of a two-row
                                // group ungroups the first.
                                if (Prohibitions[previousitemi].IsFirst && Prohibitions[previousitemi].IsLast)
                                {
                                    Prohibitions[previousitemi].IsLast = true;
                                    Prohibitions[previousitemi].IsFirst = false;
                                }
                                else if (Prohibitions[previousitemi].IsFirst || !Prohibitions[previousitemi].IsLast)
                                {
                                    Prohibitions[previousitemi].GroupColor = null;
                                    Prohibitions[previousitemi].IsLast = false;
                                    Prohibitions[previousitemi].IsFirst = false;
                                }
                            }
                            var nextitemi = Prohibitions.IndexOf(SelectedDataItems[a]) + 1;
                            // The same repair for the row below when a top row is removed: a
                            // middle row becomes the new top, and a bottom row is ungrouped. A row
                            // that is the top of another group matches neither case and is left as
                            // is.
                            if (nextitemi < Prohibitions.Count && Prohibitions[nextitemi].GroupColor != null)
                            {
                                if (Prohibitions[nextitemi].IsLast && Prohibitions[nextitemi].IsFirst)
                                {
                                    Prohibitions[nextitemi].IsLast = false;
                                    Prohibitions[nextitemi].IsFirst = true;
                                }
                                else if (Prohibitions[nextitemi].IsLast || !Prohibitions[nextitemi].IsFirst)
                                {
                                    Prohibitions[nextitemi].GroupColor = null;
                                    Prohibitions[nextitemi].IsLast = false;
                                    Prohibitions[nextitemi].IsFirst = false;
                                }
                            }
                        }
                    }
                    // Removal raises CollectionChanged, which unhooks the row from
                    // DictionaryValueChanged forwarding.
                    Prohibitions.RemoveAt(Prohibitions.IndexOf(SelectedDataItems[a]));
                }
            }
            IsDirty = true;
            RaisePropertyChanged("Prohibitions");
        }

        /// <summary>
        /// Setting this marks the editor dirty even when the value does not change.
        /// </summary>
        public bool ShowErrorOnProhibitedNonSearch
        {
            get { return showerroronprohibitednonsearch; }
            set
            {
                showerroronprohibitednonsearch = value;
                IsDirty = true;
                RaisePropertyChanged("ShowErrorOnProhibitedNonSearch");
            }
        }


        public bool ExcludeProhibitedFromSearch
        {
            get { return excludeprohibitedfromsearch; }
            set
            {
                excludeprohibitedfromsearch = value;
                IsDirty = true;
                RaisePropertyChanged("ExcludeProhibitedFromSearch");
            }
        }

        public BasicCommand CloseWindowSaveCommand { get; private set; }
        /// <summary>
        /// This is also the can-execute test of the save command, so Error is refreshed each time
        /// it is evaluated. Read-only takes precedence over validation.
        /// </summary>
        private bool CanCloseWindowSave(object parameter)
        {
            if (this.isreadonly)
            {
                Error = "Prohibitions is read only.  Changes cannot be saved.";
                return false;
            }
            return !HasErrors();
        }

        /// <summary>
        /// Only sets the busy state and closes the window. IsDirty is left as is, unlike
        /// CloseWindowCancel, which clears it; a parameter that is not a Window closes nothing.
        /// </summary>
        private void CloseWindowSave(object parameter)
        {
            UIServices.SetBusyState();
            Window w = parameter as Window;
            if (w != null)
                w.Close();
        }

        public BasicCommand CloseWindowCancelCommand { get; private set; }
        private void CloseWindowCancel(object parameter)
        {
            IsDirty = false;
            Window w = parameter as Window;
            if (w != null)
                w.Close();
        }

        #endregion view model commands

        /// <summary>
        /// Five group colours, used in turn through currentcoloridx.
        /// </summary>
        private readonly Color[] headercolors = new Color[] {
            Colors.SteelBlue,
            Colors.SandyBrown,
            Colors.Tomato,
            Colors.PaleVioletRed,
            Colors.MediumAquamarine
        };

        /// <summary>
        /// Turns zero-based attribute and level indexes into display text. For a conditional price
        /// attribute, the text comes from the enabled conditional table, looked up with the other
        /// levels of the same concept; otherwise it comes from the attribute's level labels.
        /// </summary>
        private string GetTextFromLevelIndex(int attidx, int levelidx, AttributeLevelPair[] pairs)
        {
            if (levelidx == -1)
                return "[All levels]";

            bool isConditionalPrice = ExerciseInfo.LocalConditionalPriceInfo.EnabledPriceAttributes.IndexOf(a => a == attidx) != -1;
            int conditionalCBCTableIndex = ExerciseInfo.LocalConditionalPriceInfo.PriceAttributes.IndexOf(a => a == attidx);
            if (isConditionalPrice && conditionalCBCTableIndex != -1) {
                // When the first table for this attribute is disabled, the scan moves to the next
                // PriceAttributes entry for the same attribute. Example: PriceAttributes [2, 5,
                // 2], attidx 2 and table 0 disabled give table index 2.
                var pricingAtts = ExerciseInfo.LocalConditionalPriceInfo.PriceAttributes.ToList();

                //find the correct cbc pricing attribute position to look for in the GetTupleMatches method
                while (!ExerciseInfo.LocalConditionalPriceInfo.IsTableEnabled(conditionalCBCTableIndex)) {
                    for (int i = conditionalCBCTableIndex + 1; i < pricingAtts.Count; i++) {
                        if (pricingAtts[i] == attidx) {
                            conditionalCBCTableIndex = i;
                            break;
                        }
                    }
                }
                // Each attribute gets the label of its level in this concept, or empty when the
                // concept does not mention it.
                string[] variables = new string[AttributeInfo.AttributeCount];
                for (int i = 0; i < variables.Length; i++) {
                    var pos = pairs.IndexOf(p => p.Attribute - 1 == i);
                    variables[i] = pos == -1 ? string.Empty : AttributeInfo.GetAttributeLevelLabel(i, pairs[pos].Level - 1);
                }
                var condition = new ScenarioOption() { Label = string.Empty, Variables = variables };

                //look up value from the conditional cbc table
                double[] potentialvalues = null;
                int[][] cbccounts = null;
                string[] cbctext = null;
                // GetTupleMatches fills cbctext for the matching condition, and levelidx picks the
                // text for the requested level.
                ExerciseInfo.LocalConditionalPriceInfo.GetTupleMatches(conditionalCBCTableIndex, condition.ToConditionalTuple(attidx, ExerciseInfo, SimulatorApp.AppSettings.CurrentCulture), ref cbccounts, ref potentialvalues, ref cbctext);

                //return it
                return cbctext[levelidx];
            } else {
                return AttributeInfo.GetAttributeLevelLabel(attidx, levelidx);
            }
        }

        /// <summary>
        /// Validates the editable rows, puts the first problem found in Error, and returns true
        /// when there is one. Each check throws, so only the first failing rule is reported.
        /// </summary>
        private bool HasErrors()
        {
            string error = string.Empty;

            try
            {
                // Validation runs only when some row has a value; when every row is empty, or
                // there are none, nothing is reported. Otherwise an ungrouped blank row fails the
                // two-attribute rule below.
                if (Prohibitions.Any(p => !p.IsEmpty()))
                {
                    foreach (ProhibitionRowItem item in Prohibitions)
                    {
                        if (item.IsEmpty() && item.GroupColor != null)
                            throw new Exception("Between-concept prohibitions may not include blank rows.");

                        foreach (string attribute in item.GetDynamicMemberNames())
                        {
                            // Non-string values become null and are skipped.
                            string val = item[attribute] as string;
                            if (!string.IsNullOrEmpty(val))
                            {
                                // Stays -1 when the key matches no attribute label.
                                int attidx = -1;
                                for (int a = 0; a < this.AttributeInfo.AttributeCount; a++)
                                    if (this.AttributeInfo.GetAttributeLabel(a) == attribute)
                                    {
                                        attidx = a;
                                        break;
                                    }
                                bool isNumeric = false;
                                string valstr = val;
                                double valnum;
                                // A value that parses as a number under the current culture is
                                // checked only against numeric values, never against text labels.
                                // So a level labelled "10" must also appear among the numeric
                                // level values.
                                if (double.TryParse(valstr, NumberStyles.Any, SimulatorApp.AppSettings.CurrentCulture, out valnum))
                                    isNumeric = true;

                                bool isConditionalPrice = ExerciseInfo.LocalConditionalPriceInfo.EnabledPriceAttributes.Contains(attidx);

                                int conditionalCBCTableIndex = ExerciseInfo.LocalConditionalPriceInfo.PriceAttributes.IndexOf(a => a == attidx);
                                if (isConditionalPrice && conditionalCBCTableIndex != -1)
                                {
                                    var pricingAtts = ExerciseInfo.LocalConditionalPriceInfo.PriceAttributes.ToList();

                                    //find the correct cbc pricing attribute position to look for in the GetTupleMatches method
                                    while (!ExerciseInfo.LocalConditionalPriceInfo.IsTableEnabled(conditionalCBCTableIndex))
                                    {
                                        for (int i = conditionalCBCTableIndex + 1; i < pricingAtts.Count; i++)
                                        {
                                            if (pricingAtts[i] == attidx)
                                            {
                                                conditionalCBCTableIndex = i;
                                                break;
                                            }
                                        }
                                    }
                                    // The lookup condition is built from this row's own cell
                                    // texts, so the allowed values depend on the row's other
                                    // attributes.
                                    string[] variables = new string[AttributeInfo.AttributeCount];
                                    for (int i = 0; i < variables.Length; i++)
                                    {
                                        var attlbl = AttributeInfo.GetAttributeLabel(i);
                                        variables[i] = (item != null && item.ContainsKey(attlbl) && item[attlbl] != null) ? item[attlbl].ToString() : string.Empty;
                                    }
                                    var condition = new ScenarioOption() { Label = string.Empty, Variables = variables };

                                    //look up value from the conditional cbc table
                                    double[] potentialvalues = null;
                                    int[][] cbccounts = null;
                                    string[] cbctext = null;
                                    ExerciseInfo.LocalConditionalPriceInfo.GetTupleMatches(conditionalCBCTableIndex, condition.ToConditionalTuple(attidx, ExerciseInfo, SimulatorApp.AppSettings.CurrentCulture), ref cbccounts, ref potentialvalues, ref cbctext);

                                    if (isNumeric)
                                    {
                                        if (potentialvalues == null || !potentialvalues.Contains(valnum))
                                            throw new Exception(string.Format("Attribute '{0}' has an unknown value '{1}'.  Interpolation and extrapolation are not currently supported in prohibitions.", AttributeInfo.GetAttributeLabel(attidx), val));
                                    }
                                    if (!isNumeric && (cbctext == null || !cbctext.Contains(valstr) && valstr != "[All levels]"))
                                        throw new Exception(string.Format("Attribute '{0}' has an unknown value '{1}'.", AttributeInfo.GetAttributeLabel(attidx), valstr));
                                }
                                else
                                {
                                    if (!isNumeric && !AttributeInfo.GetAttributeLevelLabels(attidx).Contains(valstr) && valstr != "[All levels]")
                                        throw new Exception(string.Format("Attribute '{0}' has an unknown value '{1}'.", AttributeInfo.GetAttributeLabel(attidx), valstr));
                                    if (isNumeric && !AttributeInfo.GetAttributeLevelValues(attidx).Contains(valnum))
                                        throw new Exception(string.Format("Attribute '{0}' has an unknown value '{1}'. Valid numeric level values for '{0}' are: {2}.  Interpolation and extrapolation are not currently supported in prohibitions.", AttributeInfo.GetAttributeLabel(attidx), valstr, string.Join(", ", AttributeInfo.GetAttributeLevelValues(attidx))));
                                }
                            }
                        }

                        // Only ungrouped rows need two filled attributes; a row with just one
                        // attribute set, or none, fails here.
                        if (item.GroupColor == null)
                        {
                            int att = 0;
                            foreach (string attribute in item.GetDynamicMemberNames())
                                if (!string.IsNullOrEmpty(item[attribute] as string))
                                    att++;
                            if (att < 2)
                                throw new Exception("Within-concept prohibitions must involve at least two attributes.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the try ends up here, including one from a table
                // lookup, and its message becomes Error.
                error = ex.Message;
            }

            this.Error = error;
            return !string.IsNullOrEmpty(this.Error);
        }
    }
}
