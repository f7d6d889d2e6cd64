/*
 * Decides where an assembly's electronic-part files live: either a subfolder named after the
 * assembly plus "-EDM", or the assembly folder itself. On an initial pull the flat-structure
 * setting decides. Later pulls inspect the disk instead.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn.Design
{
    using System;
    using System.IO;
    using System.Linq;

    public static class FileSystemDesingUtils
    {
        public const string SuffixEDM = "-EDM";
        public static bool IsDesingFolderFlatStructure(string designFolder, string edmFolderName)
        {
            try
            {
                // Flat means no immediate subfolder has the EDM name, compared case-insensitively;
                // "Board-edm" makes "Board" non-flat.
                return !Directory.GetDirectories(designFolder).Select(d => Path.GetFileName(d)).Any(d => d.Equals(edmFolderName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Error(ex, "Can not determine flat structure");
            }
            // Any failure, such as a missing folder, logs and yields false, so the caller then
            // uses the subfolder path.
            return false;
        }

        public static string GetElectronicPartsSubfolderName(string assemblyFolder, string assemblyName, bool isFlatFolderStuctureEnabled, bool isInitialPull)
        {
            // For an assembly named "Board" this gives "Board-EDM".
            var edmFolderName = assemblyName + FileSystemDesingUtils.SuffixEDM;
            if (isInitialPull)
            {
                if (!isFlatFolderStuctureEnabled)
                {
                    return Path.Combine(assemblyFolder, edmFolderName);
                }
                return assemblyFolder;
            }
            else
            {
                if (!FileSystemDesingUtils.IsDesingFolderFlatStructure(assemblyFolder, edmFolderName))
                {
                    return Path.Combine(assemblyFolder, edmFolderName);
                }
                return assemblyFolder;
            }
        }
    }
}
