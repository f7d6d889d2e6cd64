using System;
using System.Collections.Specialized;
using RenvoNex.Outlook;

internal sealed partial class ExchangeWebDavClient : MailClientBase
{
    /// <summary>
    /// Import the specified server folder and its messages into the pst file.
    /// </summary>
    /// <param name="folder">The server folder.</param>
    /// <param name="pst">The pst file.</param>
    /// <param name="parentFolder">Parent folder in the pst file, or null to rebuild the full path from the root folder.</param>
    /// <param name="flags">Subscription flags.</param>
    private void ProcessFolderPath( FolderInfo folder, PstFile pst, OutlookFolder parentFolder, SubscriptionFlags flags )
    {
        //Validate buffers.
        if ( folder == null )
            throw new ArgumentNullException( "folder" );
        if ( pst == null )
            throw new ArgumentNullException( "pst" );

        StringCollection folderNames = new StringCollection();
        OutlookFolder targetFolder;
        if ( parentFolder != null )
        {
            // An existing pst folder with the same name is reused, so importing again does not
            // duplicate folders. Messages are still added again.
            targetFolder = parentFolder.GetSubFolder( folder.GetName() );
            if ( targetFolder == null )
                targetFolder = parentFolder.AddFolder( folder.GetName() );
        }
        else
        {
            //Get folder names in reversed order, without the mailbox root.
            folderNames.Add( folder.GetName() );
            FolderInfo current = folder;
            while ( !string.IsNullOrEmpty( current.GetParentUrl() ) )
            {
                current = GetFolderInfo( current.GetParentUrl() );
                // The mailbox root is the only folder with no parent URL, so its name is skipped;
                // the pst root folder stands in for it.
                if ( !string.IsNullOrEmpty( current.GetParentUrl() ) )
                    folderNames.Add( current.GetName() );
            }

            //Create folders.
            targetFolder = pst.RootFolder();
            // Names were collected child first, so walking from the end builds the path from the
            // top down. For example, mailbox/Inbox/Work gives ["Work", "Inbox"], which creates or
            // reuses Inbox and then Work.
            for ( int i = folderNames.Count - 1; i >= 0; i-- )
            {
                OutlookFolder subFolder = targetFolder.GetSubFolder( folderNames[i] );
                if ( subFolder == null )
                    subFolder = targetFolder.AddFolder( folderNames[i] );
                targetFolder = subFolder;
            }
        }

        //Import messages.
        foreach ( ContentItem item in OpenFile( folder.GetUrl() ) )
            targetFolder.AddMessage( OutlookMessage2.ParseMessageWithOptions( FetchMessage( item.GetUrl() ), ResultOrder.Ascending ) );

        //Import sub folders.
        if ( ( flags & SubscriptionFlags.IncludeSubFolders ) != SubscriptionFlags.IncludeSubFolders )
            return;

        // Sub folders are imported under the pst folder just resolved, so parentFolder is never
        // null in these calls.
        FolderList2 subFolders = GetMailbox( folder.GetUrl() );
        foreach ( FolderInfo subFolderInfo in subFolders )
            this.ProcessFolderPath( subFolderInfo, pst, targetFolder, flags );
    }

    /// <summary>
    /// Make sure the server folder for the specified pst folder exists, then synchronize it.
    /// </summary>
    /// <param name="pst">The pst file.</param>
    /// <param name="pstOutlookFolder">Folder in the pst file.</param>
    /// <param name="parentUrl">Url of the parent server folder.</param>
    /// <param name="flags">Synchronizing flags.</param>
    private void EnsureFolderExists( PstFile pst, OutlookFolder pstOutlookFolder, string parentUrl, TraceFlags flags )
    {
        //Validate buffers.
        if ( pst == null )
            throw new ArgumentNullException( "pst" );
        if ( pstOutlookFolder == null )
            throw new ArgumentNullException( "pstOutlookFolder" );

        FolderInfo folder = null;
        if ( !FindFolder( parentUrl, pstOutlookFolder.Name, out folder ) )
        {
            // The folder is created under the parent URL and then looked up again, because the
            // lookup is what fills in its FolderInfo.
            SetHeader( parentUrl, pstOutlookFolder.Name );
            FindFolder( parentUrl, pstOutlookFolder.Name, out folder );
        }

        this.SyncFolderContents( pst, pstOutlookFolder, folder, flags, true );
    }

    /// <summary>
    /// Synchronize the specified pst folder with the specified server folder.
    /// </summary>
    /// <param name="pst">The pst file.</param>
    /// <param name="pstOutlookFolder">Folder in the pst file.</param>
    /// <param name="folder">The server folder.</param>
    /// <param name="flags">Synchronizing flags.</param>
    /// <param name="isRoot">Whether sub folders are always synchronized.</param>
    private void SyncFolderContents( PstFile pst, OutlookFolder pstOutlookFolder, FolderInfo folder, TraceFlags flags, bool isRoot )
    {
        //Validate buffers.
        if ( pst == null )
            throw new ArgumentNullException( "pst" );
        if ( pstOutlookFolder == null )
            throw new ArgumentNullException( "pstOutlookFolder" );

        OutlookFolderCollection subFolders = pstOutlookFolder.GetSubFolders();

        //Remove server folders that are missing in the pst file.
        if ( ( flags & TraceFlags.RemoveFolders ) == TraceFlags.RemoveFolders )
        {
            FolderList2 serverFolders = GetMailbox( folder.GetUrl() );
            // This runs before the sub folder loop and compares names only, so a server folder is
            // kept whenever any local sub folder has its name.
            this.DeleteUnmatchedFolders( subFolders, serverFolders );
        }

        //Sub folders.
        if ( isRoot || ( flags & TraceFlags.Recursive ) == TraceFlags.Recursive )
        {
            foreach ( OutlookFolder subFolder in subFolders )
                this.EnsureFolderExists( pst, subFolder, folder.GetUrl(), flags );
        }

        ComponentCollection localMessages = pstOutlookFolder.GetMessageCollection();
        ContentItemCollection serverItems = OpenFile( folder.GetUrl() );

        //Upload messages that are missing on the server.
        foreach ( MsgMessage msg in localMessages )
        {
            bool found = false;
            // The pst entry is opened once per local message and compared against every server
            // item.
            OutlookMessage2 message = pst.GetMessage( msg );
            foreach ( ContentItem item in serverItems )
            {
                if ( !item.GetSubject().Equals( message.GetSubject() ) )
                    continue;

                DateTime itemTime = item.GetLastModified();
                // A local message counts as already on the server when a server item has the same
                // subject and the same last-modified time in UTC. An item whose time is
                // DateTime.MinValue matches on subject alone.
                if ( itemTime.ToUniversalTime() == message.GetLastModified().ToUniversalTime() ||
                    item.GetLastModified() == DateTime.MinValue )
                {
                    found = true;
                    break;
                }
            }

            if ( !found )
                StoreMessage( folder.GetUrl(), MessageClassRegistry.GetInstance().FindHandler( message.GetMessageClass() ).Convert( message ) );
        }

        //Remove server items that are missing in the pst file.
        if ( ( flags & TraceFlags.RemoveItems ) != TraceFlags.RemoveItems )
            return;

        // serverItems was read before the upload loop, so messages uploaded above are not in it
        // and are never deleted here.
        foreach ( ContentItem item in serverItems )
        {
            bool found = false;
            foreach ( MsgMessage msg in localMessages )
            {
                OutlookMessage2 message = pst.GetMessage( msg );
                if ( !item.GetSubject().Equals( message.GetSubject() ) )
                    continue;

                DateTime itemTime = item.GetLastModified();
                // This uses the same match rule as the upload loop, so an item kept by one loop is
                // never deleted by the other.
                if ( itemTime.ToUniversalTime() == message.GetLastModified().ToUniversalTime() ||
                    item.GetLastModified() == DateTime.MinValue )
                {
                    found = true;
                    break;
                }
            }

            if ( !found )
                DeleteFile( item.GetUrl() );
        }
    }

    /// <summary>
    /// Find the pst folder matching the specified server folder and synchronize it.
    /// </summary>
    /// <param name="pst">The pst file.</param>
    /// <param name="folder">The server folder.</param>
    /// <param name="flags">Synchronizing flags.</param>
    private void BuildFolderPathList( PstFile pst, FolderInfo folder, TraceFlags flags )
    {
        //Validate buffers.
        if ( pst == null )
            throw new ArgumentNullException( "pst" );

        //Get folder names in reversed order, without the mailbox root.
        StringCollection folderNames = new StringCollection();
        folderNames.Add( folder.GetName() );
        FolderInfo current = folder;
        while ( !string.IsNullOrEmpty( current.GetParentUrl() ) )
        {
            current = GetFolderInfo( current.GetParentUrl() );
            // As in ProcessFolderPath, the root's name is left out, so the walk starts at the pst
            // root folder.
            if ( !string.IsNullOrEmpty( current.GetParentUrl() ) )
                folderNames.Add( current.GetName() );
        }

        //Find the pst folder.
        OutlookFolder pstOutlookFolder = pst.RootFolder();
        for ( int i = folderNames.Count - 1; i >= 0; i-- )
        {
            pstOutlookFolder = pstOutlookFolder.GetSubFolder( folderNames[i] );
            // If any folder on the path is missing from the pst file, nothing is synchronized.
            if ( pstOutlookFolder == null )
                return;
        }

        this.SyncFolderContents( pst, pstOutlookFolder, folder, flags, false );
    }

    /// <summary>
    /// Delete the server folders that have no folder of the same name in the pst file.
    /// </summary>
    /// <param name="folders">Folders in the pst file.</param>
    /// <param name="serverFolders">Folders on the server.</param>
    private void DeleteUnmatchedFolders( OutlookFolderCollection folders, FolderList2 serverFolders )
    {
        foreach ( FolderInfo serverFolder in serverFolders )
        {
            bool found = false;
            foreach ( OutlookFolder folder in folders )
            {
                // string.Equals here is an ordinal, case-sensitive comparison, so names differing
                // only in case do not match.
                if ( serverFolder.GetName().Equals( folder.Name ) )
                {
                    found = true;
                    break;
                }
            }

            if ( !found )
                DeleteMessage( serverFolder.GetUrl() );
        }
    }
}
