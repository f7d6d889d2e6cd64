/*
 * Reads and writes the paragraph's formatting as a binary record in fixed order, so the two
 * methods must keep their reads and writes in the same sequence. The constructor only stores the
 * context. The border, shading and spacing sub-objects come from the lazy getters and handle their
 * own parts of the record. Deserialize unpacks the flag word into separate fields, and Serialize
 * packs a new word from those fields rather than from the stored flags. One word, 30 bytes and one
 * doubleword are skipped on read and written as zeros.
 */
using welritec = WelriTec;
using spireio = System.IO;

internal partial class ParagraphProperties
    {
        internal ParagraphProperties(ContextSource context)
        {
            this.context = context;
        }

        internal void Deserialize(spireio::Stream stream)
        {
            styleIndex = BinaryIoHelper.ReadUInt16(stream);

            // The getters create the sub-objects if needed, so these calls never act on null.
            GetBorders().rkr(stream);
            GetShading().rkf(stream);

            // The raw word is kept in flags, so the bit getters match the stream, and it is also
            // split into the fields below.
            flags = BinaryIoHelper.ReadUInt16(stream);

            // Bits 1 to 4 give a level of 0 to 15.
            numberingLevel = (flags & 0x1E) >> 1;

            // Bit 5 clear means None. With bit 5 set, bit 6 picks Clean, and otherwise the state
            // is AfterClean. Serialize reverses this mapping.
            if ((flags & 0x20) == 0)
                proofState = welritec.ProofState.None;
            else
                proofState = ((flags & 0x40) != 0) ? welritec.ProofState.Clean : welritec.ProofState.AfterClean;

            keepLines = ((flags & 0x80) != 0);
            // Bit 8 is kept so that Serialize can write it back unchanged.
            reservedFlag = ((flags & 0x100) != 0);
            keepWithNext = ((flags & 0x200) != 0);
            pageBreakBefore = ((flags & 0x800) != 0);
            suppressLineNumbers = ((flags & 0x1000) != 0);
            contextualSpacing = ((flags & 0x2000) != 0);

            // A word with no use here is read and dropped, and Serialize writes 0 in its place.
            BinaryIoHelper.ReadUInt16(stream);

            GetParagraphSpacing().rjs(stream);
            indentLeft = BinaryIoHelper.ReadUInt32(stream);
            indentRight = BinaryIoHelper.ReadUInt32(stream);
            indentFirstLine = BinaryIoHelper.ReadUInt32(stream);
            spacingFlags = BinaryIoHelper.ReadUInt32(stream);
            byte[] reserved = new byte[30];
            int reservedRead = 0, chunk;
            // Stream.Read may return fewer bytes than asked, so the loop continues until 30 bytes
            // are skipped or Read returns 0 at the end of the stream.
            while (reservedRead < reserved.Length && (chunk = stream.Read(reserved, reservedRead, reserved.Length - reservedRead)) > 0)
                reservedRead += chunk;
            lineSpacing = BinaryIoHelper.ReadUInt32(stream);

            lineRule = BinaryIoHelper.ReadUInt16(stream);
            alignment = BinaryIoHelper.ReadUInt16(stream);
            beforeSpacing = BinaryIoHelper.ReadUInt32(stream);
            afterSpacing = BinaryIoHelper.ReadUInt32(stream);
            // Another unused doubleword, which Serialize writes back as 0.
            BinaryIoHelper.ReadUInt32(stream);

            listId = BinaryIoHelper.ReadUInt16(stream);

            overrideLevel = BinaryIoHelper.ReadUInt16(stream);

            contextIndent = BinaryIoHelper.ReadUInt16(stream);
            anchorLevel = BinaryIoHelper.ReadUInt16(stream);

        }
        internal void Serialize(spireio::Stream stream)
        {
            BinaryIoHelper.WriteUInt16(stream, styleIndex);

            GetBorders().rks(stream);
            GetShading().rki(stream);

            // This local hides the field, so the word is built from numberingLevel, proofState and
            // the bool fields, not from flags.
            ushort flags = 0;

            flags |= (ushort)(((ushort)numberingLevel) << 1);
            // None writes neither bit, Clean writes 0x20 and 0x40, and any other state writes only
            // 0x20.
            flags |= (ushort)((proofState != welritec.ProofState.None) ? 0x20 : 0);
            flags |= (ushort)((proofState == welritec.ProofState.Clean) ? 0x40 : 0);

            flags |= (ushort)((keepLines == true) ? 0x80 : 0);
            flags |= (ushort)((reservedFlag == true) ? 0x100 : 0);
            flags |= (ushort)((keepWithNext == true) ? 0x200 : 0);
            // Widow control is written as set every time, because no field tracks it.
            flags |= (ushort)(1 << 10);
            flags |= (ushort)((pageBreakBefore == true) ? 0x800 : 0);
            flags |= (ushort)((suppressLineNumbers == true) ? 0x1000 : 0);
            flags |= (ushort)((contextualSpacing == true) ? 0x2000 : 0);

            BinaryIoHelper.WriteUInt16(stream, flags);

            BinaryIoHelper.WriteUInt16(stream, (ushort)0);

            GetParagraphSpacing().rjt(stream);
            BinaryIoHelper.WriteUInt32(stream, indentLeft);
            BinaryIoHelper.WriteUInt32(stream, indentRight);
            BinaryIoHelper.WriteUInt32(stream, indentFirstLine);
            BinaryIoHelper.WriteUInt32(stream, spacingFlags);
            // Thirty zero bytes fill the block that Deserialize skips.
            byte[] reserved = new byte[30];
            stream.Write(reserved, 0, reserved.Length);
            BinaryIoHelper.WriteUInt32(stream, lineSpacing);

            BinaryIoHelper.WriteUInt16(stream, lineRule);
            BinaryIoHelper.WriteUInt16(stream, alignment);
            BinaryIoHelper.WriteUInt32(stream, beforeSpacing);
            BinaryIoHelper.WriteUInt32(stream, afterSpacing);
            BinaryIoHelper.WriteUInt32(stream, (uint)0);

            BinaryIoHelper.WriteUInt16(stream, listId);

            BinaryIoHelper.WriteUInt16(stream, overrideLevel);

            BinaryIoHelper.WriteUInt16(stream, contextIndent);
            BinaryIoHelper.WriteUInt16(stream, anchorLevel);

        }
    }
