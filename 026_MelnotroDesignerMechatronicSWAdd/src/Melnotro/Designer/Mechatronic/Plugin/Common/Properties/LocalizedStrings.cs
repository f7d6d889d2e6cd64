// Missing part of the program (Melnotro.Designer.Mechatronic.Plugin.Common.Properties): the shared UI strings the
// add-in reads, kept in Plugin.Common.LocalizedStrings.resx beside this file.
using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System.Globalization;
using System.Resources;

namespace Melnotro.Designer.Mechatronic.Plugin.Common.Properties
{
    public static class LocalizedStrings
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings", typeof(LocalizedStrings).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string BoardTypeChanged => ResourceManager.GetString("BoardTypeChanged", Culture);

        public static string ErrorNoBoardOutlineWasFound => ResourceManager.GetString("ErrorNoBoardOutlineWasFound", Culture);

        public static string WarningHarnessDesignEmbed3DModel => ResourceManager.GetString("WarningHarnessDesignEmbed3DModel", Culture);

        public static string Component_0_located_out_of_board_in_negative_coordinates => ResourceManager.GetString("Component_0_located_out_of_board_in_negative_coordinates", Culture);

        public static string Creating_holes_cutouts_for_RF_requires_manual_acions => ResourceManager.GetString("Creating_holes_cutouts_for_RF_requires_manual_acions", Culture);

        public static string Enclosure_cant_be_resolved_0_ => ResourceManager.GetString("Enclosure_cant_be_resolved_0_", Culture);

        public static string Mechanical_entity_cant_be_resolved_0 => ResourceManager.GetString("Mechanical_entity_cant_be_resolved_0", Culture);

        public static string MessageActiveProjectPartsForEnclosureCannotBeSelected => ResourceManager.GetString("MessageActiveProjectPartsForEnclosureCannotBeSelected", Culture);

        public static string MessageCannotFindActiveDocument => ResourceManager.GetString("MessageCannotFindActiveDocument", Culture);

        public static string MessageCurrentDocumentIsPCBAssemblyCannotAddToEnclosure => ResourceManager.GetString("MessageCurrentDocumentIsPCBAssemblyCannotAddToEnclosure", Culture);

        public static string MessageEnclosureWasUpdatedForMultiboard => ResourceManager.GetString("MessageEnclosureWasUpdatedForMultiboard", Culture);

        public static string MessageEnclosureWasUpdatedForPcb => ResourceManager.GetString("MessageEnclosureWasUpdatedForPcb", Culture);

        public static string MessageModelWasNotProperlyImported => ResourceManager.GetString("MessageModelWasNotProperlyImported", Culture);

        public static string MessageModelWasNotProperlyImportedWhileReplacing => ResourceManager.GetString("MessageModelWasNotProperlyImportedWhileReplacing", Culture);

        public static string MessagePartsForEnclosureWereNotSelected => ResourceManager.GetString("MessagePartsForEnclosureWereNotSelected", Culture);

        public static string MessageThereIsNoActivePCB => ResourceManager.GetString("MessageThereIsNoActivePCB", Culture);

        public static string MessageUnableCreateOrUpdateBoardOriginPlanes => ResourceManager.GetString("MessageUnableCreateOrUpdateBoardOriginPlanes", Culture);

        public static string OptionIsNotAllowedByLicense => ResourceManager.GetString("OptionIsNotAllowedByLicense", Culture);

        public static string Part__0_not_sent_to_ecad_because_no_physical_geometry => ResourceManager.GetString("Part__0_not_sent_to_ecad_because_no_physical_geometry", Culture);

        public static string This_functionality_is_not_supported_for_rigid_flex => ResourceManager.GetString("This_functionality_is_not_supported_for_rigid_flex", Culture);

        public static string TransferEcadFreeBodyIsNotSupported => ResourceManager.GetString("TransferEcadFreeBodyIsNotSupported", Culture);

        public static string Unable_create_or_update_placement_plane_0_ => ResourceManager.GetString("Unable_create_or_update_placement_plane_0_", Culture);

        public static string Unable_download_3d_model => ResourceManager.GetString("Unable_download_3d_model", Culture);

        public static string WarningCopperAndViasArePeresetButSettignsIsOff => ResourceManager.GetString("WarningCopperAndViasArePeresetButSettignsIsOff", Culture);

        public static string WarningCopperIsPresentButSettingsIsOff => ResourceManager.GetString("WarningCopperIsPresentButSettingsIsOff", Culture);

        public static string WarningPcbDoesNotCorrespondToMbProject => ResourceManager.GetString("WarningPcbDoesNotCorrespondToMbProject", Culture);

        public static string WarningViasIArePresentButSettingsIsOff => ResourceManager.GetString("WarningViasIArePresentButSettingsIsOff", Culture);

        public static string Warning_unable_read_hidden_components => ResourceManager.GetString("Warning_unable_read_hidden_components", Culture);
    }
}
