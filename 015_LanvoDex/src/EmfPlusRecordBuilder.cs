/// <summary>
/// Turns stored EMF+ bytes into a drawing node: BuildRecord renders the header frame in vector,
/// EMF+ mode, warns the shared context about unsupported records, and shifts the node by the header
/// bounds origin.
/// </summary>
internal class EmfPlusRecordBuilder : BoxLayoutBase
{
  private readonly LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusMetafileDataType dataType;

  private readonly MetafileContext metafileContext;

  public EmfPlusRecordBuilder(byte[] data, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusMetafileDataType dataType, MetafileContext metafileContext)
    : base(data)
  {
    this.metafileContext = metafileContext;
    this.dataType = dataType;
  }

  protected override PathSegment BuildRecord()
  {
    int messageKey = 6;
    MetafileRenderingOptions options = new MetafileRenderingOptions();
    options.SetMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.MetafileRenderingModeCore.Vector);
    options.SetMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core.EmfPlusDualRenderingModeCore.EmfPlus);
    GraphicsContext graphics = new GraphicsContext();
    MetafileRenderer2 renderer = MetafileRenderer2.Create(GetData(), graphics);
    // Rendering fills the GraphicsContext created just above, so the unsupported-record check must
    // come after this call.
    Node2 node = renderer.Render(renderer.GetHeader().GetFrame(), options);
    if (graphics.HasUnsupportedRecords())
    {
      metafileContext.AddWarning(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
    }
    // A node without a transform gets an identity matrix so the translation below has something to
    // append to.
    if (TransformMatrix.AreEqual(node.GetTarget(), (TransformMatrix)null))
    {
      node.SetTarget(new TransformMatrix());
    }
    TransformMatrix transform = node.GetTarget();
    System.Drawing.RectangleF bounds = renderer.GetHeader().GetBounds();
    float x = bounds.X;
    System.Drawing.RectangleF boundsAgain = renderer.GetHeader().GetBounds();
    // Append applies the offset after any existing transform; for bounds at (10, 20) every
    // rendered point ends up moved by 10 and 20.
    transform.Translate(x, boundsAgain.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
    return node;
  }
}
