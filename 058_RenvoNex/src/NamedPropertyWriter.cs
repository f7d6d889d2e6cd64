/*
 * Builds and updates the name-to-id map kept in node 97 of a PstContainer. The map has a GUID
 * stream of 16-byte GUIDs, an entry stream of 8-byte records, a string stream of length-prefixed
 * UTF-16 names, and bucket properties whose tags are built from 0x1000 plus a value modulo 251.
 * AddDefaultProperties starts from empty streams and writes a fixed list of names. WriteProperties
 * loads the node's streams, reuses records that already match a message's named properties and
 * appends the rest. It gives those properties tags built from 0x8000 plus the record index, then
 * writes the streams back with the carried-over buckets. Records refer to GUIDs by index plus 3,
 * with 0, 1 and 2 reserved for the empty GUID, PsMapi and PsPublicStrings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal class NamedPropertyWriter
{
    /// <summary>
    /// Property-set GUIDs are written in uppercase D format so FindGuidIndex can compare them with
    /// Guid.ToString().ToUpperInvariant(). PsMapi and PsPublicStrings are never stored in the GUID
    /// stream; they map to reserved indices instead.
    /// </summary>
    private const string PsMapi = "00020328-0000-0000-C000-000000000046";
    private const string PsPublicStrings = "00020329-0000-0000-C000-000000000046";
    private const string PsInternetHeaders = "00020386-0000-0000-C000-000000000046";
    private const string PsetidAppointment = "00062002-0000-0000-C000-000000000046";
    private const string PsetidTask = "00062003-0000-0000-C000-000000000046";
    private const string PsetidCommon = "00062008-0000-0000-C000-000000000046";
    private const string PsetidRemote = "00062014-0000-0000-C000-000000000046";
    private const string PsetidSharing = "00062040-0000-0000-C000-000000000046";
    private const string PsetidCalendarAssistant = "11000E07-B51B-40D6-AF21-CAA85EDAB1D0";
    private const string PsetidMessaging = "41F28F13-83F4-4114-A584-EEDB5A6B0BFF";

    /// <summary>
    /// Tags of the four stream properties written into node 97. Their upper 16 bits (1 to 4) are
    /// the values LoadStreams and ReadExistingProperties compare against; the lower 16 bits are
    /// 0x0003 for the bucket count and 0x0102 for the three byte streams.
    /// </summary>
    private const long BucketCountTag = 0x00010003L;
    private const long GuidStreamTag = 0x00020102L;
    private const long EntryStreamTag = 0x00030102L;
    private const long StringStreamTag = 0x00040102L;

    /// <summary>
    /// Wraps the entry stream, a flat array of 8-byte records with no header, where record n starts
    /// at byte n*8, so the record count is the length divided by 8.
    /// </summary>
    private class PropertyStream
    {
        private byte[] data;

        /// <summary>
        /// Takes the data of the first node property whose __n6b51d431df5d7f141cbececc value is 3,
        /// the upper word of EntryStreamTag; if no property matches, data stays null.
        /// </summary>
        public PropertyStream(NodeWriter node)
        {
            foreach (MapiProperty current in node.mxd())
            {
                if (current.__n6b51d431df5d7f141cbececc() == 3L)
                {
                    this.data = current.Data();
                    break;
                }
            }
        }

        public PropertyStream(byte[] bytes)
        {
            this.data = bytes;
        }

        public PropertyStream()
        {
            this.data = new byte[0];
        }

        public byte[] PropertyData()
        {
            return this.data;
        }

        public List<HeaderField> GetProperties()
        {
            List<HeaderField> list;
            int i;
            int num;
            list = new List<HeaderField>();
            // An empty stream gives an empty list; trailing bytes beyond a multiple of 8 are
            // dropped by the integer division.
            if (this.data.Length == 0)
            {
                return list;
            }
            num = this.PropertyData().Length / 8;
            for (i = 0; i < num; i++)
                list.Add(this.GetPropertyByIndex(i));
            return list;
        }

        /// <summary>
        /// Copies exactly 8 bytes from the byte offset into a new HeaderField through its alj;
        /// GetPropertyByIndex passes index*8 after checking it is below the length.
        /// </summary>
        public HeaderField GetPropertyAt(int offset)
        {
            HeaderField field;
            byte[] dstBuffer;
            if (data.Length == 0)
                return null;

            if (offset < 0 || offset > PropertyData().Length)
                throw new ArgumentException("Incorrect offset value.");

            field = new HeaderField();
            dstBuffer = new byte[8];

            Buffer.BlockCopy(PropertyData(), offset, dstBuffer, 0, dstBuffer.Length);
            field.alj(dstBuffer);
            return field;
        }

        /// <summary>
        /// Converts a record index to a byte offset, e.g. index 2 becomes offset 16, and returns
        /// null once the offset reaches the end instead of reading.
        /// </summary>
        public HeaderField GetPropertyByIndex(int index)
        {
            int num = index * 8;
            if (num >= PropertyData().Length)
            {
                return null;
            }
            return GetPropertyAt(num);
        }

        /// <summary>
        /// Adds one record whose index field is the current record count and returns its bucket
        /// tag. The bucket number is (id XOR guidIndex&lt;&lt;1|kind) mod 251 plus 0x1000; e.g. id
        /// 0x8205, guid index 4, kind 0 gives 0x8205 ^ 8 = 33293, 33293 % 251 = 161, so bucket
        /// 0x10A1, passed with 258 (0x0102) to qlj.
        /// </summary>
        public long WriteProperty(uint id, int kind, int guidIndex)
        {
            int i;
            byte[] bytes;
            uint hash17;
            uint hash31;
            long propIdentifier;
            // The count taken before the new record is added becomes that record's index, so
            // records are numbered in stream order.
            i = PropertyData().Length / 8;
            bytes = BuildPropertyEntry(id, kind, guidIndex, i);
            // hash17 is the id from bytes 0-3; the low word of hash31 is bytes 4-5, the
            // guidIndex<<1|kind value, so the index in bytes 6-7 does not affect the bucket.
            hash17 = BitConverter.ToUInt32(bytes, 0);
            hash31 = BitConverter.ToUInt32(bytes, 4);
            data = ByteArrayHelper.qlj(data, bytes);

            // The modulus 251 matches the bucket count of 251 stored under BucketCountTag, so
            // bucket numbers run from 0x1000 to 0x10FA.
            propIdentifier = ByteArrayHelper.qlj((ushort)(0x1000 + (hash17 ^ (hash31 & 0xFFFF)) % 251), (ushort)258);
            return propIdentifier;
        }

        /// <summary>
        /// Lays out a record as bytes 0-3 the id, bytes 4-5 guidIndex shifted left one bit with
        /// kind in bit 0, and bytes 6-7 the low two bytes of index, all in BitConverter's machine
        /// byte order; e.g. guid index 3 with kind 1 puts 0x0007 in bytes 4-5.
        /// </summary>
        public byte[] BuildPropertyEntry(uint id, int kind, int guidIndex, int index)
        {
            var destinationArray = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes(id), 0, destinationArray, 0, 4);
            // The three copies touch disjoint byte ranges, so their order does not matter; only
            // two of the index's four bytes are kept, so an index above 65535 wraps.
            Buffer.BlockCopy(BitConverter.GetBytes(index), 0, destinationArray, 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)(guidIndex << 1 | kind)), 0, destinationArray, 4, 2);
            return destinationArray;
        }

        /// <summary>
        /// Adds a record for the field through WriteProperty, using ale as id, alg() as kind and
        /// ald as guid index, and returns the bucket tag it computes.
        /// </summary>
        public long GetPropertyKey(HeaderField field)
        {
            return WriteProperty(field.ale, field.alg(), field.ald);
        }
    }

    /// <summary>
    /// Wraps the GUID stream of consecutive 16-byte GUIDs in Guid.ToByteArray layout; the GUID at
    /// stream position n is referred to in records as guid index n + 3.
    /// </summary>
    private class GuidStream
    {
        private byte[] data;

        /// <summary>
        /// Matches the value 2, the upper word of GuidStreamTag; data stays null when no property
        /// matches.
        /// </summary>
        public GuidStream(NodeWriter node)
        {
            foreach (MapiProperty current in node.mxd())
            {
                if (current.__n6b51d431df5d7f141cbececc() == 2L)
                {
                    this.data = current.Data();
                    break;
                }
            }
        }

        public GuidStream(byte[] bytes)
        {
            this.data = bytes;
        }

        public GuidStream()
        {
            this.data = new byte[0];
        }

        public byte[] GuidData()
        {
            return this.data;
        }

        /// <summary>
        /// Lists only the stored GUIDs in stream order; the reserved ids -3 to -1 are not included
        /// because the loop starts at 0.
        /// </summary>
        public List<Guid> GetGuids()
        {
            List<Guid> list;
            int i;
            int num;
            list = new List<Guid>();
            if (data.Length == 0)
            {
                return list;
            }
            num = data.Length / 16;
            for (i = 0; i < num; i++)
                list.Add(GetGuidById(i));
            return list;
        }

        /// <summary>
        /// An empty stream, or an offset at or past the end, gives Guid.Empty, so it reads the same
        /// as the reserved empty GUID.
        /// </summary>
        public Guid GetGuidAt(int offset)
        {
            byte[] destinationArray;
            if (data.Length == 0)
            {
                return Guid.Empty;
            }
            destinationArray = new byte[16];
            if (offset >= this.data.Length)
            {
                return Guid.Empty;
            }
            Buffer.BlockCopy(this.data, offset, destinationArray, 0, destinationArray.Length);
            return new Guid(destinationArray);
        }

        /// <summary>
        /// Ids -3, -2 and -1 stand for the empty GUID, PsMapi and PsPublicStrings without being
        /// stored. Callers pass a record's guid index minus 3, so guid indices 0, 1 and 2 reach
        /// these cases and 3 reads the first stored GUID.
        /// </summary>
        public Guid GetGuidById(int id)
        {
            switch (id)
            {
                case -3:
                    return Guid.Empty;
                case -2:
                    return new Guid(PsMapi);
                case -1:
                    return new Guid(PsPublicStrings);
            }
            int num = id * 16;
            if (num >= data.Length)
            {
                return Guid.Empty;
            }
            return GetGuidAt(num);
        }

        /// <summary>
        /// Reverses GetGuidById. It returns -2, -3 or -1 for the reserved GUIDs, the stream
        /// position of a stored GUID found by a linear scan, or -4 when the GUID is absent; -4 lies
        /// outside the reserved range, so AddGuid can tell it apart.
        /// </summary>
        public int FindGuidIndex(Guid guid)
        {
            int num = data.Length / 16;
            // Guid.ToString gives lowercase D format, so it is uppercased to compare with the
            // uppercase constants.
            string str = guid.ToString().ToUpperInvariant();
            switch (str)
            {
                case PsMapi:
                    return -2;
                case "00000000-0000-0000-0000-000000000000":
                    return -3;
                case PsPublicStrings:
                    return -1;
            }
            for (int index = 0; index < num; index++)
            {
                if (guid == GetGuidById(index))
                {
                    return index;
                }
            }
            return -4;
        }

        /// <summary>
        /// Returns the guid index stored in records, which is the FindGuidIndex result plus 3: 0
        /// for the empty GUID, 1 for PsMapi, 2 for PsPublicStrings and 3 upward for stored GUIDs. A
        /// GUID already present is not stored twice.
        /// </summary>
        public int AddGuid(Guid guid)
        {
            var bytes = guid.ToByteArray();
            var index = FindGuidIndex(guid);
            if (index == -4)
            {
                int length;
                byte[] destinationArray;

                if (data != null)
                {
                    length = data.Length;
                }
                else
                {
                    length = 0;
                }
                destinationArray = new byte[length + bytes.Length];
                if (data != null)
                {
                    Array.Copy(data, destinationArray, data.Length);
                }
                Array.Copy(bytes, 0, destinationArray, length, bytes.Length);
                data = destinationArray;
                // length >> 4 is the number of GUIDs before this one; e.g. with 32 bytes (two
                // GUIDs) already stored, the new GUID gets index 2 + 3 = 5.
                return (length >> 4) + 3;

            }
            return index + 3;
        }
    }

    /// <summary>
    /// Wraps the string stream, where each name is a 4-byte byte count, the UTF-16LE bytes and zero
    /// padding; a string-kind record stores the offset of that count as its id.
    /// </summary>
    private class StringStream
    {
        private byte[] data;

        /// <summary>
        /// Matches the value 4, the upper word of StringStreamTag; data stays null when no property
        /// matches.
        /// </summary>
        public StringStream(NodeWriter node)
        {
            foreach (MapiProperty current in node.mxd())
            {
                if (current.__n6b51d431df5d7f141cbececc() == 4L)
                {
                    this.data = current.Data();
                    break;
                }
            }
        }

        public StringStream(byte[] bytes)
        {
            this.data = bytes;
        }

        public StringStream()
        {
            this.data = new byte[0];
        }

        public byte[] StringData()
        {
            return this.data;
        }

        /// <summary>
        /// Returns null instead of throwing when the stream is empty, the offset is negative, or
        /// the count or the text would run past the end; the sums are done in long, so offset + 4 +
        /// length cannot overflow int.
        /// </summary>
        public string ReadString(int offset)
        {
            if (this.data.Length == 0)
            {
                return null;
            }
            if (offset < 0 || (long)offset + 4L > this.data.Length)
            {
                return null;
            }
            int length = BitConverter.ToInt32(this.data, offset);
            if (length < 0 || (long)offset + 4L + length > this.data.Length)
            {
                return null;
            }
            byte[] numArray = new byte[length];
            Buffer.BlockCopy(this.data, offset + 4, numArray, 0, numArray.Length);
            return Encoding.Unicode.GetString(numArray);
        }

        /// <summary>
        /// Hashes the name's UTF-16 bytes through ByteArrayHelper.qlj; AddNamedProperty uses this
        /// value both as the bucket record's id and in the bucket number.
        /// </summary>
        public uint ComputeStringHash(string text)
        {
            return ByteArrayHelper.qlj(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// Relies on ReadString finding a string at offset; the hash is taken over the decoded
        /// text.
        /// </summary>
        public uint GetStringHashAt(int offset)
        {
            return this.ComputeStringHash(this.ReadString(offset));
        }

        /// <summary>
        /// Appends one name and returns the offset where its count begins; that offset becomes the
        /// id of the string-kind record.
        /// </summary>
        public long AppendString(string text)
        {
            byte[] bytes;
            int num;
            byte[] numArray;
            int length;
            byte[] destinationArray;
            if (this.data != null)
            {
                num = this.data.Length;
            }
            else
            {
                num = 0;
            }
            bytes = Encoding.Unicode.GetBytes(text);
            // Padding is 4 - byteCount % 4, which is 1 to 4 bytes; e.g. "ab" encodes to 4 bytes
            // and gets 4 padding bytes, so the entry takes 12 bytes and each entry length stays a
            // multiple of 4.
            length = 4 - bytes.Length % 4;
            numArray = new byte[length];
            destinationArray = new byte[4 + bytes.Length + length + num];
            if (this.data != null)
            {
                Array.Copy(this.data, destinationArray, this.data.Length);
            }
            // The count written is the unpadded byte length, so ReadString and LoadStrings read
            // back only the text and never the padding.
            Array.Copy(BitConverter.GetBytes(bytes.Length), 0, destinationArray, num, 4);
            Array.Copy(bytes, 0, destinationArray, num + 4, bytes.Length);
            Array.Copy(numArray, 0, destinationArray, num + 4 + bytes.Length, numArray.Length);
            this.data = destinationArray;
            return num;
        }

        /// <summary>
        /// For string-kind records (alg() == 1), ale holds a string-stream offset; the count and
        /// text at that offset are read, and any non-empty text is passed to the record's alj.
        /// Records that point past the end or hold an empty name are left unchanged.
        /// </summary>
        public void LoadStrings(List<HeaderField> fields)
        {
            foreach (HeaderField current in fields)
            {
                if (current.alg() != 1)
                    continue;

                long offset = current.ale;
                if (offset + 4L > this.data.Length)
                    continue;

                // The count is read unsigned and checked in long arithmetic, so a count larger
                // than the remaining bytes skips the record instead of throwing.
                uint num = BitConverter.ToUInt32(this.data, (int)current.ale);
                if (offset + 4L + num > this.data.Length)
                    continue;

                byte[] dstBuffer = new byte[(long)num];
                Array.Copy(this.data, (long)(current.ale + 4u), dstBuffer, 0L, (long)(int)num);
                string text = Encoding.Unicode.GetString(dstBuffer);

                if (string.IsNullOrEmpty(text))
                    continue;

                current.alj(text);
            }
        }
    }

    /// <summary>
    /// Node id of the name-to-id map; GetNamedPropertyNode, mxh and mxk all use it.
    /// </summary>
    private const uint NameToIdMapNodeId = 97u;
    private readonly PstContainer container;
    /// <summary>
    /// The three streams are filled by LoadStreams or created empty by AddDefaultProperties and
    /// then kept, so a later WriteProperties call continues from these in-memory streams instead of
    /// rereading the node.
    /// </summary>
    private PropertyStream propertyStream;
    private GuidStream guidStream;
    private StringStream stringStream;
    /// <summary>
    /// Bag written back to node 97, holding the node's other properties plus the four stream
    /// properties; AppendBucketEntry adds bucket records into it.
    /// </summary>
    private PropertyBag2 propertyList;
    /// <summary>
    /// Set from the first 4 bytes of the property whose value is 1, if LoadStreams meets it; the
    /// bucket count written out is the constant 251.
    /// </summary>
    private int bucketCount;

    public NamedPropertyWriter(PstContainer container)
    {
        if (container == null)
        {
            throw new ArgumentNullException("_executor");
        }
        this.container = container;
    }

    /// <summary>
    /// Maps each named property the message reports onto a record of the map and stores it in the
    /// message under the resulting tag. LoadStreams must run first, because matching and appending
    /// both work on the in-memory streams.
    /// </summary>
    public void WriteProperties(OutlookMessage message)
    {
        this.LoadStreams();

        this.propertyList = this.ReadExistingProperties();
        // The record count before any additions is the index of the first new record; e.g. 40
        // existing records mean new tags start at 0x8000 + 40.
        int cNamedPropertyIDs = this.propertyStream.PropertyData().Length / 8;
        List<HeaderField> existingProperties = this.propertyStream.GetProperties();
        // LoadStrings passes each stored name to its record before the match loop compares
        // string-kind records.
        this.stringStream.LoadStrings(existingProperties);
        List<HeaderField> namedProperties = new List<HeaderField>();
        // The fields are copied into a list so the passes below iterate the same set.
        foreach (HeaderField field in message.CollectNamedProperties().__n4b227777d4dd1fc61c6f884f())
        {
            namedProperties.Add(field);
        }

        // Each field's original tag is passed to the store's __n5feceb66ffc86f38d952786c before
        // any field is retagged, so the call sees the tags the message came with.
        foreach (HeaderField field in namedProperties)
        {
            message.GetStore().__n5feceb66ffc86f38d952786c(field.Tag());
        }

        foreach (HeaderField field in namedProperties)
        {
            bool found = false;
            foreach (HeaderField known in existingProperties)
            {
                // A match is either the same numeric id with kind 0, or kind 1 with the same name
                // and a non-zero guid index, both in the same property set.
                if ((known.ale == field.ale && known.alg() == 0 && field.alg() == 0 && this.guidStream.GetGuidById(known.ald - 3) == new Guid(field.ali().ToString()))
                    || (known.alg() == 1 && known.alf() == field.alf() && known.ald != 0 && this.guidStream.GetGuidById(known.ald - 3) == new Guid(field.ali().ToString())))
                {
                    // A matching record keeps its slot. The tag is built by qlj from 0x8000 plus
                    // the record's alc and the field's own type, and no new record is added.
                    long knownTag = ByteArrayHelper.qlj((ushort)(0x8000 + known.alc), (ushort)field.Type());
                    field.SetTag(knownTag);
                    message.GetStore().__n5feceb66ffc86f38d952786c(knownTag, (MapiProperty)field);
                    found = true;
                    break;
                }
            }
            if (found)
            {
                continue;
            }

            // Fields with a non-zero kind are added by name (alf()), kind 0 by numeric id (ale),
            // both under the property-set GUID from ali().
            if (field.alg() != 0)
            {
                this.AddNamedProperty(field.alf(), field.ali().ToString(), cNamedPropertyIDs);
            }
            else
            {
                this.AddNamedProperty(field.ale, field.ali().ToString(), cNamedPropertyIDs);
            }

            // cNamedPropertyIDs is passed as the bucket record's index, then used for the tag and
            // then advanced, so each new field's tag index matches its bucket record index.
            long newTag = ByteArrayHelper.qlj((ushort)(0x8000 + cNamedPropertyIDs), (ushort)field.Type());
            field.SetTag(newTag);
            message.GetStore().__n5feceb66ffc86f38d952786c(newTag, (MapiProperty)field);
            cNamedPropertyIDs++;
        }

        // The four stream properties in the bag are replaced with the current in-memory streams;
        // the bucket count is always 251, the modulus used for bucket numbers.
        this.propertyList.__n5feceb66ffc86f38d952786c(BucketCountTag, MapiProperty.CreateFromLong(BucketCountTag, 251L));
        this.propertyList.__n5feceb66ffc86f38d952786c(EntryStreamTag, new MapiProperty(EntryStreamTag, this.propertyStream.PropertyData()));
        this.propertyList.__n5feceb66ffc86f38d952786c(GuidStreamTag, new MapiProperty(GuidStreamTag, this.guidStream.GuidData()));
        this.propertyList.__n5feceb66ffc86f38d952786c(StringStreamTag, new MapiProperty(StringStreamTag, this.stringStream.StringData()));
        // The whole bag goes to mxh for node 97, including the bucket properties carried over by
        // ReadExistingProperties and extended by AddNamedProperty.
        this.container.mxh(this.propertyList, new NodeId2(NameToIdMapNodeId));
    }

    /// <summary>
    /// Builds a fresh map and discards any streams already held, then passes it to mxk rather than
    /// mxh. The call order fixes every record index, string offset and guid index:
    /// PsInternetHeaders is stored first (3), PsPublicStrings uses reserved 2, then
    /// PsetidAppointment 4, PsetidCommon 5, PsetidRemote 6, PsetidTask 7, PsetidCalendarAssistant
    /// 8, PsetidMessaging 9 and PsetidSharing 10, so reordering the calls changes the bytes
    /// written.
    /// </summary>
    public void AddDefaultProperties()
    {
        this.propertyStream = new PropertyStream();
        this.guidStream = new GuidStream();
        this.stringStream = new StringStream();
        this.propertyList = new PropertyBag2();

        // index is each entry's slot and goes into its bucket record; it starts at 0 because the
        // streams were just emptied.
        int index = 0;
        this.AddNamedProperty("content-class", PsInternetHeaders, index++);
        this.AddNamedProperty("DRMLicense", PsPublicStrings, index++);
        this.AddNamedProperty(0x8205u, PsetidAppointment, index++);
        this.AddNamedProperty(0x8223u, PsetidAppointment, index++);
        this.AddNamedProperty(0x8231u, PsetidAppointment, index++);
        this.AddNamedProperty(0x8216u, PsetidAppointment, index++);
        this.AddNamedProperty(0x820Du, PsetidAppointment, index++);
        this.AddNamedProperty(0x820Eu, PsetidAppointment, index++);
        this.AddNamedProperty(0x8235u, PsetidAppointment, index++);
        this.AddNamedProperty(0x8236u, PsetidAppointment, index++);
        this.AddNamedProperty(0x8233u, PsetidAppointment, index++);
        this.AddNamedProperty("x-cr-hashedpuzzle", PsInternetHeaders, index++);
        this.AddNamedProperty("x-cr-puzzleid", PsInternetHeaders, index++);
        this.AddNamedProperty(0x8580u, PsetidCommon, index++);
        this.AddNamedProperty(0x8581u, PsetidCommon, index++);
        this.AddNamedProperty("urn:schemas-microsoft-com:office:outlook#storetypeprivate", PsPublicStrings, index++);
        this.AddNamedProperty(0x8510u, PsetidCommon, index++);
        this.AddNamedProperty(0x8578u, PsetidCommon, index++);
        this.AddNamedProperty("Keywords", PsPublicStrings, index++);
        this.AddNamedProperty(0x8F05u, PsetidRemote, index++);
        this.AddNamedProperty(0x8514u, PsetidCommon, index++);
        this.AddNamedProperty(0x8F07u, PsetidRemote, index++);
        this.AddNamedProperty(0x8503u, PsetidCommon, index++);
        this.AddNamedProperty(0x85A8u, PsetidCommon, index++);
        this.AddNamedProperty(0x8502u, PsetidCommon, index++);
        this.AddNamedProperty(0x8104u, PsetidTask, index++);
        this.AddNamedProperty(0x8105u, PsetidTask, index++);
        this.AddNamedProperty(0x811Cu, PsetidTask, index++);
        this.AddNamedProperty("x-ms-exchange-organization-authdomain", PsInternetHeaders, index++);
        this.AddNamedProperty(0x8570u, PsetidCommon, index++);
        this.AddNamedProperty(0x8101u, PsetidTask, index++);
        this.AddNamedProperty(0x8552u, PsetidCommon, index++);
        this.AddNamedProperty(0x8137u, PsetidTask, index++);
        this.AddNamedProperty(0x8113u, PsetidTask, index++);
        this.AddNamedProperty(0x8108u, PsetidTask, index++);
        this.AddNamedProperty(0x8123u, PsetidTask, index++);
        this.AddNamedProperty(0x8501u, PsetidCommon, index++);
        this.AddNamedProperty(0x8506u, PsetidCommon, index++);
        this.AddNamedProperty(0x8518u, PsetidCommon, index++);
        this.AddNamedProperty(0x850Eu, PsetidCommon, index++);
        this.AddNamedProperty(0x8102u, PsetidTask, index++);
        this.AddNamedProperty(0x8110u, PsetidTask, index++);
        this.AddNamedProperty(0x8111u, PsetidTask, index++);
        this.AddNamedProperty(0x8124u, PsetidTask, index++);
        this.AddNamedProperty(0x812Cu, PsetidTask, index++);
        this.AddNamedProperty(0x8129u, PsetidTask, index++);
        this.AddNamedProperty(0x812Au, PsetidTask, index++);
        this.AddNamedProperty(0x8127u, PsetidTask, index++);
        this.AddNamedProperty(0x8139u, PsetidTask, index++);
        this.AddNamedProperty(0x8112u, PsetidTask, index++);
        this.AddNamedProperty(0x8121u, PsetidTask, index++);
        this.AddNamedProperty(0x811Fu, PsetidTask, index++);
        this.AddNamedProperty(0x8103u, PsetidTask, index++);
        this.AddNamedProperty(0x8126u, PsetidTask, index++);
        this.AddNamedProperty(0x8554u, PsetidCommon, index++);
        this.AddNamedProperty(0x8560u, PsetidCommon, index++);
        this.AddNamedProperty(0x8516u, PsetidCommon, index++);
        this.AddNamedProperty(0x8517u, PsetidCommon, index++);
        this.AddNamedProperty(0x85A0u, PsetidCommon, index++);
        this.AddNamedProperty(0x85A1u, PsetidCommon, index++);
        this.AddNamedProperty(0x85BFu, PsetidCommon, index++);
        this.AddNamedProperty(0x810Fu, PsetidTask, index++);
        this.AddNamedProperty(0x8107u, PsetidTask, index++);
        this.AddNamedProperty(0x8120u, PsetidTask, index++);
        this.AddNamedProperty(0x811Bu, PsetidTask, index++);
        this.AddNamedProperty(0x8119u, PsetidTask, index++);
        this.AddNamedProperty(0x8109u, PsetidTask, index++);
        this.AddNamedProperty(0x811Au, PsetidTask, index++);
        this.AddNamedProperty(0x8115u, PsetidTask, index++);
        this.AddNamedProperty(0x8122u, PsetidTask, index++);
        this.AddNamedProperty(0x8125u, PsetidTask, index++);
        this.AddNamedProperty(0x812Bu, PsetidTask, index++);
        this.AddNamedProperty(0x812Fu, PsetidTask, index++);
        this.AddNamedProperty(0x8138u, PsetidTask, index++);
        this.AddNamedProperty(0x8132u, PsetidTask, index++);
        this.AddNamedProperty(0x8134u, PsetidTask, index++);
        this.AddNamedProperty(0x8117u, PsetidTask, index++);
        this.AddNamedProperty(0x8116u, PsetidTask, index++);
        this.AddNamedProperty(0x811Du, PsetidTask, index++);
        this.AddNamedProperty(0x811Eu, PsetidTask, index++);
        this.AddNamedProperty(0x8550u, PsetidCommon, index++);
        this.AddNamedProperty(0x8551u, PsetidCommon, index++);
        this.AddNamedProperty(0x851Cu, PsetidCommon, index++);
        this.AddNamedProperty(0x851Du, PsetidCommon, index++);
        this.AddNamedProperty(0x851Eu, PsetidCommon, index++);
        this.AddNamedProperty(0x851Fu, PsetidCommon, index++);
        this.AddNamedProperty(0x8511u, PsetidCommon, index++);
        this.AddNamedProperty(0x8515u, PsetidCommon, index++);
        this.AddNamedProperty(0x8519u, PsetidCommon, index++);
        this.AddNamedProperty(0x8542u, PsetidCommon, index++);
        this.AddNamedProperty(0x850Fu, PsetidCommon, index++);
        this.AddNamedProperty(0x851Bu, PsetidCommon, index++);
        this.AddNamedProperty(0x8513u, PsetidCommon, index++);
        this.AddNamedProperty(0x8520u, PsetidCommon, index++);
        this.AddNamedProperty(0x8540u, PsetidCommon, index++);
        this.AddNamedProperty(0x8541u, PsetidCommon, index++);
        this.AddNamedProperty(0x8524u, PsetidCommon, index++);
        this.AddNamedProperty(0x8534u, PsetidCommon, index++);
        this.AddNamedProperty(0x8535u, PsetidCommon, index++);
        this.AddNamedProperty(0x8539u, PsetidCommon, index++);
        this.AddNamedProperty(0x853Au, PsetidCommon, index++);
        this.AddNamedProperty(0x8530u, PsetidCommon, index++);
        this.AddNamedProperty(0x851Au, PsetidCommon, index++);
        this.AddNamedProperty(0x8536u, PsetidCommon, index++);
        this.AddNamedProperty(0x8537u, PsetidCommon, index++);
        this.AddNamedProperty(0x8538u, PsetidCommon, index++);
        this.AddNamedProperty(0x8543u, PsetidCommon, index++);
        this.AddNamedProperty(0x8544u, PsetidCommon, index++);
        this.AddNamedProperty(0x8545u, PsetidCommon, index++);
        this.AddNamedProperty(0x8549u, PsetidCommon, index++);
        this.AddNamedProperty(0x8582u, PsetidCommon, index++);
        this.AddNamedProperty(0x8583u, PsetidCommon, index++);
        this.AddNamedProperty(0x8586u, PsetidCommon, index++);
        this.AddNamedProperty(0x8585u, PsetidCommon, index++);
        this.AddNamedProperty(0x8584u, PsetidCommon, index++);
        this.AddNamedProperty(0x858Cu, PsetidCommon, index++);
        this.AddNamedProperty(0x858Eu, PsetidCommon, index++);
        this.AddNamedProperty(0x8593u, PsetidCommon, index++);
        this.AddNamedProperty(0x8590u, PsetidCommon, index++);
        this.AddNamedProperty(0x8595u, PsetidCommon, index++);
        this.AddNamedProperty(0x8597u, PsetidCommon, index++);
        this.AddNamedProperty(0x8591u, PsetidCommon, index++);
        this.AddNamedProperty(0x8596u, PsetidCommon, index++);
        this.AddNamedProperty("content-type", PsInternetHeaders, index++);
        this.AddNamedProperty(0x859Bu, PsetidCommon, index++);
        this.AddNamedProperty(0x859Cu, PsetidCommon, index++);
        this.AddNamedProperty("http://schemas.microsoft.com/exchange/junkemailmovestamp", PsPublicStrings, index++);
        this.AddNamedProperty(0x85A4u, PsetidCommon, index++);
        this.AddNamedProperty(0x859Fu, PsetidCommon, index++);
        this.AddNamedProperty(0x85B1u, PsetidCommon, index++);
        this.AddNamedProperty("http://schemas.microsoft.com/outlook/phishingstamp", PsPublicStrings, index++);
        this.AddNamedProperty("STS_Id", PsPublicStrings, index++);
        this.AddNamedProperty(0x85B2u, PsetidCommon, index++);
        this.AddNamedProperty(0x85B3u, PsetidCommon, index++);
        this.AddNamedProperty(0x85B5u, PsetidCommon, index++);
        this.AddNamedProperty(0x85B6u, PsetidCommon, index++);
        this.AddNamedProperty(0x85B7u, PsetidCommon, index++);
        this.AddNamedProperty(0x85B8u, PsetidCommon, index++);
        this.AddNamedProperty(0x85B9u, PsetidCommon, index++);
        this.AddNamedProperty(0x85BAu, PsetidCommon, index++);
        this.AddNamedProperty(0x85BCu, PsetidCommon, index++);
        this.AddNamedProperty("http://schemas.microsoft.com/outlook/spoofingstamp", PsPublicStrings, index++);
        this.AddNamedProperty(0x85BDu, PsetidCommon, index++);
        this.AddNamedProperty(0x85BEu, PsetidCommon, index++);
        this.AddNamedProperty(0x85C0u, PsetidCommon, index++);
        this.AddNamedProperty(0x85C1u, PsetidCommon, index++);
        this.AddNamedProperty(0x85C2u, PsetidCommon, index++);
        this.AddNamedProperty(0x85C3u, PsetidCommon, index++);
        this.AddNamedProperty("x-ms-exchange-organization-authas", PsInternetHeaders, index++);
        this.AddNamedProperty(0x0001u, PsetidCalendarAssistant, index++);
        this.AddNamedProperty(0x0003u, PsetidCalendarAssistant, index++);
        this.AddNamedProperty(0x0015u, PsetidCalendarAssistant, index++);
        this.AddNamedProperty(0x85C6u, PsetidCommon, index++);
        this.AddNamedProperty(0x85C7u, PsetidCommon, index++);
        this.AddNamedProperty(0x85C8u, PsetidCommon, index++);
        this.AddNamedProperty(0x85C9u, PsetidCommon, index++);
        this.AddNamedProperty(0x85CAu, PsetidCommon, index++);
        this.AddNamedProperty(0x85CBu, PsetidCommon, index++);
        this.AddNamedProperty(0x85CEu, PsetidCommon, index++);
        this.AddNamedProperty(0x85D8u, PsetidCommon, index++);
        this.AddNamedProperty("ApprovalDecision", PsetidMessaging, index++);
        this.AddNamedProperty("ApprovalDecisionMaker", PsetidMessaging, index++);
        this.AddNamedProperty("ApprovalDecisionTime", PsetidMessaging, index++);
        // The last call passes index without incrementing it, since no entry follows.
        this.AddNamedProperty(0x8A1Cu, PsetidSharing, index);

        // These are the same four stream properties WriteProperties writes, here in a bag that
        // holds only them and the buckets added above.
        this.propertyList.__n5feceb66ffc86f38d952786c(BucketCountTag, MapiProperty.CreateFromLong(BucketCountTag, 251L));
        this.propertyList.__n5feceb66ffc86f38d952786c(EntryStreamTag, new MapiProperty(EntryStreamTag, this.propertyStream.PropertyData()));
        this.propertyList.__n5feceb66ffc86f38d952786c(GuidStreamTag, new MapiProperty(GuidStreamTag, this.guidStream.GuidData()));
        this.propertyList.__n5feceb66ffc86f38d952786c(StringStreamTag, new MapiProperty(StringStreamTag, this.stringStream.StringData()));
        this.container.mxk(this.propertyList, NameToIdMapNodeId);
    }

    /// <summary>
    /// Writes the GUID stream and the entry stream to path as text, with each record formatted as
    /// an AddPropertyMapping line; it loads the streams first, so it also works before any write.
    /// </summary>
    internal void WriteDump(string path)
    {
        this.LoadStreams();
        using (FileStream fileStream = new FileStream(path, FileMode.Create))
        {
            StreamWriter streamWriter = new StreamWriter((Stream)fileStream);
            streamWriter.WriteLine("0x00020102:");
            List<Guid> guids = this.guidStream.GetGuids();
            foreach (Guid current in guids)
            {
                streamWriter.WriteLine(current.ToString());
            }

            streamWriter.WriteLine();
            streamWriter.WriteLine("0x00030102:");

            foreach (HeaderField current in this.propertyStream.GetProperties())
            {
                if (current.alg() == 1)
                {
                    // String-kind records print the name at their string offset, and other kinds
                    // print the numeric id as four hex digits. Both resolve the GUID from guid
                    // index minus 3, so reserved indices print the empty GUID, PsMapi or
                    // PsPublicStrings.
                    streamWriter.WriteLine("AddPropertyMapping(\"{0}\", \"{1}\", i);", (object)this.stringStream.ReadString((int)current.ale), (object)this.guidStream.GetGuidById(current.ald - 3));
                }
                else
                {
                    streamWriter.WriteLine("AddPropertyMapping(0x{0}, \"{1}\", i);", (object)current.ale.ToString("X4"), (object)this.guidStream.GetGuidById(current.ald - 3));
                }
                streamWriter.WriteLine();
            }

            // The StreamWriter is flushed but not disposed, so this flush pushes its buffered text
            // into the file before the using block closes it.
            streamWriter.Flush();
        }
    }

    /// <summary>
    /// Opens node 97 from the container; the constructor already rejects a null container.
    /// </summary>
    private NodeWriter GetNamedPropertyNode()
    {
        if (this.container == null)
        {
            return null;
        }
        return this.container.OpenNode(NameToIdMapNodeId);
    }

    /// <summary>
    /// Returns early once both the string and entry streams exist. Any stream the node lacks is
    /// made empty.
    /// </summary>
    private void LoadStreams()
    {
        if (this.stringStream != null && this.propertyStream != null)
        {
            return;
        }

        NodeWriter node = GetNamedPropertyNode();

        using (IEnumerator<MapiProperty> enumerator = node.mxd().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MapiProperty current = enumerator.Current;
                // Values 1 to 4 match the upper words of the four stream tags: 1 bucket count, 2
                // GUIDs, 3 entries, 4 strings.
                long propertyId = current.__n6b51d431df5d7f141cbececc();
                if (propertyId >= 1L && propertyId <= 4L)
                {
                    switch (propertyId)
                    {
                        case 1L:
                            // Only the first 4 bytes of the bucket-count property are read.
                            this.bucketCount = BitConverter.ToInt32(current.Data(), 0);
                            break;
                        case 2L:
                            this.guidStream = new GuidStream(current.Data());
                            break;
                        case 3L:
                            this.propertyStream = new PropertyStream(current.Data());
                            break;
                        case 4L:
                            this.stringStream = new StringStream(current.Data());
                            break;
                    }
                }
                // Scanning stops once the string, entry and guid streams are found, so a bucket
                // count that comes later in the enumeration is not read.
                if (this.stringStream != null && this.propertyStream != null && this.guidStream != null)
                {
                    break;
                }
            }
        }

        // Creating empty streams here lets later members read each stream's length without a null
        // check.
        if (this.propertyStream == null)
        {
            this.propertyStream = new PropertyStream();
        }

        if (this.guidStream == null)
        {
            this.guidStream = new GuidStream();
        }

        if (this.stringStream == null)
        {
            this.stringStream = new StringStream();
        }
    }

    /// <summary>
    /// Copies every property of node 97 except the four stream properties, keyed by tag, so the
    /// bucket properties and any others carry over. WriteProperties then puts the current streams
    /// back in beside them.
    /// </summary>
    private PropertyBag2 ReadExistingProperties()
    {
        PropertyBag2 bag = new PropertyBag2();
        NodeWriter node = GetNamedPropertyNode();
        foreach (MapiProperty current in node.mxd())
        {
            long propertyId = current.__n6b51d431df5d7f141cbececc();
            if (propertyId >= 1L && propertyId <= 4L)
                continue;
            bag.__n5feceb66ffc86f38d952786c(current.Tag(), current);
        }
        return bag;
    }

    /// <summary>
    /// Adds an 8-byte record to bucket propId. An existing bucket's data is replaced with qlj of
    /// the old data and the record; a missing bucket is created holding only the record.
    /// </summary>
    private void AppendBucketEntry(long propId, byte[] bytes)
    {
        if (this.propertyList.__nd4735e3a265e16eee03f5971(propId))
        {
            byte[] array = ByteArrayHelper.qlj(propertyList.__n6b86b273ff34fce19d6b804e(propId).Data(), bytes);
            propertyList.__n6b86b273ff34fce19d6b804e(propId).SetData(array);
            return;
        }

        this.propertyList.__n5feceb66ffc86f38d952786c(propId, new MapiProperty(propId, bytes));
    }

    /// <summary>
    /// Registers a numeric named property: it stores the GUID if new, adds a kind-0 record and adds
    /// a record with the caller's index to the bucket WriteProperty computed. E.g. 0x8205 in
    /// PsetidAppointment during AddDefaultProperties gets guid index 4 and index 2, and lands in
    /// bucket 0x10A1.
    /// </summary>
    private void AddNamedProperty(uint propertyId, string guid, int index)
    {
        int num1 = guidStream.AddGuid(new Guid(guid));
        long num2 = propertyStream.WriteProperty(propertyId, 0, num1);
        byte[] bytes = propertyStream.BuildPropertyEntry(propertyId, 0, num1, index);
        this.AppendBucketEntry(num2, bytes);
    }

    /// <summary>
    /// Registers a string named property: the name is appended to the string stream, and the
    /// entry-stream record's id is its offset, while the bucket record's id is the name's hash.
    /// </summary>
    private void AddNamedProperty(string namedPropertyName, string guid, int index)
    {
        int num1 = guidStream.AddGuid(new Guid(guid));
        long namedPropertyIdentifier = stringStream.AppendString(namedPropertyName);
        long num2 = propertyStream.WriteProperty((uint)namedPropertyIdentifier, 1, num1);
        byte[] bytes = propertyStream.BuildPropertyEntry(stringStream.ComputeStringHash(namedPropertyName), 1, num1, index);
        // The bucket number comes from the name hash rather than the offset WriteProperty used:
        // 0x1000 + (hash ^ (guidIndex << 1 | 1)) % 251; e.g. with guid index 3 the hash is XORed
        // with 7 before the modulus.
        num2 = ByteArrayHelper.qlj((ushort)(0x1000 + (stringStream.ComputeStringHash(namedPropertyName) ^ ((uint)(num1 << 1 | 1) & 0xFFFF)) % 251), (ushort)258);
        this.AppendBucketEntry(num2, bytes);
    }
}
