/*
 * Locates vault files through the Windows registry and the vault COM API. Registry lookups under
 * the local machine key list each registered vault with its local root folder, and IsFileInPdmRoot
 * uses those roots to map a local file path to a vault name and relative path. The two vault
 * accessors each check that the vault is registered and log in automatically. They then walk the
 * relative path folder by folder from the vault root and return either the file's local path, or
 * its local date and size. Every failure is logged and yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using NLog;
using EdmLib;
using Microsoft.Win32;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwPDMUtils
    {
        public static bool HasEdmVaultLibrary()
        {
            // Only the presence of the type library registration key is checked; its contents are
            // not read.
            using (var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Interface\{11AD8C69-12EA-4C9D-B20B-8C6D43B735AC}\TypeLib"))
            {
                if (key != null)
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetPdmVaultRoot(string vaultName)
        {
            // Returns the vault's ShellRoot value; null when the key is missing or the value is
            // not a string.
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SolidWorks\Applications\PDMWorks Enterprise\Databases\" + vaultName))
            {
                if (key != null)
                {
                    return key.GetValue("ShellRoot") as string;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets collection of tuples where item1 is vault name and item2 vault location path.
        /// </summary>
        /// <returns></returns>
        public static List<Tuple<string, string>> GetPdmVaultRoots()
        {
            // Vaults whose ShellRoot is missing or empty are skipped; the list is empty when the
            // base key does not exist.
            List<Tuple<string, string>> vaults = new List<Tuple<string, string>>();
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\SolidWorks\Applications\PDMWorks Enterprise\Databases\"))
            {
                if (key != null)
                {
                    foreach(var subKeyName in key.GetSubKeyNames())
                    {
                        using (var subKey = key.OpenSubKey(subKeyName))
                        {
                            if (subKey != null)
                            {
                                string path = subKey.GetValue("ShellRoot") as string;
                                if (!string.IsNullOrEmpty(path))
                                {
                                    vaults.Add(new Tuple<string, string>(subKeyName, path));
                                }
                                
                            }
                        }
                    }
                    
                    
                }
            }
            return vaults;
        }

        public static bool IsFileInPdmRoot(string filepath, out string vaultname, out string reltiveVaultPath)
        {
            // The out values are empty unless a match is found. Without the type library
            // registration no roots are checked and the result is false.
            vaultname = string.Empty;
            reltiveVaultPath = string.Empty;
            if (HasEdmVaultLibrary())
            {
                var pdmRoots = GetPdmVaultRoots();
                foreach (var pdmRoot in pdmRoots)
                {
                    // The first root containing the file wins. If none matches, the relative path
                    // holds whatever the last IsSubPathOf call left in it.
                    if (StringUtilities.IsSubPathOf(filepath, pdmRoot.Item2, out reltiveVaultPath))
                    {
                        // Separators are trimmed at both ends, so a relative result of \A\b.sldasm
                        // becomes A\b.sldasm.
                        reltiveVaultPath = reltiveVaultPath.Trim(Path.DirectorySeparatorChar);
                        vaultname = pdmRoot.Item1;
                        return true;
                    }
                }
            }
            return false;
        }

        public static string GetEdmVaultFile(string vaultName, string path)
        {
            using (var scope = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                // Registration is checked before any COM object is created, so an unknown vault
                // name costs only a registry read.
                if (GetPdmVaultRoot(vaultName) == null)
                {
                    scope.Debug($"Vault '{vaultName}' is not registered");
                    return null;
                }

                try
                {
                    // this class supports all vault types
                    EdmVault5 vault5 = (EdmVault5)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("AE784C6C-0155-11D3-B24B-0000F879F93B")));

                    vault5.LoginAuto(vaultName, 0);
                    // Login failure is detected through IsLoggedIn rather than an exception, and
                    // it returns null with a debug message.
                    if (!vault5.IsLoggedIn)
                    {
                        scope.Debug($"Vault '{vaultName}' is not logedin");
                        return null;
                    }

                    // Every segment but the last is a folder name walked from the root, and the
                    // last is the file name. Example: Boards\Main\pcb.sldasm walks Boards, then
                    // Main, then looks up pcb.sldasm. A path without backslashes looks up the file
                    // directly in the root folder.
                    var pathSegments = path.Split('\\');

                    IEdmFolder5 edmFolder5 = vault5.RootFolder;
                    foreach (string subDir in pathSegments.Take(pathSegments.Length - 1))
                    {

                        var nextSubDir = edmFolder5.GetSubFolder(subDir);
                        if (nextSubDir == null)
                        {
                            scope.Debug($"Path '{path}' cannot be found in vault {vaultName}");
                            return null;
                        }
                        edmFolder5 = nextSubDir;
                    }

                    if (edmFolder5 != null)
                    {
                        IEdmFile5 theFile = edmFolder5.GetFile(pathSegments.Last());
                        if (theFile == null)
                        {
                            scope.Debug($"Path '{path}' cannot be found in vault {vaultName}. File not exist in the folder.");
                            return null;
                        }

                        if (!theFile.IsLocked)//If is not locked do refresh.
                        {
                            theFile.Refresh();
                        }

                        // The local path is resolved in the context of the folder the file was
                        // found in, identified by its ID.
                        return theFile.GetLocalPath(edmFolder5.ID);
                    }
                    else
                    {
                        scope.Debug($"Path '{path}' cannot be found in vault {vaultName}");
                        return null;
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including failure to create the vault object, is logged with
                    // the path and vault name and turns into null.
                    MechatronicAddin.ErrorHandlingService.Logger.Error(e, $"Failed to get the file '{path}' from the vault '{vaultName}' due to: {e.Message}");
                    return null;
                }
            }
        }

        public static string GetEdmVaultFileLatWriteTime(string vaultName, string path, out string size)
        {
            // The size stays empty unless the file is found and both local values are read.
            size = "";
            using (var scope = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                if (GetPdmVaultRoot(vaultName) == null)
                {
                    scope.Debug($"Vault '{vaultName}' is not registered");
                    return null;
                }

                try
                {
                    // this class supports all vault types
                    EdmVault5 vault5 = (EdmVault5)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("AE784C6C-0155-11D3-B24B-0000F879F93B")));

                    vault5.LoginAuto(vaultName, 0);
                    if (!vault5.IsLoggedIn)
                    {
                        scope.Debug($"Vault '{vaultName}' is not logedin");
                        return null;
                    }

                    var pathSegments = path.Split('\\');

                    IEdmFolder5 edmFolder5 = vault5.RootFolder;
                    foreach (string subDir in pathSegments.Take(pathSegments.Length - 1))
                    {

                        var nextSubDir = edmFolder5.GetSubFolder(subDir);
                        if (nextSubDir == null)
                        {
                            scope.Debug($"Path '{path}' cannot be found in vault {vaultName}");
                            return null;
                        }
                        edmFolder5 = nextSubDir;
                    }

                    if (edmFolder5 != null)
                    {
                        IEdmFile5 theFile = edmFolder5.GetFile(pathSegments.Last());
                        if (theFile == null)
                        {
                            scope.Debug($"Path '{path}' cannot be found in vault {vaultName}. File not exist in the folder.");
                            return null;
                        }

                        // The folder ID is passed boxed and by reference. It is set again before
                        // the second call because the first call may change the boxed value.
                        object folderId = edmFolder5.ID;
                        size = theFile.GetLocalFileSize(ref folderId).ToString();
                        folderId = edmFolder5.ID;

                        // The local file date is returned as text through ToString, not as a date
                        // value.
                        return theFile.GetLocalFileDate(ref folderId).ToString();
                    }
                    else
                    {
                        scope.Debug($"Path '{path}' cannot be found in vault {vaultName}");
                        return null;
                    }
                }
                catch (Exception e)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Error(e, $"Failed to get the file '{path}' from the vault '{vaultName}' due to: {e.Message}");
                    return null;
                }
            }
        }

    }
}
