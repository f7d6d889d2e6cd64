/*
 * Declares an abstract contract for a mail store client, leaving every operation to subclasses:
 * proxy, timeout and credential settings, folder and item access, sending and storing messages,
 * PST backup and restore, and contact queries. A few concrete helpers fill in defaults and forward
 * to the abstract members. Listing uses ExchangeListType.None, opening a PST for a folder uses the
 * folder's href, and path checks reuse TryGetFolder. Disposal follows the standard pattern through
 * a virtual Dispose(bool) that subclasses override to release their resources.
 */
using System;
using System.IO;
using System.Net;
using RenvoNex.Implementation.Exchange;
using RenvoNex.Implementation.Parsing.Outlook.Pst;

internal abstract class MailStoreClient : IDisposable
{
    public abstract WebProxy Proxy();
    public abstract void SetProxy(WebProxy A_0);
    public abstract int GetTimeout();
    public abstract void SetTimeout(int A_0);
    public abstract ICredentials Credentials();
    public abstract void SetCredentials(ICredentials A_0);
    public abstract string GetRootFolderPath();
    public abstract void SetRootFolder(string A_0);
    public abstract MailFolder RootFolder();
    public abstract long TotalSize();
    public abstract long GetSize(string A_0);
    public abstract MailFolder GetDefaultFolder();
    public abstract MailFolder GetFolder(string A_0);
    public abstract ItemCollection4 ListItems(string A_0, ExchangeListType A_1);
    public abstract ItemCollection4 ListItems(string A_0, int A_1, ExchangeListType A_2);
    public abstract void AppendMessage(string A_0, string A_1);
    public abstract void AppendMessage(string A_0, Stream A_1);
    public abstract void SendMessage(EmailMessage A_0);
    public abstract void RemoveFolder(string A_0);
    public abstract EmailMessage FetchMessage(string A_0);
    public abstract void DeleteItem(string A_0);
    public abstract ContactItem[] ListAttachments(string A_0);
    public abstract ContentCollection CurrentPst();
    public abstract ContentCollection OpenPst(string A_0);
    public abstract string StoreMessage(string A_0, EmailMessage A_1);
    public abstract MimePart GetAccount(string A_0);
    public abstract void MoveItem(string A_0, string A_1);
    public abstract void ClearCache(string A_0);
    public abstract bool TryGetFolder(string A_0, string A_1, out FolderInfo A_2);
    public abstract void Backup(ContentCollection A_0, string A_1, SaveType A_2);
    public abstract void Backup(ContentCollection A_0, Stream A_1, SaveType A_2);
    public abstract void Restore(string A_0, RestoreType A_1);
    public abstract void Restore(Stream A_0, RestoreType A_1);
    public abstract void Restore(PstFile A_0, RestoreType A_1);
    public abstract void Restore(string A_0, ContentCollection A_1, RestoreType A_2);
    public abstract void Restore(Stream A_0, ContentCollection A_1, RestoreType A_2);
    public abstract void Restore(PstFile A_0, ContentCollection A_1, RestoreType A_2);
    public abstract ContactList DefaultQuery();
    public abstract ContactList Query(string A_0);
    public abstract string CreateContact(ContactItem A_0);
    public abstract string Describe();

    /// <summary>
    /// Lists a folder with no list type by calling the two-argument abstract ListItems with
    /// ExchangeListType.None.
    /// </summary>
    public ItemCollection4 ListFolder(string A_0)
    {
        return ListItems(A_0, ExchangeListType.None);
    }

    /// <summary>
    /// Applies the same ExchangeListType.None default to the overload that takes an int, passing
    /// the int through unchanged.
    /// </summary>
    public ItemCollection4 ListItems(string A_0, int A_1)
    {
        return ListItems(A_0, A_1, ExchangeListType.None);
    }

    /// <summary>
    /// Passes true so subclass overrides know disposal is explicit, then suppresses finalization
    /// because cleanup has already run.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Turns the folder into its href string and delegates to the string overload of OpenPst.
    /// </summary>
    public ContentCollection OpenPst(FolderInfo A_0)
    {
        return OpenPst(A_0.GetHref());
    }

    /// <summary>
    /// Reports only whether TryGetFolder succeeded, and the found FolderInfo is thrown away.
    /// </summary>
    public bool HasPath(string A_0, string A_1)
    {
        FolderInfo __;

        return TryGetFolder(A_0, A_1, out __);
    }

    /// <summary>
    /// Empty base hook that subclasses override; the flag is true when the call comes from
    /// Dispose().
    /// </summary>
    protected virtual void Dispose(bool A_0)
    {
    }
}
