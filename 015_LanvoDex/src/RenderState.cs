/// <summary>
/// Mutable bag of rendering fields with a parent link; the constructor creates only textState.
/// </summary>
internal class RenderState
{
  public RenderState parent;
  public ClipSource font;
  public ParseState graphicsState;
  public int pageIndex;
  public int objectCount;
  public GlyphContour textState;
  public uint flags;
  public RenderState()
  {
    textState = new GlyphContour();
  }
}
