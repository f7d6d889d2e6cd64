/*
 * Backs the sensitivity settings dialog: it offers the sensitivity methods by description,
 * explains the selected one, and writes the choice back to a SensitivitySettings object. Create
 * loads the mode from existing settings without marking the model dirty. Later mode changes set
 * IsDirty and raise IsDirtyChanged, and cancelling resets the flag. Saving is disabled when the
 * settings are read only, and FromViewModel copies the mode into the settings the caller passes
 * in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BRASATEC.Windows.Application;
using BRASATEC.Application;

using BRASATEC.Analysis.Simulation.Conjoint;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class SensitivitySettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Every comma in the template is replaced with the current culture's list separator. With
        /// ";" the result reads "Range(start_level; end_level; [step_size]; [default_value])".
        /// </summary>
        public string RangeFormat
        {
            get
            {
                string retval = "Range(start_level, end_level, [step_size], [default_value])";
                
                string strsep = ((IApplicationSettings)SimulatorApp.AppSettings).CurrentCulture.TextInfo.ListSeparator;

                if (strsep != ",")
                {
                    retval = retval.Replace(",", strsep);
                }

                return retval;
            }
        }

        /// <summary>
        /// Applies the same separator substitution as RangeFormat to each comma of this hint.
        /// </summary>
        public string FormulaComboFormat
        {
            get
            {
                string retval = "Formulas can be combined, such as \"1-3,DefaultValue(1)\"";

                string strsep = ((IApplicationSettings)SimulatorApp.AppSettings).CurrentCulture.TextInfo.ListSeparator;

                if (strsep != ",")
                {
                    retval = retval.Replace(",", strsep);
                }

                return retval;
            }
        }

        private bool isreadonly = false;
        private string errortext = string.Empty;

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

        /// <summary>
        /// Yields one description per SensitivityMethod value.
        /// </summary>
        public IEnumerable<string> SensitivityModes
        {
            get
            {
                return EnumerationExtensions.GetValues<SensitivityMethod>().Select(x => x.ToDescription());
            }
        }

        private SensitivityMethod selectedmode = SensitivityMethod.Standard;
        private bool isdirty = false;

        public SensitivityMethod SelectedMode
        {
            get
            {
                return selectedmode;
            }

            // Assigning the current mode again leaves IsDirty alone. Both notifications are still
            // raised every time, because the explanation text depends on the mode.
            set
            {
                if (selectedmode != value)
                {
                    selectedmode = value;
                    IsDirty = true;
                }

                RaisePropertyChanged("SelectedMode");
                RaisePropertyChanged("SelectedModeExplanation");
            }
        }

        public string SelectedModeExplanation
        {
            get
            {
                // Any mode other than the three listed falls to the prompt to select a mode.
                switch (SelectedMode)
                {
                    case SensitivityMethod.Standard:
                        return "The attributes selected are varied one at a time across their levels, for each of the selected products considered one at a time.";

                    case SensitivityMethod.Parallel:
                        return "May only be used if two or more products are selected. This method proceeds just like standard mode, except that all selected products are modified in parallel with respect to the sensitivity attribute. In other words, all selected products are set to the first level of the first selected attribute, then all selected products are set to the second level of the first attribute, etc.";

                    case SensitivityMethod.Exhaustive:
                        return "May be used only if one product (and one or multiple attributes) or one attribute (together with one or multiple products) is selected. All possible selected product/attribute combinations are varied. Warning: if you select too many products or attributes, it can result in very long run times. The maximum allowed number of combinations to simulate in this mode is 300.";

                    default:
                        return "Please select a sensitivity mode.";
                }
            }
        }
        
        private SensitivitySettingsViewModel()
        {
            CloseWindowSaveCommand = new BasicCommand(CloseWindowSave, CanCloseWindowSave);
            CloseWindowCancelCommand = new BasicCommand(CloseWindowCancel);
        }

        /// <summary>
        /// The initializer sets the mode field after the constructor, so a loaded mode does not
        /// mark the model dirty.
        /// </summary>
        public static SensitivitySettingsViewModel Create(SearchEngineSettings.SensitivitySettings settings, bool isreadonly)
        {
            return new SensitivitySettingsViewModel()
            {
                isreadonly = isreadonly,
                selectedmode = settings.SensitivityMethod
            };
        }

        /// <summary>
        /// Raised from the IsDirty setter, both when a new mode is chosen and when cancelling
        /// resets the flag.
        /// </summary>
        public event EventHandler IsDirtyChanged;

        public bool IsDirty
        {
            get
            {
                return isdirty;
            }

            // Raises the property notification and IsDirtyChanged on every assignment, even when
            // the value is unchanged.
            private set
            {
                isdirty = value;

                RaisePropertyChanged("IsDirty");

                if (IsDirtyChanged != null) { IsDirtyChanged(this, EventArgs.Empty); }
            }
        }

        public BasicCommand CloseWindowSaveCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// A parameter that is not a Window is ignored. The save path leaves IsDirty as it is, so
        /// the caller can still see that the mode changed.
        /// </summary>
        void CloseWindowSave(object parameter)
        {
            UIServices.SetBusyState();

            System.Windows.Window oWindow = parameter as System.Windows.Window;

            if (oWindow != null)
            {
                oWindow.Close();
            }
        }

        /// <summary>
        /// Read-only settings disable saving and show the reason in ErrorText.
        /// </summary>
        bool CanCloseWindowSave(object parameter)
        {
            if (isreadonly)
            {
                ErrorText = "Settings are read only.  Changes cannot be saved.";
                return false;
            }
            else
            {
                return true;
            }
        }

        public BasicCommand CloseWindowCancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Clears the dirty flag, which notifies IsDirtyChanged listeners, before closing the
        /// window. The selected mode itself is not restored.
        /// </summary>
        void CloseWindowCancel(object parameter)
        {
            IsDirty = false;

            System.Windows.Window oWindow = parameter as System.Windows.Window;

            if (oWindow != null)
            {
                oWindow.Close();
            }
        }

        /// <summary>
        /// Copies only the selected mode into the given settings; nothing else in them is changed.
        /// </summary>
        public void FromViewModel(SearchEngineSettings.SensitivitySettings settings)
        {
            settings.SensitivityMethod = SelectedMode;
        }
    }
}
