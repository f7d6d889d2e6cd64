/*
 * Builds a map of properties for one message, keyed by tag, along with a payload decoded using the
 * node id, and exposes common message fields from that map. One constructor reads tags from a
 * NodeIndex's property table, and the other takes the properties a NodeWriter already holds. Both
 * pass sender-name values through ByteArrayHelper.Decode with the Unicode or ANSI format,
 * depending on the tag. The string getters prefer the Unicode tag, fall back to the ANSI tag and
 * return an empty string when neither is present, while the enum getters fall back to a default
 * value.
 */
using System;
using System.Text;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;
using RenvoNex.Outlook;

internal sealed class MessageProperties
{
    /// <summary>
    /// This is null after the parameterless constructor, and PayloadText turns that null into an
    /// empty string.
    /// </summary>
    private readonly byte[] payload;
    /// <summary>
    /// Only the NodeIndex constructor sets this; the other constructors leave it null.
    /// </summary>
    private readonly NodeId2 nodeId;
    /// <summary>
    /// The bag is created inline, so every constructor, including the empty one, starts with an
    /// empty bag and the getters never see null.
    /// </summary>
    private readonly PropertyBag2 properties = new PropertyBag2();

    public MessageProperties()
    {
    }

    internal MessageProperties(NodeIndex nodeIndex, byte[] nodeIdBytes, byte[] data)
    {
        // The first four bytes of nodeIdBytes are read as the node id in the platform's byte
        // order, following BitConverter.
        this.nodeId = new NodeId2(BitConverter.ToUInt32(nodeIdBytes, 0));
        this.payload = ByteArrayHelper.Decode(this.nodeId, data);

        foreach (var directoryEntry in nodeIndex.GetPropertyTable().GetTags())
        {
            var streamValue = (byte[])null;

            // Only the two sender-name tags get this extra decode step; every other value is
            // stored exactly as ReadPropertyValue returned it.
            if (directoryEntry.GetData1() == ConstantHolder.SenderNameUnicodeTag)
            {
                streamValue = ByteArrayHelper.Decode(nodeIndex.ReadPropertyValue(directoryEntry, nodeIdBytes), FileFormatVersion.Unicode);
            }
            else if (directoryEntry.GetData1() == ConstantHolder.SenderNameAnsiTag)
            {
                streamValue = ByteArrayHelper.Decode(nodeIndex.ReadPropertyValue(directoryEntry, nodeIdBytes), FileFormatVersion.ANSI);
            }
            else
            {
                streamValue = nodeIndex.ReadPropertyValue(directoryEntry, nodeIdBytes);
            }

            // A null read drops the tag, so later ContainsKey checks treat it as absent and the
            // getters use their fallback.
            if (streamValue == null)
            {
                continue;
            }

            // The key and the MapiProperty's tag are the same value widened to long.
            this.properties.Add((long)directoryEntry.GetData1(), new MapiProperty((long)directoryEntry.GetData1(), streamValue));
        }
    }

    internal MessageProperties(NodeWriter nodeWriter, NodeId2 nodeId, byte[] data)
    {
        // The nodeId passed in is used to decode the payload but is not kept in the field.
        this.payload = ByteArrayHelper.Decode(nodeId, data);

        foreach (MapiProperty property in nodeWriter.GetProperties())
        {
            if (property.Tag == ConstantHolder.SenderNameUnicodeTag)
            {
                // Sender-name data is replaced through SetData before the property is added;
                // properties with other tags are added unchanged.
                property.SetData(ByteArrayHelper.Decode(property.Data, FileFormatVersion.Unicode));
            }
            else if (property.Tag == ConstantHolder.SenderNameAnsiTag)
            {
                property.SetData(ByteArrayHelper.Decode(property.Data, FileFormatVersion.ANSI));
            }

            this.properties.Add(property.Tag, property);
        }
    }

    public OutlookImportance Importance
    {
        get 
        {
            if (this.properties.ContainsKey((long)ConstantHolder.ImportanceTag))
            {
                // The stored bytes are read as a 32-bit integer and cast straight to the enum, so
                // an unlisted number gives an unnamed enum value rather than an error.
                return (OutlookImportance)this.properties.GetProperty(ConstantHolder.ImportanceTag).ReadInt32();
            }

            return OutlookImportance.Normal;
        }
    }

    public string Subject
    {
        get
        {
            if (this.GetProperties().ContainsKey((long)ConstantHolder.SubjectUnicodeTag))
            {
                // Encoding.Unicode is UTF-16 little-endian, and the Unicode tag wins even when an
                // ANSI tag is also present.
                return Encoding.Unicode.GetString(this.GetProperties().GetProperty(ConstantHolder.SubjectUnicodeTag).Data);
            }

            if (this.GetProperties().ContainsKey((long)ConstantHolder.SubjectAnsiTag))
            {
                // Encoding.ASCII turns any byte above 0x7F into '?', so ANSI text with accented
                // characters loses them here.
                return Encoding.ASCII.GetString(this.GetProperties().GetProperty(ConstantHolder.SubjectAnsiTag).Data);
            }

            return string.Empty;
        }
    }

    public OutlookSensitivity Sensitivity
    {
        get
        {
            if (this.properties.ContainsKey((long)ConstantHolder.SensitivityTag))
            {
                return (OutlookSensitivity)this.properties.GetProperty(ConstantHolder.SensitivityTag).ReadInt32();
            }

            return OutlookSensitivity.None;
        }
    }

    public byte[] Payload
    {
        get
        {
            return this.payload;
        }
    }

    public string PayloadText
    {
        get
        {
            if (this.payload != null)
            {
                // For example, payload bytes 01 02 03 give "AQID".
                return Convert.ToBase64String(this.payload);
            }

            return string.Empty;
        }
    }

    public string SenderName
    {
        get
        {
            // This follows the same Unicode-then-ANSI order as Subject, and the stored bytes were
            // already passed once through ByteArrayHelper.Decode when a constructor added them.
            if (this.GetProperties().ContainsKey((long)ConstantHolder.SenderNameUnicodeTag))
            {
                return Encoding.Unicode.GetString(this.GetProperties().GetProperty(ConstantHolder.SenderNameUnicodeTag).Data);
            }         
            
            if (this.GetProperties().ContainsKey((long)ConstantHolder.SenderNameAnsiTag))
            {
                return Encoding.ASCII.GetString(this.GetProperties().GetProperty(ConstantHolder.SenderNameAnsiTag).Data);
            }

            return string.Empty;
        }
    }

    public string SenderAddress
    {
        get
        {
            if (this.GetProperties().ContainsKey((long)ConstantHolder.SenderAddressUnicodeTag))
            {
                return Encoding.Unicode.GetString(this.GetProperties().GetProperty(ConstantHolder.SenderAddressUnicodeTag).Data);
            }

            if (this.GetProperties().ContainsKey((long)ConstantHolder.SenderAddressAnsiTag))
            {
                return Encoding.ASCII.GetString(this.GetProperties().GetProperty(ConstantHolder.SenderAddressAnsiTag).Data);
            }

            return string.Empty;
        }
    }

    public string InternetMessageId
    {
        get
        {
            if (this.GetProperties().ContainsKey((long)ConstantHolder.MessageIdUnicodeTag))
            {
                return Encoding.Unicode.GetString(this.GetProperties().GetProperty(ConstantHolder.MessageIdUnicodeTag).Data);
            }

            if (this.GetProperties().ContainsKey((long)ConstantHolder.MessageIdAnsiTag))
            {
                return Encoding.ASCII.GetString(this.GetProperties().GetProperty(ConstantHolder.MessageIdAnsiTag).Data);
            }

            return string.Empty;
        }
    }

    public string ReplyToAddress
    {
        get
        {
            if (this.GetProperties().ContainsKey((long)ConstantHolder.ReplyToUnicodeTag))
            {
                return Encoding.Unicode.GetString(this.GetProperties().GetProperty(ConstantHolder.ReplyToUnicodeTag).Data);
            }

            if (this.GetProperties().ContainsKey((long)ConstantHolder.ReplyToAnsiTag))
            {
                return Encoding.ASCII.GetString(this.GetProperties().GetProperty(ConstantHolder.ReplyToAnsiTag).Data);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Returns the field itself rather than a copy, so changes made through it show up in every
    /// getter.
    /// </summary>
    public PropertyBag2 GetProperties()
    {
        return this.properties;
    }
}
