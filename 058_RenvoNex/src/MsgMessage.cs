// Written from its callers (PstStore.ReadAllMessages / EnumerateMessages, OutlookFolder, PstFile.GetMessage,
// ImapFolderImpl): a message listed in a pst folder, known by its entry id. It is made from the message's
// node id, or from its contents-table row, whose first four bytes (dwRowID) are that node id, together
// with the store's record key; the table it was listed from is not needed for the entry id.
internal sealed class MsgMessage
{
    private readonly byte[] entryId;

    internal MsgMessage(TableWriter table, NodeId nodeId, byte[] recordKey)
    {
        entryId = ByteUtil.CreateEntryId(nodeId, recordKey);
    }

    internal MsgMessage(TnefWriter table, byte[] row, byte[] recordKey)
    {
        entryId = ByteUtil.CreateEntryId(new NodeId(System.BitConverter.ToUInt32(row, 0)), recordKey);
    }

    // The message's entry id (ByteUtil.GetNodeId reads its node id back).
    internal byte[] Content()
    {
        return entryId;
    }
}
