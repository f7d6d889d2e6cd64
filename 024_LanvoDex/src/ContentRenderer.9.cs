internal partial class ContentRenderer : System.IDisposable, IDrawingOptions
{
  /// <summary>
  /// Draws an appearance dictionary into the rectangle. It layers an optional flip, a move to the
  /// rectangle, and scales from the parent box and the appearance bounds on the current transform.
  /// It then draws the content directly or, when printing, collects it as images.
  /// </summary>
  private void DrawPageElement(
    PdfDictionary appearance,
    PdfDictionary parent,
    System.Drawing.RectangleF rect,
    int rotation,
    string subtype)
  {
    this.SaveGraphicsState();
    System.Drawing.Drawing2D.GraphicsState state = this.GetGraphics().Save();
    if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 9) || subtype == LanvoDex.Actions.PdfNamedAction.b("", 9))
    {
      // Elements[3] is the matrix's vertical scale. A negative value means the y axis is already
      // flipped, so for these subtypes the flip matrix, offset by the scaled page height, is
      // combined with the transform.
      if (this.GetGraphics().Transform.Elements[3] < 0f)
        this.GetGraphics().Transform = MatrixUtil.myi(new System.Drawing.Drawing2D.Matrix(1f, 0.0f, 0.0f, -1f, 0.0f, -this.page.ScaledHeight()), this.GetGraphics().Transform);
    }
    // Moves the origin to the rectangle's corner. Y is negated to match the flipped coordinate
    // space.
    this.GetGraphics().Transform = MatrixUtil.myi(new System.Drawing.Drawing2D.Matrix(1f, 0.0f, 0.0f, 1f, rect.X, -rect.Y), this.GetGraphics().Transform);
    if (parent != null && parent.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
    {
      PdfArray parentBox = parent.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfArray;
      System.Drawing.RectangleF parentBounds = parentBox.ToRectangle();
      // Maps the parent's box onto the rectangle. For example, a 200-wide rectangle over a
      // 100-wide parent box gives an x scale of 2.
      this.GetGraphics().ScaleTransform(rect.Width / parentBounds.Width, rect.Height / parentBounds.Height);
    }
    // With no appearance, only a blue line along the rectangle's top edge is drawn. Any drawing
    // error is swallowed, and the saved state is restored before the early return.
    if (appearance == null)
    {
      System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Blue);
      try
      {
        this.GetGraphics().DrawLine(pen, new System.Drawing.PointF(0f, 0f), new System.Drawing.PointF(rect.Width, 0f));
      }
      catch
      {
      }
      pen.Dispose();
      this.GetGraphics().Restore(state);
      return;
    }
    if (appearance.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9)))
    {
      PdfObject box = appearance.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 9));
      if (box is PdfReference)
        box = (box as PdfReference).GetObject();
      if (box is PdfArray)
      {
        System.Drawing.RectangleF bounds = (box as PdfArray).ToRectangle();
        // A negative bounds origin is shifted by that amount so the content lands inside the
        // rectangle.
        if (bounds.Y < 0f)
          this.GetGraphics().TranslateTransform(0.0f, bounds.Y);
        // For this subtype when rotated, width and height are crossed. A 100x50 rectangle with
        // 200x100 bounds scales by 100/100 = 1 and 50/200 = 0.25.
        if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 9) && rotation > 0)
        {
          if (bounds.Height != 0f && bounds.Width != 0f)
            this.GetGraphics().ScaleTransform(rect.Width / bounds.Height, rect.Height / bounds.Width);
        }
        else if (rect.Width > 20f && bounds.Height != 0f && bounds.Width != 0f)
        {
          // Only rectangles wider than 20 units are scaled. A -1 in element 2 together with a
          // rotation of 90 swaps the axes of the scale.
          PdfArray matrix = appearance.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 9)) as PdfArray;
          if (matrix != null && (matrix.GetElement(2) as PdfNumber).IntValue() == -1 && rotation == 90)
            this.GetGraphics().ScaleTransform(rect.Height / bounds.Width, rect.Width / bounds.Height);
          else
            this.GetGraphics().ScaleTransform(rect.Width / bounds.Width, rect.Height / bounds.Height);
        }
      }
    }
    // A new Guid gives each drawn element a distinct name.
    ContentElement element = new ContentElement(appearance, System.Guid.NewGuid().ToString());
    ResourceDictionary2 resources = ContentElement.CreateResources(element.GetContent(), appearance);
    if (this.GetPageRenderer() != null)
      element.SetPage(this.GetPageRenderer().Page());
    element.SetRotation(rotation);
    if (this.isPrinting)
    {
      // When printing, the rendered images are added to this.images instead of being drawn on the
      // graphics.
      System.Drawing.Image[] imageArray = element.DrawToImages(this.GetGraphics(), resources, this);
      if (imageArray != null && imageArray.Length > 0)
      {
        for (int index = 0; index < imageArray.Length; ++index)
          this.images.Add(imageArray[index]);
      }
    }
    else
      element.Draw(this.GetGraphics(), resources, this);
    // Records whether the element left text pending, for later operators to act on.
    this.hasPendingText = element.HasPendingText();
    this.GetGraphics().Restore(state);
  }

  private void DrawPage(ContentOperator op)
  {
    this.ApplyMatrix(op);
  }

  private LanvoDex.PageLayerDefine FindLayerDefine(string[] operands)
  {
    LanvoDex.PageLayerDefine pageLayerDefine = null;
    string lower = "";
    // With one operand, the id stays empty. Given ["x", "/L1"], the id becomes "L1".
    if (operands.Length > 1)
      lower = operands[1].TrimStart(new char[1] { '/' });
    if (this.page.Page() is LanvoDex.PdfPageWidget)
    {
      foreach (LanvoDex.PageLayerDefine pageLayerDefine1 in ((LanvoDex.PdfPageWidget) this.page.Page()).PageLayerDefines)
      {
        // Ids are compared ignoring case, under the current culture.
        if (pageLayerDefine1.LayerId.Equals(lower, System.StringComparison.CurrentCultureIgnoreCase))
        {
          pageLayerDefine = pageLayerDefine1;
          break;
        }
      }
    }
    // If no layer matches, or the page is not a PdfPageWidget, a new define is built using the id
    // for both names, with the flag set to true.
    if (pageLayerDefine == null)
      pageLayerDefine = new LanvoDex.PageLayerDefine(lower, lower, true);
    return pageLayerDefine;
  }
}
