/*
 * Writes a record header stamped with a column number, then each child record in list order, to
 * either a byte buffer or a TransferStream. The length field in the header is the base payload
 * size plus RowOffset. Size counts the header struct plus the Size of every child.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class BlockRecord : RecordBase
    {
        private ushort column;
        /// <summary>
        /// Added to GetPayloadSize() for the header length in both Write overloads, so setting 6 on
        /// a payload of 10 writes 16.
        /// </summary>
        private int rowOffset;

        private RecordCollection children = new RecordCollection();

        public BlockRecord(ushort column, ushort code, ushort options) : base(code, options)
        {
            this.column = column;
        }

        /// <summary>
        /// The offset is passed by ref through the header write and through each child write, so
        /// each piece starts where the previous one ended.
        /// </summary>
        public override void Write(byte[] buffer, ref int offset)
        {
            CellBinaryUtils.WriteCellRecord(this.column, GetCode(), GetOptions(), GetPayloadSize() + this.rowOffset, buffer, ref offset);
            foreach (RecordBase current in this.children)
            {
                current.Write(buffer, ref offset);
            }
        }

        /// <summary>
        /// Mirrors the buffer overload: the header goes first, then the children in collection
        /// order.
        /// </summary>
        public override void Write(TransferStream stream)
        {
            CellBinaryUtils.WriteCellRecord(this.column, GetCode(), GetOptions(), GetPayloadSize() + this.rowOffset, stream);
            foreach (RecordBase current in this.children)
            {
                current.Write(stream);
            }
        }

        /// <summary>
        /// Unsafe is needed only for sizeof on the BiffHeader struct. With no children, Size equals
        /// the header size alone.
        /// </summary>
        public override unsafe int Size
        {
            get
            {
                int num = sizeof(BiffHeader);
                foreach (RecordBase current in this.children)
                {
                    num += current.Size;
                }
                return num;
            }
        }

        public ushort Column
        {
            get
            {
                return this.column;
            }
            set
            {
                this.column = value;
            }
        }

        public int RowOffset
        {
            get
            {
                return this.rowOffset;
            }
            set
            {
                this.rowOffset = value;
            }
        }

        public RecordCollection Children
        {
            get
            {
                return this.children;
            }
        }
    }
}
