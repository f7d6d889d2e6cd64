/*
 * Walks an Outlook storage file's folder tree depth-first, parent before children. For each folder
 * it converts every message that passes the optional filter and hands it to a mailbox writer. The
 * converter is picked by the message's class. ExportToWriter streams the whole tree into one
 * writer. ExportToPath writes one file per folder and puts each folder's subfolders in a sibling
 * directory named after the folder plus ".sbd".
 */
using System;
using RenvoNex.Outlook;
using System.IO;
using System.Runtime.CompilerServices;

internal static class FolderExporter
{
    public static void ExportToPath(PstFile personalStorage, string storagePath, MessageFilter filter)
    {
        if (personalStorage == null)
        {
            throw new ArgumentNullException("personalStorage");
        }
        if (storagePath == null)
        {
            throw new ArgumentNullException("storagePath");
        }
        ExportFolderToDirectory(personalStorage, personalStorage.RootFolder(), storagePath, filter);
    }

    public static void ExportToWriter(PstFile personalStorage, MboxWriter mboxWriter, MessageFilter filter)
    {
        if (personalStorage == null)
        {
            throw new ArgumentNullException("personalStorage");
        }
        if (mboxWriter == null)
        {
            throw new ArgumentNullException("mboxWriter");
        }
        ExportFolderTree(personalStorage, personalStorage.RootFolder(), mboxWriter, filter);
    }

    private static void ExportFolderTree(PstFile personalStorage, OutlookFolder folder, MboxWriter mboxWriter, MessageFilter filter)
    {
        // The folder's own messages go out before any subfolder's, so output order follows a
        // pre-order walk.
        ExportFolderMessages(personalStorage, folder, mboxWriter, filter);
        foreach (OutlookFolder subFolder in folder.GetSubFolders())
        {
            ExportFolderTree(personalStorage, subFolder, mboxWriter, filter);
        }
    }

    private static void ExportFolderToDirectory(PstFile personalStorage, OutlookFolder folder, string directory, MessageFilter filter)
    {
        // Recursive calls pass the ".sbd" path here, so a child directory is only created when a
        // folder actually has subfolders.
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        string path = System.IO.Path.Combine(directory, folder.Name);
        // Folder names come from the storage file. A name such as "..\x" under "C:\out" resolves
        // to "C:\x", fails this check and throws instead of writing outside the export tree.
        if (!IsInsideDirectory(directory, path))
        {
            throw new IOException("Folder name '" + folder.Name + "' does not resolve to a location inside the export directory.");
        }
        string str2 = path + ".sbd";
        // File.Create truncates any existing file of the same name, so exporting twice into one
        // directory overwrites earlier output.
        using (CompoundFileStream stream = new CompoundFileStream(File.Create(path), false))
        {
            ExportFolderMessages(personalStorage, folder, stream, filter);
        }
        foreach (OutlookFolder subFolder in folder.GetSubFolders())
        {
            ExportFolderToDirectory(personalStorage, subFolder, str2, filter);
        }
    }

    private static bool IsInsideDirectory(string directory, string path)
    {
        // A separator is appended so that "C:\out2\a" does not count as inside "C:\out" by a plain
        // prefix match.
        string baseFull = System.IO.Path.GetFullPath(directory).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
        string full = System.IO.Path.GetFullPath(path);
        // The length test rejects a path that resolves to the base directory itself, such as an
        // empty folder name. Comparison ignores case.
        return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) && full.Length > baseFull.Length;
    }

    private static void ExportFolderMessages(PstFile personalStorage, OutlookFolder folder, MboxWriter mboxWriter, MessageFilter filter)
    {
        foreach (MsgMessage entry in folder.GetMessageCollection())
        {
            OutlookMessage2 message = personalStorage.GetMessage(entry);
            if (filter != null)
            {
                // A null filter exports every message. A filter returning false skips only that
                // message.
                if (!filter(message))
                {
                    continue;
                }
            }
            MessageConverter converter = MessageClassRegistry.GetInstance().FindHandler(message.GetMessageClass());
            MailMessage2 email = converter.Convert(message);
            mboxWriter.WriteMessage(email);
        }
    }
}
