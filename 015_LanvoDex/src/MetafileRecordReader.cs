/*
 * Reassembles object data that may be split across consecutive records into one buffer, then
 * parses it by object type and stores the result under its id in the context's record handler.
 * State between calls lives in the fields, so the records of one object must arrive in sequence.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRecordReader {
    private readonly MetafileContext context;
    private int totalSize;
    private MemoryStream buffer;
    private int objectId;
    private EmfPlusObjectType objectType;
    private bool isContinuing;

    public MetafileRecordReader(MetafileContext context) {
        this.context = context;
    }

    private EmfPlusRecordReader CurrentRecord() {
        return context.Parser();
    }

    private MetafileReader Reader() {
        return context.Reader();
    }

    public void ReadRecord() {
        // The payload yields a continuation flag, the object type and the object id;
        // CurrentRecord().Flags() serves as the record's data byte count below.
        var isContinued = CurrentRecord().Payload.anxk(0);
        var type = (EmfPlusObjectType) CurrentRecord().Payload.anxk(1, 7);
        var id = CurrentRecord().Payload.anxk(8, 15);

        // A follow-up record skips one Int32, appends Flags()-4 bytes, and finishes once the flag
        // clears or totalSize bytes are buffered.
        if (isContinuing) {
            Reader().ReadInt32();
            byte[] data = Reader().ReadBytes(CurrentRecord().Flags() - 4);
            buffer.Write(data, 0, data.Length);

            if (!isContinued || buffer.Length >= totalSize) {
                ProcessObject();
            }

            return;
        }

        buffer = new MemoryStream();
        objectId = id;
        objectType = type;

        if (isContinued) {
            isContinuing = true;
            // The first split record carries the total size up front; for example, Flags() of 100
            // leaves 96 data bytes after it.
            totalSize = Reader().ReadInt32();
            byte[] data = Reader().ReadBytes(CurrentRecord().Flags() - 4);
            buffer.Write(data, 0, data.Length);
        } else {
            totalSize = CurrentRecord().Flags();
            var data = Reader().ReadBytes(CurrentRecord().Flags());
            buffer.Write(data, 0, data.Length);
            ProcessObject();
        }
    }

    private void ProcessObject() {
        buffer.Position = 0L;
        var reader = new EmfPlusRecordReader2(buffer, context);

        object result = reader.ReadObject(objectType, (int) buffer.Length);

        // A null result leaves the buffer and continuation state as they are.
        if (result == null) {
            return;
        }

        context.RecordHandler().SetItem(objectId, result);

        DataUtilities.DisposeStream(buffer);
        buffer = null;
        isContinuing = false;
    }
}
