/// <summary>
/// Represents a set of attachment properties.
/// </summary>
internal class AttachPropertySetCodec : PropertySetCodec
{
    /// <summary>
    /// Advances the position by the length of the given data.
    /// </summary>
    /// <param name="cursor">The cursor.</param>
    /// <param name="data">The data.</param>
    /// <param name="position">The position.</param>
    public override void Generate(IRangeCursor cursor, byte[] data, ref int position)
    {
        // Only the length of the data is used; its content and the cursor are not read here.
        int num = data.Length;
        // The step size 7 is passed to Advance together with the data length, so position moves by
        // an amount that depends on both.
        PropertySetCodec.Advance(ref position, 7, num);
    }

    /// <summary>
    /// Creates a new instance of this property set.
    /// </summary>
    public override IRemoteEntity Clone()
    {
        return new AttachPropertySetCodec();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override string EntityName()
    {
        return "AttachPropertySet";
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override long EntityVersion()
    {
        return 9223372036854774803L;
    }
}
