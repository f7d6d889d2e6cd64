/*
 * Declares the abstract contract a mail client implements: connection settings (proxy, timeout,
 * credentials, host), folder and message access, sending, appending, importing, backup to a file,
 * stream or PstFile, quota queries and contact export. Nearly every member is abstract. The few
 * concrete ones only fill in defaults or adapt an argument, then forward to an abstract overload,
 * so all real behaviour comes from a subclass. Disposal follows the standard pattern, with
 * subclasses overriding Dispose(bool) to release what they hold.
 */
using System;
using System.IO;
using System.Net;

internal abstract class MailClientBase : IDisposable
{
    protected MailClientBase()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public abstract WebProxy GetProxy();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract void SetProxy(WebProxy proxy);

    [System.Runtime.CompilerServices.SpecialName]
    public abstract int GetTimeout();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract void SetTimeout(int timeout);

    [System.Runtime.CompilerServices.SpecialName]
    public abstract ICredentials GetCredentials();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract void SetCredentials(ICredentials credentials);

    [System.Runtime.CompilerServices.SpecialName]
    public abstract string GetHost();

    [System.Runtime.CompilerServices.SpecialName]
    public abstract void SetHost(string host);

    [System.Runtime.CompilerServices.SpecialName]
    public abstract Folder GetRootFolder();

    public abstract long GetFolderSize();

    public abstract long GetFolderSize(string folder);

    public abstract Folder GetDefaultFolder();

    public abstract Folder GetFolder(string folder);

    /// <summary>
    /// Passes default(AccessFlags), the enum's zero value, to the abstract overload without a
    /// count, so the result is whatever the subclass does when no flags are given.
    /// </summary>
    public ContentItemCollection OpenFile(string path)
    {
        return OpenFile(path, default(AccessFlags));
    }

    public abstract ContentItemCollection OpenFile(string path, AccessFlags flags);

    public abstract ContentItemCollection OpenFile(string path, int count, AccessFlags flags);

    /// <summary>
    /// Uses the same flag defaulting as the single-argument OpenFile, but routes to the overload
    /// that takes a count.
    /// </summary>
    public ContentItemCollection OpenFile(string path, int count)
    {
        return OpenFile(path, count, default(AccessFlags));
    }

    public abstract void SendMessage(string folder, string fileName);

    public abstract void SendMessage(string folder, Stream stream);

    public abstract void SendMessage(MailMessage2 message);

    public abstract void DeleteFolder(string folder);

    public abstract MailMessage2 FetchMessage(string uri);

    public abstract void DeleteFile(string uri);

    public abstract ContactAdapter[] ListFiles(string folder);

    public abstract FolderList2 GetMailbox();

    public abstract FolderList2 GetMailbox(string folder);

    /// <summary>
    /// Converts a FolderInfo to the string overload by passing folderInfo.xav(); a null folderInfo
    /// throws NullReferenceException before any subclass code runs.
    /// </summary>
    public FolderList2 GetMailbox(FolderInfo folderInfo)
    {
        return GetMailbox(folderInfo.xav());
    }

    public abstract string AppendMessage(string folder, MailMessage2 message);

    public abstract AttachmentPart GetSettings(string uri);

    public abstract void SetHeader(string name, string value);

    /// <summary>
    /// Existence is decided entirely by the subclass's TryGetFolderInfo; the found info is
    /// discarded and only the success flag is returned.
    /// </summary>
    public bool Exists(string folder, string name)
    {
        FolderInfo folderInfo;
        return TryGetFolderInfo(folder, name, out folderInfo);
    }

    public abstract void DeleteMessage(string uri);

    public abstract bool TryGetFolderInfo(string folder, string name, out FolderInfo folderInfo);

    public abstract void ImportMessages(FolderList2 folders, string fileName, SubscriptionFlags flags);

    public abstract void ImportMessages(FolderList2 folders, Stream stream, SubscriptionFlags flags);

    public abstract void Backup(string fileName, TraceFlags flags);

    public abstract void Backup(Stream stream, TraceFlags flags);

    public abstract void Backup(PstFile pst, TraceFlags flags);

    public abstract void Backup(string fileName, FolderList2 folders, TraceFlags flags);

    public abstract void Backup(Stream stream, FolderList2 folders, TraceFlags flags);

    public abstract void Backup(PstFile pst, FolderList2 folders, TraceFlags flags);

    public abstract RecordCollection GetQuotaInfo();

    public abstract RecordCollection GetQuotaInfo(string folder);

    public abstract string ExportContact(ContactAdapter contact);

    /// <summary>
    /// Runs Dispose(true) so overrides release their resources, then tells the GC that no finalizer
    /// needs to run for this object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Empty here; overrides release resources and receive disposing as true when reached through
    /// Dispose().
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    public abstract string GetLastResponse();
}
