/*
 * Holds one colour as four byte components (cyan, magenta, yellow, black) and moves them through
 * the RecordBase read and write hooks, so its own fields take four bytes in that fixed order.
 */
using System.IO;

internal class CmykColor : RecordBase
{
    #region Fields
    private byte cyan;
    private byte magenta;
    private byte yellow;
    private byte black;
    #endregion

    #region Constructor
    public CmykColor()
    {
    }
    #endregion

    #region Properties
    internal byte Cyan
    {
        get { return this.cyan; }
        set { this.cyan = value; }
    }

    internal byte Magenta
    {
        get { return this.magenta; }
        set { this.magenta = value; }
    }

    internal byte Yellow
    {
        get { return this.yellow; }
        set { this.yellow = value; }
    }

    internal byte Black
    {
        get { return this.black; }
        set { this.black = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Reads in the same order WriteFields writes; changing one order without the other would swap
    /// channels on a round trip.
    /// </summary>
    protected override void ReadFields(BinaryReader reader)
    {
        this.Cyan = reader.ReadByte();
        this.Magenta = reader.ReadByte();
        this.Yellow = reader.ReadByte();
        this.Black = reader.ReadByte();
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.Cyan);
        writer.Write(this.Magenta);
        writer.Write(this.Yellow);
        writer.Write(this.Black);
    }

    /// <summary>
    /// omitBlack chooses between passing three components or all four; the four-value call packs
    /// them into an explicit object array.
    /// </summary>
    internal string FormatColor(bool omitBlack)
    {
        if (omitBlack)
        {
            return string.Format("", this.Cyan, this.Magenta, this.Yellow);
        }
        return string.Format("", new object[] { this.Cyan, this.Magenta, this.Yellow, this.Black });
    }
    #endregion
}
