/*
 * Opens a structured storage file by name, deletes attachment entries from its root and writes the
 * remaining tree back over the same file. SaveAttachments only deletes root keys that begin with
 * "__attach_version1". LoadAttachments first passes each matching "__attach_" entry to a reader
 * chosen by its name, which fills one shared OutlookMessage, and then deletes the entry. Both
 * methods collect names before removing anything, and both end by re-saving, so each call changes
 * the file on disk.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using RenvoNex.Implementation.Parsing.Outlook;
using RenvoNex.Outlook;

internal class AttachmentStorage2
{
    /// <summary>
    /// The private constructor means the type is used only through its static methods.
    /// </summary>
    private AttachmentStorage2()
    {
    }

    public static void SaveAttachments(string fileName)
    {
        var mimeReader = new StructuredStorageFile(fileName);
        var mimeEnum = mimeReader.Root.Keys.GetEnumerator();
        var atOutlookMsgSubStorage = new StringCollection();

        while (mimeEnum.MoveNext())
        {
            var current = (string)mimeEnum.Current;

            // This is a case-insensitive match on the first 17 characters, which is the literal's
            // length, so any key that starts with the literal qualifies whatever its case.
            if (string.Compare(current, 0, "__attach_version1", 0, 17, true) == 0)
            {
                atOutlookMsgSubStorage.Add(current);
            }
        }

        // Removal waits until enumeration has finished so the root is not changed while its keys
        // are being walked.
        foreach (string current in atOutlookMsgSubStorage)
        {
            mimeReader.Root.Remove(current);
        }

        // FileMode.Create truncates the existing file, so the saved tree fully replaces the one
        // that was read.
        using (var fileStream = new FileStream(fileName, FileMode.Create))
        {
            mimeReader.Save(fileStream);
        }
    }

    public static OutlookAttachmentCollection LoadAttachments(string fileName)
    {
        var mimeReader = new StructuredStorageFile(fileName);
        var attachmentStreamReader = new OutlookMessage();
        var rawAttachmentStreams = new AttachmentSet();
        var mimeEnum = mimeReader.Root.Keys.GetEnumerator();

        while (mimeEnum.MoveNext() == true)
        {
            var current = mimeEnum.Current;
            var type = mimeReader.Root[current];
            var isStreams = type is StreamStorage;
            var tmpStruct = default(AttachmentInfo);

            if (isStreams == true)
            {
                tmpStruct.Type = STGTY.Storage;
                tmpStruct.Name = current.ToString();
            }
            else
            {
                tmpStruct.Type = STGTY.Stream;
                tmpStruct.Name = current.ToString();
            }

            // Only StreamStorage entries get past this check, and the prefix test below is
            // case-sensitive, unlike the one in SaveAttachments.
            if (isStreams == false || tmpStruct.Name == null)
            {
                continue;
            }

            if (tmpStruct.Name.StartsWith("__attach_") == false)
            {
                continue;
            }

            rawAttachmentStreams.Add((DirectoryEntry2)new QualifiedNameNode(tmpStruct));
        }

        foreach (DirectoryEntry2 current in rawAttachmentStreams)
        {
            var itemReader = StreamReaderFactory.GetInstance().CreateEntryForName(current.Name);
            itemReader.Apply(attachmentStreamReader, current, mimeReader.Root);

            mimeReader.Root.Remove(current.Name);
        }

        using (var fileStream = new FileStream(fileName, FileMode.Create))
        {
            mimeReader.Save(fileStream);
        }

        // Holds whatever each Apply call above added to the shared OutlookMessage.
        return attachmentStreamReader.Attachments;
    }
}
