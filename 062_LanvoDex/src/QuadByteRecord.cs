/*
 * Holds four bytes that are read and written in the fixed order Alpha, Beta, Gamma, Delta through
 * the BaseRecord content overrides. It also formats them with a format string from
 * PdfNamedAction.DecryptString.
 */
using System.IO;
using LanvoDex.Actions;

internal class QuadByteRecord : BaseRecord
{
    private byte alpha;
    private byte beta;
    private byte gamma;
    private byte delta;

    internal byte Alpha
    {
        get { return alpha; }
        set { alpha = value; }
    }

    internal byte Beta
    {
        get { return beta; }
        set { beta = value; }
    }

    internal byte Gamma
    {
        get { return gamma; }
        set { gamma = value; }
    }

    internal byte Delta
    {
        get { return delta; }
        set { delta = value; }
    }

    /// <summary>
    /// Reads exactly four bytes, in the same order WriteContent writes them, so a written record
    /// reads back unchanged.
    /// </summary>
    protected override void ReadContent(BinaryReader reader)
    {
        Alpha = reader.ReadByte();
        Beta = reader.ReadByte();
        Gamma = reader.ReadByte();
        Delta = reader.ReadByte();
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        writer.Write(Alpha);
        writer.Write(Beta);
        writer.Write(Gamma);
        writer.Write(Delta);
    }

    /// <summary>
    /// When withoutDelta is true, only three values are passed to the format call and Delta is left
    /// out.
    /// </summary>
    internal string FormatValues(bool withoutDelta)
    {
        int key = 4;
        if (withoutDelta)
            return string.Format(PdfNamedAction.DecryptString("", key), Alpha, Beta, Gamma);
        return string.Format(PdfNamedAction.DecryptString("", key), new object[] { Alpha, Beta, Gamma, Delta });
    }
}
