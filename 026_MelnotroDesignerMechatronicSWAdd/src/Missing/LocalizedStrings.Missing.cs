// Missing part of the add-in's strings: keys the code reads that the generated LocalizedStrings.Designer.cs
// does not hold; their texts are in Properties/LocalizedStrings.resx with the others.
namespace Melnotro.Designer.Mechatronic.SWAddIn.Properties
{
    internal partial class LocalizedStrings
    {
        internal static string ErrorNoBoardOutlineWasFound => ResourceManager.GetString("ErrorNoBoardOutlineWasFound", resourceCulture);

        internal static string WarningHarnessDesignEmbed3DModel => ResourceManager.GetString("WarningHarnessDesignEmbed3DModel", resourceCulture);
    }
}
