/*
 * Declares the permission model for the conjoint simulator. SimulatorPermission names each
 * controllable feature, PermissionLevel names the settings a feature may take, and
 * ISimulatorPermissions lets callers read a permission's current level and the levels it may be
 * given. The Description attribute on every enum member supplies its human-readable text. Many
 * features come as a pair: one member shows or hides a button, and another governs viewing or
 * editing the content behind it.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
    /// <summary>
    /// A read-only view. The indexer returns the level in force for a permission, GetAllowedLevels
    /// returns the choices it may take, and FixedPermissions lists those whose choice list holds a
    /// single value, so no alternative can be picked for them.
    /// </summary>
    public interface ISimulatorPermissions
    {
        /// <summary>
        /// Gets the list of permissions with only one allowed value.
        /// </summary>
        IEnumerable<SimulatorPermission> FixedPermissions { get; }

        /// <summary>
        /// Gets the permission level for the specified permission.
        /// </summary>
        /// <param name="permission">The permission.</param>
        /// <returns>The permission level.</returns>
        PermissionLevel this[SimulatorPermission permission] { get; }

        /// <summary>
        /// Gets the allowed values for the specified permission.
        /// </summary>
        /// <param name="permission">The permission.</param>
        /// <returns>The allowed values.</returns>
        IEnumerable<PermissionLevel> GetAllowedLevels(SimulatorPermission permission);
    }

    /// <summary>
    /// Members have no explicit values, so they are numbered from 0 in declaration order. Inserting
    /// or reordering a member renumbers every later one, which matters wherever the numeric value
    /// is stored or compared.
    /// </summary>
    public enum SimulatorPermission
    {
        [Description("Show/hide the Project Data tab on the File menu")]
        ProjectDataMenuItem,
        [Description("View/edit the Project Data tab on the File menu")]
        ProjectData,
        [Description("Ability to create new projects")]
        NewProject,
        [Description("Ability to add or duplicate scenarios")]
        AddDuplicateScenario,
        [Description("Ability to rename scenarios")]
        RenameScenario,
        [Description("Ability to select utility run")]
        UtilityRun,
        [Description("Show/hide attribute information button")]
        AttributeInfoButton,
        [Description("View/edit attribute information")]
        AttributeInfo,
        [Description("Show/hide conditional price information button")]
        ConditionalPriceButton,
        [Description("View/edit conditional price information")]
        ConditionalPrice,
        [Description("Show/hide prohibition information")]
        ProhibitionsButton,
        [Description("View/edit prohibition information")]
        Prohibitions,
        [Description("View utility report")]
        UtilityReport,
        [Description("Create Excel report")]
        ExcelReport,
        [Description("Create PowerPoint report")]
        PowerPointReport,
        [Description("Create client simulators")]
        ClientSimulations,
        [Description("View/edit the simulation method")]
        SimulationMethod,
        [Description("Show/hide the simulation method settings button")]
        SimulationMethodSettings,
        [Description("View/edit the range behavior")]
        RangeBehavior,
        [Description("Show/hide the range behavior settings button")]
        RangeBehaviorSettings,
        [Description("View/edit whether to include the none option")]
        NoneOption,
        [Description("View/edit segments")]
        Segments,
        [Description("View/edit respondent weighting")]
        Weighting,
        [Description("View/edit product availability and its settings")]
        ProductAvailability,
        [Description("View/edit product awareness and its settings")]
        ProductAwareness,
        [Description("View/edit share adjustment and its settings")]
        ShareAdjustment,
        [Description("Show/hide exponent button")]
        ExponentButton,
        [Description("View/edit exponent settings")]
        Exponent,
        [Description("View/edit including individual results")]
        IndividualResults,
        [Description("Show/hide netted shares button")]
        NettedSharesButton,
        [Description("View/edit netted shares")]
        NettedShares,
        [Description("View/edit precision")]
        Precision
    }

    /// <summary>
    /// By their descriptions, the six levels form three pairs: Full/Read-only, Hide/Show and
    /// Yes/No. As in SimulatorPermission, values are numbered from 0 in declaration order.
    /// </summary>
    public enum PermissionLevel
    {
        [Description("Full")]
        Full,
        [Description("Read-only")]
        ReadOnly,
        [Description("Hide")]
        Hide,
        [Description("Show")]
        Show,
        [Description("Yes")]
        Yes,
        [Description("No")]
        No
    }
}
