// Class held by no folder under this name: the drawing (MSO) record base that the records of this namespace's
// callers derive from. It is EscherRecord (the fullest copy: header parsing, writing with header, cloning, the
// stream helpers) under the name and namespace these callers use; the constructors take either family as parent,
// and the stream helpers are given the short names the callers call.
using System.IO;

namespace MellaRio.Core.Parser.Biff_Records.MsoDrawing
{
    internal abstract class MsoRecordBase : EscherRecord
    {
        protected MsoRecordBase()
        {
        }

        protected MsoRecordBase(EscherRecord parent)
            : base(parent)
        {
        }

        protected MsoRecordBase(EscherRecord parent, byte[] data, int offset)
            : base(parent, data, offset)
        {
        }

        protected MsoRecordBase(EscherRecord parent, byte[] data, int offset, BiffRecordProvider provider)
            : base(parent, data, offset, provider)
        {
        }

        protected MsoRecordBase(EscherRecord parent, Stream stream)
            : base(parent, stream, null)
        {
        }

        internal static void dth(Stream stream, int value)
        {
            WriteInt32(stream, value);
        }

        // ShapeRecord3.2 writes its uint flags (and shape id) with it, where its twin ShapeRecord.cs calls WriteUInt32
        internal static void dth(Stream stream, uint value)
        {
            WriteUInt32(stream, value);
        }

        internal static int dtk(Stream stream)
        {
            return ReadInt32(stream);
        }

        internal static void esc(Stream stream, ushort value)
        {
            WriteUInt16(stream, value);
        }

        internal static void esc(Stream stream, uint value)
        {
            WriteUInt32(stream, value);
        }

        internal static void esc(Stream stream, int value)
        {
            WriteInt32(stream, value);
        }

        internal static uint esg(Stream stream)
        {
            return ReadUInt32(stream);
        }

        internal static int esf(Stream stream)
        {
            return ReadInt32(stream);
        }

        internal static uint dtl(Stream stream)
        {
            return ReadUInt32(stream);
        }

        internal static ushort __n6b86b273ff34fce19d6b804e(Stream stream)
        {
            return ReadUInt16(stream);
        }

        internal static void WriteValue(Stream stream, int value)
        {
            WriteInt32(stream, value);
        }

        internal static void WriteInt(Stream stream, int value)
        {
            WriteInt32(stream, value);
        }

        internal static int ReadInt(Stream stream)
        {
            return ReadInt32(stream);
        }
    }
}
