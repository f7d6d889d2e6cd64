/// <summary>
/// Runs Body once per pass while the index stays below Source.ReadCount(), which is re-evaluated
/// before each pass.
/// </summary>
internal class LoopStatement : DecoderBase
{
    public LoopStatement(DocumentContext context)
        : base(context)
    {
    }

    public override void Decode()
    {
        for (int i = 0; i < Source.ReadCount(); i++)
        {
            Body.Execute();
        }
    }
}
