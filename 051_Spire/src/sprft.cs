/// <summary>
/// Decodes a cached value from the data bytes, then overwrites that area in place and copies out
/// the trailing formula bytes. d and i expose the formula length and bytes, and the a overloads
/// read or replace the value.
/// </summary>
internal class sprft : sprdr
{
    private bool disposed;
    private object value;
    private ushort formulaLength;
    private byte[] formulaData;
    public sprft (spraz owner, ushort id, ushort size, byte[] data) : base (owner, id, size, data)
    {
        double zero = 0;
        value = null;
        byte[] resultBytes = null;

        // On 65535, byte 6 selects an empty string (0), a boolean from byte 8 (1), or null for any
        // other byte; otherwise bytes 6 to 13 are read as a double.
        if (sprhx.b (data, 12) == 65535) {
            switch (data[6]) {
            case 0:
                value = string.Empty;
                break;

            case 1:
                value = data[8] == 1;
                break;
            }
        } else {
            resultBytes = System.BitConverter.GetBytes (zero);
            System.Array.Copy (data, 6, resultBytes, 0, resultBytes.Length);
            value = System.BitConverter.ToDouble (resultBytes, 0);
        }

        // This must follow the read above, because it changes the caller's data array itself.
        System.Array.Clear (data, 6, 8);
        data[6] = 2;
        sprhx.a (data, 12, 65535);
        System.Array.Clear (data, 16, 4);
        data[14] |= 2;
        formulaLength = sprhx.b (data, 20);

        // A length of 0 leaves formulaData null, and a length past the end of data makes
        // Array.Copy throw.
        if (formulaLength > 0) {
            formulaData = new byte[formulaLength];
            System.Array.Copy (data, 22, formulaData, 0, formulaLength);
        }
    }

    protected override void Dispose (bool disposing)
    {
        if (!disposed) {
            try {
                if (disposing) {
                    if (formulaData != null)
                        formulaData = null;
                }

                disposed = true;
            } finally {
                base.Dispose (disposing);
            }
        }
    }

    protected override bool f ()
    {
        return true;
    }

    protected override object a ()
    {
        return value;
    }

    protected override void a (object newValue)
    {
        value = newValue;
    }

    protected override string b ()
    {
        // Throws InvalidCastException when value holds a boolean or double.
        return (string)a ();
    }

    protected override void a (string newValue)
    {
        a ((object)newValue);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort d ()
    {
        return formulaLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] i ()
    {
        return formulaData;
    }
}
