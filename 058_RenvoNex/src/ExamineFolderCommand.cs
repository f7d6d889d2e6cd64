/*
 * Sends the folder-opening command with a different keyword from the base class and writes the
 * mailbox name as it is, without the surrounding quotes the base class adds; the reply is still
 * read by the inherited SelectFolder.
 */
using System;

/// <summary>
/// Opens a mailbox folder, sending its name unquoted.
/// </summary>
internal class ExamineFolderCommand : FolderSelectCommand
{
    #region Methods

    protected override string WriteMailboxCommand(MailConnection session, string boddyName)
    {
        // A CR or LF in the name would end the command line early, so such names are rejected
        // before anything is sent.
        if (boddyName != null && boddyName.IndexOfAny(new char[] { '\r', '\n' }) >= 0)
        {
            throw new ArgumentException("The mailbox name must not contain line breaks.", "boddyName");
        }
        String tag = session.GetResponseBuffer().GetNextTag();
        session.GetWriteBuffer().Send(tag);
        session.GetWriteBuffer().Send((byte)' ');
        session.GetWriteBuffer().Send(ReservedWordTables.ReservedWordBytes23);
        session.GetWriteBuffer().Send((byte)' ');
        session.GetWriteBuffer().Send(boddyName);
        session.GetWriteBuffer().Send(ReservedWordTables.ReservedWordBytes21);
        return tag;
    }
    #endregion
}
