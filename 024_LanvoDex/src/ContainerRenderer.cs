/*
 * Renders a container shape inside the shape-frame transform. The host element is created first,
 * then the optional content is drawn and effects are applied. The transform is popped in finally,
 * even if drawing throws.
 */
using System.Drawing;

using LanvoDex.Actions;

internal class ContainerRenderer : ShapeRenderer {
  private ElementTemplate m_content;

  /// <summary>
  /// Gets/Sets the content drawn inside the shape.
  /// </summary>
  public ElementTemplate Content
  {
    get { return m_content; }
    set { m_content = value; }
  }

  public override ChildElement Render(RenderContext ghostContext)
  {
    ghostContext.Graphics().PushTransform(ShapeFrame());
    try
    {
      MetafileDrawContext drawContext = CreateDrawContext(ghostContext);
      VisualElement element = Host().CreateElement(drawContext);

      if (Content != null)
      {
        RectangleF rect = ShapeFrame().GetBounds();
        RectangleF target = new RectangleF(0f, 0f, rect.Width, rect.Height);
        RectangleF imageBounds = Content.Frame().GetBounds();

        // if the image size is empty, use the container shape size to draw the image.
        if (!imageBounds.IsEmpty)
        {
          // Content is placed relative to the shape frame's origin; for example, shape (50,50) and
          // content (60,70,20,10) give the target (10,20,20,10).
          target = new RectangleF(imageBounds.X - rect.X, imageBounds.Y - rect.Y, imageBounds.Width, imageBounds.Height);
        }

        element.Add(Content.Draw(ghostContext, target, drawContext, true));
      }

      // Effects are applied after the content is added, so they cover it too.
      ApplyEffects(ghostContext.Graphics(), element);
      return Output().Finish(element, ghostContext.Options());
    }
    finally
    {
      ghostContext.Graphics().PopTransform();
    }
  }

  protected override bool IsApplicable()
  {
    // The renderer applies only to hosts whose Kind equals the string returned by
    // PdfNamedAction.b.
    return Host().Kind() == PdfNamedAction.b("", 6);
  }
}
