/*
 * Writes one 16-byte fixed-size property entry to a stream. The entry holds the key in 4 bytes and
 * the owner value in the first of the next 4 bytes. That header is followed either by the value
 * itself for fixed-size types or by a 4-byte size for variable-length and multi-value types, and
 * then zero padding. Serialize validates its arguments and delegates to WriteEntry. Subclasses
 * call it first and then add substreams for the data the entry only sizes. WriteValue encodes
 * fixed-size values in the byte layout that ReadTypedValue decodes.
 */
using System;
using System.Text;
using System.IO;

namespace RenvoNex
{
    internal class PropertySerializer
    {
        /// <summary>
        /// The storage, property and options must be non-null. This base version only validates the
        /// storage and does not write to it.
        /// </summary>
        public virtual void Serialize(CompoundStorage A_0, System.IO.Stream A_1, PropertyItem2 A_2, EncodingOptions A_3)
        {
            if (A_0 == null)
            {
                throw new System.ArgumentNullException("root");
            }
            if (A_2 == null)
            {
                throw new System.ArgumentNullException("messageObjImplObjImplProperty");
            }
            if (A_3 == null)
            {
                throw new System.ArgumentNullException("context");
            }
            PropertySerializer.WriteEntry(A_1, A_2, A_3);
        }
        protected static void WriteEntry(System.IO.Stream A_0, PropertyItem2 A_1, EncodingOptions A_2)
        {
            // The entry's start is kept so the padding below can bring it to 16 bytes.
            long currPos = A_0.Position;
            A_0.Write(BitConverter.GetBytes((uint)A_1.GetKey()), 0, 4);
            // Only the low byte of the owner value is kept; the other three bytes are zero.
            A_0.Write(new Byte[4] { (byte)(int)A_1.GetOwner(), 0, 0, 0 }, 0, 4);
            StatusCode2 loc = A_1.GetCode();
            switch (loc)
            {
                case StatusCode2.Short:
                case StatusCode2.Integer:
                case StatusCode2.Float:
                case StatusCode2.Double:
                case StatusCode2.Currency:
                case StatusCode2.ApplicationTime:
                case StatusCode2.Error:
                case StatusCode2.Boolean:
                case StatusCode2.Object:
                case StatusCode2.Int64:
                case StatusCode2.DateTime:
                    // Fixed-size values go inline after the 8-byte header. The widest is 8 bytes,
                    // so they always fit within 16.
                    PropertySerializer.WriteValue(A_0, A_1.GetValue(), A_1.GetCode());
                    break;
                case StatusCode2.StringValue:
                    {
                        int length;
                        if (A_2.Encoding() == null)
                        {
                            // The +1 accounts for a single-byte null terminator, so "abc" in a
                            // one-byte-per-character encoding gives 4.
                            length = System.Text.Encoding.Default.GetByteCount(A_1.AsString()) + 1;
                        }
                        else
                        {
                            length = A_2.Encoding().GetByteCount(A_1.AsString()) + 1;
                        }

                        A_0.Write(BitConverter.GetBytes(length), 0, 4);
                    }
                    break;
                case StatusCode2.String:
                    {
                        // The +2 accounts for a UTF-16 null terminator, so "abc" gives 6 + 2 = 8.
                        int length = System.Text.Encoding.Unicode.GetByteCount(A_1.AsString()) + 2;
                        A_0.Write(BitConverter.GetBytes(length), 0, 4);
                    }
                    break;
                case StatusCode2.Guid:
                    A_0.Write(BitConverter.GetBytes(16), 0, 4);
                    break;
                case StatusCode2.Binary:
                    // Only the size is recorded here; the bytes themselves are left to other
                    // writers.
                    A_0.Write(BitConverter.GetBytes(A_1.AsBytes().Length), 0, 4);
                    break;
                case StatusCode2.ShortArray:
                case StatusCode2.IntegerArray:
                case StatusCode2.FloatArray:
                case StatusCode2.DoubleArray:
                case StatusCode2.CurrencyArray:
                case StatusCode2.ApplicationTimeArray:
                case StatusCode2.Int64Array:
                case StatusCode2.StringValueArray:
                case StatusCode2.StringArray:
                case StatusCode2.DateTimeArray:
                case StatusCode2.GuidArray:
                case StatusCode2.BinaryArray:
                    // The size is the element count times the per-type element size. For example,
                    // 3 elements of 8 bytes give 24.
                    A_0.Write(BitConverter.GetBytes(A_1.AsList().Count * PropertyTypeHelper.GetPropertySize(A_1.GetCode())), 0, 4);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("messageObjImplObjImplProperty", "Invalid property type");
            }

            // Pad the entry to 16 bytes
            int padding = (int)(currPos + 16 - A_0.Length);
            // For an entry started at 0, an Integer value ends at 12 and gets 4 zero bytes, while
            // a Boolean ends at 9 and gets 7.
            int num;
            for (num = 0; num < padding; num++)
            {
                A_0.WriteByte(0);
            }
        }
        /// <summary>
        /// Handles only fixed-size type codes; every other code throws.
        /// </summary>
        protected static void WriteValue(System.IO.Stream A_0, object A_1, StatusCode2 A_2)
        {
            StatusCode2 loc = A_2;
            switch (loc)
            {
                case StatusCode2.Error:
                case StatusCode2.Integer:
                case StatusCode2.Object:
                    // The unboxing cast needs a boxed int exactly, so a boxed short or long here
                    // throws InvalidCastException.
                    A_0.Write(BitConverter.GetBytes((int)A_1), 0, 4);
                    break;
                case StatusCode2.Boolean:
                    // A bool becomes a single byte, 1 or 0.
                    A_0.WriteByte(Convert.ToByte(A_1));
                    break;
                case StatusCode2.Short:
                    A_0.Write(BitConverter.GetBytes((short)A_1), 0, 2);
                    break;
                case StatusCode2.Float:
                    A_0.Write(BitConverter.GetBytes((float)A_1), 0, 4);
                    break;
                case StatusCode2.Double:
                    A_0.Write(BitConverter.GetBytes((double)A_1), 0, 8);
                    break;
                case StatusCode2.Currency:
                    A_0.Write(BitConverter.GetBytes((long)A_1), 0, 8);
                    break;
                case StatusCode2.ApplicationTime:
                    {
                        DateTime dateTime = (DateTime)A_1;
                        // Stored as OLE Automation days so ReadTypedValue can rebuild it by adding
                        // those days to its base date.
                        double d = dateTime.ToOADate();
                        A_0.Write(BitConverter.GetBytes(d), 0, 8);
                    }
                    break;
                case StatusCode2.DateTime:
                    {
                        DateTime dateTime = (DateTime)A_1;
                        // A DateTime of Local kind is converted to UTC before the file time is
                        // taken.
                        long l = dateTime.ToFileTimeUtc();
                        A_0.Write(BitConverter.GetBytes(l), 0, 8);
                    }
                    break;
                case StatusCode2.Guid:
                    A_0.Write(((Guid)A_1).ToByteArray(), 0, 16);
                    break;
                case StatusCode2.Int64:
                    A_0.Write(BitConverter.GetBytes((long)A_1), 0, 8);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("type");
            }
        }
    }
}
