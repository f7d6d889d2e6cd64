/*
 * Packs variable-width bit fields into a 256-byte buffer and writes them to the stream in blocks
 * of at most 255 bytes. WriteBits fills the current byte, spills into the next bytes, and emits a
 * block once the buffer nears its end. Flush emits what is left. When the second constructor
 * argument is true, fields go in least-significant bit first and each block is preceded by its
 * length byte; otherwise fields go in most-significant bit first with no length bytes.
 */
using System.IO;

internal class BitWriter
{
    private Stream stream;

    private byte[] buffer;

    private int bytePosition;

    /// <summary>
    /// Free bits in buffer[bytePosition]: 8 means the byte is untouched, and Flush counts any byte
    /// with fewer than 8 free bits as used.
    /// </summary>
    private int bitsLeft;

    private bool subBlocks;

    public BitWriter(System.IO.Stream A_0, bool A_1)
    {
        this.stream = A_0;
        this.subBlocks = A_1;
        this.buffer = new byte[256];
        this.bytePosition = 0;
        this.bitsLeft = 8;
    }

    public virtual void Flush()
    {
        int num = this.bytePosition + ((this.bitsLeft == 8) ? 0 : 1);
        if (num <= 0)
        {
            return;
        }
        if (this.subBlocks)
        {
            this.stream.WriteByte((byte)num);
        }
        this.stream.Write(this.buffer, 0, num);
        this.buffer[0] = 0;
        this.bytePosition = 0;
        this.bitsLeft = 8;
    }

    public virtual void WriteBits(int A_0, int A_1)
    {
        int num2 = 255;
        do
        {
            // Once the position passes index 254, or sits at 254 with no free bits, 255 bytes go
            // out as one block and the buffer restarts.
            if (this.bytePosition > 254 || (this.bytePosition == 254 && this.bitsLeft == 0))
            {
                if (this.subBlocks)
                {
                    this.stream.WriteByte((byte)num2);
                }
                this.stream.Write(this.buffer, 0, num2);
                this.buffer[0] = 0;
                this.bytePosition = 0;
                this.bitsLeft = 8;
            }
            // Example, MSB-first with bitsLeft 5, writing 0xABC in 12 bits: the top 5 bits (21)
            // fill this byte, then the low 7 bits (0x3C) go into the next byte shifted left by 1,
            // leaving bitsLeft 1.
            if (A_1 > this.bitsLeft)
            {
                if (this.subBlocks)
                {
                    this.buffer[this.bytePosition] |= (byte)((A_0 & (1 << this.bitsLeft) - 1) << 8 - this.bitsLeft);
                    A_0 >>= this.bitsLeft;
                    A_1 -= this.bitsLeft;
                    this.bytePosition++;
                    this.buffer[this.bytePosition] = 0;
                    this.bitsLeft = 8;
                }
                else
                {
                    int num3 = (byte)(((uint)A_0 >> (A_1 - this.bitsLeft)) & (uint)((1 << this.bitsLeft) - 1));
                    this.buffer[this.bytePosition] |= (byte)num3;
                    A_1 -= this.bitsLeft;
                    this.bytePosition++;
                    this.buffer[this.bytePosition] = 0;
                    this.bitsLeft = 8;
                }
            }
            else
            {
                if (this.subBlocks)
                {
                    this.buffer[this.bytePosition] |= (byte)((A_0 & (1 << A_1) - 1) << 8 - this.bitsLeft);
                    this.bitsLeft -= A_1;
                    A_1 = 0;
                }
                else
                {
                    this.buffer[this.bytePosition] |= (byte)((A_0 & (1 << A_1) - 1) << this.bitsLeft - A_1);
                    this.bitsLeft -= A_1;
                    A_1 = 0;
                }
            }
        }
        while (A_1 != 0);
    }
}
