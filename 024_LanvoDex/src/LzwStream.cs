/*
 * LZW encoder that hands codes and their current bit width to a BitWriter. The constructor sends a
 * clear code first. Write extends the current prefix while the dictionary knows the string; when
 * it does not, Write emits the prefix, adds the new entry, and either widens codes or resets the
 * table at 12 bits. Finish must be called once after the last Write to emit the pending prefix and
 * the end code.
 */
#pragma warning disable
using System.IO;

internal class LzwStream {
    private int rootBits;
    private int clearCode;
    private int endCode;
    private int codeBits;
    private int limit;
    private short prefix;
    private BitWriter writer;
    private LzwDictionary dictionary;
    private bool earlyChange;
    public LzwStream(Stream A_0, int A_1, bool A_2) {
        writer = new BitWriter(A_0, !A_2);
        rootBits = A_1;
        earlyChange = A_2;
        clearCode = 1 << rootBits;
        endCode = clearCode + 1;
        codeBits = rootBits + 1;
        // With rootBits 8, codes start at 9 bits with limit 511, or 510 with early change, which
        // widens one code sooner.
        limit = (1 << codeBits) - 1;
        if (earlyChange)
            limit--;
        prefix = -1;
        dictionary = new LzwDictionary();
        dictionary.Reset(rootBits);
        writer.__n5feceb66ffc86f38d952786c(clearCode, codeBits);
    }

    public virtual void Write(byte[] buffer, int offset, int count) {
        int end = offset + count;
        for (int i = offset; i < end; i++) {
            byte b = buffer[i];
            short code;
            if ((code = dictionary.FindCode(prefix, b)) != -1) {
                prefix = code;
                continue;
            }
            writer.__n5feceb66ffc86f38d952786c((int)prefix, codeBits);
            // AddEntry returns 65535 once the table is full, which also exceeds the limit and
            // leads to the reset.
            if (dictionary.AddEntry(prefix, b) > limit) {
                if (codeBits != 12) {
                    codeBits++;
                } else {
                    writer.__n5feceb66ffc86f38d952786c(clearCode, codeBits);
                    dictionary.Reset(rootBits);
                    codeBits = rootBits + 1;
                }
                limit = (1 << codeBits) - 1;
                if (earlyChange)
                    limit--;
            }
            // The unmatched byte starts the next string, and its root code equals the byte.
            prefix = (short)(b & 255);
        }
    }

    public virtual void Finish() {
        if (prefix != -1)
            writer.__n5feceb66ffc86f38d952786c((int)prefix, codeBits);
        writer.__n5feceb66ffc86f38d952786c(endCode, codeBits);
        writer.__n5feceb66ffc86f38d952786c();
    }
}
