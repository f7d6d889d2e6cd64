/// <summary>
/// Serializes a list of blip records behind a fixed header. ReadRecord rebuilds that header from
/// CreateHeader and throws if the stream does not start with it. BuildPayload writes every record
/// to a memory stream while counting, then appends the written byte length and the count to the
/// header's key buffer. CreateItem gives the base class BlipRecord as the element type, and the
/// counting helpers walk chains of ShapeRecord options.
/// </summary>
internal class RecordSerializer : ArchiveBase {
    public static KeyCollection2 CreateHeader()
    {
        KeyCollection2 header = new KeyCollection2();
        // ReadRecord compares against a freshly built header, so these values define both the
        // written and the expected form.
        header.SetAltShort(15);
        header.SetInt(61441);
        return header;
    }

    protected override void ReadRecord(
        System.IO.BinaryReader reader)
    {
        int key = 7;
        if (!KeyCollection2.MatchesStream(RecordSerializer.CreateHeader(), reader))
            throw new System.Exception(
             LanvoDex.Actions.PdfNamedAction.b("", key));
    }

    private void CountRecord(
        ref short count,
        BlipRecord record)
    {
        // Counts one per link, recursing through shape options; a shape whose options hold another
        // shape with non-shape options counts 3.
        if (record.Content() is ShapeRecord)
        {
            count++;
            ShapeRecord shape = record.Content() as ShapeRecord;
            if (shape.Options() != null)
                CountRecord(ref count, shape.Options());
        }
        else
        {
            count++;
        }
    }

    private void CountShapes(
        ref short count,
        BlipRecord record)
    {
        BlipRecord current = record;
        while (current != null)
        {
            // A non-shape content ends the chain after counting itself; a shape with null options
            // ends it through the loop test.
            if (!(current.Content() is ShapeRecord))
            {
                count++;
                return;
            }
            count++;
            current = (current.Content() as ShapeRecord).Options();
        }
    }

    protected override ByteBuffer6 BuildPayload()
    {
        ByteBuffer6 key = CreateHeader().BuildKey();
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(new System.IO.MemoryStream());
        short count = 0;

        System.Collections.IEnumerator enumerator = this.Records().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                BlipRecord item = (BlipRecord)enumerator.Current;
                // The count accumulates over all top-level records and their option chains.
                this.CountShapes(ref count, item);
                item.Write(writer);
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        // The length is taken before Close, because closing the writer also closes its stream.
        key.Append(writer.BaseStream.Length);
        key.Append(count);
        writer.Close();
        return key;
    }

    protected override RecordBase CreateItem()
    {
        return new BlipRecord();
    }
}
