/*
 * Holds a mailbox's message count and occupied size, set only by the constructor. It exposes both
 * through accessor methods and prints them in ToString.
 */
using System.Runtime.CompilerServices;
internal class Pop3MailboxInfo
{

    private int messageCount;

    private long occupiedSize;

    public Pop3MailboxInfo(int messageCount, long occupiedSize)
    {
        this.messageCount = messageCount;
        this.occupiedSize = occupiedSize;
    }

    [SpecialName]
    public int MessageCount()
    {
        return messageCount;
    }

    [SpecialName]
    public long OccupiedSize()
    {
        return occupiedSize;
    }

    public override string ToString()
    {
        return string.Format("Pop3MailboxInfo: MessageCount = {0}, OccupiedSize = {1}", messageCount, occupiedSize);
    }
}
