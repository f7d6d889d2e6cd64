using System;

/// <summary>
/// Container record whose phases hold chained name records.
/// </summary>
class StoreContainer : ActionBase3
{
    /// <summary>
    /// Creates the header of the container.
    /// </summary>
    /// <returns></returns>
    public static ByteBlock2 CreateHeader()
    {
        ByteBlock2 dic = new ByteBlock2();           
        dic.ᜃ(15);
        dic.ᜁ(61441);
       
        return dic;
    }

    /// <summary>
    /// Parse the document
    /// </summary>
    protected override void ᜁ(System.IO.BinaryReader cosReader)
    {
        if (!ByteBlock2.ᜀ(CreateHeader(), cosReader))
                throw new Exception("");
    }

    /// <summary>
    /// Counts the phase and, recursively, the name record chained to it.
    /// </summary>
    private void CountRecursive(ref short num1, RecordReader2 phase)
    {
        num1++;

        if (phase.ᜀ() is NameRecord)
        {
            NameRecord inner = (phase.ᜀ() as NameRecord);

            if (inner.ᜋ() != null)
                CountRecursive(ref num1, inner.ᜋ());
        }
    }

    /// <summary>
    /// Counts the phase and the name records chained to it.
    /// </summary>
    private void Count(ref short num1, RecordReader2 phase)
    {
        RecordReader2 dphase = phase;
        while (true)
        {
            if (!(dphase.ᜀ() is NameRecord))
            {
                num1 ++;
                break;
            }

            num1++;
            dphase = (dphase.ᜀ() as NameRecord).ᜋ();
            if (dphase == null)
                break;
        }
    }

    /// <summary>
    /// Create dictionary
    /// </summary>
    /// <returns>The dictionary to be output.</returns>
    protected override RecordHeader2 ᜀ()
    {
        RecordHeader2 c = CreateHeader().ᜁ();
        System.IO.BinaryWriter sw = new System.IO.BinaryWriter(new System.IO.MemoryStream());
        short num = 0;

        foreach (RecordReader2 phase in ᜃ())
        {
            this.Count(ref num, phase);

            phase.ᜉ(sw);
        }
        c.Size(sw.BaseStream.Length );
        c.Kind(num);

        sw.Close();
        return c;
    }

    /// <summary>
    /// Prepare default phase.
    /// </summary>
    protected override sprḭ ᜁ()
    {
        return new RecordReader2();
    }
}
