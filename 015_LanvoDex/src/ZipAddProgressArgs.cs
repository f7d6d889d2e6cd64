/*
 * A ZipProgressArgs subclass whose factory methods build add-progress event arguments for one
 * archive name. AddStarted and AddCompleted set only the event type, while AfterAddEntry also
 * records the added entry and the entry count passed in, stored through SetEntriesProcessed. The
 * internal parameterless constructor leaves every field at its default.
 */
using LanvoDex.General.Paper.Base.Zip;

internal class ZipAddProgressArgs : ZipProgressArgs
{
    internal ZipAddProgressArgs()
    {
    }

    private ZipAddProgressArgs(string archiveName, ZipProgressEventType eventType)
        :base(archiveName, eventType)
    {
    }

    internal static ZipAddProgressArgs AfterAddEntry(string archiveName, StreamCopier2 entry, int entriesTotal)
    {
        var a = new ZipAddProgressArgs(archiveName, ZipProgressEventType.Adding_AfterAddEntry);
        a.SetEntriesProcessed(entriesTotal);
        a.SetEntry(entry);
        return a;
    }

    internal static ZipAddProgressArgs AddStarted(string archiveName)
    {
        var a = new ZipAddProgressArgs(archiveName, ZipProgressEventType.Adding_Started);
        return a;
    }

    internal static ZipAddProgressArgs AddCompleted(string archiveName)
    {
        var a = new ZipAddProgressArgs(archiveName, ZipProgressEventType.Adding_Completed);
        return a;
    }
}
