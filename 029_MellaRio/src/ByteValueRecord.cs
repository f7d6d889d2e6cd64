internal partial class ByteValueRecord : OperatorBase
{
    /// <summary>
    /// Each constructor passes its unit arguments to OperatorBase and keeps the byte in fg.
    /// </summary>
    public ByteValueRecord(ValueKind2 unit, byte fg)
        : base(unit)
    {
        this.fg = fg;
        return;
    }

    public ByteValueRecord(ValueKind2 unit, ValueKind2 labelunit_left, ValueKind2 labelunit_right, byte fg)
        : base(unit, labelunit_left, labelunit_right)
    {
        this.fg = fg;
        return;
    }

    public ByteValueRecord(ValueKind2 unit, ValueKind2[] labelunits_left, ValueKind2[] labelunits_right, byte fg)
        : base(unit, labelunits_left, labelunits_right)
    {
        this.fg = fg;
        return;
    }

    /// <summary>
    /// Masking with 0xff keeps the result between 0 and 255, so a stored 200 returns 200.
    /// GetOptions returns the same value.
    /// </summary>
    public override int GetValue()
    {
        //Return the fg value.
        return this.fg & (int)0xff;
    }

    public override int GetOptions()
    {
        //Return the fg value.
        return this.fg & (int)0xff;
    }

    public override bool IsEnabled()
    {
        return true;
    }
}
