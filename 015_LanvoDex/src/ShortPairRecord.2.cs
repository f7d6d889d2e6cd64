/*
 * Reads a short count, and a second short only when the first is zero, and uses them to size the
 * vnt entry before that entry reads its own data.
 */
using System.IO;

internal partial class ShortPairRecord : RecordBase
{
    internal short Primary
    {
        get => this.vnr;
        set => this.vnr = value;
    }

    internal short Secondary
    {
        get => this.vns;
        set => this.vns = value;
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        this.Primary = BinaryHelper.hme(reader);
        if (this.Primary == 0)
        {
            this.Secondary = BinaryHelper.hme(reader);
        }
        // Primary 3 gives 5, while Primary 0 with Secondary 4 gives 8.
        this.vnt.aiar(this.Primary != 0 ? 2 * this.Primary - 1 : 2 * this.Secondary);
        this.vnt.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        // Primary is recomputed from vnt, so an aiat() of 5 gives 3; Secondary is never written.
        this.Primary = (short)(this.vnt.aiat() / 2 + 1);
        BinaryHelper.hme(writer, this.Primary);
        this.vnt.__nf747870ae666c39b589f5778(writer);
    }

    public ShortPairRecord()
    {
        this.vnt = new PapxEntry();
    }
}
