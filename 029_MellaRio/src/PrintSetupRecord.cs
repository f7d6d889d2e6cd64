/// <summary>
/// Each setter builds a fresh 12-byte buffer with the same two leading bytes, so a later call
/// replaces whatever the earlier one wrote. A mode or scale of 1 sets byte 4 to 13, and 2 writes
/// its own pattern. Any other value leaves only the two leading bytes followed by zeros.
/// </summary>
internal class PrintSetupRecord : RecordBase
{
    internal PrintSetupRecord()
    {
        this.SetRecordType(2130);
    }

    internal void SetPrintMode(int mode)
    {
        this.SetLength(12);
        this.buffer = new byte[this.GetLength()];
        this.buffer[0] = 82;
        this.buffer[1] = 8;
        switch (mode)
        {
            case 1:
                this.buffer[4] = 13;
                return;
            case 2:
                this.buffer[4] = 2;
                this.buffer[6] = 5;
                this.buffer[8] = 255;
                this.buffer[9] = 255;
                return;
        }
    }

    internal void SetPrintScale(int scale)
    {
        this.SetLength(12);
        this.buffer = new byte[this.GetLength()];
        this.buffer[0] = 82;
        this.buffer[1] = 8;
        switch (scale)
        {
            case 1:
                this.buffer[4] = 13;
                return;
            case 2:
                this.buffer[4] = 4;
                this.buffer[8] = 1;
                return;
        }
    }
}
