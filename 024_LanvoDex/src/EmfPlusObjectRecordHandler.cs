/*
 * Collects the data of one EMF+ object record, which may arrive in several continued chunks, and
 * turns it into an object. ReadObjectRecord takes a flag, an object type and an id from the
 * current record header, then appends that record's payload to a shared MemoryStream. When the
 * data is complete, CompleteObject parses the buffer and stores the result in the context's table
 * under the id. The fields carry state between calls, so the chunks of one object must be read one
 * after another.
 */
#region

using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

#endregion

internal class EmfPlusObjectRecordHandler
{
    private readonly MetafileContext context;

    /// <summary>
    /// Total byte count the object should reach; set from the first chunk's leading Int32, or from
    /// the header size for a single-record object.
    /// </summary>
    private int expectedSize;

    private MemoryStream buffer;

    private int objectId;

    private EmfPlusObjectType objectType;

    /// <summary>
    /// True from the first flagged chunk until CompleteObject stores a non-null result.
    /// </summary>
    private bool isContinuing;

    public EmfPlusObjectRecordHandler(MetafileContext context)
    {
        this.context = context;
    }

    private RecordHeaderReader GetHeader()
    {
        return context.adlm();
    }

    private BinaryRecordReader GetReader()
    {
        return context.adln();
    }

    public void ReadObjectRecord()
    {
        bool flag = GetHeader().wbd().anxi(0);
        EmfPlusObjectType emfPlusObjectType = (EmfPlusObjectType) GetHeader().wbd().anxi(1, 7);
        int id = GetHeader().wbd().anxi(8, 15);

        if (isContinuing)
        {
            // Each later chunk repeats the leading Int32, which is read and dropped so it is not
            // appended as data. The id and type come from the first chunk only.
            GetReader().ReadInt32();
            byte[] buffer2 = GetReader().ReadBytes(GetHeader().wbe() - 4);
            buffer.Write(buffer2, 0, buffer2.Length);
            // The object is finished when a chunk arrives with the flag clear or the buffer
            // reaches expectedSize.
            if (flag && buffer.Length < expectedSize)
                return;
            CompleteObject();
            return;
        }

        buffer = new MemoryStream();
        objectId = id;
        objectType = emfPlusObjectType;

        if (flag)
        {
            isContinuing = true;
            expectedSize = GetReader().ReadInt32();
            byte[] firstChunk = GetReader().ReadBytes(GetHeader().wbe() - 4);
            buffer.Write(firstChunk, 0, firstChunk.Length);
            return;
        }

        expectedSize = GetHeader().wbe();
        byte[] content = GetReader().ReadBytes(GetHeader().wbe());
        buffer.Write(content, 0, content.Length);
        CompleteObject();
    }

    private void CompleteObject()
    {
        buffer.Position = 0L;
        EmfPlusObjectReader emfPlusObjectReader = new EmfPlusObjectReader(buffer, context);
        // Parsing starts from position 0 and is given the full buffered length. On a null result,
        // buffer and isContinuing stay as they are.
        object collection = emfPlusObjectReader.aeyc(objectType, (int) buffer.Length);
        if (collection == null)
            return;
        context.adlo().anxc(objectId, collection);
        FileHelper.yle(buffer);
        buffer = null;
        isContinuing = false;
    }
}
