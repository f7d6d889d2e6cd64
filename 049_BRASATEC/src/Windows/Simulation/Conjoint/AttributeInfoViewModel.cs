/*
 * Edits the attributes and levels of a conjoint exercise in a window. Create copies labels, price
 * flags, variable types and level labels and values from an IAttributeInfo into nested attribute
 * and level view models. It wires each child's dirty event into this object's IsDirty, and
 * FromViewModel writes the edited values back by index. The save command's CanExecute runs the
 * validation rules and updates ErrorText. Both close commands store each attribute's expander
 * state in application settings, and Create reads those states back when an exercise label and
 * utility run are both supplied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;


namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Instances come only from Create, CreateForFileMenu or Clone, because the constructor is
    /// private.
    /// </summary>
    internal class AttributeInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Together with selectedutilityrun, this is the first part of each expander settings key.
        /// If either is empty, Create ignores saved expander states.
        /// </summary>
        private string exerciselabel = string.Empty;
        private string selectedutilityrun = string.Empty;
        /// <summary>
        /// True only when all three editing flags are false. It makes CanCloseWindowSave fail
        /// before any other check runs.
        /// </summary>
        private bool isreadonly;

        private string errortext = string.Empty;

        /// <summary>
        /// Set to true when a child attribute or level reports a change, and reset only by
        /// CloseWindowCancel.
        /// </summary>
        private bool isdirty;

        private string SettingsBasePrefix
        {
            // GetType().ToString() returns the full type name, so a key for attribute 0 reads
            // "<exercise>.<run>.<full type name>.AttributeInfoViewModel.Expander0".
            get { return GetType().ToString() + ".AttributeInfoViewModel"; }
        }

        public bool AllowAttributeLabelEditing { get; private set; }
        public bool AllowLevelLabelEditing { get; private set; }
        public bool AllowLevelValueEditing { get; private set; }
        
        public ObservableCollection<AttributeViewModel> Attributes { get; set; }

        public string ErrorText
        {
            get { return errortext; }
            private set
            {
                errortext = value;
                RaisePropertyChanged("ErrorText");
            }
        }

        public bool IsFileMenuVersion { get; private set; }

        /// <summary>
        /// Checked only when IsFileMenuVersion is true, where it replaces the requirement to mark a
        /// price attribute.
        /// </summary>
        public bool HasNoPriceAttribute { get; set; }

        /// <summary>
        /// The commands are created here, so clones also get their own commands bound to the
        /// clone's state.
        /// </summary>
        private AttributeInfoViewModel()
        {
            CloseWindowSaveCommand = new BasicCommand(CloseWindowSave, CanCloseWindowSave);
            CloseWindowCancelCommand = new BasicCommand(CloseWindowCancel);
        }

        /// <summary>
        /// Allows every kind of editing and passes no exercise label, so no saved expander state is
        /// read. The loop below expands only the first attribute.
        /// </summary>
        public static AttributeInfoViewModel CreateForFileMenu(IAttributeInfo model)
        {
            var vm = AttributeInfoViewModel.Create(model, true, true, true);            
            vm.IsFileMenuVersion = true;

            for (int ai = 0; ai < vm.Attributes.Count(); ai++)
            {
                vm.Attributes[ai].IsExpanded = (ai == 0);                
            }
            
            return vm;
        }

        public static AttributeInfoViewModel Create(IAttributeInfo model, bool allowattlabelediting, bool allowlevellabelediting, bool allowlevelvalueediting, string exerciselabel = "", string selectedutilityrun = "")
        {
            var vm = new AttributeInfoViewModel();
            vm.exerciselabel = exerciselabel;
            vm.selectedutilityrun = selectedutilityrun;

            vm.Attributes = new ObservableCollection<AttributeViewModel>();
            for (int a = 0; a < model.AttributeCount; a++)
            {
                var attvm = new AttributeViewModel
                {
                    AttributeLabel = model.GetAttributeLabel(a),
                    IsPrice = model.GetAttributeIsPrice(a),
                    IsContinuous = model.GetAttributeVariableType(a) == VariableDataType.Continuous,
                };
                // Saved expander states are read only when both key parts are present. The default
                // "False" makes an attribute with no stored entry start collapsed.
                if (!String.IsNullOrEmpty(vm.exerciselabel) && !String.IsNullOrEmpty(vm.selectedutilityrun))
                {
                    attvm.IsExpanded = ApplicationSettingsHelper.Get(vm.exerciselabel + "." + vm.selectedutilityrun + "." + vm.SettingsBasePrefix + ".Expander" + a.ToString(), "False") == "True";
                }
                else
                {
                    attvm.IsExpanded = (a == 0);
                }

                var levelvms = new ObservableCollection<AttributeLevelViewModel>();
                // Levels are paired with values by position, so the value list must have at least
                // as many entries as the label list.
                var labels = model.GetAttributeLevelLabels(a).ToList();
                var values = model.GetAttributeLevelValues(a, false).ToList();
                for (int l = 0; l < labels.Count; l++)
                {
                    // The initializer runs the Label and Value setters before any handler is
                    // attached. A level with a non-empty label therefore starts with IsDirty true,
                    // but this view model is not notified at that point.
                    var levelvm = new AttributeLevelViewModel
                    {
                        Label = labels[l],
                        Value = values[l].NoScientificNotation(null),
                    };
                    // levelvm is declared inside the loop body, so each handler reads its own
                    // level. The |= only ever sets the parent's IsDirty to true; it never clears
                    // it.
                    levelvm.IsDirtyChanged += (sender, args) =>
                    {
                        vm.IsDirty |= levelvm.IsDirty;
                    };
                    levelvms.Add(levelvm);
                }

                attvm.Levels = levelvms;
                // The attribute initializer sets IsPrice before IsContinuous. For a price
                // attribute the model marks as categorical, IsPrice first forces IsContinuous to
                // true, and then the initializer sets it back to false.
                attvm.IsDirtyChanged += (sender, args) =>
                {
                    vm.IsDirty |= attvm.IsDirty;
                };
                vm.Attributes.Add(attvm);
            }

            vm.AllowAttributeLabelEditing = allowattlabelediting;
            vm.AllowLevelLabelEditing = allowlevellabelediting;
            vm.AllowLevelValueEditing = allowlevelvalueediting;
            // Read-only means every editing flag is false. A single allowed edit is enough to let
            // saving pass this check.
            vm.isreadonly = !vm.AllowAttributeLabelEditing && !vm.AllowLevelLabelEditing && !vm.AllowLevelValueEditing;

            return vm;
        }

        /// <summary>
        /// The new collection holds the same AttributeViewModel instances, so edits made through
        /// the clone show in the original. The existing dirty handlers still raise the original's
        /// IsDirty, not the clone's. ErrorText and IsDirty start fresh on the clone.
        /// </summary>
        public AttributeInfoViewModel Clone()
        {
            return new AttributeInfoViewModel
            {
                isreadonly = isreadonly,
                exerciselabel = exerciselabel,
                selectedutilityrun = selectedutilityrun,
                AllowAttributeLabelEditing = AllowAttributeLabelEditing,
                AllowLevelLabelEditing = AllowLevelLabelEditing,
                AllowLevelValueEditing = AllowLevelValueEditing,
                Attributes = new ObservableCollection<AttributeViewModel>(Attributes),
                IsFileMenuVersion = this.IsFileMenuVersion,
                HasNoPriceAttribute = this.HasNoPriceAttribute,
            };
        }

        /// <summary>
        /// Writes by index, so attinfo needs at least as many attributes and levels as this view
        /// model holds. The variable type and price flag are written inside the level loop, so an
        /// attribute with no levels gets only its label written.
        /// </summary>
        public void FromViewModel(IAttributeInfo attinfo)
        {
            for (int a = 0; a < Attributes.Count; a++)
            {
                AttributeViewModel attvm = Attributes[a];
                attinfo.SetAttributeLabel(a, attvm.AttributeLabel);
                for (int l = 0; l < attvm.Levels.Count; l++)
                {
                    AttributeLevelViewModel levelvm = attvm.Levels[l];
                    attinfo.SetAttributeLevelLabel(a, l, levelvm.Label);
                    // A continuous level is parsed with the thread's current culture. A
                    // categorical level gets its 1-based position instead, so three categorical
                    // levels are written as 1, 2 and 3.
                    attinfo.SetAttributeLevelValue(a, l, (attvm.IsContinuous) ? Convert.ToDouble(levelvm.Value) : (l + 1));
                    attinfo.SetAttributeVariableType(a, attvm.IsContinuous ? VariableDataType.Continuous : VariableDataType.Categorical);
                    attinfo.SetAttributeIsPrice(a, attvm.IsPrice);
                }
            }
        }

        public BasicCommand CloseWindowSaveCommand { get; private set; }

        /// <summary>
        /// Only stores the expander states and closes the Window passed as the command parameter.
        /// Model values are written through FromViewModel, and IsDirty is left as it is.
        /// </summary>
        private void CloseWindowSave(object parameter)
        {
            //save expanders here
            SaveExpanders();

            var win = parameter as Window;
            if (win != null)
            {
                win.Close();
            }
        }

        /// <summary>
        /// Also acts as the save command's CanExecute. The checks run in order, and the first
        /// failure sets ErrorText and disables saving, so the message always describes the first
        /// rule currently broken.
        /// </summary>
        private bool CanCloseWindowSave(object parameter)
        {
            if (isreadonly)
            {
                this.ErrorText = "Attribute information is read only.  Changes cannot be saved.";
                return false;
            }

            // Compares the number of attributes with the number of distinct labels: "Brand",
            // "Brand", "Size" gives 3 against 2 and fails. The comparison is case-sensitive, and
            // two blank labels are reported here as duplicates rather than as blank.
            if (Attributes.Count != Attributes.GroupBy(v => v.AttributeLabel).Select(grp => grp.First()).Count())
            {
                this.ErrorText = "Attribute Labels must be unique.";
                return false;
            }

            if (Attributes.Any(v => string.IsNullOrEmpty(v.AttributeLabel)))
            {
                this.ErrorText = "Attribute Labels may not be blank.";
                return false;
            }

            foreach (var att in Attributes)
            {
                // Level labels are unique only within an attribute. The duplicated labels are
                // collected so the message can name one label or list several, each on its own
                // line.
                if (att.Levels.Count != att.Levels.GroupBy(x => x.Label).Select(grp => grp.First()).Count())
                {
                    var levelLabels = att.Levels.GroupBy(x => x.Label)
                        .Where(group => group.Count() > 1)
                        .Select(group => group.Key).ToArray();
                    if (levelLabels.Count() == 1)
                    {
                        this.ErrorText = string.Format("The following level label was duplicated in the attribute '{0}': '{1}'.", att.AttributeLabel, levelLabels.First());
                    }
                    else
                    {
                        this.ErrorText = string.Format("The following level labels were duplicated in the attribute '{0}':\n{1}", att.AttributeLabel, String.Join("\n", levelLabels));
                    }
                    return false;
                }
                if (att.Levels.Any(y => string.IsNullOrEmpty(y.Label)))
                {
                    this.ErrorText = "Level labels may not be blank.";
                    return false;
                }
                // Only continuous attributes have their level values validated. Categorical values
                // are replaced by position when written back.
                if (att.IsContinuous)
                {
                    double outvalue;
                    // Any empty value, or any value that will not parse with the current culture,
                    // fails the attribute.
                    if (att.Levels.Any(y => string.IsNullOrEmpty(y.Value) || !(double.TryParse(y.Value, out outvalue))))
                    {
                        // The currency wording is chosen if any level in the attribute contains $,
                        // £ or €, even when a different level is the one that failed to parse.
                        this.ErrorText = att.Levels.Any(y => y.Value != null && (y.Value.IndexOfAny(new[] { '$', '£', '€' }) != -1))
                            ? "Level Values may not contain currency symbols. "
                            : "Level Values must be decimal numbers.";
                        return false;
                    }
                    // Uniqueness is checked on the stored text, not on the parsed numbers.
                    if (att.Levels.Count != att.Levels.GroupBy(x => x.Value).Select(grp => grp.First()).Count())
                    {
                        this.ErrorText = "Level Values must be unique.";
                        return false;
                    }
                    if (!ValuesDescendingOrAscending(att.Levels.Select(x => x.Value)))
                    {
                        this.ErrorText = "Level Values must be in ascending or descending order.";
                        return false;
                    }
                }
            }

            //if file menu then price attribute must be checked or 'no price attribute' checkbox
            if (this.IsFileMenuVersion && !HasNoPriceAttribute)
            {
                if (Attributes.All(v => !v.IsPrice))
                {
                    this.ErrorText = "Select a price attribute or check the box that no price attribute is present to continue.";
                    return false;
                }
            }

            //if file menu then price attributes and 'no price attribute' checkbox may not both be set
            if (this.IsFileMenuVersion && HasNoPriceAttribute)
            {
                if (Attributes.Any(v => v.IsPrice))
                {
                    this.ErrorText = "You have selected price attributes and also checked the box that no price attribute is present.  Uncheck selected price attributes or uncheck \"no price attribute is present\" to continue.";
                    return false;
                }
            }

            // Reached only when every rule passes, so a stale message is cleared.
            this.ErrorText = string.Empty;
            return true;
        }

        public BasicCommand CloseWindowCancelCommand { get; private set; }

        /// <summary>
        /// Stores the expander states and clears IsDirty, which raises IsDirtyChanged, but it does
        /// not undo the edits already made to Attributes.
        /// </summary>
        private void CloseWindowCancel(object parameter)
        {
            //save expanders here
            SaveExpanders();

            this.IsDirty = false;
            var win = parameter as Window;
            if (win != null)
            {
                win.Close();
            }
        }

        /// <summary>
        /// Keys are built from each attribute's position, so a stored state belongs to an index,
        /// not to a label. Entries are written even when exerciselabel or selectedutilityrun is
        /// empty.
        /// </summary>
        private void SaveExpanders()
        {
            for (int a = 0; a < Attributes.Count; a++)
            {
                AttributeViewModel attvm = Attributes[a];
                ApplicationSettingsHelper.AddOrUpdate(exerciselabel + "." + 
                    selectedutilityrun + "." + 
                    SettingsBasePrefix + ".Expander" + a.ToString(), 
                    attvm.IsExpanded.ToString());
            }
        }

        /// <summary>
        /// The first pass starts from Double.MinValue and requires each value to be strictly
        /// greater than the previous one. The second pass starts from Double.MaxValue and requires
        /// each value to be strictly smaller. For 1, 2, 5 the first pass succeeds. For 5, 2, 1 the
        /// first pass stops at 2 and the second pass succeeds. Equal neighbours such as 1, 1, 2
        /// fail both passes. An empty or single-value list returns true.
        /// </summary>
        bool ValuesDescendingOrAscending(IEnumerable<string> values)
        {
            bool ascending = true;
            double last = Double.MinValue;
            foreach (string value in values)
            {
                double thisValue = Convert.ToDouble(value);
                if (thisValue > last)
                {
                    last = thisValue;
                }
                else
                {
                    ascending = false;
                    break;
                }
            }
            if (ascending)
            {
                return ascending;
            }
            // else check if descending
            ascending = true;
            last = Double.MaxValue;
            foreach (string value in values)
            {
                double thisValue = Convert.ToDouble(value);
                if (thisValue < last)
                {
                    last = thisValue;
                }
                else
                {
                    ascending = false;
                    break;
                }
            }
            return ascending;
        }

        public event EventHandler IsDirtyChanged;
        /// <summary>
        /// The setter raises PropertyChanged and IsDirtyChanged on every assignment, even when the
        /// value does not change.
        /// </summary>
        public bool IsDirty
        {
            get { return isdirty; }
            internal set
            {
                isdirty = value;
                RaisePropertyChanged("IsDirty");
                if (IsDirtyChanged != null)
                {
                    IsDirtyChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Label, type and price setters mark the attribute dirty only when their value changes,
        /// but they raise PropertyChanged on every assignment.
        /// </summary>
        internal class AttributeViewModel : ViewModelBase
        {
            private string attributelabel = string.Empty;
            private bool iscontinuous;
            private bool isprice;
            private bool isexpanded;

            private bool isdirty;

            public string AttributeLabel
            {
                get { return attributelabel; }
                set
                {
                    if (attributelabel != value)
                    {
                        attributelabel = value;
                        this.IsDirty = true;
                    }
                    RaisePropertyChanged("AttributeLabel");
                }
            }

            public ObservableCollection<AttributeLevelViewModel> Levels { get; set; }
             
            public bool IsContinuous
            {
                get { return iscontinuous; }
                set
                {
                    if (iscontinuous != value)
                    {
                        iscontinuous = value;
                        this.IsDirty = true;
                    }
                    RaisePropertyChanged("IsContinuous");
                }
            }

            public bool IsPrice
            {
                get { return isprice; }
                set
                {
                    if (isprice != value)
                    {
                        isprice = value;
                        // Marking an attribute as price forces it to continuous. Clearing the
                        // price flag leaves IsContinuous as it is.
                        if (isprice && !IsContinuous)
                        {
                            //so can't have categorical price
                            this.IsContinuous = true;
                        }
                        this.IsDirty = true;
                    }
                    RaisePropertyChanged("IsPrice");
                }
            }

            /// <summary>
            /// Expansion is view state only. It never marks the attribute dirty, and it is
            /// persisted separately by SaveExpanders.
            /// </summary>
            public bool IsExpanded
            {
                get { return isexpanded; }
                set
                {
                    isexpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }

            public event EventHandler IsDirtyChanged;
            public bool IsDirty
            {
                get { return isdirty; }
                internal set
                {
                    isdirty = value;
                    RaisePropertyChanged("IsDirty");
                    if (IsDirtyChanged != null)
                    {
                        IsDirtyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Holds one level's label and value as text. A change to either one raises IsDirtyChanged,
        /// which the owning AttributeInfoViewModel listens for.
        /// </summary>
        internal class AttributeLevelViewModel : ViewModelBase
        {
            private string label = string.Empty;
            private string value = string.Empty;
            private bool selected;

            private bool isdirty;

            public string Label
            {
                get { return label; }
                set
                {
                    if (label != value)
                    {
                        label = value;
                        this.IsDirty = true;
                    }
                    RaisePropertyChanged("Label");
                }
            }

            public string Value
            {
                get { return value; }
                set
                {
                    double outvalue = 0;
                    // Text that parses as a double is replaced by its number reformatted with the
                    // application's culture before it is compared and stored. Text that does not
                    // parse, such as "$5", is kept as typed so that CanCloseWindowSave can report
                    // it.
                    if (double.TryParse(value, out outvalue))
                    {
                        value = outvalue.NoScientificNotation(SimulatorApp.AppSettings.CurrentCulture);
                    }
                    if (this.value != value)
                    {
                        this.value = value;
                        this.IsDirty = true;
                    }
                    RaisePropertyChanged("Value");
                }
            }

            /// <summary>
            /// Selection changes neither the value nor the dirty state.
            /// </summary>
            public bool Selected
            {
                get { return selected; }
                set
                {
                    selected = value;
                    RaisePropertyChanged("Selected");
                }
            }

            public event EventHandler IsDirtyChanged;
            /// <summary>
            /// Like the other IsDirty setters, it raises IsDirtyChanged on every assignment. The
            /// level handler in Create then ORs this flag into the parent's IsDirty.
            /// </summary>
            public bool IsDirty
            {
                get { return isdirty; }
                internal set
                {
                    isdirty = value;
                    RaisePropertyChanged("IsDirty");
                    if (IsDirtyChanged != null)
                    {
                        IsDirtyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}
