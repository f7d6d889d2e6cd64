/*
 * Holds a list of PropertyRecord entries, read one after another until the stream ends and written
 * back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal partial class RecordList : RecordBase
{
    public ArrayList Items => this.voe;

    public RecordList() => this.voe = new ArrayList();

    protected override void ReadFrom(BinaryReader reader)
    {
        // Any exception ends reading silently: records completed before it stay in Items, and the
        // record that failed is not added.
        try
        {
            while (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                PropertyRecord record = new PropertyRecord();
                record.__n5feceb66ffc86f38d952786c(reader);
                this.Items.Add(record);
            }
        }
        catch (Exception) { }
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        IEnumerator enumerator = this.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                // Every item must be a PropertyRecord, or this cast throws.
                PropertyRecord record = (PropertyRecord)enumerator.Current;
                record.__nf747870ae666c39b589f5778(writer);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
