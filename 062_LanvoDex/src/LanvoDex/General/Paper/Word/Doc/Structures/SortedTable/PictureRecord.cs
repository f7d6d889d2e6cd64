/*
 * Reads and writes a fixed-layout picture record. The layout is two signed 16-bit offsets, then
 * width and height through the 16-bit helpers, then 10 skipped bytes, then four BorderInfo blocks,
 * then 4 trailing skipped bytes. Load and Save walk the fields in the same order, and that order
 * must stay matched for a saved record to load back. Skipped bytes are written as zeros rather
 * than kept.
 */
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures.SortedTable
{
    internal class PictureRecord:RecordBase
    {
        /// <summary>
        /// Each BorderInfo starts as an instance because Load calls ReadFrom and Save calls WriteTo
        /// on it directly. Setting one to null through its setter makes both throw
        /// NullReferenceException.
        /// </summary>
        private BorderInfo border = new BorderInfo();
        private BorderInfo shadow = new BorderInfo();
        private BorderInfo fill = new BorderInfo();
        private BorderInfo outline = new BorderInfo();
        private short leftOffset;
        internal short LeftOffset()
        {
            return this.leftOffset;
        }

        internal void LeftOffset(short value)
        {
            this.leftOffset = value;
        }

        private short topOffset;
        /// <summary>
        /// These are stored as int but written through the 16-bit helpers, so only values that fit
        /// that width keep their meaning.
        /// </summary>
        private int width;
         private int height;
        internal short TopOffset()
        {
            return this.topOffset;
        }

        internal void TopOffset(short value)
        {
            this.topOffset = value;
        }

        internal int Width()
        {
            return this.width;
        }

        internal void Width(int value)
        {
            this.width = value;
        }

        internal int Height()
        {
            return this.height;
        }

        internal void Height(int value)
        {
            this.height = value;
        }

        internal BorderInfo Border()
        {
            return this.border;
        }


        internal void Border(BorderInfo value)
        {
            this.border = value;
        }

        internal BorderInfo Shadow()
        {
            return this.shadow;
        }

        internal void Shadow(BorderInfo value)
        {
            this.shadow = value;
        }

        internal BorderInfo Fill()
        {
            return this.fill;
        }

        internal void Fill(BorderInfo value)
        {
            this.fill = value;
        }

        internal BorderInfo Outline()
        {
            return this.outline;
        }

        internal void Outline(BorderInfo value)
        {
            this.outline = value;
        }


        protected override void Load(System.IO.BinaryReader reader)
        {
            // BinaryReader.ReadInt16 consumes two little-endian bytes as a signed value. Save's
            // writer.Write(short) writes the same two bytes back.
            this.LeftOffset(reader.ReadInt16());
            this.TopOffset(reader.ReadInt16());
            this.Width(BinaryHelper.ReadUInt16(reader));
            this.Height(BinaryHelper.ReadUInt16(reader));
            reader.ReadBytes(10);
            // The blocks are read in the order Border, Shadow, Fill, Outline. That differs from
            // the field declaration order and must match the order in Save.
            this.Border().ReadFrom(reader);
            this.Shadow().ReadFrom(reader);
            this.Fill().ReadFrom(reader);
            this.Outline().ReadFrom(reader);
            reader.ReadBytes(4);
        }

        protected override void Save(System.IO.BinaryWriter writer)
        {
            writer.Write(this.LeftOffset());
            writer.Write(this.TopOffset());
            BinaryHelper.WriteUInt16(writer, this.Width());
            BinaryHelper.WriteUInt16(writer, this.Height());
            // Ten zero bytes fill the span that Load skips.
            writer.Write(new byte[10]);
            this.Border().WriteTo(writer);
            this.Shadow().WriteTo(writer);
            this.Fill().WriteTo(writer);
            this.Outline().WriteTo(writer);
            // Four zero bytes close the record, matching the four bytes Load skips.
            writer.Write(new byte[4]);
            return;
        }

    }
}
