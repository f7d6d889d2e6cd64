/*
 * Serializes embedded messages into nested compound storages, reads a packed list of display
 * names, and tracks whether the message has been released. WriteMessageProperties writes a
 * message's property streams, recipients, attachments and property stream under one fixed
 * sub-storage. It recurses into each attachment that carries an embedded message, and sends
 * messages that are not property-based to WriteRecipients. ReadDisplayNames parses a
 * length-prefixed binary block into a "; "-joined string. ReleaseResources drops cached data and
 * collections once, after which ThrowIfDisposed throws.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Text;
using RenvoNex.Outlook;

internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, ICloneable, IDisposable, IOutlookMessageImpl
{
    private void WriteMessageProperties(CompoundStorage storage, EmbeddedMessage2 message)
    {
        // Every later write looks this sub-storage up again by the same name, so it must be added
        // before anything else.
        storage.AddStorage("__substg1.0_3701000D", new CompoundStorage());
        LongKeyDictionary properties = message.GetStreamProperties();
        IEnumerator enumerator = properties.__n4e07408562bedb8b60ce05c1().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                long tag = (long)enumerator.Current;
                // The tag becomes eight uppercase hex digits in the stream name, so tag 0x0037001F
                // gives "__substg1.0_0037001F".
                string streamName = string.Format("__substg1.0_{0:X8}", tag);
                ((CompoundStorage)storage["__substg1.0_3701000D"]).AddStream(streamName,
                    new MemoryStream(properties.GetEntry(tag).Data()));
            }
        }
        finally
        {
            // The enumerator is disposed only if it implements IDisposable, which is what foreach
            // does.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        OutlookMessage2 outlookMessage = FromStream(message);
        // Recipients are stored under their zero-based index in hex, so the third recipient
        // becomes "__recip_version1.0_#00000002".
        for (int recipientIndex = 0; recipientIndex < outlookMessage.recipients.Count; recipientIndex++)
        {
            ((CompoundStorage)storage["__substg1.0_3701000D"]).Add(
                string.Format("__recip_version1.0_#{0:X8}", recipientIndex),
                (outlookMessage.recipients[recipientIndex] as OutlookRecipient).GetPropertyCollection());
        }

        for (int attachmentIndex = 0; attachmentIndex < outlookMessage.attachments.Count; attachmentIndex++)
        {
            string attachmentName = string.Format("__attach_version1.0_#{0:X8}", attachmentIndex);
            ((CompoundStorage)storage["__substg1.0_3701000D"]).Add(attachmentName,
                outlookMessage.attachments[attachmentIndex].Content);
            EmbeddedMessage2 embeddedMessage =
                (outlookMessage.attachments[attachmentIndex] as OutlookAttachment).GetEmbeddedMessage();
            if (embeddedMessage == null)
                continue;
            CompoundStorage attachmentStorage =
                ((CompoundStorage)storage["__substg1.0_3701000D"])[attachmentName] as CompoundStorage;
            // The attachment's copy of the nested storage is removed first so that the call below
            // can add a new one under the same name.
            attachmentStorage.Remove("__substg1.0_3701000D");
            if (embeddedMessage.IsPropertyBased())
                this.WriteMessageProperties(attachmentStorage, embeddedMessage);
            else
                this.WriteRecipients(attachmentStorage, embeddedMessage);
        }

        // The property stream is written last, after recipients and attachments, and is named by
        // the property store's format version.
        MemoryStream propertyStream = message.GetPropertyStream(outlookMessage);
        ((CompoundStorage)storage["__substg1.0_3701000D"]).AddStream(outlookMessage.GetPropertyStore().FormatVersion(), propertyStream);
    }

    private string ReadDisplayNames(byte[] data)
    {
        if (data == null || data.Length == 0)
            return string.Empty;

        string result = string.Empty;
        // The first four bytes hold the entry count, and entries begin at byte 8.
        int offset = 8;
        int count = BitConverter.ToInt32(data, 0);
        for (int index = 0; index < count; index++)
        {
            try
            {
                int length = BitConverter.ToInt32(data, offset);
                // A length outside 1 to 1000 is treated as misalignment, so the read moves two
                // bytes forward and tries once more.
                if (length <= 0 || length > 1000)
                {
                    offset += 2;
                    length = BitConverter.ToInt32(data, offset);
                }
                offset += 4;
                // Each entry skips a 24-byte header, and the rest is UTF-16 text split on NUL
                // characters with empty parts dropped.
                byte[] entry = new byte[length - 24];
                Buffer.BlockCopy(data, offset + 24, entry, 0, entry.Length);
                string text = Encoding.Unicode.GetString(entry);
                string[] parts = text.Split(new char[1], StringSplitOptions.RemoveEmptyEntries);
                if (index != 0)
                    result += "; ";
                // When the first and third parts match, the name appears once; otherwise it is
                // written as "first <third>".
                result += parts[0] == parts[2] ? parts[0] : string.Format("{0} <{1}>", parts[0], parts[2]);
                offset += length;
            }
            catch (Exception)
            {
                // Any parse failure ends the loop and returns the names gathered so far.
                return result;
            }
        }
        return result;
    }

    private void WriteRecipients(CompoundStorage storage, EmbeddedMessage2 message)
    {
        string storageName = "__substg1.0_3701000D";
        CompoundStorage messageStorage;
        if (!ReferenceEquals(message.GetFormat(), DocumentFormat.None))
            messageStorage = new CompoundStorage(message.GetFormat().FormatId);
        else
            messageStorage = new CompoundStorage(new Guid("{00000316-0000-0000-c000-000000000046}"));
        storage.AddStorage(storageName, messageStorage);
        foreach (PropertyValue property in message.GetChildren().__n4b227777d4dd1fc61c6f884f())
            ((CompoundStorage)storage["__substg1.0_3701000D"]).AddStream(property.Name(),
                new MemoryStream(property.Data()));
    }

    public void ReleaseResources()
    {
        // The disposed flag makes repeat calls do nothing.
        if (disposed)
            return;
        cachedData = null;
        cachedHeaders = null;
        cachedStream = null;
        if (recipients != null)
            recipients.Clear();
        if (attachments != null)
            attachments.Clear();
        if (pendingProperties != null)
            pendingProperties.Clear();
        disposed = true;
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
            throw new ObjectDisposedException("OutlookMessageImpl", "Disposed");
    }

    static OutlookMessage2()
    {
        // Runs once, before the type is first used.
        initialized = true;
        prefixBytes = new byte[] { 1, 0, 111, 0, 110, 0, 116, 0 };
    }
}
