using System;
using RenvoNex.Outlook;

/// <summary>
/// Turns a folder string into an Exchange folder id: a distinguished folder name, or a
/// length-prefixed id plus change key.
/// </summary>
internal static class FolderIdParser
{
    internal static BaseFolderIdType ParseFolderId(String folderUri)
    {
        if (String.IsNullOrEmpty(folderUri))
        {
            throw new ArgumentException("folder should be specified");
        }

        // All spaces are removed before any matching, so "Sent Items" is matched as "sentitems".
        folderUri = folderUri.Replace(" ", "");
        if (folderUri.ToLower().Equals("root"))
        {
            DistinguishedFolderIdType df = new DistinguishedFolderIdType();
            df.Id = DistinguishedFolderIdNameType.msgfolderroot;
            return df;
        }
        // IsDefined is case-sensitive, so only lower-case enum names pass this check; Parse then
        // ignores case.
        if (Enum.IsDefined(typeof(DistinguishedFolderIdNameType), folderUri.ToLower()))
        {
            DistinguishedFolderIdType df = new DistinguishedFolderIdType();
            df.Id = (DistinguishedFolderIdNameType)Enum.Parse(typeof(DistinguishedFolderIdNameType),
                folderUri, true);
            return df;
        }
        else
        {
            FolderIdType folder = new FolderIdType();
            // Form is "<id length>:<id><change key>". For example "3:abcXYZ" gives Id "abc" and
            // ChangeKey "XYZ".
            int index = folderUri.IndexOf(':');
            if (index < 0)
                throw new ArgumentException("invalid folder uri");
            int length;
            if (!int.TryParse(folderUri.Substring(0, index), out length))
            {
                throw new ArgumentException("invalid folder uri");
            }
            // Substring throws ArgumentOutOfRangeException when the length is negative or longer
            // than the text after the colon.
            folder.Id = folderUri.Substring(index + 1, length);
            folder.ChangeKey = folderUri.Substring(index + 1 + length);
            return folder;
        }
    }
}
