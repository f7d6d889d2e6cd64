/// <summary>
/// Reads a brush reference from the current EMF+ record and later yields the brush. When flag bit 0
/// of the record header is set, the data holds an inline color that GetBrush wraps in a new solid
/// brush. Otherwise it holds an Int32 id that is looked up in the context's object table. Read must
/// run before GetBrush, which would otherwise return the object at id 0.
/// </summary>
internal class BrushReader
{
    private readonly ObjectTable EmfPlusRecords;

    private readonly EmfPlusBinaryReader DataBuffer;

    private readonly RecordHeaderParser recordParser;

    private readonly PlaybackContext context;

    private int brushId;

    private ArgbColor solidColor;

    private bool isSolidColor;

    public BrushReader(PlaybackContext rendererRecordOperations)
    {
        context = rendererRecordOperations;
        recordParser = context.RecordParser();
        DataBuffer = context.Reader();
        EmfPlusRecords = context.RecordHandlers();
    }

    public PsBrush GetBrush()
    {
        if (isSolidColor)
        {
            return new SolidBrush2(solidColor);
        }

        return (PsBrush)EmfPlusRecords.GetValue(brushId);
    }

    public void Read()
    {
        isSolidColor = recordParser.HeaderFields.IsFlagSet(0);
        if (isSolidColor)
        {
            solidColor = DataBuffer.ReadBgrColor();
            return;
        }

        brushId = DataBuffer.ReadInt32();
    }
}
