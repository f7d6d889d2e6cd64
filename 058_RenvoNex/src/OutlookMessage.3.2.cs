/*
 * Writes an Outlook message into a structured storage file that is built in memory. The public
 * SaveToStream overload opens the named file and hands its stream to the interface method, which
 * does the actual writing. That method adds storages and streams to the file root in this order:
 * the property resolver storage, the message property streams, one storage per recipient, one
 * storage per attachment, and finally the MAPI property storage. Before any of that,
 * AppendEvaluationWarning may rewrite the body. Clone saves the message to memory and reads it
 * back to produce the copy.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;

[LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Checks the name for null and then for empty, before any file is opened.
    /// </summary>
    public void SaveToStream(string fileName)
    {
        EnsureNotDisposed();
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if (fileName.Length == 0)
        {
            throw new ArgumentException("filelName should not be empty.");
        }
        // FileMode.Create truncates a file that already exists, and the using block closes it even
        // if serialization throws.
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            ((IOutlookMessageImpl)this).SaveToStream(stream);
        }
    }

    /// <summary>
    /// Writes the whole message as one structured storage file. The file is held in memory until
    /// file.Save copies it to the caller's stream, which is left open.
    /// </summary>
    void IOutlookMessageImpl.SaveToStream(Stream stream)
    {
        EnsureNotDisposed();
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        // Runs before any property is written, so a changed body is what gets serialized.
        AppendEvaluationWarning();
        StructuredStorageFile file = new StructuredStorageFile(new Guid("{00020d0b-0000-0000-c000-000000000046}"));

        if (GetPropertyResolver() != null)
        {
            file.Root().Add(GetPropertyResolver().GetName(), GetPropertyResolver().GetStorage());
        }

        // Serializes the header list into a Unicode-encoded property before the loop below
        // enumerates the MessageStorage tags.
        if (((IOutlookMessageImpl)this).OutlookHeaders != null && ((IOutlookMessageImpl)this).OutlookHeaders.Count != 0)
        {
            Commit(new MapiProperty(ConstantHolder.TransportHeaders, Encoding.Unicode.GetBytes(headerList.ToHeaderText())));
        }

        foreach (object key in MessageStorage.GetPropertyTags())
        {
            long tag = (long)key;
            // Each property gets its own stream named after the tag in 8 hex digits. For example,
            // tag 0x12340102 becomes "__substg1.0_12340102".
            string streamName = string.Format("__substg1.0_{0:X8}", tag);
            // The low 16 bits of the tag select the value type. For tag 0x12340102, this gives
            // 0x0102.
            OutlookPropertyType type = (OutlookPropertyType)(int)(tag & 65535L);
            switch (type)
            {
                case OutlookPropertyType.PT_MV_STRING8:
                case OutlookPropertyType.PT_MV_UNICODE:
                {
                    MapiProperty property = MessageStorage.GetProperty(tag);
                    // The count is read from GetStore before the check, so the store must also
                    // hold this tag.
                    int count = GetStore().GetProperty(tag).Values().Count;
                    // An empty value list is filled from the store's property with the same tag. A
                    // list that already has values is written as it is.
                    if (property.Values().Count == 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            property.Values().Add(GetStore().GetProperty(tag).Values()[i]);
                        }
                    }
                    Encoding encoding = type == OutlookPropertyType.PT_MV_UNICODE
                        ? Encoding.Unicode
                        : Encoding.GetEncoding(CodePage);
                    using (MemoryStream lengths = new MemoryStream())
                    {
                        int index = 0;
                        foreach (object value in property.Values())
                        {
                            // A value that is not a string is written as an empty string, so it
                            // still takes up an index slot.
                            string text = value as string ?? string.Empty;
                            string terminated = string.Concat(text, "\0");
                            byte[] bytes = encoding.GetBytes(terminated);
                            // Each length counts the terminator in bytes. With Unicode, "ab" plus
                            // the null is 6 bytes, written as a 4-byte integer.
                            lengths.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                            // Values are numbered from 0 in hex, for example streamName-00000000,
                            // then streamName-00000001.
                            file.Root().AddStream(string.Format("{0}-{1:X8}", streamName, index), new MemoryStream(bytes));
                            index++;
                        }
                        // The main stream holds only the list of lengths, in the same order as the
                        // numbered value streams.
                        file.Root().AddStream(streamName, new MemoryStream(lengths.ToArray()));
                    }
                    break;
                }
                case OutlookPropertyType.PT_MV_BINARY:
                {
                    MapiProperty property = MessageStorage.GetProperty(tag);
                    int count = GetStore().GetProperty(tag).Values().Count;
                    if (property.Values().Count == 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            property.Values().Add(GetStore().GetProperty(tag).Values()[i]);
                        }
                    }
                    using (MemoryStream lengths = new MemoryStream())
                    {
                        int index = 0;
                        foreach (object value in property.Values())
                        {
                            // Entries that are not byte arrays are skipped and do not advance the
                            // index, so the numbering has no gaps.
                            byte[] bytes = value as byte[];
                            if (bytes != null)
                            {
                                // Binary lengths take 8 bytes each, while string lengths take 4.
                                lengths.Write(BitConverter.GetBytes((long)bytes.Length), 0, 8);
                                file.Root().AddStream(string.Format("{0}-{1:X8}", streamName, index), new MemoryStream(bytes));
                                index++;
                            }
                        }
                        file.Root().AddStream(streamName, new MemoryStream(lengths.ToArray()));
                    }
                    break;
                }
                // Every other type writes the raw bytes of the property unchanged.
                default:
                    file.Root().AddStream(streamName, new MemoryStream(MessageStorage.GetProperty(tag).Data()));
                    break;
            }
        }

        // Recipient storages are numbered by their position in the list.
        for (int recipientIndex = 0; recipientIndex < recipientList.Count; recipientIndex++)
        {
            file.Root().Add(string.Format("__recip_version1.0_#{0:X8}", recipientIndex), (recipientList[recipientIndex] as Recipient).ToStorage());
        }

        for (int attachmentIndex = 0; attachmentIndex < attachmentList.Count; attachmentIndex++)
        {
            OutlookAttachment attachment = attachmentList[attachmentIndex] as OutlookAttachment;
            // The list position is used as the number unless the attachment carries its own
            // AttachNumber. Index 2 with no such property gives "__attach_version1.0_#00000002".
            int attachNumber = attachmentIndex;
            if (attachment.GetStore().Contains(ConstantHolder.AttachNumber))
            {
                attachNumber = attachment.GetStore().GetProperty(ConstantHolder.AttachNumber).ReadInt32();
            }
            string storageName = string.Format("__attach_version1.0_#{0:X8}", attachNumber);
            file.Root().Add(storageName, attachmentList[attachmentIndex].Content);
            // For an embedded item, the stream with that fixed name is removed from the attachment
            // storage. Then either a nested message or an attachment body is written in its place.
            if (attachment.GetEmbeddedStorage() != null)
            {
                ((StreamStorage)file.Root()[storageName]).Remove("__substg1.0_3701000D");
                if (attachment.GetEmbeddedStorage().IsMessage())
                {
                    WriteMessageStorage(file.Root()[storageName] as StreamStorage, attachment.GetEmbeddedStorage());
                }
                else
                {
                    WriteAttachmentBody(file.Root()[storageName] as StreamStorage, attachment.GetEmbeddedStorage());
                }
            }
        }

        // Added last, after all property, recipient and attachment entries.
        file.Root().Add(GetMapiProperties().GetName(), GetMapiProperties().GetStorage());
        file.Save(stream);
    }

    /// <summary>
    /// Puts a fixed warning text into the body at most once. It returns early when IsLicensed
    /// returns false or when the plain-text body already contains the text.
    /// </summary>
    private void AppendEvaluationWarning()
    {
        CheckLicense();
        if (!IsLicensed())
        {
            return;
        }

        string warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
        string body = GetPlainTextBody();
        body = string.IsNullOrEmpty(body) ? string.Empty : body;
        // A null plain-text body becomes empty, so Contains cannot fail.
        if (body.Contains(warning))
        {
            return;
        }

        OutlookContentType contentType = ((IOutlookMessageImpl)this).OutlookType;
        switch (contentType)
        {
            case OutlookContentType.Html:
            case OutlookContentType.Rtf:
            {
                body = ((IOutlookMessageImpl)this).BodyHtml;
                // Finds the last "<body" and then the next ">". For "<html><body>x", "<body" is at
                // 6 and ">" is at 11, so the paragraph is inserted at 12.
                int position = body.ToLower().LastIndexOf("<body");
                if (position > -1)
                {
                    position = body.IndexOf(">", position);
                }
                // When no position is found, it becomes 0, so the insert lands after the first
                // character.
                position = position < 0 ? 0 : position;
                body = body.Insert(position + 1, string.Format("\r\n<p style=\"color:red;font-size:12pt;\">{0}</p>\r\n", warning));
                SetBodyContent(body, ((IOutlookMessageImpl)this).OutlookType);
                // The same bytes, in the message code page, are copied into each of the two tags
                // that exist in the store or the transport headers.
                byte[] htmlBytes = Encoding.GetEncoding(CodePage).GetBytes(body);
                if (GetStore().Contains(269680898L))
                {
                    GetStore().GetProperty(269680898L).SetData(htmlBytes);
                }
                if (GetTransportHeaders().Contains(269680898L))
                {
                    GetTransportHeaders().GetProperty(269680898L).SetData(htmlBytes);
                }
                if (GetStore().Contains(269680670L))
                {
                    GetStore().GetProperty(269680670L).SetData(htmlBytes);
                }
                break;
            }
            default:
                // Plain text gets the warning as its first line, followed by a CRLF.
                body = string.Concat(warning, "\r\n", body);
                SetBodyContent(body, ((IOutlookMessageImpl)this).OutlookType);
                break;
        }
    }

    /// <summary>
    /// Hands the name to the shared factory instance after the disposal check.
    /// </summary>
    IPropertyValue IMessageComponent.CreateEntryForName(string name)
    {
        EnsureNotDisposed();
        return StreamReaderFactory.GetInstance().CreateEntryForName(name);
    }

    /// <summary>
    /// Makes a copy by writing this message into memory with the same serializer used for saving
    /// and reading the result back through FromStream2.
    /// </summary>
    public object Clone()
    {
        EnsureNotDisposed();
        OutlookMessage copy;
        using (MemoryStream stream = new MemoryStream())
        {
            ((IOutlookMessageImpl)this).SaveToStream(stream);
            copy = FromStream2(stream);
            stream.Close();
        }
        return copy;
    }
}
