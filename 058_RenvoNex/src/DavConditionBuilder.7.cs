/*
 * Mirrors folder trees between a PST file and the server's folder hierarchy, in either direction.
 * EnsureFolderPath finds the PST folder that matches a server folder's path and hands it to
 * CopySubfolders. CopySubfolders can prune server subfolders, then recurses through
 * ResolveSubfolder to find or make each server counterpart. It then appends the PST messages the
 * server lacks and can prune server entries that have no PST match. CopyFolderTree goes the other
 * way: it creates PST folders as needed and adds every server entry as a MIME message. Folders are
 * paired by display name, and messages by subject plus received time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using RenvoNex;
using RenvoNex.Pop3;
using RenvoNex.Smtp;
using RenvoNex.IMap;
using RenvoNex.Outlook;

internal sealed partial class DavConditionBuilder : ServiceClientBase
{
    private void EnsureFolderPath(PstFile pst, DavFolder destinationFolder, FolderSink flags)
    {
        if (pst == null)
            throw new ArgumentNullException("pst");

        // Collects display names from the target upward, leaving out the topmost ancestor (the one
        // whose parent name is empty), so the names are relative to the PST root. For Inbox under
        // a parentless Top, path ends as [Inbox].
        StringCollection path = new StringCollection();
        path.Add(destinationFolder.DisplayName());
        DavFolder current = destinationFolder;

        while (!string.IsNullOrEmpty(current.ParentName()))
        {
            current = GetFolderInfo2(current.ParentName());
            if (!string.IsNullOrEmpty(current.ParentName()))
                path.Add(current.DisplayName());
        }

        OutlookFolder parent = pst.RootFolder();

        // Walks the names from outermost to innermost. If any level is missing from the PST,
        // nothing is copied and the method returns without error.
        for (int i = path.Count - 1; i >= 0; i--)
        {
            parent = parent.GetSubFolder(path[i]);
            if (parent == null)
                return;
        }

        // Passing false means the located folder's PST subfolders are recursed into only when
        // IncludeFolders is set.
        CopySubfolders(pst, parent, destinationFolder, flags, false);
    }

    private void ResolveSubfolder(PstFile pst, OutlookFolder pstOutlookFolder, string destinationFolderName, FolderSink flags)
    {
        if (pst == null)
            throw new ArgumentNullException("pst");

        if (pstOutlookFolder == null)
            throw new ArgumentNullException("pstOutlookFolder");

        DavFolder destinationFolder = null;

        // Looks under destinationFolderName for a server folder named after the PST folder. If it
        // is absent, SetProperty is called and the lookup repeated, so destinationFolder is
        // whatever the second lookup yields.
        if (!TryGetFolder(destinationFolderName, pstOutlookFolder.Name, out destinationFolder))
        {
            SetProperty(destinationFolderName, pstOutlookFolder.Name);
            TryGetFolder(destinationFolderName, pstOutlookFolder.Name, out destinationFolder);
        }

        // Passing true makes every level below the first recurse whether or not IncludeFolders is
        // set.
        CopySubfolders(pst, pstOutlookFolder, destinationFolder, flags, true);
    }

    private void CopySubfolders(PstFile pst, OutlookFolder pstOutlookFolder, DavFolder destinationFolder, FolderSink flags, bool copyCurrentFolder)
    {
        if (pst == null)
            throw new ArgumentNullException("pst");

        if (pstOutlookFolder == null)
            throw new ArgumentNullException("pstOutlookFolder");

        OutlookFolderCollection sourceFolders = pstOutlookFolder.GetSubFolders();

        // With RemoveFolders, server subfolders that have no same-named PST subfolder are purged
        // before any copying.
        if (flags.HasFlag(FolderSink.RemoveFolders))
        {
            FolderList destinationFolders = CreateMessage(destinationFolder.Href());
            MatchFolderNames(sourceFolders, destinationFolders);
        }

        if (copyCurrentFolder || flags.HasFlag(FolderSink.IncludeFolders))
        {
            using (IEnumerator<OutlookFolder> subFolders = sourceFolders.GetEnumerator())
            {
                while (subFolders.MoveNext())
                    ResolveSubfolder(pst, subFolders.Current, destinationFolder.Href(), flags);
            }
        }

        // The server entry list is fetched once and used both for the presence check and for the
        // RemoveMessages pass below.
        CalendarComponentCollection messagesToCopy = pstOutlookFolder.GetItemRecords();
        EntityCollectionBase destinationEntries = OpenWithDefaults(destinationFolder.Href());

        using (IEnumerator<AttachmentRecord> messageEnumerator = messagesToCopy.GetEnumerator())
        {
            while (messageEnumerator.MoveNext())
            {
                bool isMessageAvailable = false;
                OutlookMessage message = pst.GetMessage(messageEnumerator.Current);

                using (IEnumerator<FolderEntry> entryEnumerator = destinationEntries.GetEnumerator())
                {
                    while (entryEnumerator.MoveNext())
                    {
                        FolderEntry entry = entryEnumerator.Current;
                        if (!entry.GetSubject().Equals(message.GetSubject()))
                            continue;

                        // A PST message counts as present when an entry has the same subject and
                        // either the same UTC received time or a received time of
                        // DateTime.MinValue, which matches any time. For example, a server entry
                        // "Report" with MinValue covers every PST message titled "Report".
                        if (entry.GetReceivedTime().ToUniversalTime() == message.GetReceivedTime().ToUniversalTime()
                            || entry.GetReceivedTime() == DateTime.MinValue)
                        {
                            isMessageAvailable = true;
                            break;
                        }
                    }
                }

                // A missing message is converted by the converter registered for its message
                // class, then appended to the server folder.
                if (!isMessageAvailable)
                    AppendMessage(destinationFolder.Href(), MessageClassRegistry.GetInstance().Find(message.GetMessageClass()).Convert(message));
            }
        }

        // The reverse comparison below runs only when RemoveMessages is set.
        if (!flags.HasFlag(FolderSink.RemoveMessages))
            return;

        // Applies the same subject and time rule in the other direction: each server entry with no
        // matching PST message is passed by href to CreateFolder. Every PST message is reloaded
        // through GetMessage for each entry.
        using (IEnumerator<FolderEntry> entryEnumerator = destinationEntries.GetEnumerator())
        {
            while (entryEnumerator.MoveNext())
            {
                FolderEntry entry = entryEnumerator.Current;
                bool isMessageAvailable = false;

                using (IEnumerator<AttachmentRecord> messageEnumerator = messagesToCopy.GetEnumerator())
                {
                    while (messageEnumerator.MoveNext())
                    {
                        OutlookMessage message = pst.GetMessage(messageEnumerator.Current);
                        if (!entry.GetSubject().Equals(message.GetSubject()))
                            continue;

                        if (entry.GetReceivedTime().ToUniversalTime() == message.GetReceivedTime().ToUniversalTime()
                            || entry.GetReceivedTime() == DateTime.MinValue)
                        {
                            isMessageAvailable = true;
                            break;
                        }
                    }
                }

                if (!isMessageAvailable)
                    CreateFolder(entry.GetHref());
            }
        }
    }

    private void CopyFolderTree(DavFolder folder, PstFile pst, OutlookFolder destinationFolder, CopyOptions flags)
    {
        if (folder == null)
            throw new ArgumentNullException("folder");

        if (pst == null)
            throw new ArgumentNullException("pst");

        StringCollection path = new StringCollection();
        OutlookFolder parent;

        // With no destination, the server path is rebuilt as in EnsureFolderPath. Here, though,
        // missing PST folders are created along the way instead of ending the copy.
        if (destinationFolder == null)
        {
            path.Add(folder.DisplayName());
            DavFolder current = folder;

            while (!string.IsNullOrEmpty(current.ParentName()))
            {
                current = GetFolderInfo2(current.ParentName());
                if (!string.IsNullOrEmpty(current.ParentName()))
                    path.Add(current.DisplayName());
            }

            parent = pst.RootFolder();

            for (int i = path.Count - 1; i >= 0; i--)
            {
                OutlookFolder childFolder = parent.GetSubFolder(path[i]);
                if (childFolder == null)
                    childFolder = parent.AddFolder(path[i]);

                parent = childFolder;
            }
        }
        else
        {
            // With a destination, which is the recursive case, only the single level named after
            // the server folder is found or created under it.
            parent = destinationFolder.GetSubFolder(folder.DisplayName());
            if (parent == null)
                parent = destinationFolder.AddFolder(folder.DisplayName());
        }

        EntityCollectionBase entries = OpenWithDefaults(folder.Href());

        // Every server entry is fetched by href and added as MIME with no duplicate check at this
        // point.
        using (IEnumerator<FolderEntry> entryEnumerator = entries.GetEnumerator())
        {
            while (entryEnumerator.MoveNext())
                parent.AddItem(OutlookMessage.FromSourceWithFormat(GetMessage(entryEnumerator.Current.GetHref()), AttachmentKind.Mime));
        }

        if (!flags.HasFlag(CopyOptions.IncludeFolders))
            return;

        FolderList subFolders = CreateMessage(folder.Href());

        using (IEnumerator<DavFolder> subFolderEnumerator = subFolders.GetEnumerator())
        {
            // Each recursive call gets the current PST folder as its destination, so deeper calls
            // always take the destination branch.
            while (subFolderEnumerator.MoveNext())
                CopyFolderTree(subFolderEnumerator.Current, pst, parent, flags);
        }
    }

    /// <summary>
    /// Purges each server folder in destinationFolders whose display name equals none of the PST
    /// folder names in folders. An empty folders collection therefore purges every listed server
    /// folder.
    /// </summary>
    private void MatchFolderNames(OutlookFolderCollection folders, FolderList destinationFolders)
    {
        using (IEnumerator<DavFolder> destinationEnumerator = destinationFolders.GetEnumerator())
        {
            while (destinationEnumerator.MoveNext())
            {
                DavFolder destinationFolder = destinationEnumerator.Current;
                bool isDirectoryAvailable = false;

                using (IEnumerator<OutlookFolder> subFolders = folders.GetEnumerator())
                {
                    while (subFolders.MoveNext())
                    {
                        if (destinationFolder.DisplayName().Equals(subFolders.Current.Name))
                        {
                            isDirectoryAvailable = true;
                            break;
                        }
                    }
                }

                if (!isDirectoryAvailable)
                    Purge(destinationFolder.Href());
            }
        }
    }
}
