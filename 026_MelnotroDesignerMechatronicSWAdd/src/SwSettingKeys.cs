/*
 * Gathers string constants used as setting keys, so code that reads or writes a setting can share
 * one constant instead of repeating the literal key text.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwSettingKeys
    {
        /// <summary>
        /// Each value is the literal key text, so changing a value changes which stored entry the
        /// key refers to.
        /// </summary>
        public const string SwPartsLibraryFolderPath = "SolidWorksPartsLibraryFolderPath";
        public const string SwMoveHolesWithComponent = "MoveHolesWithComponent";
        public const string SwEnableCopperCollaboration = "EnableCopperCollaboration";
        public const string SwEnableViasCollaboration = "EnableViasCollaboration";
        public const string SwMaxFreePadRecognizeSize = "MaxFreePadRecognizeSize";
        /// <summary>
        /// This value keeps the Sw prefix of its constant name, while the other values drop it.
        /// </summary>
        public const string SwUpdateVersionToIgnore = "SwUpdateVersionToIgnore";
        public const string SwIgnoreComponentsSmallerThanHeight = "IgnoreComponentsSmallerThanHeight";
        public const string SwHeightUnitType = "HeightUnitType";
    }
}
