/*
 * Writes embedded messages into a nested storage tree, turns a packed recipient block into a
 * display string, and releases the message's state. WriteAttachments and WriteRecipients call each
 * other's branch recursively for each embedded attachment, so the tree depth follows the nesting
 * of embedded messages. Dispose5 sets the disposed flag that ThrowIfDisposed checks.
 */
using System;
using System.IO;
using System.Text;

internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, RenvoNex.Outlook.IOutlookMessageImpl
{
    private void WriteAttachments(StreamStorage storage, EmbeddedStreamProperty property)
    {
        OutlookMessage om;
        int i;
        int j;

        // All later writes go through storage["__substg1.0_3701000D"], so this child storage must
        // be added first.
        storage.AddStorage("__substg1.0_3701000D", new StreamStorage());
        PropertyTable atds = property.nki();

        foreach (long key in atds.__n4e07408562bedb8b60ce05c1())
        {
            // The key is printed as at least 8 hex digits, e.g. 0x0037001F becomes
            // "__substg1.0_0037001F".
            string name = string.Format("__substg1.0_{0:X8}", key);
            ((StreamStorage)storage["__substg1.0_3701000D"]).AddStream(name, new System.IO.MemoryStream(atds.EntryByKey(key).Bytes()));
        }

        om = Open(property);
        // Recipient and attachment entries are numbered by index in 8 hex digits, e.g. attachment
        // 10 becomes "__attach_version1.0_#0000000A".
        for (j = 0; j < om.recipients.Count; j++)
        {
            ((StreamStorage)storage["__substg1.0_3701000D"]).Add(string.Format("__recip_version1.0_#{0:X8}", j), (om.recipients[j] as MapiRecipient).GetValue());
        }
        for (i = 0; i < om.Tally.Count; i++)
        {
            ((StreamStorage)storage["__substg1.0_3701000D"]).Add(string.Format("__attach_version1.0_#{0:X8}", i), om.Tally[i].Content);

            // An attachment without an embedded object keeps only the Content added above.
            if ((om.Tally[i] as MsgAttachment).GetEmbeddedObject() == null)
            {
                continue;
            }
            // The copied entry's own "__substg1.0_3701000D" child is removed and then rebuilt,
            // through WriteAttachments when nkh() is true and otherwise through WriteRecipients.
            if ((om.Tally[i] as MsgAttachment).GetEmbeddedObject().nkh())
            {
                ((StreamStorage)((StreamStorage)storage["__substg1.0_3701000D"])[string.Format("__attach_version1.0_#{0:X8}", i)]).Remove("__substg1.0_3701000D");
                WriteAttachments(((StreamStorage)storage["__substg1.0_3701000D"])[string.Format("__attach_version1.0_#{0:X8}", i)] as StreamStorage, (om.Tally[i] as MsgAttachment).GetEmbeddedObject());
            }
            else
            {
                ((StreamStorage)((StreamStorage)storage["__substg1.0_3701000D"])[string.Format("__attach_version1.0_#{0:X8}", i)]).Remove("__substg1.0_3701000D");
                WriteRecipients(((StreamStorage)storage["__substg1.0_3701000D"])[string.Format("__attach_version1.0_#{0:X8}", i)] as StreamStorage, (om.Tally[i] as MsgAttachment).GetEmbeddedObject());
            }
        }
        // The stream from nkj(om) is added last, under the name returned by gkh().
        System.IO.MemoryStream m = property.nkj(om);
        ((StreamStorage)storage["__substg1.0_3701000D"]).AddStream((om.PropertyStore()).gkh(), m);
    }

    /// <summary>
    /// Layout read here: an int32 record count at offset 0, records starting at offset 8, and each
    /// record an int32 size followed, 24 bytes later, by size-24 bytes of UTF-16 text. Fields 0 and
    /// 2 of the NUL-split text give "A" when they are equal, or "A &lt;B&gt;" when they differ.
    /// Records are joined with "; ".
    /// </summary>
    private string ParseRecipients(byte[] rd)
    {
        string recstr = null;
        try
        {
            int size;
            // A null block gives an empty string. An empty array skips the block and also returns
            // an empty string.
            if (rd == null)
                return String.Empty;
            if (rd.Length > 0)
            {

                int offset = 0,
                    len,
                    end;

                recstr = String.Empty;

                end = BitConverter.ToInt32(rd, 0);
                offset = 8;
                len = 0;
                while (len < end)
                {
                    size = BitConverter.ToInt32(rd, offset);
                    // A size outside 1..1000 makes the reader move 2 bytes forward and read the
                    // size again.
                    if (size <= 0 || size > 1000)
                    {
                        offset += 2;
                        size = BitConverter.ToInt32(rd, offset);
                    }
                    offset += 4;
                    byte[] subjrd = new byte[size - 24];
                    Buffer.BlockCopy(rd, offset + 24, subjrd, 0, subjrd.Length);
                    String subj = Encoding.Unicode.GetString(subjrd);

                    string[] dest = subj.Split(new Char[] { (char)0x0 }, StringSplitOptions.RemoveEmptyEntries);
                    if (len != 0)
                        recstr += "; ";
                    recstr += dest[0] == dest[2] ? dest[0] : string.Format("{0} <{1}>", dest[0], dest[2]);
                    // This step, added to the 4 bytes already skipped, moves past the whole record
                    // to the next size field.
                    offset += size;
                    len++;
                }

                return recstr;
            }
        }
        catch (System.Exception)
        {
            // Any exception, such as a size below 24 or a read past the array, returns the
            // recipients parsed so far.
            return recstr;
        }

        return string.Empty;
    }

    private void WriteRecipients(StreamStorage storage, EmbeddedStreamProperty att)
    {
        StreamStorage DirEntry = storage;
        string name = "__substg1.0_3701000D";
        // The new storage takes nkk().FormatId() unless nkk() equals the default DocumentFormat,
        // in which case the fixed Guid is used.
        StreamStorage NestedtDirEntry = att.nkk() != DocumentFormat.__n5feceb66ffc86f38d952786c() ? new StreamStorage(att.nkk().FormatId()) : new StreamStorage(new Guid("00000316-0000-0000-c000-000000000046"));
        DirEntry.AddStorage(name, NestedtDirEntry);

        // Each PropertyItem becomes a stream in the child storage just added, named by its Text().
        foreach (PropertyItem buffer in att.nkj().__n4b227777d4dd1fc61c6f884f())
        {
            ((StreamStorage)storage["__substg1.0_3701000D"]).AddStream(buffer.Text(), new System.IO.MemoryStream(buffer.Bytes()));
        }
    }

    /// <summary>
    /// Releases all resources used by this instance.
    /// </summary>
    public void Dispose5()
    {
        // A second call does nothing, because disposed is already true.
        if (!disposed)
        {
            if (Tally != null)
            {
                Tally.Clear();
            }

            if (recipients != null)
            {
                recipients.Clear();
            }
            if (!disposed)
            {
                disposed = true;
            }
            // Dropping these references leaves the instance unusable; ThrowIfDisposed guards later
            // calls.
            RootStreamFactory = null;
            RootStorage = null;
            records = null;
            if (AttachmentStreamFactory != null)
            {
                AttachmentStreamFactory.Clear();
            }
        }
    }

    /// <summary>
    /// Checks whether the instance was disposed
    /// </summary>
    private void ThrowIfDisposed()
    {
        if (disposed)
            throw new ObjectDisposedException("OutlookMessageImpl", "Disposed");
    }

    /// <summary>
    /// Runs once per type, before first use, and sets isInitialized and the markerBytes array that
    /// all instances share.
    /// </summary>
    static OutlookMessage()
    {
        isInitialized = true;
        markerBytes = new byte[] { 1, 0, 111, 0, 110, 0, 116, 0 };
    }
}
