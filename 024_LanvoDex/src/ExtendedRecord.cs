/*
 * Holds one record made of a RecordHeader4, an item count and four FormatRecord parts, and reads
 * or writes them in that fixed order; the getters and setters only store and return the fields,
 * and the item count is kept as read, not checked against anything.
 */
using System.IO;

internal partial class ExtendedRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal RecordHeader4 GetHeader()
    {
        return this.zmo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHeader(RecordHeader4 header)
    {
        this.zmo = header;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetItemCount()
    {
        return this.zmp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetItemCount(int count)
    {
        this.zmp = count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FormatRecord GetPrimary()
    {
        return this.zmq;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPrimary(FormatRecord record)
    {
        this.zmq = record;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FormatRecord GetSecondary()
    {
        return this.zmr;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecondary(FormatRecord record)
    {
        this.zmr = record;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FormatRecord GetTertiary()
    {
        return this.zms;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTertiary(FormatRecord record)
    {
        this.zms = record;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FormatRecord GetQuaternary()
    {
        return this.zmt;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetQuaternary(FormatRecord record)
    {
        this.zmt = record;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        // Each read builds fresh objects, replacing whatever the setters held before, and the five
        // reads must stay in the same order as in WriteFields or the bytes will not line up.
        this.SetHeader(new RecordHeader4());
        this.GetHeader().__n5feceb66ffc86f38d952786c(reader);

        // The count is read with hyo and written with hym, and the two must agree on size for the
        // parts after it to line up.
        this.SetItemCount(BinaryHelper.hyo(reader));
        this.SetPrimary(new FormatRecord());
        this.GetPrimary().__n5feceb66ffc86f38d952786c(reader);
        this.SetSecondary(new FormatRecord());
        this.GetSecondary().__n5feceb66ffc86f38d952786c(reader);
        this.SetTertiary(new FormatRecord());
        this.GetTertiary().__n5feceb66ffc86f38d952786c(reader);
        this.SetQuaternary(new FormatRecord());
        this.GetQuaternary().__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        // Every part must be set before writing, since each one is called directly with no null
        // check, so a record built by hand without all five throws.
        this.GetHeader().__n06de973bb45531d52cdbd483(writer);

        BinaryHelper.hym(writer, this.GetItemCount());
        this.GetPrimary().__n06de973bb45531d52cdbd483(writer);
        this.GetSecondary().__n06de973bb45531d52cdbd483(writer);
        this.GetTertiary().__n06de973bb45531d52cdbd483(writer);
        this.GetQuaternary().__n06de973bb45531d52cdbd483(writer);
    }
}
