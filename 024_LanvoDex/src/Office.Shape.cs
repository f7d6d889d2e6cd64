internal partial class LongPairRecord : BinaryRecord
{
    internal long First
    {
        get
        {
            return mqn;
        }
        set
        {
            mqn = value;
        }
    }

    internal long Second
    {
        get
        {
            return mqo;
        }
        set
        {
            mqo = value;
        }
    }

    /// <summary>
    /// Reads Second before First, the same order Serialize writes them, so changing the order in
    /// only one of the two methods would swap the values on a round trip.
    /// </summary>
    protected override void Deserialize(System.IO.BinaryReader A_0)
    {
        this.Second = BinaryHelper.hpt(A_0);
        this.First = BinaryHelper.hpt(A_0);
    }

    /// <summary>
    /// Writes Second first, then First, mirroring Deserialize.
    /// </summary>
    protected override void Serialize(System.IO.BinaryWriter A_0)
    {
        BinaryHelper.hps(A_0, Second);
        BinaryHelper.hps(A_0, First);
    }
}
