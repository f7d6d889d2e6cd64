/*
 * Stores the add-in's user settings as appSettings entries in an XML configuration file and
 * exposes them as typed properties. Each property getter or setter goes through the string,
 * boolean, integer or decimal helpers, which open the mapped file again on every call. Writes save
 * the file and then raise SettingChanged with the key. The file is an override path when that file
 * exists, otherwise a fixed file under local application data. The copper and vias flags are also
 * pushed into a design-changes policy and, when a project and an assembly are open, into the
 * assembly's suppression state.
 */
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [Export(typeof(ISettingselneTra))]
    [Export(typeof(ISwSettingselneTra))]
    internal class SwSettingselneTra : ISwSettingselneTra
    {
        /// <summary>
        /// These fields are filled by the composition container through the Import attributes, so
        /// they are null until the object has been composed.
        /// </summary>
        [Import]
        private ISwHostingService hostingService;
        [Import]
        private IProjectService projectService;
        [Import]
        private IMeasurementUnitselneTra measurementUnitselneTra;
        [Import]
        private IUserActionselneTra userActionselneTra;
        [Import]
        private IDesignChangesPolicy designChangesPolicy;

        /// <summary>
        /// Raised only by SwSetStringValue, after a successful save, with the changed key. Boolean,
        /// integer and decimal writes reach it through SetStringValue too.
        /// </summary>
        public event SettingsChangedHandler SettingChanged;

        /// <summary>
        /// Reads the parts library folder from the configuration file on each call instead of
        /// caching it, so a path changed earlier is picked up by the next configuration built.
        /// </summary>
        private SwDesigndataConfiguration SwApplicationSpecificDesignDataConfiguration(
            ProjectData project,
            bool localFilesTestMode,
            SwBoardDesignData currentDesign)
        {
            return new SwDesigndataConfiguration
            {
                PartsLibraryFolderPath = SwGetStringValue("SolidWorksPartsLibraryFolderPath"),
                Project = project,
                LocalFilesTestMode = localFilesTestMode,
                CurrentDesign = currentDesign
            };
        }

        /// <summary>
        /// The override path is used only if a file already exists there. Otherwise the result is
        /// the default file under local application data, whether or not that file exists yet.
        /// </summary>
        private string GetConfigurationFileName()
        {
            if (File.Exists(MechatronicAddin.OverrideConfigPath))
            {
                return MechatronicAddin.OverrideConfigPath;
            }

            var solidworksConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Melnotro\\Melnotro CoDesigner\\Config");

            var solidworksConfigFileName = Path.Combine(solidworksConfigPath, "SolidworksAddin.config");

            return solidworksConfigFileName;
        }

        private string SwGetStringValue(string key, string defaultValue = null)
        {
            // This key never touches the file: reads return a fixed string, and SwSetStringValue
            // ignores writes to it.
            if (key.Equals("SupportWS"))
            {
                return "ex";
            }

            // A map lets the configuration API load an arbitrary file path instead of the
            // executable's own config file.
            var configurationFileMap = new ExeConfigurationFileMap {ExeConfigFilename = GetConfigurationFileName()};

            try
            {
                var configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationFileMap,
                    ConfigurationUserLevel.None);

                var setting = configuration.AppSettings.Settings[key];
                // A missing key gives the caller's default, which is null when none is passed.
                if (setting == null)
                {
                    return defaultValue;
                }
                else
                {
                    return setting.Value;
                }
            }
            catch (Exception e)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn(e, "Failed to open '" + configurationFileMap.ExeConfigFilename + "', " +
                                      "using default value for '" + key + "'");
                // When the file cannot be opened, it is renamed with a 32-digit GUID suffix (the
                // "N" format has no hyphens). If it was the override file, the next call finds no
                // file there and falls back to the default path.
                if (File.Exists(configurationFileMap.ExeConfigFilename))
                {
                    File.Move(configurationFileMap.ExeConfigFilename,
                        configurationFileMap.ExeConfigFilename + Guid.NewGuid().ToString("N"));
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Unlike the read path, failures here are not caught, so errors from opening or saving the
        /// file reach the caller.
        /// </summary>
        private void SwSetStringValue(string key, string value)
        {

            if (key.Equals("SupportWS"))
            {
                return;
            }

            var configurationFileMap = new ExeConfigurationFileMap { ExeConfigFilename = GetConfigurationFileName() };

            var configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationFileMap,
                ConfigurationUserLevel.None);

            // Adds the entry on first write and overwrites it after that, so each key is stored at
            // most once.
            if (configuration.AppSettings.Settings[key] == null)
            {
                configuration.AppSettings.Settings.Add(key, value);
            }
            else
            {
                configuration.AppSettings.Settings[key].Value = value;
            }

            configuration.Save();

            SettingChanged?.Invoke(key);
        }

        /// <summary>
        /// Booleans are stored as "1" or "0". Any other stored text, for example "true", reads as
        /// false, and a missing key gives the default.
        /// </summary>
        private bool SwGetBooleanValue(string key, bool defaultValue = false)
        {
            string result = GetStringValue(key, null);

            //Workaround to force disable assigned addin settings in Project database because we can not clean up all customer databases
            if (key.Equals("ProgressBarIsDisabled"))
            {
                // For this key the stored value is ignored, so the getter returns true whatever
                // the file holds.
                return true;
            }

            return result == null ? defaultValue : result == "1";
        }

        private void SwSetBooleanValue(string key, bool value)
        {
            SetStringValue(key, value ? "1" : "0");
        }

        /// <summary>
        /// An absent key or text that int.TryParse rejects, such as "2.5", falls back to the
        /// default.
        /// </summary>
        private int SwGetIntegerValue(string key, int defaultValue)
        {
            string result = GetStringValue(key, null);

            if (result == null)
            {
                return defaultValue;
            }

            int value;
            return int.TryParse(result, out value) ? value : defaultValue;
        }

        /// <summary>
        /// decimal.ToString and decimal.TryParse in SwGetDecimalValue both use the current culture,
        /// so the same culture is needed to read back what was written.
        /// </summary>
        private void SwSetDecimalValue(string key, decimal value)
        {
            SetStringValue(key, value.ToString());
        }

        private decimal SwGetDecimalValue(string key, decimal defaultValue)
        {
            string result = GetStringValue(key, null);

            if (result == null)
            {
                return defaultValue;
            }

            decimal value;
            return decimal.TryParse(result, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Takes a decimal, so the int from SwHeightUnitType converts implicitly. A value of 2 is
        /// written as "2", which SwGetIntegerValue parses back to 2.
        /// </summary>
        private void SwSetIntegerValue(string key, decimal value)
        {
            SetStringValue(key, value.ToString());
        }

        #region IApplicationSpecific

        public bool SupportsApplication(HostingApplicationType application)
        {
            return application == HostingApplicationType.SolidWorks;
        }

        public string GetStringValue(string key, string defaultValue = null)
        {
            return SwGetStringValue(key, defaultValue);
        }

        public void SetStringValue(string key, string value)
        {
            SwSetStringValue(key, value);
        }

        public bool GetBooleanValue(string key, bool defaultValue = false)
        {
            return SwGetBooleanValue(key, defaultValue);
        }

        public void SetBooleanValue(string key, bool value)
        {
            SwSetBooleanValue(key, value);
        }

        /// <summary>
        /// The as cast gives a null CurrentDesign when the design is not a SwBoardDesignData, and
        /// no error is raised.
        /// </summary>
        public object ApplicationSpecificDesignDataConfiguration(ProjectData project, bool localFilesTestMode,
            IDesignData currentDesign)
        {
            return SwApplicationSpecificDesignDataConfiguration(project, localFilesTestMode, currentDesign as SwBoardDesignData);
        }

        /// <summary>
        /// This can only switch copper collaboration off. A denied feature writes false to the file
        /// and raises SettingChanged, while an allowed feature leaves the stored value as it is.
        /// </summary>
        public void UpdateSettingsByAllowedFeatures(IServerConnectionService serverConnectionService)
        {
            if (!serverConnectionService.IsFeatureAllowed("Melnotro_AFS_MCAD_AdvancedGeometry"))
            {
                EnableCopperCollaboration = false;
            }
        }

        #endregion IApplicationSpecific

        #region SwSettingselneTra


        public bool MoveHolesWithComponent
        {
            get => SwMoveHolesWithComponent;
            set => SwMoveHolesWithComponent = value;
        }

        public string PartsLibraryFolderPath
        {
            get => SwPartsLibraryFolderPath;
            set => SwPartsLibraryFolderPath = value;
        }

        public bool EnableCopperCollaboration
        {
            get => SwEnableCopperCollaboration;
            set => SwEnableCopperCollaboration = value;
        }

        public bool EnableViasCollaboration
        {
            get => SwEnableViasCollaboration;
            set => SwEnableViasCollaboration = value;
        }

        public decimal MaxFreePadRecognizeSize
        {
            get => SwMaxFreePadRecognizeSize;
            set => SwMaxFreePadRecognizeSize = value;
        }

        public string UpdateVersionToIgnore
        {
            get => SwUpdateVersionToIgnore;
            set => SwUpdateVersionToIgnore = value;
        }

        /// <summary>
        /// Treats the stored size as millimetres and converts it to board coordinates. With no
        /// stored value, 400 mm is converted.
        /// </summary>
        public decimal MaxFreePadRecognizeSizeInCoord
        {
            get { return (decimal)measurementUnitselneTra.UnitToCoord(BoardUnitType.Millimeter, (double)MaxFreePadRecognizeSize); }
        }

        /// <summary>
        /// Unlike the other settings, this one is kept only in memory: it starts at 0 and is not
        /// written to the configuration file.
        /// </summary>
        public int HolesSizeUnitType { get; set; }

        public decimal IgnoreComponentsSmallerThanHeight
        {
            get => SwIgnoreComponentsSmallerThanHeight;
            set => SwIgnoreComponentsSmallerThanHeight = value;
        }
        public int HeightUnitType
        {
            get => SwHeightUnitType;
            set => SwHeightUnitType = value;
        }
        public bool EnableFlatFolderStructure
        {
            get => SwEnableFlatFolderStructure;
            set => SwEnableFlatFolderStructure = value;
        }

        /// <summary>
        /// The detection flags are set on the given policy even when no project is open.
        /// Locked-state detection is set to true in every case.
        /// </summary>
        public void ApplyOnDCP(IDesignChangesPolicy dcp)
        {
            dcp.DetectCopperChanges = EnableCopperCollaboration;
            dcp.DetectViasChanges = EnableViasCollaboration;
            dcp.DetectComponentLockedStateChange = true;

            var assembly = hostingService?.GetCurrentAssembly();
            // The assembly is changed only when both a current project and a current assembly
            // exist. Null services also skip this step through the null-conditional operators.
            if (projectService?.CurrentProject != null && assembly != null)
            {
                // Each suppression flag is the inverse of its collaboration flag. With copper
                // collaboration off, the true copper layers are suppressed and board thickness
                // includes solder.
                assembly.SetSuppressionForTrueCopperLayers(!EnableCopperCollaboration, userActionselneTra, "");
                assembly.SetSuppressionForViasCuts(!EnableViasCollaboration);
                assembly.ApplyBoardThicknessIncludesSolder(!EnableCopperCollaboration);
            }
        }

        /// <summary>
        /// Updates the injected policy directly and then persists the flag. Because the flag is
        /// saved, SettingChanged is raised for "EnableCopperCollaboration".
        /// </summary>
        public void TurnOnCopperCollaboration()
        {
            designChangesPolicy.DetectCopperChanges = true;
            EnableCopperCollaboration = true;
        }

        /// <summary>
        /// Works the same way as TurnOnCopperCollaboration, using the vias detection flag and the
        /// "EnableViasCollaboration" key.
        /// </summary>
        public void TurnOnViasCollaboration()
        {
            designChangesPolicy.DetectViasChanges = true;
            EnableViasCollaboration = true;
        }
        #endregion  SwSettingselneTra

        #region Properties
        /// <summary>
        /// This property and the ones after it map each setting to its key and default. Every read
        /// or write goes to the configuration file, with no value cached in memory.
        /// </summary>
        private string SwPartsLibraryFolderPath
        {
            get { return GetStringValue("SolidWorksPartsLibraryFolderPath"); }
            set { SetStringValue("SolidWorksPartsLibraryFolderPath", value); }
        }

        private string SwUpdateVersionToIgnore
        {
            get { return GetStringValue("SwUpdateVersionToIgnore"); }
            set { SetStringValue("SwUpdateVersionToIgnore", value); }
        }

        private bool SwMoveHolesWithComponent
        {
            // With no stored value, holes move with the component.
            get { return GetBooleanValue("MoveHolesWithComponent", true); }
            set { SetBooleanValue("MoveHolesWithComponent", value); }
        }

        private bool SwEnableCopperCollaboration
        {
            get { return GetBooleanValue("EnableCopperCollaboration", false); }
            set { SetBooleanValue("EnableCopperCollaboration", value); }
        }

        private bool SwEnableViasCollaboration
        {
            get { return GetBooleanValue("EnableViasCollaboration", false); }
            set { SetBooleanValue("EnableViasCollaboration", value); }
        }

        private decimal SwMaxFreePadRecognizeSize
        {
            get { return SwGetDecimalValue("MaxFreePadRecognizeSize", 400); }
            set { SwSetDecimalValue("MaxFreePadRecognizeSize", value); }
        }

        private decimal SwIgnoreComponentsSmallerThanHeight
        {
            // The default of 0 is returned when the key is missing or its value is not a valid
            // decimal.
            get { return SwGetDecimalValue("IgnoreComponentsSmallerThanHeight", 0); }
            set { SwSetDecimalValue("IgnoreComponentsSmallerThanHeight", value); }
        }

        private int SwHeightUnitType
        {
            // Written through SwSetIntegerValue, so the integer is widened to decimal before it is
            // converted to text.
            get { return SwGetIntegerValue("HeightUnitType", 0); }
            set { SwSetIntegerValue("HeightUnitType", value); }
        }

        private bool SwEnableFlatFolderStructure
        {
            get { return GetBooleanValue("SwEnableFlatFolderStructure", false); }
            set { SetBooleanValue("SwEnableFlatFolderStructure", value); }
        }
        #endregion
    }
}
