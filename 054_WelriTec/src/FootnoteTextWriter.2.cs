/// <summary>
/// Writes footnote text while recording positions in the writer's shared position list. Each
/// paragraph end adds the current position and the position three further on, then writes a
/// carriage return, and each marker adds the current position. AdvancePosition moves the shared
/// state's position forward by the given count.
/// </summary>
[System.CLSCompliant(false)]
internal class FootnoteTextWriter : FootnoteWriterBase
{
    internal FootnoteTextWriter(FootnoteWriterContext writerContext) : base(writerContext)
    {
      this.subdocumentType = WelriTec.Core.WordSubdocument.Footnote;
    }

    public override void WriteParagraphEnd()
    {
      this.context.GetWriter().GetPositions().Add(this.context.GetState().GetPosition());
      this.context.GetWriter().GetPositions().Add(this.context.GetState().GetPosition() + 3);
      this.WriteChar('\r');
    }

    public override void WriteMarker()
    {
      this.context.GetWriter().GetPositions().Add(this.context.GetState().GetPosition());
    }

    protected override void AdvancePosition(int count)
    {
      FootnoteWriterState state = this.context.GetState();
      state.SetPosition(state.GetPosition() + count);
    }
}
