internal partial class SnapshotRecord : SerializableBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal long GetTotal()
    {
        return abgz;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTotal(long A_0)
    {
        abgz = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long GetOffset()
    {
        return abha;
    }

    /// <summary>
    /// Assigns abha, which is read back through GetOffset rather than GetSize.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSize(long A_0)
    {
        abha = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long GetLimit()
    {
        return abhb;
    }

    /// <summary>
    /// Assigns abhb, which is read back through GetLimit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOffset(long A_0)
    {
        abhb = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal long GetSize()
    {
        return abhc;
    }

    /// <summary>
    /// Assigns abhc, which is read back through GetSize.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLimit(long A_0)
    {
        abhc = A_0;
    }

    /// <summary>
    /// Reads four values with hnu into abhc, abha, abhb and abgz in that order; Write emits the
    /// same field order, so a record round-trips field for field.
    /// </summary>
    protected override void Read(System.IO.BinaryReader A_0)
    {
        SetLimit(BinaryHelpers.hnu(A_0));
        SetSize(BinaryHelpers.hnu(A_0));
        SetOffset(BinaryHelpers.hnu(A_0));
        SetTotal(BinaryHelpers.hnu(A_0));
    }

    /// <summary>
    /// The order must stay in step with Read: GetSize, GetOffset, GetLimit and GetTotal yield abhc,
    /// abha, abhb and abgz.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter A_0)
    {
        BinaryHelpers.hnt(A_0, GetSize());
        BinaryHelpers.hnt(A_0, GetOffset());
        BinaryHelpers.hnt(A_0, GetLimit());
        BinaryHelpers.hnt(A_0, GetTotal());
    }
}
