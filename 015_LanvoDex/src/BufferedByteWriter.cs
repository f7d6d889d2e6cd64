/// <summary>
/// Writes bytes into context.ood through ByteWriterBase; when space runs out, Grow installs the
/// array returned by PdfByteHelper.gxj, keeps writing from offset ooe and adds 1000 to ooe.
/// </summary>
internal class BufferedByteWriter : ByteWriterBase
{
    private ActionContext2 context;
    public BufferedByteWriter(ActionContext2 context) { this.context = context; }

    public override void Initialize()
    {
        SetBuffer(context.ood, 0);
    }

    public override bool Grow()
    {
        byte[] buffer = PdfByteHelper.gxj(context.ood, context.ooe + 1000);
        SetBuffer(buffer, context.ooe);
        context.ood = buffer;
        context.ooe += 1000;
        return true;
    }

    public override void Rewind() { context.ooe -= Remaining; }
}
