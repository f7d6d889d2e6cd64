/*
 * Records drawing operations as a tree of entities under a page-sized root in the PsPage's entity
 * list. Fill, stroke, text, image and shading calls add entities to CurrentGroup, which is the
 * innermost clip group if one exists and otherwise the top of the group stack. PushState/PopState
 * and BeginGroup/EndGroup (and BeginMask/EndMask) must be called in balanced pairs, because each
 * push saves the current clip stack in clipStackHistory and each pop restores it. Fill and stroke
 * opacity is the smallest alpha found along the graphics state chain.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.General.Render.ViewLayer;
using Drawing2D = System.Drawing.Drawing2D;
using Entities = LanvoDex.General.Render.ViewLayer.Entities;

internal class PsPainter : Painter, IDisposable
{
  /// <summary>
  /// Clip stacks saved by PushState, BeginGroup and BeginMask, restored in reverse order by
  /// PopClipStack.
  /// </summary>
  private Stack clipStackHistory = new Stack();
  /// <summary>
  /// Groups opened by BeginGroup or BeginMask; the bottom group is the one attached to the root
  /// entity.
  /// </summary>
  private Stack groupStack = new Stack();
  /// <summary>
  /// Clip groups opened by Clip since the last save; they take precedence over groupStack as the
  /// drawing target.
  /// </summary>
  private Stack clipStack = new Stack();
  private PsPage psPage;
  /// <summary>
  /// Path filled during a fill-and-stroke operation, so the following Stroke can attach its pen to
  /// it instead of adding a second entity.
  /// </summary>
  private PathEntity lastFilledPath;
  /// <summary>
  /// Defaults to false, so DrawShading adds nothing unless this is enabled.
  /// </summary>
  private bool drawShadings;
  /// <summary>
  /// When true, text entities get an explicit glyph layout built from character widths and spacing.
  /// </summary>
  private bool adjustTextSpacing;

  public bool DrawShadings
  {
    get
    {
      return this.drawShadings;
    }
    set
    {
      this.drawShadings = value;
    }
  }

  public bool AdjustTextSpacing
  {
    get
    {
      return this.adjustTextSpacing;
    }
    set
    {
      this.adjustTextSpacing = value;
    }
  }

  public PsPainter(RenderPage page)
    : this(page, TransformFactory.CreateDefault(LayerType.GDIPlus))
  {
    this.groupStack.Push((object) new GroupEntity());
  }

  public PsPainter(RenderPage page, TransformMatrix transform)
    : base(LayerType.PS, page, transform)
  {
    // The page is cast directly, so passing a RenderPage that is not a PsPage throws here.
    this.psPage = (PsPage) page;
    this.groupStack.Push((object) new GroupEntity());
    // The root entity matches the page size and holds the first group, so everything drawn later
    // ends up beneath it.
    RootEntity rootEntity = new RootEntity((float) this.GetPageWidth(), (float) this.GetPageHeight());
    rootEntity.Add((Entity) this.CurrentGroup);
    this.psPage.GetEntities().Add((object) rootEntity);
    // Fill and stroke colors start as opaque black.
    this.GetGraphicsState().SetFillColor((ColorSource) new RgbColor((byte) 0, (byte) 0, (byte) 0));
    this.GetGraphicsState().SetStrokeColor((ColorSource) new RgbColor((byte) 0, (byte) 0, (byte) 0));
  }

  public override void BeginGroup(PageResources resources)
  {
    this.groupStack.Push((object) new GroupEntity());
    // Starting an empty clip stack makes CurrentGroup resolve to the new group until Clip is
    // called inside it.
    this.PushClipStack();
  }

  public override void EndGroup(PageResources resources)
  {
    // The enclosing clip stack is restored before the group is attached, so the finished group
    // nests under whichever clip group was active when BeginGroup ran.
    this.PopClipStack();
    GroupEntity group = this.groupStack.Pop() as GroupEntity;
    this.CurrentGroup.Add((Entity) group);
  }

  public override void BeginMask(PageResources resources)
  {
    this.groupStack.Push((object) new GroupEntity());
    this.PushClipStack();
  }

  public override void EndMask(PageResources resources)
  {
    // The mask group is popped without being added to any parent, so entities drawn between
    // BeginMask and EndMask are not kept in the tree.
    this.groupStack.Pop();
    this.GetGraphicsState().Restore(resources);
    this.PopClipStack();
  }

  /// <summary>
  /// Multiply with the default Prepend order gives new × current, so the concatenated transform
  /// acts on points before the current one. Example: current translate (10,0), concat scale 2:
  /// point (1,0) becomes (2,0), then (12,0).
  /// </summary>
  public override void ConcatTransform(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
  {
    TransformMatrix current = this.GetGraphicsState().GetMatrix();
    Drawing2D.Matrix matrix = new Drawing2D.Matrix(current.GetM11(), current.GetM12(), current.GetM21(), current.GetM22(), current.GetOffsetX(), current.GetOffsetY());
    matrix.Multiply(new Drawing2D.Matrix(A_0, A_1, A_2, A_3, A_4, A_5));
    float[] elements = matrix.Elements;
    // Elements are ordered m11, m12, m21, m22, dx, dy, matching the order passed to the Matrix
    // constructor above.
    this.GetGraphicsState().GetMatrix().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
  }

  public override RenderPage Page
  {
    get
    {
      PsPainter.Trace(LanvoDex.Actions.PdfNamedAction.b("", 10));
      return this.psPage;
    }
  }

  public override bool IsVectorOutput
  {
    get
    {
      return true;
    }
  }

  public GroupEntity CurrentGroup
  {
    get
    {
      // Drawing goes into the innermost clip group, so content is clipped by every clip set since
      // the last save.
      if (this.clipStack.Count > 0)
        return this.clipStack.Peek() as GroupEntity;
      return this.groupStack.Peek() as GroupEntity;
    }
  }

  public override void Save(Stream stream, SaveOptions options)
  {
    PsPainter.Trace(LanvoDex.Actions.PdfNamedAction.b("", 4));
  }

  /// <summary>
  /// Unknown caps map to Square.
  /// </summary>
  internal static Drawing2D.LineCap ToLineCap(Entities.LineCap lineCap)
  {
    switch (lineCap)
    {
      case Entities.LineCap.ButtCap:
        return Drawing2D.LineCap.Flat;
      case Entities.LineCap.RoundCap:
        return Drawing2D.LineCap.Round;
      case Entities.LineCap.SquareCap:
        return Drawing2D.LineCap.Square;
      default:
        return Drawing2D.LineCap.Square;
    }
  }

  /// <summary>
  /// GDI+ DashCap has no square style, so both butt and square caps map to Flat.
  /// </summary>
  internal static Drawing2D.DashCap ToDashCap(Entities.LineCap lineCap)
  {
    switch (lineCap)
    {
      case Entities.LineCap.ButtCap:
        return Drawing2D.DashCap.Flat;
      case Entities.LineCap.RoundCap:
        return Drawing2D.DashCap.Round;
      case Entities.LineCap.SquareCap:
        return Drawing2D.DashCap.Flat;
      default:
        return Drawing2D.DashCap.Flat;
    }
  }

  /// <summary>
  /// Unknown joins map to Miter.
  /// </summary>
  internal static Drawing2D.LineJoin ToLineJoin(Entities.LineJoin lineJoin)
  {
    switch (lineJoin)
    {
      case Entities.LineJoin.MitterJoin:
        return Drawing2D.LineJoin.Miter;
      case Entities.LineJoin.RoundJoin:
        return Drawing2D.LineJoin.Round;
      case Entities.LineJoin.BevelJoin:
        return Drawing2D.LineJoin.Bevel;
      default:
        return Drawing2D.LineJoin.Miter;
    }
  }

  protected override void Stroke(StrokeInfo stroke, PathData path)
  {
    // In a fill-and-stroke operation the pen goes onto the path Fill just added, and
    // lastFilledPath is cleared so a later stroke adds its own entity.
    if (this.fillAndStroke && this.lastFilledPath != null)
    {
      this.lastFilledPath.SetPen(stroke.GetPen() as PenEntity);
      if (this.lastFilledPath.GetPen() != null)
        this.lastFilledPath.GetPen().SetWidth((float) base.TransformLength((double) this.GetGraphicsState().GetLineWidth()));
      this.lastFilledPath = null;
      return;
    }
    // Line width is converted to device units; a result of zero becomes 1 so the line still shows.
    stroke.SetWidth((float) base.TransformLength((double) this.GetGraphicsState().GetLineWidth()));
    if (stroke.GetWidth() == 0f)
      stroke.SetWidth(1f);
    PenEntity pen = stroke.GetPen() as PenEntity;
    Drawing2D.LineCap lineCap = PsPainter.ToLineCap(this.GetGraphicsState().GetLineCap());
    if (this.GetGraphicsState().GetDashArray() != null)
    {
      int length = this.GetGraphicsState().GetDashArray().Length;
      // Dashing is applied only when there are at least two entries and the first gap is not near
      // zero; otherwise the line stays solid.
      if (length > 1 && Math.Abs(this.GetGraphicsState().GetDashArray()[1]) > 0.01f)
      {
        pen.SetDashOffset(1f);
        float[] dashes = new float[length];
        Array.Copy((Array) this.GetGraphicsState().GetDashArray(), 0, (Array) dashes, 0, length);
        for (int index = 0; index < dashes.Length; ++index)
          dashes[index] = (float) base.TransformLength((double) dashes[index]) / stroke.GetWidth();
        // With round or square caps each dash grows at its ends, so one unit moves from the first
        // gap to the first dash. Example: width 2, dashes [6,4] become [3,2], then [4,1].
        if (lineCap != Drawing2D.LineCap.Flat)
        {
          dashes[0] = dashes[0] + 1f;
          if (dashes.Length > 1)
            dashes[1] = dashes[1] - 1f;
        }
        for (int index = 0; index < dashes.Length; ++index)
        {
          // Entries below one pen width are raised to 1, so no dash or gap vanishes.
          if (dashes[index] < 1f)
            dashes[index] = 1f;
        }
        pen.SetDashPattern(dashes);
        pen.SetDashCap(PsPainter.ToDashCap(this.GetGraphicsState().GetLineCap()));
      }
    }
    pen.SetStartCap(lineCap);
    pen.SetLineJoin(PsPainter.ToLineJoin(this.GetGraphicsState().GetLineJoin()));
    pen.SetMiterLimit(this.GetGraphicsState().GetMiterLimit());
    pen.SetEndCap(lineCap);
    PathEntity pathEntity = path.GetEntity() as PathEntity;
    pathEntity.SetPen(stroke.GetPen() as PenEntity);
    float alpha = this.GetGraphicsState().GetStrokeAlpha();
    this.ApplyInheritedStrokeAlpha(ref alpha);
    // A translucent brush takes the opacity directly; a solid brush gets alpha × 255, truncated,
    // as its color alpha (0.5 gives 127).
    if (alpha != 1f)
    {
      TranslucentBrush translucentBrush = (object) pathEntity.GetPen().GetBrush() as TranslucentBrush;
      if (translucentBrush != null)
      {
        translucentBrush.SetOpacity(alpha);
      }
      else
      {
        SolidBrushEntity solidBrush = (object) pathEntity.GetPen().GetBrush() as SolidBrushEntity;
        if (solidBrush != null)
        {
          ArgbColor color = solidBrush.GetColor();
          solidBrush.SetColor(ArgbColor.FromArgb((int) (alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
        }
      }
    }
    this.CurrentGroup.Add((Entity) pathEntity);
  }

  public override void PushState()
  {
    // The current clip stack is saved and work continues on a clone, so clip groups added after
    // this call are dropped when PopState restores the saved stack.
    base.SaveStateCore();
    this.clipStackHistory.Push((object) this.clipStack);
    this.clipStack = this.clipStack.Clone() as Stack;
  }

  private void PushClipStack()
  {
    this.clipStackHistory.Push((object) this.clipStack);
    this.clipStack = new Stack();
  }

  private void PopClipStack()
  {
    // With no saved stack the current clip stack is kept, so an extra pop does not throw.
    if (this.clipStackHistory.Count <= 0)
      return;
    this.clipStack = this.clipStackHistory.Pop() as Stack;
  }

  public override void PopState()
  {
    base.RestoreStateCore();
    // When no graphics state remains after the restore, the clip stack is left unchanged.
    if (this.GetGraphicsState() == null)
      return;
    this.PopClipStack();
  }

  protected override void Fill(FillInfo fill, PathData path)
  {
    float alpha = this.GetGraphicsState().GetFillAlpha();
    this.ApplyInheritedFillAlpha(ref alpha);
    PathEntity pathEntity = path.GetEntity() as PathEntity;
    pathEntity.SetBrush(fill.GetBrush() as BrushEntity);
    // A translucent brush always gets the opacity set, even at 1; a solid brush is changed only
    // when alpha differs from 1.
    TranslucentBrush translucentBrush = (object) pathEntity.GetBrush() as TranslucentBrush;
    if (translucentBrush != null)
    {
      translucentBrush.SetOpacity(alpha);
    }
    else
    {
      SolidBrushEntity solidBrush = (object) pathEntity.GetBrush() as SolidBrushEntity;
      if (solidBrush != null && alpha != 1f)
      {
        ArgbColor color = solidBrush.GetColor();
        solidBrush.SetColor(ArgbColor.FromArgb((int) (alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
      }
    }
    // Remembering the path lets the Stroke that follows put its pen on the same entity.
    if (this.fillAndStroke)
      this.lastFilledPath = pathEntity;
    this.CurrentGroup.Add((Entity) pathEntity);
  }

  private void ApplyInheritedFillAlpha(ref float alpha)
  {
    // Only the nodes after the chain's starting node are compared, and alpha can only go down.
    // Example: 0.8 with later nodes 0.5 and 1 gives 0.5.
    StateNode node = (StateNode) (object) ((StateContainer) (object) this.GetGraphicsState()).GetStateChain();
    while (node.HasNext())
    {
      node = (StateNode) (object) node.Next();
      alpha = Math.Min(alpha, ((GraphicsState) (object) node).GetFillAlpha());
    }
  }

  private void ApplyInheritedStrokeAlpha(ref float alpha)
  {
    StateNode node = (StateNode) (object) ((StateContainer) (object) this.GetGraphicsState()).GetStateChain();
    while (node.HasNext())
    {
      node = (StateNode) (object) node.Next();
      alpha = Math.Min(alpha, ((GraphicsState) (object) node).GetStrokeAlpha());
    }
  }

  protected override void CreateTextPath(TextItem text, out PathData path)
  {
    TextSource source = (object) text as TextSource;
    // The entity is fetched and the result discarded; CreateTextPathCore fetches it again.
    source.GetEntity();
    this.CreateTextPathCore(text, out path);
  }

  public override void MoveTo(float x, float y)
  {
    PsPainter.Trace(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 10), (object) x, (object) y));
  }

  public override void DrawImage(ImageObject image)
  {
    // The image is placed at the origin at its own pixel size; the wrapping group's transform
    // gives its position and scale on the page.
    ImageEntity imageEntity = new ImageEntity(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float) image.GetWidth(), (float) image.GetHeight()), ((ImageEntity) image.GetEntity()).GetImageData());
    GroupEntity group = new GroupEntity();
    group.SetTransform((EntityTransform) this.GetGraphicsState().GetMatrix().ToEntityTransform());
    group.Add((Entity) imageEntity);
    this.CurrentGroup.Add((Entity) group);
  }

  public override void DrawShading(ShadingObject shading)
  {
    // Nothing is added while shadings are disabled.
    if (!this.drawShadings)
      return;
    float alpha = this.GetGraphicsState().GetFillAlpha();
    this.ApplyInheritedFillAlpha(ref alpha);
    shading.Render((EntityContainer) this.CurrentGroup, alpha, this.GetPageHeight());
  }

  protected override void Clip(PathData path, Entities.FillMode fillMode)
  {
    // A null path leaves the clip stack unchanged.
    if (path == null)
      return;
    GroupEntity group = new GroupEntity();
    this.CurrentGroup.Add((Entity) group);
    // Pushing the clip group makes later drawing go inside it until the state or group is popped.
    this.clipStack.Push((object) group);
    path = path.Clone();
    path.Transform(this.GetGraphicsState().GetMatrix());
    // After the current transform, y is flipped against the page height, y' = pageHeight − y.
    // Example: page height 792, y 100 gives 692.
    path.Transform(TransformFactory.Create(1f, 0f, 0f, -1f, 0f, (float) this.GetPageHeight(), this.GetTransformOrder()));
    PathEntity pathEntity = path.GetEntity() as PathEntity;
    group.SetClip(pathEntity.GetGeometry());
    switch (fillMode)
    {
      case Entities.FillMode.Alternate:
        group.GetClip().SetFillMode(Drawing2D.FillMode.Alternate);
        return;
      case Entities.FillMode.Winding:
        group.GetClip().SetFillMode(Drawing2D.FillMode.Winding);
        return;
      default:
        // Fill modes other than Alternate and Winding throw.
        throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }
  }

  private void CreateTextPathCore(TextItem text, out PathData path)
  {
    // The out path is always null; text is added to the tree as a text entity rather than returned
    // as a path.
    path = null;
    TextSource source = (object) text as TextSource;
    TextEntity textEntity = source.GetEntity() as TextEntity;
    if (textEntity == null)
      return;
    if (this.adjustTextSpacing)
    {
      GlyphLayout.Builder builder = new GlyphLayout.Builder();
      double offset = 0.0;
      CharacterInfo previous = null;
      foreach (CharacterInfo current in text.GetContent().GetCharacters())
      {
        // An entry is written for the previous character only once its width is known, so a
        // zero-width character gets no entry of its own and its spacing is skipped.
        if (offset > 0.0)
        {
          // Code 32 is a space, so it takes word spacing as well as character spacing. Example:
          // space width 3, word 2, char 0.5 gives an advance of 5.5.
          if (previous.GetCode() == 32)
            offset += previous.GetWordSpacing() + previous.GetCharSpacing();
          else
            offset += previous.GetCharSpacing();
          // Each advance is placed at its character's position with y negated.
          builder.Add((GlyphLayout.Glyph) null, (float) offset, (float) previous.GetPosition().X, -(float) previous.GetPosition().Y);
          offset = 0.0;
        }
        offset += current.GetPosition().Width;
        previous = current;
      }
      // The last character is flushed after the loop; a trailing space gets word spacing only, any
      // other character gets character spacing only.
      if (previous != null)
      {
        if (previous.GetCode() == 32)
          offset += previous.GetWordSpacing();
        else
          offset += previous.GetCharSpacing();
        builder.Add((GlyphLayout.Glyph) null, (float) offset, (float) previous.GetPosition().X, -(float) previous.GetPosition().Y);
      }
      textEntity.SetLayout(builder.Build());
    }
    this.CurrentGroup.Add((Entity) textEntity);
  }

  public override void Dispose()
  {
    PsPainter.Trace(LanvoDex.Actions.PdfNamedAction.b("", 11));
  }

  void IDisposable.Dispose()
  {
    // The interface method forwards to the public override.
    this.Dispose();
  }

  private static void Trace(string message)
  {
  }
}
