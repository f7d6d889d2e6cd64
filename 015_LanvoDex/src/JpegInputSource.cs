/*
 * Reads bytes from a current chunk that subclasses supply. SetBuffer installs a chunk and rewinds
 * position to 0, and EnsureByteAvailable calls the abstract TryAdvance when bytesRemaining reaches
 * zero. TryReadByte and TryReadUInt16 consume bytes through that check, ReadBytes copies only from
 * the current chunk, and SkipBytes crosses chunks. ResyncToRestart classifies handler.hdb to
 * choose a recovery action.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal abstract class JpegInputSource
{
    public abstract void InitSource();

    public abstract bool TryAdvance();

    private byte[] buffer;

    private int bytesRemaining;

    private int position;

    protected void SetBuffer(byte[] data, int length)
    {
        this.bytesRemaining = length;
        this.buffer = data;
        this.position = 0;
    }

    public virtual void SkipBytes(int count)
    {
        if (count <= 0)
            return;

        // Whole remaining chunks are consumed by advancing. With 3 bytes left and count 10, count
        // drops to 7, TryAdvance loads the next chunk, and position ends at 7.
        while (count > this.bytesRemaining)
        {
            count -= this.bytesRemaining;
            this.TryAdvance();
        }

        this.position += count;
        this.bytesRemaining -= count;
    }

    public virtual bool ResyncToRestart(JpegErrorHandler handler, int desired)
    {
        int action;

        handler.haj(J_MESSAGE_CODE.JWRN_MUST_RESYNC, new object[] { handler.hdb, desired });

        // With desired 3, hdb below 192 gives action 2 and hdb outside 208 to 215 gives 3. Then
        // 212 or 213 (one or two ahead) gives 3, and 210 or 209 (behind) gives 2. Finally 211,
        // 214, 215 or 208 gives 1, which zeroes hdb and returns true.
        while (true)
        {
            if (handler.hdb < 192)
            {
                action = 2;
            }
            else if (handler.hdb < 208 || handler.hdb > 215)
            {
                action = 3;
            }
            else if (handler.hdb == 208 + (desired + 1 & 7) || handler.hdb == 208 + (desired + 2 & 7))
            {
                action = 3;
            }
            else if (handler.hdb == 208 + (desired - 1 & 7) || handler.hdb == 208 + (desired - 2 & 7))
            {
                action = 2;
            }
            else
            {
                action = 1;
            }

            handler.hah(4, J_MESSAGE_CODE.JTRC_RECOVERY_ACTION, new object[] { handler.hdb, action });

            // Action 2 returns false if handler.hdh.akvq() does, and otherwise loops to classify
            // hdb again.
            switch (action)
            {
                case 1:
                    handler.hdb = 0;
                    return true;
                case 2:
                    if (!handler.hdh.akvq())
                        return false;
                    break;
                case 3:
                    return true;
            }
        }
    }

    public virtual void Reset()
    {
    }

    public virtual bool TryReadUInt16(out int value)
    {
        if (!this.EnsureByteAvailable())
        {
            value = 0;
            return false;
        }
        this.bytesRemaining--;
        // High byte first, so bytes 0x12 then 0x34 give 0x1234. If the second byte is unavailable,
        // false is returned with value holding only the shifted high byte.
        value = buffer[position] << 8;
        position++;
        if (!this.EnsureByteAvailable())
        {
            return false;
        }
        this.bytesRemaining--;
        value += buffer[position];
        position++;
        return true;
    }

    public virtual bool TryReadByte(out int value)
    {
        if (!this.EnsureByteAvailable())
        {
            value = 0;
            return false;
        }
        this.bytesRemaining--;
        value = buffer[position];
        position++;
        return true;
    }

    public virtual int ReadBytes(byte[] destination, int length)
    {
        // Never calls TryAdvance, so the returned count can be less than length, down to 0 when
        // the chunk is exhausted. Bytes are written starting at destination[0].
        int count = length;

        if (count > bytesRemaining)
            count = bytesRemaining;

        for (int index = 0; index < count; index++)
        {
            destination[index] = buffer[position];
            position++;
            bytesRemaining--;
        }

        return count;
    }

    public virtual bool EnsureByteAvailable()
    {
        if (bytesRemaining != 0)
            return true;

        return this.TryAdvance();
    }
}
