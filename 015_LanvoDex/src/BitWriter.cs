/// <summary>
/// Packs bits most significant first into a caller-supplied byte array at Position. The byte being
/// built is held in currentByte and the next bit's weight in mask. A byte is stored when its eighth
/// bit advances, or when Finish or the Position setter flushes a partial byte.
/// </summary>
internal class BitWriter
{
    private readonly byte[] buffer;

    private int mask;

    private int position;

    private int currentByte;

    public BitWriter(byte[] buffer)
    {
        this.buffer = buffer;
        this.Reset();
    }

    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.Finish();
            this.Reset();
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

    public void WriteBits(string bits)
    {
        for (int i = 0; i < bits.Length; i++)
        {
            // Characters other than '0' and '1' are skipped and use up no bit.
            switch (bits[i])
            {
                case '0':
                    this.AdvanceBit();
                    break;
                case '1':
                    this.SetCurrentBit();
                    this.AdvanceBit();
                    break;
            }
        }
    }

    public void SetCurrentBit()
    {
        // Adds the mask rather than ORing it, so call this at most once per bit before AdvanceBit.
        this.currentByte += (byte)this.mask;
    }

    public void AdvanceBit()
    {
        bool flag = this.IsLastBit;
        if (flag)
        {
            this.StoreByte();
            this.Position = this.Position + 1;
        }
        else
        {
            this.mask >>= 1;
        }
    }

    public void Finish()
    {
        // Mask 128 means no bit of the current byte has been written, so nothing is pending.
        // Unwritten low bits stay zero, so WriteBits("101") followed by Finish stores 160.
        if (this.mask == 128)
        {
            return;
        }
        if (this.position >= this.buffer.Length)
        {
            return;
        }
        this.StoreByte();
    }

    private void Reset()
    {
        this.mask = 128;
        this.currentByte = 0;
    }

    private void StoreByte()
    {
        this.buffer[this.Position] = (byte)this.currentByte;
    }
}
