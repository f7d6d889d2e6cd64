/*
 * Reads and writes a 512-byte block: 32-bit style names, then style definitions, then zero
 * padding, and at offset 511 a one-byte item count. Reading fetches the count first, then loads
 * ItemCount + 1 names and ItemCount definitions. Writing first checks that both lists agree with
 * that count.
 */
using System;
using System.Collections;
using System.IO;

using LanvoDex.Actions;

internal class FileStyleSheet : FileRecord
{
	#region Fields: Private

    private readonly ArrayList items = new ArrayList();
    private readonly ArrayList styleNames = new ArrayList();
    private short itemCount;
    
    #endregion
    
    #region Properties: Internal

    internal ArrayList Items
    {
        get 
        {
            return items;
        }
    }

    internal ArrayList StyleNames
    {
        get
        {
            return styleNames;
        }
    }

    internal short ItemCount
    {
        get
        {
            return itemCount;
        }
        set
        {
            itemCount = value;
        }
    }

	#endregion

	#region Methods: Protected

    protected override void ReadContent(BinaryReader reader)
    {
        // Trace from start S: skip to S+511, read the count byte (the stream is now at S+512),
        // then step back 512 to S so the names are read from the block start.
        reader.BaseStream.Position += 511;
        this.ItemCount = BinaryHelper.ReadByte(reader);
        reader.BaseStream.Position -= 512;

        // The bound is inclusive, so a count of 3 reads four names.
        for (short i = 0; i <= this.ItemCount; i++)
            this.StyleNames.Add(BinaryHelper.ReadUInt32(reader));

        for (short i = 0; i < this.ItemCount; i++)
        {
            StyleDefinition std = new StyleDefinition();
            std.Read(reader);
            this.Items.Add(std);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        if (this.StyleNames.Count - 1 != this.Items.Count)
            throw new Exception(PdfNamedAction.DecryptString("堨佪國庬大夰宲場呶", 10));

        if (this.Items.Count != this.ItemCount)
            throw new Exception(PdfNamedAction.DecryptString("䒨壪堬娮崰夲屴唶勸央咼呾郀䁂くƆ合翊圌嘎幐划崔嗖来囚匜倞夠", 10));

        long startPosition = writer.BaseStream.Position;
        foreach (long l in StyleNames)
            BinaryHelper.WriteUInt32(writer, l);

        foreach (StyleDefinition std in Items)
        {
            std.Write(writer);
        }

        // This counts the bytes used by names and definitions, and it must stay below 511 because
        // offset 511 holds the count byte.
        short cbSTDBaseInFile = (short)(writer.BaseStream.Position - startPosition);
        if (cbSTDBaseInFile >= 511)
        {
            throw new Exception(PdfNamedAction.DecryptString("研坐圲宴嶶屸小帺廼开咾弸帼崀數小亢即圄鼆匈䉌簎䕐鰒儔宖嶘呚圜周刞吠縢", 10));
        }

        // Example: 400 bytes written gives 111 zero bytes, then the count byte, for 512 bytes in
        // all.
        writer.Write(new byte[511 - cbSTDBaseInFile]);
        BinaryHelper.WriteByte(writer, this.ItemCount);
    }
	
	#endregion
}
