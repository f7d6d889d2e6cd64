/*
 * Gathers an attachment's child entries into one MsgAttachment, fills in file-name properties when
 * the attachment embeds a message, and hands the result to the writer only if it holds any
 * records. LoadEntries resolves and loads each child first, then calls WriteFileName, which reads
 * the embedded message's subject or the display name. GetShortFileName supplies an 8.3-style short
 * name.
 */
using System;
using System.Text;

/// <summary>
/// Attachment reader/writer class.
/// </summary>
internal class NameIdEntry : EntryBase2
{
    #region constructor
    public NameIdEntry()
    {
    }
    #endregion

    #region public properties
    public override string Name()
    {
        return "AttachmentImpl";
    }

    public override long Size()
    {
        return 9223372036854774805L;
    }
    #endregion

    #region internal static methods
    internal static void WriteFileName(OutlookAttachment attachment)
    {
        if (attachment.GetEmbeddedObject() == null)
        {
            return;
        }

        if (!attachment.GetEmbeddedObject().IsMessage())
        {
            return;
        }

        string fileExt = ".msg";
        PropertyItem nameItem = attachment.GetEmbeddedObject().GetProperties().GetItem(Constants.SubjectA);
        bool isUnicode = false;

        // If the ASCII subject is missing, the Unicode subject is tried and isUnicode is set even
        // when that lookup also fails, so the Unicode tags and encoding are used from here on.
        if (nameItem == null)
        {
            nameItem = attachment.GetEmbeddedObject().GetProperties().GetItem(Constants.SubjectW);
            isUnicode = true;
        }

        Encoding enc = Encoding.ASCII;
        long tag0 = Constants.AttachLongFilenameA;
        long tag1 = Constants.AttachFilenameA;
        long tag2 = Constants.AttachExtensionA;

        if (isUnicode)
        {
            enc = Encoding.Unicode;
            tag0 = Constants.AttachLongFilenameW;
            tag1 = Constants.AttachFilenameW;
            tag2 = Constants.AttachExtensionW;
        }

        if (nameItem != null && !string.IsNullOrEmpty(nameItem.ReadString()))
        {
            // The embedded message's code page is adopted only while the attachment still has 0,
            // so a code page already set by LoadEntries is kept.
            if (attachment.GetEmbeddedObject().GetProperties().Contains(Constants.MessageCodePage)
                && attachment.currentCodePage == 0)
            {
                attachment.currentCodePage = attachment.GetEmbeddedObject().GetProperties().GetItem(Constants.MessageCodePage).ReadInt32();
            }

            // Trim runs before the replacements, so a name such as "Re: a/b?" becomes "Re a b "
            // with a trailing space left in place.
            string savedName = nameItem.DecodeString(attachment.currentCodePage).Trim().Replace(":", string.Empty).Replace('/', ' ').Replace('*', ' ').Replace('?', ' ').Replace('"', ' ').Replace('<', ' ').Replace('>', ' ').Replace('|', ' ');
            string longFileNameFull = string.Format("{0}{1}", savedName, fileExt);
            string fileNameFull = GetShortFileName(savedName, fileExt);

            // An existing short file name is kept, while the long name and extension are always
            // overwritten.
            if (!attachment.GetRecords().Contains(tag1))
            {
                attachment.StoreRecord(new PropertyItem(tag1, enc.GetBytes(fileNameFull)), PropertyItem.DefaultTypeCode, tag1);
            }

            attachment.StoreRecord(new PropertyItem(tag0, enc.GetBytes(longFileNameFull)), PropertyItem.DefaultTypeCode, tag0);
            attachment.StoreRecord(new PropertyItem(tag2, enc.GetBytes(fileExt)), PropertyItem.DefaultTypeCode, tag2);
            return;
        }

        // Without a usable subject, the display-name tag is read at offset 1 for Unicode and 0 for
        // ASCII, and the extension is stored before that lookup.
        int multiuse = isUnicode ? 1 : 0;
        attachment.StoreRecord(new PropertyItem(tag2, enc.GetBytes(fileExt)), PropertyItem.DefaultTypeCode, tag2);

        if (!attachment.GetRecords().Contains(Constants.AttachDisplayName + multiuse))
        {
            return;
        }

        string longFileName = attachment.GetRecords().GetItem(Constants.AttachDisplayName + multiuse).ReadString();
        string longFileNameWithExt = string.Format("{0}{1}", longFileName, fileExt);

        // The null check follows string.Format, which would give just ".msg" for a null name; the
        // early return keeps that value from being stored.
        if (longFileName == null)
        {
            return;
        }

        string shortFileName = GetShortFileName(longFileName, fileExt);
        attachment.StoreRecord(new PropertyItem(tag0, enc.GetBytes(longFileNameWithExt)), PropertyItem.DefaultTypeCode, tag0);

        if (attachment.GetRecords().Contains(tag1))
        {
            return;
        }

        attachment.StoreRecord(new PropertyItem(tag1, enc.GetBytes(shortFileName)), PropertyItem.DefaultTypeCode, tag1);
    }
    #endregion

    #region protected methods
    protected override void LoadEntries(PropertyWriter2 writer, ArchiveEntry part, DocumentItemCollection attCollection, StreamStorage type)
    {
        if (attCollection == null)
        {
            return;
        }

        if (attCollection.Count <= 0)
        {
            return;
        }

        MsgAttachment attachFinal = new MsgAttachment();
        // The writer's code page becomes the attachment's starting code page, which WriteFileName
        // later uses to decode the subject.
        attachFinal.currentCodePage = ((RecordTableBase)(object)writer).CodePage;

        foreach (ArchiveEntry attach in attCollection)
        {
            // Each child is resolved by its name, and EntryBase2 children get this entry's Storage
            // before Load so they can read from the same source.
            PropertyValue entity = attachFinal.ResolveName(attach.Name());

            if (entity is EntryBase2)
            {
                EntryBase2 entry = entity as EntryBase2;
                entry.Storage = Storage;
            }

            entity.Load(attachFinal, attach, type);
        }

        // Runs only after every child is loaded, because it needs the embedded object and
        // display-name records they supply.
        WriteFileName(attachFinal);

        if (attachFinal.GetRecords().Count <= 0)
        {
            return;
        }

        writer.__n5feceb66ffc86f38d952786c(attachFinal, PropertyItem.DefaultTypeCode, Size());
    }
    #endregion

    #region public methods
    public override PropertyValue CreateEntry()
    {
        return new NameIdEntry();
    }
    #endregion

    #region private static methods
    /// <summary>
    /// Characters above 127 become 'X' and the result is uppercased before separators are removed.
    /// For example, "Quarterly report" with ".msg" becomes "QUARTERLYREPORT", 15 characters, which
    /// is cut to "QUARTE~1.MSG".
    /// </summary>
    private static string GetShortFileName(string name, string extension)
    {
        string fileName = string.Empty;

        for (int i = 0; i < name.Length; i++)
        {
            if (name[i] > 127)
            {
                fileName += 'X';
            }
            else
            {
                fileName += name[i];
            }
        }

        extension = extension.ToUpper();
        fileName = fileName.ToUpper();

        if (extension.Length > 4)
        {
            extension = extension.Substring(0, 4);
        }

        fileName = fileName.Replace(";", string.Empty).Replace(".", string.Empty).Replace("=", string.Empty).Replace(" ", string.Empty).Replace("\\", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty).Replace("+", string.Empty).Replace("-", "_");

        // A name made only of removed characters returns an empty string with no extension.
        if (fileName == string.Empty)
        {
            return string.Empty;
        }

        if (fileName.Length > 8)
        {
            return fileName.Substring(0, 6) + "~1" + extension;
        }

        return fileName + extension;
    }
    #endregion
}
