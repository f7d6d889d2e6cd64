/*
 * Packs bits into a caller-supplied byte array, most significant bit first: mask marks the next
 * bit of currentByte, SetBit adds it and Advance moves on. A partly filled byte lives only in
 * currentByte until PadRemainingBits runs or Position is set.
 */
using System.Runtime.CompilerServices;

internal class BitPacker
{
    private readonly byte[] buffer;

    private int mask;

    private int position;

    private int currentByte;

    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.PadRemainingBits();
            this.ResetBit();
            this.position = value;
        }
    }

    private bool IsLastBit
    {
        get
        {
            return this.mask == 1;
        }
    }

    public void WriteBitString(string bits)
    {
        // Characters other than '0' and '1' are skipped; "101" leaves currentByte at 160 (128 +
        // 32) with mask at 16.
        for (int i = 0; i < bits.Length; i++)
        {
            switch (bits[i])
            {
                case '0':
                    this.Advance();
                    break;

                case '1':
                    this.SetBit();
                    this.Advance();
                    break;
            }
        }
    }

    public void SetBit()
    {
        this.currentByte += (byte)this.mask;
    }

    public void Advance()
    {
        if (this.IsLastBit)
        {
            this.StoreByte();
            // Going through the Position setter stores the same byte once more, which is harmless,
            // then resets mask to 128 and currentByte to 0.
            this.Position = this.Position + 1;
        }
        else
        {
            this.mask >>= 1;
        }
    }

    public void PadRemainingBits()
    {
        // A mask of 128 means no bit of the current byte has been passed, so there is nothing to
        // store.
        if (this.mask != 128 && this.position < this.buffer.Length)
        {
            this.StoreByte();
        }
    }

    public BitPacker(byte[] buffer)
	{
		this.buffer = buffer;
		this.ResetBit();
	}

    private void ResetBit()
	{
		this.mask = 128;
		this.currentByte = 0;
	}

    private void StoreByte()
	{
        this.buffer[this.Position] = (byte)this.currentByte;
	}
}
