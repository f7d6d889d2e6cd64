/*
 * Encrypts or decrypts with an AesCipher by chaining blocks: each plaintext block is XORed with
 * the previous ciphertext block, starting from the IV, before the cipher runs, and decryption
 * reverses this. Callers feed data through ProcessBytes, which buffers partial input, and then
 * call DoFinal to flush the held block. DoFinal adds or strips padding in which each pad byte
 * equals the pad count. The chain, nextChain, buffer and bufferOffset fields carry state between
 * calls, and the direction is fixed at construction.
 */
using System;
using LanvoDex.Actions;

internal class CfbMode
{
    private AesCipher cipher;
    private int bufferOffset;
    private bool encrypting;
    private int blockSize = 16;
    private byte[] chain = new byte[16];
    private byte[] nextChain = new byte[16];
    private byte[] buffer = new byte[16];

    internal CfbMode(byte[] key, byte[] iv, bool encrypt)
    {
        // Any key length other than 16 bytes selects the 256-bit variant.
        if (key.Length != this.blockSize)
        {
            this.cipher = new AesCipher(AesCipher.KeySize.Bits256, key);
        }
        else
        {
            this.cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
        }
        // The IV is copied into both the pending buffer and the chain; an IV longer than 16 bytes
        // makes Array.Copy throw, and a shorter one leaves the tail zero.
        Array.Copy(iv, 0, this.buffer, 0, iv.Length);
        Array.Copy(iv, 0, this.chain, 0, iv.Length);
        if (encrypt)
        {
            // When encrypting, the buffer counts as full, so the next ProcessBytes or DoFinal call
            // processes the IV-filled buffer as a block first.
            this.bufferOffset = this.buffer.Length;
        }
        this.encrypting = encrypt;
    }

    internal void ProcessBytes(byte[] input, int inOff, int length, byte[] output, int outOff)
    {
        if (length < 0)
        {
            throw new ArgumentException(PdfNamedAction.b("", 3));
        }
        int written = 0;
        // For example, offset 0 and length 40 fills and processes the buffer, processes one more
        // block in the loop, and leaves 8 bytes buffered; length 32 leaves the second block
        // buffered because the loop needs more than one block remaining.
        int gap = this.buffer.Length - this.bufferOffset;
        if (length > gap)
        {
            Array.Copy(input, inOff, this.buffer, this.bufferOffset, gap);
            written += this.ProcessBlock(this.buffer, 0, output, outOff);
            this.bufferOffset = 0;
            length -= gap;
            inOff += gap;
            while (length > this.buffer.Length)
            {
                written += this.ProcessBlock(input, inOff, output, outOff + written);
                length -= this.blockSize;
                inOff += this.blockSize;
            }
        }
        Array.Copy(input, inOff, this.buffer, this.bufferOffset, length);
        this.bufferOffset += length;
    }

    internal int DoFinal(byte[] output)
    {
        int written = 0;
        if (this.encrypting)
        {
            if (this.bufferOffset == this.blockSize)
            {
                written = this.ProcessBlock(this.buffer, 0, output, 0);
                this.bufferOffset = 0;
            }
            AddPadding(this.buffer, this.bufferOffset);
            written += this.ProcessBlock(this.buffer, 0, output, written);
        }
        else
        {
            if (this.bufferOffset == this.blockSize)
            {
                written = this.ProcessBlock(this.buffer, 0, output, 0);
                this.bufferOffset = 0;
            }
            // The pad count is read from the last bytes of the whole output array and subtracted
            // from the byte count.
            written -= PaddingCount(output);
        }
        return written;
    }

    internal int GetOutputSize(int length)
    {
        int total = length + this.bufferOffset;
        // With 40 bytes pending the result is 32; with exactly 32 it is 16, because a full last
        // block stays buffered.
        int remainder = total % this.buffer.Length;
        if (remainder == 0)
        {
            return total - this.buffer.Length;
        }
        return total - remainder;
    }

    internal int GetUpdateOutputSize()
    {
        int total = this.bufferOffset;
        int remainder = total % this.buffer.Length;
        // Eight pending bytes give 16; an exact block gives 32 when encrypting, which allows for
        // the extra padding block, and 16 when decrypting.
        if (remainder != 0)
        {
            return total - remainder + this.buffer.Length;
        }
        if (!this.encrypting)
        {
            return total;
        }
        return total + this.buffer.Length;
    }

    private int ProcessBlock(byte[] input, int inOff, byte[] output, int outOff)
    {
        int result = 0;
        if (inOff + this.blockSize > input.Length)
        {
            throw new ArgumentException(PdfNamedAction.b("", 5));
        }
        if (this.encrypting)
        {
            for (int i = 0; i < this.blockSize; i++)
            {
                this.chain[i] ^= input[inOff + i];
            }
            result = this.cipher.anrm(this.chain, output, outOff);
            Array.Copy(output, outOff, this.chain, 0, this.chain.Length);
        }
        else
        {
            // The ciphertext is saved before decrypting so that it can become the next chain value
            // even if input and output share one array; swapping the two arrays avoids a new
            // allocation.
            Array.Copy(input, inOff, this.nextChain, 0, this.blockSize);
            result = this.cipher.anrn(this.nextChain, output, outOff);
            for (int i = 0; i < this.blockSize; i++)
            {
                output[outOff + i] ^= this.chain[i];
            }
            byte[] tmp = this.chain;
            this.chain = this.nextChain;
            this.nextChain = tmp;
        }
        return result;
    }

    private static int AddPadding(byte[] block, int offset)
    {
        // With offset 11 the last 5 bytes become 5; with offset 0 the whole block is filled with
        // 16s.
        byte value = (byte)(block.Length - offset);
        while (offset < block.Length)
        {
            block[offset] = value;
            offset++;
        }
        return value;
    }

    private static int PaddingCount(byte[] block)
    {
        if (block == null || block.Length == 0)
        {
            return 0;
        }
        // A last byte of n is accepted only if the last n bytes all equal n; otherwise, and for
        // null or empty input, the count is 0.
        int count = block[block.Length - 1] & 0xFF;
        for (int i = 1; i <= count; i++)
        {
            if (block[block.Length - i] != count)
            {
                return 0;
            }
        }
        return count;
    }
}
