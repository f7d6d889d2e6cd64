/*
 * Delivers mail by writing each message to a new .eml file in a pickup directory, instead of
 * talking to a server, through SmtpTransport's send entry point.
 */
using System.IO;
using System;

internal class PickupDirectoryTransport : SmtpTransport
{
    private string pickupDirectory = null;

    internal PickupDirectoryTransport(string directory)
    {
        pickupDirectory = directory;
    }

    internal static LineWrapWriter CreatePickupFile(string directory)
    {
        int attempts = 20;
        while (attempts-- > 0)
        {
            try
            {
                Guid id = Guid.NewGuid();
                string fileName = id.ToString() + ".eml";
                string path = Path.Combine(directory, fileName);
                // CreateNew fails if the name already exists, and the loop then tries a fresh
                // GUID; after 20 failed attempts the last exception is rethrown.
                FileStream stream = new FileStream(path, FileMode.CreateNew);
                return new LineWrapWriter(stream);
            }
            catch
            {
                if (attempts == 0)
                {
                    throw;
                }
            }
        }
        throw new ProtocolError("Need absolute directories for pickup directory.");
    }

    internal override LineWrapWriter PrepareAndSend(MailMessage2 message)
    {
        return CreatePickupFile(pickupDirectory);
    }

    internal override void CloseStream()
    {
    }

    internal override bool IsPipelined
    {
        get
        {
            return true;
        }
    }
}
