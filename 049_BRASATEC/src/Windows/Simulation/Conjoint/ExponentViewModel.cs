/*
 * Backs a dialog for editing an exponent (scale factor) and a share-exponent flag. Create formats
 * the incoming double as culture-specific text without scientific notation, and every property
 * setter marks the model dirty. The save command's can-execute check validates that text and
 * reports the reason in ErrorText. Cancel clears IsDirty before closing, while save leaves it set.
 */
using System;
using System.Windows;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.OpenId;
using BRASATEC.Windows;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class ExponentViewModel : ViewModelBase
    {
        /// <summary>
        /// When true, CanCloseWindowSave refuses every save, whatever the exponent.
        /// </summary>
        bool isreadonly;

        private ExponentViewModel()
        {
            CloseWindowSaveCommand = new BasicCommand(CloseWindowSave, CanCloseWindowSave);
            CloseWindowCancelCommand = new BasicCommand(CloseWindowCancel);
        }

        public static ExponentViewModel Create(bool shareexponent, double exponent, bool isreadonly)
        {
            // IsDirty = false is assigned last because the ShareExponent and Exponent setters
            // above it each set IsDirty to true.
            var rv = new ExponentViewModel()
            {
                isreadonly = isreadonly,
                ShareExponent = shareexponent,
                Exponent = exponent.NoScientificNotation(SimulatorApp.AppSettings.CurrentCulture),
                IsDirty = false
            };
            return rv;
        }

        public bool IsDirty { get; private set; }

        bool shareexponent = true;
        public bool ShareExponent
        {
            get { return shareexponent; }
            set
            {
                shareexponent = value;
                IsDirty = true;
                this.RaisePropertyChanged("ShareExponent");
            }
        }

        string exponent = "1.0";
        public string Exponent
        {
            get { return exponent; }
            set
            {
                exponent = value;
                IsDirty = true;
                this.RaisePropertyChanged("Exponent");
                // HasExponentValueWarning is computed from Exponent, so the view must be told to
                // re-read it on every edit.
                this.RaisePropertyChanged("HasExponentValueWarning");
            }
        }
        public bool HasExponentValueWarning
        {
            get
            {
                // Non-numeric text yields no warning here; save validation rejects it instead. For
                // example, "1.5" gives no warning, while "0.1" and "3" warn but can still be
                // saved.
                if (Exponent.IsNumber(SimulatorApp.AppSettings.CurrentCulture))
                {
                    double exp = Convert.ToDouble(Exponent, SimulatorApp.AppSettings.CurrentCulture);
                    if (exp < 0.2 ||
                        exp > 2.0)
                        return true;
                } 
                return false;
            }
        }



        #region Error
        string errortext = string.Empty;
        public string ErrorText
        {
            get { return errortext; }
            set
            {
                errortext = value;
                this.RaisePropertyChanged("ErrorText");
            }
        }
        #endregion


        #region close window as saved
        public BasicCommand CloseWindowSaveCommand { get; private set; }
        /// <summary>
        /// Unlike cancel, IsDirty is left untouched, so it still reflects edits after the window
        /// closes.
        /// </summary>
        private void CloseWindowSave(object parameter)
        {
            // A parameter that is not a Window leaves the dialog open.
            Window dlg = parameter as Window;
            if (dlg != null)
                dlg.Close();
        }
        /// <summary>
        /// Every evaluation rewrites ErrorText as a side effect. Checks run in order: read-only,
        /// then numeric, then the inclusive range 0 to 10000. For example, "20000" fails the range
        /// check and "5" passes.
        /// </summary>
        private bool CanCloseWindowSave(object parameter)
        {
            if (isreadonly)
            {
                ErrorText = "Settings are read only.  Changes cannot be saved.";
                return false;
            }

            if (String.IsNullOrEmpty(Exponent) ||
                !Exponent.IsNumber(SimulatorApp.AppSettings.CurrentCulture))
            {
                ErrorText = "Please enter a decimal number for the Exponent (Scale Factor).";
                return false;
            }

            double exp = Convert.ToDouble(Exponent, SimulatorApp.AppSettings.CurrentCulture);
            if (exp < 0.0 ||
                exp > 10000.0)
            {
                ErrorText = "Please enter a value between 0 and 10000.";
                return false;
            }

            ErrorText = string.Empty;
            return true;
        }
        #endregion

        #region close window as cancel
        public BasicCommand CloseWindowCancelCommand { get; private set; }
        private void CloseWindowCancel(object parameter)
        {
            IsDirty = false;
            Window dlg = parameter as Window;
            if (dlg != null)
                dlg.Close();
        }
        #endregion
    }
}
