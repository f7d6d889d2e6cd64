internal partial class Section3: RecordBase2, IBinarySerializable
{
    [System.Runtime.CompilerServices.SpecialName]
    public SectionHeader GetHeader()
    {
        return pwn;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeader(SectionHeader value)
    {
        pwn = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SectionBody GetBody()
    {
        return pwo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBody(SectionBody value)
    {
        pwo = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BodyBlock GetFooter()
    {
        return pwp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFooter(BodyBlock value)
    {
        pwp = value;
    }

    protected override void ReadSections(System.IO.BinaryReader reader)
    {
        // pwm is how many of the three parts are present, in order: 1 reads the header only, 2
        // header and body, 3 or more all three, zero or less none.
        if (pwm > 0)
        {
            pwn.__n5feceb66ffc86f38d952786c(reader);
        }
        if (pwm > 1)
        {
            pwo.__n5feceb66ffc86f38d952786c(reader);
        }
        if (pwm > 2)
        {
            pwp.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteSections(System.IO.BinaryWriter writer)
    {
        // Gated by the same pwm as reading, so a count matching the one used to read writes the
        // same parts back.
        if (pwm > 0)
        {
            pwn.__n353767b239099863e13ca954(writer);
        }
        if (pwm > 1)
        {
            pwo.__n353767b239099863e13ca954(writer);
        }
        if (pwm > 2)
        {
            pwp.__n353767b239099863e13ca954(writer);
        }
    }

    /// <summary>
    /// Sets the part count used by ReadSections and WriteSections; call it before either to limit
    /// which parts are handled.
    /// </summary>
    public void __n5feceb66ffc86f38d952786c(short value)
    {
        pwm = value;
    }

    public Section3()
    {
        // Defaults to all three parts, each created up front so any count works without null
        // parts.
        pwm = 3;
        pwn = new SectionHeader();
        pwo = new SectionBody();
        pwp = new BodyBlock();
    }
}
