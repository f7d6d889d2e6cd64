/// <summary>
/// Routes draw requests through ExecuteCore, which combines a font-specific base matrix with the
/// caller's style, looks up the glyph by key and passes both, with the stored document context, to
/// the subclass's Process.
/// </summary>
internal abstract class ExecutorBase : IDrawTarget
{
  private DocumentContext2 context;

  protected abstract void Process(TransformMatrix2 matrix, Glyph glyph, DocumentContext2 documentContext);

  public ExecutorBase(DocumentContext2 context)
  {
    this.context = context;
  }

  public void DrawAt(IFontFace font, int index)
  {
    DrawAtWithStyle(font, index, new TransformMatrix2());
  }

  public void DrawAtWithStyle(IFontFace font, int index, TransformMatrix2 style)
  {
    ExecuteCore(font, new IntBox(index), style);
  }

  public void DrawToPoint(IFontFace font, EquatableKey key)
  {
    ExecuteCore(font, key, new TransformMatrix2());
  }

  public void ExecuteCore(IFontFace font, EquatableKey key, TransformMatrix2 style)
  {
    TransformMatrix2 matrix = new TransformMatrix2();
    matrix.A(style.A());
    matrix.B(style.B());
    matrix.C(style.C());
    matrix.D(style.D());
    matrix.E(style.E());
    matrix.F(style.F());
    // A font whose name key matches the shared config key gets a per-key matrix from its encoding,
    // and every other font uses the encoding's single origin matrix.
    if (font.Name().Key() == SharedRegistry.Config().Key())
    {
      matrix = ((MetricsSource)(object)font.Encoding()).ResolveTermStructure(key).Multiply(matrix);
    }
    else
    {
      matrix = font.Encoding().Origin().Multiply(matrix);
    }
    Glyph glyph = GetGlyph(font, key, matrix);
    // A null glyph skips Process, so a missing glyph is not drawn and raises no error.
    if (glyph != null)
    {
      Process(matrix, glyph, context);
    }
  }

  void IDrawTarget.DrawToPointWithStyle(IFontFace font, EquatableKey key, TransformMatrix2 style)
  {
    ExecuteCore(font, key, style);
  }

  private Glyph GetGlyph(IFontFace font, EquatableKey key, TransformMatrix2 matrix)
  {
    return font.GetGlyph(key);
  }
}
