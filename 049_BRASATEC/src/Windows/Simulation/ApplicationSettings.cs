using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Windows;
using System.Xml.Serialization;
using System.Globalization;
using BRASATEC.Windows.Application;
using BRASATEC.Data;
using BRASATEC.Application;

using BRASATEC.Windows.Simulation.Conjoint;

namespace BRASATEC.Windows.Simulation
{
    /// <summary>
    /// Program configuration data provider
    /// </summary>
    public class ApplicationSettings : ISimulatorSettings, IWPFApplicationSettings, IApplicationSettings
    {
        /// <summary>
        /// Holds the defaults until Load runs. Load replaces this object, so WindowStateManager or
        /// AdditionalSettings references taken earlier point to the old instance.
        /// </summary>
        private ApplicationSettings_v1_0_1 oParameters = new ApplicationSettings_v1_0_1();
        /// <summary>
        /// UserAppDataPath contains the product version. Removing it lets every release share one
        /// settings file instead of starting fresh after each upgrade.
        /// </summary>
        private static readonly string strSettingsFile = Path.Combine(System.Windows.Forms.Application.UserAppDataPath.Replace(System.Windows.Forms.Application.ProductVersion, String.Empty), "SimulatorSettings.xml");

        /// <summary>
        /// Controls the culture settings of the simulator
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get { return this.oParameters.CurrentCulture; }
            set { this.oParameters.CurrentCulture = value; }
        }

        /// <summary>
        /// Controls the automatic update check option for the simulator.
        /// </summary>
        public WebUpdateCheckOptions UpdateCheckOption
        {
            get { return this.oParameters.UpdateCheckOption; }
            set { this.oParameters.UpdateCheckOption = value; }
        }

        /// <summary>
        /// Controls the default directory for new worksheets
        /// </summary>
        public String DefaultNewProjectDirectory
        {
            get { return this.oParameters.DefaultNewProjectDirectory; }
            set { this.oParameters.DefaultNewProjectDirectory = value; }
        }

        /// <summary>
        /// Saves the settings to disk
        /// </summary>
        public bool Save()
        {
            try
            {
                // Always written in the v1_0_1 layout, so an older file is upgraded on its next
                // save.
                XmlSerializer<ApplicationSettings_v1_0_1>.WriteToFile(strSettingsFile, this.oParameters, "");
            }
            catch (Exception e)
            {
                // The failure is shown to the user and returned as false; the settings in memory
                // are kept.
                System.Windows.MessageBox.Show(e.Message, e.Source, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the settings from disk.
        /// Restores defaults if settings file does not exist.
        /// Returns false if loading the settings file fails.
        /// </summary>
        public bool Load()
        {
            // The FileNotFoundException handler covers the file disappearing between the existence
            // check and the read.
            try
            {
                if (File.Exists(strSettingsFile))
                {
                    //try to load it, but handle both versions of the file
                    object oLoadedObjectBySerialVersion = XmlSerialization.ReadVersionedObjectFromFile(strSettingsFile);
                    // Files in the 1.0.0 layout are converted through the explicit operator below.
                    // A file holding neither type leaves the current settings unchanged and still
                    // returns true.
                    if (oLoadedObjectBySerialVersion is ApplicationSettings_v1_0_1)
                    {
                        this.oParameters = oLoadedObjectBySerialVersion as ApplicationSettings_v1_0_1;
                    }
                    else if (oLoadedObjectBySerialVersion is ApplicationSettings_v1_0_0)
                    {
                        this.oParameters = (ApplicationSettings_v1_0_1)(oLoadedObjectBySerialVersion as ApplicationSettings_v1_0_0);
                    }
                }
                else
                {
                    // No file yet, so start from defaults.
                    this.oParameters = new ApplicationSettings_v1_0_1();
                }
            }

            catch (FileNotFoundException)
            {
                //Settings file not found, so restore defaults
                this.oParameters = new ApplicationSettings_v1_0_1();
            }
            catch (Exception e)
            {
                // Any other failure, such as a malformed file, is shown to the user, restores the
                // defaults and returns false.
                System.Windows.MessageBox.Show(e.Message, e.Source, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                this.oParameters = new ApplicationSettings_v1_0_1();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the indexed setting in the application
        /// </summary>
        public object GetSetting(string strSettingName)
        {
            try
            {
                // Reads a public property of this class by its exact, case-sensitive name. An
                // unknown name or any other failure returns null, the same as a setting whose
                // value is null.
                return this.GetType().GetProperty(strSettingName).GetValue(this, null);
            }
            catch
            {
                return null;
            }
        }

        public string[] MostRecentlyUsed
        {
            get { return this.oParameters.MostRecentlyUsed; }
            set { this.oParameters.MostRecentlyUsed = value; }
        }

        /// <summary>
        /// Controls the startup option of the simulator.
        /// </summary>
        public StartupOption StartupOption
        {
            get { return this.oParameters.StartupOption; }
            set { this.oParameters.StartupOption = value; }
        }

        /// <summary>
        /// Controls whether the Getting Started page displays after starting the program.
        /// </summary>
        public bool ShowGettingStarted
        {
            get { return this.oParameters.ShowGettingStarted; }
            set { this.oParameters.ShowGettingStarted = value; }
        }

        /// <summary>
        /// Provides manual window position and state saving for the simulator
        /// </summary>
        public IWindowStateManager WindowStateManager
        {
            // No setter: the manager is changed in place and saved with the rest.
            get { return this.oParameters.WindowStateManager; }
        }

        /// <summary>
        /// Arbitrary string holder for additional parameters.
        /// </summary>
        public SerializableDictionary<string, string> AdditionalSettings
        {
            get { return this.oParameters.AdditionalSettings; }
        }

        /// <summary>
        ///  Class to hold current version of the application settings.
        /// </summary>
        public class ApplicationSettings_v1_0_1
        {
            /// <summary>
            /// Default constructor required for serialization.
            /// </summary>
            public ApplicationSettings_v1_0_1()
            {

            }


            /// <summary>
            /// Control the culture settings of the simulator
            /// </summary>
            public string CurrentCultureName
            {
                // Serialized form of CurrentCulture, which is marked XmlIgnore.
                get { return this.CurrentCulture.Name; }
                set
                {
                    // An empty name, which is also the name of the invariant culture, loads as the
                    // current system culture. A neutral name such as "fr" becomes a specific
                    // culture.
                    if (value.Length > 0)
                    {
                        this.CurrentCulture = CultureInfo.CreateSpecificCulture(value);
                    }
                    else
                    {
                        this.CurrentCulture = CultureInfo.CurrentCulture;
                    }
                }
            }

            /// <summary>
            /// Control the automatic update check option for the simulator.
            /// </summary>
            public WebUpdateCheckOptions UpdateCheckOption;

            /// <summary>
            /// Track MRU files
            /// </summary>
            public string[] MostRecentlyUsed = new string[0];

            /// <summary>
            /// Size and location of the main window
            /// </summary>
            public BRASATEC.Windows.Application.WindowStateManager WindowStateManager = new WindowStateManager();

            /// <summary>
            /// Startup configuration
            /// </summary>
            public StartupOption StartupOption = StartupOption.OpenNew;

            /// <summary>
            /// Determines whether to show the Getting Started screen on startup.
            /// </summary>
            public bool ShowGettingStarted = true;

            /// <summary>
            /// Holds extra parameters that might be added to outputs later
            /// </summary>
            public SerializableDictionary<string, string> AdditionalSettings = new SerializableDictionary<string, string>();

            /// <summary>
            /// The user-specific interface culture to use in analysis, such as currency symbol and thousands separator.
            /// This value depends on the local configuration.
            /// </summary>
            [XmlIgnore()]
            public CultureInfo CurrentCulture = CultureInfo.CurrentCulture;

            /// <summary>
            /// Default directory for new studies.
            /// </summary>
            public string DefaultNewProjectDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Valletec Software", "Choice Simulator");

            /// <summary>
            /// Handles upgrades from older versions of the settings file
            /// </summary>
            public static explicit operator ApplicationSettings_v1_0_1(ApplicationSettings_v1_0_0 oOldSettings)
            {
                // Fields are carried over one by one, and FormStateManager becomes
                // WindowStateManager. The old culture is carried over as well.
                return new ApplicationSettings_v1_0_1
                {
                    MostRecentlyUsed = oOldSettings.MostRecentlyUsed,
                    WindowStateManager = oOldSettings.FormStateManager,
                    UpdateCheckOption = oOldSettings.UpdateCheckOption,
                    StartupOption = oOldSettings.StartupOption,
                    ShowGettingStarted = oOldSettings.ShowGettingStarted,
                    AdditionalSettings = oOldSettings.AdditionalSettings,
                    DefaultNewProjectDirectory = oOldSettings.DefaultNewProjectDirectory,
                    CurrentCulture = oOldSettings.CurrentCulture
                };
            }
        }

        /// <summary>
        /// Class to hold version 1.0.0 of application settings.
        /// </summary>
        public class ApplicationSettings_v1_0_0
        {
            /// <summary>
            /// Default constructor required for serialization.
            /// </summary>
            public ApplicationSettings_v1_0_0()
            {

            }

            /// <summary>
            /// The user-specific interface culture to use in analysis, such as currency symbol and thousands separator.
            /// This value depends on the local configuration.
            /// </summary>
            [XmlIgnore()]
            public CultureInfo CurrentCulture = CultureInfo.CurrentCulture;

            /// <summary>
            /// Control the culture settings of the simulator
            /// </summary>
            public string CurrentCultureName
            {
                // Same rules as the v1_0_1 property: an empty name means the current system
                // culture.
                get { return this.CurrentCulture.Name; }
                set
                {
                    if (value.Length > 0)
                    {
                        this.CurrentCulture = CultureInfo.CreateSpecificCulture(value);
                    }
                    else
                    {
                        this.CurrentCulture = CultureInfo.CurrentCulture;
                    }
                }
            }

            /// <summary>
            /// Control the automatic update check option for the simulator.
            /// </summary>
            public WebUpdateCheckOptions UpdateCheckOption;

            /// <summary>
            /// Track MRU files
            /// </summary>
            public string[] MostRecentlyUsed = new string[0];

            /// <summary>
            /// Size and location of the main window
            /// </summary>
            public BRASATEC.Windows.Application.WindowStateManager FormStateManager = new WindowStateManager();

            /// <summary>
            /// Startup configuration
            /// </summary>
            public StartupOption StartupOption = StartupOption.OpenNew;

            /// <summary>
            /// Determines whether to show the Getting Started screen on startup.
            /// </summary>
            public bool ShowGettingStarted = true;

            /// <summary>
            /// Holds extra parameters that might be added to outputs later
            /// </summary>
            public SerializableDictionary<string, string> AdditionalSettings = new SerializableDictionary<string, string>();

            /// <summary>
            /// Default directory for new studies.
            /// </summary>
            public string DefaultNewProjectDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Valletec Software", "Choice Simulator");
        }
    }
}
