internal class PngStreamWriter : PngChunkReader
{
    private byte[] data;

    private System.IO.Stream output;

    private int stage;

    public PngStreamWriter(byte[] data, System.IO.Stream output)
    {
        this.data = data;
        this.output = output;
    }

    public override void chunk_handle_OnChunk(System.IO.Stream source)
    {
        this.HeaderBuffer[0] = 137;
        this.HeaderBuffer[1] = 80;
        this.HeaderBuffer[2] = 78;
        this.HeaderBuffer[3] = 71;
        this.HeaderBuffer[4] = 13;
        this.HeaderBuffer[5] = 10;
        this.HeaderBuffer[6] = 26;
        this.HeaderBuffer[7] = 10;
        this.output.Write(this.HeaderBuffer, 0, this.HeaderBuffer.Length);
        base.chunk_handle_OnChunk(source);
        switch (this.stage)
        {
            case 1:
                this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                this.stage++;
                this.WriteOfficeChunk();
                this.stage++;
                break;
            case 0:
                this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                this.stage++;
                this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                this.stage++;
                this.WriteOfficeChunk();
                this.stage++;
                break;
            case 2:
                this.WriteOfficeChunk();
                this.stage++;
                break;
        }
    }

    protected override bool chunk_handle_OnChunk()
    {
        if (this.stage > 2)
        {
            this.CopyChunk();
            return true;
        }

        byte[] header = this.HeaderBuffer;
        if (header[4] == 73 && header[5] == 72 && header[6] == 68 && header[7] == 82)
        {
            // IHDR
            this.CopyChunk();
            this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            this.stage++;
        }
        else if (header[4] == 98 && header[5] == 75 && header[6] == 71 && header[7] == 68)
        {
            // bKGD
            this.CopyChunk();
            switch (this.stage)
            {
                case 0:
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    break;
                case 1:
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    break;
            }
        }
        else if (header[4] == 99 && header[5] == 77 && header[6] == 80 && header[7] == 80)
        {
            switch (this.stage)
            {
                case 0:
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    break;
                case 1:
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    break;
            }
            this.CopyChunk();
        }
        else if (header[4] == 73 && header[5] == 68 && header[6] == 65 && header[7] == 84)
        {
            // IDAT
            switch (this.stage)
            {
                case 0:
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    this.CopyChunk();
                    this.WriteOfficeChunk();
                    this.stage++;
                    break;
                case 1:
                    this.WriteGifExtensionChunk(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    this.stage++;
                    this.CopyChunk();
                    this.WriteOfficeChunk();
                    this.stage++;
                    break;
                case 2:
                    this.CopyChunk();
                    this.WriteOfficeChunk();
                    this.stage++;
                    break;
            }
        }
        else
        {
            this.CopyChunk();
        }
        return true;
    }

    private void CopyChunk()
    {
        this.output.Write(this.HeaderBuffer, 0, this.HeaderBuffer.Length);
        int length = this.ReadInt32;
        if (length < 0)
        {
            return;
        }
        long remaining = (long)length + 4;
        byte[] array = new byte[(int)System.Math.Min(remaining, 4096)];
        System.IO.MemoryStream chunk = new System.IO.MemoryStream();
        while (remaining > 0)
        {
            int cbRead = this.Source.Read(array, 0, (int)System.Math.Min(array.Length, remaining));
            if (cbRead <= 0)
            {
                return;
            }
            chunk.Write(array, 0, cbRead);
            remaining -= cbRead;
        }
        chunk.WriteTo(this.output);
    }

    private void WriteGifExtensionChunk(string name)
    {
        if (name == null)
        {
            return;
        }
        byte[] array;
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            array = new byte[]
            {
                0,
                0,
                0,
                14,
                (byte)'g',
                (byte)'I',
                (byte)'F',
                (byte)'x',
                (byte)'N',
                (byte)'E',
                (byte)'T',
                (byte)'S',
                (byte)'C',
                (byte)'A',
                (byte)'P',
                (byte)'E',
                (byte)'2',
                (byte)'.',
                (byte)'0',
                1,
                0,
                0,
                36,
                (byte)'N',
                152,
                (byte)'P'
            };
        }
        else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            array = new byte[]
            {
                0,
                0,
                0,
                4,
                (byte)'g',
                (byte)'I',
                (byte)'F',
                (byte)'g',
                2,
                0,
                0,
                14,
                209,
                61,
                225,
                193
            };
        }
        else
        {
            return;
        }
        this.output.Write(array, 0, array.Length);
    }

    private void WriteOfficeChunk()
    {
        Crc32Calculator2 crc = new Crc32Calculator2();
        this.WriteBigEndianInt32(this.data.Length + 11, this.output);
        byte[] array = new byte[]
        {
            109,
            115,
            79,
            71,
            77,
            83,
            79,
            70,
            70,
            73,
            67,
            69,
            57,
            46,
            48
        };
        this.output.Write(array, 0, array.Length);
        crc.Update(array);
        this.output.Write(this.data, 0, this.data.Length);
        crc.Update(this.data);
        this.WriteBigEndianInt32((int)crc.Checksum(), this.output);
    }

    private void WriteBigEndianInt32(int value, System.IO.Stream stream)
    {
        byte[] array = System.BitConverter.GetBytes(value);
        for (int i = 3; i > -1; i--)
        {
            stream.WriteByte(array[i]);
        }
    }
}
