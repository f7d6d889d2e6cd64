/// <summary>
/// Turns a folder name or an encoded folder id into the reference the web service expects; any
/// input it cannot read raises ArgumentException.
/// </summary>
internal static class FolderIdParser {

    internal static ItemBaseType ParseFolderId(string folder) {
        if (string.IsNullOrEmpty(folder)) {
            throw new System.ArgumentException("folder should be specified");
        }
        // Blanks are dropped before any match, so "sent items" and "sentitems" name the same
        // folder.
        folder = folder.Replace(" ", "");
        if (folder.ToLower().Equals("root")) {
            FolderReference rootFolder = new FolderReference();
            rootFolder.Id = RenvoNex.Outlook.DistinguishedFolderIdNameType.msgfolderroot;
            return rootFolder;
        }
        // IsDefined compares case-sensitively, so the lowered text is checked here, while Parse
        // below ignores case.
        if (System.Enum.IsDefined(typeof(RenvoNex.Outlook.DistinguishedFolderIdNameType), folder.ToLower())) {
            FolderReference distinguishedFolder = new FolderReference();
            distinguishedFolder.Id = (RenvoNex.Outlook.DistinguishedFolderIdNameType)System.Enum.Parse(typeof(RenvoNex.Outlook.DistinguishedFolderIdNameType), folder, true);
            return distinguishedFolder;
        }
        // Encoded form is "<id length>:<id><change key>"; "3:abcXY" gives Id "abc" and ChangeKey
        // "XY".
        ItemId folderId = new ItemId();
        int separatorIndex = folder.IndexOf(':');
        if (separatorIndex < 0) {
            throw new System.ArgumentException("invalid folder uri");
        }
        int idLength;
        if (!int.TryParse(folder.Substring(0, separatorIndex), out idLength)) {
            throw new System.ArgumentException("invalid folder uri");
        }
        // A length longer than the text after the colon, or a negative one, makes Substring throw
        // ArgumentOutOfRangeException.
        folderId.Id = folder.Substring(separatorIndex + 1, idLength);
        folderId.ChangeKey = folder.Substring(separatorIndex + 1 + idLength);
        return folderId;
    }
}
