internal partial class BlockLoader : ReaderBase
{
    /// <summary>
    /// The builder and flag set are created here, but Flags stays empty until Load sets it.
    /// </summary>
    internal BlockLoader(DecodeContext context)
        : base(context)
    {
        rsh = new CodeTableBuilder();
        rsk = new FlagSet();
    }

    internal FlagSet Flags
    {
        get
        {
            return rsk;
        }
    }

    internal ArithmeticContext Block
    {
        get
        {
            return rsj;
        }
    }

    /// <summary>
    /// Load calls Context.aktl with a new array each time, in a fixed order: four 4-element groups
    /// go through oxd, then a flags short, then a 2-element group goes through oxe.
    /// </summary>
    public override void Load()
    {
        short[] values = new short[4];
        Context.aktl(values);
        rse = rsh.oxd(values);
        values = new short[4];
        Context.aktl(values);
        rsd = rsh.oxd(values);
        values = new short[4];
        Context.aktl(values);
        rsg = rsh.oxd(values);
        values = new short[4];
        Context.aktl(values);
        rsf = rsh.oxd(values);
        short flags = Context.aktt();
        rsk.setFlags(flags);
        values = new short[2];
        Context.aktl(values);
        rsi = rsh.oxe(values);
        int flagValue = rsk.GetFlagValue("Major version number");
        int count;
        // When rsd is -1, the count comes from the low 15 bits of rsi instead, so an rsi of 32773
        // gives 5.
        if (rsd != -1)
        {
            count = rsd;
        }
        else
        {
            count = rsi & 32767;
        }
        rsj = new ArithmeticContext(rse, count, Tokens, Buffer, Fonts);
        rsj.ajhh(flagValue);
    }

    /// <summary>
    /// This can be -1, in which case Block was sized from rsi.
    /// </summary>
    internal int Length
    {
        get
        {
            return rsd;
        }
    }
}
