using System.Collections.Generic;
using RenvoNex.Outlook;

// Written from its callers (OutlookMessage2.LoadAttachments / DeleteFile) on this rendering's compound file
// classes, as its twin AttachmentStorage2 (the other rendering, on StructuredStorageFile) does the same two jobs:
// take the attachment storages out of a .msg file and write the file back without them.
internal static class MsgFileHelper
{
    /// <summary>
    /// Reads every "__attach_" storage of the file as an attachment (as MsgReader.GetAttachments does),
    /// removes those storages, rewrites the file and returns the attachments read.
    /// </summary>
    public static OutlookAttachmentCollection ReadAttachments(string path)
    {
        OutlookAttachmentCollection attachments;
        using (MsgReader reader = new MsgReader(path))
        {
            attachments = reader.GetAttachments();
        }
        // This prefix check is case-sensitive, unlike the one in SaveWithoutAttachmentVersion.
        RemoveAndSave(path, delegate(string name, object entry) { return entry is CompoundStorage && name.StartsWith("__attach_"); });
        return attachments;
    }

    /// <summary>
    /// Removes every top-level entry whose name starts with "__attach_version1" (compared without regard
    /// to case) and overwrites the same file.
    /// </summary>
    public static void SaveWithoutAttachmentVersion(string path)
    {
        RemoveAndSave(path, delegate(string name, object entry) { return string.Compare(name, 0, "__attach_version1", 0, 17, true) == 0; });
    }

    private static void RemoveAndSave(string path, System.Func<string, object, bool> remove)
    {
        CompoundDocument document = new CompoundDocument(path);
        CompoundStorage root = document.Root();
        // Names are collected first and removed in a second pass, so the key list is not changed while
        // it is being walked.
        List<string> names = new List<string>();
        foreach (object key in root.Keys)
        {
            if (remove(key.ToString(), root[key]))
                names.Add(key.ToString());
        }
        foreach (string name in names)
            root.Remove(name);
        document.Save(path);
    }
}
