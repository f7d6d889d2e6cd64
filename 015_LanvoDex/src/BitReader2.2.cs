/*
 * Reads bytes and big-endian 16-bit values from a buffered window that subclasses refill through
 * FillBuffer, which must pass the new data to SetBuffer. Each read advances position and lowers
 * bytesAvailable, and MakeByteAvailable calls FillBuffer only once that count reaches zero.
 * ResyncToRestart picks a recovery action from the marker code held in the context.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic;
using LanvoDex.Actions;

internal abstract class BitReader2
{
    private byte[] buffer;
    private int bytesAvailable;
    private int position;

    protected BitReader2()
    {
    }

    public abstract void InitSource();

    public abstract bool FillBuffer();

    /// <summary>
    /// Replaces the window; position restarts at 0, so length counts bytes from the start of data.
    /// </summary>
    protected void SetBuffer(byte[] data, int length)
    {
        bytesAvailable = length;
        buffer = data;
        position = 0;
    }

    public virtual void SkipInputData(int count)
    {
        if (count <= 0)
        {
            return;
        }

        // Consumes whole refilled windows until the remaining count fits in the current one.
        while (count > bytesAvailable)
        {
            count -= bytesAvailable;
            FillBuffer();
        }

        position += count;
        bytesAvailable -= count;
    }

    public virtual bool ResyncToRestart(DecoderContext context, int desired)
    {
        int action = 1;
        context.ebl(J_MESSAGE_CODE.JWRN_MUST_RESYNC, new object[] { context.eed, desired });
        for (;;)
        {
            // Codes 208 to 215 are the JPEG restart markers RST0 to RST7; a code below 192 gets
            // action 2 and any other code outside that range gets action 3. Example: desired 7
            // gives (7+1)&7=0 and (7+2)&7=1, so code 209 counts as one or two ahead and gets
            // action 3.
            if (context.eed < 192)
            {
                action = 2;
            }
            else if (context.eed < 208 || context.eed > 215)
            {
                action = 3;
            }
            else if (context.eed == 208 + ((desired + 1) & 7) || context.eed == 208 + ((desired + 2) & 7))
            {
                action = 3;
            }
            else if (context.eed == 208 + ((desired - 1) & 7) || context.eed == 208 + ((desired - 2) & 7))
            {
                action = 2;
            }
            else
            {
                action = 1;
            }

            context.ebj(4, J_MESSAGE_CODE.JTRC_RECOVERY_ACTION, new object[] { context.eed, action });

            // Action 1 clears the code and returns true, action 2 calls context.eej.aayl and loops
            // to classify again unless that call fails, and action 3 returns true with the code
            // left in place.
            switch (action)
            {
                case 1:
                    context.eed = 0;
                    return true;
                case 2:
                    if (!context.eej.aayl())
                    {
                        return false;
                    }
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
        if (!MakeByteAvailable())
        {
            value = 0;
            return false;
        }

        bytesAvailable--;
        value = buffer[position] << 8;
        position++;

        // If the second byte cannot be made available, false is returned with the high byte left
        // in value.
        if (!MakeByteAvailable())
        {
            return false;
        }

        bytesAvailable--;
        value += buffer[position];
        position++;
        return true;
    }

    public virtual bool TryReadByte(out int value)
    {
        if (!MakeByteAvailable())
        {
            value = 0;
            return false;
        }

        bytesAvailable--;
        value = buffer[position];
        position++;
        return true;
    }

    /// <summary>
    /// Copies only from the current window without refilling, writes from destination[0], and
    /// returns how many bytes it copied.
    /// </summary>
    public virtual int ReadBytes(byte[] destination, int count)
    {
        int toRead = count;
        if (toRead > bytesAvailable)
        {
            toRead = bytesAvailable;
        }

        for (int i = 0; i < toRead; i++)
        {
            destination[i] = buffer[position];
            position++;
            bytesAvailable--;
        }

        return toRead;
    }

    public virtual bool MakeByteAvailable()
    {
        if (bytesAvailable != 0)
        {
            return true;
        }

        return FillBuffer();
    }
}
