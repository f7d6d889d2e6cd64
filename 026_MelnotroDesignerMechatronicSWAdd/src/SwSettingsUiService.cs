/*
 * Shows the Solidworks settings window. It builds a SettingsViewModel from stored settings, the
 * license feature flag and the analytics and update states, then shows it modally. On OK it writes
 * the edited values back, pushes copper and via detection to the design-changes policy and raises
 * SettingsApplied. Lengths are stored in mils and shown as millimetres or inches through
 * MillsToValue and ValueToMills.
 */
using System;
using System.ComponentModel.Composition;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Plugin.Common.UI.ViewModels;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [Export(typeof(ISettingsUiService))]
    internal class SwSettingsUiService : ISettingsUiService, IApplicationSpecific
    {
        [Import]
        private ISwSettingselneTra settingselneTra;

        [Import]
        private IDesignChangesPolicy designChangesPolicy;

        [Import]
        private IServerConnectionService serverConnectionService;
        
        [Import]
        private IAnalyticselneTra analyticselneTra;

        /// <summary>
        /// Millimetres per mil: 254/10000 = 0.0254.
        /// </summary>
        private static readonly decimal FreePadConvertationKoef = 254M/10000M;	  
        
        /// <summary>
        /// The holes-size spinner step, 10 mils, shows as 0.254 mm or 0.01 in.
        /// </summary>
        private static readonly decimal FreePadIncrementInMills = 10M; 
        
        /// <summary>
        /// Always converted as metric, giving a height step of 0.254 mm.
        /// </summary>
        private static readonly decimal MinimalHeightStepInMills = 10M;

        [Import]
        private IUpdateService updateService;

        public event EventHandler<bool> SettingsApplied;

        public bool ShowSettingsUi()
        {
            // The as-cast is dereferenced just below, so the imported settings must be a
            // SwSettingselneTra.
            var solidWorksSettings = settingselneTra as SwSettingselneTra;
            // Without this feature, copper and vias show as off whatever is stored, and the copper
            // option cannot be enabled.
            bool isCopperCollaborationLicenseAllowed = serverConnectionService.IsFeatureAllowed("Melnotro_AFS_MCAD_AdvancedGeometry");
            var holesUnitTypeUsesMetric = solidWorksSettings.HolesSizeUnitType == UnitType.Metric;  
            var settingsVm = new SettingsViewModel
			{
				ShowFlatFolderStructureSettings = true, 
				FlatFolderStructure = settingselneTra.EnableFlatFolderStructure,
				BuildCopper = settingselneTra.EnableCopperCollaboration & isCopperCollaborationLicenseAllowed,
				BuildVias = settingselneTra.EnableViasCollaboration & isCopperCollaborationLicenseAllowed,
                FolderForComponents = settingselneTra.PartsLibraryFolderPath,
 
                ShowHolesSettings = true,
                MaxHolesSizeFrom = 0M,
                MaxHolesSizeStep = MillsToValue(FreePadIncrementInMills, holesUnitTypeUsesMetric),
                MaxHolesSize = MillsToValue(settingselneTra.MaxFreePadRecognizeSize, holesUnitTypeUsesMetric),
                HolesSizeUnitType = solidWorksSettings.HolesSizeUnitType,
                CanEnableCopperCollaboration = isCopperCollaborationLicenseAllowed,
                EnableAnalytics = analyticselneTra.IsEnabled,
                AutoUpdatesEnabled = updateService.IsEnabled,

                MinimalHeightStep = MillsToValue(MinimalHeightStepInMills, true), // always MM
                HeightUnitType = solidWorksSettings.HeightUnitType,
                IgnoreComponentsSmallerThanHeight = MillsToValue(solidWorksSettings.IgnoreComponentsSmallerThanHeight, (solidWorksSettings.HeightUnitType == UnitType.Metric))// show as mm or mils, same as holes size settings
                
			};

            var dialog = new SettingsWindow {SettingsViewModel = settingsVm};
 
            bool? result = dialog.ShowDialog();
            // A false or null dialog result saves nothing and returns false.
            if (result != true)
                return false;
            // Auto-updates can only be switched on here; clearing the box leaves an enabled update
            // service enabled.
            if (settingsVm.AutoUpdatesEnabled && !updateService.IsEnabled)
                updateService.IsEnabled = true;
			
            analyticselneTra.IsEnabled = settingsVm.EnableAnalytics;

            if (designChangesPolicy != null)
            {
                designChangesPolicy.DetectCopperChanges = settingsVm.BuildCopper;
                designChangesPolicy.DetectViasChanges = settingsVm.BuildVias;
            }
            // This must be computed before EnableCopperCollaboration is overwritten below. It is
            // true only when copper goes from off to on.
            var requiresReloadAllProjects = (!settingselneTra.EnableCopperCollaboration && settingsVm.BuildCopper);

            settingselneTra.PartsLibraryFolderPath = settingsVm.FolderForComponents;
            settingselneTra.EnableCopperCollaboration = settingsVm.BuildCopper;
            settingselneTra.EnableFlatFolderStructure = settingsVm.FlatFolderStructure;			
            settingselneTra.EnableViasCollaboration = settingsVm.BuildVias;
			// The conversion uses the unit picked in the dialog. Example: 0.5 in metric gives 0.5
			// / 0.0254 ≈ 19.685 mils.
			settingselneTra.MaxFreePadRecognizeSize = ValueToMills(settingsVm.MaxHolesSize, settingsVm.HolesSizeUnitType == UnitType.Metric);
            settingselneTra.HolesSizeUnitType = settingsVm.HolesSizeUnitType;


            settingselneTra.HeightUnitType = settingsVm.HeightUnitType;
            settingselneTra.IgnoreComponentsSmallerThanHeight = ValueToMills(settingsVm.IgnoreComponentsSmallerThanHeight, (settingsVm.HeightUnitType == UnitType.Metric));
           

            settingselneTra?.ApplyOnDCP(designChangesPolicy);

            // The argument tells subscribers whether all projects need reloading; the return value
            // is false in that same case.
            SettingsApplied?.Invoke(null, requiresReloadAllProjects); // refresh active projects details 

            return !requiresReloadAllProjects;

        }

        /// <summary>
        /// Imperial divides by 1000 to give inches; metric multiplies by 0.0254 to give
        /// millimetres. Example: 10 mils gives 0.01 in or 0.254 mm.
        /// </summary>
        private decimal MillsToValue(decimal mils, bool ismetric)
        {
            if (!ismetric)
                return mils / 1000;

            return FreePadConvertationKoef * mils;
        }

        /// <summary>
        /// This is the inverse of MillsToValue: 0.01 in or 0.254 mm both give 10 mils.
        /// </summary>
        private decimal ValueToMills(decimal value, bool ismetric)
        {
            if (!ismetric)
                return value * 1000;


            return value / FreePadConvertationKoef;
        }

        /// <summary>
        /// Matches only the Solidworks host type.
        /// </summary>
        public bool SupportsApplication(HostingApplicationType application)
        {
            return application == HostingApplicationType.Solidworks;
        }
    }
}
