/*
 * Keeps a document's text as one string divided into pieces, and converts between character
 * offsets and byte positions in the table stream. TextOffsets holds the piece boundaries, one more
 * entry than there are pieces. The other lists run in parallel, one entry per piece: stream
 * position, compressed flag, and indexes into deduplicated modifier and toggle value lists, with
 * -1 meaning none. Read fills these lists, InsertText and AppendText edit Text and move the
 * boundaries, and Write2 writes the pieces back along with a rebuilt piece table. A compressed
 * piece takes one byte per character, and any other piece takes two.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class TextPositionMap
{
    private ArrayList streamPositions;
    internal ArrayList TextOffsets;
    private ArrayList compressedFlags;
    private ArrayList modifierGroups;
    private ArrayList modifierValues;
    private ArrayList modifierIndexes;
    private ArrayList toggleValues;
    private ArrayList toggleIndexes;
    private ArrayList children;
    internal string Text;
    /// <summary>
    /// Stays true until the first AppendText call, which replaces Text instead of appending to it.
    /// </summary>
    internal bool FirstWrite = true;

    public TextPositionMap()
    {
        streamPositions = new ArrayList();
        TextOffsets = new ArrayList();
        compressedFlags = new ArrayList();
        modifierGroups = new ArrayList();
        modifierValues = new ArrayList();
        modifierIndexes = new ArrayList();
        toggleValues = new ArrayList();
        toggleIndexes = new ArrayList();
        children = new ArrayList();
    }

    public ArrayList GetChildren()
    {
        return children;
    }

    public string GetText()
    {
        return (string)Text.Clone();
    }

    /// <summary>
    /// The last boundary marks the end of the text; the method returns 0 when no pieces are loaded.
    /// </summary>
    public long GetLastOffset()
    {
        if (TextOffsets.Count != 0)
            return (long)TextOffsets[TextOffsets.Count - 1];
        return 0L;
    }

    private void ClearTables()
    {
        streamPositions.Clear();
        TextOffsets.Clear();
        compressedFlags.Clear();
        modifierGroups.Clear();
        modifierValues.Clear();
        modifierIndexes.Clear();
        toggleValues.Clear();
        toggleIndexes.Clear();
    }

    /// <summary>
    /// Inserts the text, then moves later boundaries of this map, and of each child's item offsets,
    /// by the text length.
    /// </summary>
    public void InsertText(long position, string text, bool compressed)
    {
        Text = Text.Insert((int)position, text);
        int index = TextOffsets.BinarySearch(position);
        // When position is not found, this gives the piece that contains it. A hit on the final
        // boundary steps back to the last piece, so text inserted at the end joins that piece.
        if (index < 0)
            index = ~index - 1;
        else if (index == TextOffsets.Count - 1)
            index--;

        // When the encodings match, the piece simply grows. For the last piece, only the end
        // boundary is left to move.
        if ((bool)compressedFlags[index] == compressed)
        {
            if (index + 1 >= TextOffsets.Count - 1)
            {
                TextOffsets[index + 1] = (long)TextOffsets[index + 1] + text.Length;
            }
            else
            {
                for (int i = index + 1; i < TextOffsets.Count; i++)
                    TextOffsets[i] = (long)TextOffsets[i] + text.Length;
            }
        }
        else if (index + 1 >= TextOffsets.Count - 1)
        {
            // When the encodings differ, a new piece is split off at position and inherits the
            // same modifier and toggle indexes. Because the flags differ here, the flag expression
            // always yields false, so the new piece is uncompressed.
            modifierIndexes.Insert(index, modifierIndexes[index]);
            toggleIndexes.Insert(index, toggleIndexes[index]);
            TextOffsets.Insert(index + 1, position);
            compressedFlags.Insert(index + 1, (bool)compressedFlags[index] ? compressed : false);
            TextOffsets[index + 2] = (long)TextOffsets[index + 2] + text.Length;
        }
        else
        {
            modifierIndexes.Insert(index, modifierIndexes[index]);
            toggleIndexes.Insert(index, toggleIndexes[index]);
            TextOffsets.Insert(index + 1, position);
            compressedFlags.Insert(index + 1, (bool)compressedFlags[index] ? compressed : false);
            for (int i = index + 2; i < TextOffsets.Count; i++)
                TextOffsets[i] = (long)TextOffsets[i] + text.Length;
        }

        // Child item lists hold offsets into the same text and are shifted by the same rule.
        foreach (IItemProvider child in children)
            ShiftOffsets(child.Items, position, (long)text.Length);
    }

    /// <summary>
    /// Adds length to every offset after the one at or before position; an offset equal to position
    /// stays put. Example: offsets [0,10,20] with position 5 and length 3 become [0,13,23].
    /// </summary>
    private void ShiftOffsets(ArrayList offsets, long position, long length)
    {
        int index = offsets.BinarySearch(position);
        if (index < 0)
            index = ~index - 1;
        if (index + 1 >= offsets.Count - 1)
        {
            offsets[index + 1] = (long)offsets[index + 1] + length;
            return;
        }
        for (int i = index + 1; i < offsets.Count; i++)
            offsets[i] = (long)offsets[i] + length;
    }

    internal void AppendText(string text)
    {
        // The first call replaces Text and sets the end boundary to its length. Later calls
        // append, so new text always joins the last piece.
        if (FirstWrite)
        {
            Text = text;
            TextOffsets[TextOffsets.Count - 1] = (long)text.Length;
            FirstWrite = false;
            return;
        }
        Text += text;
        TextOffsets[TextOffsets.Count - 1] = (long)TextOffsets[TextOffsets.Count - 1] + text.Length;
    }

    /// <summary>
    /// Rebuilds each UTF-16 code unit from its little-endian byte pair and reports whether all of
    /// them are at most 255.
    /// </summary>
    private bool FitsSingleByte()
    {
        byte[] bytes = Encoding.Unicode.GetBytes(Text);
        for (int i = 0; i < bytes.Length; i += 2)
        {
            int code = bytes[i + 1] << 8 | bytes[i];
            if (code > 255)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Rewrites the pieces starting where the first piece was read, so streamPositions must already
    /// be filled, as Read does. It then records the new positions, writes the piece table, and
    /// stores the text length.
    /// </summary>
    public void Write2(WordDocumentStreams streams)
    {
        // If any character is above 255, every piece is written as two-byte Unicode.
        if (!FitsSingleByte())
        {
            for (int i = 0; i < compressedFlags.Count; i++)
                compressedFlags[i] = false;
        }

        StyleArrayRecord pieces = new StyleArrayRecord(0L);
        streams.TableWriter.BaseStream.Position = (long)streamPositions[0];
        streamPositions.Clear();
        for (int index = 0; index < TextOffsets.Count - 1; index++)
        {
            pieces.FirstItems.Add(TextOffsets[index]);
            streamPositions.Add(streams.TableWriter.BaseStream.Position);
            long start = (long)TextOffsets[index];
            long length = (long)TextOffsets[index + 1] - (long)TextOffsets[index];
            string piece = Text.Substring((int)start, (int)length);
            if (!(bool)compressedFlags[index])
                streams.TableWriter.Write(Encoding.Unicode.GetBytes(piece));
            else
                streams.TableWriter.Write(Encoding.GetEncoding(1252).GetBytes(piece));

            PackedFlags flags = new PackedFlags();
            flags.Flag = (bool)compressedFlags[index];
            // The stored position is doubled for compressed pieces, and Read halves it back.
            flags.Bits = (long)streamPositions[index];
            if (flags.Flag)
                flags.Bits = flags.Bits * 2L;

            PieceDescriptor descriptor = new PieceDescriptor();
            descriptor.HasOperand = false;
            descriptor.Flags = flags;
            // A piece carries at most one operand, and a modifier value takes precedence over a
            // toggle value.
            if ((int)modifierIndexes[index] != -1)
            {
                descriptor.HasOperand = true;
                descriptor.Operand = (ModifierValue)modifierValues[(int)modifierIndexes[index]];
            }
            else if ((int)toggleIndexes[index] != -1)
            {
                descriptor.HasOperand = true;
                descriptor.Operand = (ToggleValue)toggleValues[(int)toggleIndexes[index]];
            }
            pieces.SecondItems.Add(descriptor);
        }

        // Pads to the next 512-byte boundary. For example, at position 1300 the sector is 2, so
        // 1536 - 1300 = 236 zero bytes are written.
        if (streams.TableWriter.BaseStream.Position % 512L != 0L)
        {
            int sector = (int)(streams.TableWriter.BaseStream.Position >> 9);
            short padding = (short)(((sector + 1) << 9) - streams.TableWriter.BaseStream.Position);
            streams.TableWriter.Write(new byte[(int)padding]);
        }

        // Adds the closing boundary, so the table holds one more offset than descriptors.
        pieces.FirstItems.Add(TextOffsets[TextOffsets.Count - 1]);
        TextPieceTable table = new TextPieceTable();
        PieceTableContext context = new PieceTableContext();
        context.Record = pieces;
        context.Length = (long)pieces.ComputedSize;
        table.context = context;
        foreach (ModifierGroup group in modifierGroups)
        {
            ContainerRecord container = new ContainerRecord();
            container.SetBody(group);
            table.items.Add(container);
        }
        streams.WriteRecord(table);
        streams.CurrentFileTable.TextLength = Text.Length;
    }

    /// <summary>
    /// Converts the byte distance from the start of the containing piece into characters. Example:
    /// a piece at stream position 1000 with text offset 10 is uncompressed, so position 1006 gives
    /// 3 characters and offset 13. The piece end itself is accepted; any position past it throws
    /// ArgumentException.
    /// </summary>
    public long ToTextOffset(long streamPosition)
    {
        int index = streamPositions.BinarySearch(streamPosition);
        if (index >= 0)
            return (long)TextOffsets[index];
        index = ~index - 1;
        long delta = streamPosition - (long)streamPositions[index];
        if (!(bool)compressedFlags[index])
            delta /= 2L;
        if (delta <= (long)TextOffsets[index + 1] - (long)TextOffsets[index])
            return (long)TextOffsets[index] + delta;
        throw new ArgumentException();
    }

    /// <summary>
    /// Take boundaries [0,10,20], stream positions [1000,2000], and an uncompressed first piece:
    /// offset 5 maps to 1000 + 5*2 = 1010. The final boundary has no stream position of its own, so
    /// it is measured from the start of the last piece.
    /// </summary>
    public long ToStreamPosition(long textOffset)
    {
        int index = TextOffsets.BinarySearch(textOffset);
        if (index >= 0 && index != streamPositions.Count)
            return (long)streamPositions[index];
        if (index < 0)
            index = ~index;
        index--;
        long delta = textOffset - (long)TextOffsets[index];
        if (!(bool)compressedFlags[index])
            delta *= 2L;
        return (long)streamPositions[index] + delta;
    }

    /// <summary>
    /// Rejects negative counts, or counts beyond the remaining bytes, so a bad piece table fails
    /// instead of yielding short text.
    /// </summary>
    private static byte[] ReadPieceBytes(BinaryReader reader, long count)
    {
        long available = Math.Max(0L, reader.BaseStream.Length - reader.BaseStream.Position);
        if (count < 0L || count > available)
            throw new InvalidDataException();
        return reader.ReadBytes((int)count);
    }

    private int FindModifierValue(ModifierValue value)
    {
        for (int i = 0; i < modifierValues.Count; i++)
        {
            if (modifierValues[i].Equals(value))
                return i;
        }
        return -1;
    }

    private int FindToggleValue(ToggleValue value)
    {
        for (int i = 0; i < toggleValues.Count; i++)
        {
            if (toggleValues[i].Equals(value))
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Reads the piece table from the WordReader at the file table's offset, then reads each
    /// piece's characters from the table stream and appends them to Text.
    /// </summary>
    public void Read(WordDocumentStreams streams)
    {
        ClearTables();
        streams.WordReader.BaseStream.Seek(streams.CurrentFileTable.PieceTableOffset, SeekOrigin.Begin);
        TextPieceTable table = new TextPieceTable();
        table.Read(streams.WordReader);
        foreach (ContainerRecord container in table.items)
            modifierGroups.Add(container.GetBody());

        StyleArrayRecord pieces = table.context.Record;
        for (int index = 0; index < pieces.FirstItems.Count - 1; index++)
        {
            TextOffsets.Add(pieces.FirstItems[index]);
            PieceDescriptor descriptor = (PieceDescriptor)pieces.SecondItems[index];
            compressedFlags.Add(descriptor.Flags.Flag);
            if (descriptor.Operand == null)
            {
                modifierIndexes.Add(-1);
                toggleIndexes.Add(-1);
            }
            else if (descriptor.Operand.GetType().Equals(typeof(ModifierValue)))
            {
                // Equal operands share one list entry; ArrayList.Add returns the index of the new
                // entry.
                int found = FindModifierValue((ModifierValue)descriptor.Operand);
                if (found == -1)
                    found = modifierValues.Add(descriptor.Operand);
                modifierIndexes.Add(found);
                toggleIndexes.Add(-1);
            }
            else
            {
                int found = FindToggleValue((ToggleValue)descriptor.Operand);
                if (found == -1)
                    found = toggleValues.Add(descriptor.Operand);
                toggleIndexes.Add(found);
                modifierIndexes.Add(-1);
            }

            long length = (long)pieces.FirstItems[index + 1] - (long)pieces.FirstItems[index];
            // For an uncompressed piece, Bits is the byte position and each character takes two
            // bytes.
            if (!descriptor.Flags.Flag)
            {
                streams.TableReader.BaseStream.Position = descriptor.Flags.Bits;
                streamPositions.Add(streams.TableReader.BaseStream.Position);
                // StartOffset takes the position of the first piece read, and only while it is
                // still 0.
                if (streams.StartOffset == 0L)
                    streams.StartOffset = streams.TableReader.BaseStream.Position;
                byte[] bytes = ReadPieceBytes(streams.TableReader, length * 2L);
                Text += Encoding.Unicode.GetString(bytes);
            }
            else
            {
                // A compressed piece stores a doubled position and reads one code page 1252 byte
                // per character.
                streams.TableReader.BaseStream.Position = descriptor.Flags.Bits / 2L;
                streamPositions.Add(streams.TableReader.BaseStream.Position);
                if (streams.StartOffset == 0L)
                    streams.StartOffset = streams.TableReader.BaseStream.Position;
                byte[] bytes = ReadPieceBytes(streams.TableReader, length);
                Text += Encoding.GetEncoding(1252).GetString(bytes);
            }
        }
        // Adds the closing boundary, leaving TextOffsets one entry longer than the per-piece
        // lists.
        TextOffsets.Add(pieces.FirstItems[pieces.FirstItems.Count - 1]);
    }
}
