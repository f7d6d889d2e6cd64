/*
 * Exposes the application settings to a settings view for two-way binding. Every property reads
 * from and writes straight through to the shared SimulatorApp.AppSettings object, so there is no
 * local copy to save or discard. Each setter raises PropertyChanged under the property's own name
 * so the bound controls refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Application.Drawing;
using System.IO;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Application;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class ApplicationSettingsViewModel : ViewModelBase
    {
        public StartupOption StartupOption
        {
            get { return SimulatorApp.AppSettings.StartupOption; }
            set { SimulatorApp.AppSettings.StartupOption = value; RaisePropertyChanged("StartupOption"); }
        }

        public WebUpdateCheckOptions UpdateOption
        {
            get { return ((IApplicationSettings)SimulatorApp.AppSettings).UpdateCheckOption; }
            set { ((IApplicationSettings)SimulatorApp.AppSettings).UpdateCheckOption = value; RaisePropertyChanged("UpdateOption"); }
        }

        public IEnumerable<System.Globalization.CultureInfo> AvailableLocales
        {
            // This list is built anew on every read. It holds all specific (country-bound)
            // cultures, ordered by native-language name.
            get { return System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).OrderBy(x => x.NativeName); }
        }

        public System.Globalization.CultureInfo Locale
        {
            get { return ((IApplicationSettings)SimulatorApp.AppSettings).CurrentCulture; }
            set { ((IApplicationSettings)SimulatorApp.AppSettings).CurrentCulture = value; RaisePropertyChanged("Locale"); }
        }

        public string DefaultNewProjectDirectory
        {
            get
            {
                // Directory.Exists is false both for a missing folder and for a null or empty
                // path. In that case, when the settings are the concrete ApplicationSettings type,
                // the stored value itself is replaced with the user's Personal folder. Merely
                // reading this property can therefore change the saved setting.
                if (!Directory.Exists(SimulatorApp.AppSettings.DefaultNewProjectDirectory) && SimulatorApp.AppSettings is ApplicationSettings)
                {
                    ((ApplicationSettings)SimulatorApp.AppSettings).DefaultNewProjectDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                return SimulatorApp.AppSettings.DefaultNewProjectDirectory;
            }
            set
            {
                ((ApplicationSettings)SimulatorApp.AppSettings).DefaultNewProjectDirectory = value;
                RaisePropertyChanged("DefaultNewProjectDirectory");
            }
        }

        public bool ShowGettingStarted
        {
            get { return SimulatorApp.AppSettings.ShowGettingStarted; }
            set { SimulatorApp.AppSettings.ShowGettingStarted = value; RaisePropertyChanged("ShowGettingStarted"); }
        }
    }
}
