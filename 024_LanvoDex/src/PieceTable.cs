/*
 * Keeps a document's text as one string split into pieces, each stored in a stream either as code
 * page 1252 bytes or as UTF-16. textPositions holds the piece boundaries, while compressed,
 * fontIndices and imageIndices hold one entry per piece. ReadFrom rebuilds these lists from the
 * table the stream header points to and decodes each piece's bytes into text. InsertText and
 * AppendText then edit text and boundaries, and WriteToStream rewrites the pieces back to back and
 * writes a new table. GetSourceOffset and GetStreamPosition convert between stream byte offsets
 * and text positions using sourceOffsets as last read or written.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;

internal class PieceTable {
    /// <summary>
    /// Stream byte offset where each piece starts; InsertText leaves it alone, so only ReadFrom and
    /// WriteToStream rebuild it.
    /// </summary>
    ArrayList sourceOffsets;
    /// <summary>
    /// Ascending boxed longs: piece i spans textPositions[i] up to textPositions[i+1], and the
    /// final entry is the text length, so there is one more entry than pieces.
    /// </summary>
    internal ArrayList textPositions;
    /// <summary>
    /// Per piece, true for code page 1252 storage at one byte per char, false for UTF-16 at two
    /// bytes per char.
    /// </summary>
    ArrayList compressed;
    ArrayList chunks;
    ArrayList fonts;
    ArrayList fontIndices;
    ArrayList images;
    ArrayList imageIndices;
    ArrayList children;
    internal String text;

    public ArrayList GetChildren() {
        return children;
    }

    public String GetText() {
        return (String)text.Clone();
    }
    public long GetLastPosition() {
        if (textPositions.Count != 0)
            return (long)textPositions[textPositions.Count - 1];
        return 0;
    }

    internal bool firstAppend = true;

    public PieceTable() {
        sourceOffsets = new ArrayList();
        textPositions = new ArrayList();
        compressed = new ArrayList();
        chunks = new ArrayList();
        fonts = new ArrayList();
        fontIndices = new ArrayList();
        images = new ArrayList();
        imageIndices = new ArrayList();
        children = new ArrayList();
    }
    /// <summary>
    /// Clears the per-piece lists only; text, children and firstAppend keep their values, and
    /// ReadFrom appends decoded pieces to text with +=.
    /// </summary>
    void Reset() {
        sourceOffsets.Clear();
        textPositions.Clear();
        compressed.Clear();
        chunks.Clear();
        fonts.Clear();
        fontIndices.Clear();
        images.Clear();
        imageIndices.Clear();
    }

    public void InsertText(long pos, String str, bool makeNew)
    {
        text = text.Insert((int)pos, str);

        // find insert contpos
        int i = textPositions.BinarySearch(pos);
        // Not found: ~i is the first boundary above pos, so one less is the piece holding pos.
        // With boundaries [0,10,20], pos 15 gives -3, then ~(-3)-1 = 1.
        if (i < 0)
        {
            i = ~i - 1;
        }
        else if (i == textPositions.Count - 1)
        {
            i--;
        }

        // Matching flag: the string joins piece i and only later boundaries move; with [0,10,20]
        // and 3 chars at 15 the final boundary becomes 23.
        if ((bool)compressed[i] == makeNew)
        {
            // insert into an existing part
            if (i + 1 >= textPositions.Count - 1)
            {
                textPositions[i + 1] = (long)textPositions[i + 1] + str.Length;
            }
            else
            {
                for (int j = i + 1; j < textPositions.Count; j++)
                {
                    textPositions[j] = (long)textPositions[j] + str.Length;
                }
            }
        }
        else if (i + 1 >= textPositions.Count - 1)
        {
            // Otherwise a boundary at pos splits piece i, the new piece copies its font and image
            // indices, and since the flags differ here its compressed flag is always false.
            // Example: [0,10,20], flags [true,true], makeNew false, 2 chars at 15 give
            // [0,10,15,22] and [true,true,false], so the new piece holds the inserted text plus
            // the old tail.
            fontIndices.Insert(i, fontIndices[i]);
            imageIndices.Insert(i, imageIndices[i]);
            textPositions.Insert(i + 1, pos);
            compressed.Insert(i + 1, (bool)compressed[i] && makeNew);
            textPositions[i + 2] = (long)textPositions[i + 2] + str.Length;
        }
        else
        {
            // create new part
            fontIndices.Insert(i, fontIndices[i]);
            imageIndices.Insert(i, imageIndices[i]);
            textPositions.Insert(i + 1, pos);
            compressed.Insert(i + 1, (bool)compressed[i] && makeNew);

            // adjust contpos after insert point
            int j1 = i + 2;
            for (; j1 < textPositions.Count; j1++)
            {
                textPositions[j1] = (long)textPositions[j1] + str.Length;
            }
        }

        foreach (PieceNode ut in children)
            ShiftPositions(ut.GetPositions(), pos, (long)str.Length);
    }

    private void ShiftPositions(ArrayList cu1, long pos, long len)
    {
        // find contpos greater than or equal to pos
        int i = cu1.BinarySearch(pos);
        // Unlike InsertText an exact hit is not adjusted, so an entry equal to pos stays and only
        // later ones move; pos must lie below the last entry so that cu1[i+1] exists.
        if (i < 0)
        {
            i = ~i - 1;
        }
        if (i + 1 >= cu1.Count - 1)
        {
            cu1[i + 1] = (long)cu1[i + 1] + len;
        }
        else
        {
            for (int j = i + 1; j < cu1.Count; j++)
            {
                cu1[j] = (long)cu1[j] + len;
            }
        }
    }

    internal void AppendText(String str)
    {
        // Only the final piece grows, and textPositions must already hold a boundary because the
        // constructor leaves it empty.
        if (firstAppend)
        {
            text = str;
            textPositions[textPositions.Count - 1] = (long)str.Length;
            firstAppend = false;
        }
        else
        {
            text += str;
            textPositions[textPositions.Count - 1] = (long)textPositions[textPositions.Count - 1] + str.Length;
        }
    }

    bool IsSingleByte()
    {
        // The UTF-16LE bytes are recombined into code units; any unit above 255, including each
        // surrogate half, means one byte per char cannot hold the text. Empty text yields true.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
        for (int i = 0; i < bytes.Length; i += 2)
        {
            int ch = (bytes[i + 1] << 8) | bytes[i];
            if (ch > 255)
                return false;
        }
        return true;
    }

    public void WriteToStream(StreamContext stream) {
        // One such char turns every piece to UTF-16, and the flags stay changed after the write.
        if (!IsSingleByte())
        {
            for (int k = 0; k < compressed.Count; k++)
            {
                compressed[k] = false;
            }
        }

        EntryTable koffs = new EntryTable(0L);
        // Pieces are rewritten from where the first piece began, and sourceOffsets is refilled
        // with the new offsets.
        stream.GetWriter().BaseStream.Position = (long)sourceOffsets[0];
        sourceOffsets.Clear();

        for (int i = 0; i < textPositions.Count - 1; i++)
        {
            koffs.GetPositions().Add(textPositions[i]);
            sourceOffsets.Add(stream.GetWriter().BaseStream.Position);
            long start = (long)textPositions[i];
            long len = (long)textPositions[i + 1] - (long)textPositions[i];
            string piece = text.Substring((int)start, (int)len);

            if ((bool)compressed[i])
            {
                // normal char encoding
                stream.GetWriter().Write(System.Text.Encoding.GetEncoding(1252).GetBytes(piece));
            }
            else
            {
                // Unicode char encoding
                stream.GetWriter().Write(System.Text.Encoding.Unicode.GetBytes(piece));
            }

            Scalar scalar = new Scalar();
            scalar.SetCompressed((bool)compressed[i]);
            scalar.SetOffset((long)sourceOffsets[i]);
            if (scalar.IsCompressed())
            {
                // Compressed pieces record twice their byte offset; ReadFrom halves it before
                // seeking.
                scalar.SetOffset(scalar.GetOffset() * 2);
            }

            Slot stexd = new Slot();
            stexd.SetHasReference(false);
            stexd.SetScalar(scalar);
            if ((int)fontIndices[i] != -1)
            {
                stexd.SetHasReference(true);
                stexd.SetReference((FontReference)fonts[(int)fontIndices[i]]);
            }
            else if ((int)imageIndices[i] != -1)
            {
                stexd.SetHasReference(true);
                stexd.SetReference((ImageReference)images[(int)imageIndices[i]]);
            }
            koffs.GetSlots().Add(stexd);
        }

        long ofs = stream.GetWriter().BaseStream.Position;
        // Pads with zero bytes to the next multiple of 512: ofs 1300 gives xblk 2 and xadd 1536 -
        // 1300 = 236.
        if (ofs % 512 != 0) {
            int xblk = (int)(ofs >> 9);
            short xadd = (short)(((xblk + 1) << 9) - ofs);
            byte[] ss1 = new byte[xadd];
            stream.GetWriter().Write(ss1);
        }

        koffs.GetPositions().Add(textPositions[textPositions.Count - 1]);

        ContentGroup treeNode = new ContentGroup();
        LongOperandRecord record = new LongOperandRecord();
        record.SetValue(koffs);
        record.SetNumber((long)koffs.GetCount());
        treeNode.Offsets = record;
        foreach (Chunk chunk in chunks)
        {
            Descriptor tshort = new Descriptor();
            tshort.SetChunk(chunk);
            treeNode.Descriptors.Add(tshort);
        }

        stream.WriteTable(treeNode);
        stream.GetHeader().TextLength = text.Length;
    }

    public long GetSourceOffset(long sp)
    {
        int i = sourceOffsets.BinarySearch(sp);
        if (i >= 0)
            return (long)textPositions[i];

        if (i == -1)
            throw new ArgumentException();

        // Piece i is the last starting before sp, and its byte distance is halved for UTF-16. With
        // offsets [1024,1034], flags [true,false], boundaries [0,10,20], sp 1040 picks piece 1,
        // diff 6 becomes 3, result 13; a distance past the piece length throws, as does sp before
        // the first offset.
        i = ~i - 1;
        long diff = sp - (long)sourceOffsets[i];
        if (!(bool)compressed[i])
            diff >>= 1;

        if (diff <= (long)textPositions[i + 1] - (long)textPositions[i])
        {
            long pp = ((long)textPositions[i] + diff);
            return pp;
        }
        throw new ArgumentException();
    }

    public long GetStreamPosition(long sp)
    {
        int i = textPositions.BinarySearch(sp);
        if (i < 0)
        {
            i = ~i;
        }
        else
        {
            // A hit on the final boundary falls through and yields the end of the last piece.
            if (i != sourceOffsets.Count)
                return (long)sourceOffsets[i];
        }

        // Piece i-1 holds sp and UTF-16 doubles the char distance; with the tables above, sp 13
        // gives diff 3, then 6, result 1040.
        i -= 1;
        long diff = sp - (long)textPositions[i];

        if (!(bool)compressed[i])
        {
            diff <<= 1;
        }

        return (long)sourceOffsets[i] + diff;
    }

    private static int AvailableByteCount(Stream s, long chars, int bytesPerChar)
    {
        // Clamps to the bytes left in s and to int range: 5 chars at 2 bytes with 20 bytes left
        // returns 10, with 7 left returns 7.
        long avail = Math.Max(0L, s.Length - s.Position);
        if (chars > avail / bytesPerChar)
            return (int)Math.Min(avail, (long)int.MaxValue);
        return (int)Math.Min(chars * bytesPerChar, (long)int.MaxValue);
    }

    int IndexOfFont(FontReference gl)
    {
        for (int i = 0; i < fonts.Count; i++)
        {
            if (fonts[i].Equals(gl))
            {
                return i;
            }
        }
        return -1;
    }
    int IndexOfImage(ImageReference fl)
    {
        for (int i = 0; i < images.Count; i++)
        {
            if (images[i].Equals(fl))
            {
                return i;
            }
        }
        return -1;
    }

    public void ReadFrom(StreamContext stream)
    {
        Reset();

        stream.GetTableReader().BaseStream.Seek(stream.GetHeader().TableOffset, SeekOrigin.Begin);

        ContentGroup tnode = new ContentGroup();
        tnode.Read(stream.GetTableReader());

        foreach (Descriptor sht in tnode.Descriptors)
        {
            chunks.Add(sht.GetChunk());
        }

        EntryTable chunkTab = tnode.Offsets.GetValue();

        for (int i = 0; i < chunkTab.GetPositions().Count - 1; i++)
        {
            textPositions.Add(chunkTab.GetPositions()[i]);

            Slot cde1 = (Slot)chunkTab.GetSlots()[i];
            compressed.Add(cde1.GetScalar().IsCompressed());

            if (cde1.GetReference() == null)
            {
                fontIndices.Add(-1);
                imageIndices.Add(-1);
            }
            else if (cde1.GetReference().GetType().Equals(typeof(FontReference)))
            {
                // Only the exact FontReference type lands here; every other reference is cast to
                // ImageReference below, and equal references share one list entry.
                int blockstart = IndexOfFont((FontReference)cde1.GetReference());
                if (blockstart == -1)
                {
                    blockstart = fonts.Add(cde1.GetReference());
                }
                fontIndices.Add(blockstart);
                imageIndices.Add(-1);
            }
            else
            {
                int blockstart = IndexOfImage((ImageReference)cde1.GetReference());
                if (blockstart == -1)
                {
                    blockstart = images.Add(cde1.GetReference());
                }
                imageIndices.Add(blockstart);
                fontIndices.Add(-1);
            }

            long len = (long)chunkTab.GetPositions()[i + 1] - (long)chunkTab.GetPositions()[i];
            if (len < 0)
                throw new ArgumentException();

            if (cde1.GetScalar().IsCompressed())
            {
                // The stored offset is doubled for compressed pieces, so halving it gives the byte
                // position.
                stream.GetReader().BaseStream.Position = cde1.GetScalar().GetOffset() / 2;
                sourceOffsets.Add(stream.GetReader().BaseStream.Position);
                if (stream.GetMode() == 0)
                {
                    stream.SetTextStart(stream.GetReader().BaseStream.Position);
                }

                // normal char encoding
                byte[] buf = stream.GetReader().ReadBytes(AvailableByteCount(stream.GetReader().BaseStream, len, 1));
                text += Encoding.GetEncoding(1252).GetString(buf);
            }
            else
            {
                stream.GetReader().BaseStream.Position = cde1.GetScalar().GetOffset();
                sourceOffsets.Add(stream.GetReader().BaseStream.Position);
                if (stream.GetMode() == 0)
                {
                    stream.SetTextStart(stream.GetReader().BaseStream.Position);
                }

                // Unicode encoded
                byte[] buf = stream.GetReader().ReadBytes(AvailableByteCount(stream.GetReader().BaseStream, len, 2));
                text += Encoding.Unicode.GetString(buf);
            }
        }

        // This last position closes the final piece and is the expected text length.
        textPositions.Add(chunkTab.GetPositions()[chunkTab.GetPositions().Count - 1]);
    }

}
