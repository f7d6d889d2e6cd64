/*
 * Turns a 16-byte property entry into a property item. When the item's index lies in the extended
 * range, it then resolves a property-set GUID and either a numeric id or a Unicode name from the
 * named-property substorage of a second storage. Subclasses override the entry-reading step; the
 * base version only checks its arguments. Static helpers pull fixed fields out of an entry, and
 * ReadTypedValue decodes a raw value buffer by its type code. Every stream read here resets the
 * position to zero afterwards, so later readers of the same stream start at the beginning.
 */
using System;
using System.Text;
using System.IO;

namespace RenvoNex
{
    internal abstract class NamedPropertyReader
    {
        /// <summary>
        /// A_0 is the storage the entry's data comes from, and A_1 the storage holding the
        /// named-property substorage. ResolveNamedProperty dereferences the item at once, so the
        /// entry reader that runs must return a non-null item.
        /// </summary>
        public PropertyItem2 ReadNamedProperties(CompoundStorage A_0, CompoundStorage A_1, EncodingOptions A_2, byte[] A_3)
        {
            return ResolveNamedProperty(ReadNamedPropertyEntry(A_0, A_2, A_3), A_1);
        }
        /// <summary>
        /// Requires a storage, options and exactly 16 bytes of entry data. It returns null, so
        /// overrides call it only for these checks and build the item themselves.
        /// </summary>
        protected virtual PropertyItem2 ReadNamedPropertyEntry(CompoundStorage A_0, EncodingOptions A_1, byte[] A_2)
        {
            if (A_0 == null)
            {
                throw new System.ArgumentNullException("root");
            }

            if (A_2 == null || A_2.Length != 16)
            {
                throw new System.ArgumentException("Array length is invalid", "data");
            }

            if (A_1 == null)
            {
                throw new System.ArgumentNullException("context");
            }

            return null;
        }
        private static PropertyItem2 ResolveNamedProperty(PropertyItem2 A_0, CompoundStorage A_1)
        {
            // Indices below 32768 are ordinary properties and pass through unchanged.
            if (!A_0.IsExtendedIndex())
            {
                return A_0;
            }

            CompoundStorage namedStorage = A_1.GetStorage(SubstorageNames.NameIdStreamName());
            if (namedStorage == null)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }

            MemoryStream entryStream = namedStorage.GetStream(SubstorageNames.Stream0003Name());
            if (entryStream == null)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }

            // Extended indices start at 32768, and each entry in stream 0003 is 8 bytes. For
            // example, index 32770 gives entry 2, which is bytes 16 to 23.
            int entryIndex = A_0.GetIndex() - 32768;
            // Uses long arithmetic so a large index cannot overflow. The whole 8-byte entry must
            // fit, so a 24-byte stream allows entries 0 to 2.
            if (entryIndex < 0 || 8L * entryIndex + 8 > entryStream.Length)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }
            byte[] entry = new byte[8];
            entryStream.Position = 8 * entryIndex;
            entryStream.Read(entry, 0, 8);
            entryStream.Position = 0;

            // First 4 bytes are the name id or the offset in the string stream.
            uint nameOffset = BitConverter.ToUInt32(entry, 0);
            // Next 2 bytes hold the kind flag and the GUID index.
            int kindAndGuid = BitConverter.ToUInt16(entry, 4);
            // Bit 0 is the kind flag and the remaining bits are the GUID index. For example,
            // 0x0007 gives GUID index 3 with the kind bit set.
            int guidIndex = kindAndGuid >> 1;

            // Indices 1 and 2 map to fixed property-set ids without touching the GUID stream.
            // Index 0 falls through and then fails the range check below.
            if (guidIndex == 1)
            {
                A_0.SetIdentifier(PropertySetIds.MessagePropertySetId);
            }
            else if (guidIndex == 2)
            {
                A_0.SetIdentifier(PropertySetIds.AttachmentPropertySetId);
            }
            else
            {
                MemoryStream guidStream = namedStorage.GetStream(SubstorageNames.Stream0002Name());
                if (guidStream == null)
                {
                    throw new System.IO.InvalidDataException("Invalid named properties");
                }

                // Index 3 and above count from the start of stream 0002 in 16-byte steps, so index
                // 4 reads bytes 16 to 31.
                if (guidIndex < 3 || 16L * (guidIndex - 3) + 16 > guidStream.Length)
                {
                    throw new System.IO.InvalidDataException("Invalid named properties");
                }

                byte[] guidArray = new byte[16];
                guidStream.Position = 16 * (guidIndex - 3);
                guidStream.Read(guidArray, 0, 16);
                guidStream.Position = 0;

                A_0.SetIdentifier(new Guid(guidArray));
            }

            // With the kind bit clear, the property is identified by number: the first 4 bytes are
            // stored as that id and no name is read.
            if ((kindAndGuid & 1) <= 0)
            {
                A_0.SetFlags(nameOffset);
                return A_0;
            }

            MemoryStream nameStream = namedStorage.GetStream(SubstorageNames.Stream0004Name());
            if (nameStream == null)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }

            // There must be room for the 4-byte length prefix before it can be read.
            if ((long)nameOffset + 4 > nameStream.Length)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }

            int nameLength = PropertyStreamHelper.ReadEntryLength(nameStream, nameOffset);
            // The name must fit after its prefix. For example, offset 8 with length 10 occupies
            // bytes 12 to 21, so the stream needs at least 22 bytes.
            if (nameLength < 0 || (long)nameOffset + 4 + nameLength > nameStream.Length)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }
            byte[] name = new byte[nameLength];
            // The first 4 bytes of a name entry are its byte length.
            nameStream.Position = nameOffset + 4;
            nameStream.Read(name, 0, nameLength);
            nameStream.Position = 0;

            A_0.SetName(System.Text.Encoding.Unicode.GetString(name));
            A_0.SetParameters(AvailabilityState.Value1); // string-named (kind bit set)

            return A_0;
        }
        /// <summary>
        /// Bytes 2 and 3 are read as an unsigned 16-bit value, so the result lies between 0 and
        /// 65535.
        /// </summary>
        protected static int ReadIndexField(byte[] A_0)
        {
            return BitConverter.ToUInt16(A_0, 2);
        }
        /// <summary>
        /// Only byte 4 is used and it is cast to SearchFlags directly, with no range check.
        /// </summary>
        protected static SearchFlags ReadKindField(byte[] A_0)
        {
            SearchFlags flag;
            flag = (SearchFlags)A_0[4];
            return flag;
        }
        /// <summary>
        /// Bytes 0 to 3 are read as unsigned and widened to long, so values above int.MaxValue stay
        /// positive.
        /// </summary>
        protected static long
            ReadOffsetField(byte[] A_0)
        {
            return BitConverter.ToUInt32(A_0, 0);
        }
        /// <summary>
        /// A_1 is the offset where the value starts. Fixed-size types read only their own width
        /// from there, while text and binary types take everything from A_1 to the end of the
        /// array.
        /// </summary>
        protected static object ReadTypedValue(byte[] A_0, int A_1, StatusCode2 A_2, EncodingOptions A_3)
        {
            object a = null;
            StatusCode2 flag = A_2;
            switch (flag)
            {
                case StatusCode2.Error:
                case StatusCode2.Integer:
                case StatusCode2.Object:
                    // These three codes share the 4-byte signed integer layout that WriteValue
                    // uses for them.
                    a = BitConverter.ToInt32(A_0, A_1);
                    break;
                case StatusCode2.Boolean:
                    // Any nonzero byte reads as true.
                    a = Convert.ToBoolean(A_0[A_1]);
                    break;
                case StatusCode2.Short:
                    a = BitConverter.ToInt16(A_0, A_1);
                    break;
                case StatusCode2.Float:
                    a = BitConverter.ToSingle(A_0, A_1);
                    break;
                case StatusCode2.Double:
                    a = BitConverter.ToDouble(A_0, A_1);
                    break;
                case StatusCode2.Currency:
                    a = BitConverter.ToInt64(A_0, A_1);
                    break;
                case StatusCode2.ApplicationTime:
                    {
                        // The double counts days from the fixed base date below, with the fraction
                        // as time of day, so 1.5 means one day and twelve hours after it. This
                        // mirrors the ToOADate call in PropertySerializer.
                        double d = BitConverter.ToDouble(A_0, A_1);
                        DateTime dt = new DateTime(1899, 12, 30);
                        dt = dt.AddDays(d);
                        a = dt;
                    }
                    break;
                case StatusCode2.DateTime:
                    {
                        long l = BitConverter.ToInt64(A_0, A_1);
                        // The 8 bytes are a Windows file time in 100-nanosecond intervals, and the
                        // result has Kind Utc.
                        a = DateTime.FromFileTimeUtc(l);
                    }
                    break;
                case StatusCode2.Guid:
                    // The GUID is built from the whole array, which must be exactly 16 bytes long
                    // or the constructor throws.
                    a = new Guid(A_0);
                    break;
                case StatusCode2.Int64:
                    a = BitConverter.ToInt64(A_0, A_1);
                    break;
                case StatusCode2.StringValue:
                    {
                        // Falls back to Encoding.Default exactly as PropertySerializer does when
                        // sizing such strings.
                        Encoding encoding = A_3.Encoding() ?? System.Text.Encoding.Default;
                        string result = encoding.GetString(A_0, A_1, A_0.Length - A_1);
                        // Trailing nulls are trimmed, so "abc\0\0" becomes "abc".
                        a = result.TrimEnd("\0".ToCharArray());
                    }
                    break;
                case StatusCode2.String:
                    {
                        string result = System.Text.Encoding.Unicode.GetString(A_0, A_1, A_0.Length - A_1);
                        a = result.TrimEnd("\0".ToCharArray());
                    }
                    break;
                case StatusCode2.Binary:
                    {
                        // An offset equal to the array length yields an empty array.
                        int length = A_0.Length - A_1;
                        byte[] bytes = new Byte[length];
                        Array.Copy(A_0, A_1, bytes, 0, length);
                        a = bytes;
                    }
                    break;
                default:
                    // Array and other unlisted type codes are rejected here.
                    throw new System.ArgumentOutOfRangeException("propertyType");
            }

            return a;
        }
    }
}
