/*
 * Compresses bytes with LZW. Each input byte extends the current sequence while the table holds
 * that extension. Otherwise the sequence's code goes to the bit writer at the current width, the
 * extension becomes a new table entry, and the width either grows or the table resets. The
 * constructor passes the reset code first, and Flush must run last to emit the pending code and
 * the closing code.
 */
using System.IO;

internal class LzwEncoder
{
    private int initialCodeLength;
    private int resetCode = 0;
    private int clearCode = 0;
    private int lastSequence = 0;
    private int lastDecodedBytesLength = 0;

    private short currentSequence;
    private BitWriter2 writer;
    private LzwTable encodingTable;
    private bool isTiff;

    /// <summary>
    /// With an initialCodeLength of 8, resetCode is 256, clearCode is 257 and codes start at 9
    /// bits; the width grows once a new entry's index passes 511, or 510 when isTiff is set.
    /// </summary>
    public LzwEncoder(System.IO.Stream output, int initialCodeLength, bool isTiff)
    {
        writer = new BitWriter2(output, !isTiff);
        this.initialCodeLength = initialCodeLength;
        this.isTiff = isTiff;

        resetCode = 1 << this.initialCodeLength;
        clearCode = resetCode + 1;
        lastSequence = this.initialCodeLength + 1;

        lastDecodedBytesLength = (1 << lastSequence) - 1;

        if (this.isTiff)
            lastDecodedBytesLength--;

        currentSequence = -1;
        encodingTable = new LzwTable();
        encodingTable.Initialize(this.initialCodeLength);
        writer.Initialize(resetCode, lastSequence);
    }
    public virtual void Encode(byte[] inputBuffer, int offset, int count)
    {
        int end = offset + count;
        for (int i = offset; i < end; i++)
        {
            byte b = inputBuffer[i];
            short t;

            // EncodeDictionary gives -1 when the current sequence plus this byte has no entry;
            // otherwise the longer sequence's code becomes current and nothing is written.
            if ((t = encodingTable.EncodeDictionary(currentSequence, b)) != -1)
            {
                currentSequence = t;
                continue;
            }
            writer.Initialize((int)currentSequence, lastSequence);
            if (encodingTable.AddEntry(currentSequence, b) > lastDecodedBytesLength)
            {
                // Widths stop at 12 bits: past that threshold the reset code is sent at the
                // current width and the table and width go back to their starting state.
                if (lastSequence != 12)
                {
                    lastSequence++;
                }
                else
                {
                    writer.Initialize(resetCode, lastSequence);
                    encodingTable.Initialize(initialCodeLength);
                    lastSequence = initialCodeLength + 1;
                }
                lastDecodedBytesLength = (1 << lastSequence) - 1;
                if (isTiff)
                    lastDecodedBytesLength--;
            }
            // The byte that could not extend the sequence starts the next one, its value 0 to 255
            // serving as its code.
            currentSequence = (short)(b & 255);
        }
    }
    public virtual void Flush()
    {
        // currentSequence is still -1 only when no byte was encoded, so no pending code is written
        // then.
        if (currentSequence != -1)
            writer.Initialize((int)currentSequence, lastSequence);
        writer.Initialize(clearCode, lastSequence);

        writer.Flush();
    }
}
