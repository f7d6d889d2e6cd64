/*
 * Defines the contract for a mail-store client: connection settings, item and folder operations,
 * sending, and server information. Nearly every member is abstract. The few concrete members
 * forward to abstract ones. OpenWithDefaults and Open(requestUri, dataOffset) add a default
 * ListOptions. CreateCollection passes a folder's Href() to CreateMessage, and Exists reduces
 * TryOpenFolder to its boolean. Dispose follows the standard pattern: it calls Dispose(true),
 * which does nothing here, and then suppresses finalization.
 */
using System;
using System.IO;
using System.Net;
internal abstract class ServiceClientBase : IDisposable
{
    //
    // Connection settings
    //

    public abstract WebProxy GetProxy();

    public abstract void SetProxy(WebProxy value);

    public abstract int GetTimeout();

    public abstract void SetTimeout(int value);

    public abstract ICredentials GetCredentials();

    public abstract void SetCredentials(ICredentials value);

    public abstract string GetServerUrl();

    public abstract void SetServerUrl(string value);

    public abstract TextPropertyBase GetSettings();


    //
    // Public methods
    //

    public abstract long GetFileSize();

    public abstract long GetFileSize(string requestUri);

    /// <summary>
    /// Passes default(ListOptions) and leaves the option handling to the subclass's Open(string,
    /// ListOptions).
    /// </summary>
    public EntityCollectionBase OpenWithDefaults(string requestUri)
    {
        return this.Open(requestUri, default(ListOptions));
    }

    public EntityCollectionBase Open(string requestUri, int dataOffset)
    {
        return this.Open(requestUri, dataOffset, default(ListOptions));
    }

    /// <summary>
    /// Subclasses release resources by overriding Dispose(bool). SuppressFinalize then stops a
    /// finalizer from running a second cleanup.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    public FolderList CreateCollection(DavFolder uri)
    {
        return this.CreateMessage(uri.Href());
    }

    /// <summary>
    /// Only the boolean from TryOpenFolder is returned. The folder it produces is discarded.
    /// </summary>
    public bool Exists(string lastUri, string requestUri)
    {
        DavFolder folder;
        return this.TryOpenFolder(lastUri, requestUri, out folder);
    }

    //
    // Protected methods
    //

    protected virtual void Dispose(bool disposing)
    {
    }

    /// <summary>
    /// Protected, so only subclasses can construct a client.
    /// </summary>
    protected ServiceClientBase()
    {
    }

    //
    // Public methods
    //

    public abstract TextPropertyBase GetRootProperties();

    public abstract TextPropertyBase MapUri(string absoluteUri);

    public abstract EntityCollectionBase Open(string requestUri, ListOptions options);

    /// <summary>
    /// Open(requestUri, dataOffset) forwards here with a default ListOptions.
    /// </summary>
    public abstract EntityCollectionBase Open(string requestUri, int dataOffset, ListOptions options);

    public abstract void Put(string requestUri, string filename);

    public abstract void Put(string requestUri, Stream fileSrc);

    public abstract void Put(MailMessage2 item);

    public abstract void MakeDir(string requestUri);

    public abstract MailMessage2 GetItem(string requestUri);

    public abstract void CreateFolder(string requestUri);

    public abstract ContactMessage[] ListItems(string requestUri);

    public abstract FolderList CreateMessage();

    /// <summary>
    /// CreateCollection depends on this overload, passing it the folder's Href() value.
    /// </summary>
    public abstract FolderList CreateMessage(string uri);

    public abstract string MoveItem(string srcUri, MailMessage2 destItemUri);

    public abstract AttachmentPart GetFolderInfo(string requestUri);

    public abstract void SetProperty(string requestUri, string value);

    public abstract void Purge(string lastUri);

    /// <summary>
    /// Exists relies entirely on this method's return value.
    /// </summary>
    public abstract bool TryOpenFolder(string lastUri, string requestUri, out DavFolder newCur);

    public abstract void StoreToFolder(FolderList items, string requestUri, CopyOptions fileCollection);

    public abstract void StoreToFolder(FolderList items, Stream stream, CopyOptions fileCollection);

    public abstract void Send(string mimeText, FolderSink mimeProperties);

    public abstract void Send(Stream mimeStream, FolderSink mimeProperties);

    public abstract void Send(PstFile mailMessage, FolderSink mimeProperties);

    public abstract void Send(string mimeText, FolderList items, FolderSink mimeProperties);

    public abstract void Send(Stream mimeStream, FolderList items, FolderSink mimeProperties);

    public abstract void Send(PstFile mailMessage, FolderList items, FolderSink mimeProperties);

    public abstract FormatEntryCollection GetServerInfo();

    public abstract FormatEntryCollection GetServerInfo(string itemUri);

    public abstract string GetItemFilename(ContactMessage property);

    public abstract string GetVersion();
}
