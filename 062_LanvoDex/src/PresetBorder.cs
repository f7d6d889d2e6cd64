/// <summary>
/// Stores a one-byte border style that is read and written as that single byte, and expands it into
/// a QuadByteRecord of four channel bytes. BuildPreset starts from a new record and sets channels
/// by style: 0 sets only Delta to 255, while 1 and any style above 16 leave the record as built.
/// Styles 2 to 8 set mixes of Alpha, Beta and Gamma to 255, 9 to 15 set the same mixes to 128, and
/// 16 sets all three to 192. For example, style 3 gives Gamma and Beta 255, with Alpha and Delta
/// left as the new record holds them.
/// </summary>
internal class PresetBorder : BinaryRecord
{
    private byte style;

    internal byte Style()
    {
        return style;
    }

    internal void Style(byte A_0)
    {
        style = A_0;
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        this.Style(A_0.ReadByte());
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        A_0.Write(this.Style());
    }

    internal QuadByteRecord BuildPreset()
    {
        QuadByteRecord result = new QuadByteRecord();
        byte b = this.Style();
        switch (b)
        {
            case 0:
                result.Delta(255);
                break;
            case 1:
                break;
            case 2:
                result.Gamma(255);
                break;
            case 3:
                result.Gamma(255);
                result.Beta(255);
                break;
            case 4:
                result.Beta(255);
                break;
            case 5:
                result.Alpha(255);
                result.Gamma(255);
                break;
            case 6:
                result.Alpha(255);
                break;
            case 7:
                result.Alpha(255);
                result.Beta(255);
                break;
            case 8:
                result.Alpha(255);
                result.Beta(255);
                result.Gamma(255);
                break;
            case 9:
                result.Gamma(128);
                break;
            case 10:
                result.Beta(128);
                result.Gamma(128);
                break;
            case 11:
                result.Beta(128);
                break;
            case 12:
                result.Alpha(128);
                result.Gamma(128);
                break;
            case 13:
                result.Alpha(128);
                break;
            case 14:
                result.Alpha(128);
                result.Beta(128);
                break;
            case 15:
                result.Alpha(128);
                result.Beta(128);
                result.Gamma(128);
                break;
            case 16:
                result.Alpha(192);
                result.Beta(192);
                result.Gamma(192);
                break;
            default:
                break;
        }
        return result;
    }
}
